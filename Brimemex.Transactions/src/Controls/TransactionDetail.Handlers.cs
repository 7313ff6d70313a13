/*
 * Edits the document held in Session.Invoice and its transaction lines from the control's buttons,
 * menus and grids. Each action opens its own DatabaseContext, changes rows, saves, and then
 * refreshes the view, usually by recomputing totals, reloading the lines and updating the GUI in
 * that order. Line actions work on the rows SelectedTransactionIDs returns, which falls back to
 * every row when nothing is selected. Sample handling treats each distinct transaction Group as a
 * tab, always leaving out the "SampleTemplate" and "System" groups. Exports read the non-deleted
 * lines or the grid itself, write a CSV or xlsx file, and then open that file.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Brimemex.Core.Entities;
using Brimemex.Core.Forms;
using OfficeOpenXml;
using Helpers = Brimemex.Core.Classes.Helpers;
using Invoice = Brimemex.Core.Entities.Invoice;

namespace Brimemex.Transactions.Controls
{
    /// <summary>The handlers TransactionDetail's designer wires, and the few helpers they and the other parts call.</summary>
    public partial class TransactionDetail : UserControl
    {
        #region helpers

        /// <summary>Group names are compared trimmed; null or blank names come back unchanged.</summary>
        private static string NormaliseGroupName(string group)
        {
            // Trim only; case is kept, so callers that need case-insensitive matches compare with
            // OrdinalIgnoreCase. For example, "  Sample 2 " becomes "Sample 2" and null stays
            // null.
            return string.IsNullOrWhiteSpace(group) ? group : group.Trim();
        }

        /// <summary>Shows a freshly made control (a new document held in Session.Invoice) in this one's place.</summary>
        private void SetControl(Control control, string message)
        {
            // With no parent the method returns at once, so the new control is never added and
            // this control is not disposed.
            Control parent = Parent;
            if (parent == null) return;
            control.Dock = DockStyle.Fill;
            // The new control is added before this one is disposed, so the parent always holds a
            // control; disposing a child also takes it out of the parent's Controls.
            parent.Controls.Add(control);
            // Callers build the control with Visible = false, and it is only shown here once it
            // has been docked and added.
            control.Visible = true;
            control.BringToFront();
            Dispose();
            // The message box comes after the swap, so the new control is already on screen behind
            // it.
            if (!string.IsNullOrEmpty(message)) MessageBox.Show(message);
        }

        /// <summary>Adds the item to every other sample (group) of the document.</summary>
        private async Task AddItemToOtherSamples(BillableItem billableItem, DateTime transactionDate)
        {
            // The ID is copied to a local so the query captures a plain value rather than reading
            // Session during translation.
            long invoiceID = Session.Invoice.InvoiceID;
            // With no tab selected, current becomes "", which still matches no real group below.
            string current = NormaliseGroupName(SelectedTabTag) ?? "";
            // Distinct runs in the database, and blank names and the current group are dropped
            // afterwards in memory. For example, current "Sample 1" and groups "sample 1", "Sample
            // 2" and "" leave only "Sample 2".
            var groups = (await new DatabaseContext().Transactions
                    .Where(t => t.Invoice.InvoiceID == invoiceID && !t.IsDeleted && t.Group != "SampleTemplate" && t.Group != "System")
                    .Select(t => t.Group).Distinct().ToListAsync())
                .Where(g => !string.IsNullOrWhiteSpace(g) && !string.Equals(g.Trim(), current, StringComparison.OrdinalIgnoreCase)).ToList();
            // Groups are handled one after another, and each call is awaited before the next
            // starts.
            foreach (string group in groups)
            {
                // Each other sample receives one unit of the item, dated with the transactionDate
                // the caller passed in.
                await Classes.Invoice.AddItem(billableItem, 1, "", false, null, Session.Company.CompanyID, Session.Affiliate?.AffiliateID, Session.Client.ClientID,
                    invoiceID, Session.Invoice.TransactionType.TransactionTypeID, Session.User.DisplayName, null, null, transactionDate, group);
            }
        }

        /// <summary>The transactions of the selected grid rows (all rows when none is selected).</summary>
        private List<long> SelectedTransactionIDs()
        {
            // With nothing selected the whole grid is used; for example, 0 selected of 5 rows
            // gives all 5 IDs.
            IEnumerable<DataGridViewRow> rows = dgvTransactions.SelectedRows.Count > 0 ? dgvTransactions.SelectedRows.Cast<DataGridViewRow>() : dgvTransactions.Rows.Cast<DataGridViewRow>();
            // Rows with an empty TransactionID cell are skipped rather than converted to 0.
            return rows.Where(r => r.Cells["TransactionID"].Value != null).Select(r => Convert.ToInt64(r.Cells["TransactionID"].Value)).ToList();
        }

        /// <summary>
        /// Returns null only when the dialog is cancelled, so callers can tell a cancel apart from
        /// an empty entry.
        /// </summary>
        private static string AskText(string title, string value = "")
        {
            using (var input = new UserInput { FieldTitle = title, Value = value })
            {
                input.ShowDialog();
                return input.IsCancel ? null : input.Value;
            }
        }

        /// <summary>
        /// Totals are recalculated and stored in Session.Invoice first, so the reload and the GUI
        /// update both see the new figures.
        /// </summary>
        private async Task ReloadAfterChange(string caller)
        {
            Session.Invoice = await Classes.Invoice.CalculateInvoiceTotals(Session.Invoice, true);
            await LoadTransactions(false, false);
            await UpdateGUI(true, true, false, caller);
        }

        private static void OpenFileFolder(string fileName)
        {
            // Process.Start on a file path opens it with its associated program; any failure is
            // swallowed, because the file has already been written by then.
            try { System.Diagnostics.Process.Start(fileName); } catch { }
        }

        #endregion

        #region buttons, labels and grids

        private void btnEmail_Click(object sender, EventArgs e) => EmailInvoiceAsync();

        private async void btnRecalculate_Click(object sender, EventArgs e) => await CalculateAndRefresh();

        /// <summary>
        /// Drops the options menu just below the button, at x = 0 and y = the button's height.
        /// </summary>
        private void ibOptions_Click(object sender, EventArgs e) => cmsOptions.Show(ibOptions, 0, ibOptions.Height);

        private async void ibTabFilter_Click(object sender, EventArgs e) => await BuildGroupTabs(null);

        private void lblInvoiceID_Click(object sender, EventArgs e)
        {
            // The document ID is only copied when a document is loaded.
            if (Session.Invoice == null) return;
            Clipboard.SetText(Session.Invoice.InvoiceID.ToString());
            lblEntityStatus.Text = "Document ID " + Session.Invoice.InvoiceID + " copied";
        }

        private void tcMain_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Tab 0 is the item search, so the search box gets focus when that tab opens.
            if (tcMain.SelectedIndex == 0) tbSearch.Focus();
        }

        private void tcMain_MouseUp(object sender, MouseEventArgs e)
        {
            // A right click anywhere on the tab strip opens the same options menu, at the click
            // point.
            if (e.Button == MouseButtons.Right) cmsOptions.Show(tcMain, e.Location);
        }

        private void scMain_SplitterMoving(object sender, SplitterCancelEventArgs e) => Cursor = Cursors.VSplit;

        private void tcTransactionFilter_MouseMove(object sender, MouseEventArgs e)
        {
            // A hand cursor appears only while the pointer is inside one of the tab headers'
            // rectangles.
            bool overTab = Enumerable.Range(0, tcTransactionFilter.TabCount).Any(i => tcTransactionFilter.GetTabRect(i).Contains(e.Location));
            tcTransactionFilter.Cursor = overTab ? Cursors.Hand : Cursors.Default;
        }

        /// <summary>The document's general rows open their editor: contact, description or dates.</summary>
        private async void dgvGeneral_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // Index -1 is the column header row, which has no editor.
            if (e.RowIndex < 0) return;
            // The row's Tag picks the editor, and rows with any other tag do nothing.
            switch (dgvGeneral.Rows[e.RowIndex].Tag?.ToString())
            {
                case "Contact Person": await ChangeContact(); break;
                // sender and e are passed straight on to the label's click handler.
                case "Invoice Description": lblInvoiceDescription_Click(sender, e); break;
                case "Invoice Date":
                // Both date rows share the same date editor.
                case "Transaction Date": await ChangeTransactionDate(); break;
            }
        }

        private void dgvGeneral_CellMouseMove(object sender, DataGridViewCellMouseEventArgs e)
        {
            string tag = e.RowIndex >= 0 ? dgvGeneral.Rows[e.RowIndex].Tag?.ToString() : null;
            // These tags must match the cases in dgvGeneral_CellClick, or the cursor will promise
            // a click that does nothing.
            dgvGeneral.Cursor = tag == "Contact Person" || tag == "Invoice Description" || tag == "Invoice Date" || tag == "Transaction Date" ? Cursors.Hand : Cursors.Default;
        }

        /// <summary>
        /// Clearing the selection makes the line actions that follow apply to every row.
        /// </summary>
        private void dgvTransactions_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e) => dgvTransactions.ClearSelection();

        /// <summary>A row header click makes that row the place where the next item goes in.</summary>
        private void dgvTransactions_RowHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.RowIndex < 0) return;
            dgvTransactions.Rows[e.RowIndex].Selected = true;
            // An empty DisplayOrder cell converts to 0.
            SelectedDisplayOrder = Convert.ToInt32(dgvTransactions.Rows[e.RowIndex].Cells["DisplayOrder"].Value);
            NextDisplayOrder = null;
        }

        #endregion

        #region document menu

        private void PDFReportsToolStripMenuItem_Click(object sender, EventArgs e) => cmsCustomReports.Show(Cursor.Position);

        private void ExcelTemplatesToolStripMenuItem_Click(object sender, EventArgs e) => cmsExcelReports.Show(Cursor.Position);

        /// <summary>Copies the document (through the server) and opens the copy.</summary>
        private async void duplicateDocumentToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Button2 makes "No" the default answer.
            if (MessageBox.Show("Duplicate document " + Session.Invoice.InvoiceNumber + "?", "Duplicate", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes) return;
            var db = new DatabaseContext();
            Invoice source = await db.Invoices.FindAsync(Session.Invoice.InvoiceID);
            // The reply is the new document's ID as text; any reply that does not parse as a
            // number is shown to the user as the error.
            string reply = await Core.API.Laboratory.Duplicate(source.InvoiceID, source.Affiliate.AffiliateID, source.Shift, DateTime.Now, Session.Company.CompanyID, source.TransactionType.Code, source.Version);
            if (!long.TryParse(reply, out long newInvoiceID))
            {
                MessageBox.Show("Unable to duplicate the document: " + reply);
                return;
            }
            // Session.Invoice must point at the copy before the new control is built, so that
            // control opens the copy.
            Session.Invoice = await db.Invoices.FindAsync(newInvoiceID);
            SetControl(new TransactionDetail { Visible = false }, "Document Duplicated");
        }

        private async Task ConvertTo(string code)
        {
            // The current type code is read before the prompt and passed as the conversion's
            // source.
            string from = Session.Invoice.TransactionType.Code;
            if (MessageBox.Show("Convert " + Session.Invoice.InvoiceNumber + " into a " + code + "?", "Convert", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes) return;
            await new Classes.Invoice().ConvertInvoice(Session.Invoice.InvoiceID, from, code, lblEntityStatus);
            await UpdateGUI(true, true, false, "ConvertTo");
        }

        private async void convertDocumentIntoAnEstimateToolStripMenuItem_Click(object sender, EventArgs e) => await ConvertTo("EST");

        private async Task MakeTemplate(bool lab)
        {
            var db = new DatabaseContext();
            // The document is loaded into this method's own context so the flag change is tracked
            // and saved.
            Invoice invoice = await db.Invoices.FindAsync(Session.Invoice.InvoiceID);
            invoice.IsTemplate = true;
            // If no "LAB" transaction type exists, the document keeps its current type.
            if (lab) invoice.TransactionType = await db.TransactionTypes.FirstOrDefaultAsync(t => t.Code == "LAB") ?? invoice.TransactionType;
            await db.SaveChangesAsync();
            // Session.Invoice now holds the saved entity, so the GUI update shows the template
            // flag.
            Session.Invoice = invoice;
            await UpdateGUI(true, false, false, "MakeTemplate");
            lblEntityStatus.Text = (lab ? "Lab template " : "Template ") + invoice.InvoiceNumber;
        }

        private async void convertDocumentIntoATemplateToolStripMenuItem_Click(object sender, EventArgs e) => await MakeTemplate(false);

        private async void convertDocumentIntoALabTemplateToolStripMenuItem_Click(object sender, EventArgs e) => await MakeTemplate(true);

        private async void changeClientToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Nothing changes when the picker returns false or leaves no client in Session.
            if (!await Core.Classes.Clients.SelectClient("") || Session.Client == null) return;
            var db = new DatabaseContext();
            Invoice invoice = await db.Invoices.FindAsync(Session.Invoice.InvoiceID);
            invoice.Client = await db.Clients.FindAsync(Session.Client.ClientID);
            // Every transaction of the document moves to the new client, deleted ones included,
            // and all are saved with the document in one SaveChanges call.
            foreach (var t in await db.Transactions.Where(t => t.Invoice.InvoiceID == invoice.InvoiceID).ToListAsync())
                t.Client = invoice.Client;
            await db.SaveChangesAsync();
            // Metadata is updated only after the save, so it reads the new client.
            await Classes.Invoice.UpdateInvoiceMetaData(invoice.InvoiceID);
            // A fresh context reloads the document instead of reusing entities tracked above.
            Session.Invoice = await new DatabaseContext().Invoices.FindAsync(invoice.InvoiceID);
            await UpdateGUI(true, true, false, "changeClientToolStripMenuItem_Click");
        }

        private void hideLinkedDocumentsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            dgvFinancialSummary.Visible = !dgvFinancialSummary.Visible;
        }

        /// <summary>Copies the selected lines into the client's open pro forma (JI certificate).</summary>
        private async void addToProFormaInvoiceToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var db = new DatabaseContext();
            long clientID = Session.Invoice.Client.ClientID;
            long currentID = Session.Invoice.InvoiceID;
            // Picks the newest open pro forma by highest ID: same client, type "PRO", not locked,
            // visible, and not this document.
            Invoice proForma = await db.Invoices.Where(i => i.Client.ClientID == clientID && i.TransactionType.Code == "PRO" && !i.IsLocked && i.IsVisible && i.InvoiceID != currentID)
                .OrderByDescending(i => i.InvoiceID).FirstOrDefaultAsync();
            if (proForma == null)
            {
                MessageBox.Show("The client has no open pro forma (JI certificate).");
                return;
            }
            foreach (long id in SelectedTransactionIDs())
            {
                var t = await db.Transactions.FindAsync(id);
                // Lines without a billable item cannot be added again and are skipped.
                if (t?.BillableItem == null) continue;
                // Quantity, sample number and group are carried over; the company and user come
                // from Session, and the affiliate and type come from the pro forma.
                await Classes.Invoice.AddItem(t.BillableItem, t.Quantity, t.SampleNumber, false, null, Session.Company.CompanyID, proForma.Affiliate?.AffiliateID, clientID,
                    proForma.InvoiceID, proForma.TransactionType.TransactionTypeID, Session.User.DisplayName, null, null, null, t.Group);
            }
            // Only the pro forma's totals are recalculated; the current document and its view are
            // left as they are.
            await Classes.Invoice.CalculateInvoiceTotals(proForma, true);
            lblEntityStatus.Text = "Added to " + proForma.InvoiceNumber;
        }

        #endregion

        #region lines menu

        private void toggleCalculationColumnToolStripMenuItem_Click(object sender, EventArgs e)
        {
            dgvTransactions.Columns["Calculation"].Visible = !dgvTransactions.Columns["Calculation"].Visible;
        }

        private void hideLaboratoryColumnsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string[] labColumns = { "CheckValue", "QualityControl", "ExcelCell", "ExcelCellQC", "InterfaceCode", "Calculation", "CalculationError" };
            // Shows all the lab columns only when none is visible, and otherwise hides them all.
            // For example, if only Calculation is visible, every lab column is hidden.
            bool show = !labColumns.Any(c => dgvTransactions.Columns[c].Visible);
            foreach (string c in labColumns)
                dgvTransactions.Columns[c].Visible = show;
        }

        /// <summary>Writes the selected lines' formulas back onto their billable items.</summary>
        private async void updateBillableItemCalculationToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // "No" is the default, because this changes the billable items that other documents
            // draw on.
            if (MessageBox.Show("Copy the selected lines' calculations onto their billable items?", "Update Billable Item Calculations", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes) return;
            var db = new DatabaseContext();
            int count = 0;
            foreach (long id in SelectedTransactionIDs())
            {
                var t = await db.Transactions.FindAsync(id);
                if (t?.BillableItem == null) continue;
                // The line's Calculation overwrites the item's; if two selected lines share an
                // item, the last one wins, and both are counted.
                t.BillableItem.Calculation = t.Calculation;
                count++;
            }
            // All item changes are saved in a single call after the loop.
            await db.SaveChangesAsync();
            lblEntityStatus.Text = count + " billable item calculation(s) updated";
        }

        /// <summary>Numbers the live lines 1, 2, 3 … in their present order.</summary>
        private async void updateTransactionsDisplayOrderToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var db = new DatabaseContext();
            long invoiceID = Session.Invoice.InvoiceID;
            int order = 1;
            // TransactionID breaks ties between equal DisplayOrder values. For example, orders 5,
            // 5 and 9 on IDs 12, 10 and 30 become ID10 = 1, ID12 = 2 and ID30 = 3. Deleted lines
            // keep their old numbers.
            foreach (var t in await db.Transactions.Where(t => t.Invoice.InvoiceID == invoiceID && !t.IsDeleted).OrderBy(t => t.DisplayOrder).ThenBy(t => t.TransactionID).ToListAsync())
                t.DisplayOrder = order++;
            await db.SaveChangesAsync();
            await LoadTransactions(false, false);
        }

        private async void AddSystemBillableItemsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The client ID may be null when the document has no client.
            await Classes.Laboratory.CreateSystemTransactions(Session.Invoice.Client?.ClientID, Session.Invoice.InvoiceID);
            await LoadTransactions(false, true);
        }

        private async void changeGroupToolStripMenuItem_Click(object sender, EventArgs e) => await UpdateGroupn(dgvTransactions);

        private async void copyTransactionsToOtherSamplesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var db = new DatabaseContext();
            foreach (long id in SelectedTransactionIDs())
            {
                var t = await db.Transactions.FindAsync(id);
                // Each selected line is sent to every sample other than the current tab's, dated
                // now.
                if (t?.BillableItem != null) await AddItemToOtherSamples(t.BillableItem, DateTime.Now);
            }
            // Reloads once after all the copies rather than after each one.
            await ReloadAfterChange("copyTransactionsToOtherSamplesToolStripMenuItem_Click");
        }

        private async Task SetShowOnReport(bool show)
        {
            var db = new DatabaseContext();
            foreach (long id in SelectedTransactionIDs())
            {
                var t = await db.Transactions.FindAsync(id);
                // Missing transactions are skipped; the rest are saved together below.
                if (t != null) t.ShowOnReport = show;
            }
            await db.SaveChangesAsync();
            await LoadTransactions(false, false);
        }

        private async void showSelectionToolStripMenuItem_Click(object sender, EventArgs e) => await SetShowOnReport(true);

        private async void hideSelectionToolStripMenuItem_Click(object sender, EventArgs e) => await SetShowOnReport(false);

        private async void increaseUnitPricePercentageToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Starts at "0", so accepting the default leaves prices unchanged.
            string text = AskText("Increase the unit price by percentage", "0");
            if (text == null) return;
            // Parsing uses the current culture, and a negative percentage lowers the prices.
            if (!decimal.TryParse(text, out decimal percentage))
            {
                MessageBox.Show("Please enter a number.");
                return;
            }
            var db = new DatabaseContext();
            foreach (long id in SelectedTransactionIDs())
            {
                var t = await db.Transactions.FindAsync(id);
                if (t == null) continue;
                // Rounds to 2 places using Math.Round's default to-even rule. For example, 19.99
                // at 10% gives 21.989, which becomes 21.99, and 100.00 at 12.5% becomes 112.50.
                t.UnitPrice = Math.Round(t.UnitPrice * (1 + percentage / 100m), 2);
            }
            await db.SaveChangesAsync();
            // The lines are updated only after the new prices are saved; ReloadAfterChange then
            // recalculates the totals.
            Session.Invoice = await Classes.Invoice.UpdateTransactions(Session.Invoice.InvoiceID, true);
            await ReloadAfterChange("increaseUnitPricePercentageToolStripMenuItem_Click");
        }

        private async void addToAllSamplesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Only flips the checkbox, which the designer creates hidden.
            cbAddToAllSamples.Checked = !cbAddToAllSamples.Checked;
        }

        #endregion

        #region samples (group tabs)

        private async void addNewSampleToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string name = AskText("New sample name");
            // Both a cancel (null) and a blank name stop here.
            if (string.IsNullOrWhiteSpace(name)) return;
            // A new sample starts as a copy of the "SampleTemplate" group's lines.
            await CopyGroup("SampleTemplate", name.Trim());
        }

        private async void duplicateSampleToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            string source = NormaliseGroupName(SelectedTabTag);
            // Nothing happens on the "All" tab, whatever its case, or when no tab is selected.
            if (string.IsNullOrEmpty(source) || source.ToUpper() == "ALL") return;
            // The suggested name is "<source> (copy)", which the user can edit.
            string name = AskText("Name of the copy of " + source, source + " (copy)");
            if (string.IsNullOrWhiteSpace(name)) return;
            await CopyGroup(source, name.Trim());
        }

        /// <summary>Adds the billable items of one group again under a new group name, then shows the new tab.</summary>
        private async Task CopyGroup(string sourceGroup, string newGroup)
        {
            long invoiceID = Session.Invoice.InvoiceID;
            // BillableItem is included because AddItem needs the item; DisplayOrder keeps the
            // copies in the source's order.
            var lines = await new DatabaseContext().Transactions.Include(t => t.BillableItem)
                .Where(t => t.Invoice.InvoiceID == invoiceID && !t.IsDeleted && t.Group == sourceGroup).OrderBy(t => t.DisplayOrder).ToListAsync();
            // Lines without a billable item are not copied.
            foreach (var t in lines.Where(l => l.BillableItem != null))
            {
                await Classes.Invoice.AddItem(t.BillableItem, t.Quantity, t.SampleNumber, false, null, Session.Company.CompanyID, Session.Affiliate?.AffiliateID, Session.Invoice.Client.ClientID,
                    invoiceID, Session.Invoice.TransactionType.TransactionTypeID, Session.User.DisplayName, null, null, null, newGroup);
            }
            // The new tab is built before the reload, so the reload happens with that tab in
            // place; an empty source still gets a tab.
            await BuildGroupTabs(newGroup);
            await ReloadAfterChange("CopyGroup");
        }

        private async void addNewGroupToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string name = AskText("New group name");
            if (string.IsNullOrWhiteSpace(name)) return;
            // Only a tab is created here; no lines are stored under the name until items are added
            // to it.
            await BuildGroupTabs(name.Trim());
        }

        #endregion

        #region exports

        private static string AskSaveFile(string filter, string fileName)
        {
            using (var sfd = new SaveFileDialog { Filter = filter, FileName = fileName })
                return sfd.ShowDialog() == DialogResult.OK ? sfd.FileName : null;
        }

        private async Task<List<Brimemex.Core.Entities.Transaction>> LiveLines()
        {
            long invoiceID = Session.Invoice.InvoiceID;
            // Only non-deleted lines, in DisplayOrder, read through a fresh context.
            return await new DatabaseContext().Transactions.Where(t => t.Invoice.InvoiceID == invoiceID && !t.IsDeleted).OrderBy(t => t.DisplayOrder).ToListAsync();
        }

        private async void tsmExportBillableItemCodes_Click(object sender, EventArgs e)
        {
            string file = AskSaveFile("CSV (*.csv)|*.csv", Session.Invoice.InvoiceNumber + "_codes.csv");
            if (file == null) return;
            // Every field is quoted and inner quotes are doubled, and null becomes empty. For
            // example, a"b becomes "a""b".
            var lines = (await LiveLines()).Select(t => "\"" + (t.BillableItemCode ?? "").Replace("\"", "\"\"") + "\",\"" + (t.Description ?? "").Replace("\"", "\"\"") + "\"");
            // The header row comes first and is written unquoted.
            File.WriteAllLines(file, new[] { "Code,Description" }.Concat(lines));
            OpenFileFolder(file);
        }

        private void exportRowsIntoExcelToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string file = AskSaveFile("Excel Workbook (*.xlsx)|*.xlsx", Session.Invoice.InvoiceNumber + "_rows.xlsx");
            if (file == null) return;
            // Only visible, non-image columns are exported, in the order the user sees them.
            var columns = dgvTransactions.Columns.Cast<DataGridViewColumn>().Where(c => c.Visible && !(c is DataGridViewImageColumn)).OrderBy(c => c.DisplayIndex).ToList();
            // SelectedRows is sorted by index so the file follows grid order rather than the order
            // of selection.
            IEnumerable<DataGridViewRow> rows = dgvTransactions.SelectedRows.Count > 0 ? dgvTransactions.SelectedRows.Cast<DataGridViewRow>().OrderBy(r => r.Index) : dgvTransactions.Rows.Cast<DataGridViewRow>();
            using (var package = new ExcelPackage())
            {
                var ws = package.Workbook.Worksheets.Add("Rows");
                // EPPlus cells are 1-based, so column c goes to cell c + 1, with headers in row 1.
                for (int c = 0; c < columns.Count; c++) ws.Cells[1, c + 1].Value = columns[c].HeaderText;
                int r = 2;
                foreach (var row in rows)
                {
                    // FormattedValue is used so the file shows what the grid shows, such as a
                    // blank zero Total.
                    for (int c = 0; c < columns.Count; c++) ws.Cells[r, c + 1].Value = row.Cells[columns[c].Index].FormattedValue?.ToString();
                    r++;
                }
                package.SaveAs(new FileInfo(file));
            }
            OpenFileFolder(file);
        }

        /// <summary>A workbook whose first row holds the document's test codes as tokens, for building an Excel report template.</summary>
        private async void createExcelReportTemplateToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string file = AskSaveFile("Excel Workbook (*.xlsx)|*.xlsx", Session.Invoice.InvoiceNumber + "_template.xlsx");
            if (file == null) return;
            var lines = await LiveLines();
            using (var package = new ExcelPackage())
            {
                var ws = package.Workbook.Worksheets.Add("Template");
                int c = 1;
                // One column per distinct code, taken from its first line in DisplayOrder; a null
                // code forms a group of its own.
                foreach (var t in lines.GroupBy(l => l.BillableItemCode).Select(g => g.First()))
                {
                    // Row 1 holds the code as a token; for example, code "CU" becomes "*|CU|*".
                    ws.Cells[1, c].Value = "*|" + t.BillableItemCode + "|*";
                    ws.Cells[2, c].Value = t.Description;
                    c++;
                }
                package.SaveAs(new FileInfo(file));
            }
            OpenFileFolder(file);
        }

        /// <summary>The results with one row per sample (group) and one column per test code.</summary>
        private async void tsmiBetaReportFormat_Click(object sender, EventArgs e)
        {
            string file = AskSaveFile("Excel Workbook (*.xlsx)|*.xlsx", Session.Invoice.InvoiceNumber + "_horizontal.xlsx");
            if (file == null) return;
            // Template and system groups are left out, so only real samples become rows.
            var lines = (await LiveLines()).Where(t => t.Group != "SampleTemplate" && t.Group != "System").ToList();
            // Codes keep the order in which they first appear, and each one's column is its index
            // + 2, because column 1 holds the sample name.
            var codes = lines.Select(t => t.BillableItemCode).Distinct().ToList();
            using (var package = new ExcelPackage())
            {
                var ws = package.Workbook.Worksheets.Add("Results");
                ws.Cells[1, 1].Value = "Sample";
                for (int c = 0; c < codes.Count; c++) ws.Cells[1, c + 2].Value = codes[c];
                int r = 2;
                // Each group becomes one row, and a null group is shown as an empty name.
                foreach (var sample in lines.GroupBy(t => t.Group ?? ""))
                {
                    ws.Cells[r, 1].Value = sample.Key;
                    // A code repeated within one sample overwrites the earlier value. For example,
                    // codes [A, B] with sample S1 having only B = 5 give the row S1, blank, 5.
                    foreach (var t in sample) ws.Cells[r, codes.IndexOf(t.BillableItemCode) + 2].Value = t.Value;
                    r++;
                }
                package.SaveAs(new FileInfo(file));
            }
            OpenFileFolder(file);
        }

        #endregion
    }
}
