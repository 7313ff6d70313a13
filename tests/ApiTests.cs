/*
 * Tests the client's own API wrappers, forms and report code against the in-process ApiServer.
 * Each test's constructor builds a fresh seeded SQLite database, adds the host's tables, starts
 * the server and fills the static Session with the admin's credentials. Every test therefore
 * starts from the same rows and the same signed-in state, and Dispose stops the server. Execute
 * writes straight to the same file that DatabaseContext reads. Most bodies run on the thread pool
 * through Run. Those whose awaits must resume on a Windows Forms thread are driven by Pump
 * instead. The "Database" collection makes xUnit run these tests one after another with the other
 * tests of that collection, which share the data directory.
 */
extern alias app;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Brimemex.Core.API;
using Brimemex.Core.Entities;
using Brimemex.Stubs.Api;
using Newtonsoft.Json;
using Xunit;

namespace Brimemex.Tests
{
    /// <summary>
    /// The web API replacement (stubs/api), run in-process on its App.config port against a fresh seeded
    /// database, called through the client's own code.
    /// </summary>
    [Collection("Database")]
    public partial class ApiTests : IDisposable
    {
        /// <summary>
        /// Owned by this test instance and disposed in Dispose, so the port is free again for the
        /// next test's constructor.
        /// </summary>
        private readonly ApiServer server;
        /// <summary>
        /// Full path of brimemex.db, used for raw SQL here and for the Data Source prefix that the
        /// connection-string test expects.
        /// </summary>
        private readonly string databaseFile;

        public ApiTests()
        {
            // The database tests' own builder (schema.sql + seed.sql in a new |DataDirectory|), then the host's tables.
            DatabaseTests.CreateDatabase(seed: true);
            // Read only after CreateDatabase has pointed DataDirectory at its new folder; read
            // earlier, it would name the previous test's file.
            databaseFile = Path.Combine((string)AppDomain.CurrentDomain.GetData("DataDirectory"), "brimemex.db");
            // Runs the whole script as one non-query command, so every statement in host.sql
            // executes on this single connection.
            Execute(File.ReadAllText(DatabaseTests.RepositoryFile("stubs/api/host.sql")));

            // On the port App.config names, where the settings of the services it stands in for (ConvertAPIPath) point.
            server = new ApiServer(new Uri(System.Configuration.ConfigurationManager.AppSettings["WebAPIPath"]).Port);
            // Started before BaseAddress is copied into Session, so the client code never holds
            // the address of a server that is not listening.
            server.Start();

            // Session is static and shared by all tests, so each field the client code reads is
            // reset here; a test that changes one (such as the password) affects only itself.
            Session.WebAPIPath = server.BaseAddress;
            Session.UserName = "admin";
            Session.Password = "brimemex";
            Session.User = new Core.Entities.User { UserID = 1, UserName = "admin" };
        }

        /// <summary>
        /// Frees the port, which the next test's constructor binds again.
        /// </summary>
        public void Dispose() => server.Dispose();

        private void Execute(string sql, params object[] values)
        {
            using (var connection = new SQLiteConnection("Data Source=" + databaseFile))
            using (var command = connection.CreateCommand())
            {
                connection.Open();
                command.CommandText = sql;
                for (int i = 0; i < values.Length; i++) command.Parameters.AddWithValue("@p" + i, values[i]);
                command.ExecuteNonQuery();
            }
        }

        /// <summary>Runs a test body on the thread pool: its awaits never move the test runner's own thread.</summary>
        private static void Run(Func<Task> body) => Task.Run(body).GetAwaiter().GetResult();

        /// <summary>
        /// Builds its own HttpClient instead of using Session, so a test can send any password; a
        /// new client is made for each call.
        /// </summary>
        private static async Task<HttpResponseMessage> GetWithChallenge(string route, string password)
        {
            // As AuthenticationForm does: credentials are sent only after the 401 challenge.
            var client = new HttpClient(new HttpClientHandler { Credentials = new NetworkCredential("admin", password) });
            return await client.GetAsync(Session.WebAPIPath + "/" + route);
        }

