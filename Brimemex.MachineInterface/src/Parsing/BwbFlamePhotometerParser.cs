/*
 * Reads a comma-separated instrument export and returns one InterfaceResult for each non-empty
 * analyte cell in each reading row. Parse reads the whole file with shared access. It takes the
 * sample site from the first line holding the job/batch label, and the MAC and port from the first
 * line holding the serial label. It then finds the readings marker and reads the column names from
 * the line after it. Analyte columns are the header cells that contain the unit marker, and
 * NormalizeCode turns each into a test code. Rows are read until the first blank row, or the first
 * row whose date and time cells are both empty. Every result from one file carries the same site,
 * MAC and port.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Brimemex.MachineInterface.Configuration;
using Brimemex.MachineInterface.Models;

namespace Brimemex.MachineInterface.Parsing
{
    /// <summary>
    /// Parses BWB flame photometer CSV exports, where a header block carries the Job/Batch
    /// (sample site) and the instrument MAC, followed by sample readings whose analyte
    /// columns carry a unit marker in their header.
    /// </summary>
    public sealed class BwbFlamePhotometerParser : IFileParser
    {
        private static string[] ReadAllLinesShared(string filePath)
        {
            // FileShare.ReadWrite lets the file open while another process still has it open for
            // writing; FileMode.Open throws if the file does not exist.
            using (var stream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var reader = new StreamReader(stream))
            {
                var lines = new List<string>();
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    lines.Add(line);
                }

                return lines.ToArray();
            }
        }

        public IReadOnlyList<InterfaceResult> Parse(string filePath, Rule rule)
        {
            var settings = rule.Settings;
            var fileName = Path.GetFileName(filePath);
            var results = new List<InterfaceResult>();
            var lines = ReadAllLinesShared(filePath);
            // An empty file yields an empty list before any label is searched for.
            if (lines.Length == 0)
            {
                return results;
            }

            var sampleSite = ExtractSite(lines, settings);
            ExtractMacAndPort(lines, settings, out var mac, out var port);

            var headerIndex = System.Array.FindIndex(lines,
                l => IndexOf(l, settings.ReadingsMarker) >= 0);
            // The marker line only announces the table and the column names are on the next line,
            // so a marker on the final line means no header and no results.
            if (headerIndex < 0 || headerIndex + 1 >= lines.Length)
            {
                return results;
            }

            var columns = SplitCsv(lines[headerIndex + 1]);
            var timeCol = FindColumn(columns, settings.TimeColumn);
            var dateCol = FindColumn(columns, settings.DateColumn);
            // Time and date columns are required, but the sample id column is optional; when it is
            // absent (-1), every row's SampleId is empty.
            var sampleIdCol = FindColumn(columns, settings.SampleIdColumn);
            if (timeCol < 0 || dateCol < 0)
            {
                return results;
            }

            // Analyte columns: those whose header names contain the unit marker.
            var analyteColumns = new List<AnalyteColumn>();
            // Example: with marker "ppm", the header "Na - ppm" becomes the code "Na", and a
            // header such as "Time" without the marker is not an analyte column.
            for (var i = 0; i < columns.Length; i++)
            {
                if (IndexOf(columns[i], settings.AnalyteColumnMarker) >= 0)
                {
                    analyteColumns.Add(new AnalyteColumn
                    {
                        Index = i,
                        Code = NormalizeCode(columns[i], settings.AnalyteColumnMarker)
                    });
                }
            }

            if (analyteColumns.Count == 0)
            {
                return results;
            }

            // The single space here matches the space ParseDateTime puts between the date and time
            // cells, so the two must stay in step.
            var reportDateFormat = settings.CsvDateFormat + " " + settings.CsvTimeFormat;

            // Readings start two lines after the marker, because the line right after it holds the
            // column names.
            for (var i = headerIndex + 2; i < lines.Length; i++)
            {
                // A row of bare commas counts as blank too, so it also ends the table.
                if (IsBlank(lines[i]))
                {
                    break; // blank line terminates the readings table
                }

                var cells = SplitCsv(lines[i]);
                // A row too short to reach the date or time cell is skipped but does not end the
                // table.
                if (timeCol >= cells.Length || dateCol >= cells.Length)
                {
                    continue;
                }

                var time = cells[timeCol].Trim();
                var date = cells[dateCol].Trim();
                if (time.Length == 0 && date.Length == 0)
                {
                    break; // readings table ends at first empty row
                }

                var sampleId = sampleIdCol >= 0 && sampleIdCol < cells.Length
                    ? cells[sampleIdCol].Trim()
                    : "";
                // An unparsable date or time gives a null ReportDate, but the row's readings are
                // still emitted.
                var reportDate = ParseDateTime(date, time, reportDateFormat);

                foreach (var analyte in analyteColumns)
                {
                    if (analyte.Index >= cells.Length)
                    {
                        continue;
                    }

                    var value = cells[analyte.Index].Trim();
                    if (value.Length == 0)
                    {
                        continue; // not an analyte reading for this row
                    }

                    // Text that isn't a plain number keeps its raw form in Result, and ResultValue
                    // is left null.
                    decimal? numeric = decimal.TryParse(value, NumberStyles.Number,
                        CultureInfo.InvariantCulture, out var parsed) ? parsed : (decimal?)null;

                    results.Add(new InterfaceResult
                    {
                        Queue = rule.Queue,
                        SamplePoint = sampleSite,
                        SampleId = sampleId,
                        TestCode = analyte.Code,
                        Result = value,
                        ResultValue = numeric,
                        ReportDate = reportDate,
                        SourceFile = fileName,
                        SourceFilePath = filePath,
                        Mac = mac,
                        Port = port
                    });
                }
            }

            return results;
        }

        /// <summary>
        /// Example: with label "Job/Batch:" and description label "Description", the line
        /// "Job/Batch: SITE A, Description: x" yields " SITE A, ", then "SITE A" after trimming
        /// spaces and commas. A missing label gives "".
        /// </summary>
        private static string ExtractSite(string[] lines, RuleSettings settings)
        {
            var jobBatchLine = lines.FirstOrDefault(l => IndexOf(l, settings.JobBatchLabel) >= 0);
            if (jobBatchLine == null)
            {
                return "";
            }

            var valueStart = IndexOf(jobBatchLine, settings.JobBatchLabel) + settings.JobBatchLabel.Length;
            var remainder = jobBatchLine.Substring(valueStart);

            var stopIndex = IndexOf(remainder, settings.DescriptionLabel);
            if (stopIndex >= 0)
            {
                remainder = remainder.Substring(0, stopIndex);
            }

            return remainder.Trim().Trim(',').Trim();
        }

        /// <summary>
        /// Example: with labels "Serial:" and "Port", the line "Serial: 00:11:22 on Port COM3"
        /// gives mac "00:11:22 on", cut to "00:11:22", and port "COM3". Without a port label, the
        /// whole remainder is the MAC and port stays "".
        /// </summary>
        private static void ExtractMacAndPort(
            string[] lines, RuleSettings settings, out string mac, out string port)
        {
            mac = "";
            port = "";

            var serialLine = lines.FirstOrDefault(l => IndexOf(l, settings.SerialLabel) >= 0);
            if (serialLine == null)
            {
                return;
            }

            var startIndex = IndexOf(serialLine, settings.SerialLabel) + settings.SerialLabel.Length;
            var remainder = serialLine.Substring(startIndex);

            var portIndex = IndexOf(remainder, settings.PortLabel);
            if (portIndex >= 0)
            {
                mac = remainder.Substring(0, portIndex).Trim();
                port = remainder.Substring(portIndex + settings.PortLabel.Length).Trim();
            }
            else
            {
                mac = remainder.Trim();
            }

            // Trim a trailing " on" if present.
            if (mac.EndsWith(" on", System.StringComparison.OrdinalIgnoreCase))
            {
                mac = mac.Substring(0, mac.Length - 3).TrimEnd();
            }
        }

        private static System.DateTime? ParseDateTime(string date, string time, string format)
        {
            // The text is parsed strictly against the combined format with invariant culture; any
            // mismatch returns null instead of throwing.
            return System.DateTime.TryParseExact(
                (date + " " + time).Trim(),
                format,
                CultureInfo.InvariantCulture,
                DateTimeStyles.None,
                out var parsed) ? parsed : (System.DateTime?)null;
        }

        private static string NormalizeCode(string header, string unitMarker)
        {
            // Spaces are removed before searching for the marker, and text from the marker onward
            // is dropped, along with any '-' or '/' left at either end.
            var normalized = (header ?? "").Replace(" ", "");
            var markerIndex = normalized.IndexOf(unitMarker, System.StringComparison.OrdinalIgnoreCase);
            if (markerIndex >= 0)
            {
                normalized = normalized.Substring(0, markerIndex);
            }

            return normalized.Trim().Trim('-', '/').Trim();
        }

        /// <summary>
        /// The match is exact after trimming the cell and ignores case; the first matching column
        /// wins, and -1 means not found.
        /// </summary>
        private static int FindColumn(string[] header, string name)
        {
            for (var i = 0; i < header.Length; i++)
            {
                if (string.Equals(header[i].Trim(), name, System.StringComparison.OrdinalIgnoreCase))
                {
                    return i;
                }
            }

            return -1;
        }

        private static string[] SplitCsv(string line)
        {
            // BWB exports are plain CSV with no quoted/embedded commas.
            return (line ?? "").Split(',');
        }

        private static bool IsBlank(string line)
        {
            if (string.IsNullOrWhiteSpace(line))
            {
                return true;
            }

            // Example: ", , ," becomes "  ", which trims to empty and so counts as blank.
            return line.Replace(",", "").Trim().Length == 0;
        }

        private static int IndexOf(string haystack, string needle)
        {
            // A null line gives -1, so null entries never match a label; matching ignores case.
            return haystack?.IndexOf(needle, System.StringComparison.OrdinalIgnoreCase) ?? -1;
        }

        /// <summary>
        /// Pairs a header position with the test code derived from its name, so each row can look
        /// up its analyte cells by index.
        /// </summary>
        private sealed class AnalyteColumn
        {
            public int Index;
            public string Code;
        }
    }
}
