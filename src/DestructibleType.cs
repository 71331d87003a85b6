/// <summary>
/// Kinds of destructible, with None first as an unset field's default value.
/// </summary>
public enum DestructibleType
{
    None,
    Barrier,
    PremiumCoin,
    Boot,
    Bomb,
    Key,
    Lama
}
