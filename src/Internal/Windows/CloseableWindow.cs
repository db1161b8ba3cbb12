/*
 * Reports whether the window may close: always with no CanvasGroup, otherwise only while that
 * group is interactable.
 */
using H.Common;
using H.Internal.Windows;
using UnityEngine;

namespace H.Internal.Windows
{
	public class CloseableWindow : MonoBehaviour
	{
		public bool CanCloseWindow()
		{
			CanvasGroup canvasGroup = GetComponent<CanvasGroup>();
			return canvasGroup == null || canvasGroup.interactable;
		}
	}
}
