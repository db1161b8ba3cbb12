/*
 * Keeps the list of promo image links already shown, stored as JSON under one PlayerPrefs key.
 * Callers load it with GetViewedCrossPromo and add links with TryAddViewedPromo. Nothing is stored
 * until SaveViewedPromos runs, which overwrites the key with the whole current list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace H.Framework.CrossPromo
{
    [Serializable]
    public struct ViewedCrossPromo
    {
        public static string VIEWED_CROSS_PROMOS = "viewedCrossPromoKey";
        [SerializeField] private List<string> viewedPromos;

        public ViewedCrossPromo(string json)
        {
            // An empty string gives a default struct with a null list. Any other text is parsed by
            // JsonUtility.
            if(json != string.Empty)
            {
                this = JsonUtility.FromJson<ViewedCrossPromo>(json);
            }
            else
            {
                this = new ViewedCrossPromo();
            }
        }

        /// <summary>
        /// Returns an instance created from saved playerPrefKey.
        /// </summary>
        /// <returns></returns>
        public static ViewedCrossPromo GetViewedCrossPromo()
        {
            // A missing key and an empty stored string both give an empty record.
            if (PlayerPrefs.HasKey(VIEWED_CROSS_PROMOS))
            {
                string localData = PlayerPrefs.GetString(VIEWED_CROSS_PROMOS, string.Empty);
                if(localData == string.Empty)
                {
                    return new ViewedCrossPromo();
                }

                return new ViewedCrossPromo(localData);
            }

            return new ViewedCrossPromo();
        }

        public bool TryAddViewedPromo(string promoURL)
        {
            // Default instances carry a null list, so it is created on the first add.
            if(viewedPromos == null)
            {
                viewedPromos = new List<string>();
            }

            // Contains compares strings exactly. A duplicate returns false, so the caller moves on
            // to the next entry.
            if (!viewedPromos.Contains(promoURL))
            {
                viewedPromos.Add(promoURL);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns json of current structure.
        /// </summary>
        /// <returns></returns>
        public string GetJson()
        {
            return JsonUtility.ToJson(this);
        }

        /// <summary>
        /// Saves the viewed promos.
        /// </summary>
        public void SaveViewedPromos()
        {
            PlayerPrefs.SetString(VIEWED_CROSS_PROMOS, GetJson());
            // Writes the preferences to disk right away instead of waiting for application exit.
            PlayerPrefs.Save();
        }
    }
}
