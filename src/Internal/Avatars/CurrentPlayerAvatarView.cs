/*
 * Shows the current player's avatar and animates each change. On Start it shows the saved avatar
 * and subscribes SetSprite to the current-avatar change callback. Later changes scale the
 * transform down to zero, swap the sprite at that point and scale it back up. Any Animator on the
 * object is disabled for the duration and re-enabled when the sequence ends.
 */
using DG.Tweening;
using H.Framework.Utils;
using UnityEngine;

namespace H.Internal.Avatars
{
	public class CurrentPlayerAvatarView : AvatarView
	{
		[SerializeField] private float changeSpriteTime = 0.7f;

		private Sequence animationSequence = null;
		private Animator animator;

		private bool isQuitting = false;

		private void Start()
		{
			Refresh();

			HInternal.Avatars.OnChangeCurrentAvatar += SetSprite;
		}

		public void Refresh()
		{
			var isBuiltIn = false;
			var sprite = HInternal.Avatars.GetCurrentAvatarSprite(out isBuiltIn);
			SetSprite(sprite, isBuiltIn);
		}

		public override void SetSprite(Sprite sprite, bool isBuiltIn)
		{
			// The first sprite, or a zero duration, is applied at once with no animation.
			if (avatarImage.sprite == null || Mathf.Approximately(changeSpriteTime, 0))
			{
				base.SetSprite(sprite, isBuiltIn);
			}
			else
			{
				PlayChangeSpriteAnimation(sprite, isBuiltIn);
			}
		}

		private void PlayChangeSpriteAnimation(Sprite sprite, bool isBuiltIn)
		{
			// Killing with completion applies any pending sprite swap before the new sequence
			// starts; its finish re-enables the Animator, so that is disabled only afterwards.
			transform.DOKill();
			if (animationSequence != null)
			{
				animationSequence.Kill(true);
			}

			// The Animator is looked up once and cached; objects without one just skip the enable
			// and disable steps.
			animator = animator == null ? GetComponent<Animator>() : animator;
			if (animator != null)
			{
				animator.enabled = false;
			}

			// Each half of the animation gets half the time, so the default 0.7 gives 0.35 seconds
			// down and 0.35 seconds up.
			var timeToScale = changeSpriteTime / 2;

			animationSequence = DOTween.Sequence();
			// Runs on unscaled time, so the animation still plays when Time.timeScale is zero.
			animationSequence.SetUpdate(true);
			animationSequence.Append(
				transform.DOScale(Vector3.zero, timeToScale)
					.SetEase(Ease.InBack)
					.OnComplete(() =>
					{
						base.SetSprite(sprite, isBuiltIn);
					})
			);
			animationSequence.Append(transform.DOScale(Vector3.one, timeToScale)
				.SetEase(Ease.OutBack));
			animationSequence.OnComplete(() =>
			{
				AfterFinishAnimation();
			});
		}


		private void AfterFinishAnimation()
		{
			if (animator != null)
			{
				animator.enabled = true;
			}

			animationSequence = null;
		}

		private void OnApplicationQuit()
		{
			isQuitting = true;
		}

		private void OnDestroy()
		{
			// Only unsubscribes outside application quit; OnApplicationQuit sets the flag before
			// objects are destroyed.
			if (!isQuitting)
			{
				HInternal.Avatars.OnChangeCurrentAvatar -= SetSprite;
			}
		}
	}
}
