// Stand-in for the UI extensions library: ScrollPositionController, which keeps a scroll view's position within its data and reports it.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI.Extensions
{
    public class ScrollPositionController : MonoBehaviour
    {
        [Serializable] public class UpdatePositionEvent : UnityEvent<float> { }

        public UpdatePositionEvent OnUpdatePosition = new UpdatePositionEvent();

        float currentPosition;

        // The position stays within the data (0 to count - 1) and is reported again.
        public void SetDataCount(int dataCount)
        {
            currentPosition = Mathf.Clamp(currentPosition, 0, Mathf.Max(0, dataCount - 1));
            OnUpdatePosition.Invoke(currentPosition);
        }
    }
}
