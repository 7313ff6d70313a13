/*
 * Turns one worksheet of an ICP concentration export into one InterfaceResult per numeric analyte
 * cell. Parse walks the rows in order. Any row containing the configured sample-id header becomes
 * the current header, and the sample, acquisition-time, QC and analyte columns are taken from it.
 * Every later row is read against that header until the next one appears. Rows before the first
 * header produce nothing, and so does a sheet whose header yields no analyte column. XlsxReader
 * supplies both the cell grid and the date conversion.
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
    /// Parses an ICP concentration workbook: a table whose sample column holds the lab numbers
    /// of the batch and whose analyte columns hold the measured concentrations.
    /// </summary>
    public sealed class IcpConcXlsxParser : IFileParser
    {
        /// <summary>
        /// Six digits, a hyphen, S and one or more digits; only sample ids of this shape are
        /// reported as lab numbers.
        /// </summary>
        private static readonly Regex LabNumberPattern = new Regex(@"^\d{6}-S\d+$", RegexOptions.IgnoreCase);
        /// <summary>
        /// Matches headers that begin with a one- or two-letter element symbol, whitespace and a
        /// mass of three digits, a point or comma and three digits; group 1 captures the symbol.
        /// </summary>
        private static readonly Regex AnalytePattern = new Regex(@"^\s*([A-Z][a-z]?)\s+\d{3}[.,]\d{3}", RegexOptions.None);

        public IReadOnlyList<InterfaceResult> Parse(string filePath, Rule rule)
        {
            var settings = rule.Settings;
            string fileName = Path.GetFileName(filePath);
            var results = new List<InterfaceResult>();

            var rows = XlsxReader.ReadSheet(filePath, settings.SheetName);
            if (rows.Count == 0) return results;

            int sampleCol = -1, dateCol = -1, qcCol = -1;
            var analyteCols = new Dictionary<int, string>();

            foreach (var row in rows)
            {
                if (IsHeaderRow(row, settings.SampleIdColumn))
                {
                    sampleCol = FindColumn(row, settings.SampleIdColumn);
                    dateCol = FindColumn(row, settings.AcquisitionTimeColumn);
                    qcCol = FindColumn(row, settings.QcStatusColumn);
                    // A later header row replaces every column position, so a sheet holding
                    // several tables reads each table against its own header.
                    analyteCols = MapAnalytes(row);
                    continue;
                }
                if (sampleCol < 0 || analyteCols.Count == 0) continue;

                string sampleNo = Cell(row, sampleCol).Trim();
                if (sampleNo.Length == 0) continue;

                // The date cell may be an Excel serial or text. Text is tried against the
                // configured format, then the two fixed formats, then a general invariant parse;
                // the result is null when none of them reads it.
                DateTime? acquired = XlsxReader.TryParseDateTime(
                    Cell(row, dateCol), null,
                    settings.AcquisitionDateFormat, "yyyy/MM/dd HH:mm:ss", "dd/MM/yyyy HH:mm:ss");
                string qc = Cell(row, qcCol).Trim();
                // Sample ids that are not lab numbers keep an empty LabNumber and are published
                // with their own id as SamplePoint.
                string labNumber = LabNumberPattern.IsMatch(sampleNo) ? sampleNo : "";

                foreach (var analyte in analyteCols)
                {
                    string raw = Cell(row, analyte.Key).Trim();
                    if (raw.Length == 0) continue;
                    // Only invariant decimals pass, so text values and numbers written with a
                    // decimal comma are dropped rather than reported.
                    if (!decimal.TryParse(raw, NumberStyles.Float, CultureInfo.InvariantCulture, out decimal value))
                        continue;

                    results.Add(new InterfaceResult
                    {
                        Queue = rule.Queue,
                        SamplePoint = labNumber.Length > 0 ? labNumber : sampleNo,
                        SampleId = sampleNo,
                        LabNumber = labNumber,
                        TestCode = analyte.Value + settings.AnalyteTestCodeSuffix,
                        Result = raw,
                        ResultValue = value,
                        ReportDate = acquired,
                        SourceFile = fileName,
                        SourceFilePath = filePath,
                        Note = qc
                    });
                }
            }

            return results;
        }

        private static bool IsHeaderRow(string[] row, string sampleIdHeader)
        {
            foreach (var cell in row)
                if (cell.Trim().Equals(sampleIdHeader.Trim(), StringComparison.OrdinalIgnoreCase))
                    return true;
            return false;
        }

        /// <summary>
        /// Column index → analyte symbol, recognised from the instrument's
        /// "Symbol Mass" column headers (e.g. "Cd 114.904 Conc.").
        /// </summary>
        private static Dictionary<int, string> MapAnalytes(string[] headerRow)
        {
            var map = new Dictionary<int, string>();
            for (int c = 0; c < headerRow.Length; c++)
            {
                var m = AnalytePattern.Match(headerRow[c]);
                if (m.Success) map[c] = m.Groups[1].Value;
            }
            return map;
        }

        /// <summary>
        /// Missing columns are -1 and rows may be short; both cases give an empty string here
        /// instead of throwing.
        /// </summary>
        private static string Cell(string[] row, int index)
        {
            return index >= 0 && index < row.Length ? row[index] : "";
        }

        private static int FindColumn(string[] row, string headerText)
        {
            for (int i = 0; i < row.Length; i++)
                if (row[i].Trim().Equals(headerText.Trim(), StringComparison.OrdinalIgnoreCase))
                    return i;
            return -1;
        }
    }
}
