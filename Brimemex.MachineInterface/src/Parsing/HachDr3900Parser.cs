/*
 * Reads a Hach parameter table and returns one InterfaceResult for each row with a result value.
 * The header is the first line whose first cell names the parameter column. The serial is read
 * only from the lines above it, and the date and result columns must exist. Rows carrying error
 * text are counted, logged and skipped unless ImportErrorRows is set. The test code comes from
 * each row's parameter cell, and the sample point is the sample id or the fallback label.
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
    /// Parses Hach DR3900 spectrophotometer exports: a serial header, a table whose
    /// first column is the parameter, and one row per reading.
    /// </summary>
    public sealed class HachDr3900Parser : IFileParser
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

            var headerIndex = Array.FindIndex(lines,
                l => HachCsv.FindColumn(HachCsv.SplitCsv(l), settings.ParameterColumn) == 0);
            if (headerIndex < 0)
            {
                return results;
            }

            var columns = HachCsv.SplitCsv(lines[headerIndex]);
            var paramCol = HachCsv.FindColumn(columns, settings.ParameterColumn);
            var dateCol = HachCsv.FindColumn(columns, settings.DateColumn);
            var sampleIdCol = HachCsv.FindColumn(columns, settings.SampleIdColumn);
            var resultCol = HachCsv.FindColumn(columns, settings.ResultColumn);
            var errorCol = HachCsv.FindColumn(columns, settings.ErrorColumn);
            // paramCol is always 0 here because of how the header was chosen, so only the date and
            // result columns need checking.
            if (dateCol < 0 || resultCol < 0)
            {
                return results;
            }

            var mac = HachCsv.ExtractSerial(lines, headerIndex);
            var fallbackLabel = HachCsv.FallbackLabel(settings, rule);
            var skippedErrorRows = 0;

            // Blank rows are skipped instead of ending the table, so readings after a gap are
            // still read.
            for (var i = headerIndex + 1; i < lines.Length; i++)
            {
                if (HachCsv.IsBlank(lines[i]))
                {
                    continue;
                }

                var cells = HachCsv.SplitCsv(lines[i]);
                // Split always returns at least one cell, so the parameter cell at index 0 exists
                // whenever this check passes.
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
                // Any non-empty error cell marks a flagged reading; with ImportErrorRows set, the
                // row is imported like any other.
                if (error.Length > 0 && !settings.ImportErrorRows)
                {
                    skippedErrorRows++;
                    Console.WriteLine("  Row skipped (" + error + "): " + cells[paramCol].Trim() + " " + cells[dateCol].Trim() + " = " + result);
                    continue; // instrument flagged this row — do not import it
                }

                var sampleId = sampleIdCol >= 0 && sampleIdCol < cells.Length
                    ? cells[sampleIdCol].Trim()
                    : "";

                // Each row's own sample id takes priority; the fallback label is used only when
                // that cell is missing or empty.
                results.Add(new InterfaceResult
                {
                    Queue = rule.Queue,
                    SamplePoint = sampleId.Length > 0 ? sampleId : fallbackLabel,
                    SampleId = sampleId,
                    TestCode = cells[paramCol].Trim(),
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
    }
}
