/*
 * Shop controller that gives fixed answers: currency queries report constant balances, and every
 * Try method fails. Only BuyItem reaches a real service.
 */
using H.Framework;
using H.Framework.Config;
using UnityEngine;
using UnityEngine.Events;

namespace H.Common
{
    public class MockShopController : MonoBehaviour, IShopController
    {
        private UnityAction<long> onSoftCurrencyUpdate;
        private UnityAction<long> onHardCurrencyUpdate;
        private UnityAction<string> onVanityItemBought;

        /// <summary>
        /// Backed by a field, so += keeps its handler, but no method here raises it, so balance
        /// displays listening to it do not change.
        /// </summary>
        public UnityAction<long> OnSoftCurrencyUpdate
        {
            get { return onSoftCurrencyUpdate; }
            set { onSoftCurrencyUpdate = value; }
        }
        public UnityAction<long> OnHardCurrencyUpdate
        {
            get { return onHardCurrencyUpdate; }
            set { onHardCurrencyUpdate = value; }
        }
        public UnityAction<string> OnVanityItemBought
        {
            get { return onVanityItemBought; }
            set { onVanityItemBought = value; }
        }

        public void BuyItem(HardCurrencyShopItem item)
        {
            // Forwards to HFramework.Economy, so hard-currency purchases still go through the
            // framework economy.
            HFramework.Economy.BuyHardCurrency(item);
        }

        public long GetCurrency(CurrencyType type)
        {
            switch (type)
            {
                case CurrencyType.Hard:
                    return 1000;
                case CurrencyType.Soft:
                    return 1000;
                default:
                    // Hard and Soft both report 1000; any other CurrencyType value gives -1.
                    return -1;
            }
        }

        public VanityShop GetVanityShop(string category)
        {
            return null;
        }

        public void InitShopController()
        {
        }

        public bool TryAddCurrency(CurrencyType type, long amount)
        {
            // Every add, remove, set and buy method returns false without changing any state.
            return false;
        }

        public bool TryBuyItem(VanityShopItem item)
        {
            return false;
        }

        public bool TryBuyItem(SoftCurrencyShopItem item)
        {
            return false;
        }

        public bool TryBuyItem(VanityShopItem item, string category)
        {
            return false;
        }

        public bool TryRemoveCurrency(CurrencyType type, long amount)
        {
            return false;
        }

        public bool TrySetCurrency(CurrencyType type, long amount)
        {
            return false;
        }
    }
}
