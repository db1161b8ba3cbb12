/*
 * Fronts the economy for the rest of the framework. It keeps the player wallet and the per-game
 * wallet, answers balance and affordability checks from them, and hands purchases and callback
 * wiring to an IEconomyService. The service is a StandaloneEconomyService added on first access
 * through the EconomyService getter, which also subscribes to config changes. Each config change
 * reloads the game wallet from the save system and passes it on to the service.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using H.Common;
using H.Framework.Config;
using H.Framework.PlayerSave;

namespace H.Framework.Economy
{
    public class EconomyModule : MonoBehaviour, IModule
    {
        private PlayerWalletSave playerWallet;
        private PlayerGameWalletSave playerGameWallet;

        private IEconomyService economyService;

        public UnityAction<PlayerWalletSave> OnPlayerWalletUpdate;
        /// <summary>
        /// Raised by BuyVanityItem when the game wallet cannot cover the price.
        /// </summary>
        public UnityAction OnNotEnoughCurrency;
        
        private List<SoftCurrencyShopItem> softCurrencyItems;
		private List<HardCurrencyShopItem> hardCurrencyItems;

        public PlayerWalletSave PlayerWallet { get => playerWallet; }
        public PlayerGameWalletSave PlayerGameWallet { get => playerGameWallet; }

        /// <summary>
        /// Creates the service lazily, so any member below works without a prior InitializeModule
        /// call.
        /// </summary>
        private IEconomyService EconomyService
        {
            get
            {
                InitializeModule();
                return economyService;
            }
        }

        /// <summary>
        /// These callback properties forward to the service, so reading or setting one creates the
        /// service if needed.
        /// </summary>
        public UnityAction<PlayerGameWalletSave> OnGameWalletUpdate 
        {
            get => EconomyService.OnGameWalletUpdate;
            set => EconomyService.OnGameWalletUpdate = value;
        }

        public UnityAction<string> OnVanityItemBought
        {
            get => EconomyService.OnVanityItemBought;
            set => EconomyService.OnVanityItemBought = value;
        }

        public UnityAction<long> OnHardCurrencyUpdate
        {
            get => EconomyService.OnHardCurrencyUpdate;
            set => EconomyService.OnHardCurrencyUpdate = value;
        }

        public UnityAction<long> OnSoftCurrencyUpdate
        {
            get => EconomyService.OnSoftCurrencyUpdate;
            set => EconomyService.OnSoftCurrencyUpdate = value;
        }

        public void InitializeModule()
        {
            if (economyService == null)
            {
                economyService = gameObject.AddComponent<StandaloneEconomyService>();
                
                // Runs only together with creating the service, so the config subscription is made
                // once per module.
                HCommon.Config.OnConfigSet += OnConfigSet;
            }
        }

        internal void SetupPlayerWallet(PlayerWalletSave wallet)
        {
            playerWallet = wallet;
            EconomyService.SetupPlayerWallet(wallet);
        }

        internal void SetupGameWallet(PlayerGameWalletSave gameWallet)
        {
            playerGameWallet = gameWallet;
            // Goes to the PlayerGameWalletSave overload of the service's SetupPlayerWallet.
            EconomyService.SetupPlayerWallet(gameWallet);
        }
        
        internal long GetSoftCurrency()
        {
            // Reads the game wallet, so soft currency is per game. It throws if no game wallet has
            // been set up yet.
            return playerGameWallet.GameCurrency;
        }
        internal long GetHardCurrency()
        {
            return playerWallet.HardCurrency;
        }

        internal List<string> GetItems(string category)
        {
            return playerGameWallet.GetVanityItems(category);
        }

        internal bool CanBuyItem(VanityShopItem itemToBuy)
        {
            // Vanity items are paid in game currency, and a balance equal to the price is enough.
            return playerGameWallet.GameCurrency >= itemToBuy.Price;
        }

        internal bool CanBuyItem(SoftCurrencyShopItem itemToBuy)
        {
            // Soft currency packs are priced in hard currency from the player wallet, compared
            // against HubPrice.
            return playerWallet.HardCurrency >= itemToBuy.HubPrice;
        }

        internal void BuyCurrency(HardCurrencyShopItem itemToBuy)
        {
            EconomyService.BuyHardCurrency(itemToBuy);
        }

        internal bool BuyCurrency(SoftCurrencyShopItem itemToBuy)
        {
            EconomyService.BuySoftCurrency(itemToBuy);

            return true;
        }

        internal List<VanityItems> GetItems()
        {
            return playerGameWallet.VanityItemsInPossession;
        }

        internal bool BuyVanityItem(VanityShopItem itemToBuy, string category)
        {
            // Only after this check passes does the service deduct the price.
            if (!CanBuyItem(itemToBuy))
            {
                OnNotEnoughCurrency?.Invoke();
                return false;
            }

            EconomyService.BuyVanityItem(itemToBuy, category);

            return true;
        }

        internal void SetIAPLocalizedPrice(SoftCurrencyShopItem item)
        {
            EconomyService.SetIAPLocalizedPrice(item);
        }

        internal void SetIAPLocalizedPrice(HardCurrencyShopItem item)
        {
            EconomyService.SetIAPLocalizedPrice(item);
        }
        
        internal void SetupIAPService(List<SoftCurrencyShopItem> softCurrencyShopItems)
        {
            // Kept for the product lookups in ProcessProduct.
            softCurrencyItems = softCurrencyShopItems;
            
            SetupIAPService(null, softCurrencyShopItems);
        }

        internal void SetupIAPService(List<HardCurrencyShopItem> hardCurrencyShopItems)
        {
            hardCurrencyItems = hardCurrencyShopItems;
            
            SetupIAPService(hardCurrencyShopItems, null);
        }

        private void SetupIAPService(List<HardCurrencyShopItem> hardCurrencyShop, List<SoftCurrencyShopItem> softCurrencyShop)
        {
        }

        /// <summary>
        /// Looks up a purchased product ID among the soft currency items, adds that item's
        /// HubAmount to the game wallet and records the receipt with the same amount. An unknown ID
        /// changes nothing. softCurrencyItems must have been set through SetupIAPService first.
        /// </summary>
        private void ProcessProduct(string id, PlayerGameWalletSave gameWallet, string reciept)
		{            
            SoftCurrencyShopItem iapItem = softCurrencyItems.Find(x => x.ID == id);
			if (iapItem != null)
			{
				gameWallet.AddIAPCurrency(iapItem.HubAmount);
				gameWallet.RecordIAPTransactionData(reciept, iapItem.HubAmount);
            }
		}

        /// <summary>
        /// Same as the overload above, but for the hard currency items, crediting Amount to the
        /// player wallet.
        /// </summary>
        private void ProcessProduct(string id, PlayerWalletSave wallet, string reciept)
		{
			HardCurrencyShopItem iapItem = hardCurrencyItems.Find(x => x.ID == id);
			if (iapItem != null)
			{
				wallet.AddIAPCurrency(iapItem.Amount);
				wallet.RecordIAPTransactionData(reciept, iapItem.Amount);
			}
		}

        private void OnConfigSet(string configName)
        {
            // Reloads the game wallet from the save system and passes it to both the module and
            // the service. The config name does not affect which wallet is loaded.
            playerGameWallet = null;
            PlayerGameWalletSave gameWallet = HCommon.Save.GetGameWallet();
            SetupGameWallet(gameWallet);
        }
    }
}
