/*
 * Holds a serializable float interval whose setters keep min no greater than max by snapping a
 * conflicting value to the other bound. It also offers random sampling, an inclusive membership
 * test and a text form.
 */
using UnityEngine;

namespace H.Games.Ski2D.Auxiliaries
{
    [System.Serializable]
    public class MinMaxRange
    {
        [SerializeField]
        private float min;

        [SerializeField]
        private float max;

        public MinMaxRange()
        {
        }
        public MinMaxRange( float min , float max )
        {
            Set( min , max );
        }

        public MinMaxRange( MinMaxRange other )
        {
            // Max goes through its setter, so it cannot fall below the min copied just before.
            min = other.Min;
            Max = other.Max;
        }

        public float Min {
            get {
                return min;
            }
            set{
                // A min above max is snapped to max, so setting Min to 8 on [2, 5] gives [5, 5].
                if ( value > max )
                {
                    min = max;
                }else{
                    min = value;
                }
            }
        }
        public float Max{
            get{
                return max;
            }
            set{
                if ( value < min )
                {
                    max = min;
                }else{
                    max = value;
                }
            }
        }

        public void Set( float min , float max )
        {
            // Min is written raw first so that Max's clamp compares against the new min; Set(5, 3)
            // therefore yields [5, 5].
            this.min = min;
            Max = max;
        }

        public float GetRandom(){
            return Random.Range(min,max);
        }

        public bool IsInRange( float value )
        {
            // Both bounds are inclusive.
            return value >= Min && value <= Max; 
        }

        public override string ToString()
        {
            return string.Format ("[MinMaxRange: Min={0}, Max={1}]", Min, Max);
        }

    }
}
