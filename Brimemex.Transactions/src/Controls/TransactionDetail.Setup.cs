/*
 * Sets up a transaction-editing user control and searches billable items for it. The constructor
 * fixes the grid options. SetGUI reads the shared Session state: it either creates an invoice or
 * copies the current invoice's affiliate, client, contact, notification profile and transaction
 * type into Session. It then shows or hides buttons and columns by company and transaction type
 * code before handing off to UpdateGUI. Typing in the search box runs SearchBillableItems, which
 * calls GetDataAsync. That method builds a filtered SQL query, fills a DataTable on a worker
 * thread and returns it for binding to dgvBillableItems.
 */
using Brimemex.Core.Classes;
using Helpers = Brimemex.Core.Classes.Helpers;
using Brimemex.Core.Entities;
using Brimemex.Core.Forms;
using Brimemex.Transactions.Classes;
using Brimemex.Transactions.Forms;
using Spire.Xls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics.Eventing.Reader;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Brimemex.Core.Controls;

namespace Brimemex.Transactions.Controls
{
    public partial class TransactionDetail : UserControl
    {
        #region "Properties"

        public event ClickMe CustomControlClickMe;

        private Cursor cur = Cursors.Default;
        /// <summary>
        /// Feeds the transactions grid; the constructor's DataSourceChanged handler unbinds the
        /// grid whenever this source is given a new list.
        /// </summary>
        private BindingSource bs = new BindingSource();
        /// <summary>
        /// Starts at -1, which is outside the range of any real grid row index.
        /// </summary>
        public int RowIndex { get; set; } = -1;
        private long ClientID { get; set; }
        private decimal progressCounterMax = 1;
        public int? SelectedDisplayOrder { get; set; } = null;
        public int? NextDisplayOrder { get; set; } = null;
        public bool ShowTransactionDate { get; set; } = false;
        public List<string> TransactionGroups { get; set; } = new List<string>();
        public string[] BillableItemCodeFilter { get; set; } = null;
        public RelocationMode Relocating { get; set; } = RelocationMode.None;
        /// <summary>
        /// Spliced into the search query as TOP(n), so it caps how many billable items one search
        /// returns; with the default, at most 100 rows come back.
        /// </summary>
        public int MaxBillableItems { get; set; } = 100;
        public bool IsTabsHidden { get; set; } = true;
        public string SelectedTabTag { get; set; } = "";
        /// <summary>
        /// True for every Relocating value except RelocationMode.None.
        /// </summary>
        public bool IsRelocatingTransaction { get { return Relocating != RelocationMode.None ? true : false; } }
        public int TransactionsDataErrorCounter { get; set; } = 0;

        #endregion "End of Properties"

        public TransactionDetail()
        {
            InitializeComponent();

            // With NullValue set to null, a cell whose value is null or DBNull shows nothing
            // instead of the column type's default placeholder.
            dgvTransactions.Columns["CalculationCheck"].DefaultCellStyle.NullValue = null;
            dgvTransactions.Columns["CheckValue"].DefaultCellStyle.NullValue = null;
            dgvBillableItems.DoubleBuffered(true);
            dgvTransactions.DoubleBuffered(true);
            // With auto-generation off, only the designer's columns appear and they pick values by
            // DataPropertyName, so extra columns in a bound source add nothing to the grid.
            dgvTransactions.AutoGenerateColumns = false;
            dgvBillableItems.AutoGenerateColumns = false;
            // Row heights are sized to fit the content of every cell, so wrapped text makes a row
            // taller.
            dgvTransactions.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
            // Under Mono the grid keeps the column-to-property map of the list it was bound to before, and EF's
            // proxies list their properties in another order; each caller binds bs again after giving it a list.
            bs.DataSourceChanged += (s, e) => dgvTransactions.DataSource = null;
            Helpers.LocaliseControl2(this);
            BackColor = lblClient.BackColor;
            this.dgvFinancialSummary.CellClick += new DataGridViewCellEventHandler(dgvFinancialSummary_CellClick);
            this.tcMain.SelectedIndexChanged += tcMain_SelectedIndexChanged;

            // The group context menu opens only when the current invoice's type code is "LAB"; a
            // null invoice or type also yields a mismatch through the null-conditional chain, so
            // the menu is cancelled then too.
            this.cmsGroup.Opening += (s, e) =>
            {
                if (Session.Invoice?.TransactionType?.Code != "LAB")
                {

                    e.Cancel = true;
                }
            };
        }

