/// <summary>
/// Game events (store and modal openings, store tiers, pause) sent to analytics as Google Analytics events.
/// </summary>
public class AnalyticsManager
{
	public static readonly AnalyticsManager Instance = new AnalyticsManager();

	public void CreateEvent(string eventName)
	{
		GoogleAnalyticsV3.instance.LogEvent("Event", eventName, string.Empty, 1);
	}
}
