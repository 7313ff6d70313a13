using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using iText.Kernel.Pdf;
using Brimemex.MachineInterface.Configuration;
using Brimemex.MachineInterface.Models;

namespace Brimemex.MachineInterface.Parsing
{
    /// <summary>
    /// Parses Gallery PDF reports using iText directly.
    /// Groups words into rows by Y coordinate, detects the column split point
    /// on the data rows, then splits each row into tokens.
    /// </summary>
    public sealed class GalleryPdfParser : IFileParser
    {
        // Words within this Y distance are treated as the same text line.
        private const double LineTolerance = 5;

        /// <summary>
        /// Report date comes from the first page that has a date label and applies to every result
        /// in the file.
        /// </summary>
        public IReadOnlyList<InterfaceResult> Parse(string filePath, Rule rule)
        {
            var results = new List<InterfaceResult>();
            var fileName = Path.GetFileName(filePath);

            using var pdfReader = new PdfReader(filePath);
            using var doc = new PdfDocument(pdfReader);

            DateTime? fileReportDate = null;
            var pageCount = doc.GetNumberOfPages();

            // Kept across pages so that wrapped rows at the top of a page stay with their sample.
            string? currentSample = null;
            var currentData = new StringBuilder();

            for (var pageNum = 1; pageNum <= pageCount; pageNum++)
            {
                var words = PdfWordExtractor.Extract(doc.GetPage(pageNum));
                if (words.Count == 0)
                {
                    continue;
                }

                var lines = GroupIntoLines(words);
                if (lines.Count == 0)
                {
                    continue;
                }

                // Skip everything up to and including the column-header row.
                var headerEnd = lines.FindIndex(l => Contains(l.Text, rule.Settings.HeaderEndMarker));
                // Found before header rows are skipped, because the date and time labels sit in
                // the header area.
                if (!fileReportDate.HasValue)
                {
                    fileReportDate = ExtractReportDate(lines, rule.Settings);
                }

                // When the header end marker is missing on a page, every line on that page is
                // treated as data.
                var dataLines = headerEnd >= 0
                    ? lines.Skip(headerEnd + 1).ToList()
                    : lines;

                if (dataLines.Count == 0)
                {
                    continue;
                }

                // Use the first large gap in each data row to find the column split.
                var colBoundary = DetectColumnBoundary(dataLines, rule.Settings.ColumnGapThreshold);

                foreach (var line in dataLines)
                {
                    // Words left of the boundary are the sample id; the rest are test and value
                    // pairs.
                    var col1Words = line.Words.Where(w => w.X <  colBoundary).ToList();
                    var col2Words = line.Words.Where(w => w.X >= colBoundary).ToList();

                    // A row with column 1 text and results starts a new sample; column 1 text
                    // alone continues a sample id that wrapped onto a second line.
                    if (col1Words.Count > 0 && col2Words.Count == 0 && currentSample != null)
                    {
                        currentSample += " " + string.Join(" ", col1Words.Select(w => w.Text)).Trim();
                    }
                    else if (col1Words.Count > 0)
                    {
                        // New sample block starts.
                        Flush(results, rule, currentSample, currentData, fileReportDate, fileName, filePath);

                        // The col-1 text is the sample ID.
                        currentSample = string.Join(" ", col1Words.Select(w => w.Text)).Trim();
                        currentData.Clear();
                        currentData.Append(string.Join(" ", col2Words.Select(w => w.Text)));
                    }
                    else
                    {
                        // No col-1 content → wrapped data-row continuation.
                        var col2Text = string.Join(" ", col2Words.Select(w => w.Text));

                        // Append wrapped content to current data block.
                        if (col2Words.Count > 0 && currentSample != null)
                        {
                            currentData.Append(' ').Append(col2Text);
                        }
                    }
                }

                // Flush the last sample on this page; the sample stays current for the next page.
                Flush(results, rule, currentSample, currentData, fileReportDate, fileName, filePath);
                currentData.Clear();
            }

            return results;
        }

        // ── Data block parsing ───────────────────────────────────────

        private static void Flush(
            List<InterfaceResult> results,
            Rule rule,
            string? currentSample,
            StringBuilder currentData,
            DateTime? reportDate,
            string fileName,
            string filePath)
        {
            // Null before the first sample in the file, so nothing is emitted.
            if (currentSample == null)
            {
                return;
            }

            foreach (var r in ParseDataColumn(currentData.ToString()))
            {
                r.Queue = rule.Queue;
                r.SamplePoint = currentSample;
                r.ReportDate = reportDate;
                r.SourceFile = fileName;
                r.SourceFilePath = filePath;
                results.Add(r);
            }
        }

