/// <summary>
/// Virtual currency kinds: the regular grind one and the premium one.
/// </summary>
public enum VirtualCurrencyType
{
    GRIND,
    PREMIUM_GRIND
}
