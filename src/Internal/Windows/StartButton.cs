/*
 * A resume button that fires on pointer down instead of on click.
 */
using UnityEngine.EventSystems;

namespace H.Internal.Windows
{
    public class StartButton : ResumeButton, IPointerDownHandler
    {
        public void OnPointerDown(PointerEventData eventData)
        {
            Resume();
        }
    }
}
