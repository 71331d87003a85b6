/// <summary>
/// Delays of come-back notifications, from four hours to fifteen days.
/// </summary>
public enum NotificationType
{
    FourHours,
    TwoDays,
    SevenDays,
    FifteenDays
}
