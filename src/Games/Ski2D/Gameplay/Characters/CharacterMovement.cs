/*
 * Drives a character's Rigidbody2D velocity. The vertical part grows in proportion to the current
 * speed, is kept inside verticalSpeedRange and is always written back as downward. The horizontal
 * part accelerates towards the steering side, or decays towards zero when moving forward. Prepare
 * must run first, since it stores the owner and its Rigidbody2D. Ice scales horizontal changes and
 * makes the view add or release ice trails, and boost raises both the vertical growth and the
 * speed ceiling.
 */
using H.Games.Ski2D.Auxiliaries;
using H.Games.Ski2D.Gameplay.GameplayInput;
using H.Games.Ski2D.Tags;
using System;
using UnityEngine;

namespace H.Games.Ski2D.Gameplay.Characters
{
	[Serializable]
	public class CharacterMovement : MonoBehaviour
	{
		private CharacterBehaviour characterBehaviour;
		private Rigidbody2D characterRigidbody;
		[HideInInspector] public MovementType movementType;
		private bool isBoostEnabled;

		private bool isMovingOnIce;
		/// <summary>
		/// Setting false after true raises IsBackFromIce, which the view uses to turn back from the
		/// ice spin gradually. A trail is added on every true assignment, including repeated ones.
		/// </summary>
		[HideInInspector] public bool IsMovingOnIce
		{
			get { return isMovingOnIce; }
			set
			{
				if (value)
				{
					characterBehaviour.view.AddIceTrail();
				}
				else
				{
					if (isMovingOnIce)
						IsBackFromIce = true;
					characterBehaviour.view.RemoveIceTrails();
				}
				isMovingOnIce = value;
			}
		}
		/// <summary>
		/// Cleared by CharacterView once the model faces the velocity again.
		/// </summary>
		[HideInInspector] public bool IsBackFromIce { get; set; }

	    [SerializeField]
	    private float iceHorizontalVelocityFactor;

		public MinMaxRange verticalSpeedRange;
		[SerializeField]
		private float verticalSpeedChangeFactor;
		[SerializeField]
		private float secondsToVerticalSpeedIncreasing;
		[SerializeField]
		private float boostIncreasingSpeedFactor;
		[SerializeField]
		private float minHorizontalChangeSpeed;
		public float maxHorizontalSpeed;
		[SerializeField]
		protected float horizontalSpeedChangeFactor;
		[SerializeField]
		private float velocityDecreasingOnDrift;

		public virtual void Prepare(CharacterBehaviour characterBehaviour)
		{
			this.characterBehaviour = characterBehaviour;
			this.characterRigidbody = characterBehaviour.GetComponent<Rigidbody2D>();
			this.movementType = MovementType.MoveRight;
		}

		#region Vertical Velocity

		public void UpdateVerticalVelocity()
		{
			// Speed is taken as a magnitude, so the current direction does not matter;
			// ClampVerticalSpeed always returns it as a downward value.
			float currentSpeed = Mathf.Abs(characterRigidbody.velocity.y);
			// The boost factor is applied when boost is on and left out when it is off. For
			// example, at speed 10 with factor 0.5, delta time 0.02 and boost factor 2, the
			// increase is 0.1 with boost off and 0.2 with it on.
			float speedIncrease = isBoostEnabled ? currentSpeed * verticalSpeedChangeFactor * Time.deltaTime * boostIncreasingSpeedFactor :  currentSpeed * verticalSpeedChangeFactor * Time.deltaTime;
			characterRigidbody.velocity = new Vector2(characterRigidbody.velocity.x, ClampVerticalSpeed(currentSpeed + speedIncrease));
		}

		private float ClampVerticalSpeed(float speed)
		{
			// Clamps the magnitude, then negates it. With Min 2 and Max 8, a speed of 10 becomes
			// -8, or -16 with boost factor 2; the minimum is not scaled by boost.
			return -Mathf.Clamp(speed, verticalSpeedRange.Min, isBoostEnabled ? (verticalSpeedRange.Max * boostIncreasingSpeedFactor) : verticalSpeedRange.Max);
		}
		#endregion

