/*
 * Turns avatar URLs into sprites and keeps the player's Facebook avatar in step with the saved
 * profile. An empty URL gives the default sprite, and a URL made only of digits indexes the
 * built-in list. Any other URL gives the last Facebook picture received. While enabled, it listens
 * to three events. Sign-in asks the sprite cache for the saved Facebook URL. A fetched URL is
 * stored in the profile and forced in as the current avatar. A fetched picture is kept and
 * re-applied when it is the current avatar. Both fetch paths then refresh leaderboard info.
 */
using System.Collections.Generic;
using System.Linq;
using H.Common;
using H.Common.Utils;
using H.Framework;
using H.Framework.PlayerSave;
using H.Framework.Utils;
using UnityEngine;
using UnityEngine.Events;
using Random = UnityEngine.Random;

namespace H.Internal.Avatars
{
	public class AvatarsController : Singleton<AvatarsController>
	{
		[SerializeField] private Material singleMaterial;
		[SerializeField] private Sprite defaultAvatar;
		/// <summary>
		/// Stays null until a Facebook picture arrives, so Facebook URLs resolve to null before
		/// that.
		/// </summary>
		private Sprite facebookAvatar;
		[SerializeField] private List<Sprite> localAvatars;

		/// <summary>
		/// Listeners get the new sprite and whether it is built in; the HInternal.Avatars property
		/// reads and writes this field.
		/// </summary>
		private UnityAction<Sprite, bool> onChangeCurrentAvatar;

		public Material SingleMaterial
		{
			get { return singleMaterial; }
		}

		public UnityAction<Sprite, bool> OnChangeCurrentAvatar
		{
			get { return onChangeCurrentAvatar; }
			set { onChangeCurrentAvatar = value; }
		}

		public int LocalAvatarCount
		{
			get { return localAvatars.Count; }
		}

		private void OnEnable()
		{
			HCommon.App.OnSignInCompleted += TryLoadLocalFacebookAvatar;
			HCommon.Social.OnFBPictureFetched += OnFinishLoadingFacebookAvatar;
			HCommon.Social.OnFBPictureURLFetched += OnGetWebAvatarURL;
		}

		private void TryLoadLocalFacebookAvatar()
		{
			var url = GetCurrentFacebookAvatarUrl();
			if (string.IsNullOrEmpty(url))
			{
				return;
			}

			var cachedSpritesController = Singleton<CachedSpritesController>.GetInstance();
			cachedSpritesController.GetSprite(url, OnFinishLoadingFacebookAvatar, true);
		}

		private void OnGetWebAvatarURL(string url)
		{
			var playerProfileSave = HCommon.Save.GetProfile();
			playerProfileSave.localFacebookAvatarURL = url;
			HCommon.Save.SaveProfile(playerProfileSave);

		    HInternal.Avatars.SetCurrentAvatar(GetCurrentFacebookAvatarUrl(), true);
		    HCommon.Leaderboards.UpdateLeaderboardInfo();
		}

		private void OnFinishLoadingFacebookAvatar(Sprite sprite)
		{
			facebookAvatar = sprite;
			var url = GetCurrentFacebookAvatarUrl();
			// The picture is re-applied only when the current avatar is the saved Facebook URL;
			// forceChange makes listeners receive the new sprite even though the URL did not
			// change.
			if (HInternal.Avatars.GetCurrentAvatarUrl() == url)
			{
				HInternal.Avatars.SetCurrentAvatar(GetCurrentFacebookAvatarUrl(), true);

				HCommon.Leaderboards.UpdateLeaderboardInfo();
			}
		}

		public string GetCurrentFacebookAvatarUrl()
		{
			var playerProfileSave = HCommon.Save.GetProfile();

			return playerProfileSave.localFacebookAvatarURL;
		}

		public Sprite GetSprite(string url, out bool isBuiltIn, bool isCurrentPlayer)
		{
			if (string.IsNullOrEmpty(url))
			{
				isBuiltIn = false;
				return GetDefaultSprite();
			}

			// For example, "12" selects built-in avatar 12; empty URLs were already handled above.
			if (url.All(char.IsDigit)) //build in avatar
			{
				isBuiltIn = true;
				var id = int.Parse(url);
				return GetLocalSprite(id, isCurrentPlayer);
			}
			else // facebook
			{
				isBuiltIn = false;
				return GetFacebookSprite();
			}
		}

		public Sprite GetLocalSprite(int id, bool isCurrentPlayer)
		{
			if (id >= 0 && id < localAvatars.Count)
			{
				return localAvatars[id];
			}

			// An out-of-range id, such as 40 with 30 avatars, falls back to a random index from 0
			// to 29.
			var randomId = Random.Range(0, localAvatars.Count);
			if (isCurrentPlayer)
			{
				// Saves the fallback for the current player. The follow-up GetSprite call then
				// finds a valid id, so this branch does not repeat.
				HInternal.Avatars.SetCurrentAvatar(randomId.ToString("0"));
			}

			return localAvatars[randomId];
		}

		public Sprite GetDefaultSprite()
		{
			return defaultAvatar;
		}

		private Sprite GetFacebookSprite()
		{
			return facebookAvatar;
		}

		private void OnDisable()
		{
			// Mirrors the subscriptions made in OnEnable so a disabled controller no longer reacts
			// to sign-in or Facebook events.
			HCommon.App.OnSignInCompleted -= TryLoadLocalFacebookAvatar;
			HCommon.Social.OnFBPictureFetched -= OnFinishLoadingFacebookAvatar;
			HCommon.Social.OnFBPictureURLFetched -= OnGetWebAvatarURL;
		}
	}
}
