/*
 * Tests the documents module end to end against a freshly created, seeded database. xUnit builds a
 * new TransactionsTests instance for each test, so the constructor rebuilds the data and refills
 * the static Session with the company, user, affiliate, client and setting that the code under
 * test reads. The NewDocument and Add helpers look up a type or item by code in a short-lived
 * context and then call the invoice class. Assertions reopen a fresh DatabaseContext, so they see
 * only what was saved. The UI tests show real WinForms controls and pump messages until data
 * arrives, and StatementScreenTests drives the Statements screen against a local API server.
 */
using System;
using System.Data;
using System.Data.Entity;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Brimemex.Core.Classes;
using Brimemex.Core.Entities;
using Brimemex.Transactions.Classes;
using Brimemex.Transactions.Controls;
using OfficeOpenXml;
using Xunit;
using Invoice = Brimemex.Core.Entities.Invoice;
using InvoiceClass = Brimemex.Transactions.Classes.Invoice;
using Helpers = Brimemex.Core.Classes.Helpers;
using Laboratory = Brimemex.Transactions.Classes.Laboratory;

namespace Brimemex.Tests
{
    /// <summary>
    /// Brimemex.Transactions: documents (new, items, profiles, totals, numbering, conversion), the
    /// calculation engine, the explorer's search SQL, the statement run's data, the profile test
    /// bench's store, the report builder's keys and the Spire.Xls stand-in, on the seeded company.
    /// </summary>
    [Collection("Database")]
    public class TransactionsTests
    {
        /// <summary>
        /// Session is static and outlives each test instance, so every field the tests rely on is
        /// set again here after the database is recreated.
        /// </summary>
        public TransactionsTests()
        {
            // Runs before anything else, because the lookups below need the seeded rows to exist.
            DatabaseTests.CreateDatabase(seed: true);
            using (var db = new DatabaseContext())
            {
                Session.Company = db.Companies.Find(1L);
                Session.User = db.Users.First();
                Session.Affiliate = db.Affiliates.Find(1L);
                Session.Client = db.Clients.Find(2L);
                Session.Setting = db.Settings.First();
            }
            // Cleared so a document left by an earlier test cannot satisfy the first test's
            // Assert.Same on Session.Invoice.
            Session.Invoice = null;
        }

        /// <summary>
        /// Resolves the transaction type's ID from its code and passes it to CreateNewInvoice.
        /// Single throws if the code is missing or duplicated.
        /// </summary>
        private static Task<Invoice> NewDocument(string code)
        {
            using (var db = new DatabaseContext())
            {
                // The type is looked up by Code rather than by a fixed ID, so tests do not depend
                // on the order in which types were seeded.
                long typeID = db.TransactionTypes.Single(t => t.Code == code).TransactionTypeID;
                return InvoiceClass.CreateNewInvoice("", false, null, null, null, 1, 1, typeID, 2, "admin");
            }
        }

        /// <summary>
        /// The item is read in its own context, which is disposed before AddItem runs. The returned
        /// array's first element is read as 2 by the second item added to a document.
        /// </summary>
        private static async Task<int?[]> Add(Invoice invoice, string code, decimal quantity, string group = null)
        {
            BillableItem item;
            using (var db = new DatabaseContext())
                item = db.BillableItems.Single(b => b.Code == code);
            // The group argument goes last. It is null unless a caller passes one.
            return await InvoiceClass.AddItem(item, quantity, "", false, null, 1, 1, 2, invoice.InvoiceID, invoice.TransactionType.TransactionTypeID, "admin", null, null, null, group);
        }

        [Fact]
        public async Task New_document_takes_the_next_number_of_its_kind_its_pattern_and_a_view_token()
        {
            Invoice invoice = await NewDocument("INV");
            Assert.Same(invoice, Session.Invoice);
            using (var db = new DatabaseContext())
            {
                var doc = await db.Invoices.FindAsync(invoice.InvoiceID);
                var setting = await db.Settings.FirstAsync(s => s.Company.CompanyID == 1);
                // The numeric part must equal the counter in the company's settings as read after
                // the document was created.
                Assert.Equal(setting.InvoiceNumber, doc.InvoiceNumberNumeric);
                Assert.False(string.IsNullOrEmpty(doc.InvoiceNumber));
                // The view token is the MD5 of the lowercased, trimmed number combined with the
                // document's own salt. It is recomputed here and compared to the stored Hash.
                Assert.Equal(Helpers.CalculateMD5Hash(doc.InvoiceNumber.ToLower().Trim(), doc.Salt), doc.Hash);
                Assert.Equal(2, doc.Client.ClientID);
                // The lab case registration gives its copy the contact, then saves that copy.
                InvoiceClass.AssignContactToInvoice(doc);
                // The save is what checks that the contact assignment holds on the tracked copy
                // read from this context.
                await db.SaveChangesAsync();
                Assert.Equal("thandi@karoowater.example", doc.RecipientEmail);
            }
        }

