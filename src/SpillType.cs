/// <summary>
/// Spill kinds; None is the only value.
/// </summary>
public enum SpillType
{
    None
}
