// Stand-in for the UI extensions library: ScrollPositionController, which keeps a scroll view's position within its data, moves it by drags and reports it.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI.Extensions
{
    public class ScrollPositionController : MonoBehaviour, IDragHandler
    {
        [Serializable] public class UpdatePositionEvent : UnityEvent<float> { }

        public UpdatePositionEvent OnUpdatePosition = new UpdatePositionEvent();

        // Screen pixels of a vertical drag that move the position by one cell; set by the scene.
        [SerializeField] float cellSize = 100f;

        float currentPosition;
        int dataCount;

        // The position stays within the data (0 to count - 1) and is reported again.
        public void SetDataCount(int dataCount)
        {
            this.dataCount = dataCount;
            MoveTo(currentPosition);
        }

        void MoveTo(float position)
        {
            currentPosition = Mathf.Clamp(position, 0, Mathf.Max(0, dataCount - 1));
            OnUpdatePosition.Invoke(currentPosition);
        }

        // Dragging up moves the content up: the position goes on to later cells.
        public void OnDrag(PointerEventData eventData) => MoveTo(currentPosition + eventData.delta.y / cellSize);
    }
}