		#region Horizontal Velocity

		public void UpdateHorizontalVelocity()
		{
			// On ice, every horizontal change is multiplied by iceHorizontalVelocityFactor.
			characterRigidbody.velocity = CalculateHorizontalVelocity(characterRigidbody.velocity, IsMovingOnIce ? iceHorizontalVelocityFactor : 1f);
		}

		private Vector2 CalculateHorizontalVelocity(Vector2 velocity, float velocityFactor)
		{
			// MoveForward counts as no steering: horizontal speed decays towards zero and is left
			// alone once it is about zero.
			if (movementType == MovementType.MoveForward)
			{
				return Mathf.Approximately(velocity.x, 0) ? velocity : CalculateForwardMovementVelocity(velocity, velocityFactor);
			}

			return CalculateSideMovementVelocity(movementType, velocity, velocityFactor);
		}

		private Vector2 CalculateForwardMovementVelocity(Vector2 currentVelocity, float velocityFactor)
		{
			// Deceleration is proportional to the velocity and carries its sign, and the Max or
			// Min stops it crossing zero. For example, x 2, delta time 0.02 and both factors 1
			// give deceleration 0.8 and a new x of 1.2; x -2 gives -1.2.
			float horizontalSpeedDeceleration = currentVelocity.x * Time.deltaTime * horizontalSpeedChangeFactor * velocityFactor * 20;
			return new Vector2(currentVelocity.x > 0 ? Mathf.Max(0, currentVelocity.x - horizontalSpeedDeceleration) : Mathf.Min(0, currentVelocity.x - horizontalSpeedDeceleration), currentVelocity.y);
		}

		private Vector2 CalculateSideMovementVelocity(MovementType type, Vector2 currentVelocity, float velocityFactor)
		{
			// The increase scales with the current horizontal speed but never drops below
			// minHorizontalChangeSpeed, so steering from rest still moves the character. With x 0
			// and a minimum of 0.5, MoveRight gives 0.5, capped at maxHorizontalSpeed. Any type
			// other than MoveLeft steers right.
			float horizontalSpeedIncrease = Mathf.Max(Mathf.Abs(currentVelocity.x) * Time.deltaTime * horizontalSpeedChangeFactor * velocityFactor, minHorizontalChangeSpeed * velocityFactor);
			return new Vector2(type == MovementType.MoveLeft ? Mathf.Max(currentVelocity.x - horizontalSpeedIncrease, -maxHorizontalSpeed) : Mathf.Min(currentVelocity.x + horizontalSpeedIncrease, maxHorizontalSpeed), currentVelocity.y);
		}
		#endregion

		#region Drift
		public void UpdateDriftVelocity()
		{
			Vector2 velocity = characterRigidbody.velocity;
			// Drift braking applies only without boost. Vertical speed loses the fraction
			// velocityDecreasingOnDrift and is clamped downward again; speed 10 with fraction 0.1
			// becomes -9, but never less than Min in size.
			if (IsDrifting() && !isBoostEnabled)
			{
				velocity.y = Mathf.Abs(velocity.y);
				velocity.y = velocity.y - velocity.y * velocityDecreasingOnDrift;
				velocity.y = ClampVerticalSpeed(velocity.y);
			}
			characterRigidbody.velocity = velocity;
		}

		public bool IsDrifting()
		{
			// Drifting means steering against the current horizontal motion; MoveForward never
			// counts as drifting.
			return (movementType == MovementType.MoveLeft && characterRigidbody.velocity.x > 0) || (movementType == MovementType.MoveRight && characterRigidbody.velocity.x < 0);
		}
		#endregion

		public void SetBoost(bool isActive)
		{
			this.isBoostEnabled = isActive;
			// Keeps the animator's boost flag in step; needs Prepare to have run.
			characterBehaviour.animator.SetBoostFlag(isActive);
		}
	}
}
