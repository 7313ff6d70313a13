/*
 * Generates Excel workbooks of lab results for a date range. GenerateAsync resolves the range,
 * loads the current company's fact rows, builds a description-to-value map from the report's site
 * dropdown, and splits the rows into one group per site with BuildSiteRows. Those groups go either
 * to GenerateFromTemplate, which clones the template's first worksheet per site and fills it, or
 * to GeneratePlain, which writes a fixed-column sheet per site. Both paths share
 * SanitizeSheetName's used-name list, add a placeholder sheet when none would remain, and then
 * save through ResolveOutput and Save.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Data.SqlClient;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Brimemex.Core.Classes;
using Brimemex.Core.Entities;
using OfficeOpenXml;

namespace Brimemex.Transactions.Classes
{
    /// <summary>
    /// Builds report .xlsx files from rpt.LabResultFact.
    ///
    /// Template mode (report.TemplatePath set): the materialised workbook is the report layout.
    /// Anything above TemplateDataStartRow — title, filter labels, totals, merged headers — is
    /// kept as-is. Each site sheet is filled by matching the result headers in
    /// TemplateTokenRow against TestCode (case/space-insensitive), and the ID columns
    /// (Lab Number, Sample Points, Site Name, Test Date, ...) against the fact fields.
    /// Columns with no matching fact code are left blank and logged.
    ///
    /// Plain mode (no template): one sheet per site, the full fact column set.
    /// </summary>
    public static class ReportBuilderExcel
    {
        /// <summary>
        /// Yields a half-open range: rows count when TestedAt &gt;= from and TestedAt &lt; to.
        /// Weeks start on Monday and months on the 1st, both taken from today's local date.
        /// </summary>
        public static void GetRange(ReportDateRange range, out DateTime from, out DateTime to)
        {
            DateTime today = DateTime.Now.Date;
            // Days back to Monday: Sunday (0) gives (0+6)%7 = 6, Wednesday (3) gives 9%7 = 2, and
            // Monday (1) gives 0.
            int mondayOffset = ((int)today.DayOfWeek + 6) % 7;
            DateTime isoWeekStart = today.AddDays(-mondayOffset);
            DateTime isoMonthStart = new DateTime(today.Year, today.Month, 1);

            switch (range)
            {
                // to is the following Monday at midnight, so the whole Sunday is included.
                case ReportDateRange.CurrentWeek:  from = isoWeekStart; to = isoWeekStart.AddDays(7); break;
                case ReportDateRange.PreviousWeek: from = isoWeekStart.AddDays(-7); to = isoWeekStart; break;
                case ReportDateRange.CurrentMonth: from = isoMonthStart; to = isoMonthStart.AddMonths(1); break;
                case ReportDateRange.PreviousMonth: from = isoMonthStart.AddMonths(-1); to = isoMonthStart; break;
                // Custom has no implied dates, so callers must use the GenerateAsync overload that
                // takes from and to.
                case ReportDateRange.Custom:
                    throw new ArgumentException("Custom ranges must be generated with explicit from/to dates.", "range");
                // Any enum value not listed above falls back to the calendar year containing
                // today.
                default: from = new DateTime(today.Year, 1, 1); to = from.AddYears(1); break;
            }
        }

        /// <summary>
        /// Convenience overload: turns a named range into dates and delegates, so
        /// ReportDateRange.Custom throws here.
        /// </summary>
        public static Task<string> GenerateAsync(ReportDefinition report, ReportDateRange range, Action<string> log = null)
        {
            DateTime from, to;
            GetRange(range, out from, out to);
            return GenerateAsync(report, from, to, log);
        }

        /// <param name="outputPath">
        /// Where to write the workbook; when null/empty the normal
        /// build folder + timestamped name is used.
        /// </param>
        public static async Task<string> GenerateAsync(ReportDefinition report, DateTime from, DateTime to, Action<string> log = null, string outputPath = null)
        {
            if (report == null) throw new ArgumentNullException("report");
            // A no-op logger lets every later step call log without null checks.
            if (log == null) log = delegate(string msg) { };

            ReportBuilderStore.EnsureFolder();
            log("Report: " + report.Name);
            // Because to is exclusive, the last day shown is to minus one; a CurrentMonth range
            // logs the 1st through the last day of the month.
            log("Range:  " + from.ToString("yyyy-MM-dd") + " to " + to.AddDays(-1).ToString("yyyy-MM-dd") +
                " (TestedAt >= " + from.ToString("yyyy-MM-dd") + " and < " + to.ToString("yyyy-MM-dd") + ")");

            DataTable data = await GetFactDataAsync(from, to);
            log("Fact rows in range: " + data.Rows.Count);

            // An entryId of zero or less yields an empty map, so site matching then uses the
            // configured site text only.
            Dictionary<string, string> siteValueByDescription = await BuildSiteValueMapAsync(report.SiteDropdownEntryId);
            List<SiteRows> siteRows = BuildSiteRows(report, data, siteValueByDescription);


            // Runs before the file-exists check below, which is what picks template mode over
            // plain mode.
            ReportBuilderStore.EnsureTemplateMaterialized(report);

            // A TemplatePath that is set but points at a missing file also falls through to the
            // plain export.
            if (!string.IsNullOrEmpty(report.TemplatePath) && File.Exists(report.TemplatePath))
            {
                // Both rows are 1-based worksheet rows, so zero or a negative value is rejected
                // before the template is opened.
                if (report.TemplateTokenRow <= 0 || report.TemplateDataStartRow <= 0)
                    throw new InvalidOperationException(
                        "Set the template's Token Row and Data Start Row via Template ▸ Settings… before generating.");
                // The workbook is built synchronously here; the async method only wraps the
                // returned path.
                return GenerateFromTemplate(report, siteRows, log, outputPath);
            }

            log("No template set — using a flat export (one sheet per site).");
            return GeneratePlain(report, siteRows, outputPath);
        }

        // ------------------------------------------------------------------
        // Plain export (no template)
        // ------------------------------------------------------------------

        private static string GeneratePlain(ReportDefinition report, List<SiteRows> siteRows, string outputPath)
        {
            // Plain mode starts from an empty package rather than any file.
            using (ExcelPackage package = new ExcelPackage())
            {
                // Shared across sites so that two tabs whose labels clash after sanitizing get
                // numbered suffixes.
                List<string> usedSheetNames = new List<string>();
                foreach (SiteRows sr in siteRows)
                    WriteSheet(package, sr.TabLabel, report.Name, sr.Rows, usedSheetNames);

                // EPPlus refuses to save a workbook with no worksheets, so a placeholder sheet is
                // added.
                if (package.Workbook.Worksheets.Count == 0)
                    package.Workbook.Worksheets.Add("No Sites Configured");

                string path = ResolveOutput(report, outputPath);
                Save(package, path);
                return path;
            }
        }

        // ------------------------------------------------------------------
        // Template export
        // ------------------------------------------------------------------

        private static string GenerateFromTemplate(ReportDefinition report, List<SiteRows> siteRows, Action<string> log, string outputPath)
        {
            // The template file is opened as the package, and the output is written with SaveAs,
            // so the template is not overwritten unless outputPath names the template itself.
            using (ExcelPackage package = new ExcelPackage(new FileInfo(report.TemplatePath)))
            {
                if (package.Workbook.Worksheets.Count == 0)
                    throw new InvalidOperationException("The template workbook has no worksheets.");

                // Template-clone sheet is the first worksheet; each site gets one clone of it.
                ExcelWorksheet source = package.Workbook.Worksheets.First();
                // The name is kept because the source sheet is deleted once all clones exist.
                string sourceTabName = source.Name;

                Dictionary<string, int> resultCols;
                Dictionary<string, int> idCols;
                Dictionary<string, string> resultRaw;
                // The token row is parsed once from the source; every clone shares its layout and
                // so the same column maps.
                ParseTokenRow(source, report.TemplateTokenRow, out resultCols, out idCols, out resultRaw);

                log("Template: " + Path.GetFileName(report.TemplatePath) +
                    " (token row " + report.TemplateTokenRow + ", data start row " + report.TemplateDataStartRow + ")");
                log("Template result columns: " + resultCols.Count +
                    (resultCols.Count > 0 ? " [" + string.Join(", ", resultRaw.Values) + "]" : ""));

                log("");
                // Seeded with the source tab's name so that no clone can take that name while the
                // source still exists.
                List<string> usedSheetNames = new List<string> { sourceTabName };
                foreach (SiteRows sr in siteRows)
                {
                    // Adding with a source worksheet copies everything, including the rows above
                    // the data start row, which is how the titles and headers reach each site tab.
                    ExcelWorksheet sheet = package.Workbook.Worksheets.Add(SanitizeSheetName(sr.TabLabel, usedSheetNames), source);
                    FillTemplateSheet(sheet, report.TemplateDataStartRow, resultCols, resultRaw, idCols, sr.Rows, sr.TabLabel, log);
                }

                // The source is removed only once at least one clone exists; otherwise it stays as
                // the single sheet.
                if (siteRows.Count > 0)
                    package.Workbook.Worksheets.Delete(sourceTabName);
                if (package.Workbook.Worksheets.Count == 0)
                    package.Workbook.Worksheets.Add("No Sites Configured");

                string path = ResolveOutput(report, outputPath);
                Save(package, path);
                return path;
            }
        }

        /// <summary>
        /// An explicit path is used as given and only its folder is created; the numbered-suffix
        /// handling applies only to the default path.
        /// </summary>
        private static string ResolveOutput(ReportDefinition report, string outputPath)
        {
            if (string.IsNullOrEmpty(outputPath))
                return OutputPath(report);

            string folder = Path.GetDirectoryName(outputPath);
            if (!string.IsNullOrEmpty(folder))
                Directory.CreateDirectory(folder);
            return outputPath;
        }

        /// <summary>
        /// Scans the token row from column 1 to the sheet's last used column. A header is first
        /// tried as an ID column and otherwise stored as a result column keyed by its normalized
        /// text. For duplicates, the first column wins in both maps, and resultRaw keeps the header
        /// as typed for log messages.
        /// </summary>
        private static void ParseTokenRow(ExcelWorksheet sheet, int tokenRow, out Dictionary<string, int> resultCols, out Dictionary<string, int> idCols, out Dictionary<string, string> resultRaw)
        {
            resultCols = new Dictionary<string, int>();
            idCols = new Dictionary<string, int>();
            resultRaw = new Dictionary<string, string>();

            // An empty sheet has a null Dimension, so lastCol is 0 and no columns are read.
            int lastCol = sheet.Dimension != null ? sheet.Dimension.End.Column : 0;
            for (int c = 1; c <= lastCol; c++)
            {
                string raw = (sheet.Cells[tokenRow, c].Text ?? "").Trim();
                if (raw.Length == 0) continue;

                string idRole = IdRole(raw);
                if (idRole != null)
                {
                    if (!idCols.ContainsKey(idRole)) idCols[idRole] = c;
                    continue;
                }

                string normalized = ReportBuilderStore.Normalize(raw);
                if (normalized.Length == 0 || resultCols.ContainsKey(normalized)) continue;

                resultCols[normalized] = c;
                resultRaw[normalized] = raw;
            }
        }

        /// <summary>
        /// Compares the header in upper case with all spaces removed, so "Lab No" becomes "LABNO"
        /// and maps to LabNumber. Punctuation is kept, so "Lab No." does not match. Each role
        /// except SiteName is also a fact column name, which SetIdCell reads directly.
        /// </summary>
        private static string IdRole(string raw)
        {
            switch (raw.ToUpperInvariant().Replace(" ", ""))
            {
                case "LABNUMBER":
                case "LABNO":
                case "LAB":
                    return "LabNumber";

                case "SAMPLENUMBER":
                case "SAMPLENO":
                case "SAMPLE":
                    return "SampleNumber";

                case "POINT":
                case "SAMPLEPOINT":
                    return "SamplePoint";

                case "SITENAME":
                    return "SiteName";

                // "Site" writes the fact's Site value, whereas "Site Name" writes the tab label.
                case "SITE":
                    return "Site";

                case "TESTDATE":
                case "TESTEDAT":
                case "TESTED":
                case "DATE":
                    return "TestedAt";

                case "REPORTED":
                case "REPORTEDAT":
                    return "ReportedAt";

                default:
                    return null;
            }
        }

        /// <summary>
        /// Writes one worksheet row per distinct LabNumber, starting at dataStartRow. ID columns
        /// are filled from the group's first fact row, and each result is placed in the column
        /// whose normalized header equals the normalized TestCode. Afterwards it logs the row
        /// counts and every template column that no row on this tab filled.
        /// </summary>
        private static void FillTemplateSheet(ExcelWorksheet sheet, int dataStartRow, Dictionary<string, int> resultCols, Dictionary<string, string> resultRaw, Dictionary<string, int> idCols, List<DataRow> rows, string tabLabel, Action<string> log)
        {
            // One sample row per LabNumber; its results spread across the result columns.
            List<string> labOrder = new List<string>();
            // Groups keep first-seen order, which follows the query's ORDER BY, so samples appear
            // sorted by sample point and test date.
            Dictionary<string, List<DataRow>> byLab = new Dictionary<string, List<DataRow>>();
            foreach (DataRow fr in rows)
            {
                // Rows with a null LabNumber become "" and all fall into a single group.
                string lab = AsString(fr["LabNumber"]);
                List<DataRow> group;
                if (!byLab.TryGetValue(lab, out group))
                {
                    group = new List<DataRow>();
                    byLab[lab] = group;
                    labOrder.Add(lab);
                }
                group.Add(fr);
            }

            HashSet<string> matchedCodes = new HashSet<string>();
            int row = dataStartRow;
            foreach (string lab in labOrder)
            {
                List<DataRow> group = byLab[lab];
                DataRow first = group[0];

                foreach (KeyValuePair<string, int> idCol in idCols)
                {
                    // SiteName has no fact column, so it gets the tab label (the resolved site
                    // value).
                    if (idCol.Key == "SiteName")
                    {
                        sheet.Cells[row, idCol.Value].Value = tabLabel;
                        continue;
                    }
                    SetIdCell(sheet.Cells[row, idCol.Value], idCol.Key, first);
                }

                foreach (DataRow fr in group)
                {
                    // Normalized the same way as the headers in ParseTokenRow, so both sides
                    // compare in the same form.
                    string code = ReportBuilderStore.Normalize(AsString(fr["TestCode"]));
                    int col;
                    if (code.Length == 0 || !resultCols.TryGetValue(code, out col)) continue;

                    object value = PickResultValue(fr);
                    if (value == null) continue;

                    // When a lab group holds the same TestCode twice, for example a retest, the
                    // later row overwrites the earlier value.
                    sheet.Cells[row, col].Value = value;
                    // Tracked per sheet, so the warning below lists columns left empty on this tab
                    // only.
                    matchedCodes.Add(code);
                }
                row++;
            }

            // Per-site summary.
            log("Tab '" + tabLabel + "': " + labOrder.Count + " sample row(s) from " + rows.Count + " result(s).");
            // An empty tab returns before the per-column warnings, which would otherwise flag
            // every column.
            if (labOrder.Count == 0)
            {
                log("   ⚠ no data matched this site / sample points — nothing written.");
                return;
            }

            foreach (string code in resultCols.Keys.Where(delegate(string c) { return !matchedCodes.Contains(c); }).ToList())
                log("   ⚠ column '" + resultRaw[code] + "' — no matching TestCode found in LabResultFact.");
        }

        // Non-empty text that is not a number (and holds no ':' or quote) is written as-is;
        // otherwise ResultNumeric is used when present, falling back to the text.
        private static object PickResultValue(DataRow fr)
        {
            // A DBNull ResultText becomes null, which counts as blank below.
            string txt = fr["ResultText"] != DBNull.Value ? fr["ResultText"].ToString() : null;
            decimal num;
            // For example, "<0.5" fails decimal parsing and is written as text, "12.5" parses and
            // so prefers ResultNumeric, and "1:100" contains ':' and also goes to ResultNumeric.
            if (!(string.IsNullOrWhiteSpace(txt) || txt.IndexOf(':') >= 0 || txt.IndexOf('\'') >= 0)
                && !decimal.TryParse(txt, NumberStyles.Any, CultureInfo.InvariantCulture, out num))
            {
                return txt;
            }
            // The cast gives both branches the same type; with neither value present the result is
            // null and the caller skips the cell.
            return fr["ResultNumeric"] != DBNull.Value ? fr["ResultNumeric"] : (object)txt;
        }

        /// <summary>
        /// Dates get a date format; any other role reads the fact column of the same name as a
        /// string, so role names must match columns returned by the query.
        /// </summary>
        private static void SetIdCell(ExcelRange cell, string role, DataRow row)
        {
            switch (role)
            {
                case "TestedAt":
                    SetDate(cell, row["TestedAt"]);
                    return;
                case "ReportedAt":
                    SetDate(cell, row["ReportedAt"]);
                    return;
                default:
                    cell.Value = AsString(row[role]);
                    return;
            }
        }

        /// <summary>
        /// One output sheet per distinct site in the report (as listed), holding only the
        /// configured sample points of that site.
        /// A report with no sites attached falls back to a single sheet containing every
        /// fact row in the date range.
        /// </summary>
        private static List<SiteRows> BuildSiteRows(ReportDefinition report, DataTable data, Dictionary<string, string> siteValues)
        {
            // Sites are deduplicated by normalized name, keeping the first entry's position and
            // SiteValue; each distinct site then gets one output in that order.
            List<SiteRows> outputs = new List<SiteRows>();
            List<ReportSamplePoint> siteRows = new List<ReportSamplePoint>();
            HashSet<string> seen = new HashSet<string>();
            foreach (ReportSamplePoint sr in report.Sites)
            {
                if (string.IsNullOrWhiteSpace(sr.Site)) continue;
                string key = ReportBuilderStore.Normalize(sr.Site);
                if (seen.Add(key)) siteRows.Add(sr);
            }

            if (siteRows.Count == 0)
            {
                // The fallback tab uses the report name, or "Results" when the name is blank.
                string tab = string.IsNullOrWhiteSpace(report.Name) ? "Results" : report.Name;
                outputs.Add(new SiteRows { TabLabel = tab, Rows = data.AsEnumerable().ToList() });
                return outputs;
            }

            foreach (ReportSamplePoint sr in siteRows)
            {
                string siteNorm = ReportBuilderStore.Normalize(sr.Site);

                // The fact's Site column can hold either the dropdown value or its description,
                // depending on how test results were imported — match either.
                string siteValue = sr.SiteValue;
                // The site value is resolved in order: an explicit SiteValue, then the dropdown
                // value whose description matches the site, and finally the site text itself.
                if (string.IsNullOrWhiteSpace(siteValue))
                {
                    string mapped;
                    if (siteValues.TryGetValue(siteNorm, out mapped) && !string.IsNullOrWhiteSpace(mapped))
                        siteValue = mapped;
                    else
                        siteValue = sr.Site;
                }
                string siteValueNorm = ReportBuilderStore.Normalize(siteValue);

                // Points are collected from every report entry for this site, not only from the
                // entry kept after deduplication.
                List<string> configuredPoints = report.Sites
                    .Where(delegate(ReportSamplePoint s) { return ReportBuilderStore.Normalize(s.Site) == siteNorm; })
                    .Select(delegate(ReportSamplePoint s) { return s.SamplePoint; }).ToList();
                // Any entry for this site with a blank sample point selects the whole site,
                // whatever the other entries list.
                bool wholeSite = configuredPoints.Any(string.IsNullOrWhiteSpace);
                List<string> pointList = configuredPoints
                    .Where(delegate(string p) { return !string.IsNullOrWhiteSpace(p); })
                    .Select(ReportBuilderStore.Normalize)
                    .ToList();

                List<DataRow> siteData = data.AsEnumerable()
                    .Where(delegate(DataRow row)
                    {
                        string factSite = ReportBuilderStore.Normalize(AsString(row["Site"]));
                        // A fact row belongs to the site when its normalized Site equals either
                        // the configured name or the resolved value.
                        if (factSite != siteNorm && factSite != siteValueNorm) return false;
                        if (wholeSite) return true;

                        // Loose match: the fact point is compared against the configured point
                        // as-is, with a suffix check for longer human-entered descriptions.
                        string factPoint = ReportBuilderStore.Normalize(AsString(row["SamplePoint"]));
                        // When specific points are configured, a row with no sample point is left
                        // out.
                        if (factPoint.Length == 0) return false;
                        return pointList.Any(delegate(string p)
                        {
                            // Matches in both directions on normalized text: equal, configured
                            // point ending with the fact point, or fact point ending with the
                            // configured point. A row matching several points is still included
                            // once.
                            return p == factPoint || p.EndsWith(factPoint) || factPoint.EndsWith(p);
                        });
                    })
                    .ToList();

                // The tab is labelled with the resolved value, not the configured description; the
                // label is sanitized only when the sheet is added.
                outputs.Add(new SiteRows { TabLabel = siteValue, Rows = siteData });
            }

            return outputs;
        }

        private static string OutputPath(ReportDefinition report)
        {
            // The timestamp runs to the minute, so two runs in the same minute produce the same
            // name and rely on MakeUniquePath to tell them apart.
            string fileName = SanitizeFileName(report.Name) + "_" + DateTime.Now.ToString("yyyyMMddHHmm", CultureInfo.InvariantCulture) + ".xlsx";
            string path = Path.Combine("C:\\Brimemex\\Reports\\Builder", fileName);
            return MakeUniquePath(path);
        }

        private static void Save(ExcelPackage package, string path)
        {
            // Any save failure is rethrown with the target path and the whole message chain, and
            // the original is kept as the inner exception.
            try { package.SaveAs(new FileInfo(path)); }
            catch (Exception ex) { throw new InvalidOperationException("Could not save the workbook to:\r\n" + path + "\r\n\r\nIf the file is open in Excel, close it and try again.\r\n\r\nDetails: " + Flatten(ex), ex); }
        }

        /// <summary>
        /// Returns the path unchanged when it is free; otherwise it tries "Name (2).xlsx", "Name
        /// (3).xlsx" and so on until a name is unused.
        /// </summary>
        private static string MakeUniquePath(string path)
        {
            if (!File.Exists(path)) return path;
            string folder = Path.GetDirectoryName(path);
            string baseName = Path.GetFileNameWithoutExtension(path);
            string ext = Path.GetExtension(path);
            int n = 2;
            string candidate;
            do
            {
                candidate = Path.Combine(folder, baseName + " (" + n + ")" + ext);
                n++;
            }
            while (File.Exists(candidate));
            return candidate;
        }

        /// <summary>
        /// Joins the messages from the outermost to the innermost exception, separated by a new
        /// line and an arrow.
        /// </summary>
        internal static string Flatten(Exception ex)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            for (Exception e = ex; e != null; e = e.InnerException)
            {
                if (sb.Length > 0) sb.Append("\r\n→ ");
                sb.Append(e.Message);
            }
            return sb.ToString();
        }

        /// <summary>
        /// The 14 header texts, in the same order as the columns WriteSheet fills from 1 to 14.
        /// </summary>
        private static readonly string[] Headers = new string[]
        {
            "Site", "Sample Point", "Tested At", "Lab Number", "Sample", "Test Code", "Description", "Group", "Result", "Numeric", "Below LOD", "Above LOQ", "Retest", "Reported At"
        };

        /// <summary>Plain-mode sheet: identifying header block + fact columns.</summary>
        private static void WriteSheet(ExcelPackage package, string tabLabel, string reportName, List<DataRow> rows, List<string> usedSheetNames)
        {
            // Row 1 holds the title, row 2 stays blank, row 3 holds the headers, and data starts
            // at row 4.
            ExcelWorksheet sheet = package.Workbook.Worksheets.Add(SanitizeSheetName(tabLabel, usedSheetNames));

            sheet.Cells[1, 1].Value = reportName;
            sheet.Cells[1, 1].Style.Font.Bold = true;
            sheet.Cells[1, 1].Style.Font.Size = 14;

            for (int c = 0; c < Headers.Length; c++)
            {
                ExcelRange cell = sheet.Cells[3, c + 1];
                cell.Value = Headers[c];
                cell.Style.Font.Bold = true;
                cell.Style.Fill.PatternType = OfficeOpenXml.Style.ExcelFillStyle.Solid;
                cell.Style.Fill.BackgroundColor.SetColor(Color.Gainsboro);
            }

            int r = 4;
            foreach (DataRow fr in rows)
            {
                sheet.Cells[r, 1].Value = AsString(fr["Site"]);
                sheet.Cells[r, 2].Value = AsString(fr["SamplePoint"]);
                SetDate(sheet.Cells[r, 3], fr["TestedAt"]);
                sheet.Cells[r, 4].Value = AsString(fr["LabNumber"]);
                sheet.Cells[r, 5].Value = AsString(fr["SampleNumber"]);
                sheet.Cells[r, 6].Value = AsString(fr["TestCode"]);
                sheet.Cells[r, 7].Value = AsString(fr["TestDescription"]);
                sheet.Cells[r, 8].Value = AsString(fr["Group"]);
                sheet.Cells[r, 9].Value = AsString(fr["ResultText"]);
                // A null numeric value leaves the cell empty rather than writing an empty string.
                if (fr["ResultNumeric"] != DBNull.Value) sheet.Cells[r, 10].Value = fr["ResultNumeric"];
                // The flag columns pass the stored value through, with only DBNull turned into an
                // empty cell.
                sheet.Cells[r, 11].Value = AsBool(fr["IsBelowLod"]);
                sheet.Cells[r, 12].Value = AsBool(fr["IsAboveLoq"]);
                sheet.Cells[r, 13].Value = AsBool(fr["IsRetest"]);
                SetDate(sheet.Cells[r, 14], fr["ReportedAt"]);
                r++;
            }

            // Guarded because an empty sheet has no Dimension; the auto-fit spans every used cell.
            if (sheet.Dimension != null)
                sheet.Cells[sheet.Dimension.Address].AutoFitColumns();
        }

        /// <summary>
        /// Maps a dropdown value (as stored in the fact's Site column) to its description
        /// via the dropdown itself and all of its descendants.
        /// </summary>
        private static async Task<Dictionary<string, string>> BuildSiteValueMapAsync(long entryId)
        {
            // Keys are normalized descriptions and values are raw dropdown values; when
            // descriptions collide after normalizing, the first entry wins.
            Dictionary<string, string> map = new Dictionary<string, string>();
            // A zero or negative entry id, or a root that is missing or has an empty key, returns
            // an empty map instead of failing.
            if (entryId <= 0) return map;

            string rootKey;
            // The context only looks up the root's key and is disposed before the descendants are
            // loaded.
            using (DatabaseContext db = new DatabaseContext())
            {
                Brimemex.Core.Entities.Dropdown root = await db.Dropdowns.FindAsync(entryId);
                rootKey = root == null ? null : root.Key;
            }
            if (string.IsNullOrEmpty(rootKey)) return map;

            IEnumerable<Brimemex.Core.Entities.Dropdown> entries = await Brimemex.Core.Classes.Dropdown.Descendants(Session.Company.CompanyID, rootKey);
            foreach (Brimemex.Core.Entities.Dropdown e in entries)
            {
                string description = ReportBuilderStore.Normalize(e.Description);
                if (description.Length == 0) continue;
                if (!map.ContainsKey(description)) map[description] = e.Value;
            }

            return map;
        }

        private static async Task<DataTable> GetFactDataAsync(DateTime from, DateTime to)
        {
            // The connection string comes from the Entity Framework context, so the raw query hits
            // the same database.
            string connectionString = new DatabaseContext().Database.Connection.ConnectionString;
            using (SqlConnection con = Db.NewConnection(connectionString))
            using (SqlCommand cmd = new SqlCommand())
            {
                // The half-open TestedAt filter matches GetRange. The ORDER BY sets the row order
                // in plain sheets and the order of lab groups in template sheets.
                cmd.CommandText =
                    "SELECT Site, SamplePoint, TestedAt, LabNumber, SampleNumber, " +
                    "TestCode, TestDescription, [Group], ResultText, ResultNumeric, " +
                    "IsBelowLod, IsAboveLoq, IsRetest, ReportedAt " +
                    "FROM rpt.LabResultFact " +
                    "WHERE CompanyID = @CompanyID AND TestedAt >= @From AND TestedAt < @To " +
                    "ORDER BY Site, SamplePoint, TestedAt, [Group], TestCode";
                cmd.Parameters.AddWithValue("@CompanyID", Session.Company.CompanyID);
                cmd.Parameters.AddWithValue("@From", from);
                cmd.Parameters.AddWithValue("@To", to);
                cmd.Connection = con;
                cmd.CommandType = CommandType.Text;
                // Timeout in seconds for the query.
                cmd.CommandTimeout = 120;
                await con.OpenAsync();

                SqlDataAdapter adapter = new SqlDataAdapter(cmd);
                DataTable table = new DataTable();
                // Fill runs on a worker thread so the caller is not blocked; it reuses the
                // connection opened above.
                await Task.Run(delegate() { return adapter.Fill(table); });
                return table;
            }
        }

        private static void SetDate(ExcelRange cell, object value)
        {
            // A missing date leaves the cell untouched, with neither a value nor a format.
            if (value == null || value == DBNull.Value) return;
            cell.Value = value;
            cell.Style.Numberformat.Format = "yyyy-mm-dd hh:mm";
        }

        private static string AsString(object value)
        {
            // Database nulls become "" so that string comparisons and cells never see DBNull.
            return value == null || value == DBNull.Value ? "" : value.ToString();
        }

        private static object AsBool(object value)
        {
            // Turns DBNull into null so that EPPlus leaves the cell empty; any other value passes
            // through unchanged.
            return value == null || value == DBNull.Value ? (object)null : value;
        }

        /// <summary>Worksheet names must be unique, non-empty and at most 31 characters.</summary>
        private static string SanitizeSheetName(string name, List<string> used)
        {
            // Characters Excel forbids in tab names are replaced with spaces, so "Site A/B"
            // becomes "Site A B"; a name that ends up blank becomes "Site".
            if (string.IsNullOrWhiteSpace(name)) name = "Site";
            foreach (char ch in new char[] { ':', '\\', '/', '?', '*', '[', ']' }) name = name.Replace(ch, ' ');
            name = name.Trim();
            if (name.Length == 0) name = "Site";
            if (name.Length > 31) name = name.Substring(0, 31);

            string candidate = name;
            int n = 2;
            // Compared case-insensitively, as Excel does for tab names.
            while (used.Any(delegate(string u) { return string.Equals(u, candidate, StringComparison.OrdinalIgnoreCase); }))
            {
                string suffix = " (" + (n++) + ")";
                // The base is cut so that name plus suffix stays within 31 characters: a
                // 31-character name with " (2)" keeps its first 27 characters.
                candidate = (name.Length + suffix.Length > 31 ? name.Substring(0, 31 - suffix.Length) : name) + suffix;
            }
            used.Add(candidate);
            return candidate;
        }

        private static string SanitizeFileName(string name)
        {
            if (string.IsNullOrWhiteSpace(name)) name = "Report";
            // Each character that is invalid in a file name becomes '_', and a blank report name
            // becomes "Report".
            foreach (char ch in Path.GetInvalidFileNameChars()) name = name.Replace(ch, '_');
            return name.Trim();
        }

        /// <summary>One output sheet: a site label plus the fact rows matching it.</summary>
        private sealed class SiteRows
        {
            /// <summary>
            /// May hold characters that are not allowed in tab names; sheet creation sanitizes it.
            /// </summary>
            public string TabLabel;

            public List<DataRow> Rows;
        }
    }
}
