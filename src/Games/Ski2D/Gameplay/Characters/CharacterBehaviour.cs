/*
 * Base component for a skiing character. On Awake it builds a CharacterAnimator, takes the
 * CharacterMovement on the same object and puts the view in its starting pose. On Start it
 * subscribes to the gameplay UI's pause and resume events. Subclasses extend the OnAwake, OnStart,
 * StartMoving and OnDestroyMethod hooks, and call UpdateMovement and UpdateView to apply steering
 * and visual effects. Pause freezes the Rigidbody2D and the Animator, and resume restores the
 * saved velocity.
 */
using UnityEngine;
using H.Games.Ski2D.Auxiliaries;
using H.Games.Ski2D.UserInterface;
using H.Games.Ski2D.Gameplay.GameplayInput;

namespace H.Games.Ski2D.Gameplay.Characters
{
	public class CharacterBehaviour : MonoBehaviour
	{
		protected GameplayUIController uiController;

		public CharacterView view;

		[HideInInspector] public CharacterMovement movement;
		public CharacterAnimator animator;

		public bool AlreadyStarted { get; protected set; }
		public bool IsDead { get; set; }
		/// <summary>
		/// Movement is allowed only after StartMoving and before a collision marks the character
		/// dead.
		/// </summary>
		public bool CanMove { get { return (!IsDead && AlreadyStarted); } }

		public bool isPlayerBehaviour;

		/// <summary>
		/// Velocity stored by OnPause and written back by OnResume after the body is woken.
		/// </summary>
		Vector2 beforePauseVelocity;

		protected void OnPause()
		{
			// Dead characters are skipped by both pause and resume, so a resume never gives them
			// their old velocity back.
			if (IsDead)
				return;

			Rigidbody2D rigidbody = GetComponent<Rigidbody2D>();
			beforePauseVelocity = rigidbody.velocity;
			rigidbody.Sleep();

			Animator anim = GetComponent<Animator>();
			// The Animator is optional; disabling it freezes the animation for the length of the
			// pause.
			if (anim != null)
				anim.enabled = false;
		}

		protected void OnResume()
		{
			if (IsDead)
				return;

			Rigidbody2D rigidbody = GetComponent<Rigidbody2D>();
			rigidbody.WakeUp();
			rigidbody.velocity = beforePauseVelocity;

			Animator anim = GetComponent<Animator>();
			if (anim != null)
				anim.enabled = true;
		}

		private void Awake()
		{
			OnAwake();
		}

		protected virtual void OnAwake()
		{
			// Animator and movement are set up in Awake so other components can rely on them from
			// their own Start on.
			animator = new CharacterAnimator(GetComponent<Animator>());
			movement = GetComponent<CharacterMovement>();
			movement.Prepare(this);
			view.Prepare(gameObject);
			view.UpdateStartingPose();
			animator.PlayStartingAnimation();
		}

		private void Start()
		{
			// The UI controller is fetched in Start, and the subscriptions made here are removed
			// again in OnDestroyMethod.
			uiController = SkiSingleton<GameplayUIController>.GetInstance();
			uiController.OnPause += OnPause;
			uiController.OnResume += OnResume;
			OnStart();
		}

		protected virtual void OnStart()
		{
			// A non-player character created while the game is already paused has missed the
			// OnPause event, so it pauses itself here.
			if (!isPlayerBehaviour)
			{
				if (uiController.IsPaused)
					OnPause();
			}
		}

		public virtual void StartMoving()
		{
			// AlreadyStarted turns true only after the pose is reset and the starting animation
			// stopped; from then on CanMove and collisions take effect.
			view.UpdateStartingPose();
			animator.StopStartingAnimation();
			AlreadyStarted = true;
			animator.StartMovingAnimation();
		}

		protected void UpdateMovement()
		{
			movement.UpdateHorizontalVelocity();
			movement.UpdateVerticalVelocity();
		}

		protected void UpdateView()
		{
			view.FaceToVelocityVector();
			// Snow drift effects are shown only off ice; on ice the ice effect is tried instead,
			// even when not drifting.
			if (movement.IsDrifting() && !movement.IsMovingOnIce)
				view.TrySetDriftEffects();
			else if (movement.IsMovingOnIce)
				view.TrySetIceEffect();
		}

		public void StopCharacter()
		{
			Rigidbody2D rigidbody = GetComponent<Rigidbody2D>();
			if (rigidbody != null)
			{
				rigidbody.Sleep();
				// A static body no longer moves under physics; the null check covers characters
				// whose Rigidbody2D has been removed.
				rigidbody.bodyType = RigidbodyType2D.Static;
			}
			animator.StopMovingAnimation();
			animator.Disable();
		}

		bool isQuitting = false;

		private void OnApplicationQuit()
		{
			isQuitting = true;
		}

		private void OnDestroy()
		{
			// Unsubscribing is skipped while the application is quitting.
			if (!isQuitting) 
			{
				OnDestroyMethod ();
			}
		}

		protected virtual void OnDestroyMethod()
		{
			uiController.OnPause -= OnPause;
			uiController.OnResume -= OnResume;
		}
	}
}
