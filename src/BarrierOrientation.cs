/// <summary>
/// Two barrier orientations; Horizontal, being first, is an unset field's default.
/// </summary>
public enum BarrierOrientation
{
    Horizontal,
    Vertical
}
