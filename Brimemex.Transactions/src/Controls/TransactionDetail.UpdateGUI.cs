/*
 * Refreshes a transaction detail view from the session's current invoice and formats its
 * transaction grid. UpdateGUI reads the invoice, the company's settings and the report template
 * name through a new DatabaseContext. Depending on its two flags, it then rebuilds the client,
 * general and summary grids, recreates the Email and Reports tabs, sets icon-button colours and
 * tooltips, and shows or hides transaction-grid columns by transaction type.
 * FormatTransactionsGridIconsAndReadOnlyValues walks the transaction rows to pick status icons and
 * lock Value cells. FormatCells and dgvTransactions_CellMouseMove react to single cells to colour
 * quality-control results, translate values and choose cursors, looking up dgvTransactions columns
 * by name.
 */
using FontAwesomeIcons;
using Brimemex.Core.Classes;
using Helpers = Brimemex.Core.Classes.Helpers;
using Brimemex.Core.Entities;
using Brimemex.Core.Forms;
using Brimemex.ReportViewer.Classes;
using Brimemex.ReportViewer.Controls;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Web.WebView2.WinForms;
using Brimemex.Transactions.Classes;
using Image = System.Drawing.Image;

namespace Brimemex.Transactions.Controls
{
    public partial class TransactionDetail : UserControl
    {
        /// <summary>
        /// Rebuilds the view in two independent sections. updateLabels covers client data, tabs,
        /// buttons and the general grid; updateGrids covers transaction-grid column layout and
        /// totals. The progress steps and the final focus on the search box run whichever flags are
        /// passed.
        /// </summary>
        private async Task UpdateGUI(bool updateLabels, bool updateGrids, bool highlightLastRow, string caller)
        {
            // Placeholder shown in the Contact Person row unless a notification profile, a contact
            // and a non-null NumberOrAddress are all present further down.
            string displayContact = "No Notification Profile on Record";
            // These locals start empty and are filled from the invoice before being written into
            // dgvGeneral, so a missing value appears as a blank cell.
            string displayAffiliateName = "";
            string invoiceNumber = "";
            string transactionHeading = "";
            string invoiceDate = "";
            string transactionDate = "";
            string lastSession = "";
            string shift = "";
            string purchaseOrder = "";
            // The progress maximum is rebuilt on every call from the sections that will run:
            // labels add 5 and grids add 3, so both flags give 8 and grids alone give 3.
            progressCounterMax = 0m;
            if (updateLabels)
            {
                progressCounterMax += 5m;
            }
            if (updateGrids)
            {
                progressCounterMax += 3m;
            }
            // The invoice is read from the database by the session's InvoiceID, so lock state,
            // notes and dates shown here come from stored values, while the grid section further
            // down reads Session.Invoice directly.
            DatabaseContext db = new DatabaseContext();
            Brimemex.Core.Entities.Invoice invoice = await db.Invoices.FindAsync(Session.Invoice.InvoiceID);
            // The first settings row for the session's company; it is used only to decide whether
            // the Calculation column is visible for FRM documents.
            Setting settings = await db.Settings.FirstOrDefaultAsync((Setting s) => s.Company.CompanyID == Session.Company.CompanyID);
            // FormatNull turns the template GUID into a string, and a lookup runs only when it is
            // not empty; reportName stays empty when no template matches.
            string reportGUID = FormatNull(invoice.ReportTemplateGUID);
            string reportName = "";
            if (reportGUID != "")
            {
                ReportTemplate rt = await db.ReportTemplates.FirstOrDefaultAsync((ReportTemplate r) => r.GUID == reportGUID);
                if (rt != null)
                {
                    reportName = rt.Description;
                }
            }
            if (updateLabels)
            {
                // The label shows the company name followed by the client number in parentheses.
                if (Session.Client != null)
                {
                    lblClient.Text = Session.Client.CompanyName + " (" + Session.Client.ClientNumber + ")";
                }
                else
                {
                    lblClient.Text = "No client selected";
                }
                if (Session.Client != null)
                {
                    // The purchase-order summary is fetched only when the invoice has a PO. It
                    // must return exactly five entries in the order period, current value, total
                    // value, invoices issued and tiered price list; any other count adds no rows.
                    if (FormatNull(Session.Invoice.PurchaseOrder) != "")
                    {
                        List<string> res = await Brimemex.Transactions.Classes.Transaction.GetPurchaseOrderSummary(Session.Invoice.InvoiceID);
                        if (res != null && res.Count == 5 && dgvFinancialSummary.Columns.Count > 0)
                        {
                            dgvFinancialSummary.Rows.Add("PO Period", res[0]);
                            dgvFinancialSummary.Rows.Add("Current PO Value", res[1]);
                            dgvFinancialSummary.Rows.Add("Total PO Value", res[2]);
                            dgvFinancialSummary.Rows.Add("Total Invoices Issued for PO", res[3]);
                            dgvFinancialSummary.Rows.Add("Tiered Price List", res[4]);
                        }
                    }
                    // Adding rows to a DataGridView with no columns throws, so every row operation
                    // in this method checks Columns.Count first.
                    if (dgvClientInformation.Columns.Count > 0)
                    {
                        dgvClientInformation.Rows.Clear();
                        dgvClientInformation.Rows.Add("Company Name", Session.Client.CompanyName);
                        dgvClientInformation.Rows.Add("Client Number", Session.Client.ClientNumber);
                        dgvClientInformation.Rows.Add("Travel Fee", Session.Client.TravelFee);
                        dgvClientInformation.Rows.Add("Area", Session.Client.Area);
                        dgvClientInformation.Rows.Add("Language", Session.Client.Language);
                    }
                    // Reports a progress step with a message and the calling method's name before
                    // the address search.
                    UpdateProgressBar(reset: false, "About to find primary address'", "UpdateGUI", 1382);
                    List<Address> clientAddresses = Session.Client.Addresses;
                    Address displayAddress = null;
                    // The first address marked primary and not deleted wins, and later primary
                    // addresses are ignored; if none qualifies, the address text stays empty.
                    foreach (Address item in clientAddresses)
                    {
                        if (item.IsPrimary && !item.IsDeleted)
                        {
                            displayAddress = item;
                            break;
                        }
                    }
                    string displayClientAddress = "";
                    if (displayAddress != null)
                    {
                        // The four lines and the area are always joined with commas, even when a
                        // line is empty: Line1 "A", three empty lines and area "X" give "A,,,,X".
                        displayClientAddress = displayAddress.Line1 + ",";
                        displayClientAddress = displayClientAddress + displayAddress.Line2 + ",";
                        displayClientAddress = displayClientAddress + displayAddress.Line3 + ",";
                        displayClientAddress = displayClientAddress + displayAddress.Line4 + ",";
                        displayClientAddress += displayAddress.Area;
                    }
                    if (dgvClientInformation.Columns.Count > 0)
                    {
                        // Appended after the five client rows, so the address is the sixth row;
                        // deselecting row 0 removes the grid's default selection of the first row.
                        dgvClientInformation.Rows.Add("Primary Address", displayClientAddress);
                        dgvClientInformation.Rows[0].Selected = false;
                    }
                }
                // Any tab named Email is removed, and a new tab holding a new HistoryList is
                // appended, so the rebuilt tab sits after the existing tabs.
                foreach (TabPage tabEmail in tcMain.TabPages)
                {
                    if (tabEmail.Name == "Email")
                    {
                        tcMain.TabPages.Remove(tabEmail);
                    }
                }
                TabPage tpEmails = new TabPage("Email");
                tpEmails.Name = "Email";
                tpEmails.BackColor = Color.White;
                HistoryList hlTransactions = new HistoryList();
                tpEmails.Controls.Add(hlTransactions);
                hlTransactions.Dock = DockStyle.Fill;
                tcMain.TabPages.Add(tpEmails);
                foreach (TabPage tabReports in tcMain.TabPages)
                {
                    if (tabReports.Name == "Reports")
                    {
                        tcMain.TabPages.Remove(tabReports);
                    }
                }
                // Rebuilt the same way as the Email tab and added after it, with a ReportList set
                // to transaction reports for the current invoice ID.
                TabPage tpReports = new TabPage("Reports");
                tpReports.Name = "Reports";
                tpReports.BackColor = Color.White;
                ReportList rlTransactions = new ReportList();
                rlTransactions.ReportListType = ReportListType.Transactions;
                rlTransactions.ID = Session.Invoice.InvoiceID;
                tpReports.Controls.Add(rlTransactions);
                rlTransactions.Dock = DockStyle.Fill;
                tcMain.TabPages.Add(tpReports);
                UpdateProgressBar(reset: false, "About to find the associated Affiliate", "UpdateGUI", 1447);
                // Button colours and tooltips are set only when an affiliate is in the session;
                // otherwise the buttons keep whatever state they had.
                if (Session.Affiliate != null)
                {
                    displayAffiliateName = Session.Affiliate.Name;
                    // The lock icon and its colour follow the stored invoice's IsLocked flag.
                    if (invoice.IsLocked)
                    {
                        ibLock.IconType = IconType.Lock;
                        ibLock.InActiveColor = Session.HighlightDisabled;
                        ibDeleteInvoice.ToolTipText = "Delete Locked";
                    }
                    else
                    {
                        ibLock.IconType = IconType.Unlock;
                        ibLock.InActiveColor = Session.Highlight;
                        ibDeleteInvoice.ToolTipText = "Delete Unlocked";
                    }
                    // CanInvoiceBeDeleted takes no arguments and works from shared state. Its
                    // result sets the final colour and tooltip of the delete button.
                    if (await Brimemex.Transactions.Classes.Invoice.CanInvoiceBeDeleted())
                    {
                        ibDeleteInvoice.InActiveColor = Session.Highlight;
                        ibDeleteInvoice.ToolTipText = "Delete Document";
                    }
                    else
                    {
                        ibDeleteInvoice.InActiveColor = Session.HighlightDisabled;
                        ibDeleteInvoice.ToolTipText = "Delete Disabled (The Affiliate has disabled the Delete option for this type of document)";
                    }
                    ibOptions.InActiveColor = Session.Highlight;
                    ibOptions.ToolTipText = "Document Options";
                    // For INV documents, recycling is shown as enabled only when the affiliate
                    // allows invoice meta changes; every other type shows it enabled.
                    if (invoice.TransactionType.Code == "INV")
                    {
                        if (Session.Affiliate.IsInvoiceMetaChangesAllowed)
                        {
                            ibRecycleClient.InActiveColor = Session.Highlight;
                            ibRecycleClient.ToolTipText = "Recycle Document";
                        }
                        else
                        {
                            ibRecycleClient.InActiveColor = Session.HighlightDisabled;
                            ibRecycleClient.ToolTipText = "Recycle Disabled ('Invoice Meta Changes' and recalculation of Totals are disabled for this Affiliate)";
                        }
                    }
                    else
                    {
                        ibRecycleClient.InActiveColor = Session.Highlight;
                        ibRecycleClient.ToolTipText = "Recycle Document";
                    }
                    ibRefreshClient.InActiveColor = Session.Highlight;
                    ibRefreshClient.ToolTipText = "Reload Document";
                }
                UpdateProgressBar(reset: false, "About to search all notification profiles", "UpdateGUI", 1506);
                // The contact line becomes first name, surname and the profile's number or address
                // in parentheses, and only when both profile and contact exist.
                if (Session.NotificationProfile != null && Session.Contact != null)
                {
                    await db.Contacts.FindAsync(Session.Contact.ContactID);
                    if (Session.NotificationProfile.NumberOrAddress != null)
                    {
                        displayContact = Session.Contact.FirstName + " " + Session.Contact.Surname + " (" + Session.NotificationProfile.NumberOrAddress + ")";
                    }
                }
                // Stays true for every type except PRO, EST, LAB and REC. True means the document
                // cannot be converted, so the conversion and delete labels are greyed with a No
                // cursor and some general cells are dimmed.
                bool showSwitchTransaction = true;
                // Phrases are translated through the company's English dictionary by wrapping them
                // in *| |* markers, and StripTokens is applied to each result.
                Dictionary<string, string> dicLocalise = Helpers.CreateDictionary(Languages.English, Session.Company.CompanyID, true, false, false);
                string txtTaxInvoice = StripTokens(Helpers.Translate("*|Tax Invoice|*", dicLocalise));
                string txtProformaInvoice = StripTokens(Helpers.Translate("*|Proforma Invoice|*", dicLocalise));
                string chosenTransactionType = StripTokens(Helpers.Translate("*|" + invoice.TransactionType.Description + "|*", dicLocalise));
                if (invoice != null)
                {
                    transactionHeading = $"{invoice.TransactionType.Description}#: ";
                    // PRO converts to a tax invoice, and EST, LAB and REC convert to a proforma
                    // invoice. For example, a PRO document described as "Proforma Invoice" reads
                    // "Convert Proforma Invoice to a Tax Invoice", using the translated texts.
                    if (invoice.TransactionType.Code == "PRO")
                    {
                        lblTransactionType.Text = "Convert " + chosenTransactionType + " to a " + txtTaxInvoice;
                        showSwitchTransaction = false;
                    }
                    else if (invoice.TransactionType.Code == "EST" || invoice.TransactionType.Code == "LAB" || invoice.TransactionType.Code == "REC")
                    {
                        lblTransactionType.Text = "Convert " + chosenTransactionType + " to a " + txtProformaInvoice;
                        showSwitchTransaction = false;
                    }
                    else
                    {
                        lblTransactionType.Text = $"{chosenTransactionType}";
                    }
                    if (showSwitchTransaction)
                    {
                        lblTransactionType.ForeColor = Session.HighlightDisabledDark;
                        lblTransactionType.Cursor = Cursors.No;
                        lblDeleteTransaction.ForeColor = Session.HighlightDisabledDark;
                        lblDeleteTransaction.Cursor = Cursors.No;
                    }
                    lblInvoiceID.Text = invoice.InvoiceID.ToString();
                    tbInternalNotes.Text = invoice.InternalNotes;
                    tbInvoiceNotes.Text = invoice.ClientNotes;
                    // Both dates use a four-digit year, month and day separated by slashes.
                    invoiceDate = invoice.InvoiceCreatedAt.ToString("yyyy/MM/dd");
                    transactionDate = invoice.TransactionDate.ToString("yyyy/MM/dd");
                    lastSession = invoice.InterfaceSession;
                    shift = invoice.Shift;
                    transactionHeading = invoice.Description;
                    purchaseOrder = invoice.PurchaseOrder;
                    // Only an empty session string is replaced; a null InterfaceSession stays
                    // null.
                    if (lastSession == "")
                    {
                        lastSession = "No Session Selected";
                    }
                    invoiceNumber = invoice.InvoiceNumber;
                    if (dgvGeneral.Columns.Count > 0)
                    {
                        dgvGeneral.Rows.Clear();
                        // Row order matters: the Tags below and the cell indexes used for dimming
                        // (1 affiliate, 2 number, 5 document date, 6 transaction date) depend on
                        // these positions.
                        dgvGeneral.Rows.Add(Helpers.LocaliseText("Contact Person"), displayContact.Trim());
                        dgvGeneral.Rows.Add(Helpers.LocaliseText("Affiliate"), displayAffiliateName);
                        dgvGeneral.Rows.Add(Helpers.LocaliseText("Document Number"), invoiceNumber);
                        dgvGeneral.Rows.Add(Helpers.LocaliseText("Purchase Order"), purchaseOrder);
                        dgvGeneral.Rows.Add(Helpers.LocaliseText("Document Description"), transactionHeading);
                        dgvGeneral.Rows.Add(Helpers.LocaliseText("Document Date"), invoiceDate);
                        dgvGeneral.Rows.Add(Helpers.LocaliseText("Transaction Date"), transactionDate);
                        dgvGeneral.Rows.Add(Helpers.LocaliseText("Shift"), shift);
                        dgvGeneral.Rows.Add(Helpers.LocaliseText("Last Session"), lastSession);
                        dgvGeneral.Rows.Add(Helpers.LocaliseText("Report Template"), reportName);
                        // Tags hold fixed keys that do not depend on the localised labels; for
                        // example, the row shown as "Document Number" is tagged "Invoice Number".
                        dgvGeneral.Rows[0].Tag = "Contact Person";
                        dgvGeneral.Rows[1].Tag = "Affiliate";
                        dgvGeneral.Rows[2].Tag = "Invoice Number";
                        dgvGeneral.Rows[3].Tag = "Purchase Order";
                        dgvGeneral.Rows[4].Tag = "Invoice Description";
                        dgvGeneral.Rows[5].Tag = "Invoice Date";
                        dgvGeneral.Rows[6].Tag = "Transaction Date";
                        dgvGeneral.Rows[7].Tag = "Shift";
                        dgvGeneral.Rows[8].Tag = "Interface Session";
                        dgvGeneral.Rows[9].Tag = "Report Template";
                        // The whole value column is highlighted first, and the cell styles set
                        // below override this for single cells.
                        dgvGeneral.Columns[1].DefaultCellStyle.ForeColor = Session.Highlight;
                        dgvGeneral.ClearSelection();
                        // The document number is dimmed when the affiliate does not allow
                        // invoice-number changes.
                        if (Session.Affiliate != null && !Session.Affiliate.IsInvoiceNumberChangesEnabled)
                        {
                            dgvGeneral[1, 2].Style.ForeColor = Session.HighlightDisabledDark;
                        }
                        if (showSwitchTransaction)
                        {
                            dgvGeneral[1, 1].Style.ForeColor = Session.HighlightDisabledDark;
                            dgvGeneral[1, 5].Style.ForeColor = Session.HighlightDisabledDark;
                            dgvGeneral[1, 6].Style.ForeColor = Session.HighlightDisabledDark;
                        }
                    }
                }
                // Restores the normal cursor once the label section is done.
                Cursor.Current = Cursors.Default;
            }
            UpdateProgressBar(reset: false, $"About to search all Transactions and order them for Invoice ID '{Session.Invoice.InvoiceID}'", "UpdateGUI", 1618);
            if (updateGrids)
            {
                if (invoice != null)
                {
                    // Column rules run in sequence and later ones override earlier ones. REC hides
                    // CalculationCheck and LAB shows it; the TEM and FRM rules further down can
                    // show Value again after a type branch has hidden it.
                    if (invoice.TransactionType.Code == "REC" && dgvTransactions.Columns.Count > 0)
                    {
                        dgvTransactions.Columns["CalculationCheck"].Visible = false;
                    }
                    // The two tax columns of the billable-items grid are hidden for every
                    // transaction type.
                    if (dgvBillableItems.Columns.Count > 0)
                    {
                        dgvBillableItems.Columns["TaxDescription"].Visible = false;
                        dgvBillableItems.Columns["IsItemTaxApplicable"].Visible = false;
                    }
                    // LAB documents hide all pricing columns and the totals footer and show the
                    // calculation check instead.
                    if (invoice.TransactionType.Code == "LAB")
                    {
                        if (dgvBillableItems.Columns.Count > 0)
                        {
                            dgvBillableItems.Columns["Amount"].Visible = false;
                            dgvBillableItems.Columns["TaxDescription"].Visible = false;
                            dgvBillableItems.Columns["IsItemTaxApplicable"].Visible = false;
                            dgvBillableItems.Columns["IsBillable"].Visible = false;
                        }
                        if (dgvTransactions.Columns.Count > 0)
                        {
                            dgvTransactions.Columns["IsTaxApplicable"].Visible = false;
                            dgvTransactions.Columns["UnitPrice"].Visible = false;
                            dgvTransactions.Columns["Total"].Visible = false;
                            dgvTransactions.Columns["CalculationCheck"].Visible = true;
                        }
                        panFooter.Visible = false;
                    }
                    else if (invoice.TransactionType.Code == "INV")
                    {
                        if (dgvBillableItems.Columns.Count > 0)
                        {
                            dgvBillableItems.Columns["Add"].DefaultCellStyle.ForeColor = Session.HighlightDisabledDark;
                        }
                        if (dgvTransactions.Columns.Count > 0)
                        {
                            dgvTransactions.Columns["Description"].ReadOnly = true;
                            dgvTransactions.Columns["UnitPrice"].ReadOnly = true;
                            dgvTransactions.Columns["Quantity"].ReadOnly = true;
                            dgvTransactions.Columns["IsTaxApplicable"].ReadOnly = true;
                            dgvTransactions.Columns["AffiliateName"].DefaultCellStyle.ForeColor = Session.HighlightDisabledDark;
                            dgvTransactions.Columns["CreatedAt"].DefaultCellStyle.ForeColor = Session.HighlightDisabledDark;
                            dgvTransactions.Columns["Value"].Visible = false;
                        }
                    }
                    else if (dgvTransactions.Columns.Count > 0)
                    {
                        dgvTransactions.Columns["Value"].Visible = false;
                    }
                    // Checked after the type branches so that a TEM control parameter always shows
                    // Value.
                    if (Session.ControlParameter == "TEM" && dgvTransactions.Columns.Count > 0)
                    {
                        dgvTransactions.Columns["Value"].Visible = true;
                    }
                    // Uses Session.Invoice rather than the database copy. For FRM documents, the
                    // layout is the same with or without a photo; a photo on any other type shows
                    // the estimate, claimed and actual value columns.
                    if (Session.Invoice.Photo != null)
                    {
                        if (Session.Invoice.TransactionType.Code == "FRM")
                        {
                            panFooter.Visible = false;
                            if (dgvTransactions.Columns.Count > 0)
                            {
                                dgvTransactions.Columns["InputType"].Visible = true;
                                dgvTransactions.Columns["Value"].Visible = true;
                                dgvTransactions.Columns["UnitPrice"].Visible = false;
                                dgvTransactions.Columns["Total"].Visible = false;
                                dgvTransactions.Columns["IsTaxApplicable"].Visible = false;
                                // Whether the Calculation column shows comes from the company
                                // settings loaded at the start.
                                dgvTransactions.Columns["Calculation"].Visible = settings.IsCalculationColumnVisible;
                                dgvTransactions.Columns["Quantity"].Visible = false;
                                // Description gets a fixed 200-pixel width, and Value fills the
                                // remaining space and becomes editable.
                                dgvTransactions.Columns["Description"].AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
                                dgvTransactions.Columns["Description"].Width = 200;
                                dgvTransactions.Columns["Description"].ReadOnly = false;
                                dgvTransactions.Columns["Value"].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                                dgvTransactions.Columns["Value"].ReadOnly = false;
                                dgvTransactions.Columns["CheckValue"].Visible = true;
                            }
                        }
                        else
                        {
                            dgvTransactions.Columns["EstimateValue"].Visible = true;
                            dgvTransactions.Columns["ClaimedValue"].Visible = true;
                            dgvTransactions.Columns["ActualValue"].Visible = true;
                        }
                    }
                    else if (Session.Invoice.TransactionType.Code == "FRM")
                    {
                        panFooter.Visible = false;
                        if (dgvTransactions.Columns.Count > 0)
                        {
                            dgvTransactions.Columns["InputType"].Visible = true;
                            dgvTransactions.Columns["Value"].Visible = true;
                            dgvTransactions.Columns["UnitPrice"].Visible = false;
                            dgvTransactions.Columns["Total"].Visible = false;
                            dgvTransactions.Columns["IsTaxApplicable"].Visible = false;
                            dgvTransactions.Columns["Calculation"].Visible = settings.IsCalculationColumnVisible;
                            dgvTransactions.Columns["Quantity"].Visible = false;
                            dgvTransactions.Columns["Description"].AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
                            dgvTransactions.Columns["Description"].Width = 200;
                            dgvTransactions.Columns["Description"].ReadOnly = false;
                            dgvTransactions.Columns["Value"].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                            dgvTransactions.Columns["Value"].ReadOnly = false;
                            dgvTransactions.Columns["CheckValue"].Visible = true;
                        }
                    }
                }
                // Totals are refreshed from the session invoice after the column layout is set.
                UpdateProgressBar(reset: false, "About to show Totals for Invoice#'" + Session.Invoice.InvoiceNumber + "'", "UpdateGUI", 1787);
                UpdateTotalsGUI(Session.Invoice);
            }
            // Returns keyboard focus to the search box whichever sections ran.
            tbSearch.Focus();
        }

