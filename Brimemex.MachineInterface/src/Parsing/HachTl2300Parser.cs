/*
 * Reads a Hach turbidity table and returns one InterfaceResult for each row with a result value.
 * The header is the first line whose first cell is the date column and which also has a result
 * column after it. The serial and a location label are read only from the lines above the header.
 * The location becomes the default sample point, and every row gets the same test code. Rows with
 * error text are counted, logged and skipped unless ImportErrorRows is set.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Brimemex.MachineInterface.Configuration;
using Brimemex.MachineInterface.Models;

namespace Brimemex.MachineInterface.Parsing
{
    /// <summary>
    /// Parses Hach TL2300 turbidimeter exports: a serial/location header block followed
    /// by a table whose first column is the date.
    /// </summary>
    public sealed class HachTl2300Parser : IFileParser
    {
        public IReadOnlyList<InterfaceResult> Parse(string filePath, Rule rule)
        {
            var settings = rule.Settings;
            var fileName = Path.GetFileName(filePath);
            var results = new List<InterfaceResult>();
            var lines = ParserFileReader.ReadAllLinesShared(filePath);
            if (lines.Length == 0)
            {
                return results;
            }

            // The table header is the line whose first cell is the date column.
            var headerIndex = -1;
            string[] columns = null;
            for (var i = 0; i < lines.Length; i++)
            {
                var cells = HachCsv.SplitCsv(lines[i]);
                // Both conditions are needed: a header-block line that merely starts with a date
                // label will not qualify unless a result column follows it.
                if (HachCsv.FindColumn(cells, settings.DateColumn) == 0 &&
                    HachCsv.FindColumn(cells, settings.ResultColumn) > 0)
                {
                    headerIndex = i;
                    columns = cells;
                    break;
                }
            }

            if (headerIndex < 0)
            {
                return results;
            }

            // The header search already ensures dateCol is 0 and resultCol is positive, so no
            // missing-column check follows; error and sample id columns may be -1.
            var dateCol = HachCsv.FindColumn(columns, settings.DateColumn);
            var resultCol = HachCsv.FindColumn(columns, settings.ResultColumn);
            var errorCol = HachCsv.FindColumn(columns, settings.ErrorColumn);
            var sampleIdCol = HachCsv.FindColumn(columns, settings.SampleIdColumn);

            var mac = HachCsv.ExtractSerial(lines, headerIndex);
            var location = ExtractLocation(lines, headerIndex, settings);
            // The sample point falls back in order: the row's sample id, then the header location,
            // then the configured fallback label, then the queue name.
            var fallbackLabel = location.Length > 0
                ? location
                : HachCsv.FallbackLabel(settings, rule);
            // When the setting is blank, the test code defaults to "Turbidity".
            var testCode = string.IsNullOrWhiteSpace(settings.TestCode) ? "Turbidity" : settings.TestCode.Trim();
            var skippedErrorRows = 0;

            for (var i = headerIndex + 1; i < lines.Length; i++)
            {
                if (HachCsv.IsBlank(lines[i]))
                {
                    continue;
                }

                var cells = HachCsv.SplitCsv(lines[i]);
                // Rows too short to reach the date or result cell are skipped, and the table
                // continues.
                if (resultCol >= cells.Length || dateCol >= cells.Length)
                {
                    continue;
                }

                var result = cells[resultCol].Trim();
                if (result.Length == 0)
                {
                    continue; // not a reading row
                }

                var error = errorCol >= 0 && errorCol < cells.Length ? cells[errorCol].Trim() : "";
                // Any non-empty error cell marks a flagged reading; with ImportErrorRows set, such
                // rows are imported.
                if (error.Length > 0 && !settings.ImportErrorRows)
                {
                    skippedErrorRows++;
                    Console.WriteLine("  Row skipped (" + error + "): " + cells[dateCol].Trim() + " = " + result);
                    continue; // instrument flagged this row — do not import it
                }

                var sampleId = sampleIdCol >= 0 && sampleIdCol < cells.Length
                    ? cells[sampleIdCol].Trim()
                    : "";

                results.Add(new InterfaceResult
                {
                    Queue = rule.Queue,
                    SamplePoint = sampleId.Length > 0 ? sampleId : fallbackLabel,
                    SampleId = sampleId,
                    TestCode = testCode,
                    Result = result,
                    ResultValue = decimal.TryParse(result, NumberStyles.Number,
                        CultureInfo.InvariantCulture, out var numeric) ? numeric : (decimal?)null,
                    ReportDate = HachCsv.ParseDateTime(cells[dateCol].Trim(), settings.CsvDateTimeFormat),
                    SourceFile = fileName,
                    SourceFilePath = filePath,
                    Mac = mac
                });
            }

            if (skippedErrorRows > 0)
            {
                Console.WriteLine("  " + skippedErrorRows + " row(s) skipped due to instrument errors.");
            }

            return results;
        }

        /// <summary>
        /// Example: with label "Location:", the colon is dropped, so the row "Location:,Tank 3"
        /// matches on its first cell and yields "Tank 3". An empty label returns "" without
        /// scanning.
        /// </summary>
        private static string ExtractLocation(string[] lines, int maxLine, RuleSettings settings)
        {
            var label = (settings.LocationLabel ?? "").TrimEnd(':');
            if (label.Length == 0)
            {
                return "";
            }

            // Only lines above the table header are searched, so data rows never supply a
            // location.
            for (var i = 0; i < maxLine && i < lines.Length; i++)
            {
                var cells = HachCsv.SplitCsv(lines[i]);
                if (cells.Length >= 2 &&
                    string.Equals(cells[0].Trim().TrimEnd(':'), label, StringComparison.OrdinalIgnoreCase))
                {
                    return cells[1].Trim();
                }
            }

            return "";
        }
    }
}
