// Stand-in for Firebase Analytics (Firebase.Analytics): prints each event it is given.
using System.Linq;
using UnityEngine;

namespace Firebase.Analytics
{
    public class Parameter
    {
        internal readonly string name, value;
        public Parameter(string parameterName, string parameterValue) { name = parameterName; value = parameterValue; }
    }

    public static class FirebaseAnalytics
    {
        public static void LogEvent(string name, params Parameter[] parameters)
        {
            Debug.Log("[FirebaseAnalytics] " + name + " {" + string.Join(", ", (parameters ?? new Parameter[0]).Select(p => p.name + "=" + p.value)) + "}");
        }
    }
}
