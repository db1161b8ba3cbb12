/*
 * Base class for shop windows. On every show it destroys the current children of the scroll
 * content, then lets the subclass fill the list through UpdatePacksList.
 */
using UnityEngine;
using UnityEngine.UI;

using HCommon = H.Common.HCommon;
using Analytics = H.Common.Analytics.AnalyticsConst;

namespace H.Internal.Windows
{
	public abstract class WindowShop : WindowFromPoint
	{
		[SerializeField] protected ScrollRect packsScroll;

		[SerializeField] protected GameObject topCurrencyPackPrefab;
		[SerializeField] protected GameObject currencyPackPrefab;
		[SerializeField] protected GameObject videoPackPrefab;

		protected override void OnShow()
		{
			base.OnShow();
			RemoveOldPacks();
			UpdatePacksList();
		}

		protected void RemoveOldPacks()
		{
			RectTransform packsListContent = packsScroll.content;
			for (int i = 0; i < packsListContent.childCount; i++)
			{
				// Destroy takes effect at the end of the frame, so childCount and the indexes stay
				// stable while this loop runs.
				Destroy(packsListContent.GetChild(i).gameObject);
			}
		}

		protected abstract void UpdatePacksList();
	}
}
