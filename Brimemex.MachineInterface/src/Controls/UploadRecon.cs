/*
 * A WinForms user control that lists reconciliation items, one per unresolved site label, each
 * carrying its held results. A second grid drills into the results of a single item. Items arrive
 * either from a host calling SetItems or, when launched with the pending-classifications
 * parameter, from UploadPipeline.CollectPendingAsync after the control loads. Resolving asks once
 * for a dropdown through DropdownPicker, stamps its description and value onto the chosen results
 * and posts them per item through RecordImporter, while ignoring writes audit lines and labels
 * through IgnoreStore. Both paths finish in RemoveRows, which drops emptied items, moves a source
 * file once no listed item still references it, and raises AllResolved when the list empties.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Brimemex.Core.Entities;
using Brimemex.MachineInterface.Api;
using Brimemex.MachineInterface.Configuration;
using Brimemex.MachineInterface.Forms;
using Brimemex.MachineInterface.Models;
using Brimemex.MachineInterface.Processing;

namespace Brimemex.MachineInterface.Controls
{
    /// <summary>
    /// The manual-resolution surface: a grid of unresolved site names whose results can be
    /// resolved to a site and imported, or ignored. Clicking View Results drills into the
    /// results of just that site within the same control.
    /// </summary>
    public class UploadRecon : UserControl
    {
        /// <summary>
        /// Designer container that owns the binding sources and context menus; it is disposed in
        /// Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;

        public UploadRecon()
        {
            InitializeComponent();
            // The grid is bound to this one BindingList instance, so add and remove notifications
            // from SetItems and RemoveRows update dgvRecon; the list is mutated in place and never
            // replaced.
            reconBindingSource.DataSource = _items;

            // Captured after InitializeComponent has set the designer text, so ShowGrid can
            // restore it after ShowResults or the loading messages overwrite the heading.
            _gridHeading = lblHeading.Text;

            // The host passes the launch mode through ControlParameter.
            Load += UploadRecon_Load;
        }

        private void UploadRecon_Load(object sender, EventArgs e)
        {
            // Null becomes empty, then whitespace and any leading dashes or slashes are stripped,
            // so "--pending-classifications" and "/Pending-Classifications" both match the
            // comparison below.
            var arg = (Session.ControlParameter ?? string.Empty).Trim()
                .TrimStart('-', '/');
            // Any other parameter leaves the list empty until a host calls SetItems.
            if (!string.Equals(arg, "pending-classifications",
                    StringComparison.OrdinalIgnoreCase))
                return;

            // Collect the pending classifications once the control is shown.
            BeginInvoke(new Action(async () => await LoadPendingAsync()));
        }

        /// <summary>
        /// Posted from Load through BeginInvoke, so it starts on the UI thread once the handle
        /// exists; the collection runs on the thread pool and the await resumes on the UI thread,
        /// which lets it touch the labels afterwards.
        /// </summary>
        private async System.Threading.Tasks.Task LoadPendingAsync()
        {
            // A null upload mode in the session falls back to ImportMode.Add; the cast applies to
            // every later import through Mode.
            Mode = (ImportMode)(Session.InterfaceUploadMode ?? (int)ImportMode.Add);
            lblHeading.Text = "Loading pending classifications...";
            List<ReconItem> pending;
            try
            {
                // Task.Run unwraps the async lambda into a task of the list, and
                // CancellationToken.None means the collection cannot be cancelled from here.
                pending = await System.Threading.Tasks.Task.Run(() => UploadPipeline.CollectPendingAsync(System.Threading.CancellationToken.None));
            }
            catch (Exception ex)
            {
                // The control may have been closed while the collection was running, so no label
                // is touched once it is disposed.
                if (IsDisposed) return;
                lblHeading.Text = "Could not load pending classifications: "
                    + ex.Message;
                return;
            }
            if (IsDisposed) return;

            // SetItems switches back to the list view, which restores _gridHeading, so the count
            // heading must be written after it.
            SetItems(pending);
            // For example, three collected items give "Pending Classifications: 3 site(s) awaiting
            // classification".
            lblHeading.Text = pending.Count == 0
                ? "Pending Classifications: none, all files have been reconciled"
                : "Pending Classifications: " + pending.Count
                    + " site(s) awaiting classification";
        }

        private readonly string _gridHeading;

        /// <summary>Optional log sink.</summary>
        public Action<string> Log { get; set; }

        /// <summary>
        /// Passed to RecordImporter.Post on every resolve; it is set by LoadPendingAsync or by the
        /// host.
        /// </summary>
        public ImportMode Mode { get; set; }

        /// <summary>Fires once the last item has been resolved and imported.</summary>
        public event EventHandler AllResolved;

        /// <summary>
        /// The single source of truth for the list grid; ItemCount, FinaliseAll and
        /// CompleteFileIfReconciled all read it.
        /// </summary>
        private readonly BindingList<ReconItem> _items = new BindingList<ReconItem>();

        // The item whose results the drill-in grid is currently showing.
        private ReconItem _currentItem;

        public int ItemCount { get { return _items.Count; } }

        /// <summary>
        /// Copies the items into the bound list (a null argument leaves it empty), forgets the
        /// drilled-in item and returns to the list view.
        /// </summary>
        public void SetItems(IEnumerable<ReconItem> items)
        {
            _items.Clear();
            if (items != null)
                foreach (var item in items) _items.Add(item);
            _currentItem = null;
            ShowGrid();
        }

        private void WriteLog(string message)
        {
            // With no sink assigned, messages are dropped.
            if (Log != null) Log(message);
        }

        // Button-column dispatch: Resolve & Import or View Results for the clicked row.
        private void dgvRecon_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // A click on the header row reports RowIndex -1.
            if (e.RowIndex < 0) return;
            var row = dgvRecon.Rows[e.RowIndex];
            var item = row.DataBoundItem as ReconItem;
            if (item == null) return;

            // Only the two button columns act; clicks on any other cell are ignored.
            if (e.ColumnIndex == colResolve.Index)
                ResolveAndImport(item);
            else if (e.ColumnIndex == colViewResults.Index)
                ShowResults(item);
        }

        /// <summary>
        /// Binds the item's own Results list, not a copy, so rows later removed from item.Results
        /// are the same objects the drill-in grid was showing.
        /// </summary>
        private void ShowResults(ReconItem item)
        {
            _currentItem = item;
            var rows = item.Results ?? new List<InterfaceResult>();

            resultsBindingSource.DataSource = rows; // replace the results data source
            // Hides the Sample ID column when no row in this item has a sample id.
            colResSampleId.Visible = rows.Any(r => !string.IsNullOrEmpty(r.SampleId));

            var label = string.IsNullOrEmpty(item.FileLabel) ? "(no label)" : item.FileLabel;
            lblHeading.Text = "Results for: " + label;

            // Both grids are docked Fill in the same area, so one is hidden and the other brought
            // to the front.
            dgvRecon.Visible = false;
            lblBreadcrumb.Visible = true;
            dgvResults.Visible = true;
            dgvResults.BringToFront();
        }

        private void ShowGrid()
        {
            // Restores the original list heading and hides the breadcrumb along with the results
            // grid.
            lblHeading.Text = _gridHeading;
            dgvResults.Visible = false;
            lblBreadcrumb.Visible = false;
            dgvRecon.Visible = true;
            dgvRecon.BringToFront();
        }

        private void lblBreadcrumb_Click(object sender, EventArgs e)
        {
            ShowGrid();
        }

        private void ResolveAndImport(ReconItem item)
        {
            // One-row convenience: route through the multi-selection path so behaviour is identical.
            if (item == null || item.Results == null || item.Results.Count == 0) return;
            // The results are copied into a new list because RemoveRows removes each posted row
            // from item.Results while enumerating this list; passing item.Results itself would
            // modify the list being iterated.
            ResolveAndImport(new Dictionary<ReconItem, List<InterfaceResult>>
                { { item, new List<InterfaceResult>(item.Results) } });
        }

        /// <summary>
        /// Resolves one dropdown and imports one or more unmatched results under it (multi-select).
        /// Resolution is per site/prefix, so the site dropdown is asked for ONCE for the whole
        /// selection, then every selected result posts as one batch (entire results list or the
        /// individually-selected subset).
        /// </summary>
        private void ResolveAndImport(Dictionary<ReconItem, List<InterfaceResult>> selection)
        {
            // An empty selection does nothing, before any dialog is shown.
            if (selection == null || selection.Count == 0) return;
            // The picker is seeded only from the first key, so a selection spanning several sites
            // uses that one item's company, root parent and label as its filter.
            var first = selection.Keys.First();

            // Company/site filter pre-seeded by the first selected item's file label.
            using (var dropdownPicker = new DropdownPicker(first.CompanyID, first.RootParentKey, first.FileLabel))
            {
                // Cancelling, or confirming without a selection, leaves every row unchanged.
                if (dropdownPicker.ShowDialog(this) != DialogResult.OK
                    || dropdownPicker.SelectedDropdown == null)
                    return;

                var description = dropdownPicker.SelectedDropdown.Description;
                var value = dropdownPicker.SelectedDropdown.Value;
                // For example, two items with 4 and 2 selected rows give a total of 6.
                var total = selection.Sum(kv => kv.Value.Count);
                WriteLog($"Resolving {total} result(s) as '{description}'...");

                var anyFail = false;
                // The finally block restores the cursor even if Post throws; such an exception
                // then skips the warning and the grid refresh below.
                Cursor = Cursors.WaitCursor;
                try
                {
                    foreach (var kv in selection)
                    {
                        var item = kv.Key;
                        var rows = kv.Value;
                        if (rows.Count == 0) continue;

                        // prepare each result row for upload for the same location with different values.
                        foreach (var r in rows)
                        {
                            // This mutates the shared result objects, so rows that fail to import
                            // keep the new SamplePoint and Note when they stay in the list.
                            r.SamplePoint = description;
                            r.Note = value;
                        }

                        ImportResult result;
                        // Each item gets its own client built from that item's ResultUrl, disposed
                        // as soon as the post returns.
                        using (var client = new InterfaceApiClient(item.ResultUrl))
                        {
                            var iMode = Mode;
                            result = RecordImporter.Post(rows, item.Rule.Record, client, false, iMode,
                                System.Threading.CancellationToken.None, WriteLog, null, 1);
                        }

                        // For example, "Imported 3/4 for 'North Tank', 1 failed."
                        WriteLog($"Imported {result.Succeeded}/{rows.Count} for '{description}', "
                            + $"{result.Failed} failed.");

                        // A single failure keeps all of this item's selected rows, not only the
                        // failed ones; other items in the selection are still posted.
                        if (result.Failed == 0)
                            RemoveRows(item, rows);
                        else
                            anyFail = true;
                    }
                }
                finally { Cursor = Cursors.Default; }

                // One warning covers every item that had a failure, shown after all items have
                // been tried.
                if (anyFail)
                    MessageBox.Show(this,
                        "Some record(s) failed to import for '" + description
                        + "'. Those rows were kept so you can retry.",
                        "Import incomplete", MessageBoxButtons.OK, MessageBoxIcon.Warning);

                // Refresh the grids after the import.
                reconBindingSource.ResetBindings(false);
                // Runs after the list rebinding so it can see whether _currentItem is still
                // listed.
                RefreshResultsView();
                ClearRowHighlights();
            }
        }

        // Clear the grids' row-selection highlight after working with resolved/errored results.
        private void ClearRowHighlights()
        {
            // BeginInvoke requires a window handle, so without one the selection is cleared
            // immediately.
            if (!IsHandleCreated)
            {
                dgvRecon.ClearSelection();
                dgvResults.ClearSelection();
                return;
            }
            // Posted so it runs after the current message, once the grids have handled the binding
            // resets that may reselect a row.
            BeginInvoke(new Action(() =>
            {
                if (IsDisposed) return;
                dgvRecon.ClearSelection();
                dgvResults.ClearSelection();
            }));
        }

        // Remove the importable rows; when a site has none left it is fully reconciled.
        private void RemoveRows(ReconItem item, List<InterfaceResult> rows)
        {
            // rows must be a different list from item.Results, since removal happens while rows is
            // enumerated.
            foreach (var r in rows) item.Results.Remove(r);
            // An item with rows left stays listed, and its source file is not completed.
            if (item.Results.Count > 0) return; // partial - stays with its held rows
            var sourceFilePath = item.SourceFilePath;
            var processedPath = item.ProcessedPath;
            // The item must leave _items before CompleteFileIfReconciled runs, because that method
            // returns early while any listed item still shares the source path.
            _items.Remove(item);
            CompleteFileIfReconciled(sourceFilePath, processedPath);
            // Reached from both Resolve and Ignore, so ignoring the last item also raises
            // AllResolved.
            if (_items.Count == 0 && AllResolved != null) AllResolved(this, EventArgs.Empty);
        }

        // Keep the currently-shown drill-in grid in sync after a resolve.
        private void RefreshResultsView()
        {
            // Nothing to refresh while the list view is showing.
            if (!dgvResults.Visible) return;
            // The drill-in view stays only while its item is still listed and has rows; rebinding
            // and calling ResetBindings forces a redraw because a plain list raises no change
            // notifications.
            if (_currentItem != null && _items.Contains(_currentItem)
                && _currentItem.Results.Count > 0)
            {
                resultsBindingSource.DataSource = _currentItem.Results;
                resultsBindingSource.ResetBindings(false);
                colResSampleId.Visible = _currentItem.Results.Any(r => !string.IsNullOrEmpty(r.SampleId));
            }
            else
            {
                ShowGrid();
            }
        }

        // === Context-menu handlers (both grids) ==================================

        // UploadRecon - unmatched: Resolve & Import or Ignore over all selected rows.
        private void menuReconResolve_Click(object sender, EventArgs e)
        {
            // Keyed by item, so each selected row contributes its item once, with a copy of all of
            // that item's results.
            var selection = new Dictionary<ReconItem, List<InterfaceResult>>();
            foreach (DataGridViewRow row in dgvRecon.SelectedRows)
            {
                var item = row.DataBoundItem as ReconItem;
                if (item != null && item.Results != null && item.Results.Count > 0)
                    selection[item] = new List<InterfaceResult>(item.Results);
            }
            if (selection.Count == 0) return;
            ResolveAndImport(selection);
        }

        private void menuResultsResolve_Click(object sender, EventArgs e)
        {
            // The results menu works only on the selected rows of the drilled-in item.
            if (_currentItem == null) return;
            var rows = new List<InterfaceResult>();
            foreach (DataGridViewRow row in dgvResults.SelectedRows)
            {
                var r = row.DataBoundItem as InterfaceResult;
                if (r != null) rows.Add(r);
            }
            if (rows.Count == 0) return;
            ResolveAndImport(new Dictionary<ReconItem, List<InterfaceResult>>
                { { _currentItem, rows } });
        }

        // UploadRecon - unmatched options.
        private void menuReconViewResults_Click(object sender, EventArgs e)
        {
            // With several rows selected, only the first selected row is shown.
            if (dgvRecon.SelectedRows.Count == 0) return;
            var item = dgvRecon.SelectedRows[0].DataBoundItem as ReconItem;
            if (item != null) ShowResults(item);
        }

        private void menuReconIgnore_Click(object sender, EventArgs e)
        {
            var selection = new Dictionary<ReconItem, List<InterfaceResult>>();
            foreach (DataGridViewRow row in dgvRecon.SelectedRows)
            {
                var item = row.DataBoundItem as ReconItem;
                if (item != null && item.Results != null && item.Results.Count > 0)
                    selection[item] = new List<InterfaceResult>(item.Results);
            }
            // Ignore returns on its own when the selection is empty.
            Ignore(selection);
        }

        private void menuResultsIgnore_Click(object sender, EventArgs e)
        {
            if (_currentItem == null) return;
            var rows = new List<InterfaceResult>();
            foreach (DataGridViewRow row in dgvResults.SelectedRows)
            {
                var r = row.DataBoundItem as InterfaceResult;
                if (r != null) rows.Add(r);
            }
            if (rows.Count == 0) return;
            Ignore(new Dictionary<ReconItem, List<InterfaceResult>>
                { { _currentItem, rows } });
        }

        /// <summary>
        /// Ignore the selected held results: they are not imported. Each ignored row is
        /// audited; when all of a site's results were ignored its site label is remembered,
        /// so it is skipped on future imports.
        /// </summary>
        private void Ignore(Dictionary<ReconItem, List<InterfaceResult>> selection)
        {
            if (selection == null || selection.Count == 0) return;
            var total = selection.Sum(kv => kv.Value.Count);
            // For example, 6 rows over 2 items asks "Ignore 6 held result(s) across 2 site(s)?";
            // any answer other than Yes leaves everything as it was.
            if (MessageBox.Show(this,
                    "Ignore " + total + " held result(s) across " + selection.Count + " site(s)?"
                        + "\r\n\r\nThey will NOT be imported. Fully-ignored site label(s) are"
                        + " remembered and auto-skipped on future imports. An audit line is"
                        + " written for every ignored result.",
                    "Ignore", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return;

            // One store serves the whole selection, with its folder taken from the first item.
            var store = new IgnoreStore(IgnoredBaseFolder(selection.Keys.First()));
            var user = Environment.UserName;

            foreach (var kv in selection)
            {
                var item = kv.Key;
                var rows = kv.Value;
                // An item without a rule is audited with an empty rule name.
                var rule = item.Rule != null ? item.Rule.Name : "";

                // Each ignored row is audited before removal; the label is remembered only when
                // the ignored rows cover all current results, so ignoring 2 of 5 rows from the
                // results grid audits them without remembering the label, while the list menu
                // copies all 5.
                store.AppendAudit(user, item.SourceFile, item.FileLabel, rule, rows);

                // Remember the label only when this site's results were ALL ignored.
                if (item.Results != null && rows.Count >= item.Results.Count)
                    store.AddLabels(new[] { item.FileLabel });

                // The log mentions the audit file only when the store reports that it is
                // configured.
                WriteLog("Ignored " + rows.Count + " result(s) for '" + item.FileLabel + "'"
                    + (store.IsConfigured ? " - recorded to Ignored\\ignored-log.csv." : "."));
                // Ignored rows leave the same way as imported ones, so a fully ignored item can
                // also complete its source file.
                RemoveRows(item, rows);
            }

            reconBindingSource.ResetBindings(false);
            RefreshResultsView();
            ClearRowHighlights();
        }

        // Where Ignored\ lives: the relay's processed folder from the relay's own config,
        // then the item's processed folder, else next to the item's source file.
        private static string IgnoredBaseFolder(ReconItem item)
        {
            try
            {
                // Any failure while loading the relay configuration is swallowed, so the
                // item-based fallbacks below still apply.
                var relayConfig = RelayRunner.LoadConfig();
                if (relayConfig != null && relayConfig.Incoming != null
                    && !string.IsNullOrEmpty(relayConfig.Incoming.ProcessedPath))
                    return relayConfig.Incoming.ProcessedPath;
            }
            catch { }
            if (item != null && !string.IsNullOrEmpty(item.ProcessedPath)) return item.ProcessedPath;
            if (item != null && !string.IsNullOrEmpty(item.SourceFilePath))
                return System.IO.Path.GetDirectoryName(item.SourceFilePath);
            // Null is returned when the item has neither a processed path nor a source path.
            return null;
        }

        // Right-clicking a row should also select it, so the menu clearly targets what it did.
        private void dgvRecon_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            SelectRowForContextMenu(dgvRecon, e);
        }

        private void dgvResults_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            SelectRowForContextMenu(dgvResults, e);
        }

        private static void SelectRowForContextMenu(DataGridView grid, DataGridViewCellMouseEventArgs e)
        {
            // Only right-clicks on data rows change the selection; header clicks and left clicks
            // pass through.
            if (e.Button != MouseButtons.Right || e.RowIndex < 0) return;
            var row = grid.Rows[e.RowIndex];
            // Right-clicking inside an existing selection keeps every selected row targeted by the
            // menu.
            if (row.Selected) return; // already selected - keep the multi-selection intact
            grid.ClearSelection();
            row.Selected = true;
        }

        /// <summary>
        /// Moves the source files of all remaining items to their processed folder and
        /// clears the list. Returns the number of files moved.
        /// </summary>
        public int FinaliseAll()
        {
            // Source paths are deduplicated case-insensitively, and the first item seen supplies
            // the processed folder for that path.
            var sources = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var item in _items)
                if (!string.IsNullOrEmpty(item.SourceFilePath)
                    && !sources.ContainsKey(item.SourceFilePath))
                    sources[item.SourceFilePath] = item.ProcessedPath;

            var moved = 0;
            foreach (var src in sources)
            {
                // Files with no destination, or that no longer exist, are skipped and not counted
                // in the returned number.
                if (string.IsNullOrEmpty(src.Value) || !System.IO.File.Exists(src.Key)) continue;
                FileMover.Move(src.Key, src.Value, WriteLog);
                moved++;
            }
            // The list is cleared without raising AllResolved.
            _items.Clear();
            return moved;
        }

        // A source file is complete once reconciliation leaves no unresolved item for it.
        // The file leaves Processing only then - never while other held items still need it.
        private void CompleteFileIfReconciled(string sourceFilePath, string processedPath)
        {
            // Items without a source path never trigger a file move.
            if (string.IsNullOrEmpty(sourceFilePath)) return;
            // Any remaining item with the same path, compared ignoring case, keeps the file in
            // place.
            foreach (var remaining in _items)
                if (string.Equals(remaining.SourceFilePath, sourceFilePath, StringComparison.OrdinalIgnoreCase))
                    return;

            // The file is moved only when a destination is known and it still exists; the
            // reconciled message is logged in both branches.
            if (!string.IsNullOrEmpty(processedPath) && System.IO.File.Exists(sourceFilePath))
            {
                FileMover.Move(sourceFilePath, processedPath, WriteLog);
                WriteLog(System.IO.Path.GetFileName(sourceFilePath) + " fully reconciled.");
            }
            else
            {
                WriteLog(System.IO.Path.GetFileName(sourceFilePath) + " fully reconciled.");
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Disposes the designer-owned components before the base control is disposed.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            this.lblHeading = new System.Windows.Forms.Label();
            this.lblBreadcrumb = new System.Windows.Forms.Label();
            this.dgvRecon = new System.Windows.Forms.DataGridView();
            this.colSourceFile = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colLabel = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colRows = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colRuleBranch = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colResolve = new System.Windows.Forms.DataGridViewButtonColumn();
            this.colViewResults = new System.Windows.Forms.DataGridViewButtonColumn();
            this.reconBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.dgvResults = new System.Windows.Forms.DataGridView();
            this.colResSamplePoint = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colResSampleId = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colResTest = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colResResult = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colResReportDate = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.resultsBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.ctxRecon = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.menuReconResolve = new System.Windows.Forms.ToolStripMenuItem();
            this.menuReconViewResults = new System.Windows.Forms.ToolStripMenuItem();
            this.sepRecon = new System.Windows.Forms.ToolStripSeparator();
            this.menuReconIgnore = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxResults = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.menuResultsResolve = new System.Windows.Forms.ToolStripMenuItem();
            this.sepResults = new System.Windows.Forms.ToolStripSeparator();
            this.menuResultsIgnore = new System.Windows.Forms.ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.dgvRecon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.reconBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvResults)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.resultsBindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // lblHeading
            // 
            this.lblHeading.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblHeading.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.lblHeading.Location = new System.Drawing.Point(0, 0);
            this.lblHeading.Name = "lblHeading";
            this.lblHeading.Padding = new System.Windows.Forms.Padding(8, 8, 8, 4);
            this.lblHeading.Size = new System.Drawing.Size(420, 34);
            this.lblHeading.TabIndex = 0;
            this.lblHeading.Text = "Unmatched sites - click Resolve & Import to pick the correct site dropdown.";
            // 
            // lblBreadcrumb
            // 
            this.lblBreadcrumb.AutoSize = false;
            this.lblBreadcrumb.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblBreadcrumb.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblBreadcrumb.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblBreadcrumb.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(102)))), ((int)(((byte)(204)))));
            this.lblBreadcrumb.Location = new System.Drawing.Point(0, 34);
            this.lblBreadcrumb.Name = "lblBreadcrumb";
            this.lblBreadcrumb.Padding = new System.Windows.Forms.Padding(8, 2, 8, 6);
            this.lblBreadcrumb.Size = new System.Drawing.Size(420, 26);
            this.lblBreadcrumb.TabIndex = 2;
            this.lblBreadcrumb.Text = "‹ Back to unmatched sites";
            this.lblBreadcrumb.Visible = false;
            this.lblBreadcrumb.Click += new System.EventHandler(this.lblBreadcrumb_Click);
            // 
            // dgvRecon
            // 
            this.dgvRecon.AllowUserToAddRows = false;
            this.dgvRecon.AllowUserToDeleteRows = false;
            this.dgvRecon.AutoGenerateColumns = false;
            this.dgvRecon.BackgroundColor = System.Drawing.Color.White;
            this.dgvRecon.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dgvRecon.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.SingleHorizontal;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgvRecon.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dgvRecon.ColumnHeadersHeight = 30;
            this.dgvRecon.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dgvRecon.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colSourceFile,
            this.colLabel,
            this.colRows,
            this.colRuleBranch,
            this.colResolve,
            this.colViewResults});
            this.dgvRecon.DataSource = this.reconBindingSource;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dgvRecon.ContextMenuStrip = this.ctxRecon;
            this.dgvRecon.DefaultCellStyle = dataGridViewCellStyle2;
            this.dgvRecon.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvRecon.Location = new System.Drawing.Point(0, 34);
            this.dgvRecon.MultiSelect = true;
            this.dgvRecon.Name = "dgvRecon";
            this.dgvRecon.RowHeadersVisible = false;
            this.dgvRecon.RowTemplate.Height = 30;
            this.dgvRecon.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvRecon.Size = new System.Drawing.Size(420, 301);
            this.dgvRecon.TabIndex = 1;
            this.dgvRecon.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvRecon_CellContentClick);
            this.dgvRecon.CellMouseDown += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgvRecon_CellMouseDown);
            // 
            // colSourceFile
            // 
            this.colSourceFile.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.colSourceFile.DataPropertyName = "SourceFile";
            this.colSourceFile.HeaderText = "File";
            this.colSourceFile.Name = "colSourceFile";
            this.colSourceFile.ReadOnly = true;
            // 
            // colLabel
            // 
            this.colLabel.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colLabel.DataPropertyName = "FileLabel";
            this.colLabel.HeaderText = "Provided Label";
            this.colLabel.Name = "colLabel";
            this.colLabel.ReadOnly = true;
            // 
            // colRows
            // 
            this.colRows.DataPropertyName = "RowCount";
            this.colRows.HeaderText = "Results";
            this.colRows.Name = "colRows";
            this.colRows.ReadOnly = true;
            this.colRows.Width = 70;
            // 
            // colRuleBranch
            // 
            this.colRuleBranch.DataPropertyName = "RuleBranch";
            this.colRuleBranch.HeaderText = "Interface Rules Used";
            this.colRuleBranch.Name = "colRuleBranch";
            this.colRuleBranch.ReadOnly = true;
            this.colRuleBranch.Width = 150;
            // 
            // colResolve
            // 
            this.colResolve.HeaderText = "";
            this.colResolve.Name = "colResolve";
            this.colResolve.Text = "Resolve & Import";
            this.colResolve.UseColumnTextForButtonValue = true;
            this.colResolve.Width = 130;
            // 
            // colViewResults
            // 
            this.colViewResults.HeaderText = "";
            this.colViewResults.Name = "colViewResults";
            this.colViewResults.Text = "View Results";
            this.colViewResults.UseColumnTextForButtonValue = true;
            this.colViewResults.Width = 110;
            // 
            // dgvResults
            // 
            this.dgvResults.AllowUserToAddRows = false;
            this.dgvResults.AllowUserToDeleteRows = false;
            this.dgvResults.AutoGenerateColumns = false;
            this.dgvResults.BackgroundColor = System.Drawing.Color.White;
            this.dgvResults.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dgvResults.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.SingleHorizontal;
            this.dgvResults.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dgvResults.ColumnHeadersHeight = 30;
            this.dgvResults.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dgvResults.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colResSamplePoint,
            this.colResSampleId,
            this.colResTest,
            this.colResResult,
            this.colResReportDate});
            this.dgvResults.ContextMenuStrip = this.ctxResults;
            this.dgvResults.DataSource = this.resultsBindingSource;
            this.dgvResults.DefaultCellStyle = dataGridViewCellStyle2;
            this.dgvResults.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvResults.Location = new System.Drawing.Point(0, 34);
            this.dgvResults.MultiSelect = true;
            this.dgvResults.Name = "dgvResults";
            this.dgvResults.ReadOnly = true;
            this.dgvResults.RowHeadersVisible = false;
            this.dgvResults.RowTemplate.Height = 30;
            this.dgvResults.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvResults.Size = new System.Drawing.Size(420, 301);
            this.dgvResults.TabIndex = 3;
            this.dgvResults.Visible = false;
            this.dgvResults.CellMouseDown += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgvResults_CellMouseDown);
            // 
            // colResSamplePoint
            // 
            this.colResSamplePoint.DataPropertyName = "SamplePoint";
            this.colResSamplePoint.HeaderText = "Sample Point";
            this.colResSamplePoint.Name = "colResSamplePoint";
            this.colResSamplePoint.ReadOnly = true;
            this.colResSamplePoint.Width = 160;
            // 
            // colResSampleId
            // 
            this.colResSampleId.DataPropertyName = "SampleId";
            this.colResSampleId.HeaderText = "Sample ID";
            this.colResSampleId.Name = "colResSampleId";
            this.colResSampleId.ReadOnly = true;
            this.colResSampleId.Width = 110;
            // 
            // colResTest
            // 
            this.colResTest.DataPropertyName = "TestCode";
            this.colResTest.HeaderText = "Test";
            this.colResTest.Name = "colResTest";
            this.colResTest.ReadOnly = true;
            this.colResTest.Width = 130;
            // 
            // colResResult
            // 
            this.colResResult.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colResResult.DataPropertyName = "Result";
            this.colResResult.HeaderText = "Result";
            this.colResResult.Name = "colResResult";
            this.colResResult.ReadOnly = true;
            // 
            // colResReportDate
            // 
            this.colResReportDate.DataPropertyName = "ReportDate";
            this.colResReportDate.HeaderText = "Report Date";
            this.colResReportDate.Name = "colResReportDate";
            this.colResReportDate.ReadOnly = true;
            this.colResReportDate.Width = 110;
            // 
            // ctxRecon
            // 
            this.ctxRecon.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuReconResolve,
            this.menuReconViewResults,
            this.sepRecon,
            this.menuReconIgnore});
            this.ctxRecon.Name = "ctxRecon";
            this.ctxRecon.Size = new System.Drawing.Size(165, 76);
            // 
            // menuReconResolve
            // 
            this.menuReconResolve.Name = "menuReconResolve";
            this.menuReconResolve.Size = new System.Drawing.Size(164, 22);
            this.menuReconResolve.Text = "Resolve && Import";
            this.menuReconResolve.Click += new System.EventHandler(this.menuReconResolve_Click);
            // 
            // menuReconViewResults
            // 
            this.menuReconViewResults.Name = "menuReconViewResults";
            this.menuReconViewResults.Size = new System.Drawing.Size(164, 22);
            this.menuReconViewResults.Text = "View Results";
            this.menuReconViewResults.Click += new System.EventHandler(this.menuReconViewResults_Click);
            // 
            // sepRecon
            // 
            this.sepRecon.Name = "sepRecon";
            this.sepRecon.Size = new System.Drawing.Size(161, 6);
            // 
            // menuReconIgnore
            // 
            this.menuReconIgnore.Name = "menuReconIgnore";
            this.menuReconIgnore.Size = new System.Drawing.Size(164, 22);
            this.menuReconIgnore.Text = "Ignore";
            this.menuReconIgnore.Click += new System.EventHandler(this.menuReconIgnore_Click);
            // 
            // ctxResults
            // 
            this.ctxResults.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuResultsResolve,
            this.sepResults,
            this.menuResultsIgnore});
            this.ctxResults.Name = "ctxResults";
            this.ctxResults.Size = new System.Drawing.Size(165, 54);
            // 
            // menuResultsResolve
            // 
            this.menuResultsResolve.Name = "menuResultsResolve";
            this.menuResultsResolve.Size = new System.Drawing.Size(164, 22);
            this.menuResultsResolve.Text = "Resolve && Import";
            this.menuResultsResolve.Click += new System.EventHandler(this.menuResultsResolve_Click);
            // 
            // sepResults
            // 
            this.sepResults.Name = "sepResults";
            this.sepResults.Size = new System.Drawing.Size(161, 6);
            // 
            // menuResultsIgnore
            // 
            this.menuResultsIgnore.Name = "menuResultsIgnore";
            this.menuResultsIgnore.Size = new System.Drawing.Size(164, 22);
            this.menuResultsIgnore.Text = "Ignore";
            this.menuResultsIgnore.Click += new System.EventHandler(this.menuResultsIgnore_Click);
            // 
            // UploadRecon
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.dgvResults);
            this.Controls.Add(this.dgvRecon);
            this.Controls.Add(this.lblBreadcrumb);
            this.Controls.Add(this.lblHeading);
            this.Name = "UploadRecon";
            this.Size = new System.Drawing.Size(420, 335);
            ((System.ComponentModel.ISupportInitialize)(this.dgvRecon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.reconBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvResults)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.resultsBindingSource)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label lblHeading;
        private System.Windows.Forms.Label lblBreadcrumb;
        private System.Windows.Forms.DataGridView dgvRecon;
        private System.Windows.Forms.BindingSource reconBindingSource;
        private System.Windows.Forms.DataGridViewTextBoxColumn colSourceFile;
        private System.Windows.Forms.DataGridViewTextBoxColumn colLabel;
        private System.Windows.Forms.DataGridViewTextBoxColumn colRows;
        private System.Windows.Forms.DataGridViewTextBoxColumn colRuleBranch;
        /// <summary>
        /// Their Index values are what dgvRecon_CellContentClick compares against to choose Resolve
        /// or View Results.
        /// </summary>
        private System.Windows.Forms.DataGridViewButtonColumn colResolve;
        private System.Windows.Forms.DataGridViewButtonColumn colViewResults;
        /// <summary>
        /// Starts hidden and shares the filled area with dgvRecon; ShowResults and ShowGrid swap
        /// which of the two is visible.
        /// </summary>
        private System.Windows.Forms.DataGridView dgvResults;
        private System.Windows.Forms.DataGridViewTextBoxColumn colResSamplePoint;
        /// <summary>
        /// Visibility is recomputed from the data in ShowResults and RefreshResultsView.
        /// </summary>
        private System.Windows.Forms.DataGridViewTextBoxColumn colResSampleId;
        private System.Windows.Forms.DataGridViewTextBoxColumn colResTest;
        private System.Windows.Forms.DataGridViewTextBoxColumn colResResult;
        private System.Windows.Forms.DataGridViewTextBoxColumn colResReportDate;
        /// <summary>
        /// Rebound to the drilled-in item's Results list each time that view is shown or refreshed.
        /// </summary>
        private System.Windows.Forms.BindingSource resultsBindingSource;
        private System.Windows.Forms.ContextMenuStrip ctxRecon;
        private System.Windows.Forms.ToolStripMenuItem menuReconResolve;
        private System.Windows.Forms.ToolStripMenuItem menuReconViewResults;
        private System.Windows.Forms.ToolStripSeparator sepRecon;
        private System.Windows.Forms.ToolStripMenuItem menuReconIgnore;
        private System.Windows.Forms.ContextMenuStrip ctxResults;
        private System.Windows.Forms.ToolStripMenuItem menuResultsResolve;
        private System.Windows.Forms.ToolStripSeparator sepResults;
        private System.Windows.Forms.ToolStripMenuItem menuResultsIgnore;
    }
}