        [Fact]
        public async Task Items_are_added_in_order_and_the_document_is_totalled_with_tax()
        {
            Invoice invoice = await NewDocument("INV");
            await Add(invoice, "PH", 1);
            int?[] second = await Add(invoice, "ECOLI", 2);
            // A first element of 2 shows that the second call placed its line after the first one.
            Assert.Equal(2, second[0]);

            // The true flag is passed on the totals call. The returned document carries Subtotal,
            // TaxRate and Total.
            Invoice totalled = await InvoiceClass.CalculateInvoiceTotals(invoice, true);
            // The subtotal of 620 is one PH plus two ECOLI, where the ECOLI line alone totals 500
            // (see below). That leaves 120 for PH.
            Assert.Equal(620m, totalled.Subtotal);
            // Tax is a percentage of the subtotal. For example, a rate of 15 gives 620 × 1.15 =
            // 713.
            Assert.Equal(620m * (1 + totalled.TaxRate / 100m), totalled.Total);
            using (var db = new DatabaseContext())
            {
                var lines = db.Transactions.Where(t => t.Invoice.InvoiceID == invoice.InvoiceID).OrderBy(t => t.DisplayOrder).ToList();
                Assert.Equal(new[] { "PH", "ECOLI" }, lines.Select(l => l.BillableItemCode));
                Assert.Equal(500m, lines[1].Total);
            }
        }

        [Fact]
        public async Task A_profile_adds_each_of_its_items()
        {
            using (var db = new DatabaseContext())
            {
                // Builds a profile from scratch so the test does not rely on any seeded profile.
                // Its two children point at seeded items 1 and 2.
                var profile = new BillableItem { Code = "WATERP", Description = "Water profile", IsProfile = true, Company = db.Companies.Find(1L) };
                db.BillableItems.Add(profile);
                db.ProfileItems.Add(new ProfileItem { BillableItem = profile, ChildItemReferenceID = 1, DisplayOrder = 1, Quantity = 1, CreatedAt = DateTime.Now });
                db.ProfileItems.Add(new ProfileItem { BillableItem = profile, ChildItemReferenceID = 2, DisplayOrder = 2, Quantity = 1, CreatedAt = DateTime.Now });
                db.SaveChanges();
            }
            // Uses the LAB type, since the profile lines must carry a group.
            Invoice invoice = await NewDocument("LAB");
            long profileID;
            using (var db = new DatabaseContext())
                profileID = db.BillableItems.Single(b => b.Code == "WATERP").BillableItemID;

            // The last argument is the group label. The test expects every child line to carry it.
            await InvoiceClass.AddProfile(profileID, null, invoice.InvoiceID, "admin", "Sample 1");

            using (var db = new DatabaseContext())
            {
                var lines = db.Transactions.Where(t => t.Invoice.InvoiceID == invoice.InvoiceID).OrderBy(t => t.DisplayOrder).ToList();
                // The order follows each ProfileItem's DisplayOrder, which is 1 for PH and 2 for
                // EC.
                Assert.Equal(new[] { "PH", "EC" }, lines.Select(l => l.BillableItemCode));
                Assert.All(lines, l => Assert.Equal("Sample 1", l.Group));
            }
        }

