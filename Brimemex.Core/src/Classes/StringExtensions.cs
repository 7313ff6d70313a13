/*
 * Adds a string Replace overload that takes a StringComparison, so matches can ignore case; it
 * scans forward with IndexOf and rebuilds the string in a StringBuilder.
 */
using System;
using System.Text;

namespace Brimemex.Core.Classes
{
    public static class StringExtensions
    {
        public static string Replace(this string s, string oldValue, string newValue, StringComparison comparisonType)
        {
            if (s == null) return null;
            if (string.IsNullOrEmpty(oldValue)) return s;

            var sb = new StringBuilder(Math.Min(4096, s.Length));
            int start = 0;
            while (true)
            {
                int i = s.IndexOf(oldValue, start, comparisonType);
                if (i < 0) break;
                sb.Append(s, start, i - start);
                sb.Append(newValue);
                // Resuming after the whole match means inserted text is never rescanned, so
                // replacing "a" with "aa" still ends.
                start = i + oldValue.Length;
            }
            sb.Append(s, start, s.Length - start);
            return sb.ToString();
        }
    }
}
