// Stand-in for Firebase Remote Config (Firebase.RemoteConfig, the old static API): the console's values are read from remote_config.json under persistentDataPath (key a config's ID, value the JSON that overwrites it).
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase.RemoteConfig
{
    public enum ValueSource { StaticValue, RemoteValue, DefaultValue }

    public struct ConfigValue
    {
        public ValueSource Source { get; internal set; }
        public string StringValue { get; internal set; }
    }

    public static class FirebaseRemoteConfig
    {
        static Dictionary<string, string> fetched = new Dictionary<string, string>(), active = new Dictionary<string, string>();

        // Reads the console's values; a value may be a JSON object or a string holding one.
        public static Task FetchAsync()
        {
            string file = Path.Combine(Application.persistentDataPath, "remote_config.json");
            fetched = !File.Exists(file) ? new Dictionary<string, string>() : JsonDocument.Parse(File.ReadAllText(file)).RootElement.EnumerateObject()
                .ToDictionary(p => p.Name, p => p.Value.ValueKind == JsonValueKind.String ? p.Value.GetString() : p.Value.GetRawText());
            return Task.CompletedTask;
        }

        // Makes the fetched values active; true when that changed any.
        public static bool ActivateFetched()
        {
            bool changed = fetched.Count != active.Count || fetched.Any(p => !active.TryGetValue(p.Key, out string value) || value != p.Value);
            active = fetched;
            return changed;
        }

        public static ConfigValue GetValue(string key)
        {
            return active.TryGetValue(key, out string value)
                ? new ConfigValue { Source = ValueSource.RemoteValue, StringValue = value }
                : new ConfigValue { Source = ValueSource.StaticValue, StringValue = string.Empty };
        }
    }
}
