/*
 * Turns the tables of a QC standards worksheet into one InterfaceResult per numeric analyte value
 * of each standard. Any row holding the configured QC sample column header starts a new table, and
 * the standard column and analyte columns are taken from it. Following rows are read against that
 * header until the next such row. Results carry no lab number and no report date, and each test
 * code is the configured format applied to the element symbol.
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
    /// Parses a QC standards workbook: tables of analyte concentrations per standard. Each table
    /// starts with a header row holding the standard column; the values are published under the
    /// test codes built from the configured QC test code format.
    /// </summary>
    public sealed class QcStandardsXlsxParser : IFileParser
    {
        /// <summary>
        /// Same header shape as the ICP parser: element symbol, whitespace and a three-digit mass
        /// with a point or comma; group 1 is the symbol.
        /// </summary>
        private static readonly Regex AnalytePattern = new Regex(@"^\s*([A-Z][a-z]?)\s+\d{3}[.,]\d{3}", RegexOptions.None);

        public IReadOnlyList<InterfaceResult> Parse(string filePath, Rule rule)
        {
            var settings = rule.Settings;
            string fileName = Path.GetFileName(filePath);
            var results = new List<InterfaceResult>();

            var rows = XlsxReader.ReadSheet(filePath, settings.SheetName);

            int standardCol = -1;
            var analyteCols = new Dictionary<int, string>();

            foreach (var row in rows)
            {
                int matched = FindColumn(row, settings.QcSampleColumn);
                if (matched >= 0)
                {
                    standardCol = matched;
                    // Clearing drops the previous table's analyte columns, so a table with fewer
                    // analytes does not inherit old positions.
                    analyteCols.Clear();
                    for (int c = 0; c < row.Length; c++)
                    {
                        var m = AnalytePattern.Match(row[c]);
                        if (m.Success) analyteCols[c] = m.Groups[1].Value;
                    }
                    continue;
                }
                // Rows before the first header, or under a header without analyte columns, are
                // ignored.
                if (standardCol < 0 || analyteCols.Count == 0) continue;

                string standard = Cell(row, standardCol).Trim();
                if (standard.Length == 0) continue;

                foreach (var analyte in analyteCols)
                {
                    string raw = Cell(row, analyte.Key).Trim();
                    if (raw.Length == 0) continue;
                    if (!decimal.TryParse(raw, NumberStyles.Float, CultureInfo.InvariantCulture, out decimal value))
                        continue;

                    // string.Format puts the symbol at {0}; for example a format of QC_{0} with Cd
                    // gives QC_Cd.
                    results.Add(new InterfaceResult
                    {
                        Queue = rule.Queue,
                        SamplePoint = standard,
                        SampleId = standard,
                        TestCode = string.Format(settings.QcTestCodeFormat, analyte.Value),
                        Result = raw,
                        ResultValue = value,
                        SourceFile = fileName,
                        SourceFilePath = filePath
                    });
                }
            }

            return results;
        }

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
