/*
 * Builds regular expressions that match a given text literally. EscapeRegex puts a backslash
 * before each regex metacharacter. CreateRegex wraps the escaped text with optional ^ and $
 * anchors and optional case-insensitivity.
 */
using Push.Utils;
using System;
using System.Text.RegularExpressions;

namespace Push.Utils.Helper
{
    public static class RegexHelper
    {
        static Regex EscapeRegexRe = new Regex(@"([-.*+?\^${}()|\[\]\/\\])");

        public static string EscapeRegex(string value)
        {
            if (value.IsEmpty()) return value;
            // $1 is the matched metacharacter, so "a.b" becomes "a\.b".
            return EscapeRegexRe.Replace(value, @"\$1");
        }

        public static Regex CreateRegex(string value, bool startsWith = false, bool endsWith = false, bool ignoreCase = false)
        {
            if (value.IsNotEmpty())
            {
                string pattern = EscapeRegex(value);
                if (startsWith)
                {
                    pattern = "^" + pattern;
                }
                if (endsWith)
                {
                    pattern = pattern + "$";
                }
                return ignoreCase ? new Regex(pattern, RegexOptions.IgnoreCase) : new Regex(pattern);
            }
            // No pattern is built for an empty value; the caller gets null.
            return null;
        }
    }
}
