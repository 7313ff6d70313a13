/*
 * Runs the program's transaction lists, the document editor, the lab result facts and the report
 * builder against the seeded database, with an ApiServer on the configured port. The constructor
 * seeds the database, runs the API host and menu scripts, starts the server, installs a WinForms
 * synchronization context, signs the administrator in, and shows the main ApplicationForm, which
 * the extern alias reaches. Open clicks a menu entry through the form's private OpenMenuItem, and
 * Get and Call reach private fields and handlers by reflection. Until pumps the message loop so
 * async handlers and timers can run. A watcher timer closes every message box or error dialog and
 * records its text in dialogs, which most tests expect to be empty at the end.
 */
extern alias app;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Brimemex.Core.Entities;
using Brimemex.Stubs.Api;
using Brimemex.Transactions.Classes;
using Brimemex.Transactions.Controls;
using OfficeOpenXml;
using Xunit;

namespace Brimemex.Tests
{
    /// <summary>
    /// Brimemex.Transactions's lists and screens whose own SqlClient code reaches the SQL Server stand-in, run from the signed-in
    /// program's menu on the seeded company, with the web API replacement (and the stand-in it starts) on
    /// App.config's ports.
    /// </summary>
    [Collection("Database")]
    public class SqlServerTransactionsTests : IDisposable
    {
        /// <summary>
        /// One server per test instance, started in the constructor and disposed in Dispose.
        /// </summary>
        private readonly ApiServer server;
        private readonly string databaseFile;
        /// <summary>
        /// Captured when the instance is built, before the constructor replaces it, so Dispose can
        /// put the thread's context back.
        /// </summary>
        private readonly SynchronizationContext previousContext = SynchronizationContext.Current;
        private readonly app::Brimemex.Application.Forms.ApplicationForm main;
        /// <summary>
        /// Its ticks run only while Until or a modal loop pumps messages, and they close any dialog
        /// that would otherwise block the test.
        /// </summary>
        private readonly System.Windows.Forms.Timer dialogWatcher = new System.Windows.Forms.Timer { Interval = 100 };
        /// <summary>The message boxes and error dialogs that came up, each closed with its OK (or Yes).</summary>
        private readonly List<string> dialogs = new List<string>();

        /// <summary>
        /// The scripts are run before the server starts and before sign-in, so the API host data
        /// and the menu are present when the main form builds its menu.
        /// </summary>
        public SqlServerTransactionsTests()
        {
            DatabaseTests.CreateDatabase(seed: true);
            databaseFile = Path.Combine((string)AppDomain.CurrentDomain.GetData("DataDirectory"), "brimemex.db");
            Execute(File.ReadAllText(DatabaseTests.RepositoryFile("stubs/api/host.sql")));
            Execute(File.ReadAllText(DatabaseTests.RepositoryFile("stubs/menu.sql")));
            server = new ApiServer(new Uri(System.Configuration.ConfigurationManager.AppSettings["WebAPIPath"]).Port);
            server.Start();
            // Pooled connections from an earlier test's stand-in are gone with it.
            System.Data.SqlClient.SqlConnection.ClearAllPools();
            // The program addresses the API through Session, so it is pointed at the address this
            // server actually listens on.
            Session.WebAPIPath = server.BaseAddress;
            // The handlers are async void: their awaits come back through the WinForms message loop.
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            // Started before sign-in, so a dialog raised while validating is closed rather than
            // left blocking the wait.
            dialogWatcher.Tick += (s, e) => CloseDialogs();
            dialogWatcher.Start();

            using (var form = new Authentication.AuthenticationForm())
                Until(form.ValidateUser("admin", "brimemex", false));
            Assert.True(Session.User.IsAuthenticated);
            main = new app::Brimemex.Application.Forms.ApplicationForm();
            main.Show();
        }

        public void Dispose()
        {
            // The watcher is stopped first, so no tick closes forms while the main window is being
            // disposed.
            dialogWatcher.Dispose();
            main.Dispose();
            server.Dispose();
            SynchronizationContext.SetSynchronizationContext(previousContext);
        }

