/*
 * Turns collisions and area triggers reported for a character into gameplay results.
 * ProcessCollision ignores everything before Start has found the CharacterBehaviour, before the
 * character has started, and after it has died. Otherwise it calls the sound hook, runs the
 * reaction for the collision type, and marks the character dead with a hit effect. EnterArea and
 * ExitArea switch ice movement on and off.
 */
using H.Games.Ski2D.Gameplay.Colliders;
using UnityEngine;

namespace H.Games.Ski2D.Gameplay.Characters
{
	public class CharacterCollisionController : MonoBehaviour
	{
		private CharacterBehaviour characterBehaviour;
		[HideInInspector] public Vector3 collisionPoint;

		private void Start()
		{
			OnStart();
		}

		protected virtual void OnStart()
		{
			characterBehaviour = GetComponent<CharacterBehaviour>();
		}

		public void ProcessCollision(CollisionType type, GameObject collidedObject)
		{
			// characterBehaviour stays null until Start runs, so collisions reported before then
			// are dropped.
			if (characterBehaviour == null || characterBehaviour.IsDead || !characterBehaviour.AlreadyStarted)
				return;
			PlayCollisionSound(type);

			// Types without a case below, such as Ice, get no reaction and leave the character
			// alive.
			bool needAnimation = false;
			switch (type)
			{
				case CollisionType.Tree:
					ProcessTreeCollision();
                    needAnimation = true;
					break;

				case CollisionType.Stone:
					ProcessStoneCollision();
                    needAnimation = true;
					break;

				case CollisionType.Crack:
					ProcessCrackCollision();
                    needAnimation = true;
					break;

				case CollisionType.Wall:
					ProcessWallCollision();
                    needAnimation = true;
					break;

				case CollisionType.Character:
					ProcessCharacterCollision(collidedObject);
					needAnimation = true;
					break;
			}

            if (needAnimation)
            {
                StartDeadAnimation(type);
            }
		}

		/// <summary>
		/// Empty hook that subclasses can override to play a sound per collision type.
		/// </summary>
		protected virtual void PlayCollisionSound(CollisionType type)
		{

		}

        protected virtual void StartDeadAnimation(CollisionType type)
        {
            characterBehaviour.IsDead = true;
            characterBehaviour.view.PlayHitEffect();
        }

        #region Collision Processing
        private void ProcessTreeCollision()
		{
			characterBehaviour.StopCharacter();
			characterBehaviour.view.DisconnectSkis();
			characterBehaviour.view.Fall();
		}

		private void ProcessStoneCollision()
		{
			Rigidbody2D rigidbody = GetComponent<Rigidbody2D>();
			// Unlike the other cases, the body is not made static here. High angular drag and some
			// linear drag let it slide to a stop while the fall animation plays.
			rigidbody.angularDrag = 60;
			rigidbody.drag = 1;
			characterBehaviour.view.Fall();
		}

		private void ProcessCrackCollision()
		{
			characterBehaviour.StopCharacter();
			// Tips the model 90 degrees about the negative x axis around the skis root part, if
			// that part is registered.
			characterBehaviour.view.RotateByPart(Player.View.PlayerPartType.SkisRoot, new Vector3(-1, 0, 0), 90);
		}

		private void ProcessWallCollision()
		{
			characterBehaviour.StopCharacter();
			characterBehaviour.view.Fall();
		}

		private void ProcessCharacterCollision(GameObject otherCharacter)
		{
			characterBehaviour.StopCharacter();
			characterBehaviour.view.Fall();
			// Both characters are moved into one shared fight object placed between them.
			characterBehaviour.view.PlayFightEffect(otherCharacter);
		}
		#endregion

		#region Area Processing

		public void EnterArea(CollisionType type)
		{
			switch (type)
			{
				case CollisionType.Ice:
					characterBehaviour.movement.IsMovingOnIce = true;
					break;
			}
		}

		public void ExitArea(CollisionType type)
		{
			switch (type)
			{
				case CollisionType.Ice:
					characterBehaviour.movement.IsMovingOnIce = false;
					break;
			}
		}
		#endregion
	}
}
