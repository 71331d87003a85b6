/// <summary>
/// Special kinds; Hero builds its special piece's prefab name from the lower-cased value.
/// </summary>
public enum SpecialAbility
{
    Horizontal,
    Vertical,
    Conversor,
    Area
}
