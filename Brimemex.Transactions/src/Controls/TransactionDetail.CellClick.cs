/*
 * Handles clicks and related events on the transaction grid of the transaction detail control. A
 * click on the affiliate, date, check, calculation or description column opens a picker or editor;
 * the chosen value is written to the grid cell and then saved to the matching Transaction through
 * a fresh DatabaseContext. Check-column clicks go to ProcessUserInput, which reads the row's
 * InputType text to pick a client, date, dropdown, status, parent-dropdown or photo dialog, or
 * else falls back to inline editing. Other handlers change the invoice contact and transaction
 * date, add billable items on Enter, report data errors, open a rendered PDF, and reorder rows by
 * drag and drop. Shared state sits in Session (invoice, client, company, user) and in control
 * fields such as RowIndex, rowIndexFromMouseDown and TransactionsDataErrorCounter.
 */
using Brimemex.Core.Classes;
using Brimemex.Core.Entities;
using Brimemex.Core.Forms;
using Brimemex.ReportViewer;
using Brimemex.Transactions.Forms;
using Brimemex.Transactions.Classes;
using Microsoft.Web.WebView2.WinForms;
using Newtonsoft.Json;
using System;
using System.Data.Entity;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Search = Brimemex.Core.Forms.Search;

namespace Brimemex.Transactions.Controls
{
    public partial class TransactionDetail : UserControl
    {

        #region Transaction Events

        /// <summary>
        /// Runs on every cell click but acts only when Session holds an invoice with a transaction
        /// type and the click is on a data row, since header clicks report RowIndex -1. Editing is
        /// open when the type code is not "INV", or for a temporary super user. The clicked column
        /// picks one branch. Each saving branch updates the grid first, then loads the Transaction
        /// by ID through this handler's context and saves it. Because the handler is async void, no
        /// Task is returned for anyone to await.
        /// </summary>
        private async void dgvTransactions_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            
            // Returns at once while IsRelocatingTransaction is set, leaving the grid and database
            // untouched.
            if (IsRelocatingTransaction) return;
            
            // Each click gets its own context, so entities loaded below are tracked only for this
            // click's save.
            var db = new DatabaseContext();