        /// <summary>
        /// Records each open dialog as its caption, the values of its private string fields, then
        /// its message and detail text, and closes it with OK or Yes when it has one.
        /// </summary>
        private void CloseDialogs()
        {
            // ToList takes a copy, because closing a form changes Application.OpenForms during the
            // loop.
            foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm" || f is Core.Forms.ErrorMessage).ToList())
            {
                dialogs.Add(box.Text + ": " + string.Join(" ", box.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance)
                    .Where(f => f.FieldType == typeof(string)).Select(f => (string)f.GetValue(box)))
                    + string.Join(" ", box.Controls.Find("lblMessage", true).Concat(box.Controls.Find("tbDetail", true)).Select(c => c.Text)));
                Button ok = box.Controls.OfType<Button>().FirstOrDefault(b => b.DialogResult == DialogResult.OK || b.DialogResult == DialogResult.Yes);
                // Dialogs without an OK or Yes button are closed directly, so none is ever left
                // open.
                if (ok != null) ok.PerformClick(); else box.Close();
            }
        }

        /// <summary>
        /// Opens a fresh connection on the file for each call; a whole script is passed as a single
        /// command text.
        /// </summary>
        private void Execute(string sql)
        {
            using (var connection = new SQLiteConnection("Data Source=" + databaseFile))
            using (var command = connection.CreateCommand())
            {
                connection.Open();
                command.CommandText = sql;
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Waits up to 30 seconds. DoEvents runs timers and the continuations the async handlers
        /// post through the WinForms context, and on timeout the failure shows what why returns at
        /// that moment.
        /// </summary>
        private static void Until(Func<bool> done, Func<string> why = null)
        {
            DateTime end = DateTime.Now.AddSeconds(30);
            while (!done())
            {
                Assert.True(DateTime.Now < end, "timed out: " + why?.Invoke());
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        /// <summary>
        /// GetResult rethrows the task's own exception rather than an AggregateException, so a
        /// failed sign-in shows its real cause.
        /// </summary>
        private static void Until(Task task)
        {
            Until(() => task.IsCompleted);
            task.GetAwaiter().GetResult();
        }

        /// <summary>
        /// GetField returns null for an unknown name, so a misspelt field fails with a
        /// NullReferenceException.
        /// </summary>
        private static T Get<T>(object owner, string field) =>
            (T)owner.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);

        /// <summary>
        /// Exceptions thrown by the invoked handler arrive wrapped in a TargetInvocationException.
        /// </summary>
        private static object Call(object owner, string method, params object[] arguments) =>
            owner.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(owner, arguments);

        /// <summary>Clicks the main window's menu entry; answers the control it puts in the window (null for a form).</summary>
        private Control Open(string label)
        {
            var entry = Get<Control>(main, "panMenu").Controls.Cast<app::Brimemex.Controls.SubMenuItem>().Single(e => e.Label == label);
            Call(main, "OpenMenuItem", entry);
            return Get<Control>(main, "panControl").Controls.Cast<Control>().SingleOrDefault();
        }

        /// <summary>Runs a list's search (its own handler, as the delayed search box or a page button fires it) to its end; answers the rows' numbers.</summary>
        private static string[] Listed(Control list, Action search)
        {
            Session.TransactionDataTable = null;
            search();
            Until(() => Session.TransactionDataTable != null, () => Get<Label>(list, "lblLoading").Text);
            return Session.TransactionDataTable.Rows.Cast<DataRow>().Select(r => (string)r["InvoiceNumber"]).ToArray();
        }

        /// <summary>
        /// A timeout of 1 makes the delayed text-changed search fire almost at once, instead of
        /// after the box's usual pause.
        /// </summary>
        private static string[] Typed(Control list, string text) => Listed(list, () =>
        {
            var box = Get<Core.Forms.MyTextBox>(list, "tbSearch");
            box.DelayedTextChangedTimeout = 1;
            box.Text = text;
        });

        /// <summary>
        /// Walks each list's seeded row, then the explorer's code filter, paging, search terms,
        /// header sort, saved layout, export and double-click.
        /// </summary>
        [Fact]
        public void Explorer_lists_each_code_and_searches_sorts_pages_saves_its_layout_exports_and_opens()
        {
            // Each list opens with exactly one seeded document, whose number is paired with the
            // menu label.
            foreach (var (label, number) in new[] { ("Estimates", "EST24-00001"), ("Account Documents", "INV24-00001"), ("Hidden Documents", "INV24-00000"),
                ("Templates", "INV-TEMPLATE"), ("Lab Templates", "LAB-TEMPLATE") })
            {
                Control list = Open(label);
                Until(() => Get<DataGridView>(list, "invoicesDataGridView").Rows.Count > 0, () => label + ": " + Get<Label>(list, "lblLoading").Text);
                Assert.Equal(number, Session.TransactionDataTable.Rows.Cast<DataRow>().Single()["InvoiceNumber"]);
            }
            Control hidden = Open("Hidden Documents");
            // The hidden list holds only the INV document, so adding EST changes nothing; the
            // space after the semicolon is tolerated.
            Assert.Equal(new[] { "INV24-00000" }, Typed(hidden, "code:list=INV; EST"));
            // Neither code has a hidden document, so the search returns no rows.
            Assert.Empty(Typed(hidden, "code:list=EST;LAB"));

            // A recursive CTE generates 30 rows numbered from LABX-001 to LABX-030, so the
            // explorer now has 32 documents.
            Execute("WITH RECURSIVE n(i) AS (SELECT 1 UNION ALL SELECT i + 1 FROM n WHERE i < 30) INSERT INTO Invoices (TransactionDate, InvoiceNumber, InvoiceCreatedAt, " +
                "Description, IsVisible, Affiliate_AffiliateID, Client_ClientID, Company_CompanyID, TransactionType_TransactionTypeID) SELECT '2024-04-01', printf('LABX-%03d', i), '2024-04-01 08:00:00', 'Paging', 1, 1, 1, 1, 15 FROM n");
            Control explorer = Open("Explorer");
            var grid = Get<DataGridView>(explorer, "invoicesDataGridView");
            // A page holds 24 rows: the first page is full.
            Until(() => grid.Rows.Count == 24, () => Get<Label>(explorer, "lblLoading").Text);
            // With 32 rows, the next page holds 32 - 24 = 8; paging left returns to 24, and the
            // 1000-row page shows all 32.
            Assert.Equal(8, Listed(explorer, () => Call(explorer, "ibPageRight_Click", null, EventArgs.Empty)).Length);
            Assert.Equal(24, Listed(explorer, () => Call(explorer, "ibPageLeft_Click", null, EventArgs.Empty)).Length);
            Assert.Equal(32, Listed(explorer, () => Call(explorer, "IbPage1000_Click", null, EventArgs.Empty)).Length);

            Assert.Equal(new[] { "LAB24-00002" }, Typed(explorer, "Reservoir"));
            Assert.Equal(new[] { "LAB24-00001" }, Typed(explorer, "created:20240301-20240305"));
            Assert.Equal(new[] { "LAB24-00002" }, Typed(explorer, "ClientNumber:C0002,JI:00002"));
            // The search menu's date terms (the grid's view gives them).
            Assert.Equal(new[] { "LAB24-00002" }, Typed(explorer, "Month:03,Week:11"));
            // A header click takes the grid's sort as the list's ORDER BY.
            grid.Sort(grid.Columns["InvoiceNumber"], System.ComponentModel.ListSortDirection.Descending);
            // The handler is called after the grid is sorted, so it reads the grid's current sort
            // and uses it in the query.
            Call(explorer, "invoicesDataGridView_ColumnHeaderMouseClick", grid, new DataGridViewCellMouseEventArgs(grid.Columns["InvoiceNumber"].Index, -1, 0, 0, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0)));
            Assert.Equal(new[] { "LAB24-00002", "LAB24-00001" }, Typed(explorer, "JI:LAB24"));

            // Hide a column and save the layout; the next explorer loads it.
            explorer.GetType().GetProperty("ColumnName").SetValue(explorer, "IsImported");
            Call(explorer, "hideColumnToolStripMenuItem_Click", null, EventArgs.Empty);
            Call(explorer, "saveColumnLayoutToolStripMenuItem_Click", null, EventArgs.Empty);
            // A new context on every poll reads the stored settings fresh, until the saved layout
            // JSON appears.
            Until(() => new DatabaseContext().Settings.First().TransactionColumns.Contains("\"TransactionCode\":\"LAB\""));
            // Export All writes every row of the search to the temp folder, joined with a backslash: here a file named "\<guid>.csv".
            string exported = Path.GetTempPath() + "\\";
            // The lower bound is moved back a second so that file times of coarse resolution still
            // count as written by this export.
            DateTime before = DateTime.Now.AddSeconds(-1);
            Call(explorer, "exportAllToolStripMenuItem_Click", null, EventArgs.Empty);
            string csv = null;
            Until(() => (csv = Directory.GetFiles(Path.GetTempPath(), "*.csv").FirstOrDefault(f => f.StartsWith(exported) && File.GetLastWriteTime(f) >= before)) != null);
            // After the header line, the 11th field holds the quoted invoice number, in the
            // descending order that the earlier header sort set.
            Assert.Equal(new[] { "\"LAB24-00002\"", "\"LAB24-00001\"" }, File.ReadAllLines(csv).Skip(1).Select(l => l.Split(',')[10]));
            File.Delete(csv);

            // A new explorer loads the saved layout, so the hidden column stays hidden.
            explorer = Open("Explorer");
            grid = Get<DataGridView>(explorer, "invoicesDataGridView");
            Until(() => grid.Rows.Count == 24);
            Assert.False(grid.Columns["IsImported"].Visible);
            // The row index is taken from the loaded table, which assumes that the grid rows
            // follow the table's order.
            int row = Session.TransactionDataTable.Rows.IndexOf(Session.TransactionDataTable.Rows.Cast<DataRow>().First(r => (string)r["InvoiceNumber"] == "LABX-007"));
            Call(explorer, "invoicesDataGridView_CellDoubleClick", grid, new DataGridViewCellEventArgs(0, row));
            Until(() => explorer.Controls.OfType<TransactionDetail>().Any());
            Assert.Equal("LABX-007", Session.Invoice.InvoiceNumber);
            // Pumps messages for three seconds so any late dialog from the editor's loading is
            // recorded before dialogs is checked.
            Until(Task.Delay(3000));
            Assert.Empty(dialogs);
        }

        [Fact]
        public void Invoices_are_searched_totalled_and_opened()
        {
            Control invoices = Open("Invoices");
            Assert.Equal(new[] { "INV24-00001" }, Typed(invoices, "semen"));
            var totals = Get<DataGridView>(invoices, "dgvSummary");
            // Columns 1 and 2 of row 0 hold the two invoice totals, which the search filters along
            // with the rows.
            Assert.Equal(("977.50", "127.50"), (totals[1, 0].Value, totals[2, 0].Value));
            Assert.Equal("977.50", totals[1, 4].Value);    // the balance: the invoice, less credits, payments and discounts
            Assert.Empty(Typed(invoices, "companyname:karoo"));
            // A search with no match resets the totals to zero rather than keeping the last
            // values.
            Assert.Equal(("0.00", "0.00"), (totals[1, 0].Value, totals[2, 0].Value));
            Assert.Equal(new[] { "INV24-00001" }, Typed(invoices, "companyname:boland"));

            Call(invoices, "invoicesDataGridView_CellDoubleClick", Get<DataGridView>(invoices, "invoicesDataGridView"), new DataGridViewCellEventArgs(0, 0));
            Until(() => invoices.Controls.OfType<TransactionDetail>().Any());
            // The first row of the filtered list opens the invoice whose key is 2.
            Assert.Equal(2L, Session.Invoice.InvoiceID);
            Until(Task.Delay(3000));
            Assert.Empty(dialogs);
        }

        /// <summary>
        /// Creates an estimate, adds the profile and one item, then records a morphology tally and
        /// checks the saved counts.
        /// </summary>
        [Fact]
        public void A_new_estimate_gets_the_morphology_profile_and_an_item_from_the_editors_search_and_the_tally_counts_its_lines()
        {
            // New Document asks for the type, the affiliate and the client: the first of each (Estimate, Head Office, Boland Stud).
            var picker = new System.Windows.Forms.Timer { Interval = 200 };
            // The timer is never stopped, so it answers all three prompts in turn, each as soon as
            // its first row is current.
            picker.Tick += (s, e) =>
            {
                var search = Application.OpenForms.OfType<Core.Forms.Search>().FirstOrDefault();
                if (search != null && Get<DataGridView>(search, "dgvResults").CurrentRow != null) Get<Button>(search, "btnOK").PerformClick();
            };
            picker.Start();
            Control launcher = Open("New Document");
            // The editor is searched for recursively, and the invoice counts as saved once it has
            // a key above zero.
            Until(() => FindEditor(launcher) != null && Session.Invoice?.InvoiceID > 0);
            picker.Dispose();
            TransactionDetail editor = FindEditor(launcher);
            long estimateID = Session.Invoice.InvoiceID;
            Assert.Equal(("EST", 3L), (Session.Invoice.TransactionType.Code, Session.Invoice.Client.ClientID));

            var items = Get<DataGridView>(editor, "dgvBillableItems");
            Func<string, int> search = text =>
            {
                var box = Get<Core.Forms.MyTextBox>(editor, "tbSearch");
                box.DelayedTextChangedTimeout = 1;
                box.Text = text;
                // Waits until every listed code starts with the first four letters of the text in
                // upper case, for example "semen" gives "SEME". This makes sure the old results
                // have been replaced, and it needs a text of at least four characters.
                Until(() => items.Rows.Cast<DataGridViewRow>().Any() && items.Rows.Cast<DataGridViewRow>().All(r => ((string)r.Cells["codeDataGridViewTextBoxColumn"].Value).StartsWith(text.ToUpper().Substring(0, 4))));
                return items.Rows.Count;
            };
            // Counts the estimate's lines that are not deleted, through a new context so the
            // database's current state is read.
            Func<int> lines = () => new DatabaseContext().Transactions.Count(t => t.Invoice.InvoiceID == estimateID && !t.IsDeleted);
            Assert.Equal(6, search("morf"));
            int profile = items.Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells["codeDataGridViewTextBoxColumn"].Value == "MORF").Index;
            // The Add cell on the profile's row adds the whole profile: five lines.
            Call(editor, "dgvBillableItems_CellClick", items, new DataGridViewCellEventArgs(items.Columns["Add"].Index, profile));
            Until(() => lines() == 5);
            Assert.Equal(1, search("semen"));
            Call(editor, "dgvBillableItems_CellDoubleClick", items, new DataGridViewCellEventArgs(0, 0));
            // The sixth line is the single item found by the second search; the estimate's stored
            // total is then 977.5.
            Until(() => lines() == 6 && new DatabaseContext().Invoices.Find(estimateID).Total == 977.5m);

            // Andrology > Morphology: one key press per cell counted, the counts saved as the dialog closes.
            var tally = new System.Windows.Forms.Timer { Interval = 200 };
            var shown = new List<string>();
            tally.Tick += (s, e) =>
            {
                var form = Application.OpenForms.OfType<Andrology.Forms.Morphology>().FirstOrDefault();
                var grid = form == null ? null : Get<DataGridView>(form, "dgvMorphology");
                // Waits for the dialog and its five rows before pressing any keys.
                if (grid == null || grid.Rows.Count < 5) return;
                tally.Stop();
                foreach (Keys key in new[] { Keys.D1, Keys.NumPad1, Keys.D2, Keys.D5, Keys.D9 })
                    Call(form, "dgvMorphology_KeyUp", grid, new KeyEventArgs(key));
                shown.AddRange(grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[0].Value + " " + r.Cells[1].Value));
                form.Close();
            };
            tally.Start();
            // Open returns only after the timer has closed the dialog, which the assertion right
            // after it relies on.
            Open("Morphology");
            tally.Dispose();
            Assert.Equal(new[] { "Normal sperm 2", "Head defects 1", "Midpiece defects 0", "Tail defects 0", "Cytoplasmic droplets 1" }, shown);
            // The counts are saved in row order under the group named "Morfologie".
            Until(() => string.Join(",", new DatabaseContext().Transactions.Where(t => t.Invoice.InvoiceID == estimateID && t.Group == "Morfologie")
                .OrderBy(t => t.DisplayOrder).Select(t => t.Value)) == "2,1,0,0,1");
            Assert.Empty(dialogs);
        }

