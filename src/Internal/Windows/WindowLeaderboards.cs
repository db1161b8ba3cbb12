/*
 * Shows the leaderboard when the window opens. OnShow logs analytics, animates the locally saved
 * best score, subscribes to and requests the leaderboard, and starts a timer that shows the
 * offline image if the list is still empty. When this game's leaderboard arrives, the timer is
 * cancelled, old rows are removed and the list is held at the top. New rows are then spawned one
 * per frame, and the player's rank and score are recorded and animated. If the player is not on
 * the board, their best score is fetched separately. Event handlers are removed on hide and on
 * destroy.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using HCommon = H.Common.HCommon;
using GameConfig = H.Framework.Config.GameConfig;
using GameSaveData = H.Common.GameSaveData;
using SFXType = H.Common.SFXType;

using AnalyticsEventConst = H.Common.Analytics.AnalyticsEventConst;
using AnalyticsConst = H.Common.Analytics.AnalyticsConst;

using ScoreNode = H.Framework.Leaderboards.ScoreNode;
using DG.Tweening.Core;
using H.Framework.Windows;
using H.Framework.Windows.Extensions;
using H.Framework.Windows.UIHelpers;
using H.Internal.Animations;
using H.Framework;

namespace H.Internal.Windows
{
	public class WindowLeaderboards : WindowFromPoint
	{
		[SerializeField] private GameObject normalScoreNodePrefab;
		[SerializeField] private GameObject playerScoreNodePrefab;
		[SerializeField] private Transform  listContent;
		[SerializeField] private Text       playerScoreField;
		[SerializeField] private Image      offlineInfoImage;

		[SerializeField] private float scoreAnimationTime = 1.0f;
		[SerializeField] private float timeToShowOfflineInfo = 2.0f;

		private Coroutine offlineModeCoroutine;

		private string gameName;

		private bool isFetchingBestScore;
		private bool isFetchingLeaderboard;

		private float buildingTime;

		protected override void OnShow()
		{
			base.OnShow();

			HCommon.Analytics.LogCustomEvent(AnalyticsEventConst.INFO_DISPLAYED, AnalyticsConst.VALUE_MENU, AnalyticsConst.VALUE_BUTTON,
				HCommon.Config.GetGameConfig().GameName);

			playerScoreField.text = "0";
			// Start time of this show; the score delays subtract the time since then from the open
			// animation time.
			buildingTime = Time.time;
			ShowBasePlayerHighscore();
			StartLoadingLeaderboard();

			offlineModeCoroutine = StartCoroutine(ShowOfflineModeWithDelay(timeToShowOfflineInfo));
		}

		private IEnumerator ShowOfflineModeWithDelay(float delay)
		{
			yield return new WaitForSecondsRealtime(delay);
			
			// No children means no leaderboard rows have been built yet.
			if (listContent.childCount == 0)
			{
				offlineInfoImage.gameObject.SetActive(true);
			}
		}

		private void ShowBasePlayerHighscore()
		{
			// Example: showDelay 0.2 and openAnimationDuration 0.3, called right after
			// buildingTime is set, give a delay of about 0.5 seconds.
			float delay = showDelay + openAnimationDuration - (Time.time - buildingTime);
			GameSaveData localSave = HCommon.Save.GetLocalGameSave<GameSaveData>();
			StartCoroutine(AnimatePlayerScore(localSave.GetBestScore(), delay, scoreAnimationTime, false));
		}

		public float GetHideAnimationTime()
		{
			// The open animation duration is returned because the side animation uses it for both
			// showing and hiding.
			return openAnimationDuration;
		}

		protected override IWindowAnimation GetAnimation()
		{
			if (hidingType == WindowToSideAnimation.Direction.ToLeft ||
				hidingType == WindowToSideAnimation.Direction.ToRight)
			{
				return new WindowToSideAnimation(hidingType, openAnimationDuration,
					openAnimationDuration, GetComponent<RectTransform>());
			}
			else
			{
				return base.GetAnimation();
			}
		}

		public void StartGame()
		{
			HCommon.Analytics.LogCustomEvent(AnalyticsEventConst.PLAY_CLICKED, AnalyticsConst.VALUE_MENU, AnalyticsConst.VALUE_BUTTON);
			NormalHide(false);
			// Waits for the hide delay plus the animation, so the window finishes leaving before
			// all windows are hidden and the game scene opens.
			StartCoroutine(StartGameWithDelay(hideDelay + openAnimationDuration));
		}

		private IEnumerator StartGameWithDelay(float delay)
		{
			yield return new WaitForSecondsRealtime(delay);
			HCommon.Audio.PlaySFX(SFXType.OpenGame);
			HFramework.Windows.HideAll();
			HInternal.Scenes.OpenGameScene();
		}

		private void StartLoadingLeaderboard()
		{
			isFetchingLeaderboard = true;
			HCommon.Leaderboards.OnLeaderboardFetched += FinishLoadingLeaderboard;
			gameName = HCommon.Config.GetGameConfig().GameName;
			HCommon.Leaderboards.FetchLeaderboards();
		}
		private void FinishLoadingLeaderboard(List<ScoreNode> scoreNodes, string gameName)
		{
			// The event can carry another game's leaderboard; those are ignored and the
			// subscription is kept.
			if (gameName != this.gameName)
			{
				return;
			}

			BreakOfflineModeCoroutine();
			offlineInfoImage.gameObject.SetActive(false);

			// Clearing the flag here keeps TryUnpinFetchingAction from unsubscribing a second
			// time.
			isFetchingLeaderboard = false;
			HCommon.Leaderboards.OnLeaderboardFetched -= FinishLoadingLeaderboard;
			RemoveOldNodes();
			StartCoroutine(ResetListPosition());
			StartCoroutine(FillListNodes(scoreNodes));
		}

		private void RemoveOldNodes()
		{
			// Unity's Destroy is deferred to the end of the frame, so detaching first is what
			// lowers childCount and lets this loop end.
			while (listContent.childCount > 0)
			{
				Transform oldChild = listContent.GetChild(0);
				oldChild.transform.SetParent(null);
				Destroy(oldChild.gameObject);
			}
		}

		private IEnumerator FillListNodes(List<ScoreNode> scoreNodes)
		{
			bool          hasCurrentPlayerNode = false;
			// Yields once per row, so large boards are spread over several frames.
			for (int i = 0; i < scoreNodes.Count; i++)
			{
				var         node             = scoreNodes[i];
				bool        isCurrentPlayerNode = IsCurrentPlayerNode(node);
				if (isCurrentPlayerNode)
				{
					// Ranks are 1-based: the first entry in the list is rank 1.
					HCommon.Save.GetLocalGameSave<GameSaveData>().SetRank(i + 1, true);
				}
				GameObject  nodeObject       = Instantiate(isCurrentPlayerNode ? playerScoreNodePrefab : normalScoreNodePrefab, listContent);
				ScoreNodeView scoreNodeView = nodeObject.GetComponentInChildren<ScoreNodeView>(true);
				scoreNodeView.Prepare(i + 1, node.avatarUrl, node.displayName, node.score);

				if (isCurrentPlayerNode)
				{
					hasCurrentPlayerNode = true;
					// The leaderboard score replaces any running local-score animation, because
					// this path passes shouldReplaceAnimation as true.
					OnFinishFetchingBestScore(node.score);
				}

				yield return null;
			}

			if (!hasCurrentPlayerNode)
			{
				StartFetchingPlayerBestScore();
			}
		}

		private bool IsCurrentPlayerNode(ScoreNode scoreNode)
		{
			return scoreNode.UID == HFramework.Auth.CurrentUser.UId;
		}

		private IEnumerator ResetListPosition()
		{
			var    scrollRect        = listContent.GetComponentInParent<ScrollRect>();
			float  currentTime       = 0.0f;
			float  resetDuration     = showDelay + openAnimationDuration;
			// The scroll position is pinned and its velocity zeroed on every frame for the whole
			// open duration, using unscaled time, so rows added meanwhile do not move the view.
			while (currentTime <= resetDuration)
			{
				scrollRect.verticalNormalizedPosition = 1.0f;
				scrollRect.velocity                   = Vector2.zero;
				currentTime += Time.unscaledDeltaTime;
				yield return null;
			}
		}

		private void StartFetchingPlayerBestScore()
		{
			// The guard stops a second subscription to the same event.
			if (isFetchingBestScore)
			{
				return;
			}
			HCommon.Leaderboards.OnBestScoreFetched += OnFinishFetchingBestScore;
			isFetchingBestScore = true;
			HCommon.Leaderboards.FetchBestScore();
		}

		private void OnFinishFetchingBestScore(long score)
		{
			// The delay is clamped at zero for fetches that arrive late. Example: 2 seconds
			// elapsed against a 0.5 second animation gives a wait of 0, not −1.5.
			float delay = Mathf.Max(0.0f, showDelay + openAnimationDuration - (Time.time - buildingTime));
			StartCoroutine(AnimatePlayerScore(score, delay, scoreAnimationTime, true));
		}

		private IEnumerator AnimatePlayerScore(long score, float delay, float time, bool shouldReplaceAnimation)
		{
			yield return new WaitForSecondsRealtime(delay);
			// The field may have been destroyed or deactivated during the wait.
			if (playerScoreField != null && playerScoreField.IsActive())
			{
				// The local best score does not interrupt a running TextCoroutineAnimation, but
				// fetched scores always restart it.
				if (shouldReplaceAnimation || playerScoreField.GetComponent<TextCoroutineAnimation>() == null)
				{
					playerScoreField.AnimateNumericValue(score, time);
				}
			}
		}

		/// <summary>
		/// Static, so the direction is shared by every instance and carries over between shows;
		/// NormalHide puts it back to Normal.
		/// </summary>
		private static WindowToSideAnimation.Direction hidingType = WindowToSideAnimation.Direction.Normal;

		public void SetHideToLeft()
		{
			hidingType = WindowToSideAnimation.Direction.ToLeft;
			ResetAnimation();
		}

		public void SetHideToRight()
		{
			hidingType = WindowToSideAnimation.Direction.ToRight;
			ResetAnimation();
		}

		public void NormalHide(bool clicked)
		{
			if (clicked)
			{
				HCommon.Analytics.LogCustomEvent(AnalyticsEventConst.INFO_CLOSED, AnalyticsConst.VALUE_MENU, AnalyticsConst.VALUE_MENU,
					HCommon.Config.GetGameConfig().GameName);
			}

			hidingType = WindowToSideAnimation.Direction.Normal;
			ResetAnimation();
			Hide();
		}

		protected override void OnHide()
		{
			base.OnHide();
			TryUnpinFetchingAction();
		}

		private void OnDestroy()
		{
			BreakOfflineModeCoroutine();
			TryUnpinFetchingAction();
		}

		private void BreakOfflineModeCoroutine()
		{
			if (offlineModeCoroutine != null)
			{
				StopCoroutine(offlineModeCoroutine);
				offlineModeCoroutine = null;
			}
		}

		private void TryUnpinFetchingAction()
		{
			if (isFetchingBestScore)
			{
				isFetchingBestScore = false;
				HCommon.Leaderboards.OnBestScoreFetched -= OnFinishFetchingBestScore;
			}
			// isFetchingLeaderboard is not cleared here; in C#, removing a handler that is not
			// subscribed does nothing.
			if (isFetchingLeaderboard)
			{
				HCommon.Leaderboards.OnLeaderboardFetched -= FinishLoadingLeaderboard;
			}
		}
	}
}
