// Stand-in for Firebase Remote Config (Firebase.RemoteConfig, the old static API): there are no remote values, every key gives a StaticValue.
using System.Threading.Tasks;

namespace Firebase.RemoteConfig
{
    public enum ValueSource { StaticValue, RemoteValue, DefaultValue }

    public struct ConfigValue
    {
        public ValueSource Source { get; internal set; }
        public string StringValue { get { return string.Empty; } }
    }

    public static class FirebaseRemoteConfig
    {
        public static Task FetchAsync() { return Task.CompletedTask; }
        public static bool ActivateFetched() { return false; }
        public static ConfigValue GetValue(string key) { return new ConfigValue { Source = ValueSource.StaticValue }; }
    }
}
