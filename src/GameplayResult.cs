/// <summary>
/// Level outcome; None until the level sets Victory or Defeat.
/// </summary>
public enum GameplayResult
{
    None,
    Victory,
    Defeat
}
