/*
 * Turns every turbidity reading found in a text log into an InterfaceResult, using one sample
 * label and one test code for the whole file. Each non-blank line is checked for a leading
 * bracketed timestamp, which is parsed with the configured format. Every VAL= match on that line
 * becomes a result that carries that timestamp and the sample number from the match.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using Brimemex.MachineInterface.Configuration;
using Brimemex.MachineInterface.Models;

namespace Brimemex.MachineInterface.Parsing
{
    /// <summary>
    /// Parses Hach 2100N turbidimeter serial-log files: lines starting with a bracketed
    /// timestamp and holding "VAL=" readings with a unit and a sample number.
    /// </summary>
    public sealed class Hach2100LogParser : IFileParser
    {
        /// <summary>
        /// Captures the text between a leading '[' and the first ']'; a line that doesn't start
        /// with '[' gets no report date.
        /// </summary>
        private static readonly Regex TimestampPattern = new(
            @"^\[(?<ts>[^\]]+)\]",
            RegexOptions.Compiled);

        /// <summary>
        /// Example: "VAL= 0.42 NTU SAMPLE#7" gives val "0.42", unit "NTU" and id "7"; the value
        /// must be digits with an optional minus sign and fraction.
        /// </summary>
        private static readonly Regex ReadingPattern = new(
            @"VAL=\s*(?<val>-?\d+(?:\.\d+)?)\s+(?<unit>\S+)\s+SAMPLE#(?<id>\d+)",
            RegexOptions.Compiled | RegexOptions.IgnoreCase);

        public IReadOnlyList<InterfaceResult> Parse(string filePath, Rule rule)
        {
            var settings = rule.Settings;
            var fileName = Path.GetFileName(filePath);
            var results = new List<InterfaceResult>();
            var lines = ParserFileReader.ReadAllLinesShared(filePath);

            var sampleLabel = HachCsv.FallbackLabel(settings, rule);
            // When the setting is blank, the test code defaults to "Turbidity".
            var testCode = string.IsNullOrWhiteSpace(settings.TestCode) ? "Turbidity" : settings.TestCode.Trim();

            foreach (var rawLine in lines)
            {
                if (string.IsNullOrWhiteSpace(rawLine))
                {
                    continue;
                }

                // The date is reset for each line, so a line with no usable timestamp gets null
                // instead of the previous line's time.
                DateTime? reportDate = null;
                var tsMatch = TimestampPattern.Match(rawLine);
                if (tsMatch.Success &&
                    DateTime.TryParseExact(tsMatch.Groups["ts"].Value.Trim(), settings.LogTimestampFormat,
                        CultureInfo.InvariantCulture, DateTimeStyles.None, out var parsedTs))
                {
                    reportDate = parsedTs;
                }

                // A line may hold several readings – emit one row per reading.
                foreach (Match match in ReadingPattern.Matches(rawLine))
                {
                    // The pattern only captures a signed decimal, so the parse below fails only
                    // for a value too large for decimal.
                    var value = match.Groups["val"].Value;

                    results.Add(new InterfaceResult
                    {
                        Queue = rule.Queue,
                        SamplePoint = sampleLabel,
                        SampleId = match.Groups["id"].Value,
                        TestCode = testCode,
                        Result = value,
                        ResultValue = decimal.TryParse(value, NumberStyles.Number,
                            CultureInfo.InvariantCulture, out var numeric) ? numeric : (decimal?)null,
                        ReportDate = reportDate,
                        SourceFile = fileName,
                        SourceFilePath = filePath
                    });
                }
            }

            return results;
        }
    }
}
