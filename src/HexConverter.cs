using System.Globalization;
using UnityEngine;

namespace zendalia
{
    /// <summary>
    /// Colour to and from the six-digit hexadecimal form "RRGGBB" that NGUI's [RRGGBB] label colour
    /// codes and the room settings use.
    /// </summary>
    public class HexConverter
    {
        protected HexConverter()
        {
        }

        /// <summary>
        /// Each channel is clamped to 0..1 and rounded to 0..255; alpha is left out, e.g. red gives
        /// "FF0000".
        /// </summary>
        public static string ColorToHex(Color color)
        {
            return ToByte(color.r).ToString("X2") + ToByte(color.g).ToString("X2") + ToByte(color.b).ToString("X2");
        }

        /// <summary>
        /// Reads "RRGGBB" or "RRGGBBAA", with or without a leading '#'; alpha is 1 when not given.
        /// Anything else logs a warning and gives white.
        /// </summary>
        public static Color HexToColor(string hex)
        {
            string digits = hex == null ? string.Empty : hex.Trim().TrimStart('#');
            uint value;
            if ((digits.Length == 6 || digits.Length == 8)
                && uint.TryParse(digits, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value))
            {
                if (digits.Length == 6)
                {
                    value = (value << 8) | 0xFF;
                }
                return new Color(((value >> 24) & 0xFF) / 255f, ((value >> 16) & 0xFF) / 255f,
                                 ((value >> 8) & 0xFF) / 255f, (value & 0xFF) / 255f);
            }
            Debug.LogWarning("HexToColor: not a colour: " + hex);
            return Color.white;
        }

        private static int ToByte(float channel)
        {
            return Mathf.RoundToInt(Mathf.Clamp01(channel) * 255f);
        }
    }
}

/// <summary>
/// The same converter without the namespace, as most of the game names it.
/// </summary>
public sealed class HexConverter : zendalia.HexConverter
{
    private HexConverter()
    {
    }
}