        /// <summary>
        /// For each transaction row, sets the CheckValue icon and whether its Value cell can be
        /// edited, then sets the CalculationCheck icon from the calculation and its error text.
        /// </summary>
        private void FormatTransactionsGridIconsAndReadOnlyValues(bool reset)
        {
            foreach (DataGridViewRow row in dgvTransactions.Rows)
            {
                int i = row.Index;
                // LINE rows skip the icon and lock step but still get a calculation-check icon
                // below.
                string billableItemCode = dgvTransactions["BillableItemCode", i].Value.ToString().Trim();
                string calculation = ParseNull(dgvTransactions["Calculation", i].Value);
                // The value is upper-cased, so the placeholder checks below match any letter case.
                string value = ParseNull(dgvTransactions["Value", i].Value).ToUpper();
                string calcCheck = ParseNull(dgvTransactions["CalculationError", i].Value);
                string inputType = ParseNull(dgvTransactions["InputType", i].Value);
                if (billableItemCode != "LINE")
                {
                    // Precedence order is photo, then any input type starting with DROPDOWN, then
                    // uncalculated values, then calculated values. The photo and dropdown cases
                    // change only the icon and leave ReadOnly as it was.
                    if (inputType.ToUpper() == "PHOTO")
                    {
                        Image img3 = ilIcons.Images["grid-camera"];
                        dgvTransactions.Rows[i].Cells["CheckValue"].Value = img3;
                    }
                    else if (inputType.ToUpper().StartsWith("DROPDOWN"))
                    {
                        Image img2 = ilIcons.Images["grid-dropdown"];
                        dgvTransactions.Rows[i].Cells["CheckValue"].Value = img2;
                    }
                    else if (calculation == "")
                    {
                        // Placeholder values keep the cell editable with a pencil icon: "pending"
                        // becomes "PENDING" and stays editable, while "12.5" gets a grey lock and
                        // becomes read-only.
                        if (value == "0" || value == "" || value == " " || value == "PENDING" || value == "BUSY" || value == "TO FOLLOW")
                        {
                            Image img7 = ilIcons.Images["grid-pencil"];
                            dgvTransactions.Rows[i].Cells["CheckValue"].Value = img7;
                            dgvTransactions.Rows[i].Cells["Value"].ReadOnly = false;
                        }
                        else
                        {
                            Image img6 = ilIcons.Images["grid-lock-light-grey"];
                            dgvTransactions.Rows[i].Cells["CheckValue"].Value = img6;
                            dgvTransactions.Rows[i].Cells["Value"].ReadOnly = true;
                        }
                    }
                    else
                    {
                        // A value produced by a calculation is shown with a calculator icon and
                        // locked.
                        Image img5 = ilIcons.Images["grid-calculator"];
                        dgvTransactions.Rows[i].Cells["CheckValue"].Value = img5;
                        dgvTransactions.Rows[i].Cells["Value"].ReadOnly = true;
                    }
                }
                // Non-empty error text gives the error icon, empty error text gives the success
                // icon, and rows with no calculation have the icon cleared to null.
                if (calculation != "")
                {
                    if (calcCheck != "")
                    {
                        Image img = ilIcons.Images["grid-calculation-error"];
                        dgvTransactions.Rows[i].Cells["CalculationCheck"].Value = img;
                    }
                    else
                    {
                        Image img2 = ilIcons.Images["grid-calculation-success"];
                        dgvTransactions.Rows[i].Cells["CalculationCheck"].Value = img2;
                    }
                }
                else
                {
                    dgvTransactions.Rows[i].Cells["CalculationCheck"].Value = null;
                }
            }
        }

