/*
 * Adds invoice lines from a typed or scanned code: QuickAdd reads the search box, splits off an
 * optional trailing quantity, and finds a matching billable item for the session company. It then
 * adds the item as a profile or a single line, recalculates invoice totals, reloads the grid and
 * moves selection to a row. SelectedDisplayOrder, NextDisplayOrder and RowIndex carry over between
 * calls, so successive adds continue the same ordering. The clipboard import sets tbSearch.Text
 * before each QuickAdd call, because QuickAdd takes its input only from that box. The two
 * value-import menu items differ only in the flag they pass to ImportValuesAsync.
 */
using Brimemex.Core.Entities;
using Brimemex.Core.Forms;
using Brimemex.EMS.Classes;
using Brimemex.Transactions.Classes;
using Microsoft.Web.WebView2.WinForms;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Brimemex.Core;
using System.Data.Entity;

namespace Brimemex.Transactions.Controls
{
    public partial class TransactionDetail : UserControl
    {
        private async System.Threading.Tasks.Task QuickAdd()
        {
            DatabaseContext db = new DatabaseContext();
            // When true, the search box is not cleared or refocused after an add, so focus stays
            // in the grid cell opened for editing.
            var editRow = false;
            if (Session.Developer != null && Session.Developer.EditQuickAddTransaction != null && Session.Developer.EditQuickAddTransaction)
            {
                editRow = Session.Developer.EditQuickAddTransaction;
            }

            var searchTerm = tbSearch.Text.Trim();

            if (searchTerm != "")
            {
                decimal quantity = 1;

                // Check if an amount was added
                var searchParts = searchTerm.Split(' ');
                // A trailing word is read as the quantity, e.g. "CBC 3" gives searchTerm "CBC" and
                // quantity 3. If that word is not a number, TryParse leaves quantity at 0. Any
                // middle words are dropped, so "A B 2" searches "A".
                if (searchParts.Length >= 2)
                {
                    decimal.TryParse(searchParts[searchParts.Length - 1], out quantity);
                    searchTerm = searchParts[0];
                }

                lblHeading.Text = string.Format("Searching: {0}", searchTerm);

                // Search billableItem by searchTerm
                UpdateProgressBar(false, "About to search Item '" + searchTerm + "'");

                // Only an exact code match on a non-deleted item of the session company is
                // accepted; the first match is used.
                var billableItem = await db.BillableItems.FirstOrDefaultAsync(i => i.Code == searchTerm && !i.IsDeleted && i.Company.CompanyID == Session.Company.CompanyID);

                if (billableItem != null)
                {

                    // The new line uses the invoice's date unless the developer option forces
                    // today's date.
                    DateTime transactionDate = Session.Invoice.TransactionDate;

                    if (Session.Developer != null && Session.Developer.DefaultNewTransactionsToToday != null && Session.Developer.DefaultNewTransactionsToToday)
                    {
                        transactionDate = DateTime.Today;
                    }

                    // Profiles go through AddProfile and skip the display-order and RowIndex
                    // bookkeeping below.
                    if (billableItem.IsProfile == true)
                    {
                        lblHeading.Text = string.Format("Adding a Profile: {0}", searchTerm);

                        // Add item to invoice
                        await Transactions.Classes.Invoice.AddProfile((billableItem.BillableItemID), lblHeading, Session.Invoice.InvoiceID, Session.User.DisplayName, SelectedTabTag);
                    }
                    else
                    {
                            // For these control parameters the item's Group is overridden by the
                            // selected tab, upper-cased, unless the tab is "ALL". TEMLAB also
                            // shows and rebuilds the group tabs.
                            if (Session.ControlParameter == "TEMLAB")
                            {
                                string group = SelectedTabTag.ToString().ToUpper();
                                if (group != "ALL")
                                {
                                    billableItem.Group = group;
                                }
                                IsTabsHidden = false;
                                await BuildGroupTabs(null);
                            }
                            else if (Session.ControlParameter == "LAB")
                            {
                                string lab = SelectedTabTag.ToString().ToUpper();
                                if (lab != "ALL")
                                {
                                    billableItem.Group = lab;
                                }
                            }
                        // For payments and discounts the typed number becomes a negative amount
                        // and the quantity becomes 1. For example, "PAY 250" gives Amount -250 ×
                        // 1, and a bare "PAY" gives -1.
                        if (billableItem.IsPayment)
                        {
                            lblHeading.Text = string.Format("Adding Payment: {0}", searchTerm);
                            billableItem.Amount = -1 * quantity;
                            quantity = 1;
                        }
                        else if (billableItem.IsDiscount)
                        {
                            lblHeading.Text = string.Format("Adding Discount: {0}", searchTerm);
                            billableItem.Amount = -1 * quantity;
                            quantity = 1;
                        }
                        UpdateProgressBar(false, "About to add item '" + billableItem.Description + "'");
                        // AddItem places the line using the current display-order pair and returns
                        // the new pair. Element 0 becomes the selected order, and element 1
                        // becomes the next order or null.
                        var indexes = await Transactions.Classes.Invoice.AddItem(
                                billableItem,
                                quantity: quantity,
                                sampleBatch: "",
                                isSubItem: false,
                                parentInvoiceTransactionDetailID: null,
                                Session.Company.CompanyID,
                                Session.Affiliate.AffiliateID,
                                Session.Client.ClientID,
                                Session.Invoice.InvoiceID,
                                Session.Invoice.TransactionType.TransactionTypeID,
                                Session.User.DisplayName,
                                SelectedDisplayOrder,
                                NextDisplayOrder,
                                transactionDate);
                        SelectedDisplayOrder = (int)indexes[0];
                        if (indexes[1] != null)
                        {
                            NextDisplayOrder = (int)indexes[1];
                        }
                        else
                        {
                            NextDisplayOrder = null;
                        }

                        // Advancing RowIndex makes the selection step below land on the row after
                        // the previous one.
                        RowIndex += 1;
                    }
                    // This also runs after a profile is added, but only while the checkbox is both
                    // visible and checked.
                    if (cbAddToAllSamples.Visible && cbAddToAllSamples.Checked)
                    {
                        await AddItemToOtherSamples(billableItem, transactionDate);
                    }
                    // Totals are recalculated before the GUI refresh so the reloaded grid and
                    // labels show the new line.
                    Session.Invoice = await Transactions.Classes.Invoice.CalculateInvoiceTotals(Session.Invoice, true);

                    await UpdateGUI(false, true, false, "QuickAdd");
                    await LoadTransactions(false, true);
                    // A RowIndex inside the grid selects that row and opens its Description cell
                    // for editing. A negative RowIndex falls back to the last row. A RowIndex at
                    // or past RowCount leaves the selection unchanged.
                    if (RowIndex < dgvTransactions.RowCount && dgvTransactions.RowCount > 0)
                    {
                        dgvTransactions.ClearSelection();
                        if (RowIndex > -1)
                        {
                            dgvTransactions.Rows[RowIndex].Selected = true;
                            dgvTransactions.FirstDisplayedScrollingRowIndex = RowIndex;
                            var cell = dgvTransactions.Rows[RowIndex].Cells["Description"];
                            dgvTransactions.CurrentCell = cell;
                            dgvTransactions.BeginEdit(false);
                        }
                        else if (dgvTransactions.RowCount - 1 >= 0)
                        {
                            dgvTransactions.Rows[dgvTransactions.RowCount - 1].Selected = true;
                            dgvTransactions.FirstDisplayedScrollingRowIndex = dgvTransactions.RowCount - 1;
                            var cell = dgvTransactions.Rows[dgvTransactions.RowCount - 1].Cells["Description"];
                            dgvTransactions.CurrentCell = cell;
                            dgvTransactions.BeginEdit(false);
                        }
                    }
                    if (editRow == false)
                    {
                        tbSearch.Clear();
                        tbSearch.Focus();
                    }
                }
                else
                {
                    // An unknown code is reported on the scanner status label, and the box is
                    // cleared for the next scan.
                    tbSearch.Clear();
                    tbSearch.Focus();
                    lblScannerStatus.Text = string.Format("'{0}' Not Found", searchTerm);
                }
                // The heading and progress bar are reset on both the found and not-found paths.
                lblHeading.Text = string.Format("Search");
                UpdateProgressBar(true, "Done adding");
            }
        }

