/*
 * Game-currency wallet that adds owned cosmetic items, grouped by category, on top of the
 * inherited currency handling. Adding an item finds or creates its category list. Merging with
 * another save first merges currency through the base class, then unions item ids category by
 * category. Saving goes to HCommon.Save.SaveWallet.
 */
using System;
using System.Collections.Generic;
using H.Common;
using H.Common.Analytics;
using UnityEngine;

namespace H.Framework.PlayerSave {

    [Serializable]
    [CreateAssetMenu(fileName = "GameWallet.asset", menuName = "Dorrania/Save/GameWallet")]
    public class PlayerGameWalletSave : BaseWallet {

        /// <summary>
        /// Reads and writes the inherited currencyAmount; the setter is private, so outside code
        /// changes the value only through the base methods.
        /// </summary>
        public long GameCurrency {
            get {
                return currencyAmount;
            }
            private set {
                currencyAmount = value;
            }
        }

        [SerializeField]
        private List<VanityItems> vanityItemsInPossesion = new List<VanityItems>();
        public List<VanityItems> VanityItemsInPossession {
            get {
                return vanityItemsInPossesion;
            }
            private set {
                vanityItemsInPossesion = value;
            }
        }

        /// <summary>
        /// Returns the live list of the first matching category, so changes to it change the save;
        /// returns null when the category is absent.
        /// </summary>
        public List<string> GetVanityItems(string category) {
            foreach (var item in vanityItemsInPossesion) {
                if (item.Category == category) {
                    return item.VanityItemsList;
                }
            }
            return null;
        }

        public List<string> AddVanityItem(string category, string itemId) {
            var items = GetVanityItems(category);
            // A new category returns below before SaveLocally, so this method saves only when it
            // adds to an existing category.
            if (items == null) {
                VanityItems vanityItem = new VanityItems() {
                    Category = category,
                    VanityItemsList = new List<string>()
                };
                vanityItem.VanityItemsList.Add(itemId);
                vanityItemsInPossesion.Add(vanityItem);

                return vanityItem.VanityItemsList;
            }

            // Duplicate ids are skipped, so each id appears once per category.
            if (!items.Contains(itemId)) {
                items.Add(itemId);
            }

            SaveLocally();

            return items;
        }

        public override bool IsLocal {
            get {
                return false;
            }
        }

        public override void MergeSave(H.Common.AbstractSaveData mergeWith) {
            base.MergeSave(mergeWith);

            var saveData = mergeWith as PlayerGameWalletSave;

            // The longer list becomes the base; on a tie, the other save's list is used.
            if (saveData.vanityItemsInPossesion.Count >= vanityItemsInPossesion.Count) {
                MergeVanityItemsInPossession(saveData.vanityItemsInPossesion, vanityItemsInPossesion);
            } else {
                MergeVanityItemsInPossession(vanityItemsInPossesion, saveData.vanityItemsInPossesion);
            }
        }

        /// <summary>
        /// Saves save locally.
        /// </summary>
        public override void SaveLocally() {
            HCommon.Save.SaveWallet(this, true);
        }

        private void MergeVanityItemsInPossession(List<VanityItems> baseItems, List<VanityItems> mergeItems) {
            // Only base categories are kept, and a category found only in the other list is not
            // carried over. Example: base A[y], B[z] merged with A[x], C[w] gives A[y, x], B[z].
            foreach (var item in baseItems) {
                var mergeItem = mergeItems.Find(x => x.Category == item.Category);
                if (mergeItem != null) {
                    foreach (var itemId in mergeItem.VanityItemsList) {
                        if (!item.VanityItemsList.Contains(itemId)) {
                            item.VanityItemsList.Add(itemId);
                        }
                    }
                }
            }
            // This save now holds the base list instance itself, which may be the other save's
            // list.
            vanityItemsInPossesion = baseItems;
        }
    }

    [Serializable]
    public class VanityItems {

        [SerializeField]
        private List<string> vanityItemsList = new List<string>();

        public List<string> VanityItemsList {
            get {
                return vanityItemsList;
            }
            internal set {
                vanityItemsList = value;
            }
        }

        [SerializeField]
        private string category = string.Empty;

        public string Category {
            get {
                return category;
            }
            internal set {
                category = value;
            }
        }
    }
}
