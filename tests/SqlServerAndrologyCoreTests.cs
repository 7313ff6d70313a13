/*
 * Runs the program's screens and data classes against a freshly seeded SQLite database file, with
 * an ApiServer listening on the port of the WebAPIPath setting. The constructor builds the
 * database, clears SqlClient pools, starts the server and signs the administrator into Session;
 * Dispose undoes this in reverse. Each test opens a screen with Show, sets its fields, clicks its
 * buttons and waits with Until. It then checks labels, grids and the message texts gathered in
 * boxes, or reads row counts straight from the file through Count. The "Database" collection keeps
 * these tests from running at the same time as others that rebuild the same file.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Brimemex.Core.Controls;
using Brimemex.Core.Entities;
using Brimemex.Stubs.Api;
using Xunit;

namespace Brimemex.Tests
{
    /// <summary>
    /// The program's own SqlClient code (Andrology's Straws and Subjects, System Settings' JSON tab,
    /// Tools' deletes) on the seeded database, with the API replacement and its SQL Server stand-in
    /// started on the App.config ports as the program runs them; screens driven from their buttons,
    /// message boxes answered as a user would.
    /// </summary>
    [Collection("Database")]
    public class SqlServerAndrologyCoreTests : ScreenTests
    {
        /// <summary>
        /// Created and started in the constructor for each test and disposed in Dispose, so no
        /// listener outlives its test.
        /// </summary>
        private readonly ApiServer server;
        /// <summary>
        /// Full path of the seeded SQLite file under the DataDirectory set on the AppDomain; Count
        /// opens it directly, bypassing the program's own data access.
        /// </summary>
        private readonly string database;

        /// <summary>
        /// The order matters: the database must exist before the server is started, and Session
        /// must be filled before any screen is shown.
        /// </summary>
        public SqlServerAndrologyCoreTests()
        {
            DatabaseTests.CreateDatabase(seed: true);
            database = Path.Combine((string)AppDomain.CurrentDomain.GetData("DataDirectory"), "brimemex.db");
            // A server from an earlier test is already disposed, so connections pooled against it
            // would fail when reused; clearing the pools first forces fresh connections.
            System.Data.SqlClient.SqlConnection.ClearAllPools();
            // Only the port is taken from the configured URI, so the address the program reads
            // from App.config reaches this server.
            server = new ApiServer(new Uri(System.Configuration.ConfigurationManager.AppSettings["WebAPIPath"]).Port);
            server.Start();
            using (var db = new DatabaseContext())
            {
                // First throws if the seed has no admin user; the company key is passed as a long
                // so it matches the entity key type for Find.
                Session.User = db.Users.First(u => u.UserName == "admin");
                Session.Company = db.Companies.Find(1L);
                // With no client in Session, screens that need one ask for it through the Search
                // dialog, which the straws test answers.
                Session.Client = null;
            }
        }

        public override void Dispose()
        {
            // The pools are cleared again after the base teardown, so no pooled connection to this
            // server is left for the next test.
            base.Dispose();
            System.Data.SqlClient.SqlConnection.ClearAllPools();
            server.Dispose();
        }

        /// <summary>
        /// ExecuteScalar returns the first column of the first row, so a query that selects an id
        /// yields that id rather than a count. SQLite integers arrive as Int64, hence the cast to
        /// long.
        /// </summary>
        private long Count(string sql)
        {
            using (var connection = new SQLiteConnection("Data Source=" + database))
            using (var command = new SQLiteCommand(sql, connection))
            {
                connection.Open();
                return (long)command.ExecuteScalar();
            }
        }

        /// <summary>
        /// Reads the named column in display order; Convert.ToString turns a null cell into an
        /// empty string, so blank cells compare as "".
        /// </summary>
        private static List<string> Column(DataGridView grid, string column) =>
            grid.Rows.Cast<DataGridViewRow>().Select(r => Convert.ToString(r.Cells[column].Value)).ToList();

        /// <summary>
        /// One run through the straws screen: client prompt, summary totals, search and location
        /// filters, the Movement tab, the withdrawal list and its workbook, and a separate list
        /// kept for each client.
        /// </summary>
        [Fact]
        public void Straws_of_the_picked_client_searched_totalled_moved_and_listed_into_the_withdrawal_workbook()
        {
            // The client pick dialog, answered with the named client when it opens.
            System.Windows.Forms.Timer Pick(string client)
            {
                // Polls every 100 ms on the UI thread, so it only fires while Until or a modal
                // loop is pumping messages.
                var picker = new System.Windows.Forms.Timer { Interval = 100 };
                picker.Tick += (s, e) =>
                {
                    var search = Application.OpenForms.OfType<Core.Forms.Search>().FirstOrDefault();
                    // Nothing to answer until the Search form is open; the timer keeps polling.
                    if (search == null) return;
                    // Stopped before answering, so each timer picks a client only once even if
                    // another Search form opens later.
                    picker.Stop();
                    var results = (DataGridView)search.Controls.Find("dgvResults", true).Single();
                    // Matches the exact display text; First throws if the seeded client is
                    // missing, which fails the test inside the tick.
                    DataGridViewRow row = results.Rows.Cast<DataGridViewRow>().First(r => Convert.ToString(r.Cells["SearchDisplay"].Value) == client);
                    // CurrentCell cannot be set to a hidden cell, so the first visible cell of the
                    // row is used to select it.
                    results.CurrentCell = row.Cells.Cast<DataGridViewCell>().First(c => c.Visible);
                    ((Button)search.Controls.Find("btnOK", true).Single()).PerformClick();
                };
                picker.Start();
                // Returned so the caller can dispose it once the screen has its client.
                return picker;
            }
            // No client yet: the screen asks for one; the user picks Boland Stud.
            var picked = Pick("Boland Stud (C0003)");
            // Show opens the screen, which prompts for a client because Session.Client is null;
            // the running timer answers that prompt.
            var straws = Show<Andrology.Controls.Straws>();
            DataGridView grid = Field<DataGridView>(straws, "dgvStraws"), summary = Field<DataGridView>(straws, "dgvSummary");
            // The heading reads "Done." only after the straws and summary have both loaded, so the
            // assertions below see complete data.
            Until(() => Field<Label>(straws, "lblHeading").Text == "Done.");
            picked.Dispose();
            Assert.Equal("C0003 Boland Stud", Field<Label>(straws, "lblColumnName").Text);
            Assert.Equal(new[] { "DUK-2024-01", "KAI-2024-01", "NDL-2024-01" }, Column(grid, "StrawNumber"));
            // Totals per storage code: billable (B), temporary (T), the client's own (K).
            Assert.Equal(new[] { "3", "425", "180", "95", "0", "0", "0", "150" }, Enumerable.Range(0, 8).Select(r => Convert.ToString(summary[1, r].Value)));
            // Column 2 holds the money value for row 1, formatted with two decimals.
            Assert.Equal("637.50", summary[2, 1].Value);

            // The search box filters the loaded straws; the wait lets the delayed filter run
            // before the count is checked.
            Field<Core.Forms.MyTextBox>(straws, "tbSearch").Text = "Kaiser";
            Until(() => grid.Rows.Count == 1);
            Assert.Equal("KAI-2024-01", grid.Rows[0].Cells["StrawNumber"].Value);
            Field<Core.Forms.MyTextBox>(straws, "tbSearch").Text = "";
            Until(() => grid.Rows.Count == 3);
            // The location filter is shown back in upper case, without its space and with a
            // trailing wildcard, as the asserted label reads.
            Field<Core.Forms.MyTextBox>(straws, "tbLocation").Text = "tank 2";
            Until(() => grid.Rows.Count == 1);
            Assert.Equal("NDL-2024-01", grid.Rows[0].Cells["StrawNumber"].Value);
            Assert.Equal("Displaying 1 bundle(s) in location 'TANK2*'", Field<Label>(straws, "lblLoading").Text);
            // The summary follows the filter: row 3 now carries only the 95 of the one remaining
            // bundle.
            Assert.Equal("95", summary[1, 3].Value);

            // The Movement tab lists the client's movements; an empty search holds them all.
            TabControl tabs = Field<TabControl>(straws, "tcMain");
            // Selecting the tab is what loads the movements, so the wait follows the tab change.
            tabs.SelectedTab = Field<TabPage>(straws, "tpMovement");
            DataGridView movements = Field<DataGridView>(straws, "dgvStrawMovement");
            Until(() => movements.Rows.Count == 1);
            Assert.Equal("NDL-2024-01", movements.Rows[0].Cells["MovementStrawNumber"].Value);

            // Two bundles onto the withdrawal list, then its workbook.
            Field<Core.Forms.MyTextBox>(straws, "tbLocation").Text = "";
            tabs.SelectedTab = Field<TabPage>(straws, "tpStraws");
            Until(() => grid.Rows.Count == 3);
            // Rows 1 and 2 are the second and third bundles in the grid's order, which are the two
            // the list must then hold.
            grid.Rows[1].Selected = grid.Rows[2].Selected = true;
            Field<ToolStripMenuItem>(straws, "addStrawToListToolStripMenuItem").PerformClick();
            // The tab caption carries the list's count, so waiting on it confirms that both
            // bundles were added.
            Until(() => Field<TabPage>(straws, "tpList").Text == "Withdrawal List (2)");
            Assert.Equal(new[] { "KAI-2024-01", "NDL-2024-01" }, Column(Field<DataGridView>(straws, "dgvStrawWithdrawal"), "dataGridViewTextBoxColumn30"));
            tabs.SelectedTab = Field<TabPage>(straws, "tpList");
            Click(straws, "btnExport");
            Until(() => Field<Label>(straws, "lblLoading").Text.StartsWith("Exported"));
            // The path is whatever follows the fixed "Exported 2 bundle(s) to " prefix; a
            // different count would make the cut land in the wrong place.
            string workbook = Field<Label>(straws, "lblLoading").Text.Substring("Exported 2 bundle(s) to ".Length);
            using (var package = new OfficeOpenXml.ExcelPackage(new FileInfo(workbook)))
            {
                var sheet = package.Workbook.Worksheets.First();
                Assert.StartsWith("C0003, Boland Stud. Date requested:", sheet.Cells["A2"].Text);
                // Row 4 is the first listed bundle. The columns read are A to E, H and I; F and G
                // are left unchecked.
                Assert.Equal(new[] { "BON-0001", "Bonsmara", "0.25 ml", "B", "HO", "180", "Tank 1" }, new[] { "A4", "B4", "C4", "D4", "E4", "H4", "I4" }.Select(c => sheet.Cells[c].Text));
                Assert.Equal(new[] { "NGU-0001", "Nguni", "95", "Tank 2" }, new[] { "A5", "B5", "H5", "I5" }.Select(c => sheet.Cells[c].Text));
            }
            // Removed so that repeated runs do not leave workbooks behind.
            File.Delete(workbook);

            // Another client on the same tab: its own (empty) list, and nothing to export; back to Boland Stud, its list.
            picked = Pick("Highveld Farms (C0001)");
            Click(straws, "btnClientSummary");
            Until(() => Field<TabPage>(straws, "tpList").Text == "Withdrawal List (0)");
            tabs.SelectedTab = Field<TabPage>(straws, "tpList");
            Click(straws, "btnExport");
            // The empty list refuses to export and reports it in a message box instead of writing
            // a workbook.
            Until(() => boxes.Any(b => b.Contains("The withdrawal list is empty.")));
            picked = Pick("Boland Stud (C0003)");
            Click(straws, "btnClientSummary");
            // Going back to the first client restores its two bundles, so each client keeps its
            // own list while the screen is open.
            Until(() => Field<TabPage>(straws, "tpList").Text == "Withdrawal List (2)");
        }

        [Fact]
        public void Subjects_of_a_client_and_the_breeds_are_read_through_the_sql_server()
        {
            // Off the UI thread, as the awaits of a caller's worker would run.
            DataTable subjects = System.Threading.Tasks.Task.Run(() => Andrology.Classes.Subjects.GetDataAsync("C0003")).Result;
            Assert.Equal(new[] { "BON-0001 Bonsmara Rustig Kaiser", "BON-0002 Bonsmara Rustig Duke", "NGU-0001 Nguni Boland Ndlovu" },
                subjects.Rows.Cast<DataRow>().Select(r => r["IDNumber"] + " " + r["Breed"] + " " + r["Name"]));
            // A client with no subjects yields an empty table, not null.
            Assert.Equal(0, System.Threading.Tasks.Task.Run(() => Andrology.Classes.Subjects.GetDataAsync("C0001")).Result.Rows.Count);
            Assert.Equal(new[] { "Bonsmara", "Nguni" }, System.Threading.Tasks.Task.Run(() => Andrology.Classes.Subjects.GetBreedsAsync()).Result
                .Rows.Cast<DataRow>().Select(r => (string)r["Description"]));
        }

        /// <summary>
        /// Creates a document, saves it, and shows that a save based on an outdated version is
        /// refused.
        /// </summary>
        [Fact]
        public void Json_tab_creates_opens_and_saves_a_document_and_refuses_a_save_over_a_newer_version()
        {
            // The seeded administrator is the developer account the JSON tab loads for.
            var settings = Show<SystemSettings>();
            TabControl tabs = Field<TabControl>(settings, "tcMain");
            tabs.SelectedTab = Field<TabPage>(settings, "tpJSON");
            // Setting SelectedTab raises no Click, so the private click handler that loads the tab
            // is called directly.
            settings.GetType().GetMethod("tcMain_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(settings, new object[] { tabs, EventArgs.Empty });
            Label status = Field<Label>(settings, "lblJsonStatus");
            // Either text is accepted, because which one shows depends on whether the list or the
            // selection updates last.
            Until(() => status.Text == "0 document(s) for Brimemex Demo Laboratory." || status.Text == "No document selected.");

            // The timer answers the name prompt that the New button opens, then stops so it
            // answers only once.
            var name = new System.Windows.Forms.Timer { Interval = 100 };
            name.Tick += (s, e) =>
            {
                Form prompt = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == "New JSON Document");
                if (prompt == null) return;
                name.Stop();
                prompt.Controls.OfType<TextBox>().Single().Text = "LabelPrinter";
                prompt.Controls.OfType<Button>().Single(b => b.Text == "OK").PerformClick();
            };
            name.Start();
            Click(settings, "btnJsonNew");
            ListView list = Field<ListView>(settings, "lvJsonDocs");
            TextBox editor = Field<TextBox>(settings, "tbJsonEditor");
            // A new document starts as "{}" and becomes the only entry in the list.
            Until(() => list.Items.Count == 1 && editor.Text == "{}");
            name.Dispose();

            editor.Text = "{\"Printer\": \"Zebra\"}";
            Click(settings, "btnJsonSave");
            // The first save of a new document is stored as version 2, and the list's second
            // column shows that version.
            Until(() => status.Text == "Saved 'LabelPrinter' as v2.");
            Assert.Equal("2", list.Items[0].SubItems[1].Text);

            // Another editor saves in the meantime; this editor's save on version 2 is refused.
            Core.Classes.JsonDocumentStore.Save(1, "LabelPrinter", "{\"Printer\": \"Other\"}", 2, "Other editor");
            editor.Text = "{\"Printer\": \"Mine\"}";
            // The conflict box is answered Yes; per the checks below, that reloads the stored text
            // and discards the editor's change.
            answers.Enqueue(DialogResult.Yes);
            Click(settings, "btnJsonSave");
            // All three conditions are awaited together: exactly one message, the list still
            // holding one entry, and that entry now at version 3.
            Until(() => boxes.Count == 1 && list.Items.Count == 1 && list.Items[0].SubItems[1].Text == "3");
            Assert.Contains("The document 'LabelPrinter' was changed by someone else since version 2 was loaded.", boxes[0]);
            Assert.Contains("\"Other\"", editor.Text);
            // The other save is what remains stored; the refused text was never written.
            Assert.Equal("{\"Printer\": \"Other\"}", Core.Classes.JsonDocumentStore.Load(1, "LabelPrinter").Json);
        }

        /// <summary>
        /// Invoice deletion for a company and affiliate, then removal of a cloned company, first as
        /// a dry run and then for real.
        /// </summary>
        [Fact]
        public void Tools_delete_the_branch_invoices_preview_its_removal_and_delete_the_company()
        {
            var tools = Show<Tools>();
            Field<TextBox>(tools, "tbToCompanyID").Text = "274";
            Field<TextBox>(tools, "tbToAffiliateID").Text = "511";
            Click(tools, "btnDeleteInvoices");
            // The first box is the confirmation showing how many invoices will go; the completion
            // message follows it.
            Until(() => boxes.Any(b => b.Contains("Delete completed.")));
            Assert.Contains("You are about to permanently delete 2 invoices from:", boxes[0]);
            // Count returns the first selected InvoiceID here, so 15 is the id of the invoice that
            // remains.
            Assert.Equal(15, Count("SELECT InvoiceID FROM Invoices WHERE Company_CompanyID = 274"));   // the branch's invoice (INV) stays
            Assert.Equal(1, Count("SELECT COUNT(*) FROM Transactions WHERE Company_CompanyID = 274"));

            // Remove Cloned Company as a dry run: its deletes are rolled back.
            Field<TextBox>(tools, "tbCloneToCompanyID").Text = "274";
            Field<CheckBox>(tools, "cbDryRun").Checked = true;
            Click(tools, "btnRemoveClone");
            Until(() => boxes.Any(b => b.Contains("DRY RUN complete")));
            Assert.Contains("10 rows would be removed", boxes.Last());
            Assert.Equal(1, Count("SELECT COUNT(*) FROM Invoices WHERE Company_CompanyID = 274"));
            Assert.Equal(1, Count("SELECT COUNT(*) FROM Clients WHERE Company_CompanyID = 274"));

            // The one-time code is copied from the label where the screen itself shows it, as a
            // user would type it.
            Field<TextBox>(tools, "tbOtp").Text = Field<Label>(tools, "lblOtpCode").Text;
            Click(tools, "btnDelete");
            Until(() => Field<TextBox>(tools, "tbOutputGeneral").Text.Contains("Delete completed."));
            Assert.Contains("Transaction COMMITTED successfully.", Field<TextBox>(tools, "tbOutputGeneral").Text);
            // The sum is zero only if both invoices and clients of the company are gone.
            Assert.Equal(0, Count("SELECT COUNT(*) FROM Invoices WHERE Company_CompanyID = 274") + Count("SELECT COUNT(*) FROM Clients WHERE Company_CompanyID = 274"));
            // Another company's invoices are untouched by the delete.
            Assert.Equal(7, Count("SELECT COUNT(*) FROM Invoices WHERE Company_CompanyID = 1"));
            // The affiliate row stays, so this delete leaves affiliates out.
            Assert.Equal(1, Count("SELECT COUNT(*) FROM Affiliates WHERE Company_CompanyID = 274"));
        }

        /// <summary>
        /// A reference left on one of the company's rows makes the whole delete fail and roll back.
        /// </summary>
        [Fact]
        public void Delete_company_is_rolled_back_when_a_row_it_deletes_is_still_referenced()
        {
            // A profile of another table still names the branch's billable item: SQL Server refuses its delete.
            Execute(database, "INSERT INTO BillableItems (BillableItemID, Code, Description, Language, Amount, Company_CompanyID) VALUES (90, 'WATER', 'Water profile', 1, 300, 274);" +
                    "INSERT INTO ProfileItems (Description, BillableItem_BillableItemID) VALUES ('pH', 90);");
            // Execute from the base class runs the two inserts directly on the file before the
            // screen opens.
            var tools = Show<Tools>();
            Field<TextBox>(tools, "tbToCompanyID").Text = "274";
            Field<TextBox>(tools, "tbOtp").Text = Field<Label>(tools, "lblOtpCode").Text;
            Click(tools, "btnDelete");
            Until(() => boxes.Any(b => b.Contains("Delete failed and was rolled back.")));
            // The output log names the table whose delete failed.
            Assert.Contains("BillableItems... ERROR: constraint failed", Field<TextBox>(tools, "tbOutputGeneral").Text);
            // The counts match the seed, so the deletes that ran before the failing one were
            // undone as well.
            Assert.Equal(3, Count("SELECT COUNT(*) FROM Invoices WHERE Company_CompanyID = 274"));
            Assert.Equal(4, Count("SELECT COUNT(*) FROM Transactions WHERE Company_CompanyID = 274") + Count("SELECT COUNT(*) FROM Clients WHERE Company_CompanyID = 274"));
            // Count returns the first address's Client_ClientID, which is 4.
            Assert.Equal(4, Count("SELECT Client_ClientID FROM Addresses WHERE Company_CompanyID = 274"));
        }
    }
}
