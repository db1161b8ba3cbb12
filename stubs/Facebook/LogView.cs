// Stand-in for the Facebook SDK's example scaffolding (Facebook.Unity.Example.LogView): the examples' log, printed one line an entry.
using UnityEngine;

namespace Facebook.Unity.Example
{
    public static class LogView
    {
        public static void AddLog(string log) => Debug.Log("[FB log] " + log);
    }
}