            // Proceeed if an Invioice physically present in Core.Sessions (meaning it's the active invoice) and 
            // cell is in row range
            if (Session.Invoice != null && Session.Invoice.TransactionType != null && e.RowIndex > -1)
            {
                
                // Enable any cell editing for the Temporary Admin of an existing invoice
                if (Session.Invoice.TransactionType.Code != "INV" || (Session.IsTemporarySuperUser == true))
                {

                    // Temporary super users may type into whichever cell was clicked, even one
                    // that is read-only by default.
                    if (Session.IsTemporarySuperUser)
                    {
                        dgvTransactions.CurrentCell.ReadOnly = false;
                    }

                    // The selected transaction ID
                    long _transactionID = (long)dgvTransactions["TransactionID", e.RowIndex].Value;
                    // set the RowIndex
                    RowIndex = e.RowIndex;
                    // The selected display order
                    SelectedDisplayOrder = (int)dgvTransactions["DisplayOrder", e.RowIndex].Value;
                    // The next display order
                    NextDisplayOrder = null;
                    // NextDisplayOrder stays null on the last row, so with SelectedDisplayOrder 40
                    // the status bar reads "Display Order: 40-" because a null interpolates as
                    // nothing.
                    if (dgvTransactions.Rows.Count > (e.RowIndex + 1))
                    {
                        NextDisplayOrder = (int)dgvTransactions["DisplayOrder", e.RowIndex + 1].Value;
                    }
                    // update the status bar with the display order
                    lblEntityStatus.Text = $"Display Order: {SelectedDisplayOrder}-{NextDisplayOrder}";

                    #region *** Update Affiliate ***
                    // AFFILIATE
                    if (dgvTransactions["AffiliateName", e.RowIndex].ColumnIndex == e.ColumnIndex)
                    {
                        // let user select the affiliate
                        if (Core.Classes.Affiliate.SelectAffiliate())
                        {
                            // only update the value in the grid and if they select Cancel don't touch the value
                            dgvTransactions["Affiliate", e.RowIndex].Value = Session.Affiliate;
                            // Both the transaction and the affiliate are loaded through this
                            // context, so the relation points at an entity tracked by the same
                            // context rather than at the Session copy shown in the grid.
                            var _transaction = await db.Transactions.FindAsync(_transactionID);
                            Core.Entities.Affiliate _affiliate = await db.Affiliates.FindAsync(Session.Affiliate.AffiliateID);
                            _transaction.Affiliate = _affiliate;
                            await db.SaveChangesAsync();
                        }
                    }
                    #endregion

                    #region *** Update Transaction Date ***
                    // TRANSACTION DATE
                    else if (dgvTransactions["CreatedAt", e.RowIndex].ColumnIndex == e.ColumnIndex)
                    {
                        // The dialog is modal. SelectedDate is read straight away but is only used
                        // when Cancelled is false.
                        var _dateForm = new DatePicker();
                        _dateForm.ShowDialog();
                        DateTime _date = _dateForm.SelectedDate;
                        
                        if (!_dateForm.Cancelled)
                        {
                            // update the value in the grid
                            dgvTransactions["CreatedAt", e.RowIndex].Value = _date.ToString("yyyy/MM/dd");
                            // The grid shows the text form yyyy/MM/dd, while the database receives
                            // the full DateTime value.
                            var _transaction = await db.Transactions.FindAsync(_transactionID);
                            _transaction.CreatedAt = _date;
                            await db.SaveChangesAsync();
                        }
                    }
                    #endregion

                    #region *** CLICK - Flag to Check ***
                    // CHECK FLAG
                    else if (dgvTransactions.Columns["CheckValue"].Index == e.ColumnIndex)
                    {
                        // The check column has no editor of its own; ProcessUserInput decides what
                        // happens from the row's InputType.
                        await ProcessUserInput(e.RowIndex, _transactionID);
                    }
                    #endregion

                    #region *** Update Calculation ***

                    // CALCULATION
                    else if (dgvTransactions.Columns["Calculation"].Index == e.ColumnIndex)
                    {
                        // A null cell leaves the formula as an empty string, so SplitCalculation
                        // always receives a string.
                        var _formula = "";

                        if (dgvTransactions["Calculation", e.RowIndex].Value != null)
                        {
                            _formula = dgvTransactions["Calculation", e.RowIndex].Value.ToString();
                        }

                        // Each tab's name is its Tag if set, else its Text, trimmed. HasGroupTabs
                        // is true when any non-empty name is neither All nor General, ignoring
                        // case. For example, tabs "All", "General" and "Labour " give true, while
                        // only "all" and "General" give false.
                        var _editCalculation = new EditCalculation();

                        // detect whether there are group tabs other than All and General
                        _editCalculation.HasGroupTabs = tcTransactionFilter.TabPages
                            .Cast<TabPage>()
                            .Select(tp =>
                            {
                                string name = tp.Tag?.ToString() ?? tp.Text ?? "";
                                return name.Trim();
                            })
                            .Any(name =>
                                name.Length > 0 &&
                                !name.Equals("All", StringComparison.OrdinalIgnoreCase) &&
                                !name.Equals("General", StringComparison.OrdinalIgnoreCase)
                            );

                        // The ID and the split formula are set before ShowDialog, so the dialog
                        // opens on the current formula parts.
                        _editCalculation.TransactionID = _transactionID;
                        _editCalculation.SplitCalculation(_formula);
                        _editCalculation.ShowDialog();

                        if (!_editCalculation.IsCancelled)
                        {

                            // After OK, Calculation holds the rebuilt formula; the same text goes
                            // to the grid cell and to Transaction.Calculation.
                            var _newFormula = _editCalculation.Calculation;

                            dgvTransactions["Calculation", e.RowIndex].Value = _newFormula;

                            var _transaction = await db.Transactions.FindAsync(_transactionID);
                            _transaction.Calculation = _newFormula;
                            await db.SaveChangesAsync();
                        }
                    }

                    #endregion

                    #region *** Expand Description ***

                    else if (dgvTransactions.Columns["Description"].Index == e.ColumnIndex)
                    {
                        
                        if (dgvTransactions["Description", e.RowIndex].Value != null)
                        {
                            
                            // Lines are counted by '\n', so a description with two breaks has 3
                            // lines and the row becomes 3*16+14 = 62 pixels. The height is set
                            // before BeginEdit, so the editor opens at the new size.
                            string[] _lines = dgvTransactions["Description", e.RowIndex].Value.ToString().Split('\n');

                            // Resize the row to fit its lines: base height (14) plus 16 per line.
                            dgvTransactions.Rows[e.RowIndex].Height = (_lines.Length * 16) + 14;

                            // Allow editable 
                            dgvTransactions.BeginEdit(false);

                        } else
                        {
                            // An empty description gets no resize and simply opens for editing.
                            dgvTransactions.BeginEdit(false);
                        }
                    }

                    #endregion

                    else
                    {
                        // Any other column is edited in place. BeginEdit(false) does not select
                        // the existing text, and a read-only cell stays uneditable.
                        dgvTransactions.BeginEdit(false);
                    }
                }
            }
        }

