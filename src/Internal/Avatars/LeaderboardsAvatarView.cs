/*
 * Fires an Animator trigger when the avatar gets its first sprite, and again each time the object
 * is enabled with a sprite already shown.
 */
using UnityEngine;

namespace H.Internal.Avatars
{
	public class LeaderboardsAvatarView : AvatarView
	{
		[SerializeField] private string buildingAnimationTrigger;

		public override void SetSprite(Sprite sprite, bool isBuiltIn)
		{
			if (IsFirstAvatarSetting(sprite))
			{
				TryPlayBuildingAnimation();
			}

			base.SetSprite(sprite, isBuiltIn);
		}

		private bool IsFirstAvatarSetting(Sprite sprite)
		{
			// True only when a real sprite replaces an empty Image, so later sprite changes do not
			// replay the animation.
			return sprite != null && avatarImage.sprite == null;
		}

		private void OnEnable()
		{
			if (avatarImage.sprite != null)
			{
				TryPlayBuildingAnimation();
			}
		}

		private void TryPlayBuildingAnimation()
		{
			var animator = GetComponent<Animator>();
			// Does nothing when there is no Animator, the Animator is disabled or no trigger name
			// is set.
			if (animator == null || !animator.enabled || string.IsNullOrEmpty(buildingAnimationTrigger))
			{
				return;
			}

			animator.SetTrigger(buildingAnimationTrigger);
		}
	}
}
