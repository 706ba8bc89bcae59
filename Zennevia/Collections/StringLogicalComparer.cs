using System;
using System.Collections.Generic;

namespace Zennevia.Collections
{
    /// <summary>
    /// Natural ("logical") string order: runs of digits compare by their numeric value, so
    /// "img2" comes before "img10"; other text compares without case in the current culture.
    /// </summary>
    public class StringLogicalComparer : IComparer<string>
    {
        /// <summary>
        /// Natural order in which, for numbers of equal value, the one written with more leading
        /// zeros comes first: img1, img01... then "img02" before "img2".
        /// </summary>
        public static readonly StringLogicalComparer DefaultZeroesFirst = new StringLogicalComparer();

        public int Compare(string x, string y)
        {
            int i = 0;
            int j = 0;

            while (i < x.Length && j < y.Length)
            {
                bool digitX = Char.IsDigit(x[i]);
                bool digitY = Char.IsDigit(y[j]);

                int endX = RunEnd(x, i, digitX);
                int endY = RunEnd(y, j, digitY);

                int result;
                if (digitX && digitY)
                {
                    result = CompareNumbers(x.Substring(i, endX - i), y.Substring(j, endY - j));
                }
                else
                {
                    result = String.Compare(x.Substring(i, endX - i), y.Substring(j, endY - j), StringComparison.CurrentCultureIgnoreCase);
                }

                if (result != 0)
                {
                    return result;
                }

                i = endX;
                j = endY;
            }

            // The shorter string, when it is the start of the other, comes first.
            return (x.Length - i).CompareTo(y.Length - j);
        }

        /// <summary>
        /// End of the run of digits, or of other characters, that starts at index.
        /// </summary>
        private static int RunEnd(string text, int index, bool digits)
        {
            while (index < text.Length && Char.IsDigit(text[index]) == digits)
            {
                index++;
            }
            return index;
        }

        private static int CompareNumbers(string x, string y)
        {
            string valueX = x.TrimStart('0');
            string valueY = y.TrimStart('0');

            // Without leading zeros, a longer number is a larger one.
            int result = valueX.Length.CompareTo(valueY.Length);
            if (result == 0)
            {
                result = String.CompareOrdinal(valueX, valueY);
            }

            if (result == 0)
            {
                // Same value: the one with more leading zeros is the longer text.
                result = y.Length.CompareTo(x.Length);
            }
            return result;
        }
    }
}
