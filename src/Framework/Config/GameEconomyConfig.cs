/*
 * Holds inspector-edited shop and wallet data. GameEconomyConfig keeps one game's soft currency
 * icon, Facebook login bonus, starting wallet, vanity shops grouped by category and soft currency
 * offers. The serializable item classes describe single offers; HardCurrencyShopItem is the type
 * HubEconomyConfig lists. Counts and prices in new entries start at -1 and placeholder strings
 * until they are set in the inspector.
 */
using H.Framework.PlayerSave;
using System.Collections.Generic;
using UnityEngine;

namespace H.Framework.Config
{
	/// <summary>
	/// GameEconomy infos, contents of shops
	/// </summary>
	[CreateAssetMenu(fileName = "GameEconomyConfig.asset", menuName = "Dorrania/Config/GameEconomyConfig")]
    public class GameEconomyConfig : AbstractConfig
    {
        [SerializeField] private Sprite softCurrencyIcon;
        
        [SerializeField] private int facebookLoginCurrencyBonus;

        /// <summary>
        /// Wallet save data stored in the asset itself, exposed unchanged through GameWalletSave.
        /// </summary>
        [SerializeField] private PlayerGameWalletSave gameWalletSave;
        
        [SerializeField] private List<VanityShop> vanityShopLists = new List<VanityShop>();

        [SerializeField] private List<SoftCurrencyShopItem> softCurrencyShopItems = new List<SoftCurrencyShopItem>();
        public PlayerGameWalletSave GameWalletSave { get { return gameWalletSave; } }
        /// <summary>
        /// Soft currency offers.
        /// </summary>
        public List<SoftCurrencyShopItem> SoftCurrencyShopItems { get { return softCurrencyShopItems; } }

        public Sprite SoftCurrencyIcon { get { return softCurrencyIcon; } }

        /// <summary>
        /// Returns the serialized list itself rather than a copy, so changes made through it change
        /// the asset's list.
        /// </summary>
        public List<VanityShop> VanityShop { get { return vanityShopLists; } }

        public int FacebookLoginCurrencyBonus { get { return facebookLoginCurrencyBonus; } }
    }

    [System.Serializable]
    public class HardCurrencyShopItem
    {
        [SerializeField] private Sprite icon;
        [SerializeField] private string name = "[Display name]";

        [Space]
        [SerializeField] private string id = "com.hb.gamehub.currency.[#]";
        [SerializeField] private string localizedPrice = "$0.99";
        [SerializeField] private int amount = -1;
        
        public string Name { get { return name; } }
        public Sprite Icon { get { return icon; } }
        public string ID { get { return id; } }
        /// <summary>
        /// The only setter on the item, so code can replace the inspector's price string at
        /// runtime; "$0.99" is just the default.
        /// </summary>
        public string LocalizedPrice { get { return localizedPrice; }
            set {
                localizedPrice = value;
            }
        }
        public int Amount { get { return amount; } }
    }

    [System.Serializable]
    public class SoftCurrencyShopItem
    {
        [SerializeField] private Sprite icon;
        [SerializeField] private string name = "[Display name]";

        [Space]
        [SerializeField] private string id = "com.hb.[gameName].currency.[#]";
        [SerializeField] private string localizedPrice = "$0.99";
        [SerializeField] private int amount = -1;

        /// <summary>
        /// Another price and amount pair, separate from the localized price and amount above.
        /// </summary>
        [Space]
        [SerializeField] private int hubPrice = -1;
        [SerializeField] private int hubAmount = -1;

        public string Name { get { return name; } }
        public Sprite Icon { get { return icon; } }
        public string ID { get { return id; } }
        /// <summary>
        /// As in HardCurrencyShopItem, only the displayed price can be changed after loading.
        /// </summary>
        public string LocalizedPrice { get { return localizedPrice; }
            set
            {
                localizedPrice = value;
            } }
        public int Amount { get { return amount; } }
        public int HubPrice { get { return hubPrice; } }
        public int HubAmount { get { return hubAmount; } }
    }

    [System.Serializable]
    public class VanityShopItem
    {
        [SerializeField] private Sprite icon;
        [SerializeField] private string id = "com.hb.[gameName].[itemName].[#]";
        [SerializeField] private int price = -1;

        public Sprite Icon { get { return icon; } }
        public string ID { get { return id; } }
        public int Price { get { return price; } }
    }

    [System.Serializable]
    public class VanityShop
    {
        [SerializeField] private List<VanityShopItem> vanityItemsShopList = new List<VanityShopItem>();
        [SerializeField] private string itemsCategory = string.Empty;
        [SerializeField] private string itemsCategoryName = string.Empty;

        public List<VanityShopItem> VanityItemsShopList { get { return vanityItemsShopList; } }

        public string ItemsCategory { get { return itemsCategory; } }

        /// <summary>
        /// Falls back to the category when no display name is set: with itemsCategory "hats" and an
        /// empty itemsCategoryName it returns "hats".
        /// </summary>
        public string ItemsCategoryName
        {
            get
            {
                if (string.IsNullOrEmpty(itemsCategoryName))
                {
                    return itemsCategory;
                }

                return itemsCategoryName;
            }
        }
    }
}
