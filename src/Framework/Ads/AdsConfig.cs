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
        /// AdsGameId returns the iOS id on iOS and the Android id elsewhere.
        /// </summary>
        public string AdsGameId { get { return Application.platform == RuntimePlatform.IPhonePlayer ? iOSAdsId : androidAdsId; } }
    }
}