        [Fact]
        public async Task The_calculation_engine_works_out_a_formula_from_the_documents_values()
        {
            Invoice invoice = await NewDocument("LAB");
            await Add(invoice, "PH", 1);
            await Add(invoice, "EC", 1);
            await Add(invoice, "ECOLI", 1);
            using (var db = new DatabaseContext())
            {
                var lines = db.Transactions.Where(t => t.Invoice.InvoiceID == invoice.InvoiceID).ToList();
                // Values are stored as strings, and the engine must parse them as numbers.
                lines.Single(l => l.BillableItemCode == "PH").Value = "7";
                lines.Single(l => l.BillableItemCode == "EC").Value = "3";
                // The calculation is a list of target->expression pairs separated by semicolons.
                // With PH 7 and EC 3, Value becomes 7 + 3 = 10 and QC becomes 7 × 2 = 14.
                lines.Single(l => l.BillableItemCode == "ECOLI").Calculation = "Value->PH + EC;QC->PH * 2";
                db.SaveChanges();
            }

            // Runs over every line of the document by its ID. A successful run is reported on the
            // returned Calculation.
            Calculation result = await Laboratory.Calculations(invoice.InvoiceID, null);

            Assert.True(result.IsCalculationSuccessful);
            using (var db = new DatabaseContext())
            {
                var ecoli = db.Transactions.Single(t => t.Invoice.InvoiceID == invoice.InvoiceID && t.BillableItemCode == "ECOLI");
                // Parsed back to decimals so the test does not depend on how the result was
                // formatted.
                Assert.Equal(10m, decimal.Parse(ecoli.Value));
                Assert.Equal(14m, decimal.Parse(ecoli.QualityControl));
            }
        }

        [Fact]
        public async Task A_pro_forma_converts_into_an_invoice_with_an_invoice_number()
        {
            Invoice invoice = await NewDocument("PRO");
            // Converts the existing row in place from the PRO code to the INV code. The same
            // InvoiceID is then read back.
            await new InvoiceClass().ConvertInvoice(invoice.InvoiceID, "PRO", "INV", null);
            using (var db = new DatabaseContext())
            {
                var doc = await db.Invoices.FindAsync(invoice.InvoiceID);
                Assert.Equal("INV", doc.TransactionType.Code);
                Assert.False(doc.IsProforma);
                // A pro forma's number is not asserted here. The conversion must leave a positive
                // invoice number.
                Assert.True(doc.InvoiceNumberNumeric > 0);
            }
        }

        [Fact]
        public void The_explorer_search_sql_finds_documents_by_a_test_value_and_a_description()
        {
            // The search SQL runs on the server started here and is stopped when the block ends.
            using (DatabaseTests.StartSqlServer())
            {
                // Returns a SELECT of invoice IDs, not rows. The caller embeds it inside IN (...),
                // and the last argument is the comparison operator.
                string byValue = InvoiceClass.GetInvoiceIDsSQLFromTestValue("ECOLI", "Not detected", 1, "=");
                DataTable found = Helpers.GetDataTableAsync("SELECT * FROM InvoiceGrid WHERE InvoiceID IN (" + byValue + ")").Result;
                Assert.Equal(1L, Convert.ToInt64(found.Rows.Cast<DataRow>().Single()["InvoiceID"]));

                // A LIKE search on the line description, which in the seed matches only document
                // 2.
                string byDescription = InvoiceClass.GetInvoiceIDsSQLFromTransactionDescription("semen", 1, "LIKE");
                found = Helpers.GetDataTableAsync("SELECT * FROM InvoiceGrid WHERE InvoiceID IN (" + byDescription + ")").Result;
                Assert.Equal(2L, Convert.ToInt64(found.Rows.Cast<DataRow>().Single()["InvoiceID"]));

                // A quote in the value stays inside the SQL literal.
                string quoted = InvoiceClass.GetInvoiceIDsSQLFromTestValue("PH", "x' OR '1'='1", 1, "=");
                // Zero rows shows the quote was kept as data. Had it closed the literal, the OR
                // would match every document.
                Assert.Equal(0, Helpers.GetDataTableAsync("SELECT * FROM InvoiceGrid WHERE InvoiceID IN (" + quoted + ")").Result.Rows.Count);
            }
        }

        [Fact]
        public async Task The_statement_run_reads_the_affiliates_aged_balances()
        {
            // The seed's age analysis: Boland Stud owes 977.50, over 120 days old.
            using (var statement = new Statement())
            {
                // The seed puts exactly one client's balance on the statement run, so Single is
                // expected to succeed.
                DataTable data = await statement.GetDataAsync("", true);
                DataRow row = data.Rows.Cast<DataRow>().Single();
                // A local function declared at the end of the method can be called before its
                // declaration in C#.
                Assert.Equal(db3ClientNumber(), row["ClientNumber"]);
                Assert.Equal(977.5m, row["TotalAmount"]);
                // The total equals the over-120-days bucket because the whole balance sits in that
                // oldest bucket.
                Assert.Equal(977.5m, row["OneTwentyPlus"]);
            }

            string db3ClientNumber() { using (var db = new DatabaseContext()) return db.Clients.Find(3L).ClientNumber; }
        }