        /// <summary>
        /// Three cache rows are inserted, one of them for user 2. The login bundle must return only
        /// user 1's two terms, in the asserted order rather than the order of insertion. The
        /// separate GetSearchCache call must agree with a count of two.
        /// </summary>
        [Fact]
        public void Core_clients_read_the_login_bundle_search_cache_and_menu() => Run(async () =>
        {
            Execute("INSERT INTO SearchCaches (UserID, SearchTerm) VALUES (1, 'Karoo'), (1, 'Boland'), (2, 'other user')");
            var bundle = await Core.API.User.DesktopLogin();
            Assert.Equal(1L, bundle.Setting.Company.CompanyID);
            Assert.Equal("Clients", bundle.GUIDictionary["Clients"]);
            Assert.Equal(new[] { "Boland", "Karoo" }, bundle.SearchCache.Select(c => c.SearchTerm));
            Assert.Equal(2, (await Core.API.User.GetSearchCache()).Count);

            // The company must be in Session before the menu is fetched. The fetched list must
            // then be the very object stored in Session.MenuItems, which is checked by reference.
            using (var db = new DatabaseContext()) Session.Company = db.Companies.Find(1L);
            List<MenuItem> menu = await Menu.RefreshDesktopMenuAsync();
            // Single throws if either label is missing or repeated, so the test also proves that
            // exactly one Transactions entry and one Invoices entry exist.
            MenuItem invoices = menu.Single(m => m.Label == "Transactions").SubMenus.Single(m => m.Label == "Invoices");
            Assert.Equal("Brimemex.Transactions.Controls.TransactionsList", invoices.ClassName);
            Assert.Equal(Types.Control, invoices.Type);
            Assert.Equal("INV", invoices.Parameter);
            Assert.Same(menu, Session.MenuItems);
        });

        /// <summary>Runs the form's messages until the task is done (its awaits resume on the form's thread).</summary>
        private static void Pump(Task task)
        {
            // Caps the loop at 60 seconds of message pumping. GetResult then rethrows the task's
            // exception, so a failure inside the form code fails the test with its own error.
            var clock = System.Diagnostics.Stopwatch.StartNew();
            while (!task.IsCompleted && clock.Elapsed < TimeSpan.FromSeconds(60)) System.Windows.Forms.Application.DoEvents();
            task.GetAwaiter().GetResult();
        }

