// Stands in for Google Analytics for Unity v3 (global GoogleAnalyticsV3): each hit is kept in GoogleAnalyticsV3.Logged
// as "Kind|arg|arg...", e.g. "Event|Button|SocialModal|Close|1".
using System.Collections.Generic;

public class GoogleAnalyticsV3
{
    public static GoogleAnalyticsV3 instance = new GoogleAnalyticsV3();
    public static readonly List<string> Logged = new List<string>();

    static void Log(params object[] hit) { Logged.Add(string.Join("|", hit)); }

    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
    { Log("Event", eventCategory, eventAction, eventLabel, value); }

    public void LogItem(string transID, string name, string sku, string category, double price, long quantity, string currencyCode)
    { Log("Item", transID, name, sku, category, price, quantity, currencyCode); }

    public void LogScreen(string title) { Log("Screen", title); }

    public void LogSocial(string socialNetwork, string socialAction, string socialTarget)
    { Log("Social", socialNetwork, socialAction, socialTarget); }

    public void LogTiming(string timingCategory, long timingInterval, string timingName, string timingLabel)
    { Log("Timing", timingCategory, timingInterval, timingName, timingLabel); }
}
