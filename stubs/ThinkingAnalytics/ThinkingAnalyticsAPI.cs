// Stand-in for the ThinkingAnalytics SDK: builds the records the SDK would send and appends them as JSON lines to <persistentDataPath>/ta_events.jsonl.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace ThinkingAnalytics
{
    public interface IDynamicSuperProperties
    {
        Dictionary<string, object> GetDynamicSuperProperties();
    }

    public static class ThinkingAnalyticsAPI
    {
        public const string EventFile = "ta_events.jsonl";
        private static bool started;
        private static IDynamicSuperProperties dynamicSuper;
        private static readonly Dictionary<string, float> timers = new Dictionary<string, float>();

        public static void StartThinkingAnalytics() => started = true;

        public static void SetDynamicSuperProperties(IDynamicSuperProperties provider) => dynamicSuper = provider;

        // Test-only: back to the state before StartThinkingAnalytics.
        public static void ResetForTests() { started = false; dynamicSuper = null; timers.Clear(); }

        public static void TimeEvent(string eventName)
        {
            if (started) timers[eventName] = Time.realtimeSinceStartup;
        }

        public static void Track(string eventName) => Track(eventName, null);

        public static void Track(string eventName, Dictionary<string, object> properties)
        {
            if (!started) return;
            var props = new Dictionary<string, object>();
            var super = dynamicSuper?.GetDynamicSuperProperties();
            if (super != null) foreach (var kv in super) props[kv.Key] = kv.Value;
            if (properties != null) foreach (var kv in properties) props[kv.Key] = kv.Value;
            if (timers.TryGetValue(eventName, out float start))
            {
                timers.Remove(eventName);
                props["#duration"] = Math.Round(Time.realtimeSinceStartup - start, 3);
            }
            Write("track", eventName, props);
        }

        public static void UserSet(Dictionary<string, object> properties) => WriteUser("user_set", properties);
        public static void UserSetOnce(Dictionary<string, object> properties) => WriteUser("user_setOnce", properties);
        public static void UserAdd(Dictionary<string, object> properties) => WriteUser("user_add", properties);

        private static void WriteUser(string type, Dictionary<string, object> properties)
        {
            if (started) Write(type, null, properties != null ? new Dictionary<string, object>(properties) : new Dictionary<string, object>());
        }

        private static void Write(string type, string eventName, Dictionary<string, object> props)
        {
            // Each line holds only the type, event, properties and local time; the real SDK also
            // adds preset fields such as #distinct_id and #os and sends records to a server rather
            // than a file.
            var record = new Dictionary<string, object>
            {
                ["type"] = type, ["event"] = eventName, ["properties"] = props,
                ["time"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"),
            };
            string dir = Application.persistentDataPath;
            Directory.CreateDirectory(dir);
            File.AppendAllText(Path.Combine(dir, EventFile), JsonConvert.SerializeObject(record, Formatting.None) + "\n");
        }
    }
}
