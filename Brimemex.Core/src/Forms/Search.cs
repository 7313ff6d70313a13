/*
 * Modal row picker that builds a SELECT from table, column and SQL fragments given by the caller
 * and shows the rows in a grid. LoadDefaultData runs the unfiltered query synchronously. Later
 * queries go through SearchAsync, which runs when the search box raises DelayedTextChanged or when
 * Enter is pressed in it. Every query uses the context's one connection, queryGate lets only one
 * run at a time, and searchVersion lets only the newest request show its rows. Double click, Enter
 * in the grid or OK all go through SelectCurrentRow, which sets SearchValue, DisplayText and
 * Cancelled before closing.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Brimemex.Core.Entities;

namespace Brimemex.Core.Forms
{
    /// <summary>
    /// Pick-a-row dialog. The caller names the table, the column the typed text is matched
    /// against (SearchText), the SQL shown per row (DisplayText) and the SQL giving the value
    /// handed back (PrimaryKey), calls LoadDefaultData and then ShowDialog. After a pick
    /// Cancelled is false and SearchValue holds the row's PrimaryKey value as text.
    /// </summary>
    public class Search : Form
    {
        /// <summary>
        /// Fixed aliases, so the grid and SelectCurrentRow can find the key and display columns
        /// whatever SQL the caller gives in PrimaryKey and DisplayText.
        /// </summary>
        private const string KeyColumn = "SearchKey";
        private const string TextColumn = "SearchDisplay";

        private System.ComponentModel.IContainer components;
        private Panel panTop;
        private Label lblHeading;
        private MyTextBox tbSearch;
        private DataGridView dgvResults;
        private Panel panBottom;
        private Button btnOK;
        private Button btnCancel;

        /// <summary>
        /// Lets only one query use the connection at a time.
        /// </summary>
        private readonly SemaphoreSlim queryGate = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Raised by every load or search request, so a query can tell whether a newer request has
        /// replaced it.
        /// </summary>
        private int searchVersion;

        public string Heading { get; set; } = "";
        /// <summary>
        /// Context whose connection runs the queries; a new one is made when none is set.
        /// </summary>
        public DatabaseContext DB { get; set; }
        /// <summary>
        /// Column (or SQL expression) the typed text is matched against with LIKE.
        /// </summary>
        public string SearchText { get; set; } = "";
        /// <summary>
        /// SQL expression shown for each row; after a pick it holds the chosen row's text.
        /// </summary>
        public string DisplayText { get; set; } = "";
        /// <summary>
        /// SQL expression whose value SearchValue returns, for example "ClientID" or
        /// "CONCAT(NotificationProfileID,',',ContactID)".
        /// </summary>
        public string PrimaryKey { get; set; } = "";
        public string TableName { get; set; } = "";
        public string OrderColumn { get; set; } = "";
        /// <summary>
        /// Extra SQL condition, without WHERE.
        /// </summary>
        public string WhereClause { get; set; } = "";
        /// <summary>
        /// False (the default) limits rows to Company_CompanyID = Session.Company.CompanyID.
        /// </summary>
        public bool IsCompanyFilterSuppressed { get; set; } = false;
        /// <summary>
        /// Starts true, so closing the dialog any other way than by picking a row is a cancel.
        /// </summary>
        public bool Cancelled { get; set; } = true;
        /// <summary>
        /// Null until a pick is made; an empty string when the picked row's key is NULL.
        /// </summary>
        public string SearchValue { get; set; }

        public Search()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Fills the list with every row the filters allow (no search text yet).
        /// </summary>
        public void LoadDefaultData()
        {
            this.lblHeading.Text = this.Heading;
            this.Text = this.Heading;

            Interlocked.Increment(ref this.searchVersion);
            // Normally nothing else is querying yet; if a search is running, load after it.
            if (!this.queryGate.Wait(0))
            {
                // The task is not awaited, so this method returns before the list is filled; the
                // empty search runs once the gate frees and reports its own errors.
                _ = SearchAsync("");
                return;
            }
            try
            {
                DbConnection connection = GetConnection();
                // Only a connection opened here is closed again, so one the context already had
                // open stays open.
                bool opened = OpenIfClosed(connection);
                try
                {
                    using (DbCommand command = CreateCommand(connection, ""))
                    using (DbDataReader reader = command.ExecuteReader())
                    {
                        var table = new DataTable();
                        table.Load(reader);
                        ShowResults(table);
                    }
                }
                finally
                {
                    if (opened) connection.Close();
                }
            }
            catch (Exception ex)
            {
                // The error is shown rather than thrown, so the caller's ShowDialog still opens an
                // empty list.
                MessageBox.Show("Unable to load the list: " + ex.Message, this.Heading);
            }
            finally
            {
                // Released on every path, including failure, or every later search would wait
                // forever.
                this.queryGate.Release();
            }
        }

        /// <summary>
        /// Example: typing "ab" and then "abc" quickly gives versions 5 and 6. If 5 is still
        /// waiting for the gate when 6 is requested, 5 returns without querying and only 6 runs.
        /// </summary>
        private async Task SearchAsync(string text)
        {
            int version = Interlocked.Increment(ref this.searchVersion);
            // The wait is asynchronous, so the UI thread stays free, and the code after it
            // continues on the UI thread, where ShowResults must run.
            await this.queryGate.WaitAsync();
            try
            {
                // A newer search has been asked for while this one waited; it will run instead.
                if (version != this.searchVersion) return;

                DbConnection connection = GetConnection();
                bool opened = false;
                try
                {
                    if (connection.State == ConnectionState.Closed)
                    {
                        await connection.OpenAsync();
                        opened = true;
                    }
                    using (DbCommand command = CreateCommand(connection, text))
                    using (DbDataReader reader = await command.ExecuteReaderAsync())
                    {
                        var table = new DataTable();
                        table.Load(reader);
                        // A request made while this query ran, or the form closing, makes these
                        // rows stale, so they are dropped.
                        if (version == this.searchVersion && !this.IsDisposed) ShowResults(table);
                    }
                }
                finally
                {
                    if (opened) connection.Close();
                }
            }
            catch (Exception ex)
            {
                // A search can finish after the dialog has closed, so no message is shown then.
                if (!this.IsDisposed) MessageBox.Show("Unable to search: " + ex.Message, this.Heading);
            }
            finally
            {
                this.queryGate.Release();
            }
        }

        private DbConnection GetConnection()
        {
            // Creates a context on first use when the caller set none; every later query then
            // shares that context's connection.
            if (this.DB == null) this.DB = new DatabaseContext();
            return this.DB.Database.Connection;
        }

        private static bool OpenIfClosed(DbConnection connection)
        {
            if (connection.State != ConnectionState.Closed) return false;
            connection.Open();
            return true;
        }

        /// <summary>
        /// SELECT key, display FROM table WHERE (WhereClause) AND company AND column LIKE text
        /// ORDER BY OrderColumn. The company and the typed text go in as parameters.
        /// </summary>
        private DbCommand CreateCommand(DbConnection connection, string text)
        {
            // The SQLite rewrite changes IsNull( only at a word start, in any case, and only a " +
            // " with spaces around it; for example "IsNull(Name,'') + ' ' + City" becomes
            // "IFNULL(Name,'') || ' ' || City", while "a+b" stays as it is.
            DbCommand command = connection.CreateCommand();
            // The callers' display SQL is SQL Server's; SQLite writes IsNull as IFNULL and joins text with ||.
            string display = !connection.GetType().Name.StartsWith("SQLite") ? this.DisplayText
                : System.Text.RegularExpressions.Regex.Replace(this.DisplayText, @"\bIsNull\(", "IFNULL(", System.Text.RegularExpressions.RegexOptions.IgnoreCase).Replace(" + ", " || ");
            // WHERE 1 = 1 lets each optional condition begin with AND. For example, WhereClause
            // "IsActive = 1", company 7, SearchText "Name" and typed " ab " give "... WHERE 1 = 1
            // AND (IsActive = 1) AND Company_CompanyID = @companyID AND Name LIKE @searchText",
            // with @companyID = 7 and @searchText = "%ab%".
            string sql = $"SELECT {this.PrimaryKey} AS {KeyColumn}, {display} AS {TextColumn} FROM {this.TableName} WHERE 1 = 1";

            if (!string.IsNullOrWhiteSpace(this.WhereClause))
                sql += $" AND ({this.WhereClause})";

            // When the session has no company, no company filter is added.
            if (!this.IsCompanyFilterSuppressed && Session.Company != null)
            {
                sql += " AND Company_CompanyID = @companyID";
                AddParameter(command, "@companyID", Session.Company.CompanyID);
            }

            // Blank text, or a blank SearchText, returns every row the other filters allow.
            if (!string.IsNullOrWhiteSpace(text) && !string.IsNullOrWhiteSpace(this.SearchText))
            {
                sql += $" AND {this.SearchText} LIKE @searchText";
                // Wrapping the text in % matches it anywhere in the column; any % or _ the user
                // types still acts as a LIKE wildcard.
                AddParameter(command, "@searchText", "%" + text.Trim() + "%");
            }

            if (!string.IsNullOrWhiteSpace(this.OrderColumn))
                sql += $" ORDER BY {this.OrderColumn}";

            command.CommandText = sql;
            return command;
        }

        private static void AddParameter(DbCommand command, string name, object value)
        {
            DbParameter parameter = command.CreateParameter();
            parameter.ParameterName = name;
            // Null becomes DBNull.Value, ADO.NET's marker for SQL NULL.
            parameter.Value = value ?? DBNull.Value;
            command.Parameters.Add(parameter);
        }

        private void ShowResults(DataTable table)
        {
            // Binding replaces the previous rows; the key column is hidden but stays in each row
            // for SelectCurrentRow.
            this.dgvResults.DataSource = table;
            if (this.dgvResults.Columns.Contains(KeyColumn))
                this.dgvResults.Columns[KeyColumn].Visible = false;
            if (this.dgvResults.Columns.Contains(TextColumn))
                this.dgvResults.Columns[TextColumn].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
        }

        /// <summary>
        /// Takes the current row as the pick and closes; does nothing when no row is current.
        /// </summary>
        private void SelectCurrentRow()
        {
            DataGridViewRow row = this.dgvResults.CurrentRow;
            if (row == null || row.Index < 0) return;

            object key = row.Cells[KeyColumn].Value;
            object display = row.Cells[TextColumn].Value;
            // A NULL key or display value becomes an empty string, so neither property is null
            // after a pick.
            this.SearchValue = key == null || key == DBNull.Value ? "" : Convert.ToString(key);
            this.DisplayText = display == null || display == DBNull.Value ? "" : Convert.ToString(display);
            this.Cancelled = false;
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// SearchAsync shows query errors itself, so this handler only starts it.
        /// </summary>
        private async void tbSearch_DelayedTextChanged(object sender, EventArgs e)
        {
            await SearchAsync(this.tbSearch.Text);
        }

        private async void tbSearch_KeyDown(object sender, KeyEventArgs e)
        {
            // Down moves focus into the grid only when there are rows; Enter searches at once
            // instead of waiting for the delayed event.
            if (e.KeyCode == Keys.Down && this.dgvResults.Rows.Count > 0)
            {
                e.Handled = true;
                this.dgvResults.Focus();
            }
            else if (e.KeyCode == Keys.Return)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                await SearchAsync(this.tbSearch.Text);
            }
        }

        private void dgvResults_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // Double clicks on the header have RowIndex -1 and are ignored.
            if (e.RowIndex >= 0) SelectCurrentRow();
        }

        private void dgvResults_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                e.Handled = true;
                SelectCurrentRow();
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            SelectCurrentRow();
        }

        /// <summary>
        /// Escape comes here as well, because this button is the form's CancelButton.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Cancelled = true;
            this.Close();
        }

        private void Search_Shown(object sender, EventArgs e)
        {
            // Typing can start at once, without first clicking the box.
            this.tbSearch.Focus();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.panTop = new Panel();
            this.lblHeading = new Label();
            this.tbSearch = new MyTextBox();
            this.dgvResults = new DataGridView();
            this.panBottom = new Panel();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            ((System.ComponentModel.ISupportInitialize)this.dgvResults).BeginInit();
            this.panTop.SuspendLayout();
            this.panBottom.SuspendLayout();
            this.SuspendLayout();

            this.lblHeading.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lblHeading.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold, GraphicsUnit.Point);
            this.lblHeading.ForeColor = Color.FromArgb(64, 64, 64);
            this.lblHeading.Location = new Point(12, 10);
            this.lblHeading.Name = "lblHeading";
            this.lblHeading.Size = new Size(476, 22);
            this.lblHeading.TabIndex = 0;
            this.lblHeading.Text = "Search";

            this.tbSearch.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.tbSearch.DelayedTextChangedTimeout = 400;
            this.tbSearch.Location = new Point(12, 36);
            this.tbSearch.Name = "tbSearch";
            this.tbSearch.Size = new Size(476, 22);
            this.tbSearch.TabIndex = 1;
            this.tbSearch.DelayedTextChanged += new EventHandler(this.tbSearch_DelayedTextChanged);
            this.tbSearch.KeyDown += new KeyEventHandler(this.tbSearch_KeyDown);

            this.panTop.Controls.Add(this.lblHeading);
            this.panTop.Controls.Add(this.tbSearch);
            this.panTop.Dock = DockStyle.Top;
            this.panTop.Name = "panTop";
            this.panTop.Size = new Size(500, 68);
            this.panTop.TabIndex = 0;

            this.dgvResults.AllowUserToAddRows = false;
            this.dgvResults.AllowUserToDeleteRows = false;
            this.dgvResults.AllowUserToResizeRows = false;
            this.dgvResults.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvResults.BackgroundColor = Color.White;
            this.dgvResults.ColumnHeadersVisible = false;
            this.dgvResults.Dock = DockStyle.Fill;
            this.dgvResults.MultiSelect = false;
            this.dgvResults.Name = "dgvResults";
            this.dgvResults.ReadOnly = true;
            this.dgvResults.RowHeadersVisible = false;
            this.dgvResults.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dgvResults.TabIndex = 1;
            this.dgvResults.CellDoubleClick += new DataGridViewCellEventHandler(this.dgvResults_CellDoubleClick);
            this.dgvResults.KeyDown += new KeyEventHandler(this.dgvResults_KeyDown);

            this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.btnCancel.Location = new Point(12, 9);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(106, 30);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);

            this.btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnOK.Location = new Point(382, 9);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(106, 30);
            this.btnOK.TabIndex = 0;
            this.btnOK.Text = "&OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);

            this.panBottom.Controls.Add(this.btnOK);
            this.panBottom.Controls.Add(this.btnCancel);
            this.panBottom.Dock = DockStyle.Bottom;
            this.panBottom.Name = "panBottom";
            this.panBottom.Size = new Size(500, 48);
            this.panBottom.TabIndex = 2;

            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(500, 520);
            // Fill first, so the docked top and bottom panels take their space before the grid.
            this.Controls.Add(this.dgvResults);
            this.Controls.Add(this.panBottom);
            this.Controls.Add(this.panTop);
            this.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point);
            this.MinimizeBox = false;
            this.Name = "Search";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Search";
            this.Shown += new EventHandler(this.Search_Shown);
            ((System.ComponentModel.ISupportInitialize)this.dgvResults).EndInit();
            this.panTop.ResumeLayout(false);
            this.panTop.PerformLayout();
            this.panBottom.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
