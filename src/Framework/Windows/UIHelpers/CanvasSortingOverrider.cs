using UnityEngine;

namespace H.Framework.Windows.UIHelpers
{
    [RequireComponent(typeof(Canvas))]
    public class CanvasSortingOverrider : MonoBehaviour
    {
        [SerializeField]
        private bool sortOnStart;

        [SerializeField]
        private int sortDifference;

        private void Start()
        {
            if (sortOnStart == true)
            {
                Canvas parentCanvas = transform.parent.GetComponentInParent<Canvas>();
                OverrideSorting(parentCanvas);
            }
        }

        /// <summary>
        /// Puts this canvas sortDifference above the parent. Start looks from the parent object up,
        /// since GetComponentInParent includes this object and its own canvas.
        /// </summary>
        public void OverrideSorting(Canvas parentCanvas)
        {
            Canvas canvas = GetComponent<Canvas>();
            canvas.sortingOrder = parentCanvas.sortingOrder + sortDifference;
        }
    }
}
