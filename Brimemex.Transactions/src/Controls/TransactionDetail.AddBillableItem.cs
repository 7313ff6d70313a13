/*
 * Adds the billable item from a clicked grid row to the session's current invoice, then
 * recalculates the totals and refreshes the transaction grid. Profile items are posted as JSON to
 * a web API endpoint. Single items go through Invoice.AddItem, which carries the
 * SelectedDisplayOrder and NextDisplayOrder state from one call to the next. Adding only proceeds
 * for proforma invoices or temporary super users. Afterwards the item may be copied to other
 * samples, Session.Invoice is replaced by its recalculated copy, the transactions are reloaded,
 * and a row is selected with its Description cell opened for editing.
 */
using Brimemex.Communication;
using Brimemex.Core;
using Brimemex.Core.Entities;
using Brimemex.ReportViewer;
using Brimemex.Transactions.Classes;
using Brimemex.Transactions.Forms;
using Microsoft.Web.WebView2.WinForms;
using Newtonsoft.Json;
using RestSharp;
using Spire.Xls;
using System;
using System.Data.Entity;
using System.Drawing;
using System.Runtime.Remoting.Contexts;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Forms;
using Point = System.Drawing.Point;


namespace Brimemex.Transactions.Controls
{
    public partial class TransactionDetail : UserControl
    {
        /// <summary>
        /// A negative rowIndex, or an invoice that is neither proforma nor opened by a temporary
        /// super user, leaves everything unchanged except the selected tab.
        /// </summary>
        private async Task AddBillableItem(int rowIndex)
        {
            // Switches to the transactions tab before any other check, so this happens even when
            // nothing is added.
            if (tcTransactions.SelectedTab != tpTransactions)
            {
                tcTransactions.SelectedTab = tpTransactions;
            }

            // The context is used only to look up the clicked billable item by its ID.
            using (var context = new DatabaseContext())
            {
                progressCounterMax = 3;
                if (rowIndex > -1)
                {
                    if (Session.Invoice.IsProforma || Session.IsTemporarySuperUser)
                    {
                        // The row's Add cell and the status label show progress while the add
                        // runs; both are set back to the finished text further down.
                        dgvBillableItems["Add", rowIndex].Value = "Adding";
                        lblEntityStatus.Text = "Adding...";
                        // The transaction date defaults to the invoice's date. It becomes today
                        // only when the developer setting exists and is true; a null or false
                        // setting keeps the invoice date.
                        var transactionDate = Session.Invoice.TransactionDate;
                        if (Session.Developer != null)
                        {
                            if (Session.Developer.DefaultNewTransactionsToToday != null)
                            {
                                if ((bool)Session.Developer.DefaultNewTransactionsToToday)
                                {
                                    transactionDate = DateTime.Today;
                                }
                            }
                        }
                        // The grid cell must hold a boxed long, because the unboxing cast fails
                        // for any other numeric type.
                        var billableItemID = (long)dgvBillableItems["BillableItemID", rowIndex].Value;
                        UpdateProgressBar(false, $"About to search item with ID '{billableItemID}'", nameof(AddBillableItem));
                        // The looked-up item's IsProfile flag decides the route: the web API for
                        // profiles, Invoice.AddItem for single items.
                        var item = await context.BillableItems.FindAsync(billableItemID);
                        if (item.IsProfile)
                        {
                            dgvBillableItems["Add", rowIndex].Value = $"Adding {item.Code}";
                            // Group carries the selected tab tag only when the invoice's
                            // transaction type code is LAB; for every other type it is an empty
                            // string.
                            var parameters = new TransactionParameters()
                            {
                                BillableItemID = billableItemID,
                                InvoiceID = Session.Invoice.InvoiceID,
                                TransactionTypeID = Session.Invoice.TransactionType.TransactionTypeID,
                                CompanyID = Session.Company.CompanyID,
                                AffiliateID = Session.Affiliate.AffiliateID,
                                ClientID = Session.Client.ClientID,
                                DisplayName = Session.User.DisplayName,
                                Group = Session.Invoice?.TransactionType?.Code == "LAB" ? SelectedTabTag.ToString() : ""
                            };

                            try
                            {
                                // A new client is built for each call against Session.WebAPIPath,
                                // and the session's user name and password are sent as HTTP basic
                                // authentication.
                                var restClient = new RestClient(Session.WebAPIPath);

                                var request = new RestRequest("/transaction/add-profile", Method.Post)
                                {
                                    RequestFormat = DataFormat.Json,
                                    Authenticator = new RestSharp.Authenticators.HttpBasicAuthenticator(Session.UserName, Session.Password)
                                };

                                request.AddJsonBody(parameters);

                                var response = await restClient.ExecuteAsync(request);

                                // A failed response only shows its body. Neither this branch nor
                                // the catch below stops the method, so recalculation and the
                                // refresh still run.
                                if (!response.IsSuccessful)
                                {
                                    MessageBox.Show($"Failed to add Profile. Error: {response.Content}", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                }
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show($"An error occurred while adding the test: {ex.Message}", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                        }
                        else
                        {
                            // In both the TEMLAB and LAB modes, the upper-cased tab tag becomes
                            // the item's Group unless the tab is ALL, so a tag of "chem" becomes
                            // "CHEM". TEMLAB also shows the tabs and rebuilds them.
                            if (Session.ControlParameter == "TEMLAB")
                            {
                                var selectedTabTag = SelectedTabTag.ToString().ToUpper();
                                if (selectedTabTag != "ALL")
                                {
                                    item.Group = selectedTabTag;
                                }
                                IsTabsHidden = false;
                                await BuildGroupTabs();
                            }
                            else if (Session.ControlParameter == "LAB")
                            {
                                var selectedTabTag = SelectedTabTag.ToString().ToUpper();
                                if (selectedTabTag != "ALL")
                                {
                                    item.Group = selectedTabTag;
                                }
                            }
                            UpdateProgressBar(false, $"About to add a single item '{item.Description}'", nameof(AddBillableItem));

                            // Returns before the add when any session value that AddItem reads is
                            // missing.
                            if (Session.Company == null || Session.Affiliate == null || Session.Client == null || Session.Invoice == null || Session.Invoice.TransactionType == null || string.IsNullOrWhiteSpace(Session.User.DisplayName))
                            {
                                MessageBox.Show(
                                    "Required session information is missing. Please ensure Company, Affiliate, Client, Invoice, TransactionType, and User are set before continuing.",
                                    "Missing Data",
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Exclamation);
                                return;
                            }

                            string group = null;
                            // The group is passed only for PRO invoices that have
                            // ShowJICertificateTabs set to true and a selected tab other than
                            // "All". This comparison is case-sensitive, unlike the upper-cased ALL
                            // checks above.
                            if (Session.Invoice?.TransactionType?.Code == "PRO" && Session.Developer?.ShowJICertificateTabs != null && (bool)Session.Developer?.ShowJICertificateTabs && !string.IsNullOrEmpty(SelectedTabTag) && SelectedTabTag != "All")
                            {
                                group = SelectedTabTag;
                            }

                            // Adds a quantity of one, placed using the current selected and next
                            // display orders. The returned array holds the new selected order at
                            // index 0 and an optional next order at index 1.
                            var result = await Brimemex.Transactions.Classes.Invoice.AddItem(
                                item,
                                decimal.One,
                                "",
                                false,
                                null,
                                Session.Company.CompanyID,
                                Session.Affiliate.AffiliateID,
                                Session.Client.ClientID,
                                Session.Invoice.InvoiceID,
                                Session.Invoice.TransactionType.TransactionTypeID,
                                Session.User.DisplayName,
                                SelectedDisplayOrder,
                                NextDisplayOrder,
                                transactionDate,
                                group
                                );
                            SelectedDisplayOrder = (int)result[0];
                            // A null second element clears NextDisplayOrder rather than keeping
                            // the previous value.
                            if (result[1] != null)
                            {
                                NextDisplayOrder = (int)result[1];
                            }
                            else
                            {
                                NextDisplayOrder = null;
                            }
                            // Advances RowIndex, the transaction-grid row selected after the
                            // reload below; the profile path leaves it unchanged.
                            RowIndex++;
                        }
                        // Copying to the other samples needs the checkbox to be both visible and
                        // checked, and it runs for profile and single items alike.
                        if (cbAddToAllSamples.Visible && cbAddToAllSamples.Checked)
                        {
                            await AddItemToOtherSamples(item, transactionDate);
                        }

                        //Recalculate invoice totals
                        Session.Invoice = await Brimemex.Transactions.Classes.Invoice.CalculateInvoiceTotals(Session.Invoice, true);

                        dgvBillableItems["Add", rowIndex].Value = "Add Item";
                        lblEntityStatus.Text = "Added";
                        UpdateProgressBar(false, $"About to update GUI", nameof(AddBillableItem));
                        // LAB invoices skip UpdateGUI and rely on the transaction reload alone.
                        if (Session.Invoice.TransactionType.Code != "LAB")
                        {
                            await UpdateGUI(false, true, false, nameof(AddBillableItem));
                        }
                        UpdateProgressBar(false, $"GUI Updated", nameof(AddBillableItem));
                        // Selection runs only after this reload, because rows are picked by index
                        // from the rebuilt grid.
                        await LoadTransactions(false, true);
                        var rowIndexForScroll = -1;

                        // RowIndex must fall inside the reloaded grid. With 5 rows, a RowIndex of
                        // 7 selects nothing. A RowIndex of -1 selects and scrolls to the last row,
                        // index 4.
                        if (RowIndex < dgvTransactions.RowCount && dgvTransactions.RowCount > 0)
                        {
                            dgvTransactions.ClearSelection();
                            if (RowIndex > -1)
                            {
                                dgvTransactions.Rows[RowIndex].Selected = true;
                                dgvTransactions.FirstDisplayedScrollingRowIndex = RowIndex;
                                rowIndexForScroll = RowIndex;
                            }
                            else
                            {
                                if (dgvTransactions.RowCount - 1 >= 0)
                                {
                                    dgvTransactions.Rows[dgvTransactions.RowCount - 1].Selected = true;
                                    dgvTransactions.FirstDisplayedScrollingRowIndex = dgvTransactions.RowCount - 1;
                                    rowIndexForScroll = dgvTransactions.RowCount - 1;
                                }
                            }
                        }

                        if (rowIndexForScroll > -1)
                        {
                            // Makes the new row's Description cell current and opens it for
                            // editing; passing false to BeginEdit leaves the cell's text
                            // unselected.
                            var cell = dgvTransactions.Rows[rowIndexForScroll].Cells["Description"];
                            dgvTransactions.CurrentCell = cell;
                            dgvTransactions.BeginEdit(false);
                        }
                    }
                }
            }
        }
    }
}
