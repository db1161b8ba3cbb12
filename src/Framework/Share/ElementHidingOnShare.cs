/*
 * Hides its GameObject during a share and afterwards restores the active state it had; Hide must
 * run before Show.
 */
using UnityEngine;

namespace H.Framework.Share
{
	public class ElementHidingOnShare : MonoBehaviour
	{
		private bool wasActiveBefore;

		public virtual void Hide()
		{
			wasActiveBefore = gameObject.activeSelf;
			gameObject.SetActive(false);
		}

		public virtual void Show()
		{
			gameObject.SetActive(wasActiveBefore);
		}
	}
}
