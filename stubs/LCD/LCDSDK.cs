// Stand-in for the LCD platform SDK (LCD.LCDSDK): Init hands out a local access token (a new GUID each
// time), and the events reported are kept in memory for the host to read. Nothing goes over the network.
using System;
using System.Collections.Generic;

namespace LCD
{
    public static class LCDSDK
    {
        public class Event
        {
            public string category;
            public string eventId;
            public string payload;
        }

        /// <summary>Every event reported, in order.</summary>
        public static readonly List<Event> reportedEvents = new List<Event>();

        static string accessToken;

        public static void Init()
        {
            accessToken = Guid.NewGuid().ToString("N");
        }

        /// <summary>For the host: back to the state before Init, with no token and no events.</summary>
        public static void Reset()
        {
            accessToken = null;
            reportedEvents.Clear();
        }

        /// <summary>Null until Init has run.</summary>
        public static string GetAccessToken()
        {
            return accessToken;
        }

        public static void ReportEvent(string category, string eventId, long timeStamp, string payload, string playerState)
        {
            reportedEvents.Add(new Event
            {
                category = category,
                eventId = eventId,
                payload = payload
            });
        }
    }
}
