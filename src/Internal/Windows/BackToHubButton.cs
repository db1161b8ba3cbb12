/*
 * Removes its own GameObject on Awake unless showInStandalone is set. Clicking logs a back-to-hub
 * analytics event and then quits the game.
 */
using H.Common;
using H.Common.Analytics;
using UnityEngine;

namespace H.Internal.Windows
{
	public class BackToHubButton : MonoBehaviour
	{
		[SerializeField] private bool showInStandalone;

		private void Awake()
		{
			if (!showInStandalone)
			{
				Destroy(this.gameObject);
			}
		}

		public void OnClick()
		{
			HCommon.Analytics.LogCustomEvent(AnalyticsEventConst.BACK_TO_HUB, AnalyticsConst.VALUE_MENU, AnalyticsConst.VALUE_EXIT);
			HCommon.Game.QuitGame();
		}
	}
}
