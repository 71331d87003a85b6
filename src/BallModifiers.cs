/// <summary>
/// Combo tiers that key Controller.BALL_MODIFIERS: none scores 1, simple 1.5, good 2 and great 3
/// times.
/// </summary>
public enum BallModifiers
{
    none,
    simple,
    good,
    great
}
