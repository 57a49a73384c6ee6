// Stand-in for the GameAnalytics SDK's static API (GA.API.Design / GA.API.Business): keeps every event it is given.
using System.Collections.Generic;
using UnityEngine;

public static class GA
{
    public class Entry
    {
        public string Category, EventName, Currency;
        public float? Value;
        public int Amount;
        public Vector3? Position;
    }

    // Host/test API: the events received, in order.
    public static readonly List<Entry> Events = new List<Entry>();

    public static readonly GA_API API = new GA_API();

    static void Add(Entry entry)
    {
        // Events only go into this list; nothing is batched or sent to the GameAnalytics servers
        // as the SDK does.
        lock (Events) Events.Add(entry);
    }

    public class GA_API
    {
        public readonly GA_Design Design = new GA_Design();
        public readonly GA_Business Business = new GA_Business();
    }

    public class GA_Design
    {
        public void NewEvent(string eventName, float? eventValue = null)
        {
            Add(new Entry { Category = "Design", EventName = eventName, Value = eventValue });
        }

        public void NewEvent(string eventName, float? eventValue, Vector3 position)
        {
            Add(new Entry { Category = "Design", EventName = eventName, Value = eventValue, Position = position });
        }
    }

    public class GA_Business
    {
        public void NewEvent(string eventName, string currency, int amount)
        {
            Add(new Entry { Category = "Business", EventName = eventName, Currency = currency, Amount = amount });
        }
    }
}