        /// <summary>
        /// Returns the matching billable items, or null after any exception, in which case the
        /// message is shown in lblLoading instead. The label updates after each await rely on the
        /// continuation resuming on the calling UI thread.
        /// </summary>
        public async Task<DataTable> GetDataAsync(string searchTerm, string group)
        {
            try
            {
                // The context is used only to read its connection string; the query itself goes
                // through a plain SqlConnection.
                var _context = new DatabaseContext();
                string query = "";
                string SQL = _context.Database.Connection.ConnectionString;
                using (var con = Db.NewConnection(SQL))
                {
                    // The command starts with empty text; parameters are added first and
                    // CommandText is set once the query is built.
                    SqlCommand cmd = new SqlCommand(query, con);
                    lblLoading.Text = "Enter a keyword to search for";
                    if (searchTerm.Length > 0)
                        lblLoading.Text = "Searching '" + searchTerm + "'";

                    string TransTypeKeyword = "(IsBillable = 1)";
                    // Any code not listed here, such as "REC", keeps the default "(IsBillable =
                    // 1)" filter.
                    switch (Session.Invoice.TransactionType.Code)
                    {
                        case "PRO":
                            TransTypeKeyword = "(IsBillable = 1 OR IsPayment = 1 OR IsDiscount = 1 OR IsJournal = 1)";
                            break;
                        case "EST":
                            TransTypeKeyword = "(IsBillable = 1 OR IsPayment = 1 OR IsDiscount = 1 OR IsJournal = 1)";
                            break;
                        case "PAY":
                            TransTypeKeyword = "(IsPayment = 1)";
                            break;
                        case "JOU":
                            TransTypeKeyword = "(IsJournal = 1)";
                            break;
                        case "CRE":
                            TransTypeKeyword = "(IsJournal = 1)";
                            break;
                        case "LAB":
                            TransTypeKeyword = "(IsLab = 1)";
                            // With the lab product filter off, the condition admits rows whose
                            // IsLab is 0 or 1, which in SQL still leaves out rows where IsLab is
                            // NULL.
                            if (Session.Setting.IsLabProductFilterEnabled == false)
                                TransTypeKeyword = "(IsLab = 1 OR IsLab = 0)";
                            break;
                    }

                    // A null group or exactly "All" (case-sensitive) means no group filter. Any
                    // other value adds a parameterised [Group] match, for example "(IsPayment = 1)
                    // AND ([Group] = @Group)" for a PAY invoice.
                    if (group != null && group != "All")
                    {
                        TransTypeKeyword = TransTypeKeyword + " AND ([Group] = @Group)";
                        cmd.Parameters.AddWithValue("@Group", group);
                    }

                    // Only the row cap and the type condition are written into the text; search
                    // term, group and company go in as parameters. Wrapping the term in '%'
                    // matches it anywhere in Description or Code, so an empty term matches every
                    // row whose Description or Code is not NULL. With the cap at 100 and a PAY
                    // invoice, the text reads "SELECT TOP(100) * FROM BillableItems WHERE (...)
                    // AND IsDeleted = 0 AND (IsPayment = 1) AND Company_CompanyID = @CompanyID
                    // ORDER BY Description ASC".
                    query = string.Format(@"SELECT TOP({0}) * FROM BillableItems WHERE (Description LIKE '%' + @Description + '%' OR Code LIKE '%' + @Description + '%') AND IsDeleted = 0 AND {1} AND Company_CompanyID = @CompanyID ORDER BY Description ASC", MaxBillableItems, TransTypeKeyword);

                    cmd.Parameters.AddWithValue("@Description", searchTerm);
                    cmd.Parameters.AddWithValue("@CompanyID", Session.Company.CompanyID);

                    cmd.Connection = con;
                    cmd.CommandText = string.Format(query, TransTypeKeyword);

                    cmd.CommandType = CommandType.Text;
                    // The connection is opened here, so Fill below leaves it open and the using
                    // block closes it.
                    await con.OpenAsync();

                    SqlDataAdapter adapter = new SqlDataAdapter(cmd);
                    DataTable datatable = new DataTable();

                    UpdateProgressBar(false, "About to Fill DataTable", "GetDataAsync");
                    // Fill runs on a thread-pool thread so the UI stays responsive while rows
                    // load.
                    await Task.Run(() =>
                    {
                        adapter.Fill(datatable);
                    });

                    lblLoading.Text = string.Format("Displaying {0} record(s)", datatable.Rows.Count);
                    return datatable;
                }

            }
            catch (Exception ex)
            {
                lblLoading.Text = "Error. " + ex.Message;
                return null;
            }
        }


