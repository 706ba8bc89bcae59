using System;
using System.Globalization;

namespace Zennevia.Wpf.Controls
{
    /// <summary>
    /// Colour arithmetic of the <see cref="ColorPicker"/>, on plain channel bytes: hexadecimal
    /// notation and opacity.
    /// </summary>
    public static class ColorMath
    {
        /// <summary>
        /// Reads "#AARRGGBB" or "#RRGGBB" (the '#' may be left out). "#RRGGBB", and any text when
        /// alpha is disabled, gives an opaque colour. Returns false when the text is neither form.
        /// </summary>
        public static bool TryParseHexadecimal(string text, bool alphaEnabled, out byte a, out byte r, out byte g, out byte b)
        {
            a = r = g = b = 0;
            if (text == null)
            {
                return false;
            }

            string digits = text.Trim().TrimStart('#');
            uint value;
            if ((digits.Length != 6 && digits.Length != 8) || !uint.TryParse(digits, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out value))
            {
                return false;
            }

            a = digits.Length == 8 && alphaEnabled ? (byte)(value >> 24) : (byte)255;
            r = (byte)(value >> 16);
            g = (byte)(value >> 8);
            b = (byte)value;
            return true;
        }

        /// <summary>
        /// Writes "#AARRGGBB".
        /// </summary>
        public static string ToHexadecimal(byte a, byte r, byte g, byte b)
        {
            return string.Format(CultureInfo.InvariantCulture, "#{0:X2}{1:X2}{2:X2}{3:X2}", a, r, g, b);
        }

        /// <summary>
        /// Opacity from 0 to 1 of an alpha byte.
        /// </summary>
        public static double ToScA(byte a)
        {
            return a / 255.0;
        }

        /// <summary>
        /// Alpha byte of an opacity from 0 to 1; values outside are clamped.
        /// </summary>
        public static byte FromScA(double scA)
        {
            return (byte)Math.Round(Math.Max(0, Math.Min(1, scA)) * 255);
        }
    }
}
