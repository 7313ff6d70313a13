/*
 * Loads the current invoice's non-deleted transactions into dgvTransactions through the binding
 * source bs, and handles the control's related actions: refresh or lab resync, lock toggling,
 * description editing and tab selection. LoadTransactions filters by SelectedTabTag. In JI mode
 * the tag is matched against LegacyInvoiceNumber, otherwise against Group, and a null or "All" tag
 * loads the whole invoice. When getUniqueGroups is true, the group tabs are rebuilt and the grid
 * shows the first tab's rows instead. SelectTab stores the clicked tab's tag before reloading, so
 * LoadTransactions and SearchBillableItems both see the new filter.
 */
using Brimemex.Core.API;
using Brimemex.Core.Classes;
using Helpers = Brimemex.Core.Classes.Helpers;
using Brimemex.Core.Entities;
using Brimemex.Core.Forms;
using Spire.Xls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Entity;
using System.Dynamic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Brimemex.Transactions.Classes;

namespace Brimemex.Transactions.Controls
{
    public partial class TransactionDetail : UserControl
    {
        /// <summary>
        /// highlightLastRow selects and scrolls to the final grid row, otherwise selection is
        /// cleared. getUniqueGroups rebuilds the tabs and rebinds the grid to the first tab's rows.
        /// </summary>
        public async Task LoadTransactions(bool highlightLastRow, bool getUniqueGroups)
        {
            // A new context is created on each call, so its Local view holds only the entities
            // loaded by this call and the binding list reflects just this query.
            DatabaseContext db = new DatabaseContext();
            var localTransactions = new BindingList<Brimemex.Core.Entities.Transaction>();

            // JI mode needs both a "PRO" transaction type and a true ShowJICertificateTabs flag.
            // The null check before the cast keeps a missing Developer or flag from throwing,
            // because the && stops evaluation first.
            bool isJIMode = Session.Invoice?.TransactionType?.Code == "PRO"
                            && Session.Developer?.ShowJICertificateTabs != null
                            && (bool)Session.Developer?.ShowJICertificateTabs;

            if (SelectedTabTag is not null)
            {
                var tabTag = SelectedTabTag?.ToString();

                // A tab tagged "All" falls through to the unfiltered invoice query in the else
                // branch.
                if (tabTag is not "All")
                {
                    if (isJIMode)
                    {
                        // DisplayOrder is the main sort, and TransactionID breaks ties so rows
                        // with equal DisplayOrder keep a repeatable order.
                        await db.Transactions
                            .Where(item => item.Invoice.InvoiceID == Session.Invoice.InvoiceID
                                           && item.IsDeleted == false
                                           && item.LegacyInvoiceNumber == tabTag)
                            .OrderBy(item => item.DisplayOrder)
                            .ThenBy(item => item.TransactionID)
                            .LoadAsync();
                    }
                    else
                    {
                        await db.Transactions
                            .Where(item => item.Invoice.InvoiceID == Session.Invoice.InvoiceID
                                           && item.IsDeleted == false
                                           && item.Group == tabTag)
                            .OrderBy(item => item.DisplayOrder)
                            .ThenBy(item => item.TransactionID)
                            .LoadAsync();
                    }

                    // ToBindingList wraps the context's Local collection, so the grid is bound to
                    // entities tracked by this context.
                    localTransactions = db.Transactions.Local.ToBindingList();
                }
                else
                {
                    await db.Transactions
                        .Where(item => item.Invoice.InvoiceID == Session.Invoice.InvoiceID && item.IsDeleted == false)
                        .OrderBy(item => item.DisplayOrder)
                        .ThenBy(item => item.TransactionID)
                        .LoadAsync();

                    localTransactions = db.Transactions.Local.ToBindingList();
                }
            }
            else
            {
                await db.Transactions
                    .Where(item => item.Invoice.InvoiceID == Session.Invoice.InvoiceID && item.IsDeleted == false)
                    .OrderBy(item => item.DisplayOrder)
                    .ThenBy(item => item.TransactionID)
                    .LoadAsync();

                localTransactions = db.Transactions.Local.ToBindingList();
            }

            if (getUniqueGroups)
            {
                // BuildGroupTabs returns the tag of the first tab. Its rows replace the
                // localTransactions loaded above as the grid's data.
                string firstTab = await BuildGroupTabs(null);

                if (firstTab != "All")
                {
                    List<Brimemex.Core.Entities.Transaction> filteredTransactions;
                    if (isJIMode)
                    {
                        // Unlike the tab queries above, this one also filters on Session.Company
                        // and orders by DisplayOrder alone.
                        filteredTransactions = await db.Transactions
                            .Where(item => item.Company.CompanyID == Session.Company.CompanyID
                                           && item.Invoice.InvoiceID == Session.Invoice.InvoiceID
                                           && item.IsDeleted == false
                                           && item.LegacyInvoiceNumber == firstTab)
                            .OrderBy(item => item.DisplayOrder)
                            .ToListAsync();
                    }
                    else
                    {
                        filteredTransactions = await db.Transactions
                            .Where(item => item.Company.CompanyID == Session.Company.CompanyID
                                           && item.Invoice.InvoiceID == Session.Invoice.InvoiceID
                                           && item.IsDeleted == false
                                           && item.Group == firstTab)
                            .OrderBy(item => item.DisplayOrder)
                            .ToListAsync();
                    }
                    // A plain List is bound here, while the else branch at the end binds a
                    // BindingList.
                    bs.DataSource = filteredTransactions;
                }
                else
                {
                    List<Brimemex.Core.Entities.Transaction> allTransactions = await db.Transactions
                                                                                        .Where(item => item.Invoice.InvoiceID == Session.Invoice.InvoiceID
                                                                                                       && item.IsDeleted == false)
                                                                                        .OrderBy(item => item.DisplayOrder)
                                                                                        .ToListAsync();

                    bs.DataSource = allTransactions;
                }

                dgvTransactions.DataSource = bs;
            }
            else
            {
                bs.DataSource = localTransactions;
                dgvTransactions.DataSource = bs;
            }

            // With 5 rows this selects index 4 and scrolls it to the top. The RowCount check
            // avoids indexing row -1 on an empty grid.
            if (highlightLastRow)
            {
                if (dgvTransactions.RowCount > 0)
                {
                    dgvTransactions.ClearSelection();
                    dgvTransactions.Rows[dgvTransactions.RowCount - 1].Selected = true;
                    dgvTransactions.FirstDisplayedScrollingRowIndex = dgvTransactions.RowCount - 1;
                }
            }
            else
            {
                dgvTransactions.ClearSelection();
            }
        }

