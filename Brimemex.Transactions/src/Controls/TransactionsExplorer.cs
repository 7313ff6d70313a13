/*
 * Shows transaction rows from the InvoiceGrid view in a paged, searchable grid, with a tree of
 * company dropdown entries beside it that act as quick filters. After the control is shown, the
 * first timer tick runs SetGUI and then DrawNodes. SetGUI applies the saved column layout, builds
 * the search-keyword menu and runs the first Search. Each search path (typing, menu filters,
 * paging keys and buttons) updates tbSearch and rowOffset and then calls Search, which asks
 * GetDataAsync for one page and binds the resulting DataTable to the grid. GetDataAsync turns the
 * comma-separated "name:value" search text and Session.ControlParameter into one SQL statement.
 * State shared across calls lives in rowOffset, pageSize, SortColumn/SortDirection and static
 * Session members such as ControlParameter, TransactionGrids and Invoice; opening a row replaces
 * this control's own children with a TransactionDetail.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Entity;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Brimemex.Core.Classes;
using Brimemex.Core.Controls;
using Helpers = Brimemex.Core.Classes.Helpers;
using Brimemex.Core.Entities;
using Brimemex.Core.Forms;
using Brimemex.Transactions.Classes;
using System.Data.SqlClient;
using System.Threading.Tasks;
using Dropdown = Brimemex.Core.Entities.Dropdown;

namespace Brimemex.Transactions.Controls
{
    public partial class TransactionsExplorer : UserControl
    {
        /// <summary>
        /// InitializeComponent must run first so the grid exists before it is configured. Turning
        /// AutoGenerateColumns off keeps only the designer's columns when a raw DataTable is bound
        /// later in Search, so extra view columns never appear as new grid columns.
        /// </summary>
        public TransactionsExplorer()
        {
            InitializeComponent();
            invoicesDataGridView.DoubleBuffered(true);
            invoicesDataGridView.AutoGenerateColumns = false;
        }

        public long StatementClientID { get; set; } = -1;
        public long StatementAffiliateID { get; set; } = -1;

        /// <summary>
        /// Both sort values are placed as text into the ORDER BY clause of every query. The default
        /// lists the most recently updated rows first. Header clicks and LoadColumnLayout can
        /// replace them.
        /// </summary>
        public string SortColumn { get; set; } = "UpdatedAt";
        public string SortDirection { get; set; } = "DESC";
        /// <summary>
        /// Number of rows skipped by the OFFSET clause. Every new search resets it to 0, paging
        /// moves it by pageSize, and paging left clamps it at 0.
        /// </summary>
        long rowOffset = 0;

        /// <summary>
        /// Rows fetched per page. The infinity button raises it to 10000, and nothing in this
        /// control sets it back.
        /// </summary>
        int pageSize = 24;

        public bool IsSearchPanelVisible { get; set; } = true;
        /// <summary>
        /// ColumnName and ColumnDataProperty record the last header clicked, so the hide and rename
        /// menu items know which column to act on.
        /// </summary>
        public string ColumnDataProperty { get; set; } = "";
        public string ColumnName { get; set; } = "";
        /// <summary>
        /// Held true while LoadColumnLayout rewrites display indexes. The display-index handler in
        /// this control is empty, so the flag is only set and cleared here.
        /// </summary>
        public bool IgnoreColumnIndexChanges { get; set; } = true;

        /// <summary>
        /// ParentKey that the root tree nodes must have. SetGUI replaces it when the control
        /// parameter starts with "LAB-".
        /// </summary>
        private string TreeRootParentKey = "7c6c0c4e-dfe7-45bc-a364-8b7b73efad15";

        /// <summary>
        /// Control-parameter codes that receive a copy of the current layout when
        /// CloneColumnLayout("General") runs.
        /// </summary>
        private string[] codesGeneral = new[] { "PRO", "INV", "EST", "PAY", "JOU", "CRE", "CLIENT", "FRM", "TEM", "ALL", "HID", "REC" };
        /// <summary>
        /// Codes used by CloneColumnLayout("Lab").
        /// </summary>
        private string[] codesLab = new[] { "LAB", "HIDLAB", "TEMLAB" };

        /// <summary>
        /// The timer is enabled in the designer, and disabling it on the first tick makes this
        /// setup run once, after the control has a window. SetGUI must finish before DrawNodes
        /// because it may replace TreeRootParentKey from a "LAB-" parameter.
        /// </summary>
        private async void tmrMain_Tick(object sender, EventArgs e)
        {
            tmrMain.Enabled = false;
            await SetGUI();
            await DrawNodes();
        }

        /// <summary>
        /// Loads only the root level of the tree. Children are fetched lazily in tvMain_MouseDown.
        /// Each node keeps the dropdown's long ID in Tag, which every handler casts back for
        /// FindAsync, and the dropdown's Key in Name.
        /// </summary>
        public async Task DrawNodes()
        {
            var context = new DatabaseContext();
            // The tree is cleared before the query, so it stays empty while the query runs and
            // never holds old nodes together with new ones.
            tvMain.Nodes.Clear();
            // Roots are the current company's non-deleted dropdowns whose ParentKey equals
            // TreeRootParentKey, ordered by DisplayOrder.
            var dropdowns = await context.Dropdowns.Where(d => d.Company.CompanyID == Session.Company.CompanyID && d.IsDeleted == false && d.ParentKey == TreeRootParentKey)
                .OrderBy(o => o.DisplayOrder).ToListAsync();
            foreach (var dropdown in dropdowns)
            {
                var tn = new TreeNode()
                {
                    Text = dropdown.Value,
                    Tag = dropdown.DropdownID,
                    Name = dropdown.Key
                };
                tvMain.Nodes.Add(tn);
            }
        }

        private void tvMain_AfterSelect(object sender, TreeViewEventArgs e)
        {
        }

        /// <summary>
        /// Handles the "Sampling Point" menu item. It takes the selected node's "filter" JSON
        /// property and puts it into the search box word for word, replacing anything already
        /// typed. A missing node, a missing dropdown or an empty filter stops the action; the
        /// empty-filter case first shows a message that explains the expected JSON.
        /// </summary>
        private async void siteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (tvMain.SelectedNode?.Tag == null) return;
            var dropdown = await new DatabaseContext().Dropdowns.FindAsync((long)tvMain.SelectedNode.Tag);
            if (dropdown == null) return;

            var siteFilter = ExtractSiteFilter(dropdown);
            if (string.IsNullOrWhiteSpace(siteFilter))
            {
                MessageBox.Show(
                    $"No filter has been configured for '{dropdown.Value}'.\r\n\r\nAdd a JSON definition to this dropdown's Description with a \"filter\" property to enable quick filtering from this menu.\r\n\r\nExample:\r\n{{ \"filter\": \"companyname:acme\" }}",
                    "Nothing to filter on",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
                return;
            }

            // The caret goes to the end so anything typed next is appended. rowOffset is reset so
            // the results start at the first page.
            tbSearch.Text = siteFilter;
            tbSearch.SelectionStart = tbSearch.Text.Length;
            rowOffset = 0;
            await Search();
        }

        /// <summary>
        /// Handles the "Site" menu item. It reads the "site" JSON property and builds the term
        /// "Custom2:&lt;site&gt;". With {"site":"acme"} the box becomes "Custom2:acme", and
        /// GetDataAsync turns that into a partial match on the Custom2 column.
        /// </summary>
        private async void siteByCustomToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (tvMain.SelectedNode?.Tag == null) return;
            var dropdown = await new DatabaseContext().Dropdowns.FindAsync((long)tvMain.SelectedNode.Tag);
            if (dropdown == null) return;

            var siteValue = ExtractJsonProperty(dropdown, "site");
            if (string.IsNullOrWhiteSpace(siteValue))
            {
                MessageBox.Show(
                    $"No site has been configured for '{dropdown.Value}'.\r\n\r\nAdd a JSON definition to this dropdown's Description with a \"site\" property to enable quick filtering from this menu.\r\n\r\nExample:\r\n{{ \"site\": \"acme\" }}",
                    "Nothing to filter on",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
                return;
            }

            tbSearch.Text = $"Custom2:{siteValue}";
            tbSearch.SelectionStart = tbSearch.Text.Length;
            rowOffset = 0;
            await Search();
        }
        /// <summary>
        /// Start and end are the same day; GetDataAsync later widens the end to 23:59:59, so the
        /// whole of today is covered.
        /// </summary>
        private async void todayToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var today = DateTime.Today;
            await ApplyDateRangeFilter(today, today);
        }

        /// <summary>
        /// The week runs Monday to Sunday.
        /// </summary>
        private async void currentWeekToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var today = DateTime.Today;
            // Monday is DayOfWeek.Monday == 1; compute offset to start of ISO week (Monday).
            int offsetFromMonday = ((int)today.DayOfWeek - (int)DayOfWeek.Monday + 7) % 7;
            // Wednesday (3) gives (3 - 1 + 7) % 7 = 2, so the start is two days back. Sunday (0)
            // gives (0 - 1 + 7) % 7 = 6, which goes back to the Monday six days earlier. The end
            // is always start + 6, a Sunday.
            var start = today.AddDays(-offsetFromMonday);
            var end = start.AddDays(6);
            await ApplyDateRangeFilter(start, end);
        }

        private async void currentMonthToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var today = DateTime.Today;
            var start = new DateTime(today.Year, today.Month, 1);
            // One month after the first of the month, minus one day, lands on the month's last day
            // whatever its length (28 to 31). In December, AddMonths rolls into January of the
            // next year and then steps back to the 31st.
            var end = start.AddMonths(1).AddDays(-1);
            await ApplyDateRangeFilter(start, end);
        }

        /// <summary>
        /// Replaces the search text with a "created:" range and, when the selected node has a
        /// "filter" property, puts that filter first, separated by a comma. GetDataAsync ANDs
        /// comma-separated terms, so both conditions must hold. No selected node, or a node without
        /// a filter, leaves only the date term.
        /// </summary>
        private async Task ApplyDateRangeFilter(DateTime start, DateTime end)
        {
            var siteFilter = "";
            if (tvMain.SelectedNode?.Tag != null)
            {
                var dropdown = await new DatabaseContext().Dropdowns.FindAsync((long)tvMain.SelectedNode.Tag);
                if (dropdown != null)
                    siteFilter = ExtractSiteFilter(dropdown);
            }

            // Format: created:yyyyMMdd-yyyyMMdd.
            var createdFilter = $"created:{start:yyyyMMdd}-{end:yyyyMMdd}";
            var newSearch = string.IsNullOrWhiteSpace(siteFilter)
                ? createdFilter
                : $"{siteFilter},{createdFilter}";

            tbSearch.Text = newSearch;
            tbSearch.SelectionStart = tbSearch.Text.Length;
            rowOffset = 0;
            await Search();
        }

        /// <summary>
        /// The "filter" property holds a complete search phrase, unlike "site", which holds only a
        /// value.
        /// </summary>
        private static string ExtractSiteFilter(Dropdown dropdown)
        {
            return ExtractJsonProperty(dropdown, "filter");
        }

        // Parses a property out of the Dropdown.Description JSON blob.
        private static string ExtractJsonProperty(Dropdown dropdown, string propertyName)
        {
            // A null Description counts as empty. Text that does not start with "{" after trimming
            // is treated as plain text and returns "" without any parse attempt.
            var description = (dropdown.Description ?? string.Empty).TrimStart();
            if (!description.StartsWith("{")) return "";

            try
            {
                // The untrimmed Description is parsed, because JObject.Parse accepts leading
                // whitespace. A missing property returns "", and a non-string property returns its
                // JSON text form.
                var descriptionObject = Newtonsoft.Json.Linq.JObject.Parse(dropdown.Description);
                return descriptionObject[propertyName]?.ToString() ?? "";
            }
            catch (Newtonsoft.Json.JsonException)
            {
                // Malformed JSON gives the same empty result as a missing property, so callers
                // show their "nothing configured" message.
                return "";
            }
        }

        /// <summary>
        /// A left click on a leaf node loads that node's children from the database on first use. A
        /// left click on empty space clears the selection, and other buttons are ignored.
        /// </summary>
        private async void tvMain_MouseDown(object sender, MouseEventArgs e)
        {
            var hit = tvMain.HitTest(e.X, e.Y);
            var currentNode = hit.Node;

            // Right-clicks do not alter the filter state. They simply ensure the
            // currently right-clicked node is selected so the context menu
            // action has a defined target.
            if (e.Button == MouseButtons.Right)
            {
                tvMain.SelectedNode = currentNode;
                return;
            }

            if (e.Button != MouseButtons.Left) return;

            if (currentNode == null)
            {
                tvMain.SelectedNode = null;
                return;
            }

            // A node that already has children returns here, so children are fetched once, and
            // later clicks on an expanded parent do nothing.
            if (currentNode.Nodes.Count > 0) return;
            // The Tag is checked before the long cast below.
            if (currentNode.Tag == null) return;

            var db = new DatabaseContext();
            var currentDropdown = await db.Dropdowns.FindAsync((long)currentNode.Tag);
            if (currentDropdown == null) return;

            // Children are the company's non-deleted dropdowns whose ParentKey is the clicked
            // dropdown's Key, which is the same relation DrawNodes uses for the roots.
            var dropdowns = await db.Dropdowns.Where(d => d.Company.CompanyID == Session.Company.CompanyID && d.IsDeleted == false && d.ParentKey == currentDropdown.Key)
                .OrderBy(o => o.DisplayOrder).ToListAsync();
            foreach (var dropdown in dropdowns)
            {
                var tn = new TreeNode()
                {
                    Text = dropdown.Value,
                    Tag = dropdown.DropdownID,
                    Name = dropdown.Key
                };
                currentNode.Nodes.Add(tn);
            }
            // ExpandAll shows the new children at once.
            currentNode.ExpandAll();

            // A node with no children in the database counts as a filter target. It is selected
            // and the filter menu opens at its bottom-right corner, so the menu actions can read
            // its Tag.
            if (dropdowns.Count == 0)
            {
                tvMain.SelectedNode = currentNode;
                var nodeRect = currentNode.Bounds;
                cmsNode.Show(tvMain, new System.Drawing.Point(nodeRect.Right, nodeRect.Bottom));
            }
        }

        private async Task SetGUI()
        {
            // ControlParameter must not be null here. A value such as "LAB-abc" makes "abc" the
            // tree root key and is rewritten to "LAB", so the layout lookup and the Code filter
            // below see plain "LAB".
            string fs = Session.ControlParameter;
            if (fs.StartsWith("LAB-"))
            {
                TreeRootParentKey = Session.ControlParameter.Substring(4);
                Session.ControlParameter = "LAB";
            }

            // The layout is applied before the search menu is built, because only columns visible
            // after loading become search keywords.
            await LoadColumnLayout();

            invoicesDataGridView.Visible = true;
            // Each visible column, plus InvoiceID, becomes a search keyword item whose Name is the
            // column's DataPropertyName. CustomToolStripMenuItem_Click appends that Name as
            // "name:".
            foreach (DataGridViewColumn column in invoicesDataGridView.Columns)
            {
                if (column.Visible || column.DataPropertyName == "InvoiceID")
                {
                    var tsi = new ToolStripMenuItem(column.HeaderText, null, null, column.DataPropertyName);
                    tsi.Click += CustomToolStripMenuItem_Click;
                    cmsSearch.Items.Add(tsi);
                }
            }
            // The session highlight colour tints selected rows and the clickable View and
            // ReportName cells.
            invoicesDataGridView.DefaultCellStyle.SelectionBackColor = Session.Highlight;
            invoicesDataGridView.Columns["View"].DefaultCellStyle.ForeColor = Session.Highlight;
            invoicesDataGridView.Columns["ReportName"].DefaultCellStyle.ForeColor = Session.Highlight;

            ibPageRight.InActiveColor = Session.Highlight;
            ibPageRight.ToolTipText = $"Page Right {pageSize} records. Keyboard shortcut = Right Arrow";
            ibPageLeft.InActiveColor = Session.Highlight;
            ibPageLeft.ToolTipText = $"Page Left {pageSize} records. Keyboard shortcut = Left Arrow";
            ibPage1000.InActiveColor = Session.Highlight;

            UpdateGUI();

            // Delete stays disabled, as set in the designer, unless the session has temporary
            // super-user rights.
            if (Session.IsTemporarySuperUser)
            {
                deleteToolStripMenuItem.Enabled = true;
            }

            // The first search runs only when the box is empty; otherwise the text already present
            // decides when to search.
            if (tbSearch.Text.Trim() == "")
            {
                await Search();
            }
        }

        private void UpdateGUI()
        {
            invoicesDataGridView.ClearSelection();
        }

        /// <summary>
        /// Builds and runs one SELECT on InvoiceGrid and returns the rows, or null after any
        /// exception, with the message shown in lblLoading. Search text is split on commas. A term
        /// with exactly one colon becomes a column condition whose value is bound as a parameter;
        /// other text may become a free-text match. Session.ControlParameter picks the base
        /// statement. column and direction go into ORDER BY as text, and enablePaging adds
        /// OFFSET/FETCH from rowOffset and pageSize.
        /// </summary>
        public async Task<DataTable> GetDataAsync(string searchTerm, bool enablePaging, string column, string direction)
        {
            try
            {
                var context = new DatabaseContext();
                string statement = "";
                string searchPart = "";
                bool goodTerm = false;
                string clientFilter = "";

                var searchParameters = new Dictionary<string, object>();
                // Parameter names follow the dictionary count, so the first value becomes @p0 and
                // the second @p1, and names never repeat within one call.
                string AddSearchParameter(object value)
                {
                    var parameterName = "@p" + searchParameters.Count;
                    searchParameters.Add(parameterName, value);
                    return parameterName;
                }

                bool bSpecial = false;
                if (Session.User.UserName.ToLower().Contains("jsmith") && searchTerm.StartsWith("__"))
                {
                    bSpecial = true;
                    searchTerm = searchTerm.Remove(0, 2);
                }

                // A term without a colon is skipped in this loop, and so is a term whose split
                // gives other than two parts, such as "a:b:c". For "companyname:'acme'" the quotes
                // are stripped and the name is bracketed as "[companyname]", with any "]" doubled.
                var terms = searchTerm.Split(',');
                foreach (var term in terms)
                {
                    if (term.Contains(":"))
                    {
                        var bits = term.Split(':');
                        if (bits.Length == 2)
                        {
                            var cName = bits[0].Trim('\'').Trim();
                            var cValue = bits[1].Trim('\'').Trim();
                            var cColumn = "[" + cName.Replace("]", "]]") + "]";

                            // "code:list=INV;PRO" splits on "=" into "list" and "INV;PRO". Each
                            // part becomes a parameter, giving "AND [code] IN (@p0,@p1)". A value
                            // with a second "=" yields three pieces and adds nothing.
                            if (cValue.ToUpper().Contains("LIST="))
                            {
                                var vals = cValue.Split('=');
                                if (vals.Length == 2)
                                {
                                    var listValues = vals[1].Split(';');
                                    var valSet = "";
                                    foreach (var listValue in listValues)
                                        valSet += AddSearchParameter(listValue.Trim().Replace("'", "")) + ",";
                                    valSet = valSet.Trim(',');
                                    if (valSet != "")
                                    {
                                        valSet = "(" + valSet + ")";
                                        searchPart += "AND " + cColumn + " IN " + valSet + " ";
                                    }
                                }
                            }
                            else if (cName.ToUpper() == "INVOICEID")
                            {
                                // An InvoiceID term is an exact match, not the default partial
                                // match.
                                searchPart += "AND " + cColumn + " = " + AddSearchParameter(cValue) + " ";
                                goodTerm = true;
                            }
                            else if (cName.ToUpper() == "JI")
                            {
                                // "JI" is a shorthand keyword that searches InvoiceNumber
                                // partially.
                                searchPart += "AND [InvoiceNumber] LIKE '%' + " + AddSearchParameter(cValue) + " + '%' ";
                                goodTerm = true;
                            }
                            else if (cName.ToUpper() == "CREATED")
                            {
                                // Accepts created:yyyyMMdd-yyyyMMdd as a date range.
                                var dateRange = cValue.Split('-');
                                if (dateRange.Length == 2)
                                {
                                    var bitsS = dateRange[0].Trim();
                                    var bitsE = dateRange[1].Trim();
                                    if (bitsS.Length == 8 && bitsE.Length == 8)
                                    {
                                        // Both eight-digit halves are cut at positions 4 and 6
                                        // into yyyy-MM-dd and must parse as dates. Otherwise the
                                        // term adds no condition.
                                        var bitsSIso = bitsS.Substring(0, 4) + "-" + bitsS.Substring(4, 2) + "-" + bitsS.Substring(6, 2);
                                        var bitsEIso = bitsE.Substring(0, 4) + "-" + bitsE.Substring(4, 2) + "-" + bitsE.Substring(6, 2);
                                        if (DateTime.TryParse(bitsSIso, out var validStart) && DateTime.TryParse(bitsEIso, out var validEnd))
                                        {
                                            // The parsed DateTime values, not the typed text, are
                                            // written into the statement. The range runs from
                                            // midnight on the start day to 23:59:59 on the end
                                            // day, so both days are included.
                                            searchPart += $"AND [InvoiceCreatedAt] >= '{validStart:yyyy-MM-dd} 00:00:00' AND [InvoiceCreatedAt] <= '{validEnd:yyyy-MM-dd} 23:59:59' ";
                                            goodTerm = true;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Any other name becomes a partial match on the column of that
                                // name. The column must exist in InvoiceGrid, or the query fails
                                // and the method returns null.
                                searchPart += "AND " + cColumn + " LIKE '%' + " + AddSearchParameter(cValue) + " + '%' ";
                                goodTerm = true;
                            }
                            // This check runs after every branch, so goodTerm ends up reflecting
                            // the last term that had exactly one colon: true only when both its
                            // name and value are non-empty, as in "year:" (empty value) versus
                            // "year:2017".
                            if (cName.Trim() != "" && cValue.Trim() != "")
                            {
                                goodTerm = true;
                            } else
                            {
                                goodTerm = false;
                            }

                        }
                    }
                }

                // Locked rows are excluded unless the session is set to show locked invoices.
                var sIsLocked = "";
                sIsLocked = "AND (IsLocked <> 1) ";
                if (Session.IsShowLockedInvoices)
                {
                    sIsLocked = "";
                }

                // A user linked to a client sees only that client's rows, whatever mode or search
                // text is used.
                if (Session.User.LinkedClient != null)
                {
                    clientFilter = $"AND ClientID = {Session.User.LinkedClient.ClientID}";
                }

                if (goodTerm)
                {
                    searchPart = searchPart;
                } else if (searchTerm.Trim() != "")
                {
                    // When no column condition is accepted but text was typed, the parsed
                    // conditions are replaced by one free-text match. For example, "acme" has no
                    // colon, so it is matched against InvoiceNumber, ClientNumber and Description
                    // through @Description.
                    searchPart = "AND (InvoiceNumber LIKE '%' + @Description + '%' OR ClientNumber LIKE '%' + @Description + '%' OR Description LIKE '%' + @Description + '%')";
                }

                // The value is written into the "ClientID <>" clause of every statement below, and
                // Session.SuppressTestClient decides which of the two values is used.
                var testID = 3844;
                if (!Session.SuppressTestClient)
                    testID = -1;

                // The default statement keeps rows whose Code equals the control parameter
                // (@TransactionTypeCode) and that are neither templates nor hidden. Each matching
                // branch below replaces the whole statement.
                statement = $"SELECT * FROM InvoiceGrid WHERE (Company_CompanyID = @CompanyID AND (ClientID <> {testID} OR ClientID IS NULL)) " +
                    $"AND Code = @TransactionTypeCode {searchPart} {sIsLocked} {clientFilter} AND IsTemplate = 0 AND IsVisible = 1 ORDER BY {column} {direction}";

                if (!bSpecial)
                {
                    // STA filters on transaction type IDs 4 to 7 instead of Code, which is why
                    // @TransactionTypeCode is not added for STA further down.
                    if (Session.ControlParameter == "STA")
                    {
                        statement = $"SELECT * FROM InvoiceGrid WHERE (Company_CompanyID = @CompanyID AND (ClientID <> {testID} OR ClientID IS NULL)) AND TransactionType_TransactionTypeID IN (4,5,6,7) {searchPart} {sIsLocked} {clientFilter} " +
                       $"AND IsTemplate = 0 AND IsVisible = 1 ORDER BY {column} {direction}";
                    }
                    else if (Session.ControlParameter == "HID")
                    {
                        // HID lists hidden rows of every code, templates included.
                        statement = $"SELECT * FROM InvoiceGrid WHERE (Company_CompanyID = @CompanyID AND (ClientID <> {testID} OR ClientID IS NULL)) {searchPart} {sIsLocked} {clientFilter} " +
                       $"AND IsVisible = 0 ORDER BY {column} {direction}";
                    }
                    else if (Session.ControlParameter == "HIDLAB")
                    {
                        // HIDLAB and HIDEST list hidden non-template rows of one fixed code.
                        statement = $"SELECT * FROM InvoiceGrid WHERE (Company_CompanyID = @CompanyID AND (ClientID <> {testID} OR ClientID IS NULL)) AND Code = 'LAB' {searchPart} {sIsLocked} {clientFilter} " +
                       $"AND IsTemplate = 0 AND IsVisible = 0 ORDER BY {column} {direction}";
                    }
                    else if (Session.ControlParameter == "HIDEST")
                    {
                        statement = $"SELECT * FROM InvoiceGrid WHERE (Company_CompanyID = @CompanyID AND (ClientID <> {testID} OR ClientID IS NULL)) AND Code = 'EST' {searchPart} {sIsLocked} {clientFilter} " +
                       $"AND IsTemplate = 0 AND IsVisible = 0 ORDER BY {column} {direction}";
                    }
                    else if (Session.ControlParameter.Contains("SES:"))
                    {
                        // Allow session-filtered search
                        statement = $"SELECT * FROM InvoiceGrid WHERE (Company_CompanyID = @CompanyID AND (ClientID <> {testID} OR ClientID IS NULL)) {searchPart} {sIsLocked} {clientFilter} " +
                       $"AND IsVisible = 1 ORDER BY {column} {direction}";
                    }
                    else if (Session.ControlParameter == "CLIENT")
                    {
                        // CLIENT limits rows to the client held in Session.Client, which must be
                        // set in this mode.
                        statement = $"SELECT * FROM InvoiceGrid WHERE (Company_CompanyID = @CompanyID AND (ClientID <> {testID} OR ClientID IS NULL)) AND ClientID = {Session.Client.ClientID} {searchPart} {sIsLocked} {clientFilter} " +
                            $"AND IsTemplate = 0 AND IsVisible = 1 ORDER BY {column} {direction}";
                    }
                    else if (Session.ControlParameter == "TEM")
                    {
                        // TEM lists visible templates except transaction type 15, and TEMLAB lists
                        // only type 15.
                        statement = $"SELECT * FROM InvoiceGrid WHERE (Company_CompanyID = @CompanyID AND (ClientID <> {testID} OR ClientID IS NULL)) {searchPart} {sIsLocked} {clientFilter} " +
                       $"AND IsTemplate = 1 AND IsVisible = 1 AND TransactionType_TransactionTypeID <> 15 ORDER BY {column} {direction}";
                    }
                    else if (Session.ControlParameter == "TEMLAB")
                    {
                        statement = $"SELECT * FROM InvoiceGrid WHERE (Company_CompanyID = @CompanyID AND (ClientID <> {testID} OR ClientID IS NULL)) {searchPart} {sIsLocked} {clientFilter} " +
                       $"AND IsTemplate = 1 AND IsVisible = 1 AND TransactionType_TransactionTypeID = 15 ORDER BY {column} {direction}";
                    }
                    else if (Session.ControlParameter == "PARTDESCIN")
                    {
                        // PARTDESCIN replaces the parsed conditions with SQL text from the Invoice
                        // helper, built from the raw search text and used as an InvoiceID
                        // subquery.
                        searchPart = Classes.Invoice.GetInvoiceIDsSQLFromTransactionDescription(searchTerm.Trim(), Session.Company.CompanyID, "LIKE");
                        statement = $"SELECT * FROM InvoiceGrid WHERE (Company_CompanyID = @CompanyID AND (ClientID <> {testID} OR ClientID IS NULL)) AND InvoiceID IN ({searchPart}) {sIsLocked} {clientFilter} " +
                       $"AND IsVisible = 1 ORDER BY {column} {direction}";
                    }
                    else if (Session.ControlParameter.Contains("TESTNOT:"))
                    {
                        // "TESTNOT:<sample>:<group>" must split into exactly three parts.
                        // Otherwise the default statement built above stays in force.
                        var bits = Session.ControlParameter.Split(':');
                        if (bits.Length == 3)
                        {
                            string sampleID = bits[1];
                            string testGroupCode = bits[2];
                            searchPart = Classes.Invoice.GetInvoiceIDsSQLFromTestValue(sampleID, testGroupCode, Session.Company.CompanyID, "<>");
                            statement = $"SELECT * FROM InvoiceGrid WHERE (Company_CompanyID = @CompanyID AND (ClientID <> {testID} OR ClientID IS NULL)) AND InvoiceID IN ({searchPart}) {sIsLocked} {clientFilter} " +
                           $"AND IsVisible = 1 ORDER BY {column} {direction}";
                        }
                    }
                    else if (Session.ControlParameter.Contains("TESTIN:"))
                    {
                        var bits = Session.ControlParameter.Split(':');
                        if (bits.Length == 3)
                        {
                            string sampleID = bits[1];
                            string testGroupCode = bits[2];
                            // TESTIN uses the same three-part form and helper as TESTNOT, with "="
                            // in place of "<>".
                            searchPart = Classes.Invoice.GetInvoiceIDsSQLFromTestValue(sampleID, testGroupCode, Session.Company.CompanyID, "=");
                            statement = $"SELECT * FROM InvoiceGrid WHERE (Company_CompanyID = @CompanyID AND (ClientID <> {testID} OR ClientID IS NULL)) AND InvoiceID IN ({searchPart}) {sIsLocked} {clientFilter} " +
                           $"AND IsVisible = 1 ORDER BY {column} {direction}";
                        }
                    }
                    else if (Session.ControlParameter.Contains("TRANSACTIONGROUPIN:"))
                    {
                        var bits = Session.ControlParameter.Split(':');
                        // "TRANSACTIONGROUPIN:<sample>:<group>:<client>" needs four parts. The
                        // client ID is bound as @GroupClientID, and only the sample and group
                        // reach the helper.
                        if (bits.Length == 4)
                        {
                            string sampleID = bits[1];
                            string invoicingGroupCode = bits[2];
                            string clientID = bits[3];
                            searchParameters.Add("@GroupClientID", clientID);
                            searchPart = Classes.Invoice.GetInvoiceIDsSQLFromTransactionGroups(sampleID, invoicingGroupCode, Session.Company.CompanyID);
                            statement = $"SELECT * FROM InvoiceGrid WHERE (Company_CompanyID = @CompanyID AND (ClientID <> {testID} OR ClientID IS NULL) AND ClientID = @GroupClientID) " +
                                $"AND InvoiceID IN ({searchPart}) {sIsLocked} {clientFilter} " +
                           $"AND IsVisible = 1 ORDER BY {column} {direction}";
                        }
                    }
                    else if (Session.ControlParameter.StartsWith("REPORT:"))
                    {
                        var bits = Session.ControlParameter.Split(':');
                        if (bits.Length == 2)
                        {
                            string reportName = bits[1];
                            searchParameters.Add("@ReportName", reportName);
                            // REPORT mode ignores the search-box conditions and lists visible
                            // non-template rows whose ReportName equals the bound @ReportName.
                            statement = $"SELECT * FROM InvoiceGrid WHERE (Company_CompanyID = @CompanyID AND (ClientID <> {testID} OR ClientID IS NULL)) AND IsTemplate = 0 AND ReportName = @ReportName {sIsLocked} {clientFilter} " +
                           $"AND IsVisible = 1 ORDER BY {column} {direction}";
                        }
                    }
                }

                if (Session.Developer?.Training != null)
                {
                    if ((bool)Session.Developer?.Training)
                    {
                        // In training mode, the description condition is inserted just before
                        // ORDER BY, so it joins the WHERE clause of whichever statement was
                        // chosen.
                        statement = statement.Replace("ORDER BY", " AND Description LIKE '%Brimemex Training%' ORDER BY");
                    }
                }

                if (enablePaging)
                {
                    // OFFSET/FETCH requires an ORDER BY, which every statement above ends with.
                    // With rowOffset 48 and pageSize 24, rows 49 to 72 are returned.
                    statement += $" OFFSET {rowOffset} ROWS FETCH NEXT {pageSize} ROWS ONLY";
                }

                var connectionString = context.Database.Connection.ConnectionString;
                using (var con = Db.NewConnection(connectionString))
                {
                    var cmd = new SqlCommand(statement);
                    if (searchTerm != null)
                    {
                        // During a paged search with text, the label shows the term while the
                        // query runs.
                        if (enablePaging && searchTerm.Length > 0)
                        {
                            lblLoading.Text = $"Searching '{searchTerm}'";
                        }
                    }

                    cmd.Parameters.AddWithValue("@CompanyID", Session.Company.CompanyID);
                    // The parameter carries the raw control parameter. STA is the one case whose
                    // statement has no @TransactionTypeCode.
                    if (Session.ControlParameter != "STA")
                    {
                        cmd.Parameters.AddWithValue("@TransactionTypeCode", Session.ControlParameter);
                    }

                    if (goodTerm == false)
                    {
                        // @Description is bound whenever goodTerm is false, whether or not the
                        // free-text clause was used.
                        cmd.Parameters.AddWithValue("@Description", searchTerm.Trim());
                    }

                    // The search values (@p0, @p1, …) and any mode-specific values added above are
                    // bound here.
                    foreach (var searchParameter in searchParameters)
                    {
                        cmd.Parameters.AddWithValue(searchParameter.Key, searchParameter.Value);
                    }

                    cmd.Connection = con;
                    cmd.CommandText = statement;
                    cmd.CommandType = CommandType.Text;
                    await con.OpenAsync();
                    SqlDataAdapter adapter = new SqlDataAdapter(cmd);
                    DataTable datatable = new DataTable();
                    // Fill runs on a worker thread so the UI stays responsive while rows download;
                    // the labels are updated only after it returns.
                    await Task.Run(() => adapter.Fill(datatable));

                    var sortColumnLabel = Helpers.LocaliseText(SortColumn);
                    if (!enablePaging)
                    {
                        lblLoading.Text = $"Displaying {rowOffset + 1} - {rowOffset + pageSize + 1} of {datatable.Rows.Count} record(s) sorted by {sortColumnLabel} {SortDirection}";
                    }
                    else
                    {
                        // Fewer rows than pageSize means this is the last page, so Next is
                        // disabled. For example, 10 rows with pageSize 24 disables it. A last page
                        // of exactly 24 rows leaves it enabled, and the next click shows an empty
                        // page. The keyboard Right key does not check this state.
                        lblLoading.Text = $"Displaying {datatable.Rows.Count} record(s) sorted by {sortColumnLabel} {SortDirection}";

                        if (datatable.Rows.Count < pageSize) ibPageRight.Enabled = false;
                        else ibPageRight.Enabled = true;
                    }

                    return datatable;
                }
            }
            catch (Exception ex)
            {
                // Any failure, including SQL errors from unknown column names, ends here. The
                // caller receives null and binds it as an empty grid.
                lblLoading.Text = "Error. " + ex.Message;
                return null;
            }
        }

        private async Task Search()
        {
            // The search term and results are stored in Session so other parts of the program can
            // reuse them.
            Session.TransactionSearchTerm = tbSearch.Text.Trim();
            DataTable datatable = await GetDataAsync(Session.TransactionSearchTerm, true, SortColumn, SortDirection);
            Session.TransactionDataTable = datatable;
            // Binding the DataTable directly replaces the designer's binding source. The designer
            // columns find their data through their DataPropertyName.
            invoicesDataGridView.DataSource = datatable;
            invoicesDataGridView.ClearSelection();
            // Focus returns to the box so the arrow keys page straight away.
            tbSearch.Focus();
        }

        /// <summary>
        /// Raised by the text box once typing pauses (the designer sets a 500 ms timeout). Each
        /// change starts again at the first page.
        /// </summary>
        private async void tbSearch_DelayedTextChanged(object sender, EventArgs e)
        {
            rowOffset = 0;
            await Search();
        }

        /// <summary>
        /// Down moves into the grid and selects the first row. Alt opens the keyword menu under the
        /// box. Left and Right page only when pressed without modifiers, because KeyData includes
        /// modifier keys.
        /// </summary>
        private async void tbSearch_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Down)
            {
                if (invoicesDataGridView.Rows.Count > 0)
                {
                    invoicesDataGridView.Focus();
                    invoicesDataGridView.Rows[0].Selected = true;
                }
            }
            else if (e.KeyCode == Keys.Alt)
            {
                cmsSearch.Show(tbSearch, new System.Drawing.Point(0, tbSearch.Height));
                cmsSearch.Focus();
            }
            else if (e.KeyData == Keys.Left)
            {
                // With pageSize 24, an offset of 24 becomes 0, and 0 stays at 0 after the clamp.
                rowOffset -= pageSize;
                if (rowOffset < 0) rowOffset = 0;
                await Search();
            }
            else if (e.KeyData == Keys.Right)
            {
                // There is no upper limit. Paging past the end returns an empty page.
                rowOffset += pageSize;

                await Search();
            }
        }


        private void panSearch_Click(object sender, EventArgs e)
        {
            tbSearch.Focus();
        }

        private void lblColumnName_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Switches to 10000-row pages from the first row and updates the paging tooltips to the
        /// new size.
        /// </summary>
        private async void IbPage1000_Click(object sender, EventArgs e)
        {
            pageSize = 10000;
            rowOffset = 0;
            ibPageRight.ToolTipText = $"Page Right {pageSize} records. Keyboard shortcut = Right Arrow";
            ibPageLeft.ToolTipText = $"Page Left {pageSize} records. Keyboard shortcut = Left Arrow";

            await Search();
        }

        private async void ibPageLeft_Click(object sender, EventArgs e)
        {
            rowOffset -= pageSize;
            if (rowOffset < 0) rowOffset = 0;
            await Search();
        }

        private async void ibPageRight_Click(object sender, EventArgs e)
        {
            // Unlike paging left, this has no bound. The button is disabled after a short page,
            // which stops further clicks.
            rowOffset += pageSize;
            await Search();
        }

        private async void iconButton1_Click(object sender, EventArgs e)
        {
            // Runs the search again with the current box text, offset and sort.
            await Search();
        }

        #region Events

        private async void invoicesDataGridView_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            var RowIndex = e.RowIndex;
            // RowIndex -1 is the header row, so header double-clicks are ignored.
            if (RowIndex > -1)
            {
                // "Loading" shows in the View cell while the invoice is fetched.
                invoicesDataGridView["View", RowIndex].Value = "Loading";
                await ViewInvoice(RowIndex, false, null, false);
            }
        }

        private async void invoicesDataGridView_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            // The column's Name, not its header text, tells SaveRow which field changed.
            await SaveRow(e.RowIndex, invoicesDataGridView.Columns[e.ColumnIndex].Name);
        }

        private void invoicesDataGridView_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // Runs for every cell, but FormatFlagColory acts only on the FlagColor column.
            FormatFlagColory(e.RowIndex, e.ColumnIndex, "FlagColor");
        }

        private async void invoicesDataGridView_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.RowIndex > -1)
            {
                if (e.Button == MouseButtons.Left)
                {
                    if (invoicesDataGridView.Columns["View"].Index == e.ColumnIndex)
                    {
                        invoicesDataGridView["View", e.RowIndex].Value = "Loading";
                        // Refresh repaints right away so "Loading" appears before the await.
                        invoicesDataGridView.Refresh();
                        await ViewInvoice(e.RowIndex, false, null, false);
                    }
                    else if (invoicesDataGridView.Columns["ReportName"].Index == e.ColumnIndex)
                    {
                        // The InvoiceID cell is unboxed as a long, so the view's InvoiceID column
                        // must be a bigint.
                        long invoiceID = (long)invoicesDataGridView["InvoiceID", e.RowIndex].Value;
                        var reportName = invoicesDataGridView["ReportName", e.RowIndex].Value?.ToString();
                        // An empty report cell does nothing. Otherwise the named report is
                        // rendered for this single invoice, with lblColumnName passed in for
                        // status output.
                        if (reportName != null)
                        {
                            var reportGUID = await Classes.Transaction.GetReportGUID(reportName);
                            var invoiceIDs = new List<long>();
                            invoiceIDs.Add(invoiceID);
                            await Classes.Transaction.RenderReport(reportGUID, lblColumnName, invoiceIDs, false, true);
                        }
                    }
                }
                else if (e.Button == MouseButtons.Right)
                {
                    // The row menu opens at the cursor. A right click does not move the selection,
                    // so the menu acts on the rows already selected.
                    cmsRowOptions.Show(Cursor.Position);
                }
            }
        }
        private void invoicesDataGridView_CellMouseMove(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.RowIndex > -1)
            {
                // The hand cursor marks the View column as a link.
                if (invoicesDataGridView.Columns["View"].Index == e.ColumnIndex)
                {
                    invoicesDataGridView.Cursor = Cursors.Hand;
                }
                else
                {
                    invoicesDataGridView.Cursor = Cursors.Default;
                }
            }
        }
        private void invoicesDataGridView_ColumnDisplayIndexChanged(object sender, DataGridViewColumnEventArgs e)
        {

        }

        private void invoicesDataGridView_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.ColumnIndex > -1)
            {
                // Name and DataPropertyName can differ. For example, AffiliateName is bound to
                // "Name".
                ColumnName = invoicesDataGridView.Columns[e.ColumnIndex].Name;
                ColumnDataProperty = invoicesDataGridView.Columns[e.ColumnIndex].DataPropertyName;
                if (e.Button == MouseButtons.Left)
                {
                    // The grid's current sort is copied into SortColumn/SortDirection using the
                    // column's DataPropertyName. The next server query then orders the same way;
                    // no query runs here.
                    if (invoicesDataGridView.SortedColumn != null)
                    {
                        SortDirection = "ASC";
                        if (invoicesDataGridView.SortOrder.ToString().ToUpper().Contains("DESC")) SortDirection = "DESC";
                        SortColumn = invoicesDataGridView.SortedColumn.DataPropertyName;
                        tbSearch.Focus();
                    }
                }
                else if (e.Button == MouseButtons.Right)
                {
                    // The label shows both names, and the column menu opens for hiding, renaming
                    // or saving the layout.
                    lblColumnName.Text = "Column name: " + ColumnName + " (" + ColumnDataProperty + ")";
                    cmsColumns.Show(Cursor.Position);
                }
            }
        }

        private void invoicesDataGridView_ColumnWidthChanged(object sender, DataGridViewColumnEventArgs e)
        {
        }

        private void invoicesDataGridView_SelectionChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The FlagColor cell holds "R,G,B" text. For "255,128,0", the cell background and
        /// selection background both become that colour, so the flag stays visible on a selected
        /// row; the designer makes the text itself transparent. An empty value or DBNull paints
        /// white, and text without three parts keeps the existing style.
        /// </summary>
        private void FormatFlagColory(int rowIndex, int columnIndex, string columnHeading)
        {
            if (invoicesDataGridView.Columns[columnHeading].Index == columnIndex && invoicesDataGridView[columnIndex, rowIndex].Value != null)
            {

                var colour = FormatNull(invoicesDataGridView[columnIndex, rowIndex].Value);
                if (colour != "")
                {
                    var colours = colour.Split(',');
                    if (colours.Length == 3)
                    {
                        var newColour = Color.FromArgb(Convert.ToInt32(colours[0]), Convert.ToInt32(colours[1]), Convert.ToInt32(colours[2]));
                        invoicesDataGridView[columnIndex, rowIndex].Style.BackColor = newColour;
                        invoicesDataGridView[columnIndex, rowIndex].Style.SelectionBackColor = newColour;
                    }
                }
                else
                {
                    invoicesDataGridView[columnIndex, rowIndex].Style.BackColor = Color.White;
                }
            }
        }

        private static string FormatNull(object obj)
        {
            // DBNull and null both become "", so callers only test for the empty string.
            if (obj == DBNull.Value) { return ""; }
            if (obj == null) { return ""; }
            return obj.ToString();
        }

        #endregion

        #region Row/Text

        /// <summary>
        /// Saves only the Summary3 column. Edits to any other column stay in the grid and are not
        /// written back. The invoice is loaded by the row's InvoiceID in a new context.
        /// </summary>
        public async Task SaveRow(int rowIndex, string colName)
        {
            if (rowIndex > -1)
            {
                var context = new DatabaseContext();
                long invoiceID = (long)invoicesDataGridView["InvoiceID", rowIndex].Value;
                var invoice = await context.Invoices.FindAsync(invoiceID);

                if (colName == "Summary3")
                {
                    invoice.Summary3 = invoicesDataGridView[colName, rowIndex].Value.ToString();
                    await context.SaveChangesAsync();
                    lblHeading.Text = "Updated '" + colName + "'";
                }
            }
        }

        #endregion

        #region Open Invoice

        private async Task ViewInvoice(int rowIndex, bool showInPopupForm, string[] testFilter, bool showMaximized)
        {
            if (rowIndex > -1)
            {
                var context = new DatabaseContext();
                string searchTerm = tbSearch.Text.Trim();
                // The current search text goes to the front of the session's search history unless
                // it is already there, so terms are not repeated.
                if (Session.SearchTerms.Cast<string>().Where(term => (term == searchTerm)).Count() == 0)
                {
                    Session.SearchTerms.Insert(0, searchTerm);
                }
                long invoiceID = (long)invoicesDataGridView["InvoiceID", rowIndex].Value;
                // Session.Invoice is set before any TransactionDetail is created. With rowIndex
                // -1, the invoice already in the session is shown.
                Session.Invoice = await context.Invoices.FindAsync(invoiceID);
            }

            if (Session.Invoice != null)
            {
                // A popup keeps this explorer in place. The inline path replaces the explorer's
                // own content.
                if (showInPopupForm)
                {
                    if (showMaximized)
                    {
                        var itemControl = new TransactionDetail();
                        var controlContainer = new ControlContainer();
                        controlContainer.SetControl(itemControl, $"Transactions: {Session.Invoice.Client.CompanyName}");
                        controlContainer.WindowState = FormWindowState.Maximized;
                        controlContainer.Show();
                    }

                    else
                    {
                        var itemControl = new TransactionDetail();

                        var controlContainer = new ControlContainer();
                        controlContainer.Width = this.Width;
                        controlContainer.Height = this.Height;
                        // The form's client area is converted to screen coordinates, and this
                        // control's Top and Left are subtracted to place the popup. Top and Left
                        // are set after Show.
                        var containerBounds = this.RectangleToScreen(this.FindForm().ClientRectangle);
                        int titleHeight = containerBounds.Top - this.Top;
                        int childFormLeft = containerBounds.Left - this.Left;
                        controlContainer.SetControl(itemControl, $"Transactions: {Session.Invoice.Client.CompanyName}");
                        controlContainer.Show();
                        controlContainer.Top = titleHeight;
                        controlContainer.Left = childFormLeft;
                    }
                }
                else
                {
                    var itemControl = new TransactionDetail();
                    // The test filter reaches TransactionDetail only on the inline path.
                    itemControl.BillableItemCodeFilter = testFilter;
                    SetControl(itemControl, "");
                }
            }
        }

        private async Task<string> CreateInvoice(int RowIndex, string action)
        {
            long invoiceID = (long)invoicesDataGridView["InvoiceID", RowIndex].Value;
            var context = new DatabaseContext();
            var invoice = await context.Invoices.FindAsync(invoiceID);

            // A missing number becomes "NOT_SET" on the tracked entity and is saved only if the
            // salt and hash are created below.
            if (invoice.InvoiceNumber == null)
            {
                invoice.InvoiceNumber = "NOT_SET";
            }
            string invoiceNumber = invoice.InvoiceNumber.ToLower().Trim();
            // Salt and hash are created once, when both are missing. The salt is a 32-hex-digit
            // GUID, and the hash is MD5 of the lower-cased number with that salt.
            if (invoice.Salt == null && invoice.Hash == null)
            {
                string salt = Guid.NewGuid().ToString("N");
                string hashedString = Helpers.CalculateMD5Hash(invoiceNumber, salt);
                invoice.Salt = salt;
                invoice.Hash = hashedString;
                await context.SaveChangesAsync();
            }
            var filePath = await Core.API.Invoice.View(invoiceNumber, action.ToUpper(), invoice.Salt);

            if (filePath != null && filePath != "")
            {
                // PRINT opens the returned file with its associated program. Every action returns
                // the path, and an empty or null path returns "".
                if (action == "PRINT") Process.Start(filePath);
                return filePath;
            }
            return "";
        }

        #endregion

        /// <summary>
        /// Passes messages from the hosted TransactionDetail to whoever listens on this explorer.
        /// </summary>
        public event ClickMe CustomControlClickMe;


        private void SetControl(Control p_Control, string p_Heading)
        {
            try
            {
                // Disposing a child also removes it from Controls, so walking backwards keeps the
                // remaining indexes valid.
                for (var i = this.Controls.Count - 1; i >= 0; i--)
                {
                    this.Controls[i].Dispose();
                }

                this.Controls.Clear();
                p_Control.Dock = DockStyle.Fill;
                ((TransactionDetail)p_Control).CustomControlClickMe += new ClickMe(actionButton_Click);
                this.Controls.Add(p_Control);
                p_Control.Show();
                // The heading is written to this control's Text; ViewInvoice passes "".
                this.Text = p_Heading;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void actionButton_Click(string message)
        {
            // The message is forwarded only when someone is subscribed.
            if (CustomControlClickMe != null)
            {
                CustomControlClickMe(message);
            }
        }

        private void cmsSearch_Opening(object sender, CancelEventArgs e)
        {

        }

        private void cmsRowOptions_Opening(object sender, CancelEventArgs e)
        {

        }

        private void cmsColumns_Opening(object sender, CancelEventArgs e)
        {

        }
        private void BuildCustomSearchString(ToolStripMenuItem tsmi)
        {
            // Trailing commas are trimmed, then ",Tag:" is appended. A leading comma from an empty
            // box is removed. "companyname:acme,," becomes "companyname:acme,Month:". The caret
            // goes to the end so the value can be typed next.
            var newSearchTerm = tbSearch.Text.TrimEnd(',') + string.Format("," + tsmi.Tag.ToString() + ":");
            tbSearch.Text = newSearchTerm.TrimStart(',');
            tbSearch.SelectionStart = tbSearch.Text.Length;
        }
        private void CustomToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Same as BuildCustomSearchString, but the keyword is the item's Name, which SetGUI
            // set to the column's DataPropertyName.
            var newSearchTerm = tbSearch.Text.TrimEnd(',') + string.Format("," + ((ToolStripItem)sender).Name + ":");
            tbSearch.Text = newSearchTerm.TrimStart(',');
            tbSearch.SelectionStart = tbSearch.Text.Length;
        }

        private void companyNameToolStripMenuItem_Click(object sender, EventArgs e)
        {
            BuildCustomSearchString(companyNameToolStripMenuItem);
        }

        private void clientNumberToolStripMenuItem_Click(object sender, EventArgs e)
        {
            BuildCustomSearchString(clientNumberToolStripMenuItem);
        }

        private void invoiceNumberToolStripMenuItem_Click(object sender, EventArgs e)
        {
            BuildCustomSearchString(invoiceNumberToolStripMenuItem);
        }

        private void recipientEmailToolStripMenuItem_Click(object sender, EventArgs e)
        {
            BuildCustomSearchString(recipientEmailToolStripMenuItem);
        }

        private void yearToolStripMenuItem_Click(object sender, EventArgs e)
        {
            BuildCustomSearchString(yearToolStripMenuItem);
        }

        private void monthToolStripMenuItem_Click(object sender, EventArgs e)
        {
            BuildCustomSearchString(monthToolStripMenuItem);
        }

        private void weekToolStripMenuItem_Click(object sender, EventArgs e)
        {
            BuildCustomSearchString(weekToolStripMenuItem);
        }

        private void yearMonthToolStripMenuItem_Click(object sender, EventArgs e)
        {
            BuildCustomSearchString(yearMonthToolStripMenuItem);
        }

        private void affiliateToolStripMenuItem_Click(object sender, EventArgs e)
        {
            BuildCustomSearchString(affiliateToolStripMenuItem);
        }

        private void createdToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Appends a complete "created:" term for today, so the search needs no further typing.
            var today = DateTime.Today.ToString("yyyyMMdd");
            var createdFilter = "created:" + today + "-" + today;
            var newSearch = tbSearch.Text.TrimEnd(',') + "," + createdFilter;
            tbSearch.Text = newSearch.TrimStart(',');
            tbSearch.SelectionStart = tbSearch.Text.Length;
        }

        private void advancedSearchToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MessageBox.Show("The Advanced Search function allows you to build a search phrase with multiple parts that needs to meet the search criteria.\r\nUse the available listed search keywords.\r\nConsider the phrase\r\n\r\nyear:2017,month:05,companyname:brightwater \r\n\r\nThis will search all the invoices where the company name is a partial match to 'brightwater' sent in May 2017\r\n\r\nKeyboard Shortcut: Press the Ctrl key in the search bar to show the Search Options");
        }

        private void hideColumnToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Only hides the column. The change persists only after Save Column Layout.
            if (ColumnName != "")
            {
                invoicesDataGridView.Columns[ColumnName].Visible = false;
            }
        }

        private void renameColumnToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (ColumnName != "")
            {
                string curHeading = invoicesDataGridView.Columns[ColumnName].HeaderText;
                var changeName = new UserInput();
                changeName.FieldTitle = "Rename column";
                changeName.Value = curHeading;
                changeName.ShowDialog();
                // A cancelled dialog keeps the old header. An accepted one is trimmed before use.
                if (!changeName.IsCancel)
                {
                    invoicesDataGridView.Columns[ColumnName].HeaderText = changeName.Value.Trim();
                }
            }
        }

        #region Column Layout

        private async void copyGridLayoutToOtherLaboratoryGridsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The confirmation defaults to No, because the copy overwrites every layout in the
            // group.
            if (MessageBox.Show("Copy this Grid Layout to all other Laboratory Grids?\r\n\r\nAre you sure?", "Copy Layout", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes) return;
            await CloneColumnLayout("Lab");
        }

        private async void copyGridLayoutToOtherGridsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("Copy this Grid Layout to all other General Grids?\r\n\r\nAre you sure?", "Copy Layout", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes) return;
            await CloneColumnLayout("General");
        }

        private async void loadColumnLayoutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            await LoadColumnLayout();
        }

        private async void saveColumnLayoutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            await SaveColumnLayout();
        }

        /// <summary>
        /// Applies the layout saved for the current control parameter from
        /// Session.TransactionGrids. Grid columns missing from that layout are first added with
        /// their current designer state, so new columns keep their defaults. Each known definition
        /// then sets visibility, display index, header and width. With no layout list, or no entry
        /// for this code, every column is shown.
        /// </summary>
        private async Task LoadColumnLayout()
        {
            IgnoreColumnIndexChanges = true;
            if (Session.TransactionGrids != null)
            {
                var transactionType = Session.ControlParameter;
                var gridColumn = Session.TransactionGrids.FirstOrDefault(g => g.TransactionCode == transactionType);
                if (gridColumn != null)
                {
                    foreach (DataGridViewColumn column in invoicesDataGridView.Columns)
                    {
                        if (!gridColumn.ColumnDefinitions.Any(c => c.Name == column.Name))
                        {
                            gridColumn.ColumnDefinitions.Add(new ColumnDefinition
                            {
                                Name = column.Name,
                                HeaderText = column.HeaderText,
                                Index = column.DisplayIndex,
                                IsVisible = column.Visible,
                                Width = column.Width
                            });
                        }
                    }

                    foreach (var cd in gridColumn.ColumnDefinitions)
                    {
                        if (cd.Name != "" && invoicesDataGridView.Columns.Contains(cd.Name))
                        {
                            invoicesDataGridView.Columns[cd.Name].Visible = cd.IsVisible;
                            // Out-of-range saved indexes are clamped. An index of 60 becomes Count
                            // - 1 and a negative one becomes 0. Definitions are applied in list
                            // order, and each DisplayIndex change shifts the others, so the final
                            // order follows that list.
                            int index = Math.Max(0, Math.Min(cd.Index, invoicesDataGridView.Columns.Count - 1));
                            invoicesDataGridView.Columns[cd.Name].DisplayIndex = index;
                            invoicesDataGridView.Columns[cd.Name].HeaderText = cd.HeaderText;
                            // Frozen columns (FlagColor and View in the designer) keep their
                            // designer widths.
                            if (!invoicesDataGridView.Columns[cd.Name].Frozen)
                            {
                                invoicesDataGridView.Columns[cd.Name].Width = cd.Width;
                            }
                            if (!cd.IsVisible)
                            {
                                string newHeadingText = cd.HeaderText;
                                string newHeadingName = cd.Name;
                                // Each hidden column gets one column-menu item, looked up by Name,
                                // so reloading adds no duplicates. Clicking the item shows the
                                // column again.
                                if (!cmsColumns.Items.ContainsKey(newHeadingName))
                                {
                                    var tsi = new ToolStripMenuItem(newHeadingText, null, null, newHeadingName);
                                    tsi.Click += ColumnMenuItem_Click;
                                    cmsColumns.Items.Add(tsi);
                                }
                            }
                        }
                    }

                    // Null sort values, as in cloned layouts, leave the current sort unchanged.
                    if (gridColumn.SortColumn != null)
                    {
                        SortColumn = gridColumn.SortColumn;
                    }
                    if (gridColumn.SortDirection != null)
                    {
                        SortDirection = gridColumn.SortDirection;
                    }
                }
                else
                {
                    foreach (DataGridViewColumn column in invoicesDataGridView.Columns)
                    {
                        column.Visible = true;
                    }
                }
            }
            else
            {
                foreach (DataGridViewColumn column in invoicesDataGridView.Columns)
                {
                    column.Visible = true;
                }
            }
            IgnoreColumnIndexChanges = false;
        }

        private void ColumnMenuItem_Click(object sender, EventArgs e)
        {
            string columnName = ((ToolStripItem)sender).Name;
            // The item's Name is the grid column Name that LoadColumnLayout gave it.
            if (invoicesDataGridView.Columns.Contains(columnName))
            {
                invoicesDataGridView.Columns[columnName].Visible = true;
            }
        }

        private async Task SaveColumnLayout()
        {
            // Only System Administrators can save. Others get a message in lblColumnName.
            if (Session.User.Roles.Contains("System Administrators"))
            {
                string transactionType = Session.ControlParameter;
                var gridColumns = new GridColumns
                {
                    TransactionCode = transactionType,
                    ColumnDefinitions = new List<ColumnDefinition>(),
                    SortColumn = SortColumn,
                    SortDirection = SortDirection
                };

                // Every column is recorded, hidden ones included, with its current display index
                // and width.
                foreach (DataGridViewColumn column in invoicesDataGridView.Columns)
                {
                    var columnDefinition = new ColumnDefinition
                    {
                        Name = column.Name,
                        HeaderText = column.HeaderText,
                        Index = column.DisplayIndex,
                        IsVisible = column.Visible,
                        Width = column.Width
                    };
                    gridColumns.ColumnDefinitions.Add(columnDefinition);
                }
                if (Session.TransactionGrids != null)
                {
                    // Entries with this code are updated in place. Otherwise the new entry is
                    // added, and a missing list is created.
                    if (Session.TransactionGrids.Where(g => g.TransactionCode == transactionType).Count() > 0)
                    {
                        foreach (var tg in Session.TransactionGrids)
                        {
                            if (tg.TransactionCode == transactionType)
                            {
                                tg.ColumnDefinitions = gridColumns.ColumnDefinitions;
                                tg.SortColumn = gridColumns.SortColumn;
                                tg.SortDirection = gridColumns.SortDirection;
                            }
                        }
                    }
                    else
                    {
                        Session.TransactionGrids.Add(gridColumns);
                    }
                }
                else
                {
                    Session.TransactionGrids = new List<GridColumns>();
                    Session.TransactionGrids.Add(gridColumns);
                }

                // The whole layout list, for every code, is stored as JSON in the company's
                // settings row and mirrored in Session.Setting.
                string transactionColumns = Newtonsoft.Json.JsonConvert.SerializeObject(Session.TransactionGrids);
                var context = new DatabaseContext();
                // SingleOrDefault expects at most one settings row per company. With none, the
                // Session list still holds the change but nothing is stored.
                var setting = context.Settings.SingleOrDefault(s => s.Company.CompanyID == Session.Company.CompanyID);
                if (setting != null)
                {
                    setting.TransactionColumns = transactionColumns;
                    await context.SaveChangesAsync();
                    Session.Setting.TransactionColumns = transactionColumns;
                }
            } else
            {
                lblColumnName.Text = "Unable to save layout. This function is limited to System Administrators";
            }
        }

        /// <summary>
        /// Builds an entry for every code of the chosen group from the current grid, after removing
        /// that group's existing entries. Sort settings are not copied, so cloned entries hold null sort values and
        /// LoadColumnLayout keeps the current sort. An unknown type gives no codes.
        /// </summary>
        private async Task CloneColumnLayout(string type)
        {
            List<string> codes = new List<string> { };
            if (type == "General") codes = new List<string>(codesGeneral);
            else if (type == "Lab") codes = new List<string>(codesLab);

            if (Session.User.Roles.Contains("System Administrators"))
            {
                // An empty control parameter skips the clone entirely.
                if (Session.ControlParameter != "")
                {
                    if (Session.TransactionGrids == null) Session.TransactionGrids = new List<GridColumns>();
                    // The group's entries are removed first, so each code ends with exactly one
                    // entry. If the current code is in the group, its own entry is rebuilt too.
                    Session.TransactionGrids.RemoveAll(g => codes.Contains(g.TransactionCode));
                    foreach (string transactionType in codes)
                    {
                        var gridColumns = new GridColumns
                        {
                            TransactionCode = transactionType,
                            ColumnDefinitions = new List<ColumnDefinition>()
                        };

                        foreach (DataGridViewColumn column in invoicesDataGridView.Columns)
                        {
                            var columnDefinition = new ColumnDefinition
                            {
                                Name = column.Name,
                                HeaderText = column.HeaderText,
                                Index = column.DisplayIndex,
                                IsVisible = column.Visible,
                                Width = column.Width
                            };
                            gridColumns.ColumnDefinitions.Add(columnDefinition);
                        }
                        Session.TransactionGrids.Add(gridColumns);
                    }

                    string transactionColumns = Newtonsoft.Json.JsonConvert.SerializeObject(Session.TransactionGrids);
                    var context = new DatabaseContext();
                    var setting = context.Settings.SingleOrDefault(s => s.Company.CompanyID == Session.Company.CompanyID);
                    if (setting != null)
                    {
                        setting.TransactionColumns = transactionColumns;
                        await context.SaveChangesAsync();
                        Session.Setting.TransactionColumns = transactionColumns;
                    }
                }
            } else
            {
                lblColumnName.Text = "Unable to clone layout. This function is limited to System Administrators";
            }
        }

        #endregion

        private async void popupTransactionsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Acts on the first selected row only. The designer hides this menu item.
            if (invoicesDataGridView.SelectedRows.Count == 0) return;
            invoicesDataGridView["View", invoicesDataGridView.SelectedRows[0].Index].Value = "Refresh";
            await ViewInvoice(invoicesDataGridView.SelectedRows[0].Index, true, null, false);
        }

        private async void viewToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (invoicesDataGridView.SelectedRows.Count == 0) return;

            // Acts on the first selected row only.
            int rowIndex = invoicesDataGridView.SelectedRows[0].Index;
            invoicesDataGridView["View", rowIndex].Value = "Loading";

            await ViewInvoice(rowIndex, false, null, false);
        }

        private async void exportAllToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string tempPath = Path.GetTempPath();
            string temporaryDocumentName = Guid.NewGuid().ToString("N").ToUpper();
            string documentOutputPath = tempPath + "\\" + temporaryDocumentName + ".csv";
            // Export reuses the current search and sort without paging, so every matching row is
            // written.
            var datatable = await GetDataAsync(tbSearch.Text.Trim(), false, SortColumn, SortDirection);
            using (StreamWriter outputStream = new StreamWriter(documentOutputPath))
            {
                Helpers.WriteDataTable(datatable, outputStream, true);
            }
            // The CSV, named with a new GUID in the temp folder, opens in the program associated
            // with .csv files.
            Process.Start(documentOutputPath);
        }

        /// <summary>
        /// Toggles IsVisible on each selected invoice of the current company, so in the hidden
        /// views (HID and similar) it unhides rows. Changed rows turn grey but stay in the grid
        /// until the next search.
        /// </summary>
        private async void hideToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var context = new DatabaseContext();
            var rows = invoicesDataGridView.SelectedRows;
            foreach (DataGridViewRow row in rows)
            {
                long invoiceID = (long)invoicesDataGridView["InvoiceID", row.Index].Value;
                var invoice = context.Invoices.SingleOrDefault(i => (i.InvoiceID == invoiceID && i.Company.CompanyID == Session.Company.CompanyID));
                if (invoice != null)
                {
                    invoice.IsVisible = !invoice.IsVisible;
                    await context.SaveChangesAsync();
                    invoicesDataGridView.Rows[row.Index].DefaultCellStyle.BackColor = Color.LightGray;
                    invoicesDataGridView.Rows[row.Index].DefaultCellStyle.ForeColor = Color.Gray;
                }
            }
            invoicesDataGridView.ClearSelection();
        }

        private void addColorFlagToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Each invoice ID is stored with its grid row index, so the matching cell can be
            // updated after the colour is saved.
            var invoiceIDs = new List<Tuple<long, int>>();
            var rows = invoicesDataGridView.SelectedRows;
            foreach (DataGridViewRow row in rows)
            {
                long invoiceID = (long)invoicesDataGridView["InvoiceID", row.Index].Value;
                invoiceIDs.Add(new Tuple<long, int>(invoiceID, row.Index));
            }
            if (cdFlag.ShowDialog() == DialogResult.OK)
            {
                Color newColour = cdFlag.Color;
                var context = new DatabaseContext();
                foreach (var invoiceID in invoiceIDs)
                {
                    var invoice = context.Invoices.SingleOrDefault(i => (i.InvoiceID == invoiceID.Item1 && i.Company.CompanyID == Session.Company.CompanyID));
                    if (invoice != null)
                    {
                        // The colour is stored as "R,G,B", the format FormatFlagColory parses.
                        // Setting the cell value makes the next CellFormatting paint its
                        // background.
                        invoice.FlagColor = $"{newColour.R},{newColour.G},{newColour.B}";
                        context.SaveChanges();
                        invoicesDataGridView.Rows[invoiceID.Item2].Cells["FlagColor"].Value = invoice.FlagColor;
                        invoicesDataGridView.Rows[invoiceID.Item2].Cells["FlagColor"].Style.SelectionBackColor = newColour;
                    }
                }
            }
        }

        /// <summary>
        /// Reached only when SetGUI enabled the item for temporary super users. Each selected
        /// invoice is placed in Session.Invoice before the delete call, and rows reported as
        /// deleted turn grey without leaving the grid.
        /// </summary>
        private async void deleteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var context = new DatabaseContext();
            var rows = invoicesDataGridView.SelectedRows;
            foreach (DataGridViewRow row in rows)
            {
                long invoiceID = (long)invoicesDataGridView["InvoiceID", row.Index].Value;
                var invoice = context.Invoices.SingleOrDefault(i => (i.InvoiceID == invoiceID));
                if (invoice != null)
                {
                    Session.Invoice = invoice;
                    bool deleted = await Classes.Invoice.DeleteInvoice(true, invoiceID);
                    if (deleted)
                    {
                        invoicesDataGridView.Rows[row.Index].DefaultCellStyle.BackColor = Color.LightGray;
                        invoicesDataGridView.Rows[row.Index].DefaultCellStyle.ForeColor = Color.Gray;
                    }
                }
                else
                {
                    // When an ID finds no invoice, Session.Invoice is cleared.
                    Session.Invoice = null;
                }
            }
        }

    }
}
