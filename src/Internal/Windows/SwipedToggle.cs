/*
 * Lets a Toggle be swiped. Pointer enter and exit track whether input is inside the toggle. While
 * the pointer is held and outside, each frame the toggle is set on when the pointer is right of
 * the toggle's position and off when it is left of it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace H.Internal.Windows
{
	[RequireComponent(typeof(Animator))]
	[RequireComponent(typeof(Toggle))]
	public class SwipedToggle : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
	{
		private bool isHoldDown = false;
		private bool hasInputInside = false;

		public void OnPointerDown(PointerEventData eventData)
		{
			isHoldDown = true;
		}

		public void OnPointerUp(PointerEventData eventData)
		{
			isHoldDown = false;
		}

		public void OnPointerEnter(PointerEventData eventData)
		{
			hasInputInside = true;
		}

		public void OnPointerExit(PointerEventData eventData)
		{
			hasInputInside = false;
		}

		private void Update()
		{
			if(isHoldDown)
			{
				if (hasInputInside)
					return;

				Toggle toggle = GetComponent<Toggle>();
				// For example, the pointer held to the right while the toggle is off flips it on;
				// the flip happens only when side and state disagree.
				if ((Input.mousePosition.x >= transform.position.x) != toggle.isOn)
				{
					toggle.isOn = !toggle.isOn;
				}
			}
		}
	}
}
