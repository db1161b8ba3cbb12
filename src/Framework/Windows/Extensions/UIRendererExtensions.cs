using System.Linq;
using UnityEngine;

namespace H.Framework.Windows.Extensions
{
    public static class UIRendererExtensions
    {
        /// <summary>
        /// Counts how many of the four world corners fall inside the full screen rectangle once
        /// projected through the camera. It assumes the camera's viewport covers the whole screen.
        /// </summary>
        private static int CountCornersVisibleFrom(this RectTransform rectTransform, Camera camera)
        {
            Rect screenBounds = new Rect(0f, 0f, Screen.width, Screen.height); // Screen space bounds (assumes camera renders across the entire screen)
            Vector3[] objectCorners = new Vector3[4];

            rectTransform.GetWorldCorners(objectCorners);

            int visibleCorners = 0;
            Vector3 tempScreenSpaceCorner; // Cached

            for (var i = 0; i < objectCorners.Length; i++) // For each corner in rectTransform
            {
                tempScreenSpaceCorner = camera.WorldToScreenPoint(objectCorners[i]); // Transform world space position of corner to screen space

                if (screenBounds.Contains(tempScreenSpaceCorner)) // If the corner is inside the screen
                {
                    visibleCorners++;
                }
            }

            return visibleCorners;
        }

        public static bool IsFullyVisibleFrom(this RectTransform rectTransform, Camera camera)
        {
            return CountCornersVisibleFrom(rectTransform, camera) == 4; // True if all 4 corners are visible
        }

        public static bool IsVisibleFrom(this RectTransform rectTransform, Camera camera)
        {
            return CountCornersVisibleFrom(rectTransform, camera) > 0; // True if any corners are visible
        }

        /// <summary>
        /// For Screen Space Overlay canvases, where the position is already in pixels. The y value
        /// is flipped with Screen.height and the rect is treated as anchored at transform.position,
        /// which matches only a pivot at the top-left.
        /// </summary>
        private static int CountCornersVisibleOnOverlay(this RectTransform rectTransform)
        {
            Rect screenBounds = new Rect(0f, 0f, Screen.width, Screen.height); // Screen space bounds

            Vector2 size = Vector2.Scale(rectTransform.rect.size, rectTransform.lossyScale);
            Rect rect = new Rect(rectTransform.position.x, Screen.height - rectTransform.position.y, size.x, size.y);

            int visibleCorners = 0;

            if (screenBounds.Contains(new Vector2(rect.x, rect.y))) // If the corner is inside the screen
            {
                visibleCorners++;
            }

            if (screenBounds.Contains(new Vector2(rect.x, rect.y - rect.height))) // If the corner is inside the screen
            {
                visibleCorners++;
            }

            if (screenBounds.Contains(new Vector2(rect.x + rect.width, rect.y))) // If the corner is inside the screen
            {
                visibleCorners++;
            }

            if (screenBounds.Contains(new Vector2(rect.x + rect.width, rect.y - rect.height))) // If the corner is inside the screen
            {
                visibleCorners++;
            }

            return visibleCorners;
        }

        public static bool IsFullyVisibleOnOverlay(this RectTransform rectTransform)
        {
            return CountCornersVisibleOnOverlay(rectTransform) == 4; // True if all 4 corners are visible
        }

        public static bool IsVisibleOnOverlay(this RectTransform rectTransform)
        {
            return CountCornersVisibleOnOverlay(rectTransform) > 0; // True if any corners are visible
        }

        /// <summary>
        /// Uses the same flipped, pivot-based rect as the overlay check, but tests corners against
        /// the other RectTransform's rect instead of the screen.
        /// </summary>
        private static int CountCornersVisibleOnOther(this RectTransform rectTransform, RectTransform otherRectTransform)
        {
            Vector2 otherSize = Vector2.Scale(otherRectTransform.rect.size, otherRectTransform.lossyScale);
            Rect otherRect = new Rect(otherRectTransform.position.x, Screen.height - otherRectTransform.position.y, otherSize.x, otherSize.y);

            Vector2 size = Vector2.Scale(rectTransform.rect.size, rectTransform.lossyScale);
            Rect rect = new Rect(rectTransform.position.x, Screen.height - rectTransform.position.y, size.x, size.y);

            int visibleCorners = 0;

            if (otherRect.Contains(new Vector2(rect.x, rect.y))) // If the corner is inside the other rect
            {
                visibleCorners++;
            }

            if (otherRect.Contains(new Vector2(rect.x, rect.y - rect.height))) // If the corner is inside the other rect
            {
                visibleCorners++;
            }

            if (otherRect.Contains(new Vector2(rect.x + rect.width, rect.y))) // If the corner is inside the other rect
            {
                visibleCorners++;
            }

            if (otherRect.Contains(new Vector2(rect.x + rect.width, rect.y - rect.height))) // If the corner is inside the other rect
            {
                visibleCorners++;
            }

            return visibleCorners;
        }

        public static bool IsFullyVisibleOnOther(this RectTransform rectTransform, RectTransform otherRectTransform)
        {
            return CountCornersVisibleOnOther(rectTransform, otherRectTransform) == 4; // True if all 4 corners are visible
        }

        public static bool IsVisibleOnOther(this RectTransform rectTransform, RectTransform otherRectTransform)
        {
            return CountCornersVisibleOnOther(rectTransform, otherRectTransform) > 0; // True if any corners are visible
        }
    }
}
