/*
 * Defines two ScriptableObject assets and a singleton that reads one of them. The custom config
 * holds a points-to-meters factor. The save asset keeps a colliders count and the selected scarf
 * and suit ids. It reports those ids as vanity selections, and when merged with another save it
 * keeps only the higher best score. The controller takes the custom config from HCommon's game
 * config in Awake.
 */
using H.Common;
using H.Games.Ski2D.Auxiliaries;
using UnityEngine;

namespace H.Games.Ski2D.Gameconfig
{
    [CreateAssetMenu(fileName = "Ski2DCustomConfig.asset", menuName = "Dorrania/Config/Ski2DCustomConfig")]
    public class Ski2DCustomConfig : Framework.Config.AbstractConfig
    {
        [SerializeField]
        private float pointsToMetersFactor = 0.33f;

        public float PointsToMetersFactor
        {
            set => pointsToMetersFactor = value;
            get => pointsToMetersFactor;
        }
    }

    [CreateAssetMenu(fileName = "Ski2DGameSave.asset", menuName = "Dorrania/Save/Ski2DGameSave")]
    public class Ski2DSaveData : GameSaveData
    {
        [SerializeField]
        private const string SCARFS_CATEGORY = "scarfs";

        [SerializeField]
        private const string SUITS_CATEGORY = "suits";

        [SerializeField]
        private int collidersCount = 0;
        /// <summary>
        /// Ids are stored as strings and parsed on read. "0" is the default for both scarf and
        /// suit.
        /// </summary>
        [SerializeField]
        private string currentScarf = "0";
        [SerializeField]
        private string currentSuit = "0";

        public override bool IsLocal => false;

        public int CollidersCount
        {
            set => collidersCount = value;
            get => collidersCount;
        }
        public string ScarfCategory => SCARFS_CATEGORY;
        /// <summary>
        /// int.Parse throws FormatException if SetCurrentScarf stored a non-numeric id, and the
        /// same holds for CurrentSuit.
        /// </summary>
        public int CurrentScarf => int.Parse(currentScarf);
        public void SetCurrentScarf(string scarfId) => currentScarf = scarfId;
        public string SuitCategory => SUITS_CATEGORY;
        public int CurrentSuit => int.Parse(currentSuit);
        public void SetCurrentSuit(string suitId) => currentSuit = suitId;

        public override void SaveLocally() => HCommon.Save.SaveGame(this, true);

        public override System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<string>> GetSelectedVanityItems()
        {
            // Each category maps to a one-element list holding the current id, e.g. {"scarfs":
            // ["0"], "suits": ["0"]} on a fresh save.
            var dict = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<string>>();
            dict.Add(SCARFS_CATEGORY, new System.Collections.Generic.List<string>() { currentScarf });
            dict.Add(SUITS_CATEGORY, new System.Collections.Generic.List<string>() { currentSuit });
            return dict;
        }

        public override void MergeSave(AbstractSaveData mergeWith)
        {
            if (mergeWith == null)
            {
                return;
            }

            // A non-null save of another type throws InvalidCastException here rather than
            // becoming null.
            var mergedGameData = (Ski2DSaveData)mergeWith;

            if (mergedGameData == null)
            {
                return;
            }

            // Only the best score is merged, and the higher one wins: a local 120 and an incoming
            // 200 leave 200. Colliders, scarf and suit stay as they are locally.
            SetBestScore((long)Mathf.Max(GetBestScore(), mergedGameData.GetBestScore()), false);
        }
    }

    public class SkiGameConfigController : SkiSingleton<SkiGameConfigController>
    {
        [HideInInspector]
        public Ski2DCustomConfig gameConfig;

        void Awake()
        {
            // The 'as' cast yields null when the configured custom config is not a
            // Ski2DCustomConfig, so readers of gameConfig can get null.
            gameConfig = HCommon.Config.GetGameConfig().CustomConfig as Ski2DCustomConfig;
        }
    }
}
