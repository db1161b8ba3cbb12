// Stand-in for the Facebook SDK's example scaffolding (Facebook.Unity.Example.Constants): what the examples ask about the platform.
using UnityEngine;

namespace Facebook.Unity.Example
{
    public static class Constants
    {
        public static bool IsMobile => Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer;
    }
}
