using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using FontAwesomeIcons;
using Brimemex.Core.API;
using Brimemex.Core.Classes;
using Brimemex.Core.Entities;
using Brimemex.Core.Entities.Interface;
using Newtonsoft.Json;
using Invoice = Brimemex.Core.Entities.Invoice;
using Laboratory = Brimemex.Core.API.Laboratory;

namespace Brimemex.MachineInterface.Controls {
    /// <summary>
    /// Shows a summary of Interface Results by Lab Number and gives the operator
    /// a one-click way to create Lab Reports (Invoices based on a Laboratory Template)
    /// for every Interface Result that does not have one yet.
    /// </summary>
    /// <remarks>
    /// <para><see cref="InterfaceResult.LabNumber"/> has no foreign key linking it to
    /// <see cref="Invoice.InvoiceNumber"/>, so pairing is by the Lab Number string.</para>
    /// <para>Lab Report = a visible, non-template <see cref="Invoice"/> of the Laboratory Template
    /// Transaction Type (15) whose Invoice Number is the Lab Number.</para>
    /// <para>Bulk Lab Report creation is delegated to the cloud API
    /// (<see cref="Laboratory.CreateInterfaceReports(long, long, long, System.Collections.Generic.IList{string})"/>).</para>
    /// </remarks>
    public partial class InterfaceResultSummary : UserControl {

        /// <summary>Laboratory Template Transaction Type.</summary>
        private const long LabTemplateTransactionTypeID = 15;

        /// <summary>
        /// A re-entrancy guard on the UI thread. Loads, processing and deletes started while it is
        /// set return immediately instead of queueing.
        /// </summary>
        private bool _busy;
        private bool _hasRows;
        /// <summary>
        /// Null means not loaded yet. Once loaded it is reused for the life of the control, so
        /// Refresh does not pick up template changes.
        /// </summary>
        private List<LabTemplate> _templateCache;

        private DataGridViewTextBoxColumn colSiteName;
        private DataGridViewTextBoxColumn colSampleDate;
        private DataGridViewTextBoxColumn colSampleTime;
        private DataGridViewTextBoxColumn colRecords;
        private DataGridViewTextBoxColumn colLastResult;
        private DataGridViewTextBoxColumn colLabNumber;
        private DataGridViewCheckBoxColumn colHasLabReport;
        private DataGridViewTextBoxColumn colLabReportCreatedAt;
        private DataGridViewButtonColumn colOpenReport;
        private ContextMenuStrip cmsRow;

        /// <summary>
        /// Must be one of the period menu Tag values. Any other value falls back to the 7-day
        /// period in both PeriodFromDate and PeriodLabel.
        /// </summary>
        private string _periodKey = "week";
        /// <summary>
        /// Starts true so the empty-grid banner reads "Scanning, please wait..." before the first
        /// load runs.
        /// </summary>
        private bool _loading = true;
        /// <summary>
        /// Case-insensitive, so lookups by the grid's Lab Number match regardless of case, like the
        /// HashSets in GetLabNumbersToProcess and GetSelectedLabNumbers.
        /// </summary>
        private readonly Dictionary<string, List<LabTemplate>> _matchesByLab = new Dictionary<string, List<LabTemplate>>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Set on each right-click of a row; empty means no row has been right-clicked yet.
        /// </summary>
        private string _contextLab = "";

        /// <summary>A Laboratory Template (Transaction Type 15 Invoice) and the Interface Codes it is built from.</summary>
        private class LabTemplate {
            /// <summary>
            /// Codes are trimmed, blank ones are dropped, and they are compared case-insensitively.
            /// A template with no usable codes never matches anything.
            /// </summary>
            public long InvoiceID;
            public string Description;
            public HashSet<string> InterfaceCodes;
        }

        public InterfaceResultSummary() {
            this.InitializeComponent();

            // Must be off before the DataTable is bound; otherwise columns such as FirstResult
            // would be added to the grid as extra columns.
            this.dgvSummary.AutoGenerateColumns = false;
            this.BuildColumns();
            this.BuildRowContextMenu();

            // Make the two-line headers get their full height (otherwise they look like a one-line header with an overlaid second line).
            this.dgvSummary.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            // Overrides the designer's 30 px header height so two-line headers fit.
            // DisableResizing stops the grid from changing it back.
            this.dgvSummary.ColumnHeadersHeight = 50;

            this.dgvSummary.MouseDown += this.dgvSummary_MouseDown;
            this.dgvSummary.Paint += this.dgvSummary_Paint;
            this.dgvSummary.CellFormatting += this.dgvSummary_CellFormatting;

            // Drop the cached Laboratory Templates once the control is disposed so they can be garbage-collected.
            this.Disposed += (s, e) => {
                this._templateCache = null;
                this._matchesByLab.Clear();
            };

            // Re-run the process once a background Create Job finishes so the Lab Report column refreshes.
            BackgroundJobService.JobCompleted += this.OnBackgroundJobCompleted;
            this.Disposed += (s, e) => BackgroundJobService.JobCompleted -= this.OnBackgroundJobCompleted;

            // Show progress live while a background Create Job runs, and pick up an in-progress job when the screen opens.
            BackgroundJobService.ProgressChanged += this.OnJobProgressChanged;
            this.Disposed += (s, e) => BackgroundJobService.ProgressChanged -= this.OnJobProgressChanged;
        }

        /// <summary>
        /// Shows the create-job progress/cancel UI if a background Create Job is currently running,
        /// using the latest snapshot the service keeps (so a job started on another screen still shows here).
        /// </summary>
        private void ShowJobStateIfRunning() {
            if (this.IsDisposed)
                return;

            // With no job running, the Create All button is restored even if an earlier job left
            // the Cancel button showing.
            if (!BackgroundJobService.IsRunning) {
                this.SetJobUiActive(false);
                return;
            }

            this.SetJobUiActive(true);
            BackgroundJobProgress p = BackgroundJobService.LastProgress;
            if (p != null)
                this.ApplyJobProgress(p);
        }

        /// <summary>
        /// Swaps the Create All button for the Cancel button while a background job runs,
        /// and back again when it finishes.
        /// </summary>
        /// <param name="active">True while the 'Create All Matched' job is running in the background.</param>
        private void SetJobUiActive(bool active) {
            this.btnCancelJob.Visible = active;
            this.btnCreateAll.Visible = !active;
        }

        /// <summary>
        /// Receives live progress from the background Create Job (which may be emitted on a worker thread),
        /// forwarding it to the UI thread to update the progress bar, Cancel button and status label.
        /// </summary>
        /// <param name="p">The latest progress snapshot from <see cref="BackgroundJobService"/>.</param>
        private void OnJobProgressChanged(BackgroundJobProgress p) {
            if (p == null)
                return;

            try {
                if (this.IsDisposed || !this.IsHandleCreated)
                    return;

                // BeginInvoke needs a window handle, hence the IsHandleCreated check above.
                // IsDisposed is checked again inside because the screen can close before the
                // queued delegate runs.
                this.BeginInvoke((Action)(() => {
                    if (this.IsDisposed)
                        return;

                    this.SetJobUiActive(true);
                    this.ApplyJobProgress(p);
                }));
            }
            catch (InvalidOperationException) {
                // The screen was closed between the IsDisposed check and BeginInvoke; ignore.
            }
        }

        /// <summary>Updates the progress bar, percentage and live status label from a progress snapshot (UI thread only).</summary>
        /// <param name="p">The progress snapshot to display.</param>
        private void ApplyJobProgress(BackgroundJobProgress p) {
            this.progressBar.Style = ProgressBarStyle.Blocks;
            this.progressBar.Minimum = 0;
            // At least 1, so a zero-total snapshot still gives the bar a valid range. The value
            // below is clamped into 0..Maximum because ProgressBar.Value throws
            // ArgumentOutOfRangeException outside Minimum..Maximum.
            this.progressBar.Maximum = Math.Max(1, p.Total);
            this.progressBar.Value = Math.Max(0, Math.Min(p.Done, this.progressBar.Maximum));

            string eta = "";
            if (p.Done > 0 && p.Done < p.Total) {
                // Average time per finished report times the reports left: 60 s elapsed over 20
                // done of 50 gives 3 s each, so 30 left take 90 s, shown as "~1m 30s left". It is
                // skipped at Done 0 to avoid dividing by zero, and at Done equal to Total, where
                // nothing remains.
                TimeSpan remaining = TimeSpan.FromTicks((long)((double)p.Elapsed.Ticks / p.Done * (p.Total - p.Done)));
                eta = "  ~" + FormatDuration(remaining) + " left";
            }

            this.lblProgress.Text = p.Done + "/" + p.Total + "  " + p.Percent + "%" + eta;
            this.lblStatus.Text = "-  Creating lab reports in the background (" + p.Done + "/" + p.Total + ")...";
        }

