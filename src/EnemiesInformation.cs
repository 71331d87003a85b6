/// <summary>
/// An enemy of a level: its prefab name under Resources/Enemies, its AI, the colour it resists and
/// its life.
/// </summary>
public class EnemiesInformation
{
    public string name;
    public EnemyType EnemyType;
    public Balls Imunity;
    public int HP;
}
