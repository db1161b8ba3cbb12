/*
 * Fills one leaderboard row with the place and its ordinal suffix, the name and the score, and
 * loads the avatar when the row is enabled. Prepare stores the avatar URL and sets isPrepared.
 * OnEnable loads the avatar only after that, and only if no sprite is shown yet. An empty URL
 * gives the default sprite, an all-digit URL a local avatar by index, and any other URL is fetched
 * asynchronously through the cached sprite controller.
 */
using H.Common;
using H.Common.Utils;
using H.Framework.Utils;
using H.Internal.Avatars;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace H.Internal.Windows
{
	public class ScoreNodeView : MonoBehaviour
	{
		[SerializeField]
		private GameObject firstPlaceIcon = null;

		[SerializeField]
		private Text placeField = null;

		[SerializeField]
		private AvatarView avatar = null;

		[SerializeField]
		private Text nameField = null;

		[SerializeField]
		private Text scoreField = null;

		private string avatarUrl;

		private bool isPrepared = false;

		public void Prepare(int place, string avatarUrl, string name, long score)
		{
			// The first-place icon is shown only for place 1.
			if (place == 1)
				firstPlaceIcon.SetActive(true);
			else
				firstPlaceIcon.SetActive(false);

			// Suffix comes from the last digit, so 21 becomes "21st", except that 11, 12 and 13
			// (also 111 to 113) take "th".
			switch (place % 100 >= 11 && place % 100 <= 13 ? 0 : place % 10)
			{
				case 1:
					placeField.text = place.ToString("0") + "st";
					break;
				case 2:
					placeField.text = place.ToString("0") + "nd";
					break;
				case 3:
					placeField.text = place.ToString("0") + "rd";
					break;
				default:
					placeField.text = place.ToString("0") + "th";
					break;
			}
			nameField.text = name;
			scoreField.text = score.ToString("0");
			this.avatarUrl = avatarUrl;
			isPrepared = true;
		}

		private void OnEnable()
		{
			if (!isPrepared)
				return;

			// Skips loading when a sprite is already shown, so enabling the row again does not
			// fetch again.
			if (avatar.GetSprite() == null)
			{
				FillAvatarImage(avatarUrl);
			}
		}

		private void FillAvatarImage(string url)
		{
			if (string.IsNullOrEmpty(url))
			{
				avatar.SetSprite(HInternal.Avatars.GetDefaultSprite(), true);
				return;
			}
			else if (url.All(char.IsDigit))
			{
				int id = int.Parse(url);
				avatar.SetSprite(HInternal.Avatars.GetLocalSprite(id, false), true);
				return;
			}

			CachedSpritesController spritesController = Singleton<CachedSpritesController>.GetInstance();
			spritesController.GetSprite(url, OnFinishLoadingWebAvatar, true);
		}

		private void OnFinishLoadingWebAvatar(Sprite sprite)
		{
			// The sprite arrives through a callback, so the avatar reference is checked before
			// use.
			if (avatar != null)
				avatar.SetSprite(sprite, false);
		}
	}
}
