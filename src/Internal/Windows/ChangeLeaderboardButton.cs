/*
 * Base class for buttons that switch the leaderboard window to another game from the hub config.
 * Swipe asks the subclass for a target game, sets it as the game config, sets the hide direction,
 * and swaps in a new leaderboards window. Subclasses pick the target from the games list and the
 * current game's index, using IsInstalledAndUnlocked to filter candidates.
 */
using System;
using System.Collections.Generic;
using H.Common;
using H.Framework;
using H.Framework.Config;
using UnityEngine;

namespace H.Internal.Windows
{
    public abstract class ChangeLeaderboardButton : MonoBehaviour
    {
        public void OnClick() {
            WindowLeaderboards leaderboardWindow = GetComponentInParent<WindowLeaderboards>();
            // A window at any other position is being dragged or tweened back by
            // LeaderboardSwipeListener, so the click is ignored.
            if (object.Equals(leaderboardWindow.GetComponent<RectTransform>().anchoredPosition, Vector2.zero)) {
                Swipe(leaderboardWindow);
            }
        }

        public void Swipe(WindowLeaderboards leaderboardWindow)
        {
            GameHubConfig.GameInfo targetConfig = GetTargetGameConfig();
            // When no game qualifies, the window and the config are left unchanged.
            if (targetConfig == null) {
                return;
            }

            HCommon.Config.SetupGameConfig(targetConfig.gameName);
            SetHideOptions(leaderboardWindow);
            HInternal.Windows.SwapWindows(leaderboardWindow, H.Framework.Windows.WindowType.Leaderboards);
        }

        GameHubConfig.GameInfo GetTargetGameConfig()
        {
            GameHubConfig gameHub = HInternal.Config.GetHubConfig();
            List<GameHubConfig.GameInfo> gamesList = gameHub.GamesInfo;

            int currentGameIndex = GetCurrentGameIndex(gamesList);
            return GetElement(currentGameIndex, gamesList);
        }

        int GetCurrentGameIndex(List<GameHubConfig.GameInfo> gamesList)
        {
            GameConfig gameConfig = HCommon.Config.GetGameConfig();
            string gameName = gameConfig.GameName;
            // This returns -1 when the current game is missing from the hub list.
            return gamesList.FindIndex(q => q.gameName.Equals(gameName));
        }

        protected bool IsInstalledAndUnlocked(GameHubConfig.GameInfo gameInfo)
        {
            return gameInfo.isUnlocked && !String.IsNullOrEmpty(gameInfo.gameName) && String.IsNullOrEmpty(gameInfo.bundleIdentifier);
        }

        protected abstract GameHubConfig.GameInfo GetElement(int index, List<GameHubConfig.GameInfo> gamesList);

        protected abstract void SetHideOptions(WindowLeaderboards window);
    }
}
