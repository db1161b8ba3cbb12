/*
 * Offers to continue the game by watching a rewarded video, under a countdown. On Awake the button
 * counts down only if the game allows continuing and an ad is ready; otherwise it is hidden at
 * once. The fill image drains from full to empty, and when it is empty the button hides and the
 * share button takes its place. Only a finished video logs analytics, hides the enclosing result
 * window and continues the game.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using HCommon = H.Common.HCommon;
using GameConfig = H.Framework.Config.GameConfig;

using DG.Tweening;
using UnityEngine.Advertisements;
using AnalyticsConst = H.Common.Analytics.AnalyticsConst;
using AnalyticsEventConst = H.Common.Analytics.AnalyticsEventConst;

namespace H.Internal.Windows
{
	public class ContinueButton : MonoBehaviour
	{
		[SerializeField] private Image   fillInImage;
		[SerializeField] private Image[] continueBorders;
		[SerializeField] private Image   continueIcon;
		[SerializeField] private float   countingTime = 3f;
		[SerializeField] private float   countingDelay;
		[SerializeField] private GameObject shareButton;

		private void Awake()
		{
			if (HCommon.Game.CanContinue() && HCommon.Ads.IsReady())
			{
				StartCounting();

				// The icon and the border colours come from the game config, so the button matches
				// each game's look.
				GameConfig config = HCommon.Config.GetGameConfig();
				continueIcon.sprite = config.ContinueIcon;
				foreach (Image image in continueBorders)
				{
					image.color = config.ContinueBackgroundColor;
				}
			}
			else
			{
				HideButton();
			}
		}

		private void StartCounting()
		{
			fillInImage.fillAmount = 1f;
			// SetUpdate(true) runs the tween on unscaled time, so it keeps counting while
			// timeScale is 0. Example: with countingDelay 0.5 and countingTime 3, the button hides
			// 3.5 seconds after Awake.
			fillInImage.DOFillAmount(0f, countingTime).SetDelay(countingDelay).SetEase(Ease.Linear).SetUpdate(true)
				.OnComplete(() =>
				{
					HideButton();
				});
		}

		public void Continue()
		{
			HCommon.Ads.ShowRewardedVideo(OnFinishContinue);
		}

		private void OnFinishContinue(ShowResult result)
		{
			// Skipped or failed results do nothing, so the window stays open.
			if (result == ShowResult.Finished)
			{
				HCommon.Analytics.LogCustomEvent(AnalyticsEventConst.VIDEO_ENDED, AnalyticsConst.VALUE_MONETIZATION, AnalyticsConst.VALUE_CONTINUE, AnalyticsConst.VALUE_UNITYADS, 
				new Dictionary<string, object>() { { AnalyticsConst.PARAM_VALUE, 1 } });
				// Inactive included: the countdown may have hidden this button while the video played.
				WindowResult windowResult = gameObject.GetComponentsInParent<WindowResult>(true)[0];
				windowResult.Hide();
				HCommon.Game.ContinueGame();
			}
		}

		private void HideButton()
		{
			// The share button is always revealed when this button goes away, whether by timeout
			// or on Awake.
			shareButton.SetActive(true);
			gameObject.SetActive(false);
		}
	}
}