        /// <summary>
        /// Passing a null group makes the search ignore groups.
        /// </summary>
        private async void tbSearch_DelayedTextChanged(object sender, EventArgs e)
        {
            await SearchBillableItems(null);
        }

        /// <summary>
        /// Binds the search result straight to dgvBillableItems; a null result from a failed query
        /// leaves the grid empty.
        /// </summary>
        private async Task SearchBillableItems(string group)
        {
            dgvBillableItems.Refresh();
            var searchTerm = tbSearch.Text.Trim();

            UpdateProgressBar(false, "Searching '" + searchTerm + "'", "SearchBillableItems");
            var data = await GetDataAsync(searchTerm, group);
            dgvBillableItems.DataSource = data;

            UpdateProgressBar(false, "Search results for BillableItems DataSource set", "SearchBillableItems");
            dgvBillableItems.ClearSelection();

            // For "TEMLAB" the heading names the selected tab in upper case. When that tab is
            // "ALL", the heading uses the group argument instead, which shows as '' when the group
            // is null. The group tabs are then made visible and rebuilt.
            if (Session.ControlParameter == "TEMLAB")
            {
                var groupTag = SelectedTabTag.ToString().ToUpper();
                if (groupTag != "ALL")
                    lblHeading.Text = "Adding to '" + groupTag + "'";
                else
                    lblHeading.Text = "Adding to '" + group + "'";

                IsTabsHidden = false;
                await BuildGroupTabs(null);
            }

            // "LAB" gets the same heading without the tab rebuild; only one of the two blocks can
            // run, since ControlParameter holds a single value.
            if (Session.ControlParameter == "LAB")
            {
                var groupTag = SelectedTabTag.ToString().ToUpper();
                if (groupTag != "ALL")
                    lblHeading.Text = "Adding to '" + groupTag + "'";
                else
                    lblHeading.Text = "Adding to '" + group + "'";
            }
        }

        private void TransactionDetail_Load(object sender, EventArgs e)
        {
        }

        private void SetSplitSize()
        {

            // Restores the splitter position kept in Session.
            scMain.SplitterDistance = Session.TransactionSplitterDistance;
        }