        /// <summary>
        /// Tests the InputType text in a fixed order, and the first match wins. A value containing
        /// both CLIENT and DATE goes to the client branch, and "DROPDOWN_BY_PARENT-" values are
        /// kept out of the plain dropdown branch by an explicit check. Each picker branch writes
        /// the Value cell, moves CurrentCell to it and saves Transaction.Value as text; a cancelled
        /// or empty choice changes nothing.
        /// </summary>
        private async Task ProcessUserInput(int rowIndex, long transactionID)
        {
            // Uses its own context, separate from the one created in the click handler.
            var db = new DatabaseContext();
            var cellValue = dgvTransactions.Rows[rowIndex].Cells["Value"];
            var cellInputType = dgvTransactions.Rows[rowIndex].Cells["InputType"];

            // FormatNull turns DBNull and null into "", so these string tests never run on a
            // missing value.
            if (FormatNull(cellInputType.Value).ToUpper().Contains("CLIENT"))
            {
                // Only a CLIENT type with a dash opens selection. The text between the first and
                // second dash, uppercased, is passed to SelectClient, so "client-abc" passes
                // "ABC".
                if (FormatNull(cellInputType.Value).Contains("-"))
                {
                    if (await Clients.SelectClient((cellInputType.Value.ToString().ToUpper().Split('-')[1])))
                    {
                        // After a successful selection, the company name is read from
                        // Session.Client and stored as the transaction's Value.
                        cellValue.Value = Session.Client.CompanyName;
                        dgvTransactions.CurrentCell = cellValue;
                        var _transaction = await db.Transactions.FindAsync(transactionID);
                        _transaction.Value = cellValue.Value.ToString();
                        await db.SaveChangesAsync();
                    }
                }
            }

            else if (FormatNull(cellInputType.Value).ToUpper().Contains("DATE"))
            {
                // The date is stored as yyyy/MM/dd text in Value, not as a DateTime.
                var dateSelect = new DatePicker();
                dateSelect.ShowDialog();
                DateTime date = dateSelect.SelectedDate;
                if (!dateSelect.Cancelled)
                {
                    cellValue.Value = dateSelect.SelectedDate.ToString("yyyy/MM/dd");
                    dgvTransactions.CurrentCell = cellValue;
                    var _transaction = await db.Transactions.FindAsync(transactionID);
                    _transaction.Value = cellValue.Value.ToString();
                    await db.SaveChangesAsync();
                }
            }

            else if (FormatNull(cellInputType.Value).ToUpper().StartsWith("DROPDOWN") && !FormatNull(cellInputType.Value).ToUpper().Contains("DROPDOWN_BY_PARENT-"))
            {
                // "DROPDOWN-12" splits into "DROPDOWN" and "12", giving key 12. When the part does
                // not parse, TryParse overwrites the -1 with 0. With no dash at all, nothing
                // happens.
                string[] _strParts = cellInputType.Value.ToString().ToUpper().Split('-');
                if (_strParts.Length > 1)
                {
                    string strDropdownKeyID = _strParts[1];
                    long dropdownKeyID = -1;
                    long.TryParse(strDropdownKeyID, out dropdownKeyID);
                    // now select the appropriate value
                    string _selectedValue = await Core.Classes.Dropdown.SelectDropdown(dropdownKeyID);
                    // An empty string from SelectDropdown means nothing was chosen, so the cell
                    // and row stay unchanged.
                    if (_selectedValue != "")
                    {
                        // if we get back a JSON type result from the DropdownValue, format it
                        if (_selectedValue.StartsWith("{"))
                        {
                            // deserialize the value
                            dynamic _json = JsonConvert.DeserializeObject(_selectedValue);
                            // format it using the Description field
                            string _format = "{0}";
                            // A JSON result is reduced to its Description property, so a value of
                            // the form {"Description":"Blue"} stores "Blue"; the "{0}" format
                            // passes that text through unchanged.
                            _selectedValue = string.Format(_format, _json.Description);
                        }
                        cellValue.Value = _selectedValue;
                        dgvTransactions.CurrentCell = cellValue;
                        var _transaction = await db.Transactions.FindAsync(transactionID);
                        _transaction.Value = cellValue.Value.ToString();
                        await db.SaveChangesAsync();
                    }
                }
            }

            else if (FormatNull(cellInputType.Value).ToUpper().Contains("STATUS-"))
            {
                // The Contains check guarantees a dash, so index 1 exists; the text after it is
                // parsed as the dropdown key, with 0 on failure.
                string _dropdownKeyID = cellInputType.Value.ToString().ToUpper().Split('-')[1];
                long _key = -1;
                long.TryParse(_dropdownKeyID, out _key);
                string _selectedValue = await Core.Classes.Dropdown.SelectDropdown(_key);
                if (_selectedValue != "")
                {
                    cellValue.Value = _selectedValue;
                    dgvTransactions.CurrentCell = cellValue;
                    // The group status update runs before the row's own Value is saved. It needs
                    // Session.Company, Client, Invoice and User to be set, plus the selected tab's
                    // tag trimmed.
                    string _groupTag = SelectedTabTag.ToString().Trim();
                    string _toStatus = _selectedValue;
                    await Classes.Transaction.UpdateTransactionGroupStatus(Session.Company.CompanyID,
                                                                    Session.Client.ClientID,
                                                                    Session.Invoice.InvoiceID,
                                                                    transactionID, _groupTag, _toStatus,
                                                                    Session.User.UserName);
                    var _transaction = await db.Transactions.FindAsync(transactionID);
                    _transaction.Value = cellValue.Value.ToString();
                    await db.SaveChangesAsync();
                }
            }

            else if (FormatNull(cellInputType.Value).ToUpper().Contains("DROPDOWN_BY_PARENT-"))
            {
                // The exact prefix is removed from the original InputType text, and the rest is
                // passed as a string to the string overload of SelectDropdown.
                string _selectedValue = await Core.Classes.Dropdown.SelectDropdown(cellInputType.Value.ToString().Replace("DROPDOWN_BY_PARENT-", ""));
                if (_selectedValue != "")
                {
                    cellValue.Value = _selectedValue;
                    dgvTransactions.CurrentCell = cellValue;
                    var _transaction = await db.Transactions.FindAsync(transactionID);
                    _transaction.Value = cellValue.Value.ToString();
                    await db.SaveChangesAsync();
                }
            }
            else if (FormatNull(cellInputType.Value).ToUpper().Contains("PHOTO"))
            {
                // Photos are shown only when the current invoice's type code is "FRM"; for any
                // other type, a PHOTO click does nothing.
                if (rowIndex > -1)
                {
                    if (Session.Invoice.TransactionType.Code == "FRM")
                    {
                        var transaction = await db.Transactions.FindAsync(transactionID);

                        if (transaction != null)
                        {
                            // FirstAsync throws if no invoice has the session's ID.
                            var invoice = await db.Invoices.FirstAsync(i => i.InvoiceID == Session.Invoice.InvoiceID);

                            // The billable item comes from the transaction's BillableItem
                            // navigation and is passed with the invoice's photo ID to the snapshot
                            // form.
                            var _bi = transaction.BillableItem.BillableItemID;
                            if (invoice.Photo != null)
                            {
                                var _form = new FormSnapshots();

                                _form.PhotoID = invoice.Photo.PhotoID;
                                _form.BillableItemID = _bi;
                                _form.ShowDialog();
                            }
                            else
                            {
                                // The same message is shown when the invoice has no photo and when
                                // the transaction is not found.
                                MessageBox.Show("No Photos");
                            }
                        }
                        else
                        {
                            MessageBox.Show("No Photos");
                        }
                    }
                }
            }
            else
            {
                // Fallback for any other input type: the Value cell is unlocked for temporary
                // super users, or when the transaction has IsManualEntryAllowed. Otherwise it
                // keeps its read-only state, and the BeginEdit below edits only if the cell is
                // writable.
                if (Session.IsTemporarySuperUser)
                {
                    cellValue.ReadOnly = false;
                }
                else
                {
                    if ((await db.Transactions.FindAsync(transactionID)).IsManualEntryAllowed)
                    {
                        cellValue.ReadOnly = false;
                    }
                }
                dgvTransactions.CurrentCell = cellValue;
                dgvTransactions.BeginEdit(false);
            }
        }

