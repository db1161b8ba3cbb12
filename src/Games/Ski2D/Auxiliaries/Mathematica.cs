/*
 * Rolls a random float in [0, max] and succeeds when the roll is at or below value.
 */
using UnityEngine;

namespace H.Games.Ski2D.Auxiliaries
{
    public static class Mathematica
    {
        public static bool IsInRandomRoll( float value , float max = 100f )
        {
            return Random.Range( 0f , max ) <= value;
        }
    }
}
