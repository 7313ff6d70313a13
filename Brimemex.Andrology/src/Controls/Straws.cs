/*
 * Shows a company's straw bundles in a searchable grid, with tabs for straw movements and for the
 * current user's withdrawal list, and keeps a summary of units and storage cost by storage code.
 * Data comes in through three loaders. Search and SearchByLocation query the StrawGrid view with
 * raw SQL into a DataTable, GetStrawMovement reads movements through Entity Framework into a
 * binding source, and GetStrawWithdrawal queries the StrawWithdrawalGrid view. All of them read
 * the shared Session for the company, client and user, and the straw loaders pass their rows
 * through CalculateTotals before binding. The first tmrGUI tick must run SetGUI before any search,
 * because the summary rows, preset filters and column search menu are created there. Buttons and
 * menu items write through a fresh DatabaseContext and then rerun the matching loader to refresh.
 */
using FontAwesomeIcons;
using Brimemex.Core.Classes;
using Brimemex.Core.Entities;
using Brimemex.Core.Forms;
using System;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.ComponentModel;
using System.Collections.Generic;
using System.Data.Entity;

namespace Brimemex.Andrology.Controls
{
    public partial class Straws : UserControl
    {
        private const string StrawListGridCode             = "STRAW-LIST";
        private const string StrawMovementGridCode         = "STRAW-MOVEMENT";
        private const string StrawWithdrawalListGridCode   = "STRAW-WITHDRAWAL-LIST";

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Timer tmrGUI;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn8;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn6;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn5;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn4;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private Label lblLoading;
        private MyTextBox tbSearch;
        private Panel panSearch;
        private Button btnAdd;
        private Label lblColumnName;
        private DataGridView dgvStraws;
        private Label lblHeading;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn7;
        private Panel panRight;
        private Panel panSearchTerms;
        private Panel panSearchTermsHeading;
        private Label lblSearchTerms;
        private IconButton ibSaveSearchSession;
        private DataGridView dgvSearchTerms;
        private Panel panSummary;
        private Panel panTotals;
        private Button btnExport;
        private Button btnClientSummary;
        private DataGridView dgvSummary;
        private Button btnFilter;
        private DataGridViewTextBoxColumn SearchTerm;
        private DataGridViewTextBoxColumn Query;
        private DataGridViewTextBoxColumn Summary;
        private DataGridViewTextBoxColumn Count;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn9;
        private Panel panel1;
        private ContextMenuStrip cmsSearch;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn10;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn11;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn12;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn13;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn14;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn15;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn16;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn17;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn18;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn19;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn20;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn21;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn22;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn23;
        private TabControl tcMain;
        private TabPage tpStraws;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn24;
        private Button btnPrintConsentForm;
        private TabPage tpMovement;
        private DataGridView dgvStrawMovement;
        private BindingSource strawMovementBindingSource;
        private DataGridViewTextBoxColumn totalUnitsDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn25;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn26;
        private TabPage tpList;
        private ContextMenuStrip cmsStraw;
        private ToolStripMenuItem addStrawToListToolStripMenuItem;
        private DataGridView dgvStrawWithdrawal;
        private ContextMenuStrip cmsListStraw;
        private ToolStripMenuItem removeStrawToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem1;
        private ToolStripMenuItem splitBundleToolStripMenuItem;
        private Label lblFilterNote;
        private ToolStripSeparator toolStripMenuItem2;
        private ToolStripMenuItem deleteBundleToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem3;
        private ToolStripMenuItem createProformaInvoiceToolStripMenuItem;
        private ToolStripMenuItem createLabReportToolStripMenuItem;
        private DataGridViewCheckBoxColumn dataGridViewCheckBoxColumn1;
        private DataGridViewTextBoxColumn ListEdit;
        private DataGridViewTextBoxColumn WithdrawalStrawID;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn30;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn31;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn32;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn33;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn34;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn35;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn36;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn37;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn38;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn39;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn40;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn41;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn42;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn43;
        private DataGridViewCheckBoxColumn dataGridViewCheckBoxColumn2;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn44;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn45;
        private DataGridViewTextBoxColumn CompanyID;
        private DataGridViewCheckBoxColumn IsDeleted;
        private DataGridViewTextBoxColumn StrawWithdrawalID;
        private Button btnStrawRecon;
        private ComboBox cmbLimiter;
        private Label lblLimit;
        private ToolStripSeparator toolStripMenuItem4;
        private ToolStripMenuItem moveToFreezeQueueToolStripMenuItem;
        private DataGridViewTextBoxColumn View;
        private DataGridViewTextBoxColumn FileExtension;
        private DataGridViewTextBoxColumn createdAtDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn StrawMovementID;
        private DataGridViewTextBoxColumn MovementStrawNumber;
        private DataGridViewTextBoxColumn companyDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn legacyIDDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn strawDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn TotalUnitsMoved;
        private DataGridViewTextBoxColumn TotalUnitsLeft;
        private DataGridViewTextBoxColumn RequestedBy;
        private DataGridViewTextBoxColumn createdByDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn notesDataGridViewTextBoxColumn;
        private DataGridViewCheckBoxColumn isImportedDataGridViewCheckBoxColumn;
        private ContextMenuStrip cmsMovement;
        private ToolStripMenuItem editStrawNumberToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem5;
        private ToolStripMenuItem viewReportsToolStripMenuItem;
        private DataGridViewTextBoxColumn Edit;
        private DataGridViewCheckBoxColumn IsOnHold;
        private DataGridViewTextBoxColumn StrawID;
        private DataGridViewTextBoxColumn ClientNumber;
        private DataGridViewTextBoxColumn SubjectIDNumber;
        private DataGridViewTextBoxColumn Specie;
        private DataGridViewTextBoxColumn Type;
        private DataGridViewTextBoxColumn StorageCode;
        private DataGridViewTextBoxColumn Colour;
        private DataGridViewTextBoxColumn CapColour;
        private DataGridViewTextBoxColumn InStorage;
        private DataGridViewTextBoxColumn Total;
        private DataGridViewTextBoxColumn StorageLocation1;
        private DataGridViewTextBoxColumn StorageLocation2;
        private DataGridViewTextBoxColumn StorageLocation3;
        private DataGridViewTextBoxColumn StorageCost;
        private DataGridViewCheckBoxColumn IsImported;
        private DataGridViewTextBoxColumn Affiliate;
        private DataGridViewTextBoxColumn AffiliateName;
        private DataGridViewTextBoxColumn AffiliateID;
        private DataGridViewTextBoxColumn Company_CompanyID;
        private DataGridViewCheckBoxColumn IsSelected;
        private DataGridViewTextBoxColumn StrawNumber;
        private DataGridViewTextBoxColumn InStorageCost;
        private DataGridViewTextBoxColumn Breed;
        private DataGridViewCheckBoxColumn IsToBePrinted;
        private DataGridViewCheckBoxColumn StrawIsDeleted;
        private DataGridViewCheckBoxColumn IsToBeFrozen;
        private ToolStripMenuItem changeClientToolStripMenuItem;
        private Panel panel2;
        private MyTextBox tbLocation;
        private ToolStripSeparator tssColumnLayoutStraw;
        private ToolStripMenuItem saveColumnLayoutStrawToolStripMenuItem;
        private ToolStripMenuItem loadColumnLayoutStrawToolStripMenuItem;
        private ToolStripSeparator tssColumnLayoutMovement;
        private ToolStripMenuItem saveColumnLayoutMovementToolStripMenuItem;
        private ToolStripMenuItem loadColumnLayoutMovementToolStripMenuItem;
        private ToolStripSeparator tssColumnLayoutList;
        private ToolStripMenuItem saveColumnLayoutListToolStripMenuItem;
        private ToolStripMenuItem loadColumnLayoutListToolStripMenuItem;

