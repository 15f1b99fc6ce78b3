/*
 * Holds one analytics event as strings and renders it as a JSON object in which Payload and
 * PlayerState are already-encoded JSON.
 */
using System;

namespace Analytics.Message
{
    public class AnalyticsMessage {
        public string EventCategory;
        public string EventId;
        public string Payload;
        public string PlayerState;
        
        private StringJSONHelper jsonHelper;

        public AnalyticsMessage()
        {
            // The helper must exist before Clear runs, because Clear clears it.
            jsonHelper = new StringJSONHelper();
            Clear();
        }

        public void Clear() {
            EventCategory = "GAME";
            EventId = "UNKNOWN";
            Payload = "{}";
            PlayerState = "{}";
            jsonHelper.Clear();
        }

        override public String ToString() {
            return GetJSON();
        }

        public String GetJSON() {
            jsonHelper.AddKeyValue("EventCategory", EventCategory);
            jsonHelper.AddKeyValue("EventId", EventId);
            // Payload and PlayerState go in as objects rather than quoted values, since they
            // already hold JSON text.
            jsonHelper.AddKeyObject("Payload", Payload);
            jsonHelper.AddKeyObject("PlayerState", PlayerState);

            return jsonHelper.GetJSON();
        }
    }
}
