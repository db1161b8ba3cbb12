/*
 * Drives one customization shop item button. Prepare stores the category and item, sets the icon,
 * shows either the locked price or the unlocked state, and subscribes to vanity item updates so
 * the lock state follows purchases. Clicking an unlocked item logs a chosen event and reports the
 * item to the parent WindowCustomization. Clicking a locked item tries to buy it: success logs an
 * unlocked event, failure logs a locked event and plays the locked sound. Lock and selection are
 * shown through Animator bools.
 */
using H.Common;
using H.Common.Analytics;
using H.Framework.Config;
using H.Framework.PlayerSave;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using H.Internal.Listeners;

namespace H.Internal.Windows
{
	[RequireComponent(typeof(Animator))]
	public class VanityItemButton : MonoBehaviour
	{
		private Animator buttonAnimator;

		private string category;
		private VanityShopItem item;

		[SerializeField]
		private Image itemIcon = null;

		[SerializeField]
		private GameObject lockedContainer = null;

		[SerializeField]
		private Text priceField;

		[SerializeField]
		private Image currencyIcon;

		private bool isSelected = false;

		/// <summary>
		/// The setter keeps the Animator's "isSelected" bool in step with the field.
		/// </summary>
		private bool IsSelected
		{
			get
			{
				return isSelected;
			}
			set
			{
				isSelected = value;
				buttonAnimator.SetBool("isSelected", value);
			}
		}

		private void Awake()
		{
			buttonAnimator = GetComponent<Animator>();
		}

		public void Prepare(string category, VanityShopItem item, GameEconomyConfig economyConfig, PlayerGameWalletSave gameWallet)
		{
			this.category = category;
			this.item = item;

			this.itemIcon.sprite = item.Icon;
			this.itemIcon.preserveAspect = true;

			if (IsItemUnlocked(gameWallet))
			{
				currencyIcon.gameObject.SetActive(false);
				priceField.gameObject.SetActive(false);
				SetButtonToUnlocked();
			}
			else
			{
				currencyIcon.sprite = economyConfig.SoftCurrencyIcon;
				priceField.text = item.Price.ToString("0");
				SetButtonToLocked();
			}

			// Paired with the unsubscribe in OnDestroy.
			HCommon.Shop.OnVanityItemUpdate += OnVanityItemUpdate;
		}

		private void OnVanityItemUpdate(string itemId)
		{
			// Updates for other items are ignored; for this item the wallet is read again to
			// recompute the lock state.
			if (!itemId.Equals(item.ID))
				return;

			PlayerGameWalletSave gameWallet = HCommon.Save.GetGameWallet();
			if (IsItemUnlocked(gameWallet))
			{
				SetButtonToUnlocked();
			}
			else
			{
				SetButtonToLocked();
			}
		}

		public void UpdateSelectState(Dictionary<string, List<string>> selectedItems)
		{
			// Selected only when the category exists and its list contains this item's ID.
			IsSelected = selectedItems.ContainsKey(category) && selectedItems[category].Contains(item.ID);
		}

		private bool IsItemUnlocked(PlayerGameWalletSave gameWallet)
		{
			List<string> vanityItems = gameWallet.GetVanityItems(category);
			// A price of 0 counts as unlocked whatever the wallet holds; otherwise the category's
			// list must exist and contain the ID.
			return item.Price == 0 || (vanityItems != null && gameWallet.GetVanityItems(category).Contains(item.ID));
		}

		private void SetButtonToUnlocked()
		{
			buttonAnimator.SetBool("isUnlocked", true);
		}

		private void SetButtonToLocked()
		{
			buttonAnimator.SetBool("isUnlocked", false);
		}

		public void OnClick()
		{
			PlayerGameWalletSave gameWallet = HCommon.Save.GetGameWallet();
			if (IsItemUnlocked(gameWallet))
			{
				SendClickEvent();
			}
			else
			{
				// A successful TryBuyItem has already sent the chosen event, so buying also
				// selects the item.
				if (!TryBuyItem())
				{
					Dictionary<string, object> analyticsParams = new Dictionary<string, object>
                    {
                        { AnalyticsConst.PARAM_PRESET_ID, item.ID }
                    };
					HCommon.Analytics.LogCustomEvent(AnalyticsEventConst.PRESET_LOCKED, AnalyticsConst.VALUE_MENU, AnalyticsConst.VALUE_CUSTOM, analyticsParams);
					OpenNotEnoughCurrencyWindow();
					HCommon.Audio.PlaySFX(SFXType.Locked);
					return;
				}

				Dictionary<string, object> analyticsUnlockedParams = new Dictionary<string, object>
                {
                    { AnalyticsConst.PARAM_PRESET_ID, item.ID },
					{ AnalyticsConst.PARAM_CHIPS_SPENT, item.Price },
					{AnalyticsConst.PARAM_VALUE, item.Price },
                };
				// Logged after a successful purchase, with the price given as both chips spent and
				// value.
				HCommon.Analytics.LogCustomEvent(AnalyticsEventConst.PRESET_UNLOCKED, AnalyticsConst.VALUE_MENU, AnalyticsConst.VALUE_CUSTOM, analyticsUnlockedParams);
			}
		}

		private void OpenNotEnoughCurrencyWindow()
		{
		}

		private void BuyItem()
		{
			TryBuyItem();
		}

		private bool TryBuyItem()
		{
			bool result = HCommon.Shop.TryBuyItem(item, category);
			if (result)
			{
				SendClickEvent();
				// The chain action runs only after a successful purchase.
				ShopChainActionListener.TryProcessChainActionOnBuy(gameObject);
			}

			return result;
		}

		private void SendClickEvent()
		{
			Dictionary<string, object> analyticsParams = new Dictionary<string, object>
            {
                { AnalyticsConst.PARAM_PRESET_ID, item.ID }
            };
			HCommon.Analytics.LogCustomEvent(AnalyticsEventConst.PRESET_CHOSEN, AnalyticsConst.VALUE_MENU, AnalyticsConst.VALUE_CUSTOM, analyticsParams);

			// Needs a WindowCustomization among the parents to report the chosen item.
			WindowCustomization customizationWindow = GetComponentInParent<WindowCustomization>();
			customizationWindow.OnClickItemButton(category, item.ID);

			buttonAnimator.SetTrigger("Click");
		}

		private void OnDestroy()
		{
			HCommon.Shop.OnVanityItemUpdate -= OnVanityItemUpdate;
		}
	}
}
