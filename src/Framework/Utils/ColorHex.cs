/*
 * Converts between Unity colors and RGBA hex strings.
 */
using System.Globalization;

using UnityEngine;

namespace H.Framework.Utils
{
    // ColorHex class is in humanly readable RGBA format
    public static class ColorHex
    {
        /// <summary>
        /// Each channel is scaled by 255 and truncated, so a channel of 0.5 gives 127, "7F", and
        /// opaque white gives "FFFFFFFF".
        /// </summary>
        public static string ColorToHex(UnityEngine.Color color)
        {
            return string.Concat(
                ((int)(color.r * 255)).ToString("X2"),
                ((int)(color.g * 255)).ToString("X2"),
                ((int)(color.b * 255)).ToString("X2"),
                ((int)(color.a * 255)).ToString("X2"));
        }

        public static UnityEngine.Color HexToColor(string hex)
        {
            if (string.IsNullOrEmpty(hex))
            {
                // Null or empty input gives default(Color), with all four channels 0.
                return default(UnityEngine.Color);
            }

            // Both prefixes are removed wherever they appear; at least six hex digits must remain
            // or Substring throws, and a non-hex digit makes byte.Parse throw.
            hex = hex.Replace("0x", string.Empty);
            hex = hex.Replace("#", string.Empty);

            byte alpha = 255; //this will hold the alpha value
            byte r = byte.Parse(hex.Substring(0, 2), NumberStyles.HexNumber);
            byte g = byte.Parse(hex.Substring(2, 2), NumberStyles.HexNumber);
            byte b = byte.Parse(hex.Substring(4, 2), NumberStyles.HexNumber);

            //get the Alpha if it exists
            if (hex.Length == 8)
            {
                // Alpha is read only when exactly eight digits remain; six or seven digits keep
                // 255.
                alpha = byte.Parse(hex.Substring(6, 2), NumberStyles.HexNumber);
            }

            // Color32 converts to Color by dividing each channel by 255, so "#FF8000" returns (1,
            // about 0.502, 0, 1).
            return new Color32(r, g, b, alpha);
        }
    }
}
