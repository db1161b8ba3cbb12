/*
 * Returns a copy of a color with its red, green and blue kept and its alpha replaced.
 */
using UnityEngine;

namespace H.Framework.Windows.Extensions
{
    public static class ColorExtensions
    {
        public static Color MixAlphaAndColor(this Color color, float alpha)
        {
            return new Color(color.r, color.g, color.b, alpha);
        }
    }
}
