/*
 * Returns a copy of the color with its red, green and blue kept and its alpha replaced by the
 * given value.
 */
using UnityEngine;

namespace H.Games.Ski2D.Extensions
{
    public static class ColorExtension
    {
        public static Color MixColorAndAlpha(this Color color, float alpha)
        {
            return new Color(color.r, color.g, color.b, alpha);
        }
    }
}
