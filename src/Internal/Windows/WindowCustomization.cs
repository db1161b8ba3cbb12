/*
 * Builds the vanity-item list each time the window is shown. OnShow clears the old buttons and
 * reads the vanity shops. It then picks the window height and which list container to use, and
 * spawns one container of item buttons per shop, with headers only when there are several shops.
 * Finally it marks the selected items from the save given to Prepare. A click on an item is
 * forwarded to the internal windows service, and the selection marks are refreshed afterwards.
 * After the open animation the list is scrolled back to the top.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

using HCommon = H.Common.HCommon;
using GameSaveData = H.Common.GameSaveData;
using Analytics   = H.Common.Analytics.AnalyticsConst;

using PlayerGameWalletSave = H.Framework.PlayerSave.PlayerGameWalletSave;
using GameEconomyConfig    = H.Framework.Config.GameEconomyConfig;
using VanityShop           = H.Framework.Config.VanityShop;
using VanityShopItem       = H.Framework.Config.VanityShopItem;

namespace H.Internal.Windows
{
	public class WindowCustomization : WindowFromPoint
	{
		private GameSaveData gameSave;

		[SerializeField] private ScrollRect smallListContainer;
		[SerializeField] private ScrollRect fullScreenListContainer;

		private ScrollRect currentListContainer;
		
		[SerializeField] private GameObject categoryHeaderPrefab;
		[SerializeField] private GameObject categoryContainerPrefab;
		[SerializeField] private GameObject buttonPrefab;

		[SerializeField] private Text mainCategoryTextField;

		private List<VanityItemButton> itemButtons = new List<VanityItemButton>();

		private const int BIGGER_VERSIONS_MIN_CATEGORIES_COUNT = 2;
		private const int BIGGER_VERSIONS_MIN_ITEMS_COUNT      = 7;

		[SerializeField] private float biggerWindowHeight;

		public void Prepare(GameSaveData gameSave)
		{
			this.gameSave = gameSave;
			// Until OnShow builds the buttons, this refresh touches only whatever buttons already
			// exist; PrepareItems refreshes again once the list is built.
			RefreshSelectStates();
		}

		protected override void OnShow()
		{
			base.OnShow();
			BuildItemsList();
		}

		private void BuildItemsList()
		{
			ClearOldContent(smallListContainer.content);
			ClearOldContent(fullScreenListContainer.content);
			PrepareItems();
			// The wait matches the window's show delay plus its open animation, so the scroll
			// reset lands after the window has finished appearing.
			StartCoroutine(ResetListPosition(showDelay + openAnimationDuration));
		}

		private void ClearOldContent(Transform content)
		{
			// This loop works from itemButtons, not from the given content; on the second call the
			// list is already empty.
			foreach (VanityItemButton itemButton in itemButtons)
			{
				Destroy(itemButton);
			}

			itemButtons.Clear();
		}

		private void PrepareItems()
		{
			List<VanityShop> vanityShops = HCommon.Shop.GetVanityShops();
			if (vanityShops.Count == 0)
			{
				// With no shops the method returns early: the containers, the header and the
				// selection states are left as they were.
				return;
			}

			// Sizing rule: two or more shops give the bigger window with the full-screen list. One
			// shop with at least 7 items gives the bigger window with the small list. Anything
			// else gives the small list at the default height.
			if (vanityShops.Count >= BIGGER_VERSIONS_MIN_CATEGORIES_COUNT)
			{
				SetToBiggerWindow();
				SetToFullScreenList();
			}
			else
			{
				if (vanityShops.Any(q => q.VanityItemsShopList.Count >= BIGGER_VERSIONS_MIN_ITEMS_COUNT))
				{
					SetToBiggerWindow();
					SetToSmallList();
				}
				else
				{
					SetToSmallList();
				}
			}

			GameEconomyConfig economyConfig = HCommon.Config.GetGameConfig().EconomyConfig;
			PlayerGameWalletSave gameWallet = HCommon.Save.GetGameWallet();
			// This is true for exactly the same shop counts as the first branch above, because
			// that threshold is 2.
			bool                 isMultiple = vanityShops.Count > 1;
			foreach (VanityShop shop in vanityShops)
			{
				PrepareCategoryItems(shop, economyConfig, gameWallet, isMultiple);
			}

			if (isMultiple)
			{
				// With several shops each category gets its own header, so the single main title
				// is hidden. With one shop, that shop's category name is shown instead.
				mainCategoryTextField.transform.parent.gameObject.SetActive(false);
			}
			else
			{
				mainCategoryTextField.transform.parent.gameObject.SetActive(true);
				mainCategoryTextField.text = vanityShops[0].ItemsCategoryName;
			}

			RefreshSelectStates();
		}

		private void SetToSmallList()
		{
			currentListContainer = smallListContainer;
			smallListContainer.gameObject.SetActive(true);
			fullScreenListContainer.gameObject.SetActive(false);
		}

		private void SetToFullScreenList()
		{
			currentListContainer = fullScreenListContainer;
			fullScreenListContainer.gameObject.SetActive(true);
			smallListContainer.gameObject.SetActive(false);
		}

		private void PrepareCategoryItems(VanityShop shop, GameEconomyConfig economyConfig,
										  PlayerGameWalletSave gameWallet, bool shouldSpawnCategoryHeaders)
		{
			if (shouldSpawnCategoryHeaders)
			{
				// This relies on currentListContainer, which was set by SetToSmallList or
				// SetToFullScreenList before this call.
				GameObject header = Instantiate(categoryHeaderPrefab, currentListContainer.content);
				Text headerText = header.GetComponentInChildren<Text>();
				headerText.text = shop.ItemsCategoryName;
			}

			GameObject categoryContainerObject = Instantiate(categoryContainerPrefab, currentListContainer.content);
			Transform listParent = categoryContainerObject.transform;

			foreach (VanityShopItem shopItem in shop.VanityItemsShopList)
			{
				GameObject      itemButtonObject = Instantiate(buttonPrefab, listParent);
				VanityItemButton itemButton       = itemButtonObject.GetComponent<VanityItemButton>();
				itemButton.Prepare(shop.ItemsCategory, shopItem, economyConfig, gameWallet);

				itemButtons.Add(itemButton);
			}
		}

		private void SetToBiggerWindow()
		{
			RectTransform rectTransform = this.GetComponent<RectTransform>();
			// Only the height changes; the width keeps its current value.
			rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, biggerWindowHeight);
		}

		private IEnumerator ResetListPosition(float delay)
		{
			yield return new WaitForSecondsRealtime(delay);
			// The container stays null if no shop was ever loaded, because the early return in
			// PrepareItems skips choosing one.
			if (currentListContainer != null)
			{
				currentListContainer.verticalNormalizedPosition = 1f;
			}
		}

		public void OnClickItemButton(string category, string itemId)
		{
			HInternal.Windows.SendOnVanityItemButtonClickEvent(category, itemId);
			RefreshSelectStates();
		}

		private void RefreshSelectStates()
		{
			// gameSave is null until Prepare has been called, so there is nothing yet to mark.
			if (gameSave == null)
			{
				return;
			}
			
			Dictionary<string, List<string>> selectedItems = gameSave.GetSelectedVanityItems();
			foreach (VanityItemButton button in itemButtons)
			{
				button.UpdateSelectState(selectedItems);
			}
		}
	}
}