        /// <summary>
        /// Searches depth-first and returns the first TransactionDetail found anywhere below the
        /// parent.
        /// </summary>
        private static TransactionDetail FindEditor(Control parent) =>
            parent.Controls.OfType<TransactionDetail>().FirstOrDefault() ?? parent.Controls.Cast<Control>().Select(FindEditor).FirstOrDefault(e => e != null);

        [Fact]
        public void Lab_result_facts_list_what_the_lab_report_route_wrote_and_search_and_refresh()
        {
            Control facts = Open("Lab Result Facts");
            var grid = Get<DataGridView>(facts, "dgvLabResultFact");
            var status = Get<Label>(facts, "lblLoading");
            // The list starts empty because no facts have been written yet.
            Until(() => status.Text == "-  Displaying 0 record(s)", () => status.Text);
            Func<string[]> rows = () => ((DataTable)grid.DataSource).Rows.Cast<DataRow>().Select(r => r["LabNumber"] + " " + r["TestCode"] + " " + r["ResultText"]).ToArray();

            // The call returns the number of facts written, as a string.
            Assert.Equal("3", Task.Run(() => Core.API.Laboratory.PopulateLabResultFact(3)).Result);
            Get<Button>(facts, "btnRefresh").PerformClick();
            Until(() => status.Text == "-  Displaying 3 record(s)", () => status.Text);
            // Refresh reloads from the database, so the three new facts show up.
            Assert.Equal(new[] { "LAB24-00001 EC 45", "LAB24-00001 PH 7.2", "LAB24-00001 ECOLI 0" }, rows());

            Get<TextBox>(facts, "tbSearch").Text = "micro";
            // The search narrows the list to the one ECOLI fact.
            Until(() => status.Text == "-  Displaying 1 record(s)", () => status.Text);
            Assert.Equal("3", Task.Run(() => Core.API.Laboratory.PopulateLabResultFact(4)).Result);
            Get<Button>(facts, "btnRefresh").PerformClick();
            // Refresh keeps the search, so the second call's facts add just one more matching row.
            Until(() => status.Text == "-  Displaying 2 record(s)", () => status.Text);
            Assert.Equal(new[] { "LAB24-00001 ECOLI 0", "LAB24-00002 ECOLI 12" }, rows());
            Assert.Empty(dialogs);
        }

