/*
 * Defines the cross-promo config asset: a few delays and a list of image and deep-link pairs. It
 * can be created from the editor menu, and because it is a serializable AbstractConfig, remote
 * JSON can overwrite its fields.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using H.Framework.Config;

namespace H.Framework.CrossPromo
{
    [Serializable]
    [CreateAssetMenu(fileName = "InterstitialConfig.asset", menuName = "Dorrania/Config/CrossPromo/InterstitialConfig")]
    public class InterstitialConfig : AbstractConfig
    {
        [SerializeField] private float showInterstitialDelay;
        [SerializeField] private float betweenInterstitialDelay;
        /// <summary>
        /// Handed to the interstitial window as the delay before its close button appears.
        /// </summary>
        [SerializeField] private float showCloseButtonDelay;
        /// <summary>
        /// Field names are the JSON keys that FromJsonOverwrite matches. List order decides which
        /// unseen entry CrossPromoService shows first.
        /// </summary>
        [SerializeField] private List<InterstitialElement> interstitialAds = new List<InterstitialElement>();

        public float ShowInterstitialDelay { get => showInterstitialDelay; set => showInterstitialDelay = value; }
        public float ShowCloseButtonDelay { get => showCloseButtonDelay; set => showCloseButtonDelay = value; }
        public List<InterstitialElement> InterstitialAds { get => interstitialAds; set => interstitialAds = value; }
        public float BetweenInterstitialDelay { get => betweenInterstitialDelay; set => betweenInterstitialDelay = value; }
    }

    [Serializable]
    public struct InterstitialElement
    {
        /// <summary>
        /// The image link is also the key recorded in ViewedCrossPromo, so two entries with the
        /// same image count as one view.
        /// </summary>
        [SerializeField] public string imageLink;
        [SerializeField] public string deepLink;

        public InterstitialElement(string imageLink, string deepLink)
        {
            this.imageLink = imageLink;
            this.deepLink = deepLink;
        }
    }
}
