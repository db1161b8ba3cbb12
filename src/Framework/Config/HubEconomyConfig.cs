using System.Collections.Generic;
using UnityEngine;

namespace H.Framework.Config
{
	/// <summary>
	/// Hub economy configuration.
	/// </summary>
	[CreateAssetMenu(fileName = "HubEconomyConfig.asset", menuName = "Dorrania/Config/HubEconomyConfig")]
	public class HubEconomyConfig : AbstractConfig {

        /// <summary>
        /// Points given as a bonus for login with Facebook.
        /// </summary>
        [SerializeField] private int facebookLoginCurrencyBonus;

        /// <summary>
        /// Image of the hard currency.
        /// </summary>
        [SerializeField] private Sprite hardCurrencyIcon;

        /// <summary>
        /// List of all offers in IAP shop.
        /// </summary>
        [SerializeField] private List<HardCurrencyShopItem> hardCurrencyShopItems = new List<HardCurrencyShopItem>();

        /// <summary>
        /// Real-money offers shown in the IAP shop.
        /// </summary>
        public List<HardCurrencyShopItem> HardCurrencyShopItems { get { return hardCurrencyShopItems;} }

        public Sprite HardCurrencyIcon { get { return hardCurrencyIcon; } }
        /// <summary>
        /// Hub-level bonus, separate from the per-game bonus in GameEconomyConfig.
        /// </summary>
        public int FacebookLoginCurrencyBonus { get { return facebookLoginCurrencyBonus; } }
    }
}