        [Fact]
        public void Report_builder_writes_a_sites_results_in_the_date_range_to_a_workbook()
        {
            // Two interface results are inserted for the same site, one for each sample point, on
            // different days.
            Execute("INSERT INTO InterfaceResults (Machine, LabNumber, Code, Value, SessionName, Note, CreatedAt, Company_CompanyID) VALUES " +
                "('ICP', 'LAB24-00001', 'PH', '7.2', 'Dam inlet', 'KAROO', '2024-03-04 09:00:00', 1), ('ICP', 'LAB24-00002', 'PH', '6.9', 'Reservoir', 'KAROO', '2024-03-11 09:00:00', 1)");
            Assert.Equal("3", Task.Run(() => Core.API.Laboratory.PopulateLabResultFact(3)).Result);
            Assert.Equal("3", Task.Run(() => Core.API.Laboratory.PopulateLabResultFact(4)).Result);
            // The report asks for one site and one sample point only.
            var report = new ReportDefinition { Name = "Karoo dams", Sites = { new ReportSamplePoint { Site = "Karoo", SamplePoint = "Dam inlet" } } };
            string folder = (string)AppDomain.CurrentDomain.GetData("DataDirectory");
            var log = new List<string>();

            string path = Task.Run(() => ReportBuilderExcel.GenerateAsync(report, new DateTime(2024, 3, 1), new DateTime(2024, 4, 1), log.Add, Path.Combine(folder, "march.xlsx"))).Result;
            // Six facts fall in the range, but only the three of the selected sample point are
            // written, from row 4 on, under the headers on row 3.
            Assert.Contains("Fact rows in range: 6", log);
            using (var package = new ExcelPackage(new FileInfo(path)))
            {
                ExcelWorksheet sheet = package.Workbook.Worksheets.Single();
                Assert.Equal(("Karoo", "Karoo dams", "Test Code"), (sheet.Name, sheet.Cells[1, 1].Text, sheet.Cells[3, 6].Text));
                Assert.Equal(new[] { "KAROO Dam inlet LAB24-00001 EC 45", "KAROO Dam inlet LAB24-00001 PH 7.2", "KAROO Dam inlet LAB24-00001 ECOLI 0" },
                    Enumerable.Range(4, sheet.Dimension.End.Row - 3).Select(r => string.Join(" ", new[] { 1, 2, 4, 6, 10 }.Select(c => sheet.Cells[r, c].Text))));
                // The date column holds a real date value, not text.
                Assert.Equal(new DateTime(2024, 3, 4), sheet.Cells[4, 3].GetValue<DateTime>());
            }

            // A later start leaves the three rows out of range.
            path = Task.Run(() => ReportBuilderExcel.GenerateAsync(report, new DateTime(2024, 3, 5), new DateTime(2024, 4, 1), log.Add, Path.Combine(folder, "later.xlsx"))).Result;
            Assert.Contains("Fact rows in range: 3", log);
            using (var package = new ExcelPackage(new FileInfo(path)))
                Assert.Equal(3, package.Workbook.Worksheets.Single().Dimension.End.Row);
        }
    }
}