        /// <summary>Asks the running Create Job to stop after the current chunk (work already saved is kept).</summary>
        /// <param name="sender">The Cancel Job button.</param>
        /// <param name="e">The event data.</param>
        private void btnCancelJob_Click(object sender, EventArgs e) {
            // The job may have finished while the Cancel button was still showing; just restore
            // the Create All button.
            if (!BackgroundJobService.IsRunning) {
                this.SetJobUiActive(false);
                return;
            }

            DialogResult confirm = MessageBox.Show(this,
                "Cancel the running Create Lab Reports job?\r\n\r\nWork already saved is kept; re-run Create All Matched to finish the rest.",
                "Cancel background job", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);

            if (confirm == DialogResult.Yes) {
                // This is only a request: the job stops before its next chunk. The Cancel button
                // stays visible until a later ShowJobStateIfRunning finds no job running.
                BackgroundJobService.RequestCancel();
                this.lblStatus.Text = "-  Cancelling...";
            }
        }

        /// <summary>Re-runs the process after a background Create Job has finished so the new lab reports show in the table.</summary>
        /// <param name="result">The job's result.</param>
        private void OnBackgroundJobCompleted(BackgroundJobResult result) {
            try {
                if (this.IsDisposed || !this.IsHandleCreated)
                    return;

                // This async lambda runs as an async void Action, so nothing awaits it. If a load
                // is already in progress, LoadAndProcessAsync's own _busy check drops this one.
                this.BeginInvoke((Action)(async () => {
                    if (this.IsDisposed)
                        return;

                    // LoadAndProcessAsync reshows the create-job UI if the job is still running (the user restarted one meanwhile).
                    await this.LoadAndProcessAsync();
                }));
            }
            catch (InvalidOperationException) {
                // The screen was closed between the IsDisposed check and BeginInvoke; ignore.
            }
        }

        /// <summary>Builds the right-click menu for a row.</summary>
        private void BuildRowContextMenu() {
            this.cmsRow = new ContextMenuStrip();

            ToolStripMenuItem templates = new ToolStripMenuItem("Laboratory Templates");
            templates.Click += this.labTemplates_Click;
            this.cmsRow.Items.Add(templates);

            ToolStripMenuItem viewInterface = new ToolStripMenuItem("View Interface Results");
            viewInterface.Click += this.viewInterfaceResults_Click;
            this.cmsRow.Items.Add(viewInterface);

            // Platform Operators only: hard-delete the lab report(s) and everything associated with them.
            if (InterfaceResultSummary.IsPlatformOperator()) {
                this.cmsRow.Items.Add(new ToolStripSeparator());

                ToolStripMenuItem deleteReport = new ToolStripMenuItem("Delete Lab Report and Related Data");
                deleteReport.Click += this.deleteLabReport_Click;
                this.cmsRow.Items.Add(deleteReport);
            }
        }

        /// <summary>Whether the current session user has the Platform Operators role (case-insensitive).</summary>
        private static bool IsPlatformOperator() {
            try {
                string[] roles = Session.User?.Roles;
                // Roles are trimmed and compared case-insensitively. Any exception counts as not
                // an operator, which hides the delete item.
                return roles != null && roles.Any(r => string.Equals((r ?? "").Trim(), "Platform Operators", StringComparison.OrdinalIgnoreCase));
            }
            catch {
                return false;
            }
        }

        /// <summary>Builds the grid columns.</summary>
        private void BuildColumns() {
            this.colSiteName = new DataGridViewTextBoxColumn { Name = "colSiteName", HeaderText = "Site Name", DataPropertyName = "SiteName", ReadOnly = true, Width = 170 };
            this.colSampleDate = new DataGridViewTextBoxColumn { Name = "colSampleDate", HeaderText = "Sample Date", DataPropertyName = "SampleDate", ReadOnly = true, Width = 100 };
            this.colSampleDate.DefaultCellStyle.Format = "yyyy/MM/dd";
            this.colSampleTime = new DataGridViewTextBoxColumn { Name = "colSampleTime", HeaderText = "Sample Time", DataPropertyName = "SampleTime", ReadOnly = true, Width = 90 };
            this.colRecords = new DataGridViewTextBoxColumn { Name = "colRecords", HeaderText = "Records", DataPropertyName = "Records", ReadOnly = true, Width = 80 };
            this.colLastResult = new DataGridViewTextBoxColumn { Name = "colLastResult", HeaderText = "Last Result", DataPropertyName = "LastResult", ReadOnly = true, Width = 140 };
            this.colLastResult.DefaultCellStyle.Format = "yyyy/MM/dd HH:mm";
            this.colLabNumber = new DataGridViewTextBoxColumn { Name = "colLabNumber", HeaderText = "Lab Number", DataPropertyName = "LabNumber", ReadOnly = true, Width = 180 };

            this.colHasLabReport = new DataGridViewCheckBoxColumn { Name = "colHasLabReport", HeaderText = "Lab Report", DataPropertyName = "HasLabReport", ReadOnly = true, Width = 80 };

            this.colLabReportCreatedAt = new DataGridViewTextBoxColumn { Name = "colLabReportCreatedAt", HeaderText = "Lab Report Created At", DataPropertyName = "LabReportCreatedAt", ReadOnly = true, Width = 150 };
            this.colLabReportCreatedAt.DefaultCellStyle.Format = "yyyy/MM/dd HH:mm";

            // Unbound; its text comes from dgvSummary_CellFormatting.
            this.colOpenReport = new DataGridViewButtonColumn { Name = "colOpenReport", HeaderText = "Lab Report", UseColumnTextForButtonValue = false, AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells };

            // This array sets the display order, with Lab Number first. DataPropertyName must
            // match the SQL aliases, and other code reads cells by column Name.
            this.dgvSummary.Columns.AddRange(new DataGridViewColumn[] { this.colLabNumber, this.colSiteName, this.colSampleDate, this.colSampleTime, this.colRecords, this.colLastResult, this.colHasLabReport, this.colLabReportCreatedAt, this.colOpenReport });
        }

        /// <summary>
        /// Shows/hides the Site Name column based on the developer setting
        /// <c>ShowSiteNameColumn</c> (default <c>true</c>), read once.
        /// </summary>
        private void ApplySiteNameColumnVisibility() {
            if (!this._showSiteNameColumn.HasValue)
                this._showSiteNameColumn = GetDeveloperBool("ShowSiteNameColumn", true);

            // Read once per control, so later changes to the setting need the screen reopened.
            this.colSiteName.Visible = this._showSiteNameColumn.Value;
        }

        // ------------------------------------------------------------------
        //  Events
        // ------------------------------------------------------------------

        /// <summary>Loads the summary and then scans for matching Laboratory Templates.</summary>
        private async void tmrLoad_Tick(object sender, EventArgs e) {
            // Disabled first so the load runs once. Deferring it to the first tick lets the
            // control show before the query starts.
            this.tmrLoad.Enabled = false;
            await this.LoadAndProcessAsync();
        }

        /// <summary>Refreshes the summary and re-checks for unprocessed Interface Results.</summary>
        private async void ibRefresh_Click(object sender, EventArgs e) {
            await this.LoadAndProcessAsync();
        }

        /// <summary>Reloads the summary and scans for matching Laboratory Templates.</summary>
        private async Task LoadAndProcessAsync() {
            // A call made while busy returns at once rather than waiting, so that refresh is
            // skipped.
            if (this._busy)
                return;

            this._busy = true;
            this.SetControlsEnabled(false);

            Cursor previousCursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;

            try {
                // Template matching runs only when the load succeeded and left rows.
                if (await this.LoadSummary())
                    await this.ProcessAsync();
            }
            finally {
                Cursor.Current = previousCursor;
                // Re-enabled after LoadSummary has set _hasRows, so Process and Create All stay
                // disabled after an empty or failed load.
                this.SetControlsEnabled(true);
                this._busy = false;

                // A refresh can happen while a background create job is still running (e.g. after restarting one);
                // re-show its progress/cancel UI from the service's latest snapshot.
                this.ShowJobStateIfRunning();
            }
        }

        /// <summary>Fetches the Lab Number summary grid.</summary>
        private async Task<bool> LoadSummary() {
            this.UpdateHeading();
            this.ApplySiteNameColumnVisibility();
            this.lblStatus.Text = "-  Scanning, please wait...";
            this.StartIndeterminate();
            // Old matches are dropped before loading so Create All can't use matches from a
            // previous period.
            this._matchesByLab.Clear();

            this._loading = true;
            this.dgvSummary.Invalidate();

            try {
                string connString = new DatabaseContext().Database.Connection.ConnectionString;

                using (SqlConnection con = Db.NewConnection(connString)) {
                    SqlCommand cmd = new SqlCommand(BuildSummarySql(false), con);
                    cmd.Parameters.AddWithValue("@CompanyID", Session.Company.CompanyID);
                    cmd.Parameters.AddWithValue("@LabTypeID", LabTemplateTransactionTypeID);
                    cmd.Parameters.AddWithValue("@FromDate", this.PeriodFromDate());
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandTimeout = 120;

                    await con.OpenAsync();

                    SqlDataAdapter adapter = new SqlDataAdapter(cmd);
                    DataTable datatable = new DataTable();
                    // Fill the datatable on a background thread so the UI can render the "Scanning, please wait..."
                    // status while the heavy lab-report query runs.
                    await Task.Run(() => adapter.Fill(datatable));
                    InterfaceResultSummary.AddSampleDateTimeColumns(datatable);
                    // Filtering comes after the sample columns are added and before binding, so
                    // removed rows are never shown and _hasRows counts only samples.
                    this._ignoredNonSampleCount = this.FilterToSamples(datatable);

                    this.dgvSummary.AutoGenerateColumns = false;
                    this.dgvSummary.DataSource = datatable;
                    this.dgvSummary.ClearSelection();

                    this._hasRows = datatable.Rows.Count > 0;
                    this.lblStatus.Text = this._ignoredNonSampleCount > 0
                        ? string.Format("-  {0}: {1} Lab Number(s) ({2} non-sample row(s) ignored)", this.PeriodLabel(), datatable.Rows.Count, this._ignoredNonSampleCount)
                        : string.Format("-  {0}: {1} Lab Number(s)", this.PeriodLabel(), datatable.Rows.Count);

                    if (!this._hasRows) {
                        this.lblProgress.Text = "";
                        this.dgvSummary.Invalidate(); // re-center the "no results" banner
                    }

                    return this._hasRows;
                }
            }
            catch (Exception ex) {
                this._hasRows = false;
                this.lblProgress.Text = "";
                this.lblStatus.Text = "Error. " + ex.Message;
                return false;
            }
            finally {
                // Runs on success and failure alike, so the banner never stays on "Scanning,
                // please wait...".
                this._loading = false;
                this.dgvSummary.Invalidate(); // swaps the banner from "Scanning, please wait..." to the final message
                this.StopIndeterminate();
            }
        }