        /// <summary>
        /// A right-click opens the search context menu at the cursor position inside the text box.
        /// </summary>
        private void tbSearch_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                cmsSearch.Show(tbSearch, e.Location);
            }
        }

        private async void importTestCodesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Non-text clipboard content is treated the same as an empty clipboard.
            string clipText = Clipboard.ContainsText() ? Clipboard.GetText() : "";
            if (string.IsNullOrWhiteSpace(clipText))
            {
                MessageBox.Show("The clipboard is empty. Copy a list of Test Codes (one per line) and try again.",
                    "Import Test Codes", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // Splits on any line-ending style, trims each line and drops blank lines. For example,
            // "A\r\n\r\n B " gives ["A", "B"].
            List<string> codes = clipText
                .Split(new[] { "\r\n", "\r", "\n" }, StringSplitOptions.RemoveEmptyEntries)
                .Select(c => c.Trim())
                .Where(c => c != "")
                .ToList();

            if (codes.Count == 0)
            {
                MessageBox.Show("No Test Codes found on the clipboard.",
                    "Import Test Codes", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            List<string> missing = new List<string>();

            DatabaseContext db = new DatabaseContext();
            // Each code is checked with the same filter QuickAdd uses, so unknown codes are
            // collected for one summary instead of flashing on the status label. The adds are
            // awaited one at a time, so each finishes before the next starts.
            foreach (string code in codes)
            {
                var exists = await db.BillableItems.FirstOrDefaultAsync(b => b.Code == code && b.Company.CompanyID == Session.Company.CompanyID && !b.IsDeleted);
                if (exists == null)
                {
                    missing.Add(code);
                    continue;
                }

                // QuickAdd takes its input from the search box, so the code must be placed there
                // before each call.
                tbSearch.Text = code;
                await QuickAdd();
            }

            tbSearch.Clear();
            tbSearch.Focus();

            // Every skipped code is listed in one warning after all the adds finish.
            if (missing.Count > 0)
            {
                MessageBox.Show($"The following Test Codes were not found and were skipped:\r\n\r\n{string.Join("\r\n", missing)}",
                    "Import Test Codes - Missing Codes", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Passes false for clearExistingFirst; the handler below passes true and is otherwise the
        /// same.
        /// </summary>
        private async void importValuesUpdateToolStripMenuItem_Click(object sender, EventArgs e)
        {
            await ImportValuesAsync(clearExistingFirst: false);
        }

        private async void clearAndImportValuesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            await ImportValuesAsync(clearExistingFirst: true);
        }
    }
}
