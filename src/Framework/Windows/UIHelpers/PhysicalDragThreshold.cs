/*
 * Keeps the EventSystem drag threshold at a physical distance rather than a pixel count. On Start
 * and after each scene load, it sets the threshold on the first enabled EventSystem. If none is
 * enabled, it turns on this object's own EventSystem and input module and uses them. Before a
 * scene load, it turns its own pair off so that an EventSystem in the next scene can take over.
 */
using System.Linq;
using H.Framework.Utils;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using HFramework = H.Framework.HFramework;

namespace H.Framework.Windows.UIHelpers
{
    [RequireComponent(typeof(EventSystem), typeof(StandaloneInputModule))]
    public class PhysicalDragThreshold : MonoBehaviour
    {
        private const float inchToCm = 2.54f;

        [SerializeField]
        private float dragThresholdCM = 0.5f;

        private bool isQuitting;

        private void Start()
        {
            SetDragThreshold(SceneManager.GetActiveScene().name);
            HFramework.Scenes.OnLoadScene += ClearEventSystem;
            HFramework.Scenes.OnSceneLoaded += SetDragThreshold;
        }

        private void SetDragThreshold(string sceneName)
        {
            EventSystem eventSystem = FindObjectsOfType<EventSystem>().FirstOrDefault(q => q.enabled);

            if (eventSystem != null)
            {
                // Converts centimeters to pixels via dots per inch: 0.5 cm at 326 dpi gives 0.5 *
                // 326 / 2.54 = 64.2, truncated to 64; when Screen.dpi reports 0, the threshold is
                // 0.
                eventSystem.pixelDragThreshold = (int) (dragThresholdCM * Screen.dpi / inchToCm);
            }
            else
            {
                EventSystem eventSystemHost = GetComponent<EventSystem>();
                eventSystemHost.enabled = true;

                GetComponent<StandaloneInputModule>().enabled = true;

                eventSystemHost.pixelDragThreshold = (int) (dragThresholdCM * Screen.dpi / inchToCm);
            }
        }

        private void ClearEventSystem(string sceneName)
        {
            GetComponent<EventSystem>().enabled = false;
            GetComponent<StandaloneInputModule>().enabled = false;
        }

        private void OnApplicationQuit()
        {
            isQuitting = true;
        }

        private void OnDestroy()
        {
            // Unsubscribing is skipped during application quit, so HFramework.Scenes is not
            // accessed while shutting down.
            if (isQuitting == false)
            {
                HFramework.Scenes.OnLoadScene -= ClearEventSystem;
                HFramework.Scenes.OnSceneLoaded -= SetDragThreshold;
            }
        }
    }
}
