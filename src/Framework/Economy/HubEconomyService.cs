/*
 * Runs purchases against two wallets. Soft currency packs are paid from the player wallet's hard
 * currency and credited to the game wallet, and vanity items are paid from the game wallet.
 * Wallets arrive through the two SetupPlayerWallet overloads, each of which refreshes its wallet.
 * The currency-update callbacks are stored on the wallets themselves, so those properties reach
 * through to whichever wallet is held.
 */
using UnityEngine;
using UnityEngine.Events;

using H.Common;
using H.Framework.Config;
using H.Framework.PlayerSave;

namespace H.Framework.Economy
{
    public class HubEconomyService : MonoBehaviour, IEconomyService
    {
        private PlayerWalletSave playerWallet;
        private PlayerGameWalletSave gameWallet;

        private UnityAction<PlayerGameWalletSave> onGameWalletUpdate;
        private UnityAction<string> onVanityItemBought;
        private UnityAction<long> onSoftCurrencyUpdate;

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
            set
            {
                CheckPlayerWallet();
                playerWallet.OnCurrencyUpdate = value;
            }
            get
            {
                CheckPlayerWallet();
                return playerWallet.OnCurrencyUpdate;
            }
        }

        public UnityAction<long> OnSoftCurrencyUpdate
        {
            set
            {
                CheckGameWallet();

                gameWallet.OnCurrencyUpdate = value;
            }
            get
            {
                CheckGameWallet();
                return gameWallet.OnCurrencyUpdate;
            }
        }

        public void BuyHardCurrency(HardCurrencyShopItem itemToBuy)
        {
        }

        /// <summary>
        /// Moves value across wallets: with HubPrice 10 and HubAmount 500, the player wallet loses
        /// 10 hard currency and the game wallet gains 500. The balance is checked by
        /// EconomyModule.CanBuyItem, not here. Only game wallet listeners are notified.
        /// </summary>
        public void BuySoftCurrency(SoftCurrencyShopItem itemToBuy)
        {
            playerWallet.RemoveCurrency(itemToBuy.HubPrice);
            gameWallet.AddCurrency(itemToBuy.HubAmount);
            onGameWalletUpdate?.Invoke(gameWallet);
        }

        /// <summary>
        /// The balance is checked beforehand by EconomyModule.BuyVanityItem. Listeners see the
        /// updated wallet before they get the bought item's ID.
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
        }

        public void SetupPlayerWallet(PlayerWalletSave playerWallet)
        {
            this.playerWallet = playerWallet;
            this.playerWallet.RefreshWallet();
        }

        public void SetupPlayerWallet(PlayerGameWalletSave gameWallet)
        {
            this.gameWallet = gameWallet;
            this.gameWallet.RefreshWallet();
        }

        /// <summary>
        /// Calls into the save system only when no player wallet is held. This method does not keep
        /// the value returned.
        /// </summary>
        private void CheckPlayerWallet()
        {
            if (playerWallet == null)
            {
                HCommon.Save.GetPlayerWallet();
            }
        }

        private void CheckGameWallet()
        {
            if (gameWallet == null)
            {
                HCommon.Save.SetupGameWallet();
            }
        }
    }
}
