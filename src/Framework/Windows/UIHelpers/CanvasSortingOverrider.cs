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
                Canvas parentCanvas = GetComponentInParent<Canvas>();
                OverrideSorting(parentCanvas);
            }
        }

        /// <summary>
        /// Puts this canvas sortDifference above the parent. GetComponentInParent includes this
        /// object, so when called from Start it can return this canvas itself.
        /// </summary>
        public void OverrideSorting(Canvas parentCanvas)
        {
            Canvas canvas = GetComponent<Canvas>();
            canvas.sortingOrder = parentCanvas.sortingOrder + sortDifference;
        }
    }
}