        /// <summary>
        /// Splits the col-2 text by ',' then by ' '.
        /// last token = value; everything else = multi-word test name.
        /// </summary>
        private static IEnumerable<InterfaceResult> ParseDataColumn(string dataText)
        {
            foreach (var pair in dataText.Split(','))
            {
                var trimmed = pair.Trim();
                if (trimmed.Length == 0)
                {
                    continue;
                }

                var words = trimmed.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length < 2)
                {
                    continue;
                }

                var rawValue = words[words.Length - 1];
                var code     = string.Join(" ", words.Take(words.Length - 1));

                decimal? num = decimal.TryParse(rawValue, NumberStyles.Number,
                    CultureInfo.InvariantCulture, out var n) ? n : (decimal?)null;

                yield return new InterfaceResult
                {
                    TestCode    = code,
                    Result      = rawValue,
                    ResultValue = num,
                };
            }
        }

        // ── Header metadata extraction ───────────────────────────────

        private static DateTime? ExtractReportDate(List<TextLine> lines, RuleSettings settings)
        {
            var dateLine = lines.FirstOrDefault(l => Contains(l.Text, settings.DateLabel));
            if (dateLine == null)
            {
                return null;
            }

            // Only a dd/dd/dddd pattern is searched for; DateFormat then decides the day and month
            // order.
            var match = Regex.Match(dateLine.Text, @"\d{2}/\d{2}/\d{4}");
            if (!match.Success)
            {
                return null;
            }

            return DateTime.TryParseExact(match.Value, settings.DateFormat,
                CultureInfo.InvariantCulture, DateTimeStyles.None,
                out var d) ? d.Date.Add(ExtractReportTime(lines, settings)) : null;
        }

        private static TimeSpan ExtractReportTime(List<TextLine> lines, RuleSettings settings)
        {
            var timeLine = lines.FirstOrDefault(l => Contains(l.Text, settings.TimeLabel));
            if (timeLine == null)
            {
                return TimeSpan.Zero;
            }

            // Only the hour is kept and the minutes are dropped, so "14:35" adds 14 hours. An hour
            // outside 0 to 23 gives midnight.
            var match = Regex.Match(timeLine.Text, @"(\d{1,2}):\d{2}");
            return match.Success && int.TryParse(match.Groups[1].Value, out var hrs) && hrs is >= 0 and <= 23
                ? TimeSpan.FromHours(hrs)
                : TimeSpan.Zero;
        }

        // ── Column boundary detection ─────────────────────────────────

        /// <summary>
        /// Takes the first gap at or above the threshold in each data line and
        /// uses the minimum col2 start X observed across all data rows minus a small margin,
        /// so that wrapped col-1 continuations don't mix into col 2.
        /// </summary>
        private static double DetectColumnBoundary(List<TextLine> dataLines, double gapThreshold)
        {
            // Find the first "large" inter-word gap in each data line — that's the split.
            var col2Starts = new List<double>();

            foreach (var line in dataLines)
            {
                var words = line.Words;
                for (var i = 0; i < words.Count - 1; i++)
                {
                    // Gap is the distance from the right edge of one word to the left edge of the
                    // next, in PDF units.
                    var gap = words[i + 1].X - words[i].Right;
                    if (gap >= gapThreshold)
                    {
                        col2Starts.Add(words[i + 1].X);
                        break; // take the first large gap per row
                    }
                }
            }

            if (col2Starts.Count == 0)
            {
                // All rows are single-column — push everything to col 1.
                return double.MaxValue;
            }

            // Use the minimum col2 start across all rows with a small safety margin.
            return col2Starts.Min() - 2.0;
        }

        // ── Line grouping ────────────────────────────────────────────

        private sealed class TextLine
        {
            public TextLine(double centerY) => CenterY = centerY;
            public double CenterY { get; }
            public List<PdfWord> Words { get; } = new();
            public string Text => string.Join(" ", Words.Select(w => w.Text));
        }

        private static List<TextLine> GroupIntoLines(IReadOnlyList<PdfWord> pageWords)
        {
            // PDF Y grows upward, so sorting by descending Y reads the page from top to bottom.
            var sorted = pageWords
                .Where(w => !string.IsNullOrWhiteSpace(w.Text))
                .OrderByDescending(w => w.CenterY)
                .ToList();

            var lines = new List<TextLine>();

            foreach (var word in sorted)
            {
                // A word joins the first line whose anchor Y is within 5 units. The anchor is the
                // first word's Y and is never averaged.
                var line = lines.FirstOrDefault(l => Math.Abs(l.CenterY - word.CenterY) <= LineTolerance);
                if (line == null)
                {
                    line = new TextLine(word.CenterY);
                    lines.Add(line);
                }

                line.Words.Add(word);
            }

            foreach (var line in lines)
            {
                line.Words.Sort((a, b) => a.X.CompareTo(b.X));
            }

            return lines;
        }

        // ── Misc helpers ─────────────────────────────────────────────

        private static bool Contains(string haystack, string needle) =>
            haystack.IndexOf(needle, StringComparison.OrdinalIgnoreCase) >= 0;
    }
}