        /// <summary>Compiled sample Lab Number pattern, resolved once by <see cref="SampleLabPattern"/>.</summary>
        private Regex _sampleLabPattern;
        private bool _sampleLabPatternResolved;
        private int _ignoredNonSampleCount;
        private bool? _showSiteNameColumn;

        /// <summary>
        /// Compiled sample Lab Number <see cref="Regex"/> built from the configuration setting
        /// <c>SampleLabNumberPattern</c>; resolved once, lazily. Returns <c>null</c> when the
        /// setting is missing or invalid.
        /// </summary>
        private Regex SampleLabPattern() {
            // Resolved once per control. A missing or invalid setting yields null and isn't read
            // again until the screen is reopened.
            if (this._sampleLabPatternResolved)
                return this._sampleLabPattern;

            this._sampleLabPatternResolved = true;
            try {
                var config = MachineInterface.Processing.RelayRunner.LoadConfig();
                string pattern = (config != null ? (config.SampleLabNumberPattern ?? "") : "").Trim();
                if (pattern.Length > 0)
                    this._sampleLabPattern = new Regex(pattern, RegexOptions.IgnoreCase | RegexOptions.Compiled);
            }
            catch {
                this._sampleLabPattern = null;
            }
            return this._sampleLabPattern;
        }

        /// <summary>Removes every row whose Lab Number is not a sample; returns how many were removed. A missing/invalid pattern removes none.</summary>
        private int FilterToSamples(DataTable dt) {
            Regex pattern = this.SampleLabPattern();
            // With no pattern, every row is kept.
            if (pattern == null)
                return 0;

            // Rows are collected first and removed afterwards, because removing from dt.Rows
            // inside the foreach throws InvalidOperationException. A null Lab Number is tested as
            // "".
            List<DataRow> doomed = new List<DataRow>();
            foreach (DataRow row in dt.Rows) {
                if (!pattern.IsMatch(FormatNull(row["LabNumber"])))
                    doomed.Add(row);
            }

            foreach (DataRow row in doomed)
                dt.Rows.Remove(row);

            return doomed.Count;
        }

        /// <summary>
        /// Builds the grouped Lab Number summary query, optionally restricted to a single Lab Number (@Lab).
        /// </summary>
        private static string BuildSummarySql(bool singleLab) {
            // The caller must add @Lab only when singleLab is true. The @FromDate filter still
            // applies, so a single-lab refresh returns no row once the lab's results fall before
            // the period start.
            string labFilter = singleLab ? "  AND ir.LabNumber = @Lab " : "";
            // The aliases here are the DataPropertyNames used in BuildColumns and the names read
            // by AddSampleDateTimeColumns and RefreshLabRowAsync; renaming one breaks the binding.
            // HasLabReport and LabReportCreatedAt share one invoice predicate, so keep the two in
            // step. ISNULL treats a null IsTemplate as not a template and a null IsVisible as
            // visible. MAX(ir.Note) picks one site name when a lab's notes differ. Rows come
            // newest first by last result.
            return "SELECT "
                 + "    ir.LabNumber, "
                 + "    MAX(ir.Note) AS SiteName, "
                 + "    MIN(ir.CreatedAt) AS FirstResult, "
                 + "    COUNT(*) AS Records, "
                 + "    MAX(ir.CreatedAt) AS LastResult, "
                 + "    CAST(CASE WHEN EXISTS ("
                 + "        SELECT 1 FROM Invoices inv "
                 + "        WHERE inv.InvoiceNumber = ir.LabNumber "
                 + "          AND inv.Company_CompanyID = @CompanyID "
                 + "          AND inv.TransactionType_TransactionTypeID = @LabTypeID "
                 + "          AND ISNULL(inv.IsTemplate, 0) = 0 "
                 + "          AND ISNULL(inv.IsVisible, 1) = 1) THEN 1 ELSE 0 END AS bit) AS HasLabReport, "
                 + "    (SELECT MAX(inv.CreatedAt) FROM Invoices inv "
                 + "        WHERE inv.InvoiceNumber = ir.LabNumber "
                 + "          AND inv.Company_CompanyID = @CompanyID "
                 + "          AND inv.TransactionType_TransactionTypeID = @LabTypeID "
                 + "          AND ISNULL(inv.IsTemplate, 0) = 0 "
                 + "          AND ISNULL(inv.IsVisible, 1) = 1) AS LabReportCreatedAt "
                 + "FROM InterfaceResults ir "
                 + "WHERE ir.Company_CompanyID = @CompanyID "
                 + "  AND ISNULL(ir.IsDeleted, 0) = 0 "
                 + "  AND ir.LabNumber IS NOT NULL AND ir.LabNumber <> '' "
                 + "  AND ir.CreatedAt >= @FromDate " + labFilter
                 + "GROUP BY ir.LabNumber "
                 + "ORDER BY MAX(ir.CreatedAt) DESC";
        }

        /// <summary>
        /// Lab Numbers end with the sample/collection datetime as _yyyyMMdd_HH (24-hour).
        /// Adds "Sample Date" (date part) and "Sample Time" (hour only, "HH:00") columns on the
        /// table. Rows whose Lab Number has no such suffix fall back to the first result's
        /// date/time.
        /// </summary>
        private static void AddSampleDateTimeColumns(DataTable dt) {
            // Columns are added only when absent, so a second call on the same table doesn't throw
            // a duplicate-column error.
            if (!dt.Columns.Contains("SampleDate"))
                dt.Columns.Add("SampleDate", typeof(DateTime));
            if (!dt.Columns.Contains("SampleTime"))
                dt.Columns.Add("SampleTime", typeof(string));

            foreach (DataRow row in dt.Rows) {
                if (InterfaceResultSummary.TryParseSampleDateTime(InterfaceResultSummary.FormatNull(row["LabNumber"]), out DateTime d, out string t)) {
                    row["SampleDate"] = d;
                    row["SampleTime"] = t;
                }
                else if (dt.Columns.Contains("FirstResult") && row["FirstResult"] != DBNull.Value) {
                    DateTime first = Convert.ToDateTime(row["FirstResult"]);
                    row["SampleDate"] = first.Date;
                    // This fallback shows minutes ("HH:mm") from the first result, unlike the
                    // "HH:00" taken from a Lab Number suffix.
                    row["SampleTime"] = first.ToString("HH:mm");
                }
                else {
                    row["SampleDate"] = DBNull.Value;
                    row["SampleTime"] = "";
                }
            }
        }

        /// <summary>Extracts date and hour:00 from a trailing _yyyyMMdd_HH suffix (or the date alone from _yyyyMMdd).</summary>
        private static bool TryParseSampleDateTime(string labNumber, out DateTime date, out string time) {
            date = default;
            time = "";
            if (string.IsNullOrEmpty(labNumber))
                return false;

            string trimmed = labNumber.Trim();

            Match m = SampleDateHourRegex.Match(trimmed);
            // TryParseExact rejects impossible dates such as month 13. Such a lab then falls
            // through to the date-only pattern, and finally to the first result's time.
            if (m.Success && DateTime.TryParseExact(m.Groups[1].Value, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out date)) {
                // An hour outside 0..23 (e.g. a "_31" suffix) keeps the date but leaves the time
                // blank; the method still returns true.
                if (int.TryParse(m.Groups[2].Value, out int h) && h >= 0 && h <= 23)
                    time = h.ToString("00") + ":00";
                return true;
            }

            Match m2 = SampleDateOnlyRegex.Match(trimmed);
            if (m2.Success && DateTime.TryParseExact(m2.Groups[1].Value, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out date)) {
                time = "";
                return true;
            }

            return false;
        }

        /// <summary>
        /// Matches an underscore, eight digits, an underscore and one or two hour digits at the
        /// very end, with trailing whitespace allowed. For example, "..._yyyyMMdd_7" gives hour 7,
        /// shown as "07:00".
        /// </summary>
        private static readonly Regex SampleDateHourRegex = new Regex(@"_(\d{8})_(\d{1,2})\s*$", RegexOptions.Compiled);
        /// <summary>
        /// Matches eight digits after an underscore, followed by another underscore or the end. It
        /// is not anchored to the end, so the first such group wins. It is only tried after the
        /// hour pattern fails.
        /// </summary>
        private static readonly Regex SampleDateOnlyRegex = new Regex(@"_(\d{8})(?:_|\s*$)", RegexOptions.Compiled);

