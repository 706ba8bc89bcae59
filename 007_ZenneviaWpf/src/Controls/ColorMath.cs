using System;
using System.Globalization;

namespace Zennevia.Wpf.Controls
{
    /// <summary>
    /// Colour arithmetic of the <see cref="ColorPicker"/>, on plain channel bytes: hexadecimal
    /// notation, opacity and hue / saturation / value.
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

        /// <summary>
        /// Hue in degrees [0, 360), saturation and value in [0, 1] of an RGB colour. Greys have hue 0.
        /// </summary>
        public static void RgbToHsv(byte r, byte g, byte b, out double hue, out double saturation, out double value)
        {
            double max = Math.Max(r, Math.Max(g, b));
            double min = Math.Min(r, Math.Min(g, b));
            double delta = max - min;

            value = max / 255.0;
            saturation = max == 0 ? 0 : delta / max;

            if (delta == 0)
            {
                hue = 0;
            }
            else if (max == r)
            {
                hue = 60 * (((g - b) / delta + 6) % 6);
            }
            else if (max == g)
            {
                hue = 60 * ((b - r) / delta + 2);
            }
            else
            {
                hue = 60 * ((r - g) / delta + 4);
            }
        }

        /// <summary>
        /// RGB colour of a hue in degrees, a saturation and a value in [0, 1].
        /// </summary>
        public static void HsvToRgb(double hue, double saturation, double value, out byte r, out byte g, out byte b)
        {
            double chroma = value * saturation;
            double sector = ((hue % 360) + 360) % 360 / 60;
            double x = chroma * (1 - Math.Abs(sector % 2 - 1));
            double m = value - chroma;

            double red, green, blue;
            switch ((int)sector)
            {
                case 0: red = chroma; green = x; blue = 0; break;
                case 1: red = x; green = chroma; blue = 0; break;
                case 2: red = 0; green = chroma; blue = x; break;
                case 3: red = 0; green = x; blue = chroma; break;
                case 4: red = x; green = 0; blue = chroma; break;
                default: red = chroma; green = 0; blue = x; break;
            }

            r = (byte)Math.Round((red + m) * 255);
            g = (byte)Math.Round((green + m) * 255);
            b = (byte)Math.Round((blue + m) * 255);
        }
    }
}
