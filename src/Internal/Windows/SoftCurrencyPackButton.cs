/*
 * Shows one soft currency shop pack. Prepare fills the name, image, amount and localized price and
 * hides the hard currency icon. A click asks the shop to buy the stored pack. Only a successful
 * purchase runs the chain action listener for this button.
 */
using UnityEngine;
using UnityEngine.UI;
using H.Common;
using H.Framework.Config;
using H.Internal.Listeners;

namespace H.Internal.Windows
{
	public class SoftCurrencyPackButton : MonoBehaviour
	{
		/// <summary>
		/// Set by Prepare; OnClick uses whatever was stored last.
		/// </summary>
		private SoftCurrencyShopItem pack;

		[SerializeField]
		private Image imageField;

		[SerializeField]
		private Text nameField;

		[SerializeField]
		private Text valueField;

		[SerializeField]
		private Text priceField;

		[SerializeField]
		private Image softCurrencyIcon;

		[SerializeField]
		private Image hardCurrencyIcon;

		public void Prepare(SoftCurrencyShopItem pack)
		{
			this.pack = pack;

			nameField.text = pack.Name;
			imageField.sprite = pack.Icon;
			GameEconomyConfig economyConfig = HCommon.Config.GetGameConfig().EconomyConfig;
			softCurrencyIcon.sprite = economyConfig.SoftCurrencyIcon;
			valueField.text = pack.Amount.ToString("0");
			priceField.text = pack.LocalizedPrice;

			hardCurrencyIcon.gameObject.SetActive(false);
		}

		public void OnClick()
		{
			TryBuyItem();
		}

		private bool TryBuyItem()
		{
			bool result = HCommon.Shop.TryBuyItem(pack);
			if (result)
			{
				ShopChainActionListener.TryProcessChainActionOnBuy(gameObject);
			}

			return result;
		}
	}
}
