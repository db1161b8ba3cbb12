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
            // and B current, A is tried before C.
            GameHubConfig.GameInfo nextGame = gamesList.GetRange(0, index).LastOrDefault(q => IsInstalledAndUnlocked(q));
            if (nextGame != null) {
                return nextGame;
            }
            return gamesList.LastOrDefault(q => IsInstalledAndUnlocked(q));
        }

        protected override void SetHideOptions(WindowLeaderboards window)
        {
            window.SetHideToLeft();
        }
    }
}
