using UnityEngine;
using UnityEngine.Events;

namespace H.Framework.Windows
{
    /// <summary>
    /// Holds the events that window content sends upward. Created when missing.
    /// </summary>
    public class WindowEventsController : MonoBehaviour
    {
        /// <summary>
        /// Category and item id of the clicked vanity item button.
        /// </summary>
        public UnityAction<string, string> onVanityItemButtonClick;
    }
}
