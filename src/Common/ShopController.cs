/*
 * Routes shop actions: purchases go to the framework economy, while balances, top-ups and
 * deductions act on the save wallets, hard currency on the player wallet and soft currency on the
 * game wallet. Before a vanity purchase, the item's ID is looked up in the game wallet's list of
 * owned IDs for its category, so an owned item is not bought again. The public Try methods forward
 * to private helpers that pick the wallet through GetWalletByType.
 */
using System;
using H.Common;
using H.Framework.Config;
using H.Framework.PlayerSave;
using UnityEngine;

namespace H.Common {
    public class ShopController : MonoBehaviour, IShopController {
        public void BuyItem(HardCurrencyShopItem item) {
            Framework.HFramework.Economy.BuyHardCurrency(item);
        }

        public long GetCurrency(CurrencyType type) {
            switch (type) {
                case CurrencyType.Hard:
                    return HCommon.Save.GetPlayerWallet().HardCurrency;
                case CurrencyType.Soft:
                    return HCommon.Save.GetGameWallet().GameCurrency;
            }

            // Any type other than Hard or Soft gets -1 instead of a balance.
            return -1;
        }

        public VanityShop GetVanityShop(string category) {
            return Framework.HFramework.Economy
                .GetVanityShopLists()
                .Find(x => x.ItemsCategory == category);
        }

        public bool TryBuyItem(VanityShopItem item, string category) {
            // An owned item counts as success and the economy is not called, so nothing is charged
            // again.
            if (IsItemBought(item, category)) {
                return true;
            }
            return Framework.HFramework.Economy.BuyVanityItem(item, category);
        }

        public bool TryBuyItem(SoftCurrencyShopItem item) {
            return Framework.HFramework.Economy.BuySoftCurrency(item);
        }

        public bool TryAddCurrency(CurrencyType type, long amount) {
            return AddCurrency(type, amount);
        }

        public bool TryRemoveCurrency(CurrencyType type, long amount) {
            return RemoveCurrency(type, amount);
        }

        private bool IsItemBought(VanityShopItem itemToBuy, string category) {
            PlayerGameWalletSave save = HCommon.Save.GetGameWallet();
            System.Collections.Generic.List<String> boughtItems = save.GetVanityItems(category);

            // A category with no list yet means nothing in it is owned.
            if (boughtItems == null)
                return false;

            foreach (var id in boughtItems) {
                if (id == itemToBuy.ID) {
                    return true;
                }
            }

            return false;
        }

        private bool AddCurrency(CurrencyType type, long amount) {
            var wallet = GetWalletByType(type);
            // Adding has no failure path here, so the result is true whenever no exception is
            // thrown.
            wallet.AddCurrency(amount);
            return true;
        }

        private bool RemoveCurrency(CurrencyType type, long amount) {
            var wallet = GetWalletByType(type);

            // Deducts only when the balance covers the amount: with 100 held, removing 150 returns
            // false and leaves 100, while removing 100 leaves 0.
            if (wallet.currencyAmount >= amount) {
                wallet.RemoveCurrency(amount);
                return true;
            }

            return false;
        }

        private BaseWallet GetWalletByType(CurrencyType type) {
            switch (type) {
                case CurrencyType.Hard:
                    return HCommon.Save.GetPlayerWallet();
                case CurrencyType.Soft:
                    return HCommon.Save.GetGameWallet();
            }

            return null;
        }
    }

}