        private int rowIndex = -1;

        public bool IsStandAlone { get; set; } = true;

        /// <summary>
        /// When true, straw searches are limited to Session.Client's number; when false, every
        /// client of Session.Company is shown. btnFilter toggles it, and ShowClient names the mode
        /// in lblFilterNote.
        /// </summary>
        public bool IsClientFilterEnabled { get; set; } = true;

        public long SelectedStrawID { get; set; } = -1;

        /// <summary>
        /// Row cap spliced into SELECT TOP(...) by both straw searches; cmbLimiter changes it and
        /// reruns the search.
        /// </summary>
        public long TopRecords { get; set; } = 100;
        /// <summary>
        /// Extra SQL condition taken from the preset list in dgvSearchTerms; Search appends it in
        /// parentheses after the keyword terms, while SearchByLocation does not apply it.
        /// </summary>
        public string SQLFilterSearch { get; set; } = "";
        /// <summary>
        /// Raw text placed after the WHERE conditions by both straw queries, so when set it has to
        /// begin with its own connector such as AND to keep the statement valid.
        /// </summary>
        public string SQLFilterOptions { get; set; } = "";
        /// <summary>
        /// Column to order the straw grid by; empty means StrawNumber ASC. SortDirection is used
        /// only with a non-empty SortColumn, and SearchByLocation ignores both.
        /// </summary>
        public string SortColumn { get; set; } = "";
        public string SortDirection { get; set; } = "DESC";

        public bool IgnoreColumnIndexChanges { get; set; } = true;

        private readonly System.Collections.Generic.HashSet<string> _initialisedGrids = new System.Collections.Generic.HashSet<string>();

        /// <summary>
        /// The constructor loads no data; SetGUI and the first searches run from tmrGUI_Tick.
        /// </summary>
        public Straws()
        {
            InitializeComponent();

            // This makes sure these controls do not flicker
            DataGridViewExtensioncs.DoubleBuffered(this.dgvStraws, true);
            DataGridViewExtensioncs.DoubleBuffered(this.dgvStrawMovement, true);
            DataGridViewExtensioncs.DoubleBuffered(this.dgvStrawWithdrawal, true);
            DataGridViewExtensioncs.DoubleBuffered(this.dgvSearchTerms, true);
            DataGridViewExtensioncs.DoubleBuffered(this.dgvSummary, true);
        }

        private void Straws_Load(object sender, EventArgs e)
        {

        }

        private async void tmrGUI_Tick(object sender, EventArgs e)
        {
            // Runs once: the timer switches itself off before anything else, so a slow client
            // prompt or search cannot let a second tick repeat SetGUI and add its rows and menu
            // items again.
            tmrGUI.Enabled = false;
            SetGUI();
            // Whatever event this raises, cmbLimiter_SelectedIndexChanged searches only when the
            // parsed value differs from TopRecords, so this line alone does not start a search.
            cmbLimiter.SelectedItem = TopRecords.ToString();
            // With no client yet the user is asked to pick one; ShowClient copes if they still
            // choose none.
            if (Session.Client == null)
                await Classes.Clients.SelectClient();
            await ShowClient();
        }

        /// <summary>
        /// Shows the session's client and loads its straws, movements and withdrawal list.
        /// </summary>
        private async Task ShowClient()
        {
            // The labels are set before the early return so the user can see why the grids stay as
            // they were.
            lblColumnName.Text = Session.Client == null ? "No client selected" : $"{Session.Client.ClientNumber} {Session.Client.CompanyName}";
            lblFilterNote.Text = IsClientFilterEnabled ? "Showing the selected client's straws" : "Showing the straws of all clients";
            // With the client filter on, Search needs Session.Client for @ClientNumber, so nothing
            // is loaded without a client. With the filter off, Search runs, but GetStrawMovement
            // and GetStrawWithdrawal still do nothing without a client.
            if (IsClientFilterEnabled && Session.Client == null)
                return;
            // The loaders run one after another, each with its own connection or context;
            // movements share the keyword text, but the withdrawal list takes no filter.
            await Search(tbSearch.Text.Trim());
            await GetStrawMovement(tbSearch.Text.Trim());
            await GetStrawWithdrawal();
        }