        /// <summary>Sets the "Last ..." heading text.</summary>
        private void UpdateHeading() {
            this.lblHeading.Text = "Interface Results  -  " + this.PeriodLabel();
        }

        /// <summary>The first day (inclusive) of the chosen period, based on today's date.</summary>
        private DateTime PeriodFromDate() {
            // Today at midnight. The query uses >=, so on day 15 the week period starts at day 8
            // 00:00 and includes today.
            DateTime today = DateTime.Today;
            switch (this._periodKey) {
                case "fortnight":
                    return today.AddDays(-14);
                case "month":
                    // AddMonths clamps to the shorter month's last day: from the 31st it lands on
                    // the 30th, or on the end of February.
                    return today.AddMonths(-1);
                case "quarter":
                    return today.AddMonths(-3);
                default:
                    return today.AddDays(-7);
            }
        }

        /// <summary>The label of the currently chosen period.</summary>
        private string PeriodLabel() {
            switch (this._periodKey) {
                case "fortnight":
                    return "Last 2 Weeks";
                case "month":
                    return "Last Month";
                case "quarter":
                    return "Last Quarter";
                default:
                    return "Last 7 Days";
            }
        }

        /// <summary>Shows the period menu under the calendar button.</summary>
        private void ibPeriod_Click(object sender, EventArgs e) {
            this.cmsPeriod.Show(this.ibPeriod, new Point(0, this.ibPeriod.Height));
        }

        /// <summary>Changes the period and reloads.</summary>
        private async void PeriodMenuItem_Click(object sender, EventArgs e) {
            if (this._busy)
                return;

            ToolStripMenuItem item = sender as ToolStripMenuItem;
            if (item == null)
                return;

            // Tag strings come from the designer menu items and must match the switch cases in
            // PeriodFromDate and PeriodLabel.
            string key = item.Tag as string;
            if (key == null)
                return;

            this._periodKey = key;
            await this.LoadAndProcessAsync();
        }

        // ------------------------------------------------------------------
        //  Processing
        // ------------------------------------------------------------------

        /// <summary>Re-checks for unprocessed Interface Results and loads their matching Laboratory Templates.</summary>
        private async void btnProcess_Click(object sender, EventArgs e) {
            if (this._busy)
                return;

            // Processing only. Unlike LoadAndProcessAsync it doesn't reload the table, so
            // HasLabReport values are those of the last load or refresh.
            this._busy = true;
            this.SetControlsEnabled(false);
            try {
                await this.ProcessAsync();
            }
            finally {
                this.SetControlsEnabled(true);
                this._busy = false;
            }
        }

        /// <summary>Loads (once) every visible Laboratory Template and the Interface Codes it is built from.</summary>
        private async Task EnsureTemplateCache() {
            if (this._templateCache != null)
                return;

            long companyID = Session.Company.CompanyID;

            var rows = await Task.Run(() => {
                IQueryable<Transaction> templates = new DatabaseContext().Transactions
                    .Where(t => t.Invoice.Company.CompanyID == companyID
                             && t.Invoice.IsTemplate
                             && t.Invoice.IsVisible
                             && t.Invoice.TransactionType.TransactionTypeID == LabTemplateTransactionTypeID
                             && t.InterfaceCode != "");

                return templates
                    .Select(t => new {
                        InvoiceID = t.Invoice.InvoiceID,
                        Description = t.Invoice.Description,
                        Code = t.InterfaceCode
                    }).ToList();
            });

            // Grouped per template Invoice. Description is taken from the first row, since all
            // rows of one invoice share it.
            this._templateCache = rows
                .GroupBy(r => r.InvoiceID)
                .Select(g => new LabTemplate {
                    InvoiceID = g.Key,
                    Description = g.First().Description,
                    InterfaceCodes = new HashSet<string>(
                        g.Select(x => (x.Code ?? "").Trim()).Where(c => c != ""),
                        StringComparer.OrdinalIgnoreCase)
                })
                .ToList();
        }

        /// <summary>Finds every unprocessed Interface Result, matches it to Laboratory Templates, and lists the matches.</summary>
        private async Task ProcessAsync() {
            // Only labs without a report are matched. Labs with a report get no entry in
            // _matchesByLab after the Clear below.
            List<string> labNumbers = this.GetLabNumbersToProcess();
            if (labNumbers.Count == 0) {
                this.lblStatus.Text = "-  No Lab Numbers to process.";
                return;
            }

            Cursor previousCursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;

            try {
                this.lblStatus.Text = "-  Building Laboratory Template cache...";
                await this.EnsureTemplateCache();

                this._matchesByLab.Clear();

                long companyID = Session.Company.CompanyID;
                int total = labNumbers.Count;

                this.progressBar.Style = ProgressBarStyle.Blocks;
                this.progressBar.Minimum = 0;
                // total is at least 1 here because of the early return above.
                this.progressBar.Maximum = total;
                this.progressBar.Value = 0;
                this.SetProgress(0, total);

                int processed = 0;
                foreach (string lab in labNumbers) {
                    processed++;
                    this.lblStatus.Text = string.Format("-  Processing {0}/{1}: {2}", processed, total, lab);

                    string labLocal = lab;
                    // One query per lab, run one after another. Only unprocessed, non-deleted
                    // results count.
                    List<string> interfaceCodes = await Task.Run<List<string>>(() => new DatabaseContext().InterfaceResults
                        .Where(r => r.Company.CompanyID == companyID && r.LabNumber == labLocal && !r.IsProcessed && !r.IsDeleted)
                        .Select(r => r.Code)
                        .ToList());

                    HashSet<string> codeSet = new HashSet<string>(
                        interfaceCodes.Select(c => (c ?? "").Trim()).Where(c => c != ""),
                        StringComparer.OrdinalIgnoreCase);

                    // A template matches when it shares at least one code with the lab: codes
                    // {"NA","k"} match a template with {"K","CL"} through K. An empty code set
                    // matches nothing.
                    List<LabTemplate> matches = codeSet.Count == 0
                        ? new List<LabTemplate>()
                        : this._templateCache.Where(t => t.InterfaceCodes.Overlaps(codeSet)).ToList();

                    this._matchesByLab[lab] = matches;

                    this.progressBar.Value = processed;
                    this.SetProgress(processed, total);
                }

                int matched = this._matchesByLab.Values.Sum(v => v.Count);
                this.lblStatus.Text = string.Format("-  {0}: processed {1} Lab Number(s); {2} matched template(s)", this.PeriodLabel(), labNumbers.Count, matched);
            }
            catch (Exception ex) {
                this.lblStatus.Text = "Error during processing. " + ex.Message;
            }
            finally {
                Cursor.Current = previousCursor;
            }
        }

        /// <summary>Lab Numbers shown in the table that do not yet have a Lab Report.</summary>
        private List<string> GetLabNumbersToProcess() {
            // Follows the grid's row order. A DBNull HasLabReport counts as no report.
            List<string> result = new List<string>();
            HashSet<string> seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

            foreach (DataGridViewRow row in this.dgvSummary.Rows) {
                if (row.IsNewRow)
                    continue;

                object hasReport = row.Cells[this.colHasLabReport.Name].Value;
                bool hasLabReport = hasReport is bool && (bool)hasReport;
                if (hasLabReport)
                    continue;

                string lab = InterfaceResultSummary.FormatNull(row.Cells[this.colLabNumber.Name].Value);
                if (lab != "" && seen.Add(lab))
                    result.Add(lab);
            }

            return result;
        }

        /// <summary>Opens the row's lab report when its Lab Report button is clicked.</summary>
        private async void dgvSummary_CellContentClick(object sender, DataGridViewCellEventArgs e) {
            if (e.RowIndex < 0)
                return;

            if (e.ColumnIndex == this.colOpenReport.Index)
                await this.OpenLabReportForRowAsync(e.RowIndex);
        }

