/*
 * Reports through IsDragged whether a drag is in progress on this object: it is true from the
 * EventSystem's begin-drag call until its end-drag call.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace H.Framework.Windows.UIHelpers
{
    public class DraggableScrollRect : MonoBehaviour, IBeginDragHandler, IEndDragHandler
    {
        public bool IsDragged { get; private set; }

        public void OnBeginDrag(PointerEventData eventData)
        {
            IsDragged = true;
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            IsDragged = false;
        }
    }
}
