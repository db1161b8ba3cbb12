/*
 * Shows the player's hard currency. Start sets the text to "0" and then animates it to the current
 * balance. Each later balance change from the shop animates the number and punches the icon's
 * scale. The punch is skipped while the icon already has a tween running, so fast updates do not
 * stack.
 */
using DG.Tweening;
using H.Common;
using H.Framework.Windows;
using H.Framework.Windows.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace H.Internal.Windows
{
	public class HardCurrencyView : MonoBehaviour
	{
		[SerializeField]
		private Image icon = null;

		[SerializeField]
		private Text field;

		[SerializeField]
		private float animationTime;

		private bool isQuitting;

		[SerializeField]
		private float punchForce = 0.25f;

		private void Start()
		{
			field.text = "0";
			OnHardCurrencyUpdate(HCommon.Shop.GetHardCurrency());
			HCommon.Shop.OnHardCurrencyUpdate += OnHardCurrencyUpdate;
		}

		private void OnHardCurrencyUpdate(long currencyValue)
		{
			field.AnimateNumericValue(currencyValue, animationTime);

			if (!DOTween.IsTweening(icon.transform))
				icon.transform.DOPunchScale(Vector3.one * punchForce, animationTime);
		}

		private void OnApplicationQuit()
		{
			isQuitting = true;
		}

		private void OnDestroy()
		{
			if (isQuitting)
				return;

			HCommon.Shop.OnHardCurrencyUpdate -= OnHardCurrencyUpdate;
		}
	}
}
