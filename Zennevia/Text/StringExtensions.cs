using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Zennevia.Text
{
    public static class StringExtensions
    {
        /// <summary>
        /// Replaces every occurrence of each key by its value in one pass, so a replacement is
        /// never replaced again; where keys overlap, the longest wins.
        /// </summary>
        public static string MultiReplace(this string text, IDictionary<string, string> replacements)
        {
            if (replacements.Count == 0)
            {
                return text;
            }

            string pattern = String.Join("|", replacements.Keys.OrderByDescending(key => key.Length).Select(key => Regex.Escape(key)));
            return Regex.Replace(text, pattern, match => replacements[match.Value]);
        }

        /// <summary>
        /// Replaces oldValue by newValue when the text starts with it (ordinal): "/www/banners"
        /// with "/www" and "" gives "/banners". Other text is returned unchanged.
        /// </summary>
        public static string ReplaceStart(this string text, string oldValue, string newValue)
        {
            if (text.StartsWith(oldValue, StringComparison.Ordinal))
            {
                return newValue + text.Substring(oldValue.Length);
            }
            return text;
        }
    }
}