        [Fact]
        public void The_profile_test_bench_store_keeps_seeds_and_round_trips_a_bundle()
        {
            var seeds = new System.Collections.Generic.List<SeedEntry> { new SeedEntry { ProfileCode = "WATERP", ItemCode = "PH", InputValue = "7", KnownAnswer = "7" } };
            // Saved and then reloaded through the store, so the assertion reads the persisted copy
            // rather than the list in memory.
            ProfileTestBenchStore.SaveSeeds(seeds);
            Assert.Equal("7", ProfileTestBenchStore.LoadSeeds().Single().InputValue);

            // The GUID in "N" format (32 hex digits, no hyphens) keeps the file name unique across
            // runs.
            string file = Path.Combine(Path.GetTempPath(), "bench-" + Guid.NewGuid().ToString("N") + ".json");
            ProfileTestBenchStore.ExportBundle(file, new[] { new SavedProfile { Code = "WATERP", BillableItemId = 6 } }, seeds, false);
            // The import must return the profile and seed exactly as exported.
            BenchBundle bundle = ProfileTestBenchStore.ImportBundle(file);
            Assert.Equal("WATERP", bundle.Profiles.Single().Code);
            Assert.Equal("PH", bundle.Seeds.Single().ItemCode);

            // Creates a project whose folder then receives results.json when SaveResults is
            // called.
            var store = ProfileTestBenchStore.CreateNew(new ProjectMeta { CompanyId = 1 });
            // GetOrAddProfile returns the profile entry, and the item result is added to its Items
            // list before saving.
            store.GetOrAddProfile("WATERP", "Water profile", 6, 10).Items.Add(new ItemResult { Code = "PH", Result = "Pass" });
            store.SaveResults();
            // Checks the raw JSON for the quoted string, so the result is written as a string
            // value.
            Assert.Contains("\"Pass\"", File.ReadAllText(Path.Combine(store.ProjectFolder, "results.json")));
        }

        [Fact]
        public void Report_builder_keys_ignore_case_and_spacing()
        {
            // The key is trimmed, inner runs of spaces become one, and letters are uppercased, so
            // "  dam   Inlet " becomes "DAM INLET".
            Assert.Equal("DAM INLET", ReportBuilderStore.Normalize("  dam   Inlet "));
        }

        [Fact]
        public void A_spreadsheet_converts_into_a_pdf()
        {
            string xlsx = Path.Combine(Path.GetTempPath(), "sheet-" + Guid.NewGuid().ToString("N") + ".xlsx");
            // Builds a one-sheet workbook with EPPlus, whose cell indexes start at 1.
            using (var package = new ExcelPackage())
            {
                var ws = package.Workbook.Worksheets.Add("Results");
                ws.Cells[1, 1].Value = "pH";
                ws.Cells[1, 2].Value = 7.2;
                package.SaveAs(new FileInfo(xlsx));
            }

            // The result is a Uri, and LocalPath turns it back into a file path for reading.
            Uri pdf = Brimemex.Transactions.Classes.Helpers.ConvertXLStoPDF(xlsx);

            Assert.NotNull(pdf);
            byte[] bytes = File.ReadAllBytes(pdf.LocalPath);
            // Every PDF file begins with the four ASCII bytes %PDF, so this checks the output's
            // format and not just that a file exists.
            Assert.Equal("%PDF", System.Text.Encoding.ASCII.GetString(bytes, 0, 4));
        }

        [Fact]
        public void The_billable_item_list_shows_the_companys_items()
        {
            using (var form = new Form())
            {
                // The control fills its grid asynchronously after it is shown, so the rows are
                // polled for rather than read at once.
                var list = new BillableItems { Dock = DockStyle.Fill };
                form.Controls.Add(list);
                form.Show();
                var grid = list.Controls.OfType<DataGridView>().Single();
                DateTime until = DateTime.Now.AddSeconds(20);
                // DoEvents lets queued UI messages and continuations run on this thread. Sleep
                // keeps the loop from spinning flat out, and the loop gives up after 20 seconds.
                while (grid.Rows.Count == 0 && DateTime.Now < until) { Application.DoEvents(); System.Threading.Thread.Sleep(20); }
                // The count of 11 is the number of seeded billable items for the company.
                Assert.Equal(11, grid.Rows.Count);
            }
        }

