/*
 * Gives the test bench its calculation-order checks and menu actions over the item rows in _items.
 * Codes are found in calculation text as identifier tokens and matched case-insensitively against
 * the profile's own item codes, and group calculations count only producers in their own group.
 * Actions that change results update _items, refresh the grid, copy the rows into the store with
 * SyncStoreFromItems and save results.json. Reordering writes new DisplayOrder values to the
 * database and then reloads.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Forms;
using Brimemex.Core.Entities;
using Brimemex.Core.Forms;

namespace Brimemex.Transactions.Controls
{
    /// <summary>The handlers ProfileTestBench's designer wires, and the helpers the bench's other parts call.</summary>
    public partial class ProfileTestBench : UserControl
    {
        /// <summary>
        /// A letter or underscore followed by letters, digits or underscores, so "A1+B_2*3" yields
        /// A1 and B_2, and the bare 3 is skipped.
        /// </summary>
        private static readonly Regex CodeToken = new Regex(@"[A-Za-z_][A-Za-z0-9_]*");
        /// <summary>
        /// SUM or AVG as a whole word followed by "(", in any case, so "sum (x)" matches but
        /// "CHECKSUM(x)" does not.
        /// </summary>
        private static readonly Regex AggregateCall = new Regex(@"\b(SUM|AVG)\s*\(", RegexOptions.IgnoreCase);
        private static readonly string[] DesignColumns = { "Calculation", "Rounding", "Group", "DisplayOrder" };

        #region helpers

        /// <summary>A calculation on the sample group: a G prefix (GValue, GQC) or an aggregate (SUM, AVG).</summary>
        private static bool IsGroupCalc(ItemRow row)
        {
            // Either test alone is enough: a prefix such as "GQC" makes a group calculation even
            // with no SUM or AVG. The ?? "" fallbacks let rows without a prefix or calculation
            // pass through.
            return (row.CalcPrefix ?? "").StartsWith("G", StringComparison.OrdinalIgnoreCase) || AggregateCall.IsMatch(row.CalculationDisplay ?? "");
        }

        /// <summary>The distinct names in the expression that are item codes of the given set.</summary>
        private static IEnumerable<string> ExtractCodes(string expression, HashSet<string> codes)
        {
            // Tokens that are not item codes, such as function names, are dropped, and
            // case-insensitive Distinct turns "a+A" into one code.
            return CodeToken.Matches(expression ?? "").Cast<Match>().Select(m => m.Value).Where(codes.Contains).Distinct(StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Counts the calculated rows that use a code only produced further down the list (in
        /// their group, for group calculations); with markGrid those rows' calculation cells show
        /// the reason.
        /// </summary>
        private int DetectOrderIssues(bool markGrid)
        {
            var rows = _items.ToList();
            // Blank codes are left out, so they never count as references.
            var codes = new HashSet<string>(rows.Select(r => r.Code).Where(c => !string.IsNullOrEmpty(c)), StringComparer.OrdinalIgnoreCase);
            int issues = 0;
            for (int i = 0; i < rows.Count; i++)
            {
                var r = rows[i];
                string problem = "";
                if (r.IsCalculated)
                {
                    bool groupCalc = IsGroupCalc(r);
                    foreach (string code in ExtractCodes(r.CalculationDisplay, codes))
                    {
                        // A calculation naming its own code is skipped, so a self-reference is
                        // never an order problem.
                        if (string.Equals(code, r.Code, StringComparison.OrdinalIgnoreCase)) continue;
                        // A producer is any row with that code; for a group calculation, only rows
                        // in the same group count, with a null group treated as empty.
                        var producers = rows.Select((p, index) => new { p, index })
                            .Where(x => string.Equals(x.p.Code, code, StringComparison.OrdinalIgnoreCase)
                                && (!groupCalc || string.Equals(x.p.Group ?? "", r.Group ?? "", StringComparison.OrdinalIgnoreCase)))
                            .ToList();
                        // Reports a problem only when producers exist and every one is below row
                        // i. With X at rows 2 and 7, a calculation at row 4 using X passes; with X
                        // only at row 7, it reads "X comes later". A code with no producer in the
                        // group is not reported.
                        if (producers.Count > 0 && producers.All(x => x.index > i))
                            problem += (problem == "" ? "" : ", ") + code + " comes later";
                    }
                }
                if (problem != "") issues++;
                // Grid rows are matched to _items by index. Rows without a problem get empty
                // ErrorText, which clears marks left by an earlier check.
                if (markGrid && i < dgvItems.Rows.Count && dgvItems.Columns.Contains("Calculation"))
                    dgvItems.Rows[i].Cells["Calculation"].ErrorText = problem;
            }
            return issues;
        }

        private static void SetColumnVisible(DataGridView grid, string columnName, bool visible)
        {
            if (grid.Columns.Contains(columnName)) grid.Columns[columnName].Visible = visible;
        }

        /// <summary>The design columns (calculation, rounding, group, display order) show only in design mode.</summary>
        private void ApplyDesignColumns()
        {
            foreach (string column in DesignColumns)
                SetColumnVisible(dgvItems, column, _designMode);
        }

        private void ApplyDesignMode()
        {
            ApplyDesignColumns();
            toggleDesignModeToolStripMenuItem.Checked = _designMode;
            btnDesign.Font = new Font(btnDesign.Font, _designMode ? FontStyle.Bold : FontStyle.Regular);
        }

        /// <summary>Marks every calculated item of the loaded profile as passed or failed.</summary>
        private void MarkAll(string result)
        {
            var profile = CurrentProfile();
            if (profile == null) return;
            foreach (var item in _items.Where(i => i.IsCalculated))
            {
                item.Result = result;
                // Any result other than "Pass" takes the fail branch, with FailReasons supplying
                // the text after "Fail: ".
                item.Note = result == "Pass" ? "Pass" : "Fail: " + FailReasons(item);
            }
            dgvItems.Refresh();
            // The store copy is synced before saving; otherwise results.json would keep the old
            // values.
            SyncStoreFromItems(profile);
            _store.SaveResults();
        }

        /// <summary>Asks for one line of text; null when cancelled.</summary>
        private string PromptForText(string title, string prompt, string initial)
        {
            using (var form = new Form { Text = title, FormBorderStyle = FormBorderStyle.FixedDialog, StartPosition = FormStartPosition.CenterParent, ClientSize = new Size(420, 110), MinimizeBox = false, MaximizeBox = false })
            {
                var label = new Label { Text = prompt, Location = new Point(10, 10), AutoSize = true };
                var text = new TextBox { Text = initial ?? "", Location = new Point(10, 35), Width = 400 };
                var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(250, 70) };
                var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(335, 70) };
                form.Controls.AddRange(new Control[] { label, text, ok, cancel });
                form.AcceptButton = ok;
                form.CancelButton = cancel;
                // AcceptButton and CancelButton let Enter and Escape close the form as OK or
                // Cancel.
                return form.ShowDialog(this) == DialogResult.OK ? text.Text : null;
            }
        }

        #endregion

        #region handlers

        private void btnExportPanels_Click(object sender, EventArgs e) => ExportTestPanels();

        private void btnDesign_Click(object sender, EventArgs e) => cmsDesign.Show(btnDesign, 0, btnDesign.Height);

        private void toggleDesignModeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            _designMode = !_designMode;
            ApplyDesignMode();
        }

        private void toggleSystemIdsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The check state is toggled by hand, and the new state drives the id columns of both
            // grids together.
            toggleSystemIdsToolStripMenuItem.Checked = !toggleSystemIdsToolStripMenuItem.Checked;
            bool show = toggleSystemIdsToolStripMenuItem.Checked;
            SetColumnVisible(dgvItems, "TransactionID", show);
            SetColumnVisible(dgvItems, "BillableItemID", show);
            SetColumnVisible(dgvProfiles, "BillableItemID", show);
        }

        private void evaluateCalcOrderToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // With markGrid, each offending calculation cell also shows its reason.
            int issues = DetectOrderIssues(markGrid: true);
            if (issues == 0)
                Log("Calculation order is valid.", LogPassColor);
            else
                Log(issues + " calculation(s) use a code that comes later.", LogErrorColor);
        }

        private async void reorderGroupsToolStripMenuItem_Click(object sender, EventArgs e) => await ReorderGroupsAsync();

        /// <summary>Within each group, in the groups' present order, puts every calculation after the codes it uses; saves the Display Order.</summary>
        private async void reorderGroupCalcsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var profile = CurrentProfile();
            // The invoice id for the profile's code is needed by the reload after saving.
            if (profile == null || _items.Count == 0 || !_invoiceByProfileCode.TryGetValue(profile.Code, out var invoiceId))
            {
                MessageBox.Show(this, "Select a profile or case with items first.", "Reorder Group Calculations", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            // The existing order values are kept as a pool and handed out again in sorted order,
            // so reordering only permutes them: with orders 10, 20 and 30 and a new sequence C, A,
            // B, C gets 10, A gets 20 and B gets 30.
            var orderPool = _items.Select(r => r.DisplayOrder).OrderBy(x => x).ToList();
            // GroupBy keeps groups in the order it first meets them in _items, and null and empty
            // groups merge into one; OrderAllRowsByGroup orders each group's rows.
            var reordered = _items.GroupBy(r => r.Group ?? "", StringComparer.OrdinalIgnoreCase)
                .SelectMany(g => OrderAllRowsByGroup(g.ToList())).ToList();
            var db = new DatabaseContext();
            int moved = 0;
            for (int i = 0; i < reordered.Count; i++)
            {
                // Only rows whose value changes are written, so moved counts the updates actually
                // made.
                if (reordered[i].DisplayOrder == orderPool[i]) continue;
                var tx = await db.Transactions.FindAsync(reordered[i].TransactionID);
                if (tx != null) { tx.DisplayOrder = orderPool[i]; moved++; }
            }
            await db.SaveChangesAsync();
            Log($"Reordered calculations within groups; updated Display Order on {moved} item(s).", LogPassColor);
            // Reloading rebuilds _items in the database's new order.
            await ReloadItemsAsync(profile, invoiceId, false);
        }

        private void clearInputValuesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var profile = CurrentProfile();
            if (profile == null) return;
            // Only input rows are blanked; calculated rows keep their values.
            foreach (var item in _items.Where(i => !i.IsCalculated))
                item.Value = "";
            dgvItems.Refresh();
            SyncStoreFromItems(profile);
            _store.SaveResults();
        }

        /// <summary>Opens the loaded profile's lab report in the document editor.</summary>
        private async void openCaseToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var profile = CurrentProfile();
            if (profile == null || !_invoiceByProfileCode.TryGetValue(profile.Code, out var invoiceId)) return;
            var invoice = await new DatabaseContext().Invoices.FindAsync(invoiceId);
            if (invoice == null) return;
            // The session's invoice, client and affiliate are set to the found document before the
            // detail control opens in a new container.
            Session.Invoice = invoice;
            Session.Client = invoice.Client;
            Session.Affiliate = invoice.Affiliate;
            var container = new ControlContainer();
            container.SetControl(new TransactionDetail(), $"Case: {invoice.InvoiceNumber}");
            container.Show();
        }

        #endregion
    }
}
