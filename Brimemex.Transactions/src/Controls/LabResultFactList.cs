/*
 * Shows up to 2000 rows of rpt.LabResultFact for the current company in a read-only grid, filtered
 * by the optional LabNumber and InvoiceID properties and by a free-text search. Every search path
 * goes through Search, which awaits GetDataAsync and binds the returned DataTable to the grid. A
 * right-click context menu offers two write paths. Delete Selected removes rows by
 * LabResultFactID. Import Clipboard parses tab-separated text whose first line names the columns,
 * shows a confirmation listing any skipped lines, and inserts every parsed result in one
 * transaction before reloading the grid.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Brimemex.Core.Classes;
using Brimemex.Core.Entities;

namespace Brimemex.Transactions.Controls
{
    public class LabResultFactList : UserControl
    {
        /// <summary>
        /// Optional filter: when non-empty, GetDataAsync adds an exact LabNumber match to the
        /// query.
        /// </summary>
        public string LabNumber { get; set; } = "";
        /// <summary>
        /// Optional filter: when set, GetDataAsync matches it against the LabReportID column.
        /// </summary>
        public long? InvoiceID { get; set; }

        /// <summary>
        /// Grid indexes of the rows that were selected when a right-button press landed on an
        /// already selected row. It stays null when the pressed row was not selected or the press
        /// was not a right-button press on a row.
        /// </summary>
        private List<int> _rightClickPreserveRows;

        /// <summary>
        /// The Designer has already placed Delete Selected in cmsRow, so the separator and Import
        /// Clipboard are appended after it.
        /// </summary>
        public LabResultFactList()
        {
            InitializeComponent();

            dgvLabResultFact.AutoGenerateColumns = false;

            cmsRow.Items.Add(new ToolStripSeparator());

            var miImport = new ToolStripMenuItem("Import Clipboard");
            miImport.Click += miImportClipboard_Click;
            cmsRow.Items.Add(miImport);

            dgvLabResultFact.MouseClick += dgvLabResultFact_MouseClick;
        }

        /// <summary>
        /// Cell-level right-clicks are handled by CellMouseClick. This handler covers clicks that
        /// hit no row, such as headers or the blank area under the last row, so Import Clipboard
        /// can still be reached when the grid is empty.
        /// </summary>
        private void dgvLabResultFact_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right) return;
            var hit = dgvLabResultFact.HitTest(e.X, e.Y);
            if (hit.RowIndex < 0)
            {
                cmsRow.Show(Cursor.Position);
            }
        }

        private async void LabResultFactList_Load(object sender, EventArgs e)
        {
            await Search("");
        }

        private async void tbSearch_TextChanged(object sender, EventArgs e)
        {
            await Search(tbSearch.Text.Trim());
        }

        private async void btnRefresh_Click(object sender, EventArgs e)
        {
            await Search(tbSearch.Text.Trim());
        }

        /// <summary>
        /// GetDataAsync returns null on failure, and binding null empties the grid. ClearSelection
        /// stops the grid from showing a row as selected after binding.
        /// </summary>
        private async System.Threading.Tasks.Task Search(string searchTerm)
        {
            DataTable datatable = await GetDataAsync(searchTerm);
            dgvLabResultFact.AutoGenerateColumns = false;
            dgvLabResultFact.DataSource = datatable;
            dgvLabResultFact.ClearSelection();
        }

        /// <summary>
        /// Builds a parameterised SELECT, runs it, and returns the filled table, or null after
        /// writing the error message to lblLoading. Each optional filter appends an " AND ..."
        /// clause to the fixed CompanyID condition. For example, InvoiceID 7 with the search "Fe"
        /// adds both the LabReportID clause and the six-column LIKE clause. The label updates run
        /// on the UI thread because each await resumes on the WinForms context.
        /// </summary>
        public async System.Threading.Tasks.Task<DataTable> GetDataAsync(string searchTerm)
        {
            try
            {
                // Only the connection string is taken from the entity context. The query itself
                // runs through plain ADO.NET.
                var db = new Brimemex.Core.Entities.DatabaseContext();
                string connectionString = db.Database.Connection.ConnectionString;

                using (SqlConnection con = Db.NewConnection(connectionString))
                using (SqlCommand cmd = new SqlCommand())
                {
                    string whereinvoice = "";
                    if (InvoiceID != null)
                    {
                        whereinvoice = " AND LabReportID = @LabReportID";
                        cmd.Parameters.AddWithValue("@LabReportID", InvoiceID.Value);
                    }

                    string wherelabno = "";
                    if (FormatNull(LabNumber) != "")
                    {
                        wherelabno = " AND LabNumber = @LabNumber";
                        cmd.Parameters.AddWithValue("@LabNumber", LabNumber);
                    }

                    string wheresearch = "";
                    // An empty term adds no text filter. The query still runs, limited only by
                    // company and the optional properties.
                    if (searchTerm != "")
                    {
                        // The term is concatenated inside SQL between '%' wildcards, so it stays a
                        // parameter value. Any LIKE wildcard characters typed by the user still
                        // act as wildcards.
                        wheresearch = " AND (TestCode LIKE '%' + @SearchTerm + '%' OR TestDescription LIKE '%' + @SearchTerm + '%' OR [Group] LIKE '%' + @SearchTerm + '%' OR ResultText LIKE '%' + @SearchTerm + '%' OR LabNumber LIKE '%' + @SearchTerm + '%' OR SampleNumber LIKE '%' + @SearchTerm + '%')";
                        cmd.Parameters.AddWithValue("@SearchTerm", searchTerm);
                        lblLoading.Text = string.Format("-  Searching '{0}'", searchTerm);
                    }
                    else
                    {
                        lblLoading.Text = "Enter a keyword to search for";
                    }

                    // TOP(2000) caps the result, so the grid, and therefore any later delete list,
                    // never holds more than 2000 rows.
                    string sql = "SELECT TOP(2000) LabResultFactID, LabReportID, TransactionID, LabNumber, SampleNumber, Site, SamplePoint, TestedAt, ReportedAt, ClientID, CompanyID, TestCode, TestDescription, [Group], ResultNumeric, ResultText, IsBelowLod, IsAboveLoq, IsRetest, SourceUpdatedAt, SyncedUtc FROM rpt.LabResultFact WHERE CompanyID = @CompanyID" + whereinvoice + wherelabno + wheresearch + " ORDER BY [Group], TestCode, SampleNumber";
                    cmd.Parameters.AddWithValue("@CompanyID", Session.Company.CompanyID);
                    cmd.Connection = con;
                    cmd.CommandText = sql;
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandTimeout = 120;

                    await con.OpenAsync();

                    SqlDataAdapter adapter = new SqlDataAdapter(cmd);
                    DataTable datatable = new DataTable();
                    // Fill is a blocking call, so it runs on a pool thread to keep the UI
                    // responsive. The await returns to the UI thread before the label is set.
                    await System.Threading.Tasks.Task.Run(() => adapter.Fill(datatable));

                    lblLoading.Text = string.Format("-  Displaying {0} record(s)", datatable.Rows.Count);
                    return datatable;
                }
            }
            catch (Exception ex)
            {
                lblLoading.Text = "Error. " + ex.Message;
                return null;
            }
        }

        /// <summary>
        /// CellMouseDown fires before CellMouseClick. This handler snapshots the current multi-row
        /// selection so the click handler can restore it when the user right-clicks inside that
        /// selection.
        /// </summary>
        private void dgvLabResultFact_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            // Reset on every press, so a stale snapshot from an earlier right-click is never
            // reused.
            _rightClickPreserveRows = null;

            if (e.Button != MouseButtons.Right) return;
            if (e.RowIndex < 0) return;

            if (dgvLabResultFact.Rows[e.RowIndex].Selected == true)
            {
                _rightClickPreserveRows = dgvLabResultFact.SelectedRows.Cast<DataGridViewRow>()
                    .Select(r => r.Index)
                    .ToList();
            }
        }

        /// <summary>
        /// Right-clicking inside the current selection keeps the whole selection, so Delete
        /// Selected acts on all of it. Right-clicking any other row narrows the selection to that
        /// row alone before the menu opens.
        /// </summary>
        private void dgvLabResultFact_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right) return;
            if (e.RowIndex < 0) return;

            if (_rightClickPreserveRows != null)
            {
                dgvLabResultFact.ClearSelection();
                foreach (int idx in _rightClickPreserveRows)
                {
                    dgvLabResultFact.Rows[idx].Selected = true;
                }
            }
            else
            {
                dgvLabResultFact.ClearSelection();
                dgvLabResultFact.Rows[e.RowIndex].Selected = true;
            }

            cmsRow.Show(Cursor.Position);
        }

        /// <summary>
        /// Collects distinct, non-null LabResultFactID values from the selected bound rows. The
        /// user must confirm, and the confirmation dialog defaults to No. The grid reloads only
        /// after a successful delete, and failures are reported in a message box.
        /// </summary>
        private async void miDeleteSelected_Click(object sender, EventArgs e)
        {
            var ids = dgvLabResultFact.SelectedRows.Cast<DataGridViewRow>()
                .Select(r => r.DataBoundItem as DataRowView)
                .Select(row => row?.Row)
                .Where(row => row != null && row["LabResultFactID"] != DBNull.Value)
                .Select(row => Convert.ToInt64(row["LabResultFactID"]))
                .Distinct()
                .ToList();

            if (ids.Count == 0)
            {
                MessageBox.Show("No rows selected. Please highlight one or more rows and try again.",
                    "Delete Selected", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            var confirm = MessageBox.Show(
                $"Remove {ids.Count} selected result record(s) from the results analysis table?\r\n\r\nNote: this only removes them here. Re-running the report calculation will rebuild these rows from the source transactions.",
                "Delete Selected", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);
            if (confirm != DialogResult.Yes) return;

            try
            {
                await DeleteAsync(ids);
                lblLoading.Text = string.Format("-  Deleted {0} record(s)", ids.Count);
                await Search(tbSearch.Text.Trim());
            }
            catch (Exception ex)
            {
                MessageBox.Show("Unable to delete the selected record(s). " + ex.Message,
                    "Delete Selected", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private async System.Threading.Tasks.Task DeleteAsync(List<long> ids)
        {
            var db = new Brimemex.Core.Entities.DatabaseContext();
            string connectionString = db.Database.Connection.ConnectionString;

            using (SqlConnection con = Db.NewConnection(connectionString))
            using (SqlCommand cmd = new SqlCommand())
            {
                var placeholders = new List<string>();
                for (int i = 0; i < ids.Count; i++)
                {
                    string p = "@id" + i;
                    placeholders.Add(p);
                    cmd.Parameters.AddWithValue(p, ids[i]);
                }

                cmd.Parameters.AddWithValue("@CompanyID", Session.Company.CompanyID);
                cmd.CommandText = "DELETE FROM rpt.LabResultFact WHERE CompanyID = @CompanyID AND LabResultFactID IN (" + string.Join(", ", placeholders) + ")";
                cmd.Connection = con;
                cmd.CommandType = CommandType.Text;
                cmd.CommandTimeout = 120;

                await con.OpenAsync();
                await cmd.ExecuteNonQueryAsync();
            }
        }

        /// <summary>
        /// Runs the import in stages: read text, parse, report an empty result, confirm with the
        /// skip list, insert, then reload. Any exception thrown while reading the clipboard is
        /// treated the same as an empty clipboard.
        /// </summary>
        private async void miImportClipboard_Click(object sender, EventArgs e)
        {
            string clip;
            try
            {
                clip = Clipboard.GetText();
            }
            catch
            {
                clip = "";
            }

            if (string.IsNullOrWhiteSpace(clip))
            {
                MessageBox.Show("The clipboard is empty. Copy the report data (including the token header row) and try again.",
                    "Import Clipboard", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            List<ImportRow> rows;
            int sampleCount;
            List<string> skipReasons;
            string error;
            // A false result means the clipboard text is structurally unusable and nothing is
            // imported. Problems with individual lines arrive through skipReasons instead.
            if (!TryParseClipboard(clip, out rows, out sampleCount, out skipReasons, out error))
            {
                MessageBox.Show(error, "Import Clipboard", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // Parsing can succeed with no rows, for example when every line was skipped or had no
            // result cells. The skip list then explains why.
            if (rows.Count == 0)
            {
                string empty = "No result values were found to import.";
                if (skipReasons.Count > 0)
                {
                    empty += string.Format("\r\n\r\n{0} row(s) were skipped:\r\n{1}", skipReasons.Count, FormatSkipReasons(skipReasons));
                }
                MessageBox.Show(empty, "Import Clipboard", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // sampleCount is the number of distinct lab numbers, so several results for one sample
            // count once.
            string confirmMessage = string.Format("Import {0} result(s) across {1} sample(s) into the results table?", rows.Count, sampleCount);
            if (skipReasons.Count > 0)
            {
                confirmMessage += string.Format("\r\n\r\n{0} row(s) will be skipped:\r\n{1}", skipReasons.Count, FormatSkipReasons(skipReasons));
            }

            var confirm = MessageBox.Show(confirmMessage, "Import Clipboard",
                MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (confirm != DialogResult.Yes) return;

            try
            {
                await ImportAsync(rows);
                lblLoading.Text = string.Format("-  Imported {0} record(s)", rows.Count);
                await Search(tbSearch.Text.Trim());
            }
            catch (Exception ex)
            {
                MessageBox.Show("Unable to import the clipboard data. " + ex.Message,
                    "Import Clipboard", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Caps the listing so the dialog stays readable. For example, 30 reasons show 25 lines
        /// followed by "…and 5 more."
        /// </summary>
        private static string FormatSkipReasons(List<string> skipReasons)
        {
            const int max = 25;
            string text = string.Join("\r\n", skipReasons.Take(max));
            if (skipReasons.Count > max)
            {
                text += string.Format("\r\n…and {0} more.", skipReasons.Count - max);
            }
            return text;
        }

        /// <summary>
        /// Turns tab-separated text into one ImportRow per non-empty result cell. The first line is
        /// the header, and each later line is one sample. Returns false with an error only when the
        /// whole text cannot be used. Line-level problems are collected in skipReasons, and parsing
        /// continues.
        /// </summary>
        private bool TryParseClipboard(string text, out List<ImportRow> rows, out int sampleCount, out List<string> skipReasons, out string error)
        {
            rows = new List<ImportRow>();
            sampleCount = 0;
            skipReasons = new List<string>();
            error = null;

            // Line endings are normalised to "\n" and trailing blank lines are dropped. This lets
            // a final newline from a spreadsheet copy pass the two-line minimum.
            var lines = text.Replace("\r\n", "\n").Replace("\r", "\n").Split('\n').ToList();
            while (lines.Count > 0 && lines[lines.Count - 1].Trim().Length == 0)
            {
                lines.RemoveAt(lines.Count - 1);
            }

            if (lines.Count < 2)
            {
                error = "Expected a token header row and at least one data row.";
                return false;
            }

            string[] header = lines[0].Split('\t');
            int siteIdx = -1;
            int pointIdx = -1;
            int dateIdx = -1;
            int labIdx = -1;
            var testCols = new List<KeyValuePair<int, string>>();

            for (int i = 0; i < header.Length; i++)
            {
                string h = header[i].Trim();
                if (h.Length == 0) continue;
                // Header names are matched case-insensitively with spaces removed; for example,
                // "Test Date" becomes "TESTDATE". When two columns map to the same role, the later
                // index wins.
                switch (h.ToUpperInvariant().Replace(" ", ""))
                {
                    case "SAMPLENO":
                    case "SAMPLE":
                    case "SAMPLENUMBER":
                        // Sample-number columns are recognised only so they are not treated as
                        // test columns. Their values are never read.
                        break;
                    case "SITENAME":
                    case "SITE":
                        siteIdx = i;
                        break;
                    case "SAMPLEPOINT":
                    case "POINT":
                        pointIdx = i;
                        break;
                    case "TESTDATE":
                    case "TESTEDAT":
                    case "DATE":
                    case "TESTED":
                        dateIdx = i;
                        break;
                    case "LABNO":
                    case "LABNUMBER":
                    case "LAB":
                        labIdx = i;
                        break;
                    default:
                        // Any unrecognised non-blank header becomes a test column. Its trimmed
                        // original text, not the normalised form, is stored as the TestCode.
                        testCols.Add(new KeyValuePair<int, string>(i, h));
                        break;
                }
            }

            if (siteIdx < 0)
            {
                error = "The header must include a SiteName column.";
                return false;
            }
            if (pointIdx < 0)
            {
                error = "The header must include a SamplePoint column.";
                return false;
            }
            if (dateIdx < 0)
            {
                error = "The header must include a TestDate column.";
                return false;
            }
            if (testCols.Count == 0)
            {
                error = "No TestCode columns were found in the header.";
                return false;
            }

            // Parse each sample row. Any row that cannot be imported is listed
            // in skipReasons rather than aborting the whole batch.
            var labNumbers = new HashSet<string>();
            for (int l = 1; l < lines.Count; l++)
            {
                string[] cells = lines[l].Split('\t');
                // Missing trailing cells on a short line read as empty strings instead of
                // throwing.
                Func<int, string> c = idx => (idx >= 0 && idx < cells.Length) ? cells[idx].Trim() : "";
                string site = c(siteIdx);
                string samplePoint = c(pointIdx);
                // A line with neither site nor sample point is ignored silently and does not
                // appear in skipReasons.
                if (site.Length == 0 && samplePoint.Length == 0) continue;

                DateTime tested;
                string dateCell = c(dateIdx);
                if (!TryParseFlexibleDate(dateCell, out tested))
                {
                    string reason = dateCell.Length == 0 ? "missing date" : string.Format("unreadable date \"{0}\"", dateCell);
                    skipReasons.Add(string.Format("Line {0}{1}: {2}", l + 1, DescribeSample(site, samplePoint), reason));
                    continue;
                }

                string labNumber = (labIdx >= 0) ? c(labIdx) : "";
                if (labNumber.Length == 0)
                {
                    // Without a lab-number column or value, a key is built from site, point and
                    // test hour. Lines that share all three therefore share a lab number and count
                    // as one sample.
                    labNumber = BuildLabNumber(site, samplePoint, tested);
                }
                // The lab number is counted even if the line has no result cells, so sampleCount
                // can exceed the number of samples that produce rows.
                labNumbers.Add(labNumber);

                foreach (var tc in testCols)
                {
                    string resultText = c(tc.Key);
                    if (resultText.Length == 0) continue;

                    // A leading "<" or ">" in the result text sets the matching flag. For example,
                    // "<0.5" gives IsBelowLod true.
                    var row = new ImportRow
                    {
                        LabNumber = labNumber,
                        Site = site,
                        SamplePoint = samplePoint,
                        TestedAt = tested,
                        TestCode = tc.Value,
                        ResultText = resultText,
                        IsBelowLod = resultText.StartsWith("<"),
                        IsAboveLoq = resultText.StartsWith(">")
                    };

                    decimal parsed;
                    // "12.5" parses to 12.5. "<0.5" fails because "<" is not a number character,
                    // so ResultNumeric stays null and only the text and flag are stored.
                    if (decimal.TryParse(resultText, NumberStyles.Any, CultureInfo.InvariantCulture, out parsed))
                    {
                        row.ResultNumeric = parsed;
                    }

                    rows.Add(row);
                }
            }

            sampleCount = labNumbers.Count;
            return true;
        }

        /// <summary>
        /// Tries invariant-culture text parsing first, then a numeric OLE Automation serial of the
        /// kind spreadsheets copy. A serial outside the range DateTime.FromOADate accepts makes it
        /// throw, and that is reported as unparseable.
        /// </summary>
        private static bool TryParseFlexibleDate(string s, out DateTime dt)
        {
            dt = default(DateTime);
            if (string.IsNullOrWhiteSpace(s)) return false;

            DateTime parsed;
            if (DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.None, out parsed))
            {
                dt = parsed;
                return true;
            }

            double serial;
            if (double.TryParse(s, NumberStyles.Any, CultureInfo.InvariantCulture, out serial))
            {
                try
                {
                    dt = DateTime.FromOADate(serial);
                    return true;
                }
                catch
                {
                    return false;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns text for skip messages, such as " (North / P1)", or an empty string when both
        /// values are blank.
        /// </summary>
        private static string DescribeSample(string site, string samplePoint)
        {
            var parts = new List<string>();
            if (site.Length > 0) parts.Add(site);
            if (samplePoint.Length > 0) parts.Add(samplePoint);
            return parts.Count > 0 ? " (" + string.Join(" / ", parts) + ")" : "";
        }

        /// <summary>
        /// Keeps only letters and digits, upper-cased, and adds the test date and hour. For
        /// example, site "North Bore" and point "P-1" tested at 14:30 give
        /// "NORTHBORE_P1_&lt;yyyyMMdd&gt;_14".
        /// </summary>
        private static string BuildLabNumber(string site, string samplePoint, DateTime tested)
        {
            string a = new string(site.ToUpperInvariant().Where(ch => char.IsLetterOrDigit(ch)).ToArray());
            string b = new string(samplePoint.ToUpperInvariant().Where(ch => char.IsLetterOrDigit(ch)).ToArray());
            return a + "_" + b + "_" + tested.ToString("yyyyMMdd") + "_" + tested.ToString("HH");
        }

        /// <summary>
        /// Inserts all rows on one connection inside a single transaction. If any insert throws,
        /// disposing the uncommitted transaction rolls it back, so the batch lands completely or
        /// not at all.
        /// </summary>
        private async System.Threading.Tasks.Task ImportAsync(List<ImportRow> rows)
        {
            var db = new Brimemex.Core.Entities.DatabaseContext();
            string connectionString = db.Database.Connection.ConnectionString;
            long companyId = Session.Company.CompanyID;
            // Captured once, so SourceUpdatedAt and SyncedUtc are identical for every row in a
            // batch.
            DateTime nowUtc = DateTime.UtcNow;

            using (SqlConnection con = Db.NewConnection(connectionString))
            {
                await con.OpenAsync();
                using (SqlTransaction tx = con.BeginTransaction())
                {
                    using (SqlCommand cmd = con.CreateCommand())
                    {
                        cmd.Transaction = tx;
                        // Imported rows are given LabReportID 0, TransactionID 0, an empty
                        // SampleNumber and IsRetest 0. ReportedAt is set to the test time.
                        cmd.CommandText = "INSERT INTO rpt.LabResultFact (" +
                            "LabReportID, TransactionID, LabNumber, SampleNumber, ReportedAt, CompanyID, " +
                            " TestCode, ResultNumeric, ResultText, IsBelowLod, IsAboveLoq, IsRetest, " +
                            " SourceUpdatedAt, SyncedUtc, Site, SamplePoint, TestedAt) " +
                            "VALUES (0, 0, @LabNumber, '', @ReportedAt, @CompanyID, " +
                            " @TestCode, @ResultNumeric, @ResultText, @IsBelowLod, @IsAboveLoq, 0, " +
                            " @SourceUpdatedAt, @SyncedUtc, @Site, @SamplePoint, @TestedAt)";

                        foreach (var r in rows)
                        {
                            // One command object is reused for every row, so each row's parameters
                            // must be cleared before they are re-added.
                            cmd.Parameters.Clear();
                            cmd.Parameters.AddWithValue("@LabNumber", (object)r.LabNumber ?? DBNull.Value);
                            cmd.Parameters.AddWithValue("@ReportedAt", r.TestedAt);
                            cmd.Parameters.AddWithValue("@CompanyID", companyId);
                            cmd.Parameters.AddWithValue("@TestCode", (object)r.TestCode ?? DBNull.Value);
                            cmd.Parameters.AddWithValue("@ResultNumeric", (object)r.ResultNumeric ?? DBNull.Value);
                            cmd.Parameters.AddWithValue("@ResultText", (object)r.ResultText ?? DBNull.Value);
                            cmd.Parameters.AddWithValue("@IsBelowLod", r.IsBelowLod);
                            cmd.Parameters.AddWithValue("@IsAboveLoq", r.IsAboveLoq);
                            cmd.Parameters.AddWithValue("@SourceUpdatedAt", nowUtc);
                            cmd.Parameters.AddWithValue("@SyncedUtc", nowUtc);
                            cmd.Parameters.AddWithValue("@Site", (object)r.Site ?? DBNull.Value);
                            cmd.Parameters.AddWithValue("@SamplePoint", (object)r.SamplePoint ?? DBNull.Value);
                            cmd.Parameters.AddWithValue("@TestedAt", r.TestedAt);
                            await cmd.ExecuteNonQueryAsync();
                        }
                    }

                    tx.Commit();
                }
            }
        }

        /// <summary>
        /// Treats DBNull and null alike as an empty string. Any other value uses its ToString
        /// result.
        /// </summary>
        private static string FormatNull(object obj)
        {
            if (obj == DBNull.Value) return "";
            if (obj == null) return "";
            return obj.ToString();
        }

        /// <summary>
        /// Holds one parsed result cell carried from TryParseClipboard to ImportAsync.
        /// ResultNumeric is null when the result text is not a plain number.
        /// </summary>
        private sealed class ImportRow
        {
            public string LabNumber;
            public string Site;
            public string SamplePoint;
            public DateTime TestedAt;
            public string TestCode;
            public decimal? ResultNumeric;
            public string ResultText;
            public bool IsBelowLod;
            public bool IsAboveLoq;
        }

        #region Designer

        /// <summary>
        /// Container that owns the context menu created in InitializeComponent. Dispose releases
        /// it.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ContextMenuStrip cmsRow;
        private System.Windows.Forms.ToolStripMenuItem miDeleteSelected;
        private System.Windows.Forms.Panel panTop;
        private System.Windows.Forms.Label lblLoading;
        private System.Windows.Forms.Button btnRefresh;
        private System.Windows.Forms.TextBox tbSearch;
        private System.Windows.Forms.DataGridView dgvLabResultFact;
        private System.Windows.Forms.DataGridViewTextBoxColumn colLabNumber;
        private System.Windows.Forms.DataGridViewTextBoxColumn colSampleNumber;
        private System.Windows.Forms.DataGridViewTextBoxColumn colSite;
        private System.Windows.Forms.DataGridViewTextBoxColumn colSamplePoint;
        private System.Windows.Forms.DataGridViewTextBoxColumn colTestedAt;
        private System.Windows.Forms.DataGridViewTextBoxColumn colTestCode;
        private System.Windows.Forms.DataGridViewTextBoxColumn colTestDescription;
        private System.Windows.Forms.DataGridViewTextBoxColumn colGroup;
        private System.Windows.Forms.DataGridViewTextBoxColumn colResultText;
        private System.Windows.Forms.DataGridViewTextBoxColumn colResultNumeric;
        private System.Windows.Forms.DataGridViewTextBoxColumn colIsBelowLod;
        private System.Windows.Forms.DataGridViewTextBoxColumn colIsAboveLoq;
        private System.Windows.Forms.DataGridViewTextBoxColumn colIsRetest;
        private System.Windows.Forms.DataGridViewTextBoxColumn colReportedAt;
        private System.Windows.Forms.DataGridViewTextBoxColumn colSyncedUtc;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the search bar and the read-only, full-row-select grid, and wires the grid mouse
        /// handlers and the Load, search and Refresh events. AutoGenerateColumns is false, so only
        /// the listed columns show, each bound by DataPropertyName. The Sample column is hidden.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.cmsRow = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.miDeleteSelected = new System.Windows.Forms.ToolStripMenuItem();
            this.panTop = new System.Windows.Forms.Panel();
            this.lblLoading = new System.Windows.Forms.Label();
            this.btnRefresh = new System.Windows.Forms.Button();
            this.tbSearch = new System.Windows.Forms.TextBox();
            this.dgvLabResultFact = new System.Windows.Forms.DataGridView();
            this.colLabNumber = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colSampleNumber = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colSite = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colSamplePoint = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colTestedAt = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colTestCode = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colTestDescription = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colGroup = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colResultText = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colResultNumeric = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colIsBelowLod = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colIsAboveLoq = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colIsRetest = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colReportedAt = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colSyncedUtc = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.cmsRow.SuspendLayout();
            this.panTop.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvLabResultFact)).BeginInit();
            this.SuspendLayout();
            //
            // cmsRow
            //
            this.cmsRow.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miDeleteSelected});
            this.cmsRow.Name = "cmsRow";
            this.cmsRow.Size = new System.Drawing.Size(159, 26);
            //
            // miDeleteSelected
            //
            this.miDeleteSelected.Name = "miDeleteSelected";
            this.miDeleteSelected.Size = new System.Drawing.Size(158, 22);
            this.miDeleteSelected.Text = "Delete Selected";
            this.miDeleteSelected.Click += new System.EventHandler(this.miDeleteSelected_Click);
            //
            // panTop
            //
            this.panTop.Controls.Add(this.lblLoading);
            this.panTop.Controls.Add(this.btnRefresh);
            this.panTop.Controls.Add(this.tbSearch);
            this.panTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.panTop.Location = new System.Drawing.Point(0, 0);
            this.panTop.Name = "panTop";
            this.panTop.Padding = new System.Windows.Forms.Padding(6);
            this.panTop.Size = new System.Drawing.Size(900, 40);
            this.panTop.TabIndex = 0;
            //
            // lblLoading
            //
            this.lblLoading.AutoSize = true;
            this.lblLoading.ForeColor = System.Drawing.SystemColors.GrayText;
            this.lblLoading.Location = new System.Drawing.Point(280, 12);
            this.lblLoading.Name = "lblLoading";
            this.lblLoading.Size = new System.Drawing.Size(0, 13);
            this.lblLoading.TabIndex = 2;
            //
            // btnRefresh
            //
            this.btnRefresh.Location = new System.Drawing.Point(192, 7);
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.Size = new System.Drawing.Size(75, 23);
            this.btnRefresh.TabIndex = 1;
            this.btnRefresh.Text = "Refresh";
            this.btnRefresh.UseVisualStyleBackColor = true;
            this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
            //
            // tbSearch
            //
            this.tbSearch.Location = new System.Drawing.Point(9, 9);
            this.tbSearch.Name = "tbSearch";
            this.tbSearch.Size = new System.Drawing.Size(177, 20);
            this.tbSearch.TabIndex = 0;
            this.tbSearch.TextChanged += new System.EventHandler(this.tbSearch_TextChanged);
            //
            // dgvLabResultFact
            //
            this.dgvLabResultFact.AllowUserToAddRows = false;
            this.dgvLabResultFact.AllowUserToDeleteRows = false;
            this.dgvLabResultFact.AutoGenerateColumns = false;
            this.dgvLabResultFact.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvLabResultFact.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colLabNumber,
            this.colSampleNumber,
            this.colSite,
            this.colSamplePoint,
            this.colTestedAt,
            this.colTestCode,
            this.colTestDescription,
            this.colGroup,
            this.colResultText,
            this.colResultNumeric,
            this.colIsBelowLod,
            this.colIsAboveLoq,
            this.colIsRetest,
            this.colReportedAt,
            this.colSyncedUtc});
            this.dgvLabResultFact.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvLabResultFact.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
            this.dgvLabResultFact.Location = new System.Drawing.Point(0, 40);
            this.dgvLabResultFact.Name = "dgvLabResultFact";
            this.dgvLabResultFact.ReadOnly = true;
            this.dgvLabResultFact.RowHeadersVisible = false;
            this.dgvLabResultFact.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvLabResultFact.Size = new System.Drawing.Size(900, 460);
            this.dgvLabResultFact.TabIndex = 1;
            this.dgvLabResultFact.CellMouseDown += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgvLabResultFact_CellMouseDown);
            this.dgvLabResultFact.CellMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgvLabResultFact_CellMouseClick);
            //
            // colLabNumber
            //
            this.colLabNumber.DataPropertyName = "LabNumber";
            this.colLabNumber.HeaderText = "Lab Number";
            this.colLabNumber.Name = "colLabNumber";
            this.colLabNumber.ReadOnly = true;
            //
            // colSampleNumber
            //
            this.colSampleNumber.DataPropertyName = "SampleNumber";
            this.colSampleNumber.HeaderText = "Sample";
            this.colSampleNumber.Name = "colSampleNumber";
            this.colSampleNumber.ReadOnly = true;
            this.colSampleNumber.Visible = false;
            //
            // colSite
            //
            this.colSite.DataPropertyName = "Site";
            this.colSite.HeaderText = "Site";
            this.colSite.Name = "colSite";
            this.colSite.ReadOnly = true;
            //
            // colSamplePoint
            //
            this.colSamplePoint.DataPropertyName = "SamplePoint";
            this.colSamplePoint.HeaderText = "Sample Point";
            this.colSamplePoint.Name = "colSamplePoint";
            this.colSamplePoint.ReadOnly = true;
            //
            // colTestedAt
            //
            this.colTestedAt.DataPropertyName = "TestedAt";
            this.colTestedAt.HeaderText = "Tested At";
            this.colTestedAt.Name = "colTestedAt";
            this.colTestedAt.ReadOnly = true;
            //
            // colTestCode
            //
            this.colTestCode.DataPropertyName = "TestCode";
            this.colTestCode.HeaderText = "Code";
            this.colTestCode.Name = "colTestCode";
            this.colTestCode.ReadOnly = true;
            //
            // colTestDescription
            //
            this.colTestDescription.DataPropertyName = "TestDescription";
            this.colTestDescription.HeaderText = "Description";
            this.colTestDescription.Name = "colTestDescription";
            this.colTestDescription.ReadOnly = true;
            this.colTestDescription.Width = 200;
            //
            // colGroup
            //
            this.colGroup.DataPropertyName = "Group";
            this.colGroup.HeaderText = "Group";
            this.colGroup.Name = "colGroup";
            this.colGroup.ReadOnly = true;
            //
            // colResultText
            //
            this.colResultText.DataPropertyName = "ResultText";
            this.colResultText.HeaderText = "Result";
            this.colResultText.Name = "colResultText";
            this.colResultText.ReadOnly = true;
            //
            // colResultNumeric
            //
            this.colResultNumeric.DataPropertyName = "ResultNumeric";
            this.colResultNumeric.HeaderText = "Numeric";
            this.colResultNumeric.Name = "colResultNumeric";
            this.colResultNumeric.ReadOnly = true;
            //
            // colIsBelowLod
            //
            this.colIsBelowLod.DataPropertyName = "IsBelowLod";
            this.colIsBelowLod.HeaderText = "Below LOD";
            this.colIsBelowLod.Name = "colIsBelowLod";
            this.colIsBelowLod.ReadOnly = true;
            //
            // colIsAboveLoq
            //
            this.colIsAboveLoq.DataPropertyName = "IsAboveLoq";
            this.colIsAboveLoq.HeaderText = "Above LOQ";
            this.colIsAboveLoq.Name = "colIsAboveLoq";
            this.colIsAboveLoq.ReadOnly = true;
            //
            // colIsRetest
            //
            this.colIsRetest.DataPropertyName = "IsRetest";
            this.colIsRetest.HeaderText = "Retest";
            this.colIsRetest.Name = "colIsRetest";
            this.colIsRetest.ReadOnly = true;
            //
            // colReportedAt
            //
            this.colReportedAt.DataPropertyName = "ReportedAt";
            this.colReportedAt.HeaderText = "Reported";
            this.colReportedAt.Name = "colReportedAt";
            this.colReportedAt.ReadOnly = true;
            //
            // colSyncedUtc
            //
            this.colSyncedUtc.DataPropertyName = "SyncedUtc";
            this.colSyncedUtc.HeaderText = "Synced (UTC)";
            this.colSyncedUtc.Name = "colSyncedUtc";
            this.colSyncedUtc.ReadOnly = true;
            //
            // LabResultFactList
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.dgvLabResultFact);
            this.Controls.Add(this.panTop);
            this.Name = "LabResultFactList";
            this.Size = new System.Drawing.Size(900, 500);
            this.Load += new System.EventHandler(this.LabResultFactList_Load);
            this.cmsRow.ResumeLayout(false);
            this.panTop.ResumeLayout(false);
            this.panTop.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvLabResultFact)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
