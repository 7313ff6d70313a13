/*
 * Stateless helpers shared by the Hach parsers. They split rows, detect blank rows, locate columns
 * by name, read the serial number from the header block, choose a fallback sample label and parse
 * dates strictly.
 */
using System;
using System.Globalization;
using Brimemex.MachineInterface.Configuration;

namespace Brimemex.MachineInterface.Parsing
{
    /// <summary>
    /// Shared CSV plumbing for the machine-generated Hach exports. These files are plain
    /// comma-separated tables with no quoting, so a simple split on ',' is safe.
    /// </summary>
    internal static class HachCsv
    {
        internal static string[] SplitCsv(string line)
        {
            return (line ?? "").Split(',');
        }

        internal static bool IsBlank(string line)
        {
            if (string.IsNullOrWhiteSpace(line))
            {
                return true;
            }

            return line.Replace(",", "").Trim().Length == 0;
        }

        /// <summary>
        /// Unlike a plain name match, this drops a trailing colon, so the header cell "Date:"
        /// matches the name "Date". The first match wins, and -1 means not found.
        /// </summary>
        internal static int FindColumn(string[] header, string name)
        {
            for (var i = 0; i < header.Length; i++)
            {
                if (string.Equals(header[i].Trim().TrimEnd(':').Trim(), name,
                    StringComparison.OrdinalIgnoreCase))
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Only lines before maxLine are searched. Example: "S/N: 12345, Model X" gives ": 12345,
        /// Model X", then "12345, Model X", then "12345". With no match, the result is "".
        /// </summary>
        internal static string ExtractSerial(string[] lines, int maxLine)
        {
            for (var i = 0; i < maxLine && i < lines.Length; i++)
            {
                var serialIndex = lines[i].IndexOf("S/N", StringComparison.OrdinalIgnoreCase);
                if (serialIndex < 0)
                {
                    continue;
                }

                var value = lines[i].Substring(serialIndex + "S/N".Length).TrimStart(':', ',', ' ');
                var commaIndex = value.IndexOf(',');
                if (commaIndex >= 0)
                {
                    value = value.Substring(0, commaIndex);
                }

                return value.Trim();
            }

            return "";
        }

        /// <summary>
        /// The configured label, trimmed, is used when it has text; otherwise the rule's queue name
        /// serves as the label.
        /// </summary>
        internal static string FallbackLabel(RuleSettings settings, Rule rule)
        {
            return !string.IsNullOrWhiteSpace(settings.FallbackSampleLabel)
                ? settings.FallbackSampleLabel.Trim()
                : rule.Queue;
        }

        internal static DateTime? ParseDateTime(string value, string format)
        {
            // A null value is treated as empty and so yields null rather than throwing.
            return DateTime.TryParseExact((value ?? "").Trim(), format,
                CultureInfo.InvariantCulture, DateTimeStyles.None, out var parsed) ? parsed : (DateTime?)null;
        }
    }
}
