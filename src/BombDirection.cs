/// <summary>
/// Bomb directions, with None first as an unset field's default value.
/// </summary>
public enum BombDirection
{
    None,
    Horizontal,
    Vertical,
    Diagonal,
    Multidirection
}
