/// <summary>
/// Hero types; Hero reports None when no hero of its colour is active.
/// </summary>
public enum TypeHeros
{
    None,
    Type1,
    Type2,
    Type3
}
