// Stand-in for the analytics service: the events the game tracks are kept in memory and sent nowhere.
using System.Collections.Generic;

public static class AnalyticsTracker
{
    public class TrackedEvent
    {
        public string category;
        public string action;
        public string label;
        public long value;
    }

    public static readonly List<TrackedEvent> events = new List<TrackedEvent>();

    public static void TrackEvent(string category, string action, string label, long value = 0)
    {
        TrackedEvent e = new TrackedEvent();
        e.category = category;
        e.action = action;
        e.label = label;
        e.value = value;
        events.Add(e);
    }
}