        /// <summary>
        /// Keyword search of the straw grid. A term "Column:value" (from the search menu) matches
        /// that column; any other text matches the straw number, subject, breed or locations.
        /// Terms are separated by commas.
        /// </summary>
        private async Task Search(string searchTerm)
        {
            // Any failure in building, opening or filling ends up here with its message in
            // lblLoading, and the grid keeps its previous rows.
            try
            {
                // A throwaway DatabaseContext is created only to read the connection string for
                // the plain SqlConnection.
                string connectionString = new DatabaseContext().Database.Connection.ConnectionString;
                using (SqlConnection con = Db.NewConnection(connectionString))
                {
                    SqlCommand cmd = new SqlCommand();
                    cmd.Connection = con;
                    cmd.CommandType = CommandType.Text;

                    string whereSearch = "";
                    // Counter that gives each comma-separated term its own parameter name, @p0,
                    // @p1 and so on.
                    int p = 0;
                    foreach (string term in searchTerm.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        string parameter = "@p" + p++;
                        // colon > 0 means a term starting with ':' has no column part and is
                        // searched as free text, colon included.
                        int colon = term.IndexOf(':');
                        string column = colon > 0 ? term.Substring(0, colon).Trim() : "";
                        // A column name is accepted only when it equals the DataPropertyName of a
                        // dgvStraws column, which is the name the search menu inserts. An unknown
                        // name falls through, so 'Foo:bar' is searched whole as free text.
                        // Example: 'Breed:ox, AB1' gives [Breed] LIKE @p0 with '%ox%', and a
                        // seven-column test with @p1 = '%AB1%'.
                        if (column != "" && dgvStraws.Columns.Cast<DataGridViewColumn>().Any(c => c.DataPropertyName == column))
                        {
                            // Every term adds an AND, so a row must match all terms; the value is
                            // wrapped in % for a contains match.
                            whereSearch += $" AND [{column}] LIKE {parameter}";
                            cmd.Parameters.AddWithValue(parameter, "%" + term.Substring(colon + 1).Trim() + "%");
                        }
                        else
                        {
                            // One parameter is reused across the seven columns, so the term
                            // matches if any one of them contains it.
                            whereSearch += $" AND (StrawNumber LIKE {parameter} OR IDNumber LIKE {parameter} OR SubjectName LIKE {parameter} OR Breed LIKE {parameter} " +
                                $"OR StorageLocation1 LIKE {parameter} OR StorageLocation2 LIKE {parameter} OR StorageLocation3 LIKE {parameter})";
                            cmd.Parameters.AddWithValue(parameter, "%" + term.Trim() + "%");
                        }
                    }

                    // The preset filter is wrapped in parentheses so an OR inside it cannot break
                    // out of the surrounding AND chain.
                    string filter = SQLFilterSearch == "" ? "" : $" AND ({SQLFilterSearch})";
                    string order = SortColumn == "" ? "StrawNumber ASC" : $"[{SortColumn}] {SortDirection}";
                    string queryString;
                    // Both query forms keep the company and IsDeleted = 0 tests; only the client
                    // test differs.
                    if (!this.IsClientFilterEnabled)
                        queryString = $"SELECT TOP({TopRecords}) * FROM StrawGrid WHERE Company_CompanyID = @CompanyID AND IsDeleted = 0 {whereSearch}{filter} {SQLFilterOptions} ORDER BY {order}";
                    else
                        queryString = $"SELECT TOP({TopRecords}) * FROM StrawGrid WHERE ClientNumber = @ClientNumber AND Company_CompanyID = @CompanyID AND IsDeleted = 0 {whereSearch}{filter} {SQLFilterOptions} ORDER BY {order}";

                    cmd.CommandText = queryString;
                    cmd.Parameters.AddWithValue("@CompanyID", Session.Company.CompanyID);
                    // @ClientNumber is added only for the client-filtered query, the only text
                    // that names it.
                    if (this.IsClientFilterEnabled)
                        cmd.Parameters.AddWithValue("@ClientNumber", Session.Client.ClientNumber);

                    await con.OpenAsync();

                    SqlDataAdapter adapter = new SqlDataAdapter(cmd);
                    DataTable datatable = new DataTable();

                    lblLoading.Text = "Please wait...";
                    // Fill runs on a pool thread so the form stays responsive; the await resumes
                    // on the UI thread for the binding below.
                    await Task.Run(() => adapter.Fill(datatable));

                    // Totals are computed from the same DataTable before it is bound, so the
                    // summary always describes the rows shown, which is at most TopRecords bundles
                    // rather than the whole client.
                    await CalculateTotals(datatable);
                    dgvStraws.DataSource = datatable;
                    // Clearing the selection means no row is picked for the context-menu actions
                    // until the user clicks one.
                    dgvStraws.ClearSelection();

                    // Rows.Count counts the rows after TOP, so it stops at TopRecords when more
                    // bundles match.
                    lblLoading.Text = $"Displaying {datatable.Rows.Count} bundle(s)";
                    lblHeading.Text = "Done.";
                }
            }
            catch (Exception ex)
            {
                lblLoading.Text = "Error. " + ex.Message;
            }
        }

