/*
 * Shows an avatar sprite in a UI Image: built-in sprites clear the Image material, while any other
 * sprite gets the shared material from the avatars controller singleton.
 */
using H.Framework.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace H.Internal.Avatars
{
	public class AvatarView : MonoBehaviour
	{
		[SerializeField] protected Image avatarImage;

		public Sprite GetSprite()
		{
			return avatarImage.sprite;
		}

		public virtual void SetSprite(Sprite sprite, bool isBuiltIn)
		{
			if (isBuiltIn)
			{
				avatarImage.material = null;
			}
			else
			{
				var avatarsController = Singleton<AvatarsController>.GetInstance();
				avatarImage.material = avatarsController.SingleMaterial;
			}

			avatarImage.sprite = sprite;
		}
	}
}
