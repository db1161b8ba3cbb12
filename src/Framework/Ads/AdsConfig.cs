using UnityEngine;
using H.Framework.Config;

namespace H.Framework.Ads
{
    [CreateAssetMenu(fileName = "AdsConfig.asset",
        menuName = "Dorrania/Config/AdsConfig")]
    public class AdsConfig : AbstractConfig
    {
        [SerializeField]
        private string androidAdsId;
        [SerializeField]
        private string iOSAdsId;

        /// <summary>
        /// AdsGameId returns the Android id on every platform; iOSAdsId is serialized but never
        /// read here.
        /// </summary>
        public string AdsGameId { get { return androidAdsId; } }
    }
}
