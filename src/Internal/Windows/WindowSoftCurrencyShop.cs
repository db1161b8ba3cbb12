/*
 * Fills the soft-currency shop with packs sorted by ascending Amount; the smallest pack uses the
 * top prefab. After the base show has built the list, OnShow sets the currency icon from the
 * economy config.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using HCommon = H.Common.HCommon;
using GameEconomyConfig = H.Framework.Config.GameEconomyConfig;

namespace H.Internal.Windows
{
	public class WindowSoftCurrencyShop : WindowShop
	{
		[SerializeField] private Image currencyIcon;

		protected override void OnShow()
		{
			base.OnShow();
			GameEconomyConfig economyConfig = HCommon.Config.GetGameConfig().EconomyConfig;
			currencyIcon.sprite = economyConfig.SoftCurrencyIcon;
		}

		protected override void UpdatePacksList()
		{
			var packs = HCommon.Shop.GetSoftCurrencyShopItems().OrderBy(q => q.Amount);

			RectTransform packsListContent = packsScroll.content;
			bool isFirst = true;
			foreach (var pack in packs)
			{
				// Example: amounts 500, 100 and 1000 are sorted to 100, 500, 1000, so the 100 pack
				// gets topCurrencyPackPrefab.
				GameObject 	packObject = Instantiate(isFirst ? topCurrencyPackPrefab : currencyPackPrefab, packsListContent);
				isFirst = false;
				SoftCurrencyPackButton packButton = packObject.GetComponent<SoftCurrencyPackButton>();
				packButton.Prepare(pack);
			}
		}
	}
}
