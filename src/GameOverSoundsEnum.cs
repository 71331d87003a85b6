/// <summary>
/// Sounds of game over: a button press, and either side winning.
/// </summary>
public enum GameOverSoundsEnum
{
    ButtonSound,
    EnemyVictory,
    HeroVictory
}
