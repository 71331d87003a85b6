/// <summary>
/// Four barrier kinds named for directions; Top, being first, is the zero default.
/// </summary>
public enum BarrierType
{
    Top,
    Down,
    Left,
    Right
}
