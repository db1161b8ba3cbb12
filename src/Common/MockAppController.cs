/*
 * IAppController with empty lifecycle methods. Its callbacks are auto-properties that keep
 * whatever is assigned, but nothing here ever invokes them.
 */
using H.Framework;
using H.Framework.PlayerSave;
using UnityEngine;
using UnityEngine.Events;

namespace H.Common
{
    public class MockAppController : MonoBehaviour, IAppController
    {
        public UnityAction OnAppStart { get; set; }
        public UnityAction OnAppEnd { get; set; }
        public UnityAction OnAppInit { get; set; }

        public void AppEnd()
        {
        }

        public void AppStart()
        {
        }

        public void InitApp()
        {
        }
    }
}