        private async void btnAdd_Click(object sender, EventArgs e)
        {
            // Creating a straw needs a client, a straw type and a storage code, each chosen in
            // turn; a cancelled choice or a null session value stops without saving.
            if (Session.Client == null)
            {
                MessageBox.Show("Select a client first.");
                return;
            }
            if (!await Classes.Straws.SelectStrawType() || Session.StrawType == null)
                return;
            if (!await Classes.Straws.SelectStorageCode() || Session.StorageCode == null)
                return;

            UserInput input = new UserInput();
            input.FieldTitle = "Straw number";
            input.ShowDialog();
            // Cancel or an empty number stops here; this method does not check the number against
            // existing straws.
            if (input.IsCancel || input.Value == "")
                return;

            DatabaseContext db = new DatabaseContext();
            Straw straw = new Straw();
            straw.Number = input.Value;
            straw.Type = Session.StrawType.Description;
            straw.StorageCode = Session.StorageCode.Code;
            // Client and Company are looked up in this same context, so the new straw refers to
            // existing tracked rows rather than to new objects that Entity Framework would insert.
            straw.Client = await db.Clients.FindAsync(Session.Client.ClientID);
            straw.Company = await db.Companies.FindAsync(Session.Company.CompanyID);
            straw.CreatedBy = Session.User.UserName;
            db.Straws.Add(straw);
            await db.SaveChangesAsync();

            // Refreshes with the current keyword text; the new straw shows only if it matches that
            // text and the active filters.
            await Search(tbSearch.Text.Trim());
        }

        /// <summary>
        /// On the Withdrawal List tab: the listed straws in Core's withdrawal list workbook. Elsewhere:
        /// the straw grid as CSV.
        /// </summary>
        private async void btnExport_Click(object sender, EventArgs e)
        {
            // The active tab decides the export: a workbook of the withdrawal list, or a CSV of
            // the straw grid.
            if (tcMain.SelectedTab == tpList)
            {
                if (!(dgvStrawWithdrawal.DataSource is DataTable list) || list.Rows.Count == 0)
                {
                    MessageBox.Show("The withdrawal list is empty.");
                    return;
                }
                DatabaseContext db = new DatabaseContext();
                var straws = new List<Straw>();
                // Each listed row is read again as a Straw entity by its StrawID, one FindAsync
                // per row, because the workbook writer takes entities rather than the grid's
                // DataTable.
                foreach (DataRow row in list.Rows)
                    straws.Add(await db.Straws.FindAsync(Convert.ToInt64(row["StrawID"])));
                string file = await ExcelInterop.CreateOOXMLDocumentStrawWithdrawalList(straws, true);
                // The writer returns either a text starting with 'Error' or the file name, and
                // lblLoading shows whichever it is.
                lblLoading.Text = file.StartsWith("Error") ? file : $"Exported {straws.Count} bundle(s) to {file}";
                return;
            }
            // Nothing is exported until a search has bound a DataTable to the straw grid.
            if (!(dgvStraws.DataSource is DataTable table))
                return;
            SaveFileDialog saveFileDialog = new SaveFileDialog() { Filter = "CSV files (*.csv)|*.csv", FileName = "Straws.csv" };
            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                using (var writer = new System.IO.StreamWriter(saveFileDialog.FileName))
                {
                    // Writes only the rows currently loaded, so the CSV follows the active search
                    // and holds at most TopRecords bundles.
                    Helpers.WriteDataTable(table, writer, true);
                }
                lblLoading.Text = $"Exported {table.Rows.Count} bundle(s) to {saveFileDialog.FileName}";
            }
        }

        private async void btnClientSummary_Click(object sender, EventArgs e)
        {
            // Lets the user pick another client, then reloads all three tabs for that client.
            await Classes.Clients.SelectClient();
            await ShowClient();
        }

        private async void btnFilter_Click(object sender, EventArgs e)
        {
            // Flips between the selected client and all clients of the company, then reloads.
            IsClientFilterEnabled = !IsClientFilterEnabled;
            await ShowClient();
        }

        /// <summary>
        /// Opens the consent document stored on the selected movement.
        /// </summary>
        private async void btnPrintConsentForm_Click(object sender, EventArgs e)
        {
            // The movement grid is bound to a list of StrawMovement entities through
            // strawMovementBindingSource, so the current row's item is one of them.
            if (!(dgvStrawMovement.CurrentRow?.DataBoundItem is StrawMovement row))
            {
                MessageBox.Show("Select a movement first.");
                return;
            }
            DatabaseContext db = new DatabaseContext();
            // The movement is read again in a new context, and only its BLOB decides whether a
            // document exists.
            StrawMovement movement = await db.StrawMovements.FindAsync(row.StrawMovementID);
            if (movement?.BLOB == null)
            {
                MessageBox.Show("This movement has no consent document.");
                return;
            }
            // The name comes from the movement ID and its extension with any leading dot trimmed,
            // so '.pdf' and 'pdf' both give Consent-42.pdf for movement 42 in the temp folder;
            // printing the same movement again overwrites that file.
            string fileName = System.IO.Path.Combine(System.IO.Path.GetTempPath(), $"Consent-{movement.StrawMovementID}.{movement.FileExtension.TrimStart('.')}");
            System.IO.File.WriteAllBytes(fileName, movement.BLOB);
            // Process.Start with a file path opens it in the program the system associates with
            // that extension.
            System.Diagnostics.Process.Start(fileName);
        }

        /// <summary>
        /// Lists the client's bundles whose units in storage differ from their total less the units
        /// moved out.
        /// </summary>
        private async void btnStrawRecon_Click(object sender, EventArgs e)
        {
            // Needs a selected client; without one the button does nothing.
            if (Session.Client == null)
                return;
            DatabaseContext db = new DatabaseContext();
            var straws = await db.Straws.Where(s => s.Company.CompanyID == Session.Company.CompanyID && s.Client.ClientID == Session.Client.ClientID && !s.IsDeleted).ToListAsync();
            // Movements without a straw are left out, and the units moved are summed per straw in
            // memory after the query returns.
            var moved = (await db.StrawMovements.Where(m => m.Company.CompanyID == Session.Company.CompanyID && m.Client.ClientID == Session.Client.ClientID && m.Straw != null)
                .Select(m => new { m.Straw.StrawID, m.TotalUnitsMoved }).ToListAsync())
                .GroupBy(m => m.StrawID).ToDictionary(g => g.Key, g => g.Sum(m => m.TotalUnitsMoved));
            string differences = "";
            foreach (Straw straw in straws)
            {
                // Example: a Total of 20 with movements of 5 and 3 gives 12 expected; InStorage 12
                // reconciles, while InStorage 10 adds 'AB1: 10 in storage, 12 expected'. A straw
                // with no movements is expected to hold its full Total.
                int expected = straw.Total - (moved.ContainsKey(straw.StrawID) ? moved[straw.StrawID] : 0);
                if (expected != straw.InStorage)
                    differences += $"{straw.Number}: {straw.InStorage} in storage, {expected} expected\r\n";
            }
            // A client with no bundles gets 'All 0 bundle(s) reconcile.'
            MessageBox.Show(differences == "" ? $"All {straws.Count} bundle(s) reconcile." : differences, "Straw Recon");
        }