        /// <summary>
        /// Reruns the billable-item search for the current tab and reports start and finish through
        /// the progress bar.
        /// </summary>
        private async void refreshBillableItemsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            UpdateProgressBar(false, "About to start search");

            await SearchBillableItems(SelectedTabTag);

            UpdateProgressBar(false, "Page loaded");
        }

        private async void ibLock_Click(object sender, EventArgs e)
        {
            // The returned flag sets the icon state. Note that the tooltip text is changed on
            // ibDeleteInvoice, not on ibLock.
            bool locked = await Brimemex.Transactions.Classes.Invoice.LockInvoice();

            if (locked)
            {
                ibLock.IconType = FontAwesomeIcons.IconType.@lock;
                ibLock.InActiveColor = Session.HighlightDisabled;
                ibDeleteInvoice.ToolTipText = "Delete Locked";
            }
            else
            {
                ibLock.IconType = FontAwesomeIcons.IconType.unlock;
                ibDeleteInvoice.ToolTipText = "Super User Unlocked";
            }
        }

        private void UpdateRefreshButtonText()
        {
            // The ampersand marks the mnemonic letter, so Alt+R triggers the button in both
            // labels.
            btnRefresh.Text = (Session.ControlParameter == "LAB") ? "&Resync" : "&Refresh";
        }

