/*
 * Combines the four sheets of a soil preparation workbook into one result list. The registration
 * sheet is read first because it yields the batch date and a map from the key after each lab
 * number's hyphen to the full lab number. The pH sheet identifies samples only by that key and
 * needs this map to recover their lab numbers. The density and summary sheets carry lab numbers
 * directly in their first column. Each sheet is located by a header found in its first ten rows; a
 * missing sheet or header simply contributes no results, and NewRow builds every result the same
 * way.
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
    /// Parses the soil sample-preparation workbook: four sheets — registration (lab number ↔
    /// client reference), pH, density and the blank/sample summary — which together describe one
    /// preparation batch. The batch date of the registration sheet is the report date of every
    /// result that carries no measurement date of its own.
    /// </summary>
    public sealed class SoilBatchXlsxParser : IFileParser
    {
        /// <summary>
        /// Six digits, a hyphen, S and digits; rows whose lab-number cell lacks this shape are
        /// skipped on every sheet that checks it.
        /// </summary>
        private static readonly Regex LabNumberPattern = new Regex(@"^\d{6}-S\d+$", RegexOptions.IgnoreCase);

        public IReadOnlyList<InterfaceResult> Parse(string filePath, Rule rule)
        {
            var settings = rule.Settings;
            string fileName = Path.GetFileName(filePath);
            var results = new List<InterfaceResult>();

            // Registration sheet: lab numbers + client references.
            var registration = XlsxReader.ReadSheet(filePath, settings.RegistrationSheet);
            // Null when no labelled date is found; results without their own date then carry no
            // report date.
            DateTime? batchDate = FindBatchDate(registration, settings.BatchDateLabel);
            // Case-insensitive, so pH sample ids match keys regardless of letter case; a repeated
            // key keeps the last lab number.
            var samplePointByKey = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

            int headerIndex = FindRowContaining(registration, settings.LabNumberColumn);
            if (headerIndex >= 0)
            {
                int labCol = FindColumn(registration[headerIndex], settings.LabNumberColumn);
                // May be -1 when the reference column is absent. Cell then returns empty text and
                // no client-reference result is made, but the key is still recorded.
                int refCol = FindColumn(registration[headerIndex], settings.ClientRefColumn);

                for (int r = headerIndex + 1; r < registration.Count; r++)
                {
                    string labNumber = Cell(registration[r], labCol).Trim();
                    if (!LabNumberPattern.IsMatch(labNumber)) continue;

                    // "260630-S8381" → account key "S8381", the suffix used by the other sheets.
                    string key = labNumber.Substring(labNumber.IndexOf('-') + 1);
                    samplePointByKey[key] = labNumber;

                    string clientRef = Cell(registration[r], refCol).Trim();
                    if (clientRef.Length == 0) continue;

                    // The client reference is published as a result of its own, with the same text
                    // as its note; its value stays null unless the reference is numeric.
                    results.Add(NewRow(rule, fileName, filePath, labNumber, labNumber,
                        settings.ClientRefTestCode, clientRef, null, batchDate, clientRef));
                }
            }

            // pH sheet.
            var phRows = XlsxReader.ReadSheet(filePath, settings.PhSheet);
            int phHeader = FindRowContaining(phRows, settings.PhValueColumn);
            if (phHeader >= 0)
            {
                int idCol = FindColumn(phRows[phHeader], settings.SampleIdColumn);
                int valueCol = FindColumn(phRows[phHeader], settings.PhValueColumn);
                int tempCol = FindColumn(phRows[phHeader], settings.TemperatureColumn);
                int timeCol = FindColumn(phRows[phHeader], settings.TimeColumn);
                int phDateCol = FindColumn(phRows[phHeader], settings.DateColumn);

                for (int r = phHeader + 1; r < phRows.Count; r++)
                {
                    string sampleId = Cell(phRows[r], idCol).Trim();
                    string raw = Cell(phRows[r], valueCol).Trim();
                    if (sampleId.Length == 0 || raw.Length == 0) continue;

                    // A sample id with no registration entry leaves labNumber null, so the result
                    // gets an empty LabNumber and the raw id as its sample point.
                    samplePointByKey.TryGetValue(sampleId, out string labNumber);
                    // A serial date gains the time cell's fractional part. A text date is joined
                    // with the time as "date time" and tried against PhDateFormat, then
                    // dd/MM/yyyy, then a general parse.
                    DateTime? measuredAt = XlsxReader.TryParseDateTime(
                        Cell(phRows[r], phDateCol), Cell(phRows[r], timeCol),
                        settings.PhDateFormat, "dd/MM/yyyy");

                    // The temperature belongs on the same series as a note, not as its own value.
                    string temp = Cell(phRows[r], tempCol).Trim();
                    // For example, a temperature cell of 21.5 gives the note Temp 21.5, and an
                    // empty cell gives no note.
                    string note = temp.Length > 0 ? "Temp " + temp : "";

                    results.Add(NewRow(rule, fileName, filePath, labNumber ?? "", labNumber ?? sampleId,
                        settings.PhTestCode, raw, measuredAt ?? batchDate, batchDate, note));
                }
            }

            // Density sheet.
            var densityRows = XlsxReader.ReadSheet(filePath, settings.DensitySheet);
            int densityHeader = FindRowContaining(densityRows, settings.DensityColumn);
            if (densityHeader >= 0)
            {
                int valueCol = FindColumn(densityRows[densityHeader], settings.DensityColumn);
                for (int r = densityHeader + 1; r < densityRows.Count; r++)
                {
                    // The lab number is always read from the first column, whatever the header row
                    // says.
                    string labNumber = Cell(densityRows[r], 0).Trim();
                    string raw = Cell(densityRows[r], valueCol).Trim();
                    if (!LabNumberPattern.IsMatch(labNumber) || raw.Length == 0 || !IsNumeric(raw)) continue;

                    results.Add(NewRow(rule, fileName, filePath, labNumber, labNumber,
                        settings.DensityTestCode, raw, null, batchDate, ""));
                }
            }

            // Blank / sample summary sheet.
            var acRows = XlsxReader.ReadSheet(filePath, settings.ExAcSheet);
            int acHeader = FindRowContaining(acRows, settings.ExAcVolumeColumn);
            if (acHeader >= 0)
            {
                int volumeCol = FindColumn(acRows[acHeader], settings.ExAcVolumeColumn);
                for (int r = acHeader + 1; r < acRows.Count; r++)
                {
                    string lossName = Cell(acRows[r], 0).Trim();
                    string raw = Cell(acRows[r], volumeCol).Trim();
                    if (lossName.Length == 0 || raw.Length == 0 || !IsNumeric(raw)) continue;

                    // Names starting with bl or containing blank, in any case, count as blanks;
                    // for example Bl 1 or Reagent Blank.
                    bool isBlank = lossName.IndexOf("bl", StringComparison.OrdinalIgnoreCase) == 0
                                   || lossName.IndexOf("blank", StringComparison.OrdinalIgnoreCase) >= 0;
                    string labNumber = LabNumberPattern.IsMatch(lossName) ? lossName : "";
                    // Rows that are neither blanks nor lab numbers are left out.
                    if (labNumber.Length == 0 && !isBlank) continue;

                    // All blanks share the sample point Blank and an empty lab number; samples use
                    // their lab number for both.
                    results.Add(NewRow(rule, fileName, filePath, labNumber,
                        isBlank ? "Blank" : lossName,
                        settings.ExAcTestCode, raw, null, batchDate, ""));
                }
            }

            return results;
        }

        /// <summary>
        /// Looks only in the first three rows for a cell equal to the label (Datum when none is
        /// configured) and reads the cell to its right, so a label in the last column is never
        /// matched. The first label found decides. Its value is tried as yyMMdd, so 260630 gives 30
        /// June 2026, and otherwise as a serial or general date; the result is null if neither
        /// reads.
        /// </summary>
        private static DateTime? FindBatchDate(List<string[]> grond, string dateLabel)
        {
            if (string.IsNullOrWhiteSpace(dateLabel)) dateLabel = "Datum";
            for (int r = 0; r < Math.Min(3, grond.Count); r++)
            {
                var row = grond[r];
                for (int i = 0; i < row.Length - 1; i++)
                {
                    if (!row[i].Trim().Equals(dateLabel, StringComparison.OrdinalIgnoreCase)) continue;
                    string raw = row[i + 1].Trim();
                    if (DateTime.TryParseExact(raw, "yyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime exact))
                        return exact;
                    return XlsxReader.TryParseDateTime(raw, null);
                }
            }
            return null;
        }

        private static InterfaceResult NewRow(Rule rule, string fileName, string filePath,
                                              string labNumber, string samplePoint, string testCode,
                                              string raw, DateTime? measuredAt, DateTime? batchDate, string note)
        {
            // ResultValue is null for text that is not an invariant decimal, so text results keep
            // only their raw form; ReportDate falls back to the batch date when no measurement
            // date is given.
            decimal.TryParse(raw, NumberStyles.Float, CultureInfo.InvariantCulture, out decimal value);
            bool numeric = decimal.TryParse(raw, NumberStyles.Float, CultureInfo.InvariantCulture, out _);

            return new InterfaceResult
            {
                Queue = rule.Queue,
                SamplePoint = samplePoint,
                SampleId = samplePoint,
                LabNumber = labNumber,
                TestCode = testCode,
                Result = raw,
                ResultValue = numeric ? value : (decimal?)null,
                ReportDate = measuredAt ?? batchDate,
                SourceFile = fileName,
                SourceFilePath = filePath,
                Note = note
            };
        }

        private static bool IsNumeric(string raw)
        {
            return decimal.TryParse(raw, NumberStyles.Float, CultureInfo.InvariantCulture, out _);
        }

        private static string Cell(string[] row, int index)
        {
            return index >= 0 && index < row.Length ? row[index] : "";
        }

        /// <summary>
        /// Only the first ten rows are searched, so a header placed lower makes its sheet
        /// contribute nothing.
        /// </summary>
        private static int FindRowContaining(List<string[]> grid, string headerText)
        {
            for (int r = 0; r < Math.Min(10, grid.Count); r++)
                if (FindColumn(grid[r], headerText) >= 0)
                    return r;
            return -1;
        }

        /// <summary>
        /// Trimmed, case-insensitive exact match; the first matching column wins, and -1 means not
        /// found.
        /// </summary>
        private static int FindColumn(string[] row, string headerText)
        {
            for (int i = 0; i < row.Length; i++)
                if (row[i].Trim().Equals(headerText.Trim(), StringComparison.OrdinalIgnoreCase))
                    return i;
            return -1;
        }
    }
}