        [Fact]
        public async Task The_document_editor_shows_a_new_documents_lines_as_they_are_added()
        {
            // The editor lazy-loads the session's document, so its context stays open, as the menu's does.
            var db = new DatabaseContext();
            // The document is fetched again through the context that stays open, so its lazy
            // navigation properties can still load.
            Session.Invoice = db.Invoices.Find((await NewDocument("INV")).InvoiceID);
            Session.Client = Session.Invoice.Client;
            Session.TransactionType = Session.Invoice.TransactionType;
            // The editor reads Session.Developer, which is deserialized from the setting's JSON.
            Session.Developer = Newtonsoft.Json.JsonConvert.DeserializeObject(Session.Setting.Developer);
            using (var form = new Form { Width = 1280, Height = 800 })
            {
                var detail = new TransactionDetail { Dock = DockStyle.Fill };
                form.Controls.Add(detail);
                form.Show();
                var grid = (DataGridView)detail.Controls.Find("dgvTransactions", true).Single();
                var label = detail.Controls.Find("lblTransactionType", true).Single();
                // A BindingSource given a Type has columns but no rows, so the wait lasts until it
                // is bound to a real list.
                WaitFor(() => label.Text.Contains("Invoice") && grid.DataSource is BindingSource source && !(source.DataSource is Type));
                // The first list was empty; a reload binds EF's proxies, and each column still shows its own property.
                await Add(Session.Invoice, "EC", 1);
                // Reloads after the line is saved, so the grid's first row must be the new EC
                // line.
                await detail.LoadTransactions(false, false);
                Assert.Equal("EC", grid.Rows[0].Cells["BillableItemCode"].Value);
            }
        }

        /// <summary>
        /// Polls for up to 20 seconds, pumping messages, then asserts once more. A timeout
        /// therefore fails with the condition's latest result.
        /// </summary>
        private static void WaitFor(Func<bool> condition)
        {
            DateTime until = DateTime.Now.AddSeconds(20);
            while (!condition() && DateTime.Now < until) { Application.DoEvents(); System.Threading.Thread.Sleep(20); }
            Assert.True(condition());
        }

        [Fact]
        public async Task Lab_report_tokens_check_a_result_against_its_limits_without_a_detection_limit_phrase()
        {
            using (var db = new DatabaseContext())
            {
                // Turns on limit checking for item 1 so the :CHECK token is produced.
                db.BillableItems.Find(1L).IsLimitWarningEnabled = true;
                await db.SaveChangesAsync();
            }
            // LAB24-00001's pH of 7.2 lies within 6.5 to 8.5; pH has no detection-limit phrase.
            var excelTokens = await ExcelInterop.CreateTransactionDictionaryForReference(3, Languages.English, "");
            Assert.Equal("7.2", excelTokens.Single(t => t.Key == "PH:CHECK").Value);
            var openXmlTokens = await OpenXMLExcel.CreateTransactionDictionaryForReference(3, Languages.English, "");
            Assert.Equal("7.2", openXmlTokens.Single(t => t.Key == "PH:CHECK").Value);
        }

        [Fact]
        public void The_sheet_inspector_shows_a_workbooks_cells()
        {
            string xlsx = Path.Combine(Path.GetTempPath(), "inspect-" + Guid.NewGuid().ToString("N") + ".xlsx");
            using (var package = new ExcelPackage())
            {
                package.Workbook.Worksheets.Add("Results").Cells[2, 3].Value = "Dam inlet";
                package.SaveAs(new FileInfo(xlsx));
            }
            using (var inspector = new SheetInspector())
            {
                // The single sheet becomes the one shown. Its name is exposed as SheetName.
                inspector.LoadWorkbook(xlsx);
                var grid = inspector.Controls.OfType<DataGridView>().First();
                Assert.Equal("Results", inspector.SheetName);
                Assert.Contains(grid.Rows.Cast<DataGridViewRow>().SelectMany(r => r.Cells.Cast<DataGridViewCell>()), c => "Dam inlet".Equals(c.Value));

                // An edit saved to another file, then saved: the working copy gets it too.
                grid.Rows[1].Cells[2].Value = "Dam outlet";
                inspector.SaveAs(Path.ChangeExtension(xlsx, ".copy.xlsx"));
                inspector.Save();
                // Reads the file at FilePath, which Save wrote after the SaveAs.
                using (var package = new ExcelPackage(new FileInfo(inspector.FilePath)))
                    Assert.Equal("Dam outlet", package.Workbook.Worksheets["Results"].Cells[2, 3].Text);

                // A file that cannot be opened leaves the shown workbook saveable.
                Assert.ThrowsAny<IOException>(() => inspector.LoadWorkbook(xlsx + ".missing"));
                // The failed load must not replace the loaded workbook, so this save still
                // succeeds and OriginalFilePath keeps its first value.
                inspector.Save();
                Assert.Equal(xlsx, inspector.OriginalFilePath);
            }
        }

