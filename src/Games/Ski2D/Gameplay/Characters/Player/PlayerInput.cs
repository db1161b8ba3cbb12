/*
 * Serializable input helper owned by PlayerBehaviour; Prepare must run first, as it caches the
 * behaviour and three singletons. Each new press flips the player between left and right and plays
 * the matching turn sound. A release turns boost off and clears isMouseDown, which PlayerBehaviour
 * reads to skip drift while a press is held. A touch over a UI button counts as released.
 */
using UnityEngine;
using H.Games.Ski2D.Auxiliaries;
using H.Games.Ski2D.UserInterface;
using H.Games.Ski2D.Gameplay.Sounds;
using H.Games.Ski2D.Gameplay.GameplayInput;

namespace H.Games.Ski2D.Gameplay.Characters.Player
{
    [System.Serializable]
    public class PlayerInput
    {
        [HideInInspector]
        public bool isMouseDown;

        [SerializeField]
        private float secondsToDirectionChange;

        private InputController inputController;
        private GameplayUIController uiController;
        private PlayerBehaviour behaviour;
        private SoundsController soundsController;
        /// <summary>
        /// Starts at MoveRight, so the first press turns left and later presses alternate right,
        /// left, and so on.
        /// </summary>
        private MovementType lastHorizontalDirection = MovementType.MoveRight;
        private bool isFirstChangingDirection;

        public void Prepare(PlayerBehaviour behaviour)
        {
            uiController = SkiSingleton<GameplayUIController>.GetInstance();
            this.behaviour = behaviour;
            soundsController = SkiSingleton<SoundsController>.GetInstance();

            inputController = SkiSingleton<InputController>.GetInstance();
        }

        public void ProcessMovementInput()
        {
            var touchPhase = GetTouchPhase();

            // Any phase other than Ended or Canceled counts as held; the isMouseDown edge check
            // makes one turn per press rather than one per frame.
            if (touchPhase != TouchPhase.Ended && touchPhase != TouchPhase.Canceled && false == uiController.IsOverButton)
            {
                if (false == isMouseDown)
                {
                    isMouseDown = true;

                    ChangeDirection();

                    ResetDirectionFlags();
                }
            }
            else
            {
                if (isMouseDown)
                {
                    behaviour.movement.SetBoost(false);
                    isMouseDown = false;
                }
            }
        }

        private void ChangeDirection()
        {
            // Chooses from the last saved horizontal direction, not the current movement type;
            // MoveForward is treated like MoveLeft and turns right.
            switch (lastHorizontalDirection)
            {
                case MovementType.MoveForward:
                case MovementType.MoveLeft:
                    {
                        behaviour.movement.movementType = MovementType.MoveRight;
                        soundsController.PlaySound(SoundType.TurnRight);
                        break;
                    }

                case MovementType.MoveRight:
                    {
                        behaviour.movement.movementType = MovementType.MoveLeft;
                        soundsController.PlaySound(SoundType.TurnLeft);
                        break;
                    }
            }

            SaveLastHorizontalDirection(behaviour.movement.movementType);
        }

        /// <summary>
        /// MoveForward is never saved, so the next flip always starts from the last left or right.
        /// </summary>
        private void SaveLastHorizontalDirection(MovementType movementType)
        {
            if (movementType != MovementType.MoveForward)
            {
                lastHorizontalDirection = movementType;
            }
        }

        private void ResetDirectionFlags()
        {
            isMouseDown = true;
        }

        public TouchPhase GetTouchPhase()
        {
            return inputController.GetTouchPhase();
        }
    }
}