        /// <summary>Lists the Laboratory Templates matched to the right-clicked Lab Number and creates a lab report from the chosen one.</summary>
        private async void labTemplates_Click(object sender, EventArgs e) {
            string lab = this._contextLab;
            if (string.IsNullOrEmpty(lab))
                return;

            Cursor previousCursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;

            List<LabTemplate> matches;
            try {
                this.lblStatus.Text = "-  Scanning templates for " + lab + "...";
                matches = await this.ScanTemplatesForLabAsync(lab);
            }
            catch (Exception ex) {
                MessageBox.Show(this, "Could not scan Laboratory Templates: " + ex.Message, "Laboratory Templates", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            finally {
                Cursor.Current = previousCursor;
            }

            if (matches.Count == 0) {
                MessageBox.Show(this, "No matched Laboratory Templates for '" + lab + "'.", "Laboratory Templates", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            ContextMenuStrip menu = new ContextMenuStrip();
            foreach (LabTemplate template in matches) {
                LabTemplate captured = template;
                string capturedLab = lab;
                ToolStripMenuItem item = new ToolStripMenuItem(captured.Description);
                // Each item captures its own template and lab, so every entry creates from the
                // template it shows.
                item.Click += async (s, args) => await this.CreateLabReportFromTemplate(captured, capturedLab);
                menu.Items.Add(item);
            }

            menu.Items.Add(new ToolStripSeparator());
            // Has no handler; choosing it just closes the menu.
            menu.Items.Add(new ToolStripMenuItem("Cancel"));
            menu.Show(Cursor.Position);
        }

        /// <summary>Matches a single Lab Number's unprocessed Interface Codes against the cached templates and stores the result.</summary>
        private async Task<List<LabTemplate>> ScanTemplatesForLabAsync(string labNumber) {
            await this.EnsureTemplateCache();

            long companyID = Session.Company.CompanyID;
            string labLocal = labNumber;
            List<string> codes = await Task.Run<List<string>>(() => new DatabaseContext().InterfaceResults
                .Where(r => r.Company.CompanyID == companyID && r.LabNumber == labLocal && !r.IsProcessed && !r.IsDeleted)
                .Select(r => r.Code)
                .ToList());

            HashSet<string> codeSet = new HashSet<string>(
                codes.Select(c => (c ?? "").Trim()).Where(c => c != ""),
                StringComparer.OrdinalIgnoreCase);

            List<LabTemplate> matches = codeSet.Count == 0
                ? new List<LabTemplate>()
                : this._templateCache.Where(t => t.InterfaceCodes.Overlaps(codeSet)).ToList();

            // Stores the lab's latest matches so Create All sees them.
            this._matchesByLab[labNumber] = matches;
            return matches;
        }

        /// <summary>When the Lab Report has been created, shows a View button that opens it in the Laboratory Report screen.</summary>
        private void dgvSummary_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e) {
            if (e.RowIndex < 0)
                return;

            if (e.ColumnIndex != this.colOpenReport.Index)
                return;

            DataGridViewRow row = this.dgvSummary.Rows[e.RowIndex];
            object hasReport = row.Cells[this.colHasLabReport.Name].Value;
            bool hasLabReport = hasReport is bool && (bool)hasReport;

            string lab = InterfaceResultSummary.FormatNull(row.Cells[this.colLabNumber.Name].Value);
            // The button text is empty when there is no report. A click on it still raises
            // CellContentClick, and OpenLabReportForRowAsync ignores it.
            e.Value = hasLabReport ? "View " + lab : "";
            e.FormattingApplied = true;
        }

        /// <summary>Opens the saved lab report for a row's Lab Number and refreshes the row afterwards.</summary>
        private async Task OpenLabReportForRowAsync(int rowIndex) {
            if (rowIndex < 0)
                return;

            DataGridViewRow row = this.dgvSummary.Rows[rowIndex];
            object hasReport = row.Cells[this.colHasLabReport.Name].Value;
            if (!(hasReport is bool) || !(bool)hasReport)
                return;

            string lab = InterfaceResultSummary.FormatNull(row.Cells[this.colLabNumber.Name].Value);
            if (lab == "")
                return;

            // Session.Invoice and ControlParameter are set only for the dialog and restored in
            // finally, even on an early return or an error.
            Invoice previousInvoice = Session.Invoice;
            string previousControlParameter = Session.ControlParameter;

            DatabaseContext db = new DatabaseContext();

            Cursor previousCursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;

            try {
                long companyID = Session.Company.CompanyID;

                // When several reports share the Lab Number, the newest by CreatedAt opens.
                Invoice labReport = await db.Invoices
                    .Where(i => i.InvoiceNumber == lab
                             && i.Company.CompanyID == companyID
                             && i.TransactionType.TransactionTypeID == LabTemplateTransactionTypeID
                             && !i.IsTemplate)
                    .OrderByDescending(i => i.CreatedAt)
                    .FirstOrDefaultAsync();

                if (labReport == null) {
                    MessageBox.Show(this, "No lab report found for '" + lab + "'.", "Open Lab Report", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                // Open the saved lab report itself in a Transaction Detail window.
                Session.Invoice = labReport;
                Session.ControlParameter = "LAB";

                Transactions.Controls.TransactionDetail transactionDetail = new Transactions.Controls.TransactionDetail {
                    Dock = DockStyle.Fill
                };

                Form owner = this.FindForm();
                Form host = new Form {
                    Text = "Lab Report - " + lab,
                    StartPosition = FormStartPosition.CenterScreen,
                    WindowState = FormWindowState.Maximized
                };
                host.Controls.Add(transactionDetail);

                // Restored before ShowDialog so the modal window doesn't open under a wait cursor;
                // finally restores it again.
                Cursor.Current = previousCursor;
                host.ShowDialog(owner);
            }
            catch (Exception ex) {
                MessageBox.Show(this, "Could not open the lab report: " + ex.Message, "Open Lab Report", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally {
                Cursor.Current = previousCursor;
                Session.Invoice = previousInvoice;
                Session.ControlParameter = previousControlParameter;
            }

            // Runs after the dialog closes, and also when no report was found or opening failed.
            await this.RefreshLabRowAsync(lab);
        }

        /// <summary>Paints the centred "Scanning, please wait..." / "No Results for this Period" banner when the grid is empty.</summary>
        private void dgvSummary_Paint(object sender, PaintEventArgs e) {
            // The banner is drawn only while the grid has no rows; with rows the normal grid paint
            // is left alone.
            if (this.dgvSummary.Rows.Count > 0)
                return;

            string message = this._loading ? "Scanning, please wait..." : "No Results for this Period";
            Color color = this._loading ? Color.FromArgb(96, 96, 96) : Color.Black;

            // Draw the icon with the icon-button glyph font.
            Font textFont = this.btnProcess.Font;
            string glyph = IconButton.GetGlyph(this._loading ? IconType.search : IconType.infoCircle);

            // The glyph font is two points larger than the text and is disposed by the using. The
            // text font is borrowed from btnProcess and must not be disposed here.
            using (Font iconFont = IconButton.GetGlyphFont(textFont.SizeInPoints + 2f, IconWeight.Default)) {
                Size textSize = TextRenderer.MeasureText(e.Graphics, message, textFont, Size.Empty, TextFormatFlags.NoPadding);
                Size iconSize = TextRenderer.MeasureText(e.Graphics, glyph, iconFont, Size.Empty, TextFormatFlags.NoPadding);

                const int gap = 6;
                Rectangle client = this.dgvSummary.ClientRectangle;
                int contentWidth = iconSize.Width + gap + textSize.Width;
                // The icon, the 6 px gap and the text are centred as one block. A 876 px wide grid
                // with a 16 px icon and 200 px of text gives 222 px of content starting at x =
                // 327.
                int x = client.Left + (client.Width - contentWidth) / 2;
                int centerY = client.Top + client.Height / 2;

                Rectangle iconRect = new Rectangle(x, centerY - iconSize.Height / 2, iconSize.Width, iconSize.Height);
                Rectangle textRect = new Rectangle(x + iconSize.Width + gap, centerY - textSize.Height / 2, textSize.Width, textSize.Height);

                TextRenderer.DrawText(e.Graphics, glyph, iconFont, iconRect, color, TextFormatFlags.NoPadding);
                TextRenderer.DrawText(e.Graphics, message, textFont, textRect, color, TextFormatFlags.NoPadding);
            }
        }

        /// <summary>Right-clicking a row selects it and opens the row context menu even if the row was not already selected.</summary>
        private void dgvSummary_MouseDown(object sender, MouseEventArgs e) {
            if (e.Button != MouseButtons.Right)
                return;

            DataGridView.HitTestInfo hit = this.dgvSummary.HitTest(e.X, e.Y);
            if (hit.RowIndex < 0)
                return;

            DataGridViewRow row = this.dgvSummary.Rows[hit.RowIndex];
            // An already selected row keeps the current multi-selection, so Delete can act on all
            // of it; otherwise the click replaces the selection.
            if (!row.Selected) {
                this.dgvSummary.ClearSelection();
                row.Selected = true;
            }

            // Row commands read this value rather than the selection. Right-clicking outside any
            // row leaves the previous value in place.
            this._contextLab = InterfaceResultSummary.FormatNull(row.Cells[this.colLabNumber.Name].Value);
            this.cmsRow.Show(this.dgvSummary, e.Location);
        }

        /// <summary>Opens the Interface Result List scoped to the chosen Lab Number.</summary>
        private void viewInterfaceResults_Click(object sender, EventArgs e) {
            if (string.IsNullOrEmpty(this._contextLab))
                return;

            try {
                Transactions.Controls.InterfaceResultList list = new Transactions.Controls.InterfaceResultList {
                    Dock = DockStyle.Fill,
                    LabNumber = this._contextLab
                };

                // Open as a sizable 80%-of-parent window (not maximized).
                Form owner = this.FindForm();
                Form host = new Form {
                    Text = "Interface Results - " + this._contextLab,
                    StartPosition = FormStartPosition.Manual
                };

                // 80% of the owner's bounds, centred on it: an owner 1000×800 at (0,0) gives
                // 800×640 at (100,80). Without an owner form, the screen's working area is used.
                Rectangle parentBounds = owner != null ? owner.Bounds : Screen.FromControl(this).WorkingArea;
                host.Size = new Size((int)(parentBounds.Width * 0.8), (int)(parentBounds.Height * 0.8));
                host.Location = new Point(
                    parentBounds.Left + (parentBounds.Width - host.Width) / 2,
                    parentBounds.Top + (parentBounds.Height - host.Height) / 2);
                host.Controls.Add(list);
                // Shown modeless (not ShowDialog): still stays above `owner` because host is owned by `owner`,
                // and the operator can keep working on this screen behind it.
                host.Show(owner);
            }
            catch (Exception ex) {
                MessageBox.Show("Could not open the interface results viewer: " + ex.Message, "Interface Results", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// The rows operated on by a row command: every row the operator selected (they can be
        /// multi-selected when deleting), falling back to the right-clicked row when nothing is
        /// selected. Distinct, non-blank, in display order.
        /// </summary>
        private List<string> GetSelectedLabNumbers() {
            List<string> result = new List<string>();
            HashSet<string> seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

            foreach (DataGridViewRow row in this.dgvSummary.SelectedRows) {
                if (row.IsNewRow)
                    continue;
                string lab = InterfaceResultSummary.FormatNull(row.Cells[this.colLabNumber.Name].Value);
                if (lab != "" && seen.Add(lab))
                    result.Add(lab);
            }

            // Nothing selected: fall back to the row the operator right-clicked.
            if (result.Count == 0 && !string.IsNullOrEmpty(this._contextLab) && seen.Add(this._contextLab))
                result.Add(this._contextLab);

            return result;
        }

        /// <summary>
        /// Platform Operators only. Hard-deletes the saved lab report Invoice(s) for the selected
        /// Lab Number(s), plus the Transactions, Reports, Attachments and Notifications saved against
        /// them, after a confirmation. The interface results are kept so the reports can be
        /// re-created, and the rows are refreshed afterwards.
        /// </summary>
        private async void deleteLabReport_Click(object sender, EventArgs e) {
            if (this._busy)
                return;

            List<string> labs = this.GetSelectedLabNumbers();
            if (labs.Count == 0)
                return;

            // The role is checked again at click time, not only when the menu was built.
            if (!InterfaceResultSummary.IsPlatformOperator())
                return;

            this._busy = true;
            this.SetControlsEnabled(false);

            Cursor previousCursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;

            try {
                // The invoices to remove are the saved Laboratory Report invoices for the selected Lab Numbers.
                long companyID = Session.Company.CompanyID;
                DatabaseContext db = new DatabaseContext();
                string connString = db.Database.Connection.ConnectionString;

                // Gather the matching (non-template) lab-report invoice IDs over ADO.NET.
                List<long> invoiceIDs = new List<long>();
                // Holds only labs with at least one report. These drive the confirmation text and
                // the rows refreshed afterwards.
                HashSet<string> reportedLabs = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                using (SqlConnection con = Db.NewConnection(connString)) {
                    await con.OpenAsync();

                    foreach (string lab in labs) {
                        using (SqlCommand cmd = new SqlCommand(
                            "SELECT InvoiceID FROM Invoices WHERE InvoiceNumber = @Lab "
                          + "AND Company_CompanyID = @CompanyID "
                          + "  AND TransactionType_TransactionTypeID = @LabTypeID "
                          + "  AND ISNULL(IsTemplate, 0) = 0", con)) {
                            cmd.Parameters.AddWithValue("@Lab", lab);
                            cmd.Parameters.AddWithValue("@CompanyID", companyID);
                            cmd.Parameters.AddWithValue("@LabTypeID", LabTemplateTransactionTypeID);
                            cmd.CommandTimeout = 120;
                            using (SqlDataReader reader = await cmd.ExecuteReaderAsync()) {
                                while (await reader.ReadAsync()) {
                                    invoiceIDs.Add(reader.GetInt64(0));
                                    reportedLabs.Add(lab);
                                }
                            }
                        }
                    }
                }

                // IDs are gathered before asking, so the confirmation states the exact number of
                // reports.
                if (invoiceIDs.Count == 0) {
                    MessageBox.Show(this, "No Lab Report found for the " + labs.Count + " selected Lab Number(s).\r\n\r\nNothing to delete.",
                        "Delete Lab Report", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                string labsText = reportedLabs.Count == 1 ? "'" + reportedLabs.First() + "'" : reportedLabs.Count + " Lab Number(s)";

                DialogResult confirm = MessageBox.Show(this,
                    "Permanently delete " + invoiceIDs.Count + " Lab Report(s) for " + labsText + " and all associated "
                  + "Transactions, Reports, Attachments and Notifications?\r\n\r\n"
                  + "The interface results for these Lab Numbers are kept, so the reports can be re-created.\r\n\r\n"
                  + "This cannot be undone.",
                    "Delete Lab Report", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);

                if (confirm != DialogResult.Yes)
                    return;

                // Hard-delete each report's saved children and the Invoice itself (ADO.NET, in FK order).
                using (SqlConnection con = Db.NewConnection(connString)) {
                    await con.OpenAsync();

                    foreach (long invoiceID in invoiceIDs) {
                        // Children are deleted before the Invoice row they reference, and
                        // Attachments before NotificationPayloads because they are found through
                        // the payloads; reordering can hit foreign-key errors. Each invoice gets
                        // its own batch, in its own transaction, so a failed delete keeps all of it.
                        using (SqlTransaction tx = con.BeginTransaction())
                        using (SqlCommand cmd = new SqlCommand(
                            "DELETE FROM TransactionGroups WHERE Invoice_InvoiceID = @ID;"
                          + "DELETE FROM Transactions WHERE Invoice_InvoiceID = @ID;"
                          + "DELETE FROM Reports WHERE Invoice_InvoiceID = @ID;"
                          + "DELETE FROM Attachments WHERE NotificationPayload_NotificationPayloadID IN "
                          + "    (SELECT NotificationPayloadID FROM NotificationPayloads WHERE Invoice_InvoiceID = @ID);"
                          + "DELETE FROM NotificationPayloads WHERE Invoice_InvoiceID = @ID;"
                          + "DELETE FROM InvoiceCollections WHERE ChildInvoice_InvoiceID = @ID OR ParentInvoice_InvoiceID = @ID;"
                          + "DELETE FROM rpt.LabResultFact WHERE LabReportID = @ID;"
                          + "DELETE FROM Invoices WHERE InvoiceID = @ID", con, tx)) {
                            cmd.Parameters.AddWithValue("@ID", invoiceID);
                            cmd.CommandTimeout = 200;
                            await cmd.ExecuteNonQueryAsync();
                            tx.Commit();
                        }
                    }
                }

                this.lblStatus.Text = string.Format("-  Deleted {0} Lab Report(s) for {1} Lab Number(s).", invoiceIDs.Count, reportedLabs.Count);
                // Labs without a report were not touched and are not refreshed.
                foreach (string lab in reportedLabs)
                    await this.RefreshLabRowAsync(lab);
            }
            catch (Exception ex) {
                MessageBox.Show(this, "Could not delete the lab report(s): " + ex.Message, "Delete Lab Report", MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.lblStatus.Text = "Error deleting lab report(s). " + ex.Message;
            }
            finally {
                Cursor.Current = previousCursor;
                this.SetControlsEnabled(true);
                this._busy = false;
            }
        }

        /// <summary>
        /// Creates a Lab Report from a Laboratory Template: builds a
        /// <see cref="Transactions.Controls.NewTransaction"/> and asks it to CreateFromTemplate with the
        /// default client and affiliate from the developer settings
        /// (<c>DefaultClientID</c> / <c>DefaultAffiliateID</c>) and the Lab Number.
        /// </summary>
        private async Task CreateLabReportFromTemplate(LabTemplate template, string labNumber) {
            try {
                long companyID = Session.Company.CompanyID;

                // Default client/affiliate are mandatory for creating lab reports; resolve and
                // validate them up front so the user is told clearly if they are not configured.
                // They live in Developer settings.
                long clientID = GetDeveloperLong("DefaultClientID");
                long affiliateID = GetDeveloperLong("DefaultAffiliateID");

                // A missing, non-numeric or zero setting reads as 0, and negative IDs are rejected
                // too.
                if (clientID <= 0 || affiliateID <= 0) {
                    MessageBox.Show(this,
                        "DefaultClientID and DefaultAffiliateID must be set in the Developer settings to create a lab report from a template.",
                        "New Lab Report", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                DatabaseContext db = new DatabaseContext();

                // Make sure the configured client/affiliate actually belong to this company.
                if (!await db.Clients.AnyAsync(c => c.ClientID == clientID && c.Company.CompanyID == companyID)) {
                    MessageBox.Show(this,
                        "The configured DefaultClientID (" + clientID + ") does not belong to this company.",
                        "New Lab Report", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                if (!await db.Affiliates.AnyAsync(a => a.AffiliateID == affiliateID && a.Company.CompanyID == companyID)) {
                    MessageBox.Show(this,
                        "The configured DefaultAffiliateID (" + affiliateID + ") does not belong to this company.",
                        "New Lab Report", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                Transactions.Controls.NewTransaction newTransaction = new Transactions.Controls.NewTransaction {
                    Dock = DockStyle.Fill
                };
                // Called before the control is added to the host and shown.
                newTransaction.SuppressAutoLoad();

                Form owner = this.FindForm();
                Form host = new Form {
                    Text = "New Lab Report - " + template.Description,
                    StartPosition = FormStartPosition.CenterScreen,
                    WindowState = FormWindowState.Maximized
                };
                host.Controls.Add(newTransaction);

                // Show the form immediately; then build the lab report and display it as soon as it is ready.
                host.Shown += async (s, ev) => {
                    try {
                        await newTransaction.CreateFromTemplate(template.InvoiceID, clientID, affiliateID, labNumber);
                    }
                    catch (Exception ex) {
                        MessageBox.Show(host, "Could not create the lab report: " + ex.Message, "New Lab Report", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                };

                // Once the dialog closes, the row is refreshed whether or not a report was saved.
                host.ShowDialog(owner);

                // Re-check whether a Lab Report now exists for this Lab Number.
                await this.RefreshLabRowAsync(labNumber);
            }
            catch (Exception ex) {
                MessageBox.Show(this, "Could not create the lab report: " + ex.Message, "New Lab Report", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Creates a Lab Report for <b>every</b> sample Lab Number that has exactly one matching
        /// Laboratory Template and no Lab Report yet. Asks for confirmation first; each report is
        /// built server-side with its interface values synced, calculations run and result analysis
        /// updated.
        /// </summary>
        private async void btnCreateAll_Click(object sender, EventArgs e) {
            await this.CreateAllMatchedAsync();
        }

        private async Task CreateAllMatchedAsync() {
            // Only checks _busy and never sets it, since the work runs in the background job.
            if (this._busy)
                return;

            long clientID = GetDeveloperLong("DefaultClientID");
            long affiliateID = GetDeveloperLong("DefaultAffiliateID");

            if (clientID <= 0 || affiliateID <= 0) {
                MessageBox.Show(this, "DefaultClientID and DefaultAffiliateID must be set in the Developer settings to create lab reports from templates.", "Create All Matched", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            long companyID = Session.Company.CompanyID;
            DatabaseContext db = new DatabaseContext();

            if (!await db.Clients.AnyAsync(c => c.ClientID == clientID && c.Company.CompanyID == companyID)
                || !await db.Affiliates.AnyAsync(a => a.AffiliateID == affiliateID && a.Company.CompanyID == companyID)) {
                MessageBox.Show(this, "The configured DefaultClientID / DefaultAffiliateID does not belong to this company.", "Create All Matched", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // Group the unambiguous unreported Lab Numbers by their single matching template.
            Dictionary<long, List<string>> groups = new Dictionary<long, List<string>>();
            Dictionary<long, string> templateNames = new Dictionary<long, string>();
            int skippedReported = 0;
            int skippedMultiple = 0;
            int skippedNonSample = 0; // calibration, blank or QC rows are not samples

            foreach (DataGridViewRow row in this.dgvSummary.Rows) {
                if (row.IsNewRow)
                    continue;

                string lab = InterfaceResultSummary.FormatNull(row.Cells[this.colLabNumber.Name].Value);
                // Labs with no entry (Process not run since the last load) or no matches are
                // skipped without being counted in any of the totals below.
                if (lab == "" || !this._matchesByLab.TryGetValue(lab, out List<LabTemplate> matches) || matches == null || matches.Count == 0)
                    continue;

                // Only sample Lab Numbers are created; without a configured sample pattern,
                // fall back to a six-digit prefix followed by a dash.
                Regex labPattern = this.SampleLabPattern();
                // With a pattern configured, LoadSummary has already removed non-matching rows.
                // The six-digits-and-dash fallback is what usually drives skippedNonSample; for
                // example, "123456-A" counts as a sample.
                bool isSample = labPattern != null
                    ? labPattern.IsMatch(lab)
                    : Regex.IsMatch(lab, @"^\d{6}-");
                if (!isSample) {
                    skippedNonSample++;
                    continue;
                }

                // Checked after the sample test, so a reported non-sample row counts as
                // non-sample, not as reported.
                object hasReport = row.Cells[this.colHasLabReport.Name].Value;
                if (hasReport is bool && (bool)hasReport) {
                    skippedReported++;
                    continue;
                }

                // A lab that matches several templates is left for the operator to pick through
                // the row menu.
                if (matches.Count > 1) {
                    skippedMultiple++;
                    continue;
                }

                LabTemplate t = matches[0];
                if (!groups.ContainsKey(t.InvoiceID)) {
                    groups[t.InvoiceID] = new List<string>();
                    templateNames[t.InvoiceID] = t.Description;
                }

                groups[t.InvoiceID].Add(lab);
            }

            int totalToCreate = groups.Values.Sum(g => g.Count);

            if (totalToCreate == 0) {
                MessageBox.Show(this, "Nothing to create: " + skippedReported + " already have a lab report, " + skippedMultiple + " match more than one template, " + skippedNonSample + " are blank/QC rows.\r\n\r\nRun Process first if no templates have been matched yet.",
                    "Create All Matched", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            string breakdown = string.Join("\r\n", groups.Select(g => "    " + templateNames[g.Key] + ":  " + g.Value.Count + " lab number(s)"));

            DialogResult confirm = MessageBox.Show(this,
                "Create " + totalToCreate + " lab report(s) from the matched Laboratory Template(s)?\r\n\r\n"
                + breakdown + "\r\n\r\n"
                + "Skipping: " + skippedReported + " already reported, " + skippedMultiple + " multi-matched, " + skippedNonSample + " blank/QC row(s).\r\n\r\n"
                + "Each report is created server-side with its interface values synced, calculations run and result analysis updated.",
                "Create All Matched", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);

            if (confirm != DialogResult.Yes)
                return;

            // Hand the work to a background job so the operator can carry on using the system while the
            // lab reports are created and calculated; progress shows here and finishes asynchronously.
            Func<Action<BackgroundJobProgress>, CancellationToken, Task<BackgroundJobResult>> jobBody =
                (report, token) => InterfaceResultSummary.RunCreateAllJob(groups, clientID, affiliateID, totalToCreate, report, token);

            // TryStart returns false while any background job runs.
            if (!BackgroundJobService.TryStart("Create Lab Reports", jobBody)) {
                MessageBox.Show(this, "A background job is already running. Please wait for it to finish before starting another.", "Create All Matched", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            this.SetJobUiActive(true);
            this.lblStatus.Text = "-  Creating " + totalToCreate + " lab report(s) in the background. You can carry on working — progress is shown here and on the status bar at the bottom, and you'll be notified when it's done.";
        }

        /// <summary>Creates lab reports chunk by chunk, records counts into a summary, and reports progress + an ETA as it goes.</summary>
        /// <param name="groups">Template to unreported Lab Numbers.</param>
        /// <param name="clientID">Default client ID.</param>
        /// <param name="affiliateID">Default affiliate ID.</param>
        /// <param name="totalToCreate">Total Lab Reports being created.</param>
        /// <param name="report">Used to send live progress (done/total, elapsed) back to the UI.</param>
        /// <param name="token">Cancellation request, checked between chunks (work so far is kept).</param>
        private static async Task<BackgroundJobResult> RunCreateAllJob(Dictionary<long, List<string>> groups, long clientID, long affiliateID, int totalToCreate, Action<BackgroundJobProgress> report, System.Threading.CancellationToken token) {
            int done = 0;
            int created = 0;
            int skipped = 0;
            int failedCount = 0;
            int totalTestsRead = 0;
            int totalCalculations = 0;
            bool cancelled = false;
            List<string> errors = new List<string>();
            System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew();

            report(new BackgroundJobProgress { Done = 0, Total = totalToCreate, Elapsed = watch.Elapsed, StatusText = "Starting..." });

            foreach (KeyValuePair<long, List<string>> group in groups) {
                List<string> labs = group.Value;

                int offset = 0;
                while (offset < labs.Count) {
                    // Cancellation is checked only before a chunk is sent, so a chunk already in
                    // flight completes and its outcomes are counted. This break leaves only the
                    // inner loop; the cancelled flag ends the outer one.
                    if (token.IsCancellationRequested) {
                        cancelled = true;
                        break;
                    }

                    // Labs go to the API ten at a time per template. For example, 23 labs are sent
                    // as 10, 10 and 3, with offset stepping 0, 10, 20.
                    List<string> chunk = labs.Skip(offset).Take(10).ToList();

                    KeyValuePair<bool, string> response = new KeyValuePair<bool, string>(false, "");
                    // Up to three calls per chunk, waiting 2 s after the first failure and 4 s
                    // after the second. No wait follows the last attempt, and only the final
                    // response is kept.
                    for (int attempt = 1; attempt <= 3; attempt++) {
                        response = await Laboratory.CreateInterfaceReports(group.Key, clientID, affiliateID, chunk);
                        if (response.Key)
                            break;
                        if (attempt < 3)
                            await Task.Delay(2000 * attempt);
                    }

                    // A chunk that failed all three attempts counts every lab in it as failed. The
                    // error line names only the chunk's first Lab Number.
                    if (!response.Key) {
                        failedCount += chunk.Count;
                        errors.Add("Chunk " + chunk[0] + "... (" + 3 + " attempts): " + response.Value);
                    }
                    else {
                        try {
                            List<Laboratory.CreateReportOutcome> outcomes = JsonConvert.DeserializeObject<List<Laboratory.CreateReportOutcome>>(response.Value) ?? new List<Laboratory.CreateReportOutcome>();
                            foreach (Laboratory.CreateReportOutcome o in outcomes) {
                                // Outcome strings compare case-sensitively. Any value other than
                                // "created" or "skipped" counts as a failure and records the lab's
                                // error.
                                if (o.Outcome == "created") {
                                    created++;
                                    totalTestsRead += o.TestsRead;
                                    totalCalculations += o.Calculations;
                                }
                                else if (o.Outcome == "skipped") {
                                    skipped++;
                                }
                                else {
                                    failedCount++;
                                    errors.Add(o.LabNumber + ": " + o.Error);
                                }
                            }
                        }
                        catch {
                            // A response that can't be read as the outcome list counts the whole
                            // chunk as failed.
                            failedCount += chunk.Count;
                            errors.Add("Chunk " + chunk[0] + "...: unreadable response: " + response.Value);
                        }
                    }

                    // done advances by the chunk size whatever the outcomes were, so progress
                    // reaches the total even when chunks fail. Math.Min keeps Done from passing
                    // Total.
                    done += chunk.Count;
                    report(new BackgroundJobProgress { Done = Math.Min(done, totalToCreate), Total = totalToCreate, Elapsed = watch.Elapsed, StatusText = "Creating lab reports..." });

                    offset += 10;
                }

                if (cancelled)
                    break;
            }

            watch.Stop();

            string benchmark = created + " case(s), " + totalCalculations + " calculation(s), " + totalTestsRead + " test value(s) read/processed in " + FormatDuration(watch.Elapsed) + ".";
            // "Not attempted" is totalToCreate minus done: with 50 to create and 30 done at cancel
            // time, it shows 20.
            string summary = (cancelled ? "Cancelled before finishing.\r\n\r\n" : "") + "Benchmark: " + benchmark + "\r\n\r\n"
                           + "Lab reports created (cases): " + created + "\r\n"
                           + "Calculations run: " + totalCalculations + "\r\n"
                           + "Test values read/processed: " + totalTestsRead + "\r\n"
                           + "Skipped (already existed): " + skipped + "\r\n"
                           + "Failed: " + failedCount
                           + (cancelled ? "\r\nNot attempted (cancelled): " + Math.Max(0, totalToCreate - done) : "")
                           + "\r\nTotal time: " + FormatDuration(watch.Elapsed);

            // Only the first ten error lines go into the summary.
            if (errors.Count > 0)
                summary += "\r\n\r\nFirst error(s):\r\n" + string.Join("\r\n", errors.Take(10));

            if (cancelled)
                summary += "\r\n\r\nRe-run Create All Matched to finish the rest.";

            // Success is always true here. Failures are reported through HadErrors and the summary
            // text; cancellation is reported only in the summary.
            return new BackgroundJobResult {
                Title = "Create Lab Reports",
                Success = true,
                HadErrors = failedCount > 0,
                Summary = summary
            };
        }

        /// <summary>Formats a duration as a human-readable "1h 23m" / "5m 4s" / "12s".</summary>
        private static string FormatDuration(TimeSpan span) {
            // Examples: 5025 s gives "1h 23m", 304 s gives "5m 4s", 0.4 s gives "1s". Seconds are
            // truncated, and anything under a second shows as 1s.
            if (span.TotalHours >= 1)
                return ((int)span.TotalHours) + "h " + span.Minutes + "m";
            if (span.TotalMinutes >= 1)
                return ((int)span.TotalMinutes) + "m " + span.Seconds + "s";
            return Math.Max(1, span.Seconds) + "s";
        }

        /// <summary>Re-queries (and re-matches) a single Lab Number's row after its lab report was created.</summary>
        private async Task RefreshLabRowAsync(string labNumber) {
            if (string.IsNullOrEmpty(labNumber))
                return;

            object dataSource = this.dgvSummary.DataSource;
            DataTable table = dataSource as DataTable;
            if (table == null)
                return;

            Cursor previousCursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;

            try {
                this.lblStatus.Text = "-  Refreshing " + labNumber + "...";

                string connString = new DatabaseContext().Database.Connection.ConnectionString;

                DataTable one = new DataTable();
                using (SqlConnection con = Db.NewConnection(connString)) {
                    SqlCommand cmd = new SqlCommand(BuildSummarySql(true), con);
                    cmd.Parameters.AddWithValue("@CompanyID", Session.Company.CompanyID);
                    cmd.Parameters.AddWithValue("@LabTypeID", LabTemplateTransactionTypeID);
                    cmd.Parameters.AddWithValue("@FromDate", this.PeriodFromDate());
                    cmd.Parameters.AddWithValue("@Lab", labNumber);
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandTimeout = 120;

                    await con.OpenAsync();

                    SqlDataAdapter adapter = new SqlDataAdapter(cmd);
                    await Task.Run(() => adapter.Fill(one));
                }
                InterfaceResultSummary.AddSampleDateTimeColumns(one);

                // Find the CURRENT row for this Lab Number in the live table and refresh its cells.
                DataRow target = null;
                foreach (DataRow r in table.Rows) {
                    if (string.Equals(InterfaceResultSummary.FormatNull(r["LabNumber"]), labNumber, StringComparison.OrdinalIgnoreCase)) {
                        target = r;
                        break;
                    }
                }

                // If the refresh query returned nothing, or the lab isn't in the table, the row
                // keeps its old values. Only columns present in both tables are copied, which is
                // why AddSampleDateTimeColumns runs on the fresh table first.
                if (target != null && one.Rows.Count > 0) {
                    DataRow fresh = one.Rows[0];
                    foreach (DataColumn col in table.Columns) {
                        if (one.Columns.Contains(col.ColumnName))
                            target[col.ColumnName] = fresh[col.ColumnName];
                    }
                }

                // Re-matching after the cell update keeps _matchesByLab in step with the row. For
                // example, a lab whose report was just deleted gets its template matches back for
                // Create All.
                await this.RematchLabAsync(labNumber);

                this.lblStatus.Text = "-  Refreshed " + labNumber;
            }
            catch (Exception ex) {
                this.lblStatus.Text = "Error refreshing row. " + ex.Message;
            }
            finally {
                Cursor.Current = previousCursor;
            }
        }

        /// <summary>Re-runs the matching for a single Lab Number against the cached templates, refreshing its <c>_matchesByLab</c> entry.</summary>
        private async Task RematchLabAsync(string labNumber) {
            await this.ScanTemplatesForLabAsync(labNumber);
        }

        /// <summary>Reads a single long value from the developer settings object, returning 0 when unavailable.</summary>
        private static long GetDeveloperLong(string propertyName) {
            try {
                dynamic dev = Session.Developer;
                if (dev == null)
                    return 0L;

                // A missing key, non-numeric text or any exception gives 0, which callers treat as
                // not configured.
                dynamic value = dev[propertyName];
                if (value == null)
                    return 0L;

                return long.TryParse(value.ToString(), out long id) ? id : 0L;
            }
            catch {
                return 0L;
            }
        }

        /// <summary>Reads a single boolean value from the developer settings object, returning <paramref name="defaultValue"/> when unavailable.</summary>
        private static bool GetDeveloperBool(string propertyName, bool defaultValue) {
            try {
                dynamic dev = Session.Developer;
                if (dev == null)
                    return defaultValue;

                dynamic value = dev[propertyName];
                if (value == null)
                    return defaultValue;

                // bool.TryParse accepts "true"/"false" in any case; "1" or "yes" give the default.
                return bool.TryParse(value.ToString().Trim(), out bool b) ? b : defaultValue;
            }
            catch {
                return defaultValue;
            }
        }

        /// <summary>Updates the progress label.</summary>
        private void SetProgress(int current, int total) {
            // Rounded: 1/3 shows 33% and 2/3 shows 67%. A zero total shows 0% instead of dividing
            // by zero.
            int percent = total > 0 ? (int)Math.Round(current * 100.0 / total) : 0;
            this.lblProgress.Text = string.Format("{0}/{1}  {2}%", current, total, percent);
        }

        /// <summary>Switches the progress bar to a continuous animation while a long scan is running.</summary>
        private void StartIndeterminate() {
            this.lblProgress.Text = "Loading...";
            this.progressBar.Style = ProgressBarStyle.Marquee;
            this.progressBar.MarqueeAnimationSpeed = 30;
        }

        /// <summary>Parks the animated progress bar back to a static state once the scan finishes.</summary>
        private void StopIndeterminate() {
            // Speed 0 stops the marquee animation, and the Value reset makes the next Blocks run
            // start empty.
            this.progressBar.MarqueeAnimationSpeed = 0;
            this.progressBar.Style = ProgressBarStyle.Blocks;
            this.progressBar.Value = 0;
        }

        /// <summary>Enables or disables the action buttons and period menu while busy.</summary>
        private void SetControlsEnabled(bool enabled) {
            // Process and Create All also need rows from the last load.
            this.btnProcess.Enabled = enabled && this._hasRows;
            this.btnCreateAll.Enabled = enabled && this._hasRows;
            this.ibPeriod.Enabled = enabled;
            this.ibRefresh.Enabled = enabled;
        }

        /// <summary>Returns the string value of a grid cell, treating DBNull as empty.</summary>
        private static string FormatNull(object obj) {
            return obj == null || obj == DBNull.Value ? "" : obj.ToString();
        }
    }
}