        [Fact]
        public void The_site_picker_lists_the_seeded_sites_and_sample_points()
        {
            long karoo;
            // The site is found by its dropdown key rather than by an ID.
            using (var db = new DatabaseContext())
                karoo = db.Dropdowns.Single(d => d.Key == "site-karoo").DropdownID;
            using (var picker = new Brimemex.Transactions.Forms.SitePickerForm(new ReportDefinition { SiteDropdownEntryId = karoo }))
            {
                picker.Show();
                var tree = picker.Controls.OfType<TreeView>().Single();
                WaitFor(() => tree.GetNodeCount(true) > 0);
                // Flattens the top-level nodes and their direct children, which is enough to reach
                // the sample points under each site.
                var texts = tree.Nodes.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(n.Nodes.Cast<TreeNode>())).Select(n => n.Text).ToList();
                Assert.Contains(texts, t => t.Contains("Dam inlet"));
            }
        }
    }

    /// <summary>Brimemex.Transactions' Statements screen from a session with no affiliate, as sign-in leaves it.</summary>
    [Collection("Database")]
    public class StatementScreenTests : ScreenTests
    {
        [Fact]
        public void Send_statements_asks_for_the_affiliate_and_queues_the_owing_clients_statement()
        {
            // This class sets up inside the test because the session must have no affiliate,
            // unlike TransactionsTests' constructor.
            DatabaseTests.CreateDatabase(seed: true);
            // Runs the host SQL script against the database file in the app domain's DataDirectory
            // before any session lookups.
            Execute(Path.Combine((string)AppDomain.CurrentDomain.GetData("DataDirectory"), "brimemex.db"), File.ReadAllText(DatabaseTests.RepositoryFile("stubs/api/host.sql")));
            using (var db = new DatabaseContext())
            {
                Session.User = db.Users.Single(u => u.UserName == "admin");
                Session.Company = db.Companies.Find(1L);
                Session.Setting = db.Settings.First(s => s.Company.CompanyID == 1);
            }
            Session.Affiliate = null;
            // The server listens on the port from the configured WebAPIPath, so the configured URL
            // reaches it.
            using (var server = new Brimemex.Stubs.Api.ApiServer(new Uri(System.Configuration.ConfigurationManager.AppSettings["WebAPIPath"]).Port))
            {
                server.Start();
                Session.WebAPIPath = server.BaseAddress;
                Session.UserName = "admin";
                Session.Password = "brimemex";
                Statement statement = Show<Statement>();

                // Cancelled in the affiliate search: nothing is listed or sent.
                picks.Enqueue(null);
                Field<Button>(statement, "btnSendStatements").PerformClick();
                Until(() => boxes.Any(b => b.Contains("No affiliate was chosen.")));
                Assert.Null(Session.Affiliate);

                picks.Enqueue("Head Office");
                Field<Button>(statement, "btnSendStatements").PerformClick();
                // Waits until a payload is stored and the activity indicator form has closed, so
                // the screen's work has finished before the server is disposed.
                Until(() => new DatabaseContext().NotificationPayloads.Any() && !Application.OpenForms.Cast<Form>().Any(f => f.GetType().Name == "ActivityIndicator"));
            }
            Assert.Contains(boxes, b => b.Contains("send 1 statements on behalf of Head Office"));
            using (var db = new DatabaseContext())
            {
                NotificationPayload payload = db.NotificationPayloads.Single();
                // Comparing one tuple checks the client, subject and sender in a single assertion.
                Assert.Equal((3L, "Documents from Brimemex Demo Laboratory", "lab@brimemex.example"), (payload.Client.ClientID, payload.Subject, payload.FromAddress));
                Assert.StartsWith("http", payload.URLLink1);
                Assert.Contains("Your statement for this month is ready.", payload.HTMLBody);
                Assert.Contains(">View statement</a>", payload.HTMLBody);
            }
        }
    }
}
