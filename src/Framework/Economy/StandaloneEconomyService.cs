/*
 * Runs the economy for a game without a shared player wallet. It holds only the game wallet,
 * answers hard-currency operations with warnings, and spends game currency on vanity items. The
 * game wallet arrives through SetupPlayerWallet and can be replaced later, with its currency
 * listeners carried over to the new wallet.
 */
using UnityEngine;
using UnityEngine.Events;
using H.Common;
using H.Framework.Config;
using H.Framework.PlayerSave;

namespace H.Framework.Economy
{
    public class StandaloneEconomyService : MonoBehaviour, IEconomyService
    {
        private PlayerGameWalletSave gameWallet;

        private UnityAction<PlayerGameWalletSave> onGameWalletUpdate;
        private UnityAction<string> onVanityItemBought;
        /// <summary>
        /// Kept on the service rather than on a wallet. The only raise in this class sends 0 when a
        /// player wallet is offered.
        /// </summary>
        private UnityAction<long> onHardCurrencyUpdate;

        public UnityAction<PlayerGameWalletSave> OnGameWalletUpdate
        {
            get => onGameWalletUpdate;
            set => onGameWalletUpdate = value;
        }

        public UnityAction<string> OnVanityItemBought
        {
            get => onVanityItemBought;
            set => onVanityItemBought = value;
        }

        public UnityAction<long> OnHardCurrencyUpdate
        {
            get => onHardCurrencyUpdate;
            set => onHardCurrencyUpdate = value;
        }

        public UnityAction<long> OnSoftCurrencyUpdate
        {
            set
            {
                // Soft currency listeners live on the game wallet, so this asks the save system to
                // set one up when none is held.
                CheckGameWallet();

                gameWallet.OnCurrencyUpdate = value;
            }
            get
            {
                CheckGameWallet();
                return gameWallet.OnCurrencyUpdate;
            }
        }

        private void CheckGameWallet()
        {
            if (gameWallet == null)
            {
                HCommon.Save.SetupGameWallet();
            }
        }
        
        public void BuyHardCurrency(HardCurrencyShopItem itemToBuy)
        {
            Debug.LogWarning("Standalone games should not be able to buy HARD currency!!! Something went wrong...");
        }

        public void BuySoftCurrency(SoftCurrencyShopItem itemToBuy)
        {
            if (IAPServiceInitialized())
            {
            }
        }

        /// <summary>
        /// Deducts the price without a balance check of its own, because
        /// EconomyModule.BuyVanityItem checks first. Wallet listeners run before the bought-item
        /// listeners.
        /// </summary>
        public void BuyVanityItem(VanityShopItem itemToBuy, string category)
        {
            gameWallet.RemoveCurrency(itemToBuy.Price);
            gameWallet.AddVanityItem(category, itemToBuy.ID);
            onGameWalletUpdate?.Invoke(gameWallet);

            onVanityItemBought?.Invoke(itemToBuy.ID);
        }

        public void SetIAPLocalizedPrice(SoftCurrencyShopItem item)
        {
        }

        public void SetIAPLocalizedPrice(HardCurrencyShopItem item)
        {
            Debug.LogWarning("Standalone games should not access data about hard currency!!! Something went wrong...");
        }

        public void SetupPlayerWallet(PlayerWalletSave playerWallet)
        {
            Debug.LogFormat("Standalone Economy Service does not need te reference to PlayerWalletSave.");
            
            // Reports a hard currency balance of 0 to listeners, since this service tracks no
            // player wallet.
            onHardCurrencyUpdate?.Invoke(0);
        }
        
        /// <summary>
        /// On the first call there is no previous wallet, so the incoming wallet keeps the
        /// listeners it already had.
        /// </summary>
        public void SetupPlayerWallet(PlayerGameWalletSave gameWallet)
        {
            // The listeners are held on the wallet, so they go on to the wallet that replaces it.
            if (this.gameWallet != null) { gameWallet.OnCurrencyUpdate = this.gameWallet.OnCurrencyUpdate; }
            this.gameWallet = gameWallet;
            this.gameWallet.RefreshWallet();
        }

        private bool IAPServiceInitialized()
        {
            return true;
        }
    }
}
