/*
 * Reads worksheets straight out of the workbook's zip package with System.IO.Compression and LINQ
 * to XML. A sheet name is resolved to its XML part through xl/workbook.xml and its relationships
 * file. Shared strings are loaded once per read, and each cell is turned into text. ReadSheet lays
 * the cells out in a dense grid indexed by the sheet's own row and column numbers, so empty cells
 * and rows come back as empty strings. Each reading method opens the file share-tolerantly and
 * closes it before returning, and nothing is cached between calls.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Linq;

namespace Brimemex.MachineInterface.Parsing
{
    /// <summary>
    /// Dependency-free reader for .xlsx/.xlsm workbooks. An xlsx is a zip archive of XML parts:
    /// xl/workbook.xml lists the sheets and xl/worksheets/sheetN.xml holds the cell grid. This
    /// keeps the service free of Excel/ACE drivers.
    /// Only the text, number, boolean and error cell values are honoured.
    /// </summary>
    public static class XlsxReader
    {
        // Worksheet dimensions defined by the SpreadsheetML format.
        private const int MaxRows = 1048576;
        private const int MaxColumns = 16384;
        /// <summary>Names of the worksheets in workbook order, or an empty list.</summary>
        public static List<string> SheetNames(string filePath)
        {
            using (var stream = OpenShared(filePath))
            using (var zip = new ZipArchive(stream))
            {
                var workbook = LoadXml(zip, "xl/workbook.xml");
                if (workbook == null) return new List<string>();

                // Names come from every sheet element in document order; a sheet without a name
                // attribute gives an empty string.
                return workbook.Descendants()
                    .Where(e => e.Name.LocalName == "sheet")
                    .Select(e => (string)e.Attribute("name") ?? "")
                    .ToList();
            }
        }

        /// <summary>
        /// Reads every cell of the named worksheet into a row-major grid. The grid is padded so every
        /// row has the same width as the widest row; rows missing entirely are returned empty so the
        /// caller can still locate its leading header row by row index.
        /// </summary>
        public static List<string[]> ReadSheet(string filePath, string sheetName)
        {
            using (var stream = OpenShared(filePath))
            using (var zip = new ZipArchive(stream))
            {
                // An unknown sheet name, a missing workbook part or a missing relationship gives
                // an empty grid rather than an error.
                string sheetPart = FindSheetPart(zip, sheetName);
                if (sheetPart == null) return new List<string[]>();

                var shared = LoadSharedStrings(zip);
                var sheet = LoadXml(zip, sheetPart);
                if (sheet == null) return new List<string[]>();

                var rows = new List<KeyValuePair<int, Dictionary<int, string>>>();
                int width = 0;
                int nextRowNumber = 1;
                foreach (var rowNode in sheet.Descendants().Where(e => e.Name.LocalName == "row"))
                {
                    // A row without an r attribute is numbered right after the previous row;
                    // numbers outside the sheet range are skipped and do not advance the count.
                    int rowNumber = (int?)rowNode.Attribute("r") ?? nextRowNumber;
                    if (rowNumber < 1 || rowNumber > MaxRows) continue;
                    nextRowNumber = rowNumber + 1;

                    var cells = new Dictionary<int, string>();
                    int nextColumn = 0;
                    foreach (var cell in rowNode.Elements().Where(e => e.Name.LocalName == "c"))
                    {
                        string reference = (string)cell.Attribute("r");
                        // A cell without a reference follows the previous cell, so an unreferenced
                        // cell after B lands in C.
                        int column = reference != null ? ColumnIndex(reference) : nextColumn;
                        if (column < 0 || column >= MaxColumns) continue;
                        nextColumn = column + 1;

                        string text = CellText(cell, shared);
                        // Empty cells do not widen the grid; the width is one past the rightmost
                        // non-empty column on any row.
                        if (text.Length == 0) continue;

                        cells[column] = text;
                        if (column + 1 > width) width = column + 1;
                    }
                    rows.Add(new KeyValuePair<int, Dictionary<int, string>>(rowNumber, cells));
                }

                // The grid is as tall as the highest row number: if only rows 2 and 5 are present,
                // it has five rows, with rows 1, 3 and 4 empty.
                int rowCount = rows.Count == 0 ? 0 : rows.Max(r => r.Key);
                var grid = new List<string[]>(rowCount);
                for (int i = 0; i < rowCount; i++)
                    grid.Add(EmptyRow(width));

                foreach (var entry in rows)
                {
                    // Row numbers are 1-based. A row number listed twice merges into the same grid
                    // row, and later cells overwrite earlier ones.
                    var row = grid[entry.Key - 1];
                    foreach (var cell in entry.Value)
                        row[cell.Key] = cell.Value;
                }
                return grid;
            }
        }

        /// <summary>True when the workbook exposes every one of the given sheet names (";"/"," separated).</summary>
        public static bool HasWorksheets(string filePath, string names)
        {
            // An empty or separator-only list returns false, not true.
            var wanted = (names ?? "").Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(n => n.Trim())
                .Where(n => n.Length > 0)
                .ToList();
            if (wanted.Count == 0) return false;

            // Names are compared case-insensitively, like the sheet lookup in ReadSheet.
            var present = new HashSet<string>(SheetNames(filePath), StringComparer.OrdinalIgnoreCase);
            return wanted.All(present.Contains);
        }

        /// <summary>True when any of the first <paramref name="rowsToScan"/> rows of the sheet contains the text.</summary>
        public static bool SheetContainsText(string filePath, string sheetName, string text, int rowsToScan = 10)
        {
            // The whole sheet is read even though only the leading rows are searched; the match is
            // a case-insensitive substring.
            var grid = ReadSheet(filePath, sheetName);
            for (int r = 0; r < Math.Min(rowsToScan, grid.Count); r++)
                foreach (var cell in grid[r])
                    if (cell.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0)
                        return true;
            return false;
        }

        /// <summary>
        /// Converts an Excel date cell — serial number or explicit formatted text — plus an optional
        /// time cell into a DateTime. Returns null when neither date nor time can be read.
        /// </summary>
        public static DateTime? TryParseDateTime(string dateCell, string timeCell, params string[] textFormats)
        {
            // A numeric date cell is taken as an OLE Automation serial. Only the fractional part
            // of the time cell is added, so a date of 45000 with a time of 0.5 or 1.5 gives
            // 45000.5, noon of that day.
            if (double.TryParse(dateCell, NumberStyles.Float, CultureInfo.InvariantCulture, out double serial))
            {
                if (!string.IsNullOrEmpty(timeCell) &&
                    double.TryParse(timeCell, NumberStyles.Float, CultureInfo.InvariantCulture, out double fraction))
                    serial += fraction - Math.Truncate(fraction);

                // Serials outside the range FromOADate accepts give null instead of throwing.
                try { return DateTime.FromOADate(serial); }
                catch (ArgumentException) { return null; }
            }

            // With a null time cell the text is the date alone. Formats are tried in the order
            // given, then a general invariant parse.
            string text = (dateCell + " " + timeCell).Trim();
            foreach (var format in textFormats)
                if (DateTime.TryParseExact(text, format, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime exact))
                    return exact;

            return DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime any)
                ? any
                : (DateTime?)null;
        }

        private static FileStream OpenShared(string filePath)
        {
            // FileShare.ReadWrite lets the instrument keep the file open while it is being read.
            return new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
        }

        private static XElement LoadXml(ZipArchive zip, string partPath)
        {
            var entry = zip.GetEntry(partPath);
            // A missing part returns null, and every caller turns null into an empty result.
            if (entry == null) return null;
            using (var part = entry.Open())
            {
                return XElement.Load(part);
            }
        }

        private static string FindSheetPart(ZipArchive zip, string sheetName)
        {
            var workbook = LoadXml(zip, "xl/workbook.xml");
            var rels = LoadXml(zip, "xl/_rels/workbook.xml.rels");
            if (workbook == null || rels == null) return null;

            var sheet = workbook.Descendants().FirstOrDefault(e =>
                e.Name.LocalName == "sheet" &&
                string.Equals((string)e.Attribute("name"), sheetName, StringComparison.OrdinalIgnoreCase));
            if (sheet == null) return null;

            // Matched by local name, so the relationship id is found whatever namespace prefix the
            // workbook uses.
            var relId = sheet.Attributes().FirstOrDefault(a => a.Name.LocalName == "id");
            if (relId == null) return null;

            var rel = rels.Elements().FirstOrDefault(e => (string)e.Attribute("Id") == relId.Value);
            if (rel == null) return null;

            string target = (string)rel.Attribute("Target") ?? "";
            // Relative targets are relative to xl/, so worksheets/sheet1.xml becomes
            // xl/worksheets/sheet1.xml; absolute targets lose only their leading slash.
            return target.StartsWith("/") ? target.TrimStart('/') : "xl/" + target;
        }

        private static List<string> LoadSharedStrings(ZipArchive zip)
        {
            var shared = new List<string>();
            var doc = LoadXml(zip, "xl/sharedStrings.xml");
            if (doc == null) return shared;

            // List position matches the si order that shared-string cells index into. All t runs
            // of an item are joined, so rich text comes back as plain text.
            foreach (var item in doc.Elements().Where(e => e.Name.LocalName == "si"))
                shared.Add(string.Concat(
                    item.Descendants().Where(e => e.Name.LocalName == "t").Select(t => t.Value)));
            return shared;
        }

        private static string CellText(XElement cell, List<string> shared)
        {
            string type = (string)cell.Attribute("t") ?? "";

            // Inline strings keep their text in an is element instead of v, so they are handled
            // before the search for v.
            if (type == "inlineStr")
            {
                var inline = cell.Elements().FirstOrDefault(e => e.Name.LocalName == "is");
                return inline == null
                    ? ""
                    : string.Concat(inline.Descendants().Where(e => e.Name.LocalName == "t").Select(t => t.Value));
            }

            var value = cell.Elements().FirstOrDefault(e => e.Name.LocalName == "v");
            if (value == null) return "";
            string raw = value.Value;

            switch (type)
            {
                case "s":
                    // An index that is not a number, or lies outside the shared list, gives empty
                    // text, which ReadSheet treats as an empty cell.
                    return int.TryParse(raw, out int index) && index >= 0 && index < shared.Count ? shared[index] : "";
                case "b":
                    // Booleans are stored as 0 or 1, and any value other than 1 reads as FALSE.
                    return raw == "1" ? "TRUE" : "FALSE";
                case "e":
                    return raw;
                // Numbers, including dates, come back as their stored text, such as a serial that
                // TryParseDateTime can convert.
                default:
                    return raw;
            }
        }

        /// <summary>0-based column index of an A1-style reference (e.g. "B7" → 1).</summary>
        private static int ColumnIndex(string cellReference)
        {
            // Reads the leading letters in base 26 and ignores the row digits: B7 gives 2 and then
            // index 1, AA1 gives 27 and then 26. A reference with no letters gives -1.
            int letters = 0;
            foreach (char c in cellReference)
            {
                if (c >= 'A' && c <= 'Z') letters = letters * 26 + (c - 'A' + 1);
                else if (c >= 'a' && c <= 'z') letters = letters * 26 + (c - 'a' + 1);
                else break;
                // Stops early once the column passes the sheet limit, returning -1 so the cell is
                // skipped.
                if (letters > MaxColumns) return -1;
            }
            return letters - 1;
        }

        private static string[] EmptyRow(int width)
        {
            // Filled with empty strings so callers can Trim and compare cells without null checks.
            var row = new string[width];
            for (int i = 0; i < width; i++) row[i] = "";
            return row;
        }
    }
}
