using System.Collections.Generic;
using System.Linq;
using H.Framework.Config;
using UnityEngine;

namespace H.Internal.Windows
{
    public class PreviousLeaderboardButton : ChangeLeaderboardButton
    {
        protected override GameHubConfig.GameInfo GetElement(int index, List<GameHubConfig.GameInfo> gamesList)
        {
            // Searches backwards before the current game, then wraps from the end; with A, B, C
            // and B current, A is tried before C. Index -1 searches the whole list from the end.
            GameHubConfig.GameInfo previousGame = gamesList.GetRange(0, Mathf.Max(index, 0)).LastOrDefault(q => IsInstalledAndUnlocked(q));
            if (previousGame != null) {
                return previousGame;
            }
            return gamesList.LastOrDefault(q => IsInstalledAndUnlocked(q));
        }

        protected override void SetHideOptions(WindowLeaderboards window)
        {
            window.SetHideToLeft();
        }
    }
}