        /// <summary>
        /// Gives "" for null or DBNull, otherwise the value's ToString text.
        /// </summary>
        private string FormatNull(object obj)
        {
            if ((obj == DBNull.Value) || (obj == null))
            {
                return "";
            }
            return obj.ToString();
        }

        #endregion

        #region Invoice and Transaction Events

        /// <summary>
        /// With a client in Session, shows a search over ContactsGrid limited to that client's
        /// e-mail contacts. The primary key is built as "profileID,contactID", so a choice of
        /// "7,42" gives profile 7 and contact 42. The invoice then gets the client, contact,
        /// notification profile and recipient address, and is saved before the metadata update and
        /// GUI refresh. Without a client, it asks for one and attaches it to the invoice.
        /// </summary>
        private async Task ChangeContact()
        {
            DatabaseContext db = new DatabaseContext();

            // create contact search
            if (Session.Client != null)
            {
                Client _client = await db.Clients.FindAsync(Session.Client.ClientID);
                Core.Entities.Invoice _invoice;
                var SearchForm = new Search();
                SearchForm.Heading = "Select an E-mail Contact";
                SearchForm.DB = db;
                SearchForm.SearchText = "DisplayName";
                SearchForm.DisplayText = "DisplayName";
                SearchForm.PrimaryKey = "CONCAT(NotificationProfileID,',',ContactID)";
                SearchForm.TableName = "ContactsGrid";
                SearchForm.OrderColumn = "DisplayName";
                // Both placeholders are filled with numbers: the Email communication type cast to
                // byte and the client ID.
                SearchForm.WhereClause = String.Format("CommunicationType = {0} AND Client_ClientID = {1}",
                    (byte)CommunicationTypes.Email,
                    Session.Client.ClientID);
                SearchForm.LoadDefaultData();
                SearchForm.ShowDialog();
                if (!SearchForm.Cancelled)
                {
                    if ((SearchForm.SearchValue != null) && (SearchForm.SearchValue != ""))
                    {
                        _invoice = await db.Invoices.FindAsync(Session.Invoice.InvoiceID);
                        _invoice.Client = _client;
                        long _notificationProfileID = -1;
                        long _contactID = -1;
                        string[] _searchValue = SearchForm.SearchValue.Split(',');
                        string _strProfileID = _searchValue[0];
                        string _strContactID = _searchValue[1];
                        long.TryParse(_strProfileID, out _notificationProfileID);
                        long.TryParse(_strContactID, out _contactID);
                        var _notificationProfile = await db.NotificationProfiles.FindAsync(_notificationProfileID);
                        Session.NotificationProfile = _notificationProfile;

                        // Session.Contact is assigned inside the condition, while
                        // Session.NotificationProfile was already set above. The invoice is
                        // changed and saved only when both the contact and the profile were found.
                        if ((Session.Contact = await db.Contacts.FindAsync(_contactID)) != null && _notificationProfile != null)
                        {
                            if (Session.Contact != null)
                            {
                                var _contact = await db.Contacts.FindAsync(Session.Contact.ContactID);
                                _invoice.Contact = _contact;
                            }
                            if (Session.NotificationProfile != null)
                            {
                                var _notificationProfile2 = await db.NotificationProfiles.FindAsync(Session.NotificationProfile.NotificationProfileID);
                                _invoice.NotificationProfile = _notificationProfile2;
                                // The recipient e-mail is copied from the profile's
                                // NumberOrAddress.
                                _invoice.RecipientEmail = _notificationProfile2.NumberOrAddress;
                            }
                            await db.SaveChangesAsync();
                            // Metadata is updated only after the save, and then the GUI is
                            // refreshed with this handler's name as the caller tag.
                            await Classes.Invoice.UpdateInvoiceMetaData(Session.Invoice.InvoiceID);
                            await UpdateGUI(true, false, false, "lblContact_Click");
                        }
                    }
                }
            }
            else
            {
                MessageBox.Show("No Client selected. Unable to select a contact.");
                // If a client is chosen here, it is attached to the invoice and saved without
                // choosing a contact.
                await Clients.SelectClient("");
                if (Session.Client != null)
                {

                    var _invoice = await db.Invoices.FindAsync(Session.Invoice.InvoiceID);
                    Client _client = await db.Clients.FindAsync(Session.Client.ClientID);
                    _invoice.Client = _client;
                    await db.SaveChangesAsync();
                    await Classes.Invoice.UpdateInvoiceMetaData(Session.Invoice.InvoiceID);
                    await UpdateGUI(true, false, false, "lblContact_Click");
                }
            }
        }

