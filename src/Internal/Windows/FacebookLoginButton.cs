/*
 * Drives a Facebook connect button. Start reads the login state, animates the button and label to
 * match, shows the configured login bonus while disconnected, and subscribes to login completion.
 * A click while disconnected starts a Facebook login; a click while connected hides the enclosing
 * window when it is a WindowInfo. When a login completes, the state is read again and the bonus is
 * hidden once connected.
 */
using H.Common;
using H.Framework.Config;
using H.Internal.Listeners;
using H.Framework.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace H.Internal.Windows
{
	[RequireComponent(typeof(Animator))]
	public class FacebookLoginButton : MonoBehaviour
	{
		/// <summary>
		/// Cached from IsFBLoggedIn by UpdateButtonState; subclasses read it in their OnClick.
		/// </summary>
		protected bool isConnected;

		private const string FACEBOOK_CONNECTED = "CONNECTED";
		private const string FACEBOOK_CONNECT = "CONNECT";

		[SerializeField]
		private Text rewardValueField;

		[SerializeField]
		private Image rewardCurrencyIcon;

		[SerializeField]
		private Text connectionStatusText = null;

		private bool isQuitting;

		private void Start()
		{
			// Must run before UpdateRewardView, which reads isConnected.
			UpdateButtonState();
			UpdateRewardView();
			HCommon.Social.OnLogInFBCompleted += OnLogInCompleted;

			// Called only to make the FacebookLoginListener instance exist; the result is not
			// kept.
			Singleton<FacebookLoginListener>.GetInstance();
		}

		private void UpdateButtonState()
		{
			isConnected = HCommon.Social.IsFBLoggedIn();
			PlayChangeAnimation(isConnected);
		}

		private void UpdateRewardView()
		{
			if(isConnected)
			{
				DisableReward();
				return;
			}

			GameEconomyConfig economyConfig = HCommon.Config.GetGameConfig().EconomyConfig;
			// The bonus shows only when it is positive; a bonus of 50 is shown as "+50" with the
			// soft currency icon.
			if(economyConfig.FacebookLoginCurrencyBonus > 0)
			{
				rewardCurrencyIcon.gameObject.SetActive(true);
				rewardCurrencyIcon.sprite = economyConfig.SoftCurrencyIcon;
				rewardCurrencyIcon.preserveAspect = true;
				rewardValueField.gameObject.SetActive(true);
				rewardValueField.text = "+" + economyConfig.FacebookLoginCurrencyBonus.ToString("0");
			}
			else
			{
				DisableReward();
			}
		}

		private void DisableReward()
		{
			rewardValueField.gameObject.SetActive(false);
			rewardCurrencyIcon.gameObject.SetActive(false);
		}

		public virtual void OnClick()
		{
			if (!isConnected)
			{
				HCommon.Social.LogInFacebook();
			}
			else
			{
				TryCloseParentWindow();
			}
		}

		private void TryCloseParentWindow()
		{
			WindowFromPoint windowFromPoint = GetComponentInParent<WindowFromPoint>();
			if (windowFromPoint != null)
			{
				// Windows that aren't WindowInfo are left open.
				WindowInfo closeableWindow = windowFromPoint as WindowInfo;
				if (closeableWindow != null)
				{
					closeableWindow.Hide();
				}
			}
		}

		private void OnLogInCompleted(bool isFirstTimeSignIn)
		{
			UpdateButtonState();

			if(isConnected)
			{
				DisableReward();
			}
		}

		private void PlayChangeAnimation(bool isConnected)
		{
			Animator animator = GetComponent<Animator>();
			// The Animator bool "isEnabled" mirrors the connection state.
			animator.SetBool("isEnabled", isConnected);

			connectionStatusText.text = isConnected ? FACEBOOK_CONNECTED : FACEBOOK_CONNECT;
		}

		private void OnApplicationQuit()
		{
			isQuitting = true;
		}

		private void OnDestroy()
		{
			// Unsubscribing is skipped during application quit; Unity calls OnApplicationQuit
			// before it destroys objects on exit.
			if (isQuitting)
				return;

			HCommon.Social.OnLogInFBCompleted -= OnLogInCompleted;
		}
	}
}