        /// <summary>
        /// CellFormatting handler for dgvTransactions. Rows whose BillableItemCode is null get no
        /// formatting at all; otherwise only the quality-control, affiliate, value, total and
        /// unit-price columns are handled.
        /// </summary>
        private void FormatCells(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (dgvTransactions["BillableItemCode", e.RowIndex].Value != null)
            {
                string bic = dgvTransactions["BillableItemCode", e.RowIndex].Value.ToString().Trim();
                // The quality-control code is trimmed and upper-cased, so the keyword checks below
                // ignore case and surrounding spaces.
                string code = ParseNull(dgvTransactions["QualityControl", e.RowIndex].Value).ToUpper().Trim();
                if (dgvTransactions.Columns["QualityControl"].Index == e.ColumnIndex)
                {
                    // A null quality-control cell keeps its current style.
                    if (dgvTransactions[e.ColumnIndex, e.RowIndex].Value != null)
                    {
                        // Keywords are matched as substrings, so the red group is checked before
                        // the amber one: "VERY HIGH" also contains "HIGH" and must land in red.
                        // For example, "HIGH" gives amber, and "PASS" gives white with black text.
                        if (code.Contains("FAIL") || code.Contains("OUTSTANDING") || code.Contains("DISCARD") || code.Contains("VERY LOW") || code.Contains("VERY HIGH") || code.Contains("NOT MET") || code.Contains("EXCEEDED"))
                        {
                            dgvTransactions[e.ColumnIndex, e.RowIndex].Style.BackColor = Color.FromArgb(242, 222, 222);
                            dgvTransactions[e.ColumnIndex, e.RowIndex].Style.ForeColor = Color.FromArgb(169, 68, 66);
                        }
                        else if (code.Contains("LOW") || code.Contains("HIGH"))
                        {
                            dgvTransactions[e.ColumnIndex, e.RowIndex].Style.BackColor = Color.FromArgb(252, 248, 227);
                            dgvTransactions[e.ColumnIndex, e.RowIndex].Style.ForeColor = Color.FromArgb(138, 109, 59);
                        }
                        else
                        {
                            dgvTransactions[e.ColumnIndex, e.RowIndex].Style.BackColor = Color.White;
                            dgvTransactions[e.ColumnIndex, e.RowIndex].Style.ForeColor = Color.Black;
                        }
                    }
                    return;
                }
                // The displayed affiliate name comes from the Affiliate object held in the
                // Affiliate column; only e.Value changes, not the underlying cell.
                if (dgvTransactions.Columns[e.ColumnIndex].Name == "AffiliateName")
                {
                    if (dgvTransactions["Affiliate", e.RowIndex].Value != null)
                    {
                        Brimemex.Core.Entities.Affiliate af = (Brimemex.Core.Entities.Affiliate)dgvTransactions["Affiliate", e.RowIndex].Value;
                        e.Value = af.Name;
                    }
                    return;
                }
                // The Description column is left unformatted.
                if (dgvTransactions.Columns["Description"].Index != e.ColumnIndex)
                {
                    if (dgvTransactions.Columns["Value"].Index == e.ColumnIndex)
                    {
                        if (e.Value != null)
                        {
                            // The value is translated with the GUI dictionary. It is replaced only
                            // when the text changes, and FormattingApplied then tells the grid not
                            // to format it further.
                            string convertedString = StripTokens(Helpers.Translate(e.Value.ToString(), Session.GUIDictionary));
                            if (convertedString != e.Value.ToString())
                            {
                                e.Value = convertedString;
                                e.FormattingApplied = true;
                            }
                        }
                    }
                    else if (dgvTransactions.Columns["Total"].Index == e.ColumnIndex)
                    {
                        // Money columns are aligned to the top right.
                        dgvTransactions["Total", e.RowIndex].Style.Alignment = DataGridViewContentAlignment.TopRight;
                    }
                    else if (dgvTransactions.Columns["UnitPrice"].Index == e.ColumnIndex)
                    {
                        dgvTransactions["UnitPrice", e.RowIndex].Style.Alignment = DataGridViewContentAlignment.TopRight;
                    }
                }
            }
        }