        private async void lblTransactionDate_Click(object sender, EventArgs e)
        {
            // only change for proforma and temporary super users
            await ChangeTransactionDate();
        }

        /// <summary>
        /// Only proforma invoices or temporary super users may change the date. The transaction
        /// date is set before AssignPattern, so the regenerated invoice number is built from the
        /// updated invoice. Session.Invoice is replaced with this context's tracked entity before
        /// the save.
        /// </summary>
        private async Task ChangeTransactionDate()
        {

            var db = new DatabaseContext();

            if (Session.Invoice.IsProforma || Session.IsTemporarySuperUser)
            {
                var _invoice = await db.Invoices.FindAsync(Session.Invoice.InvoiceID);

                var dateForm = new DatePicker();
                dateForm.ShowDialog();
                DateTime date = dateForm.SelectedDate;
                if (!dateForm.Cancelled)
                {
                    _invoice.TransactionDate = date;
                    _invoice.InvoiceNumber = await Core.Classes.Invoice.AssignPattern(_invoice, null);
                    Session.Invoice = _invoice;
                    await db.SaveChangesAsync();
                    await UpdateGUI(true, false, false, "ChangeInvoiceDate()");
                }
            }
        }

        #endregion

        /// <summary>
        /// Enter adds the first selected billable item by its row index; SuppressKeyPress stops the
        /// grid from also moving to the next row. Escape clears the search box and focuses it.
        /// </summary>
        private async void dgvBillableItems_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                e.SuppressKeyPress = true;
                if (dgvBillableItems.SelectedRows.Count > 0)
                {
                    await AddBillableItem(dgvBillableItems.SelectedRows[0].Index);
                }
            }
            else if (e.KeyCode == Keys.Escape)
            {
                tbSearch.Clear();
                tbSearch.Focus();
            }
        }

        private void transactionBindingSource_DataError(object sender, BindingManagerDataErrorEventArgs e)
        {
            // Shows the binding error text with a retry prompt.
            MessageBox.Show(e.Exception.Message + "\r\nPlease correct and try again.");
        }

        private void dgvTransactions_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            // Messages are shown while the counter is 0 to 3, so at most four appear. After that,
            // further errors are silent while the counter stays above 3.
            if (TransactionsDataErrorCounter <= 3)
            {
                MessageBox.Show(e.Exception.Message + "\r\nPlease correct and try again.");
                TransactionsDataErrorCounter++;
            }
        }

        /// <summary>
        /// Shows an activity indicator, renders the current invoice as PDF and opens the returned
        /// path. The finally block closes the indicator even when rendering or opening throws.
        /// </summary>
        private async void btnDownload_Click(object sender, EventArgs e)
        {
            var activity = new ActivityIndicator();
            activity.SetText("Generating PDF...");
            activity.Show();

            try
            {
                bool localDownloadMode = false;
                    
                // The null-conditional means that with no Developer in Session, local mode stays
                // false.
                if (Session.Developer?.DownloadPDFLocally != null && Session.Developer.DownloadPDFLocally == true)
                {
                    localDownloadMode = true;
                }

                string pdfPath = await Classes.Invoice.RenderInvoice("PDF", Session.Invoice, localDownloadMode);

                Process.Start(pdfPath);
            }
            finally
            {
                activity.Close();
            }
        }

        /// <summary>
        /// Only proforma invoices can be reordered. The dropped-on row's DisplayOrder is taken as
        /// the new slot. Every non-deleted row of the invoice at or above it moves up in steps of
        /// 10, and the dragged row takes the freed value. For example, with a target at 30 and rows
        /// at 30, 40 and 50, those rows become 40, 50 and 60, and the dragged row gets 30. If the
        /// dragged row is in that set, FindAsync returns the same tracked instance, so it still
        /// ends at 30.
        /// </summary>
        private async void dgvTransactions_DragDrop(object sender, DragEventArgs e)
        {
            var db = new DatabaseContext();

            // only allow Drag and Drop for Proformas
            if (Session.Invoice.IsProforma)
            {
                // The drag's source row is deselected only if that index still exists in the grid.
                if (dgvTransactions.Rows.Count > rowIndexFromMouseDown)
                {
                    // De-select the from row before processing
                    dgvTransactions.Rows[rowIndexFromMouseDown].Selected = false;
                }
                // Drop coordinates arrive in screen space, so they are converted to grid
                // coordinates before HitTest, which gives -1 outside any row.
                Point clientPoint = dgvTransactions.PointToClient(new Point(e.X, e.Y));
                rowIndexOfItemUnderMouseToDrop = dgvTransactions.HitTest(clientPoint.X, clientPoint.Y).RowIndex;

                if (rowIndexOfItemUnderMouseToDrop > -1)
                {
                    dgvTransactions.Rows[rowIndexOfItemUnderMouseToDrop].Selected = true;

                    if (e.Effect == DragDropEffects.Move)
                    {
                        DataGridViewRow rowToMove = (DataGridViewRow)e.Data.GetData(typeof(DataGridViewRow));
                        long toTransactionID = (long)dgvTransactions["TransactionID", rowIndexOfItemUnderMouseToDrop].Value;
                        long fromTransactionID = (long)dgvTransactions["TransactionID", rowIndexFromMouseDown].Value;
                        var _transaction = await db.Transactions.FindAsync(toTransactionID);
                        int newDisplayOrder = _transaction.DisplayOrder;
                        var _transactions = db.Transactions
                            .Where(t => t.Invoice.InvoiceID == Session.Invoice.InvoiceID)
                            .Where(t => t.IsDeleted == false)
                            .Where(t => t.DisplayOrder >= newDisplayOrder)
                            .OrderBy(t => t.DisplayOrder);
                        int _displayOrder = newDisplayOrder;
                        foreach (var _t in _transactions)
                        {
                            _displayOrder = _displayOrder + 10;
                            _t.DisplayOrder = _displayOrder;
                        }
                        var _from = await db.Transactions.FindAsync(fromTransactionID);
                        _from.DisplayOrder = newDisplayOrder;
                        await db.SaveChangesAsync();
                        // After the reload, the row at the drop index is reselected if the grid
                        // still has that many rows.
                        await LoadTransactions(false, false);

                        dgvTransactions.ClearSelection();
                        if ((rowIndexOfItemUnderMouseToDrop > -1) && (dgvTransactions.Rows.Count > rowIndexOfItemUnderMouseToDrop))
                        {
                            dgvTransactions.Rows[rowIndexOfItemUnderMouseToDrop].Selected = true;
                        }

                    }
                }
            }
        }

        /// <summary>
        /// While the left button is held and dragBoxFromMouseDown is not empty, leaving that
        /// rectangle starts a Move drag carrying the row at rowIndexFromMouseDown. Any exception
        /// raised while starting the drag is caught and discarded.
        /// </summary>
        private void dgvTransactions_MouseMove(object sender, MouseEventArgs e)
        {
            try
            { 
                if ((e.Button & MouseButtons.Left) == MouseButtons.Left)
                {
                    // If the mouse moves outside the rectangle, start the drag
                    if (dragBoxFromMouseDown != Rectangle.Empty && !dragBoxFromMouseDown.Contains(e.X, e.Y))
                    {

                        // start the DoDragDrop
                        dgvTransactions.DoDragDrop(dgvTransactions.Rows[rowIndexFromMouseDown], DragDropEffects.Move);
                    }
                }
            }
            catch(Exception)
            { 
                
            }
        }
    }
}
