using Brimemex.Communication;
using Brimemex.Core.Entities;
using Brimemex.Transactions.Classes;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Entity;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Brimemex.Transactions.Controls
{
    // Profile/case QA test bench. Per-profile Value / Expected / Result / Note
    // entries are kept in Brimemex.Transactions.Classes.ProfileTestBenchStore.
    public partial class ProfileTestBench : UserControl
    {
        // Orders the rows so each calculated row comes after the row(s) its
        // calculation references; rows that are already in a valid order keep
        // their position.
        private List<ItemRow> OrderAllRowsByGroup(List<ItemRow> rows)
        {
            // The set of codes present is passed to ExtractCodes, so only tokens naming an item in
            // this list count as references. Rows with a null or empty Code are left out.
            var groupCodes = new HashSet<string>(rows.Select(i => i.Code).Where(c => !string.IsNullOrEmpty(c)), StringComparer.OrdinalIgnoreCase);
            //<== every distinct Code in this group
            var byCode = new Dictionary<string, List<ItemRow>>(StringComparer.OrdinalIgnoreCase);
            //<== code → rows that produce it
            foreach (var r in rows)
            {
                if (string.IsNullOrEmpty(r.Code)) continue;
                // Several rows may share one Code. A dependency on that code waits for all of
                // them.
                if (!byCode.TryGetValue(r.Code, out var l)) { l = new List<ItemRow>(); byCode[r.Code] = l; }
                l.Add(r);
            }

            // Dependency map: row → the rows its calculation expression references.
            var deps = new Dictionary<ItemRow, List<ItemRow>>();
            foreach (var r in rows)
            {
                var d = new List<ItemRow>();
                if (r.IsCalculated)
                {
                    // Aggregate functions (SUM, AVG) only see rows in the SAME group as
                    // their own row — a cross-group producer doesn't satisfy sum(GRP)'s
                    // input, so it isn't treated as a dependency here. Plain references
                    // (CD4 - 140) still link regardless of group.
                    bool isGroupCalc = IsGroupCalc(r);
                    foreach (var code in ExtractCodes(r.CalculationDisplay, groupCodes))
                    {
                        // A calculation that mentions its own Code is skipped here, so it cannot
                        // block itself.
                        if (string.Equals(code, r.Code, StringComparison.OrdinalIgnoreCase)) continue;
                        if (!byCode.TryGetValue(code, out var producers)) continue;
                        foreach (var p in producers)
                        {
                            if (ReferenceEquals(p, r)) continue;
                            // For an aggregate calculation, a producer in another group is
                            // ignored. A null Group is treated as an empty name, so two ungrouped
                            // rows count as the same group.
                            if (isGroupCalc && !string.Equals(p.Group ?? "", r.Group ?? "", StringComparison.OrdinalIgnoreCase)) continue;
                            d.Add(p);
                        }
                    }
                }
                // Every row gets an entry, possibly empty, so deps[r] in the emission loop never
                // throws for a missing key.
                deps[r] = d;
            }

            // Emit a row only once every row it references has been emitted. A row whose
            // group's self-reference would otherwise loop on itself (a calculated item
            // whose calculation references its own Code) is never held back by itself —
            // we only wait for OTHER rows' emission. Ties break by preserving the
            // original position, so already-fine data comes out unchanged.
            var result = new List<ItemRow>(rows.Count);
            var emitted = new HashSet<ItemRow>();
            var pending = new List<ItemRow>(rows);
            while (pending.Count > 0)
            {
                ItemRow pick = null;
                // Dependency-ready row earliest in the original order.
                foreach (var r in pending)
                {
                    // A row is ready once every producer it depends on has been emitted.
                    // Self-references are already excluded from deps, so a row never waits on
                    // itself.
                    if (!deps[r].All(d => emitted.Contains(d))) continue;
                    // Comparer decides the tie-break among ready rows. The rows picked earliest by
                    // it keep their relative order, so data that is already valid comes out
                    // unchanged.
                    if (pick == null || CompareItemRows(r, pick) < 0) pick = r;
                }
                // None ready (a genuine cycle) → force the earliest pending to avoid deadlock.
                if (pick == null)
                    foreach (var r in pending)
                        if (pick == null || CompareItemRows(r, pick) < 0) pick = r;
                result.Add(pick);
                emitted.Add(pick);
                pending.Remove(pick);
            }
            return result;
        }

        // Reorders Display Order across every group so groups are sorted alphabetically
        // by name, with each group's calculated items pulled just after the code(s) their
        // calculations reference — where those code(s) belong to the same group. Runs a
        // single batch update on the already-loaded report invoice, independent of the
        // template's default column order.
        private async Task ReorderGroupsAsync()
        {
            var profile = CurrentProfile();
            if (profile == null || _items.Count == 0)
            {
                MessageBox.Show(this, "Select a profile or case with items first.", "Reorder Groups", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            // The report invoice is recorded when a profile's items load. Without it there is no
            // report whose Display Order can be updated.
            if (!_invoiceByProfileCode.TryGetValue(profile.Code, out var invoiceId))
            {
                MessageBox.Show(this, "No lab report is loaded yet — re-select the profile/case first.", "Reorder Groups", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // The default button is No, so pressing Enter by accident does not rewrite the
            // report's order.
            if (MessageBox.Show(this, "Reorder all items so groups are sorted alphabetically by name, updating Display Order on the loaded report?\r\n\r\nWithin each group, inputs stay before calculations, and any code used in a calculation is placed before that calculation.", "Reorder Groups", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes) return;

            // The sorted pool holds the Display Order values already in use, so the reorder only
            // reassigns existing numbers and never adds new ones. Example: items at 10, 30, 20
            // give a pool of 10, 20, 30, and the first reordered row takes 10.
            var orderPool = _items.Select(r => r.DisplayOrder).OrderBy(x => x).ToList();
            var reordered = OrderAllRowsByGroup(_items.ToList());
            var newOrderByTx = new Dictionary<long, int>();
            // Only rows whose slot value differs from their current Display Order are recorded, so
            // an unchanged position causes no database write. An empty map means nothing moved.
            for (int i = 0; i < reordered.Count; i++)
                if (reordered[i].DisplayOrder != orderPool[i]) newOrderByTx[reordered[i].TransactionID] = orderPool[i];

            if (newOrderByTx.Count == 0)
            {
                MessageBox.Show(this, "Items are already ordered by group — no changes needed.", "Reorder Groups", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            var activity = new Brimemex.Core.Forms.ActivityIndicator();
            activity.SetText("Reordering groups...");
            activity.Show();
            try
            {
                var db = new DatabaseContext();
                foreach (var kv in newOrderByTx)
                {
                    // A transaction that no longer exists is skipped, and the other updates still
                    // save together in one SaveChangesAsync call.
                    var tx = await db.Transactions.FindAsync(kv.Key);
                    if (tx != null) tx.DisplayOrder = kv.Value;
                }
                await db.SaveChangesAsync();
                Log("");
                Log($"Reordered groups alphabetically; updated Display Order on {newOrderByTx.Count} item(s).", LogPassColor);
                // The grid is reloaded from the database so that DetectOrderIssues checks the
                // saved order rather than the order held in memory.
                await ReloadItemsAsync(profile, invoiceId, applyEngineResults: false);
                // Show whether the new order is actually valid.
                int after = DetectOrderIssues(markGrid: true);
                if (after == 0)
                    Log("  Calculation order is valid.", LogPassColor);
                else
                    Log($"  {after} issue(s) remain (may be cross-group or circular references).", LogErrorColor);
                // Reorder only renumbers Display Order — values and formulas are untouched,
                // so the recorded test results remain valid as-is.
                if (!_designMode) { _designMode = true; ApplyDesignMode(); }
                dgvItems.Refresh();
            }
            catch (Exception ex)
            {
                // The activity window is closed on both the error path and the success path. The
                // early return here prevents it from being closed a second time.
                activity.Close();
                Log("ERROR reordering groups: " + ex.Message);
                var errMsg = new Brimemex.Core.Forms.ErrorMessage(ex.Message, ex);
                errMsg.ShowDialog();
                return;
            }
            activity.Close();
        }

        // Right-clicking an unselected cell would act on stale selection (possibly the
        // header row at RowIndex == -1 → NullReferenceException). WinForms DataGridView
        // only reports e.RowIndex >= 0 for DataCells, so this handler is the first place
        // that knows the actual right-click target before the context menu opens.
        private void dgvItems_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            // Header cells (RowIndex -1) and row header cells (ColumnIndex -1) have no data cell,
            // so they are ignored.
            if (e.Button != MouseButtons.Right || e.RowIndex < 0 || e.ColumnIndex < 0) return;
            var cell = dgvItems.Rows[e.RowIndex].Cells[e.ColumnIndex];
            // Right-clicking inside an existing multi-cell selection keeps that selection, so the
            // context menu acts on all of the selected rows.
            if (!cell.Selected)
            {
                dgvItems.ClearSelection();
                cell.Selected = true;
                dgvItems.CurrentCell = cell;
            }
        }

        // Distinct rows covered by the Items grid's current selection (SelectedCells
        // works for cell-only selections, unlike SelectedRows). Falls back to the
        // grid's current row when nothing is selected — a right-click normally updates the
        // selection first via dgvItems_CellMouseDown.
        private List<ItemRow> SelectedItemRows()
        {
            // Several selected cells in one row collapse to a single item, listed in grid order.
            // Rows not bound to an ItemRow are dropped.
            var rows = dgvItems.SelectedCells.Cast<DataGridViewCell>()
                .Select(c => c.OwningRow).Distinct().OrderBy(r => r.Index)
                .Select(r => r.DataBoundItem as ItemRow).Where(i => i != null).ToList();
            if (rows.Count == 0 && dgvItems.CurrentRow?.DataBoundItem is ItemRow current)
                rows.Add(current);
            return rows;
        }

        // Marks one or more calculated items manually — each item's Note doubles
        // as its pass/fail reason, so the note is set to match the result.
        private void MarkSelected(string result)
        {
            var profile = CurrentProfile();
            if (profile == null) return;
            // Only calculated items can be marked pass or fail. Input rows in the selection are
            // silently left out.
            var selected = SelectedItemRows().Where(i => i.IsCalculated).ToList();
            if (selected.Count == 0)
            {
                MessageBox.Show(this, "Select one or more calculated items (with a calculation) to pass or fail.", "Profile Test Bench", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            foreach (var item in selected)
            {
                item.Result = result;
                // Any value other than "Pass" is treated as a fail, and the note records the
                // reasons from FailReasons.
                item.Note = result == "Pass" ? "Pass" : "Fail: " + FailReasons(item);
            }
            dgvItems.Refresh();
            SyncStoreFromItems(profile);
            _store.SaveResults();
        }

        private ProfileEntry CurrentProfile()
        {
            // Codes are compared without regard to case, matching how profile codes are looked up
            // elsewhere.
            return _currentProfileCode == null ? null : _profiles.FirstOrDefault(p => string.Equals(p.Code, _currentProfileCode, StringComparison.OrdinalIgnoreCase));
        }

        // Copy what's on screen into the stored profile and recompute its
        // running summary. The stored entries are what SaveResults persists.
        private void SyncStoreFromItems(ProfileEntry profile)
        {
            if (_store == null) return;
            // If no report is loaded, the stored profile gets invoice 0.
            var invoiceId = _invoiceByProfileCode.TryGetValue(profile.Code, out var id) ? id : 0L;
            var stored = _store.GetOrAddProfile(profile.Code, profile.Description, profile.BillableItemID, invoiceId);
            stored.Items = _items.Select(r => new ItemResult
            {
                Code = r.Code,
                Description = r.Description,
                InputValue = r.IsCalculated ? "" : (r.Value ?? ""),
                Calculation = r.Calculation,
                KnownAnswer = r.KnownAnswer ?? "",
                Actual = r.Actual ?? "",
                Result = r.Result ?? "",
                Note = r.Note ?? "",
                TestedAt = string.IsNullOrEmpty(r.Result) ? (DateTime?)null : DateTime.Now
            }).ToList();
            PersistItemStateToSeeds(profile);
            UpdateProfileSummary(profile, stored);
        }

        private void PersistItemStateToSeeds(ProfileEntry profile)
        {
            foreach (var row in _items)
            {
                if (string.IsNullOrEmpty(row.Code)) continue;
                bool hasState = !string.IsNullOrEmpty(row.Value) || !string.IsNullOrEmpty(row.KnownAnswer) || !string.IsNullOrEmpty(row.Result) || !string.IsNullOrEmpty(row.Note);
                var seed = FindSeed(profile.Code, row.Code);
                // A seed is created only when the row has something to keep. An existing seed is
                // still overwritten, so any cleared values get cleared in the saved seed too.
                if (seed == null && !hasState) continue;
                if (seed == null)
                {
                    seed = new SeedEntry { ProfileCode = profile.Code, ItemCode = row.Code };
                    _seeds.Add(seed);
                }
                seed.InputValue = row.IsCalculated ? "" : (row.Value ?? "");
                seed.KnownAnswer = row.KnownAnswer ?? "";
                seed.Result = row.Result ?? "";
                seed.Note = row.Note ?? "";
            }
            ProfileTestBenchStore.SaveSeeds(_seeds);
        }

        private void UpdateProfileSummary(ProfileEntry profile, ProfileResult stored)
        {
            var withFormula = stored.Items.Where(i => !string.IsNullOrWhiteSpace(i.Calculation)).ToList();
            int total = withFormula.Count;
            int passed = withFormula.Count(i => i.Result == "Pass");
            int failed = withFormula.Count(i => i.Result == "Fail");
            // Items with a calculation that are neither "Pass" nor "Fail" count as pending.
            // Example: 5 formulas with 3 passed and 1 failed give the status "3 / 1 / 1".
            int pending = total - passed - failed;
            profile.Total = total.ToString();
            profile.Status = total == 0 ? "—" : $"{passed} / {failed} / {pending}";
            dgvProfiles.Refresh();
            PersistRecentProfiles();
        }

        private void BuildProfileColumns()
        {
            dgvProfiles.Columns.Clear();
            dgvProfiles.Columns.Add(TextColumn("Code", "Code", "Code", 60, true));
            dgvProfiles.Columns.Add(TextColumn("Description", "Description", "Description", 150, true));
            dgvProfiles.Columns.Add(TextColumn("Total", "Total", "Tests", 45, true));
            dgvProfiles.Columns.Add(TextColumn("Status", "Status", "P/F/Pend", 85, true));
            dgvProfiles.Columns.Add(TextColumn("Note", "Note", "Note", 150, true));
            dgvProfiles.Columns.Add(TextColumn("BillableItemID", "BillableItemID", "Billable Item ID", 110, true));
            dgvProfiles.Columns["BillableItemID"].Visible = false;
        }

        private void BuildItemColumns()
        {
            dgvItems.Columns.Clear();
            dgvItems.Columns.Add(TextColumn("Code", "Code", "Code", 80, true));
            dgvItems.Columns.Add(TextColumn("Description", "Description", "Description", 220, false));
            dgvItems.Columns.Add(TextColumn("Value", "Value", "Input Value", 90, false));
            dgvItems.Columns.Add(TextColumn("Unit", "Unit", "Unit", 60, false));
            dgvItems.Columns.Add(TextColumn("KnownAnswer", "KnownAnswer", "Expected Value", 110, false));
            dgvItems.Columns.Add(TextColumn("Result", "Result", "Result", 60, true));
            dgvItems.Columns["Result"].Visible = false; // pass/fail shown via cell colour
            // A width of 0 leaves the default width alone, and AllCells sizing means this column
            // is skipped when widths are saved and restored.
            var calc = TextColumn("Calculation", "CalculationDisplay", "Calculation", 0, false);
            calc.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            dgvItems.Columns.Add(calc);
            dgvItems.Columns.Add(TextColumn("Rounding", "RawFormat", "Rounding", 80, false));
            dgvItems.Columns.Add(TextColumn("TransactionID", "TransactionID", "Transaction ID", 110, true));
            dgvItems.Columns["TransactionID"].Visible = false;
            var billableCol = TextColumn("BillableItemID", "BillableItemId", "Billable Item ID", 110, true);
            billableCol.Visible = false;
            dgvItems.Columns.Add(billableCol);
            dgvItems.Columns.Add(TextColumn("Note", "Note", "Note", 150, false));
            // Group & DisplayOrder aren't shown, but their columns stay — hidden — so
            // saved column widths keep their layout without renaming.
            var groupCol = TextColumn("Group", "Group", "Group", 70, false);
            groupCol.Visible = false;
            dgvItems.Columns.Add(groupCol);
            var sortCol = TextColumn("DisplayOrder", "DisplayOrder", "Display Order", 90, false);
            sortCol.Visible = false;
            dgvItems.Columns.Add(sortCol);
        }

        private static DataGridViewTextBoxColumn TextColumn(string name, string dataProperty, string header, int width, bool readOnly)
        {
            var col = new DataGridViewTextBoxColumn { Name = name, DataPropertyName = dataProperty, HeaderText = header, ReadOnly = readOnly };
            if (width > 0) col.Width = width;
            return col;
        }

        // Restores the saved column widths + the Test Log panel height. Guarded by
        // _layoutReady because the restored widths trigger ColumnWidthChanged, which
        // would otherwise immediately re-save.
        private void ApplyLayout()
        {
            // The flag is reset in finally, so that a failure while loading still lets the user's
            // later resizes be saved.
            _layoutReady = false;
            try
            {
                var layout = ProfileTestBenchStore.LoadLayout();
                if (layout != null)
                {
                    ApplyColumnWidths(dgvProfiles, layout.ProfileColumns);
                    ApplyColumnWidths(dgvItems, layout.ItemColumns);
                    // The stored value is the log panel's height, so the splitter distance is
                    // worked out from the bottom. Example: a height of 600, a splitter width of 4
                    // and a log panel of 150 give a distance of 446.
                    if (layout.LogPanelHeight > 0) SetItemsSplitterDistance(scItems.Height - scItems.SplitterWidth - layout.LogPanelHeight);
                }
            }
            finally { _layoutReady = true; }
        }
      /// <summary>
      /// This is a user preference of manual size adjustment.
      /// </summary>
        private static void ApplyColumnWidths(DataGridView grid, Dictionary<string, int> widths)
        {
            if (widths == null) return;
            foreach (DataGridViewColumn col in grid.Columns)
            {
                if (IsAutoSized(col)) continue; // auto-fill column keeps its weight
                // Columns with no saved width, or with a width of zero or less, keep their current
                // width.
                if (widths.TryGetValue(col.Name, out int width) && width > 0) col.Width = width;
            }
        }

        private void CaptureAndSaveLayout()
        {
            if (!_layoutReady) return; // ignore the bursts while ApplyLayout is running
            ProfileTestBenchStore.SaveLayout(new BenchLayout
            {
                ProfileColumns = CaptureColumnWidths(dgvProfiles),
                ItemColumns = CaptureColumnWidths(dgvItems),
                LogPanelHeight = panItemsFooter.Height
            });
        }
     /// <summary>
     /// This is a user preference of manual size adjustment.
     /// </summary>
        private static Dictionary<string, int> CaptureColumnWidths(DataGridView grid)
        {
            var widths = new Dictionary<string, int>();
            foreach (DataGridViewColumn col in grid.Columns)
                if (!IsAutoSized(col)) widths[col.Name] = col.Width;
            return widths;
        }

        private static bool IsAutoSized(DataGridViewColumn col)
        {
            return col.AutoSizeMode != DataGridViewAutoSizeColumnMode.None && col.AutoSizeMode != DataGridViewAutoSizeColumnMode.NotSet;
        }

        // Places the Items/Test Log divider at the given distance, clamped
        // into the splitter's legal range.
        private void SetItemsSplitterDistance(int distance)
        {
            int usable = scItems.Height - scItems.SplitterWidth;
            int min1 = scItems.Panel1MinSize, max1 = usable - scItems.Panel2MinSize;
            // Assigning a distance outside the legal range would throw, so when there is no legal
            // range the splitter is left where it is.
            if (max1 < min1) return; // window smaller than both minimums — leave as-is
            scItems.SplitterDistance = Math.Min(Math.Max(distance, min1), max1);
        }

        private void Grid_ColumnWidthChanged(object sender, DataGridViewColumnEventArgs e)
        {
            // Width changes on auto-sized columns come from the layout rather than the user, so
            // they are not saved.
            if (IsAutoSized(e.Column)) return; // a resize-driven re-fill, not a user choice
            CaptureAndSaveLayout();
        }

        private void ScItems_SplitterMoved(object sender, SplitterEventArgs e)
        {
            scItems.Invalidate();
            CaptureAndSaveLayout();
        }

        private void ApplyTheme()
        {
            // Taller headers so columns can be made narrower; prevent the oversized-header drag.
            foreach (var g in new[] { dgvProfiles, dgvItems })
            {
                g.ColumnHeadersVisible = true;
                g.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
                g.ColumnHeadersHeight = 50; // a taller header so column names aren't clipped
                g.EnableHeadersVisualStyles = true;
                g.ColumnHeadersDefaultCellStyle.ForeColor = TextColor;
                g.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
                g.DefaultCellStyle.ForeColor = TextColor;
                g.DefaultCellStyle.SelectionBackColor = Session.Highlight;
                g.DefaultCellStyle.SelectionForeColor = SystemColors.HighlightText;
            }
            lblProfilesHeading.ForeColor = TextColor;
            lblItemsHeading.ForeColor = TextColor;
        }

        private void dgvItems_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (e.RowIndex < 0 || e.RowIndex >= dgvItems.Rows.Count) return;
            var item = dgvItems.Rows[e.RowIndex].DataBoundItem as ItemRow;
            if (item == null) return;
            if (item.Updated)
                e.CellStyle.BackColor = Color.FromArgb(212, 237, 218); // a value was set on screen
            else if (item.IsCalculated)
                e.CellStyle.BackColor = SystemColors.Control;
            // Error / pass colours apply to the Calculation column only.
            if (dgvItems.Columns[e.ColumnIndex].Name == "Calculation")
            {
                // A row is in error when its Actual value starts with "ERROR" in any case. An
                // error takes precedence over a passed check.
                if (RowHasError(item))
                {
                    e.CellStyle.BackColor = Color.FromArgb(248, 215, 218);
                    e.CellStyle.ForeColor = Color.FromArgb(132, 32, 41);
                }
                else if (item.CheckPassed == true)
                {
                    e.CellStyle.BackColor = Color.FromArgb(212, 237, 218);
                    e.CellStyle.ForeColor = Color.FromArgb(21, 87, 36);
                }
                // No red for a manual Fail — it must still read green (the comparison
                // passed); the result is carried by the Note instead.
            }
            // Only the DisplayOrder column shows an order problem. Because that column is hidden,
            // the marking shows only while it is visible.
            if (dgvItems.Columns[e.ColumnIndex].Name == "DisplayOrder" && item.OrderIssue)
            {
                e.CellStyle.BackColor = Color.FromArgb(248, 215, 218);
                e.CellStyle.ForeColor = Color.FromArgb(132, 32, 41);
            }
        }

        private static bool RowHasError(ItemRow item) => (item?.Actual ?? "").StartsWith("ERROR", StringComparison.OrdinalIgnoreCase);

        // Whole profile row goes green when the saved Note marks it as a full
        // "PASS ALL" sweep of every item — same green as the passed Calculation
        // cell.
        private void DgvProfiles_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (e.RowIndex < 0 || e.RowIndex >= dgvProfiles.Rows.Count) return;
            var profile = dgvProfiles.Rows[e.RowIndex].DataBoundItem as ProfileEntry;
            // Matching ignores case but needs the exact text "PASS ALL". A note with any extra
            // text does not turn the row green.
            if (profile != null && string.Equals(profile.Note, "PASS ALL", StringComparison.OrdinalIgnoreCase))
            {
                e.CellStyle.BackColor = Color.FromArgb(212, 237, 218);
                e.CellStyle.ForeColor = Color.FromArgb(21, 87, 36);
            }
        }
    }
}
