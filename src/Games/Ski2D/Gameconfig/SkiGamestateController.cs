/*
 * Connects gameplay to HCommon services. Coins go through the shop, and a failed spend opens the
 * in-game shop. New best scores are saved and posted to leaderboards. Vanity item clicks from the
 * windows event update the save asset, are applied to the player through GameplayPrefabs, and are
 * persisted. The handler is subscribed in Start and removed in OnDestroy, except during
 * application quit.
 */
using System.Collections.Generic;
using System.Linq;
using H.Common;
using H.Games.Ski2D.Auxiliaries;
using H.Games.Ski2D.Gameplay.Characters.Player;
using H.Games.Ski2D.Prefabs;
using UnityEngine;

namespace H.Games.Ski2D.Gameconfig
{
    public class SkiGamestateController : SkiSingleton<SkiGamestateController>
    {
        private const string KEY_CURRENCY = "Ski2D_CurrencyAmount";
        private const string KEY_COLLIDERS = "Ski2D_CollidersCount";
        private const string KEY_UNLOCKED_SCARFS = "Ski2D_UnlockedScarfs";
        private const string KEY_CURRENT_SCARF = "Ski2D_CurrentScarf";
        private const string KEY_PERSONAL_RECORD = "Ski2D_PersonalRecord";
        private const string KEY_BEST_SCORE = "Ski2D_BestScore";
        private const int START_CURRENCY_VALUE = 25;

        private bool isQuitting = false;

        /// <summary>
        /// The save is looked up on every access instead of being cached, so methods copy it into a
        /// local before using it several times.
        /// </summary>
        public Ski2DSaveData gamestate => HCommon.Save.GetGameSave<Ski2DSaveData>();

        void Start()
        {
            // Subscribed in Start, so vanity clicks raised before this object's Start are not
            // handled.
            HCommon.Windows.OnVanityItemButtonClick += OnChooseItem;
        }

        void OnApplicationQuit()
        {
            // OnApplicationQuit runs before objects are destroyed at shutdown, so this flag makes
            // OnDestroy skip the unsubscribe while quitting.
            isQuitting = true;
        }

        void OnDestroy()
        {
            if (isQuitting)
            {
                return;
            }

            HCommon.Windows.OnVanityItemButtonClick -= OnChooseItem;
        }
        private List<int> GetSavedUnlockedScarfs()
        {
            // With nothing saved, only scarf 0 counts as unlocked. Otherwise the value is
            // comma-separated, e.g. "0,2,5" gives [0, 2, 5]; a non-numeric entry makes int.Parse
            // throw.
            var saved = PlayerPrefs.GetString(KEY_UNLOCKED_SCARFS, string.Empty);
            if (string.IsNullOrEmpty(saved))
            {
                return new List<int>() { 0 };
            }
            else
            {
                return saved.Split(',').Select(int.Parse).ToList();
            }
        }
        public long GetCoins()
        {
            return HCommon.Shop.GetSoftCurrency();
        }
        public void AddCoins(long amount, bool shouldUpdateView = false)
        {
            HCommon.Shop.TryAddSoftCurrency(amount);
        }
        public bool TryConsumeCoins(int amount, bool shouldUpdateView = false)
        {
            // If the shop cannot remove the amount, the in-game shop window opens and false is
            // returned, so callers must not grant anything on false.
            var consumed = HCommon.Shop.TryRemoveSoftCurrency(amount);
            if (!consumed)
            {
                HCommon.Windows.OpenInGameShop();
            }

            return consumed;
        }
        public void SetCollidersCount(int count)
        {
            // Writes the count into the save asset and persists the whole save right away.
            gamestate.CollidersCount = count;
            Save();
        }
        /// <summary>
        /// Returns true only when the score is a new best and is stored.
        /// </summary>
        public bool TrySetBestScore(long score)
        {
            // The comparison is strict: with a best of 150, a score of 150 returns false and posts
            // nothing, while 151 is stored, saved and sent to the leaderboard.
            if (score > gamestate.GetBestScore())
            {
                gamestate.SetBestScore(score, true);
                Save();

                HCommon.Leaderboards.SetScoreDefault(score);
                return true;
            }

            return false;
        }
        private void OnChooseItem(string category, string id)
        {
            var gamestate = this.gamestate;

            // A category matching neither constant is ignored. A null category throws here,
            // because Equals is called on it.
            if (category.Equals(gamestate.ScarfCategory))
            {
                OnChooseScarf(id);
            }
            else if (category.Equals(gamestate.SuitCategory))
            {
                OnChooseSuit(id);
            }
        }
        private void OnChooseScarf(string id)
        {
            var gamestate = this.gamestate;

            gamestate.SetCurrentScarf(id);
            var playerBehaviour = PlayerBehaviour.GetInstance();
            var gameplayPrefabs = SkiSingleton<GameplayPrefabs>.GetInstance();
            // CurrentScarf parses the id just set, so a non-numeric id throws before Save runs and
            // the new choice is not persisted.
            gameplayPrefabs.scarfs.SetScarf(gamestate.CurrentScarf, playerBehaviour);

            Save();
        }
        private void OnChooseSuit(string id)
        {
            var gamestate = this.gamestate;

            gamestate.SetCurrentSuit(id);
            var playerBehaviour = PlayerBehaviour.GetInstance();
            var gameplayPrefabs = SkiSingleton<GameplayPrefabs>.GetInstance();
            // Keeps the index inside suitsTextures. With 3 textures, an id of 3 or more is still
            // stored and saved but not applied to the player.
            if (gameplayPrefabs.suitsTextures.Length > gamestate.CurrentSuit)
            {
                playerBehaviour.SetSuit(gameplayPrefabs.suitsTextures[gamestate.CurrentSuit]);
            }

            Save();
        }
        public void Save()
        {
            // Every change path in this class ends here and writes the whole save asset.
            HCommon.Save.SaveGame(gamestate, false);
        }
    }
}
