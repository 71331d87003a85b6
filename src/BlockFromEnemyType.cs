/// <summary>
/// Block kinds tied to enemies; Grass, being first, is an unset field's zero default.
/// </summary>
public enum BlockFromEnemyType
{
    Grass,
    Tooth,
    Cauldron,
    Concha,
    Coral,
    CrystalSpace
}
