/*
 * Serializable per-game record of best score, rank and games played. Its setters can optionally
 * call SaveLocally, and its merge keeps the larger value of each field.
 */
using H.Framework.PlayerSave;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace H.Common
{
    [Serializable]
    public class GameSaveData : AbstractSaveData
    {
        [SerializeField]
        private long bestScore = 0;

        [SerializeField]
        private int rank = 0;

        [SerializeField]
        private long gamesPlayed = 0;

        public GameSaveData() : base()
        {
        }

        /// <summary>
        /// Overwrites the best score without comparing it to the old one. With saveLocally true it
        /// calls SaveLocally, whose body is empty in this class, so any persistence there depends
        /// on a subclass override.
        /// </summary>
        public void SetBestScore(long score, bool saveLocally = false)
        {
            bestScore = score;
            if (saveLocally)
            {
                SaveLocally();
            }
        }

        public long GetBestScore()
        {
            return bestScore;
        }

        public void SetRank(int rank, bool saveLocally = false)
        {
            this.rank = rank;
            if (saveLocally)
            {
                SaveLocally();
            }
        }

        public int GetRank()
        {
            return rank;
        }

        public long GetGamesPlayed()
        {
            return gamesPlayed;
        }

        public void AddGamesPlayed(bool saveLocally = false)
        {
            ++gamesPlayed;
            if(saveLocally)
            {
                SaveLocally();
            }
        }

        public void SetGamesPlayed(long gamesPlayed, bool saveLocally = false)
        {
            this.gamesPlayed = gamesPlayed;
            if(saveLocally)
            {
                SaveLocally();
            }
        }

        /// <summary>
        /// This base version logs a warning and returns null; callers get null unless a subclass
        /// overrides it.
        /// </summary>
        public virtual Dictionary<string, List<string>> GetSelectedVanityItems()
        {
            Debug.LogWarning("Something went wrong. This method should not be called from base class. FIX");
            return null;
        }

        public override void MergeSave(AbstractSaveData mergeWith)
        {
            // Each field is merged separately by taking the maximum. For example, a local best of
            // 120 with rank 3, merged with a best of 90 with rank 5, gives best 120 and rank 5.
            // Merging with anything that is not a GameSaveData leaves this save unchanged.
            GameSaveData gsd = mergeWith as GameSaveData;
            if (gsd != null)
            {
                bestScore = Math.Max(bestScore, gsd.GetBestScore());

                rank = Math.Max(rank, gsd.rank);

                gamesPlayed = Math.Max(gamesPlayed, gsd.gamesPlayed);
            }
        }

        public override void SaveLocally()
        {
        }

        public override bool IsLocal { get { return false; } }
    }
}