        [Fact]
        public void Sign_in_form_fills_the_session_and_the_main_window_draws_its_menu()
        {
            // menu.sql must be loaded before sign-in, because a successful sign-in fills
            // Session.MenuItems from it and the main window below draws from that list.
            Execute(File.ReadAllText(DatabaseTests.RepositoryFile("stubs/menu.sql")));
            using (var form = new Brimemex.Authentication.AuthenticationForm())
            {
                // Reset first, so the single wrong attempt is expected to take the counter from 0
                // to exactly 1.
                Session.FailedLoginAttempts = 0;
                Pump(form.ValidateUser("admin", "wrong", false));
                Assert.Equal(1, Session.FailedLoginAttempts);
                Assert.False(Session.User.IsAuthenticated);

                Pump(form.ValidateUser("admin", "brimemex", false));
                Assert.True(Session.User.IsAuthenticated);
                Assert.Equal(1L, Session.Company.CompanyID);
                // The session's settings must be loaded by the successful sign-in; the highlight
                // colour is checked as the stored comma-separated RGB text.
                Assert.Equal("0,136,204", Session.Setting.HighlightColour);
            }

            using (var main = new app::Brimemex.Application.Forms.ApplicationForm())
            {
                // panMenu is private, so it is read by reflection; GetField returns null if the
                // field is renamed, and the test then fails with a null reference.
                var menu = (System.Windows.Forms.Control)typeof(app::Brimemex.Application.Forms.ApplicationForm)
                    .GetField("panMenu", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(main);
                var entries = menu.Controls.Cast<app::Brimemex.Controls.SubMenuItem>().ToList();
                // Declared as null first so that the lambda can call itself. Each item counts 1
                // plus all of its descendants, and a null SubMenus counts as empty. Two top items,
                // one of them with three children, give 2 + 3 = 5 entries in the panel.
                Func<List<MenuItem>, int> count = null;
                count = items => items.Sum(i => 1 + count(i.SubMenus ?? new List<MenuItem>()));
                Assert.Equal(count(Session.MenuItems), entries.Count);
                var settings = entries.Single(e => e.Label == "System Settings");
                Assert.Equal("Brimemex.Core.Controls.SystemSettings", settings.ClassName);
                Assert.Equal(app::Brimemex.Controls.Types.Control, settings.Type);
            }
        }

        [Fact]
        public void Sign_in_code_gets_the_connection_string_through_session_and_decrypt() => Run(async () =>
        {
            // The sign-in code gets the string from the API and decrypts it. StartsWith allows
            // further options after the database path.
            string connection = await Brimemex.Authentication.Classes.Database.GetConnectionSession(false);
            Assert.StartsWith("Data Source=" + databaseFile, connection);
        });

        [Fact]
        public void Wrong_password_gets_401() => Run(async () =>
        {
            // The raw request proves that the server refuses the challenge. DesktopLogin then
            // proves that the client surfaces a 401 as an ApiException carrying that status.
            Assert.Equal(HttpStatusCode.Unauthorized, (await GetWithChallenge("user/info", "wrong")).StatusCode);

            Session.Password = "wrong";
            ApiException refused = await Assert.ThrowsAsync<ApiException>(() => Core.API.User.DesktopLogin());
            Assert.Equal(HttpStatusCode.Unauthorized, refused.StatusCode);
        });

        [Fact]
        public void Menu_designer_adds_moves_permits_and_deletes_a_page() => Run(async () =>
        {
            // KeyWords holds "key:value" lines; the tree read later maps "class:X" to ClassName
            // "X".
            int id = await Menu.SaveTabAsync(new MenuTabSaveRequest { ParentId = 101, TabName = "Reports", Title = "Reports", KeyWords = "class:X\ntype:Form" });
            // AfterTabID 0 puts the page first among 104's children, which is why "Reports" is
            // expected before "Straws".
            await Menu.MoveTabAsync(new MenuMoveRequest { TabID = id, NewParentId = 104, AfterTabID = 0 });
            int roleID = (await Menu.GetRolesAsync()).Single(r => r.RoleName == "Desktop Users").RoleID;
            await Menu.SetPermissionsAsync(new MenuPermissionRequest { TabID = id, RoleIDs = { roleID }, UserIDs = { 1 } });

            MenuTab andrology = (await Menu.GetTreeAsync()).Single(t => t.TabID == 104);
            Assert.Equal(new[] { "Reports", "Straws" }, andrology.Children.Select(t => t.TabName));
            Assert.Equal("X", andrology.Children[0].ClassName);
            MenuPermissions permissions = await Menu.GetPermissionsAsync(id);
            Assert.Equal(new[] { roleID }, permissions.RoleIDs);
            Assert.Equal("admin", permissions.Users.Single().Username);
            Assert.Equal("admin", (await Menu.SearchUsersAsync("adm")).Single().Username);

            await Menu.DeleteTabAsync(id);
            // Only the children of top-level tabs are searched, which is where the moved page
            // lived.
            Assert.DoesNotContain((await Menu.GetTreeAsync()).SelectMany(t => t.Children), t => t.TabID == id);
        });

        [Fact]
        public void Billable_items_are_looked_up_for_the_own_company_only() => Run(async () =>
        {
            // A blank search term returns all of company 1's items, and "coli" matches ECOLI as a
            // part of its code.
            Assert.Equal(11, (await TransactionCapture.SearchBillableItems(1, " ")).Count);
            var found = await TransactionCapture.SearchBillableItems(1, "coli");
            Assert.Equal("ECOLI", found.Single().Code);
            Assert.Equal(250m, found.Single().Amount);

            // Another company's items are refused with 403, not answered with an empty list.
            ApiException refused = await Assert.ThrowsAsync<ApiException>(() => TransactionCapture.SearchBillableItems(2, ""));
            Assert.Equal(HttpStatusCode.Forbidden, refused.StatusCode);
        });

        [Fact]
        public void Events_and_sms_are_recorded_and_uploads_go_through_the_blob_class() => Run(async () =>
        {
            // A 1200-character body; the event log check below requires the whole text to be
            // stored, with no cut.
            string longBody = new string('x', 1200);
            await Core.Classes.Pushover.Send("", "Heading", longBody);
            // Sent as API.SMS.Send sends it, but without its System.Web.HttpUtility.UrlEncode: under Mono
            // that swaps the process's configuration system, and the other tests would lose DBEndPoint.
            HttpResponseMessage response = await GetWithChallenge("sms/send/+27000000000/pic2task/" + WebUtility.UrlEncode("Hello there"), "brimemex");
            // The route's JSON body is itself a JSON string containing another document, so it is
            // deserialised twice before the status type can be read.
            string sms = JsonConvert.DeserializeObject<string>(await response.Content.ReadAsStringAsync());
            Assert.Equal("RECORDED", (string)((dynamic)JsonConvert.DeserializeObject(sms))[0].status.type);

            using (var db = new DatabaseContext())
            {
                Assert.True(db.EventLogs.Any(e => e.Tag == "Error" && e.Description == longBody && e.Company.CompanyID == 1));
                Assert.Contains("Hello there", db.EventLogs.Single(e => e.Tag == "SMS").Description);
            }

            // The route stores the file through Core's own uploader (Azurite here) and answers the address it is read from.
            var payload = new Core.Classes.BLOB.FilePayload { FileName = "A.pdf", Container = "report", Folder = "f", Source = new byte[] { 1, 2 } };
            string url = await Core.API.BLOB.BLOBUpload(payload);
            // The URL ends in a lower-cased file name ("A.pdf" becomes "a.pdf"), and reading it
            // back must return exactly the uploaded bytes.
            Assert.EndsWith("/report/f/a.pdf", url);
            Assert.Equal(payload.Source, await new HttpClient().GetByteArrayAsync(url));
        });

        [Fact]
        public void An_uploaded_workbook_is_converted_to_a_stored_PDF_report() => Run(async () =>
        {
            // A unique temp name, so concurrent or repeated runs never open the same workbook.
            string xlsx = Path.Combine(Path.GetTempPath(), "rpt-" + Guid.NewGuid().ToString("N") + ".xlsx");
            using (var package = new OfficeOpenXml.ExcelPackage(new FileInfo(xlsx)))
            {
                package.Workbook.Worksheets.Add("Report").Cells["A1"].Value = "pH 7.2";
                package.Save();
            }
            string url = await Core.API.BLOB.BLOBUpload(new Core.Classes.BLOB.FilePayload { FileName = xlsx, Container = "report", Folder = "1/2", Source = File.ReadAllBytes(xlsx) });

            // Converts the uploaded workbook for invoice 2. The result must be a URL whose content
            // starts with the four-byte "%PDF" signature, and it must be recorded as a Reports row
            // linked to that invoice.
            string pdf = await Core.Classes.Reporting.ConvertXLSXtoPDF(url, 2, "Admin", null, Languages.EN_GB, ReportStatus.Choice);
            Assert.EndsWith(".pdf", pdf);
            byte[] bytes = await new HttpClient().GetByteArrayAsync(pdf);
            Assert.Equal("%PDF", System.Text.Encoding.ASCII.GetString(bytes, 0, 4));
            using (var db = new DatabaseContext())
            {
                Assert.Equal(2L, db.Reports.Single(r => r.Path == pdf).Invoice.InvoiceID);
            }
        });

        [Fact]
        public void Rendering_an_HTML_template_posts_its_map_token_to_the_geospatial_stand_in()
        {
            // Installs a Windows Forms context so that RenderReport's awaits come back to this
            // thread, where Pump keeps DoEvents running. The previous context is restored in
            // finally so later tests are not affected.
            var previous = System.Threading.SynchronizationContext.Current;
            System.Threading.SynchronizationContext.SetSynchronizationContext(new System.Windows.Forms.WindowsFormsSynchronizationContext());
            string shown = null;
            // Polls every 100 ms for the Notepad window that the render opens. It captures the
            // text of its controls and closes it, since the render would otherwise wait on that
            // window.
            var closer = new System.Windows.Forms.Timer { Interval = 100 };
            closer.Tick += (s, e) =>
            {
                var notepad = System.Windows.Forms.Application.OpenForms.OfType<Core.Forms.Notepad>().FirstOrDefault();
                if (notepad == null) return;
                shown = string.Join(" ", notepad.Controls.Cast<System.Windows.Forms.Control>().Select(c => c.Text));
                notepad.Close();
            };
            closer.Start();
            try
            {
                using (var label = new System.Windows.Forms.Label())
                    Pump(Transactions.Classes.Transaction.RenderReport("c0a80101-0000-4000-8000-0000000000a1", label, new List<long> { 2 }, false, false));
            }
            finally
            {
                closer.Dispose();
                System.Threading.SynchronizationContext.SetSynchronizationContext(previous);
            }
            string token;
            using (var db = new DatabaseContext()) token = db.EventLogs.Single(e => e.Tag == "Geospatial Token").Description;
            Assert.Contains("\"name\":\"Proximity Map\"", token);
            Assert.Contains("map?session=" + (string)((dynamic)JsonConvert.DeserializeObject(token)).identifier, shown);
        }

        [Fact]
        public void DuplicateSimple_copies_the_template_and_Calculate_runs_on_the_copy() => Run(async () =>
        {
            // Returns the new invoice's ID as text; on failure the text itself becomes the
            // assertion message.
            string answer = await Core.API.Laboratory.DuplicateSimple(1, 1, new DateTime(2024, 3, 1), 1, 2);
            Assert.True(long.TryParse(answer, out long copyID), answer);
            using (var db = new DatabaseContext())
            {
                var copy = db.Invoices.Find(copyID);
                Assert.False(copy.IsTemplate);
                Assert.Equal(2L, copy.Client.ClientID);
                Assert.Equal("LAB", copy.TransactionType.Code);
                // Its callers number it.
                Assert.Equal("", copy.InvoiceNumber);
                // The copied lines keep the template's DisplayOrder, so the order PH, EC, ECOLI
                // carries over.
                Assert.Equal(new[] { "PH", "EC", "ECOLI" },
                    db.Transactions.Where(t => t.Invoice.InvoiceID == copyID).OrderBy(t => t.DisplayOrder).Select(t => t.BillableItemCode).ToArray());
            }
            string calculated = await Core.API.Laboratory.Calculate(copyID);
            Assert.DoesNotContain("ERROR", calculated.ToUpper());
            // An unknown ID answers a text starting "Error: NotFound" instead of throwing.
            Assert.StartsWith("Error: NotFound", await Core.API.Laboratory.Calculate(999));
            // The editor's Recalculate calls it for every kind of document: an invoice has no formulas.
            Assert.StartsWith("OK", await Core.API.Laboratory.Calculate(2));
        });

        [Fact]
        public void View_checks_the_token_and_answers_the_rendered_document() => Run(async () =>
        {
            string salt = Guid.NewGuid().ToString("N");
            // Stores a salt and its MD5 hash of the invoice number. View succeeds only when it is
            // given that same salt, and returns null for any other.
            Execute("UPDATE Invoices SET Salt = @p0, Hash = @p1 WHERE InvoiceID = 2", salt, Core.Classes.Helpers.CalculateMD5Hash("inv24-00001", salt));
            string url = await Core.API.Invoice.View("inv24-00001", "HTML", salt);
            // The answer is a file URL; its local path holds the rendered HTML.
            Assert.Contains("Semen evaluation", File.ReadAllText(new Uri(url).LocalPath));
            Assert.Null(await Core.API.Invoice.View("inv24-00001", "HTML", "wrong"));
            // The editor's Download, with the document fetched into the temp folder.
            Core.Entities.Invoice invoice;
            using (var db = new DatabaseContext()) invoice = db.Invoices.Find(2L);
            // With true, the rendered PDF is fetched into the temp folder and its local path is
            // returned, which PdfPig then reads.
            string pdf = await Brimemex.Transactions.Classes.Invoice.RenderInvoice("PDF", invoice, true);
            using (var document = UglyToad.PdfPig.PdfDocument.Open(pdf))
                Assert.Contains("Semen evaluation", string.Join(" ", document.GetPage(1).GetWords().Select(w => w.Text)));
        });
    }
}