        /// <summary>
        /// Sets the grid cursor for the hovered column: a hand for the affiliate, created-at and
        /// icon columns, a text beam for the value, calculation, sample, department and description
        /// columns, and the default cursor elsewhere, including row headers.
        /// </summary>
        private void dgvTransactions_CellMouseMove(object sender, DataGridViewCellMouseEventArgs e)
        {
            // While a transaction is being relocated, the cursor is left unchanged.
            if (IsRelocatingTransaction)
            {
                return;
            }
            if (dgvTransactions.Columns["AffiliateName"].Index == e.ColumnIndex)
            {
                dgvTransactions.Cursor = Cursors.Hand;
                return;
            }
            if (dgvTransactions.Columns["CreatedAt"].Index == e.ColumnIndex)
            {
                dgvTransactions.Cursor = Cursors.Hand;
                return;
            }
            if (dgvTransactions.Columns["CalculationCheck"].Index == e.ColumnIndex)
            {
                dgvTransactions.Cursor = Cursors.Hand;
                return;
            }
            if (dgvTransactions.Columns["CheckValue"].Index == e.ColumnIndex)
            {
                dgvTransactions.Cursor = Cursors.Hand;
                return;
            }
            if (dgvTransactions.Columns["Value"].Index == e.ColumnIndex)
            {
                dgvTransactions.Cursor = Cursors.IBeam;
                return;
            }
            if (dgvTransactions.Columns["Calculation"].Index == e.ColumnIndex)
            {
                dgvTransactions.Cursor = Cursors.IBeam;
                return;
            }
            if (dgvTransactions.Columns["SampleNumber"].Index == e.ColumnIndex)
            {
                dgvTransactions.Cursor = Cursors.IBeam;
                return;
            }
            if (dgvTransactions.Columns["Department"].Index == e.ColumnIndex)
            {
                dgvTransactions.Cursor = Cursors.IBeam;
                return;
            }
            if (dgvTransactions.Columns["Description"].Index == e.ColumnIndex)
            {
                dgvTransactions.Cursor = Cursors.IBeam;
            }
            else
            {
                dgvTransactions.Cursor = Cursors.Default;
            }
        }
    }
}
