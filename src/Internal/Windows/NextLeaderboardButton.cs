/*
 * Picks the first qualifying game after the current one, wrapping round to the start of the list,
 * and hides the old window to the right.
 */
using System.Collections.Generic;
using System.Linq;
using H.Framework.Config;
using UnityEngine;

namespace H.Internal.Windows
{
    public class NextLeaderboardButton : ChangeLeaderboardButton
    {
        protected override GameHubConfig.GameInfo GetElement(int index, List<GameHubConfig.GameInfo> gamesList)
        {
            // With games A, B and C and B current, C is tried before A. An index of -1 searches
            // from the start. The last index gives an empty range and falls back to the whole
            // list, which can return the current game when it is the only one that qualifies.
            GameHubConfig.GameInfo nextGame = gamesList.GetRange(index + 1, gamesList.Count - (index + 1)).FirstOrDefault(q => IsInstalledAndUnlocked(q));
            if (nextGame != null) {
                return nextGame;
            }
            return gamesList.FirstOrDefault(q => IsInstalledAndUnlocked(q));
        }

        protected override void SetHideOptions(WindowLeaderboards window)
        {
            window.SetHideToRight();
        }
    }
}