        /// <summary>
        /// Runs setup in a fixed order. Button visibility and colours come first. The invoice and
        /// Session values are settled next, because the branches below read
        /// Session.TransactionType. Column layout follows, and UpdateGUI comes last.
        /// </summary>
        private async Task SetGUI()
        {
            UpdateProgressBar(false, "Initiating...", "SetGUI");
            UpdateRefreshButtonText();
            try
            {

                // Button visibility changes only for these four companies; other companies keep
                // the designer's settings. Within them, LAB and TEMLAB show only the
                // sign-and-email button, other modes show print, download and email, and a
                // temporary super user always gets download.
                if (Session.Company.CompanyID == 226L || Session.Company.CompanyID == 258L || Session.Company.CompanyID == 270L || Session.Company.CompanyID == 275L)
                {
                    if (Session.ControlParameter == "LAB" || Session.ControlParameter == "TEMLAB")
                    {
                        btnPrint.Visible = false;
                        btnDownload.Visible = false;
                        btnEmail.Visible = false;
                        btnSignEmail.Visible = true;
                    }
                    else
                    {
                        btnPrint.Visible = true;
                        btnDownload.Visible = true;
                        btnEmail.Visible = true;
                        btnSignEmail.Visible = false;
                    }

                    if (Session.IsTemporarySuperUser)
                    {
                        btnDownload.Visible = true;
                    }
                }

                panProgressMax.BackColor = Session.Highlight;
                panProgressBar.BackColor = Session.Highlight;

                dgvBillableItems.DefaultCellStyle.SelectionBackColor = Session.Highlight;
                dgvTotals.DefaultCellStyle.SelectionBackColor = Session.Highlight;
                dgvTransactions.DefaultCellStyle.SelectionBackColor = Session.Highlight;
                dgvClientInformation.DefaultCellStyle.SelectionBackColor = Session.Highlight;
                lblTransactionType.ForeColor = Session.Highlight;
                lblDeleteTransaction.ForeColor = Session.Highlight;

                // The guard matters because indexing Columns by a missing name yields null, and
                // reading DefaultCellStyle from it would throw.
                if (dgvBillableItems.Columns.Contains("Add"))
                    dgvBillableItems.Columns["Add"].DefaultCellStyle.ForeColor = Session.Highlight;
                if (dgvBillableItems.Columns.Contains("CreatedAt"))
                    dgvTransactions.Columns["CreatedAt"].DefaultCellStyle.ForeColor = Session.Highlight;
                if (dgvBillableItems.Columns.Contains("AffiliateName"))
                    dgvTransactions.Columns["AffiliateName"].DefaultCellStyle.ForeColor = Session.Highlight;

                // Without an invoice, a new one is created from the Session's company, affiliate,
                // transaction type, client and user. With one, its related records are copied into
                // Session, so later checks see the invoice's own type rather than a stale one.
                if (Session.Invoice == null)
                    await Classes.Invoice.CreateNewInvoice("", false, null, null, null, Session.Company.CompanyID, Session.Affiliate.AffiliateID, Session.TransactionType.TransactionTypeID, Session.Client.ClientID, Session.User.DisplayName);
                else
                {
                    Session.Affiliate = Session.Invoice.Affiliate;
                    Session.Client = Session.Invoice.Client;
                    Session.Contact = Session.Invoice.Contact;
                    Session.NotificationProfile = Session.Invoice.NotificationProfile;
                    Session.TransactionType = Session.Invoice.TransactionType;
                }

                // REC hides the add-to-all-samples box, LAB shows it unchecked, and every other
                // type hides it again.
                if (Session.TransactionType.Code == "REC")
                {
                    cbAddToAllSamples.Visible = false;
                    cbAddToAllSamples.Checked = false;

                }
                else if (Session.TransactionType.Code == "LAB")
                {
                    UpdateProgressBar(false, string.Format("About to search Company ID '{0}'", Session.Company.CompanyID), "SetGUI");
                    cbAddToAllSamples.Visible = true;
                    cbAddToAllSamples.Checked = false;

                    // In LAB mode, whether the Quantity and Calculation columns show comes from
                    // company settings rather than fixed rules.
                    dgvTransactions.Columns["Quantity"].Visible = Session.Setting.IsQuantityColumnVisible;
                    dgvTransactions.Columns["Calculation"].Visible = Session.Setting.IsCalculationColumnVisible;

                    if (Session.Setting.IsBillableItemsVisible == false)
                    {
                        panSearchItems.Visible = false;
                        panSearch.Visible = false;
                    }

                    dgvTransactions.Columns["AffiliateName"].Visible = false;
                    dgvTransactions.Columns["ExcelCell"].Visible = false;
                    dgvTransactions.Columns["ExcelCellQC"].Visible = false;
                    dgvTransactions.Columns["BillableItemCode"].Visible = true;


                    // Users who are not temporary super users lose the technical columns and
                    // cannot edit Description.
                    if (!Session.IsTemporarySuperUser)
                    {
                        dgvTransactions.Columns["DisplayOrder"].Visible = false;
                        dgvTransactions.Columns["BillableItemCode"].Visible = false;
                        dgvTransactions.Columns["ExcelCell"].Visible = false;
                        dgvTransactions.Columns["ExcelCellQC"].Visible = false;
                        dgvTransactions.Columns["SampleNumber"].Visible = false;
                        dgvTransactions.Columns["InputType"].Visible = false;
                        dgvTransactions.Columns["Group"].Visible = false;
                        dgvTransactions.Columns["Department"].Visible = false;
                        dgvTransactions.Columns["InterfaceCode"].Visible = false;

                        dgvTransactions.Columns["Description"].ReadOnly = true;
                    }

                    // Laboratory

                    TabPage tbp = new TabPage("Laboratory");
                    // The Laboratory page hosts a LabSummary filling it and is inserted as the
                    // fourth tab; SelectTab(0) then puts the first page in front.
                    tbp.Name = "Laboratory";
                    tbp.BackColor = Color.White;

                    LabSummary ls = new LabSummary();
                    tbp.Controls.Add(ls);
                    ls.Dock = DockStyle.Fill;

                    tcMain.TabPages.Insert(3, tbp);
                    tcMain.SelectTab(0);

                }
                else
                {
                    cbAddToAllSamples.Visible = false;
                    cbAddToAllSamples.Checked = false;

                    dgvTransactions.Columns["CheckValue"].Visible = false;
                    dgvTransactions.Columns["ExcelCell"].Visible = false;
                    dgvTransactions.Columns["ExcelCellQC"].Visible = false;
                    dgvTransactions.Columns["InterfaceCode"].Visible = false;
                    dgvTransactions.Columns["Calculation"].Visible = false;
                    dgvTransactions.Columns["CalculationError"].Visible = false;
                    dgvTransactions.Columns["Department"].Visible = false;
                    dgvTransactions.Columns["Group"].Visible = false;
                    dgvTransactions.Columns["SampleNumber"].Visible = false;
                    // Adds 4 pixels above and below each row's content for the non-LAB, non-REC
                    // types.
                    dgvTransactions.RowsDefaultCellStyle.Padding = new Padding(0, 4, 0, 4);
                }


                // Runs after the type branches, so when only quantity may change, every column
                // bound to anything but "Quantity" ends up read-only. This loop only ever sets
                // ReadOnly to true, so columns already locked stay locked.
                if (Session.Setting.IsOnlyAllowQuantityToBeUpdated == true)
                {
                    foreach (DataGridViewColumn col in dgvTransactions.Columns)
                    {
                        if (col.DataPropertyName != "Quantity")
                            col.ReadOnly = true;
                    }
                }

                if (Session.IsTemporarySuperUser == true)
                    menuToolStripMenuItem.Visible = true;

                // Builds a numeric format from the precision setting: a precision of 2 gives "N2",
                // which shows 1234.5 as 1,234.50 under a culture using those separators.
                dgvTransactions.Columns["Quantity"].DefaultCellStyle.Format = string.Format("N{0}", Session.Setting.DecimalPrecision);
                await UpdateGUI(true, true, false, "SetGUI");
            }
            catch (Exception ex)
            {
                // Any setup failure is shown in a dialog and SetGUI then returns normally, so the
                // caller gets no exception.
                ErrorMessage error = new ErrorMessage(ex.Message, ex);
                error.ShowDialog();
            }
        }

    }
}