        private void ibSaveSearchSession_Click(object sender, EventArgs e)
        {
            // Blank search text is ignored, so only a real search can be saved.
            if (tbSearch.Text.Trim() == "")
                return;
            // Column 0 holds the label and column 1 the SQL filter, the same layout SetGUI uses
            // for its presets, so clicking the saved row later restores that filter.
            dgvSearchTerms.Rows.Add(tbSearch.Text.Trim(), SQLFilterSearch);
        }

        private async void dgvSearchTerms_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // Header clicks give RowIndex -1 and are ignored.
            if (e.RowIndex < 0)
                return;
            // Only the SQL column is used; the text in tbSearch stays as it is and is combined
            // with the chosen filter.
            SQLFilterSearch = dgvSearchTerms[1, e.RowIndex].Value?.ToString() ?? "";
            // 'Show All' stores 1=1, which becomes an empty filter so that Search appends nothing.
            if (dgvSearchTerms[1, e.RowIndex].Value == null || SQLFilterSearch == "1=1")
                SQLFilterSearch = "";
            lblHeading.Text = "Searching Straws...";
            await Search(tbSearch.Text.Trim());
        }

        private async void cmbLimiter_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Non-numeric text and an unchanged value are ignored, so only a real new limit reruns
            // the search.
            if (long.TryParse(cmbLimiter.Text, out long top) && top != TopRecords)
            {
                TopRecords = top;
                await Search(tbSearch.Text.Trim());
            }
        }

        private async void addStrawToListToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Adds a withdrawal for each selected straw row, and one SaveChangesAsync saves them
            // all together. Nothing checks whether a straw is already listed, so adding it again
            // creates another withdrawal.
            DatabaseContext db = new DatabaseContext();
            foreach (DataGridViewRow row in dgvStraws.SelectedRows)
            {
                // StrawID comes from the StrawGrid row bound by Search or SearchByLocation.
                long strawID = Convert.ToInt64(row.Cells["StrawID"].Value);
                StrawWithdrawal withdrawal = new StrawWithdrawal();
                withdrawal.Straw = await db.Straws.FindAsync(strawID);
                // Client and affiliate are copied from the straw rather than from Session.
                // GetStrawWithdrawal lists only Session.Client's withdrawals, so a straw of
                // another client, picked while all clients are shown, does not appear on this
                // list.
                withdrawal.Client = withdrawal.Straw.Client;
                withdrawal.Company = await db.Companies.FindAsync(Session.Company.CompanyID);
                withdrawal.Affiliate = withdrawal.Straw.Affiliate;
                withdrawal.CreatedBy = Session.User.UserName;
                db.StrawWithdrawals.Add(withdrawal);
            }
            await db.SaveChangesAsync();
            await GetStrawWithdrawal();
        }

        private async void removeStrawToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DatabaseContext db = new DatabaseContext();
            foreach (DataGridViewRow row in dgvStrawWithdrawal.SelectedRows)
            {
                // Removal is a soft delete: IsDeleted is set, and the list query's IsDeleted = 0
                // hides the row after the refresh. IDs that are no longer found are skipped.
                StrawWithdrawal withdrawal = await db.StrawWithdrawals.FindAsync(Convert.ToInt64(row.Cells["StrawWithdrawalID"].Value));
                if (withdrawal != null)
                    withdrawal.IsDeleted = true;
            }
            await db.SaveChangesAsync();
            await GetStrawWithdrawal();
        }

        private async void changeClientToolStripMenuItem_Click(object sender, EventArgs e)
        {
            await Classes.Clients.SelectClient();
            await ShowClient();
        }

        private async void tcMain_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Switching to Movement or Withdrawal List reloads that tab; switching back to Straws
            // keeps its last results.
            if (tcMain.SelectedTab == tpMovement)
                await GetStrawMovement(tbSearch.Text.Trim());
            else if (tcMain.SelectedTab == tpList)
                await GetStrawWithdrawal();
        }

        /// <summary>
        /// Handler for the column items that SetGUI adds to cmsSearch. Each item's Name is the
        /// column's DataPropertyName, which Search accepts as a column term.
        /// </summary>
        private void CustomToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Appends ',Name:' after trimming trailing commas, then strips a leading comma.
            // Example: 'AB1,' with the Breed item becomes 'AB1,Breed:', and an empty box becomes
            // 'Breed:'.
            tbSearch.Text = $"{tbSearch.Text.TrimEnd(',')}" + $",{((ToolStripMenuItem)sender).Name}:";
            tbSearch.Text = tbSearch.Text.TrimStart(',');
            // The caret moves to the end so the user types the value straight after the colon.
            tbSearch.SelectionStart = tbSearch.Text.Length;
        }

        // The hover tooltip for the Location field. Created once and reused so that we
        // do not build a new ToolTip (and a new OS tooltip window) on every click.
        private readonly ToolTip ttLocationHint = new ToolTip()
        {
            IsBalloon = true,
            ToolTipTitle = "Location Search",
            ToolTipIcon = ToolTipIcon.Info,
            UseFading = true,
            UseAnimation = true,
        };

        /// <summary>
        /// One-time setup called from the first timer tick; a second call would add every preset,
        /// summary row and menu item again.
        /// </summary>
        private void SetGUI()
        {
            // Each preset pairs a label with a SQL fragment that Search appends as AND (fragment);
            // the fragments name StrawGrid columns.
            dgvSearchTerms.Rows.Add("Show All", "1=1");
            dgvSearchTerms.Rows.Add("Show On Hold", "IsOnHold = 1");
            dgvSearchTerms.Rows.Add("Billable and In Storage", "StorageCode = 'B' AND InStorage > 0");
            dgvSearchTerms.Rows.Add("Marked as Temporary", "StorageCode = 'T'");
            dgvSearchTerms.Rows.Add("Marked as Destroy", "StorageCode = 'V'");
            dgvSearchTerms.Rows.Add("Marked as Sales", "StorageCode = 'S'");
            dgvSearchTerms.Rows.Add("Marked as Private", "StorageCode = 'P'");
            dgvSearchTerms.Rows.Add("Marked as Client", "StorageCode = 'K'");
            dgvSearchTerms.Rows.Add("In Storage", "InStorage > 0");
            dgvSearchTerms.Rows.Add("Allocated to Affiliate North", "AffiliateID = 2");
            dgvSearchTerms.Rows.Add("Allocated to Affiliate South", "AffiliateID = 3");
            dgvSearchTerms.Rows.Add("Allocated to Affiliate East", "AffiliateID = 6");

            // Add 9 rows for the summary
            dgvSummary.Rows.Add("", "");
            // CalculateTotals writes to rows 0 to 7 by index, so these rows have to exist before
            // the first search binds any data.
            dgvSummary.Rows.Add("", "");
            dgvSummary.Rows.Add("", "");
            dgvSummary.Rows.Add("", "");
            dgvSummary.Rows.Add("", "");
            dgvSummary.Rows.Add("", "");
            dgvSummary.Rows.Add("", "");
            dgvSummary.Rows.Add("", "");
            dgvSummary.Rows.Add("", "");

            // Colour the search column
            dgvStrawMovement.Columns[0].DefaultCellStyle.ForeColor = Session.Highlight;

            // Adds one search menu item per visible straw column, plus InvoiceID even when hidden.
            // The item's Name is set to the DataPropertyName, so the text it inserts passes
            // Search's column check.
            foreach (DataGridViewColumn dc in dgvStraws.Columns)
            {
                if (dc.Visible || dc.DataPropertyName == "InvoiceID")
                {
                    ToolStripMenuItem tsi = new ToolStripMenuItem(dc.HeaderText, null, null, dc.DataPropertyName);
                    tsi.Click += CustomToolStripMenuItem_Click;
                    cmsSearch.Items.Add(tsi);
                }
            }

            // The tab control is shown only once the setup above has run.
            tcMain.Visible = true;
        }

        /// <summary>
        /// Loads the client's movements through Entity Framework, oldest first. Without a selected
        /// client the grid is left unchanged, even when the client filter is off.
        /// </summary>
        private async Task GetStrawMovement(string searchTerm)
        {
            if (Session.Client != null)
            {
                DatabaseContext db = new DatabaseContext();
                // searchTerm == "" lets an empty box match every movement; otherwise the text has
                // to appear inside StrawNumber or Notes.
                var q = db.StrawMovements.Where(s => s.Company.CompanyID == Session.Company.CompanyID && s.Client.ClientID == Session.Client.ClientID && (searchTerm == "" || s.StrawNumber.Contains(searchTerm) || s.Notes.Contains(searchTerm))).OrderBy(s => s.CreatedAt);
                strawMovementBindingSource.DataSource = await q.ToListAsync();
                // Binding through strawMovementBindingSource makes each row's DataBoundItem a
                // StrawMovement, which btnPrintConsentForm relies on.
                dgvStrawMovement.DataSource = strawMovementBindingSource;
                dgvStrawMovement.ClearSelection();
            }
        }

        /// <summary>
        /// Fills the withdrawal list from the StrawWithdrawalGrid view with the selected client's
        /// visible, non-deleted withdrawals, and puts the row count in the tab title.
        /// </summary>
        private async Task GetStrawWithdrawal()
        {
            if (Session.Client != null)
            {
                DatabaseContext db = new DatabaseContext();
                var q = db.StrawWithdrawals.Where(s => s.Company.CompanyID == Session.Company.CompanyID && s.Client.ClientID == Session.Client.ClientID && s.CreatedBy == Session.User.UserName).OrderBy(s => s.CreatedAt);
                await q.LoadAsync();

                string queryString = "";
                string connectionString = db.Database.Connection.ConnectionString;
                using (SqlConnection con = Db.NewConnection(connectionString))
                {
                    // The list is per user: CreatedBy must equal Session.User.UserName, so
                    // withdrawals added by others never show here.
                    queryString = "SELECT * FROM StrawWithdrawalGrid WHERE ClientNumber = @ClientNumber AND Company_CompanyID = @CompanyID and CreatedBy = @CreatedBy AND IsDeleted = 0 AND IsVisible = 1 ORDER BY StrawNumber ASC";
                    SqlCommand cmd = new SqlCommand(queryString, con);

                    cmd.Parameters.AddWithValue("@ClientNumber", Session.Client.ClientNumber);
                    cmd.Parameters.AddWithValue("@CompanyID", Session.Company.CompanyID);
                    cmd.Parameters.AddWithValue("@CreatedBy", Session.User.UserName);

                    cmd.Connection = con;
                    cmd.CommandText = queryString;
                    cmd.CommandType = CommandType.Text;

                    await con.OpenAsync();

                    SqlDataAdapter adapter = new SqlDataAdapter(cmd);
                    DataTable datatable = new DataTable();

                    // Filled on a pool thread like the straw search; the await resumes on the UI
                    // thread before the grid is bound.
                    await Task.Run(() =>
                    {
                        adapter.Fill(datatable);
                    });

                    dgvStrawWithdrawal.DataSource = datatable;
                    // The tab caption is refreshed on every load, for example 'Withdrawal List
                    // (3)'.
                    tpList.Text = $"Withdrawal List ({dgvStrawWithdrawal.RowCount})";
                    dgvStrawWithdrawal.ClearSelection();
                }
            }
        }

        /// <summary>
        /// Reruns the search for the active tab whenever the search box text changes; on the
        /// Withdrawal List tab, typing has no effect.
        /// </summary>
        private async void tbSearch_DelayedTextChanged(object sender, EventArgs e)
        {
            // STRAWS
            if (this.tcMain.SelectedTab == tpStraws)
            {
                lblHeading.Text = "Searching Straws...";
                await Search(tbSearch.Text.Trim());
            }

            // MOVEMENT
            else if (this.tcMain.SelectedTab == tpMovement)
            {
                lblHeading.Text = "Searching Movement...";
                await GetStrawMovement(tbSearch.Text.Trim());
            }
        }

        private async void tbLocation_DelayedTextChanged(object sender, EventArgs e)
        {
            // Changes to the location box go to SearchByLocation, which falls back to the keyword
            // search when the box is cleared.
            await SearchByLocation(tbLocation.Text);
        }

        private void tbLocation_Click(object sender, EventArgs e)
        {
            // Shown every time the location box is clicked, reusing the single ttLocationHint.
            string hint =
                "Find straw bundles by storage location.\r\n\r\n" +
                "Format:  {letters} {number} {letters}\r\n" +
                "Spaces and case are ignored.\r\n" +
                "Partial entries match from the start, and all of\r\n" +
                "Location 1, 2 and 3 are searched.\r\n\r\n" +
                "Examples:\r\n" +
                "   A 10 B    (same as A10B)\r\n" +
                "   AA 1 BB   (same as AA1BB)\r\n" +
                "   AA 10     (matches AA10B, AA10M, AA10M2...)\r\n" +
                "   AB        (matches AB12M, AB21B, AB30B...)\r\n" +
                "   FJ3 C6\r\n\r\n" +
                "Clear the box to return to the keyword search.";

            // The offset tbLocation.Height + 6 places the balloon just below the box; 9000 is the
            // display time in milliseconds.
            ttLocationHint.Show(hint, tbLocation, 0, tbLocation.Height + 6, 9000);
        }

        /// <summary>
        /// Prefix search over the three storage locations. It shares the client filter, TopRecords
        /// and SQLFilterOptions with Search, but not the keyword terms, the preset filter or the
        /// sort order.
        /// </summary>
        private async Task SearchByLocation(string location)
        {
            // Normalise the entered text: drop all whitespace, upper case.
            // This lets "A 10" find "A10B", "AA 1 BB" find "AA1BB", and is case blind.
            string normalised = System.Text.RegularExpressions.Regex.Replace(location ?? "", @"\s+", "").ToUpper();

            // Blank or whitespace-only input is empty by this point and goes back to the keyword
            // search.
            if (normalised.Length == 0)
            {
                // Back to the normal keyword search.
                await Search(tbSearch.Text.Trim());
                return;
            }

            // Build a prefix (trailing wildcard) match. Escape LIKE wildcards in the user
            // input first so a '%' or '_' typed by the user is matched literally.
            string escaped = normalised
                .Replace(@"\", @"\\")
                .Replace("%", @"\%")
                .Replace("_", @"\_")
                .Replace("[", @"\[");
            // The backslash is escaped first, so the backslashes added for %, _ and [ are not
            // doubled again; [ is escaped because SQL Server LIKE reads it as the start of a
            // character set. Example: 'a 1_' becomes 'A1_', then 'A1\_', and the pattern 'A1\_%'.
            string pattern = $"{escaped}%";

            try
            {
                lblHeading.Text = "Searching Locations...";

                // Search all three storage locations together. REPLACE strips spaces so
                // the column is compared without any whitespace.
                string connectionString = new DatabaseContext().Database.Connection.ConnectionString;
                using (SqlConnection con = Db.NewConnection(connectionString))
                {
                    // In the C# string, '\\' is one backslash, so SQL sees ESCAPE '\', which
                    // matches the escaping above. Each column is upper-cased and stripped of
                    // spaces on the SQL side, so a stored 'aa 1 bb' matches AA1BB%. REPLACE
                    // removes only spaces, while the input loses all whitespace.
                    string whereLocation = "AND (UPPER(REPLACE(StorageLocation1,' ','')) LIKE @loc ESCAPE '\\' " +
                                                "OR UPPER(REPLACE(StorageLocation2,' ','')) LIKE @loc ESCAPE '\\' " +
                                                "OR UPPER(REPLACE(StorageLocation3,' ','')) LIKE @loc ESCAPE '\\')";
                    string queryString;
                    // Same two query forms as Search, always ordered by StrawNumber.
                    if (!this.IsClientFilterEnabled)
                        queryString = $"SELECT TOP({TopRecords}) * FROM StrawGrid WHERE Company_CompanyID = @CompanyID AND IsDeleted = 0 {whereLocation} {SQLFilterOptions} ORDER BY StrawNumber ASC";
                    else
                        queryString = $"SELECT TOP({TopRecords}) * FROM StrawGrid WHERE ClientNumber = @ClientNumber AND Company_CompanyID = @CompanyID AND IsDeleted = 0 {whereLocation} {SQLFilterOptions} ORDER BY StrawNumber ASC";

                    SqlCommand cmd = new SqlCommand(queryString, con);
                    cmd.CommandType = CommandType.Text;
                    cmd.Parameters.AddWithValue("@loc", pattern);
                    cmd.Parameters.AddWithValue("@CompanyID", Session.Company.CompanyID);

                    if (this.IsClientFilterEnabled)
                        cmd.Parameters.AddWithValue("@ClientNumber", Session.Client.ClientNumber);

                    await con.OpenAsync();

                    SqlDataAdapter adapter = new SqlDataAdapter(cmd);
                    DataTable datatable = new DataTable();

                    lblLoading.Text = "Please wait...";
                    await Task.Run(() => adapter.Fill(datatable));

                    // The totals follow the location results, so the summary describes only the
                    // bundles found.
                    await CalculateTotals(datatable);
                    dgvStraws.DataSource = datatable;
                    dgvStraws.ClearSelection();

                    // The trailing '*' in the label tells the user this was a prefix match.
                    lblLoading.Text = $"Displaying {datatable.Rows.Count} bundle(s) in location '{normalised}*'";
                    lblHeading.Text = "Done.";
                }
            }
            catch (Exception ex)
            {
                lblLoading.Text = "Error. " + ex.Message;
            }
        }

        /// <summary>
        /// Sums units in storage and storage cost over the loaded rows, overall and per storage
        /// code, then writes them to the first eight summary rows. A null table changes nothing,
        /// and the loop runs on a pool thread.
        /// </summary>
        private async Task CalculateTotals(DataTable dt)
        {
            if (dt != null)
            {
                await Task.Run(() =>
                {
                    long totalStraws = 0;
                    long totalInStorage = 0;
                    decimal totalInStorageCost = 0;

                    long totalBillable = 0;
                    long totalTemporary = 0;
                    long totalDestroy = 0;
                    long totalSales = 0;
                    long totalPrivate = 0;
                    long totalClient = 0;

                    decimal totalBillableCost = 0;
                    decimal totalTemporaryCost = 0;
                    decimal totalDestroyCost = 0;
                    decimal totalSalesCost = 0;
                    decimal totalPrivateCost = 0;
                    decimal totalClientCost = 0;

                    // In each row, DBNull in InStorage, StorageCode or InStorageCost counts as 0
                    // or as an empty code.
                    for (int r = 0; r < dt.Rows.Count; r++)
                    {
                        int inStorage = 0;
                        string storageCode = "";

                        decimal inStorageCost = 0;

                        // The casts expect InStorage as int and InStorageCost as decimal in the
                        // filled DataTable.
                        if (dt.Rows[r]["InStorage"] != DBNull.Value)
                            inStorage = (int)dt.Rows[r]["InStorage"];

                        if (dt.Rows[r]["StorageCode"] != DBNull.Value)
                            storageCode = dt.Rows[r]["StorageCode"].ToString().ToUpper();

                        if (dt.Rows[r]["InStorageCost"] != DBNull.Value)
                            inStorageCost = (decimal)dt.Rows[r]["InStorageCost"];

                        totalInStorage += inStorage;

                        totalInStorageCost += inStorageCost;

                        // A bundle counts only when InStorage is not zero. Example: rows (B, 5,
                        // 10.00), (t, 2, 4.00) and (X, 0, 0.00) give 2 bundles and 7 in storage
                        // costing 14.00, with Billable at 5 and 10.00 and Temporary at 2 and 4.00;
                        // code X counts only in the overall totals.
                        if (inStorage != 0)
                            totalStraws += 1;

                        // The codes match the SetGUI presets: B Billable, T Temporary, V Destroy,
                        // S Sales, P Private and K Client. Each row adds to at most one of them.
                        if (storageCode == "B")
                        {
                            totalBillable += inStorage;
                            totalBillableCost += inStorageCost;
                        }

                        if (storageCode == "T")
                        {
                            totalTemporary += inStorage;
                            totalTemporaryCost += inStorageCost;
                        }

                        if (storageCode == "V")
                        {
                            totalDestroy += inStorage;
                            totalDestroyCost += inStorageCost;
                        }

                        if (storageCode == "S")
                        {
                            totalSales += inStorage;
                            totalSalesCost += inStorageCost;
                        }

                        if (storageCode == "P")
                        {
                            totalPrivate += inStorage;
                            totalPrivateCost += inStorageCost;
                        }

                        if (storageCode == "K")
                        {
                            totalClient += inStorage;
                            totalClientCost += inStorageCost;
                        }
                    }

                    // The grid is written on the thread that owns it, once it has a window.
                    MethodInvoker fill = () =>
                    {
                    // Cost cells use '#0.00', so 0 shows as 0.00 and 1234.5 as 1234.50; the bundle
                    // row's cost cell is blanked.
                    dgvSummary[0, 0].Value = "Total Straw Bundles";
                    dgvSummary[1, 0].Value = totalStraws.ToString();
                    dgvSummary[2, 0].Value = "";

                    dgvSummary[0, 1].Value = "Total In Storage";
                    dgvSummary[1, 1].Value = totalInStorage.ToString();
                    dgvSummary[2, 1].Value = totalInStorageCost.ToString("#0.00");

                    dgvSummary[0, 2].Value = "Total Billable";
                    dgvSummary[1, 2].Value = totalBillable.ToString();
                    dgvSummary[2, 2].Value = totalBillableCost.ToString("#0.00");

                    dgvSummary[0, 3].Value = "Total Temporary";
                    dgvSummary[1, 3].Value = totalTemporary.ToString();
                    dgvSummary[2, 3].Value = totalTemporaryCost.ToString("#0.00");

                    dgvSummary[0, 4].Value = "Total Destroy";
                    dgvSummary[1, 4].Value = totalDestroy.ToString();
                    dgvSummary[2, 4].Value = totalDestroyCost.ToString("#0.00");

                    dgvSummary[0, 5].Value = "Total Sales";
                    dgvSummary[1, 5].Value = totalSales.ToString();
                    dgvSummary[2, 5].Value = totalSalesCost.ToString("#0.00");

                    dgvSummary[0, 6].Value = "Total Private";
                    dgvSummary[1, 6].Value = totalPrivate.ToString();
                    dgvSummary[2, 6].Value = totalPrivateCost.ToString("#0.00");

                    dgvSummary[0, 7].Value = "Total Client";
                    dgvSummary[1, 7].Value = totalClient.ToString();
                    dgvSummary[2, 7].Value = totalClientCost.ToString("#0.00");
                    };
                    // Invoke runs fill on the UI thread and waits for it, so the calling search
                    // binds its grid only after the summary is written.
                    if (InvokeRequired) Invoke(fill); else fill();
                });
            }
        }
    }
}