        private async void btnRefresh_Click(object sender, EventArgs e)
        {
            // This working text stays until UpdateRefreshButtonText restores the normal label at
            // the end of the handler.
            btnRefresh.Text = (Session.ControlParameter == "LAB") ? "Resyncing" : "Refreshing";

            ActivityIndicator activity = new ActivityIndicator();

            activity.SetText("Syncing Interface Results...");
            activity.Show();

            // Only lab invoices are synced and reloaded. For any other type the indicator is just
            // shown and hidden.
            if (Session.Invoice.TransactionType.Code == "LAB")
            {
                await Core.API.Laboratory.SyncInterfaceResults(Session.Invoice.InvoiceNumber);

                // The grid is reloaded after the sync so that it shows the synced results, using
                // the current tab without rebuilding groups or highlighting.
                await LoadTransactions(false, false);

                await UpdateGUI(true, true, false, "btnRefresh_Click");

                // The result-fact step runs only when the developer flag is set. Its failures are
                // logged and not rethrown, so the button text is still reset and the indicator is
                // still hidden.
                if (Session.Developer?.PopulateLabResultFactList != null && (bool)Session.Developer?.PopulateLabResultFactList)
                {
                    try
                    {
                        activity.SetText("Updating result analysis...");
                        await Brimemex.Core.API.Laboratory.PopulateLabResultFact(Session.Invoice.InvoiceID);
                    }
                    catch (Exception ex)
                    {
                        await Helpers.LogAsync("LabResultFact", $"PopulateLabResultFact failed for InvoiceID {Session.Invoice.InvoiceID}: {ex.Message}");
                    }
                }
            }

            UpdateRefreshButtonText();

            activity.Hide();
        }

        /// <summary>
        /// The dialog is shown modally before the invoice is read. The change is saved only when
        /// the user did not cancel and the invoice still exists.
        /// </summary>
        private async void lblInvoiceDescription_Click(object sender, EventArgs e)
        {
            DatabaseContext db = new DatabaseContext();

            UserInput input = new UserInput();

            input.Value = Session.Invoice.Description;
            input.FieldTitle = "Current Description:";

            input.ShowDialog();

            Brimemex.Core.Entities.Invoice invoice = await db.Invoices.SingleOrDefaultAsync(i => i.InvoiceID == Session.Invoice.InvoiceID);

            if (!input.IsCancel && invoice is not null)
            {
                // Leading and trailing whitespace is trimmed before the description is stored.
                // UpdateGUI then redraws the display from the saved value.
                invoice.Description = input.Value.Trim();

                await db.SaveChangesAsync();

                await UpdateGUI(true, false, false, "lblInvoiceDescription_Click");
            }
        }

        private void ibEditDescription_Click(object sender, System.EventArgs e)
        {
            // The description handler ignores its sender and event arguments, so passing nulls is
            // enough.
            lblInvoiceDescription_Click(null, null);
        }

        private async void tcTransactionFilter_MouseClick(object sender, MouseEventArgs e)
        {
            // Only left clicks change the filter.
            if (e.Button == MouseButtons.Left)
            {
                await SelectTab();
            }
        }

        private async Task SelectTab()
        {
            // The stored display order is cleared because it refers to a row in the previously
            // shown tab.
            SelectedDisplayOrder = null;
            SelectedTabTag = tcTransactionFilter.SelectedTab?.Tag?.ToString();
            await LoadTransactions(false, false);
            await SearchBillableItems(SelectedTabTag);

            // RowIndex points at the last row, for example 2 when there are 3 rows, and stays 0
            // when the grid is empty.
            RowIndex = 0;
            if (dgvTransactions.RowCount > 0)
            {
                RowIndex = dgvTransactions.RowCount - 1;
            }
        }
    }
}
