// Stands in for the Adjust SDK v4 (com.adjust.sdk.Adjust, AdjustEvent): tracked event tokens are kept in Adjust.Tracked.
using System.Collections.Generic;

namespace com.adjust.sdk
{
    public class AdjustEvent
    {
        internal readonly string eventToken;

        public AdjustEvent(string eventToken) { this.eventToken = eventToken; }
    }

    public class Adjust
    {
        public static readonly List<string> Tracked = new List<string>();

        public static void trackEvent(AdjustEvent adjustEvent) { Tracked.Add(adjustEvent.eventToken); }
    }
}
