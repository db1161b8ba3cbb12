/*
 * Player movement that speeds up in capped steps. Prepare records the inspector's starting limits
 * as bases and sets the multiplier to 1. Each IncreaseVelocityByStep raises the multiplier by one
 * step, up to the maximum, and rescales the limits from those bases.
 */
using UnityEngine;
using H.Games.Ski2D.Auxiliaries;

namespace H.Games.Ski2D.Gameplay.Characters.Player
{
    public class PlayerMovement : CharacterMovement 
    {
        [SerializeField]
        private float horizontalSpeedIncreasingFactor = 0.5f;
        [SerializeField]
        private float velocityIncreaseFactorMaxValue;
        [SerializeField]
        private float velocityIncreaseFactorStepValue;

        private float currentVelocityIncreaseFactorValue;

        private MinMaxRange baseVerticalSpeedRange;
        private float baseMaxHorizontalSpeed;
        private float baseHorizontalSpeedChangeFactor;

        public override void Prepare(CharacterBehaviour characterBehaviour)
        {
            base.Prepare(characterBehaviour);

            baseVerticalSpeedRange = new MinMaxRange(verticalSpeedRange);
            baseMaxHorizontalSpeed = maxHorizontalSpeed;
            baseHorizontalSpeedChangeFactor = horizontalSpeedChangeFactor;

            currentVelocityIncreaseFactorValue = 1;
        }

        public void IncreaseVelocityByStep()
        {
            if (currentVelocityIncreaseFactorValue >= velocityIncreaseFactorMaxValue)
            {
                return;
            }

            // Clamping at 1 keeps a negative step from lowering speed below the base.
            currentVelocityIncreaseFactorValue = Mathf.Clamp(currentVelocityIncreaseFactorValue + velocityIncreaseFactorStepValue, 1, velocityIncreaseFactorMaxValue);

            // The vertical range scales fully. The horizontal values scale from the base and keep
            // a fraction of the previous increase. Example: base 4, increasing factor 0.5 and
            // multiplier 1.5 give 4*1.5+0*0.5 = 6; multiplier 2 then gives 4*2+(6-4)*0.5 = 9.
            verticalSpeedRange.Set(baseVerticalSpeedRange.Min * currentVelocityIncreaseFactorValue, baseVerticalSpeedRange.Max * currentVelocityIncreaseFactorValue);
            maxHorizontalSpeed = baseMaxHorizontalSpeed * currentVelocityIncreaseFactorValue + (maxHorizontalSpeed - baseMaxHorizontalSpeed) * horizontalSpeedIncreasingFactor;
            horizontalSpeedChangeFactor = baseHorizontalSpeedChangeFactor * currentVelocityIncreaseFactorValue + (horizontalSpeedChangeFactor - baseHorizontalSpeedChangeFactor) * horizontalSpeedIncreasingFactor;
        }
    }
}
