/*
 * Drives Core's admin controls the way a user would, through the inherited screen helpers. Show
 * opens a control, Get and Field reach its private controls by name, and Click presses a button.
 * The answers queue supplies message-box replies in order, and each box's text is recorded in
 * boxes. Until then waits for that text. Each test sets its inputs, clicks, waits for the closing
 * message and checks the SQLite rows. Tests of the menu designer and of the clone removal start an
 * in-process ApiServer for the length of the check.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Brimemex.Core.Controls;
using Brimemex.Core.Entities;
using Xunit;

namespace Brimemex.Tests
{
    /// <summary>
    /// Core's admin screens (Tools, MenuDesigner, SystemSettings): each job run from its button on the
    /// control, on the seeded SQLite database, with the message boxes answered as a user would.
    /// </summary>
    [Collection("Database")]
    public class CoreAdminScreensTests : ScreenTests
    {
        public CoreAdminScreensTests()
        {
            // Records unhandled UI-thread exceptions as box texts, so a crash inside a button
            // handler shows up in the assertion messages that join boxes.
            Application.ThreadException += (s, e) => boxes.Add("unhandled: " + e.Exception);
        }

        /// <summary>A seeded database and the seeded admin signed in.</summary>
        private static void SeededDatabase()
        {
            DatabaseTests.CreateDatabase(seed: true);
            using (var db = new DatabaseContext())
            {
                Session.User = db.Users.First(u => u.UserName == "admin");
                Session.Company = db.Companies.Find(1L);
            }
        }

        /// <summary>
        /// Calls a private instance handler by name. If the name does not match, GetMethod returns
        /// null and the call throws a NullReferenceException.
        /// </summary>
        private static void Invoke(object owner, string method, params object[] arguments)
        {
            owner.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(owner, arguments);
        }

        /// <summary>The host's live pages as "TabName|ParentId|TabOrder".</summary>
        private static List<string> Tabs(string database)
        {
            var tabs = new List<string>();
            using (var connection = new System.Data.SQLite.SQLiteConnection("Data Source=" + database))
            using (var command = connection.CreateCommand())
            {
                connection.Open();
                command.CommandText = "SELECT TabName, ParentId, TabOrder FROM ApiTabs WHERE IsDeleted = 0";
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read()) tabs.Add(reader[0] + "|" + reader[1] + "|" + reader[2]);
                }
            }
            return tabs;
        }

        /// <summary>
        /// The CompanyID is read after SaveChanges, which is when the database assigns it.
        /// </summary>
        private static long NewCompany(string name)
        {
            using (var db = new DatabaseContext())
            {
                var company = new Company { DisplayName = name, RegisteredName = name + " (Pty) Ltd" };
                db.Companies.Add(company);
                db.SaveChanges();
                return company.CompanyID;
            }
        }

        [Fact]
        public void Affiliate_picker_lists_name_and_company_and_sets_the_picked_affiliate()
        {
            SeededDatabase();
            string shown = null;
            // Stops itself before clicking, so OK is pressed once even if the Search form stays
            // open through another tick.
            var picker = new System.Windows.Forms.Timer { Interval = 100 };
            picker.Tick += (s, e) =>
            {
                var search = Application.OpenForms.OfType<Brimemex.Core.Forms.Search>().FirstOrDefault();
                if (search == null) return;
                picker.Stop();
                shown = Convert.ToString(Get<DataGridView>(search, "dgvResults").Rows[0].Cells["SearchDisplay"].Value);
                Get<Button>(search, "btnOK").PerformClick();
            };
            picker.Start();
            // The joined box texts become the failure message, so an error shown by the picker
            // appears in the test output.
            Assert.True(Brimemex.Core.Classes.Affiliate.SelectAffiliate(), string.Join(" | ", boxes));
            Assert.Equal("Head Office - Brimemex Demo Laboratory", shown);
            Assert.Equal(1L, Session.Affiliate.AffiliateID);
        }

        [Fact]
        public void Dropdown_dictionary_turns_each_column_into_a_json_dropdown()
        {
            Tools tools = Show<Tools>();
            // The first row lists the values and each later row is an attribute of them, column by
            // column. Sand's column gives Colour Yellow and Texture Coarse, so its line is "Sand",
            // a tab, then JSON with those two pairs.
            Get<TextBox>(tools, "tbDropdownInput").Text = "Category\tSand\tClay\r\nColour\tYellow\tRed\r\nTexture\tCoarse\tFine";
            Click(tools, "btnDropdown");
            Assert.Equal("Sand\tJSON:{\"Colour\":\"Yellow\",\"Texture\":\"Coarse\"}\r\nClay\tJSON:{\"Colour\":\"Red\",\"Texture\":\"Fine\"}\r\n",
                Get<TextBox>(tools, "tbOutput").Text);
        }

        [Fact]
        public void Form_builder_transform_and_create_list_value_and_title_cased_caption_pairs()
        {
            Tools tools = Show<Tools>();
            // Each row holds code, CAPTION and flag groups, and a row may hold more than one
            // group. The first row yields VOL and MOT, the second PH; the flags are dropped.
            // Captions are title-cased with "of", "the" and "and" kept lower, so "PH AND COLOUR"
            // becomes "Ph and Colour".
            Get<TextBox>(tools, "tbFormBuilderInput").Text = "VOL\tVOLUME OF THE SAMPLE\tY\tMOT\tMOTILITY\r\nPH\tPH AND COLOUR\tN";
            Click(tools, "btnTransformInput");
            Assert.Equal("VOL\tVolume of the Sample\r\nMOT\tMotility\r\nPH\tPh and Colour", Get<TextBox>(tools, "tbFormBuilderOutput").Text);
            // Creating the form leaves the transformed pairs in the output unchanged.
            Click(tools, "btnCreateForm");
            Assert.Equal("VOL\tVolume of the Sample\r\nMOT\tMotility\r\nPH\tPh and Colour", Get<TextBox>(tools, "tbFormBuilderOutput").Text);
        }

        /// <summary>Copies from the seeded company into a new one with the Tools button, confirmed; answers the new company.</summary>
        private long CopyFromTheSeededCompany(string button)
        {
            SeededDatabase();
            long toCompanyID = NewCompany("Second Laboratory");
            Tools tools = Show<Tools>();
            Get<TextBox>(tools, "tbFromCompanyID").Text = "1";
            Get<TextBox>(tools, "tbToCompanyID").Text = toCompanyID.ToString();
            // The Yes answer is queued before the click so that it is waiting when the
            // confirmation box appears.
            answers.Enqueue(DialogResult.Yes);
            Click(tools, button);
            Until(() => boxes.Any(b => b.Contains("Copy completed")));
            return toCompanyID;
        }

        [Fact]
        public void Copy_billable_items_copies_the_items_into_the_other_company()
        {
            long toCompanyID = CopyFromTheSeededCompany("btnCopyBillableItems");

            using (var db = new DatabaseContext())
            {
                // Only non-deleted source items are compared, so the copy must leave deleted ones
                // out.
                var source = db.BillableItems.Where(b => b.Company.CompanyID == 1 && !b.IsDeleted).Select(b => b.Code).OrderBy(c => c).ToList();
                var copied = db.BillableItems.Where(b => b.Company.CompanyID == toCompanyID).Select(b => b.Code).OrderBy(c => c).ToList();
                Assert.NotEmpty(source);
                Assert.Equal(source, copied);
            }
        }

        [Fact]
        public void Copy_reports_copies_the_active_report_templates_with_new_guids()
        {
            long toCompanyID = CopyFromTheSeededCompany("btnCopyReports");

            using (var db = new DatabaseContext())
            {
                var source = db.ReportTemplates.Where(r => r.Company.CompanyID == 1 && r.IsActive).ToList();
                var copied = db.ReportTemplates.Where(r => r.Company.CompanyID == toCompanyID).ToList();
                Assert.NotEmpty(source);
                Assert.Equal(source.Select(r => r.Description).OrderBy(d => d), copied.Select(r => r.Description).OrderBy(d => d));
                // The descriptions match but no GUID is shared, so every copied template gets a
                // new identifier.
                Assert.Empty(copied.Select(r => r.GUID).Intersect(source.Select(r => r.GUID)));
            }
        }

        [Fact]
        public void Clone_company_dry_run_saves_nothing_then_the_clone_fills_the_empty_company()
        {
            SeededDatabase();
            long toCompanyID = NewCompany("Clone Target");
            Tools tools = Show<Tools>();
            Get<TextBox>(tools, "tbCloneFromCompanyID").Text = "1";
            Get<TextBox>(tools, "tbCloneToCompanyID").Text = toCompanyID.ToString();
            Get<TextBox>(tools, "tbAffiliateIds").Text = "";   // no affiliate filter: the whole company

            // The dry run must report completion yet add no clients to the target.
            Get<CheckBox>(tools, "cbDryRun").Checked = true;
            answers.Enqueue(DialogResult.Yes);
            Click(tools, "btnCloneCompany");
            Until(() => boxes.Any(b => b.Contains("DRY RUN completed")));
            using (var db = new DatabaseContext())
            {
                Assert.Equal(0, db.Clients.Count(c => c.Company.CompanyID == toCompanyID));
            }

            Get<CheckBox>(tools, "cbDryRun").Checked = false;
            answers.Enqueue(DialogResult.Yes);
            Click(tools, "btnCloneCompany");
            Until(() => boxes.Any(b => b.Contains("Company Clone completed")));
            using (var db = new DatabaseContext())
            {
                // After the real clone, every table checked holds the same count for the clone as
                // for the source.
                Assert.Equal(db.Clients.Count(c => c.Company.CompanyID == 1), db.Clients.Count(c => c.Company.CompanyID == toCompanyID));
                Assert.Equal(db.Subjects.Count(s => s.Company.CompanyID == 1), db.Subjects.Count(s => s.Company.CompanyID == toCompanyID));
                Assert.Equal(db.Invoices.Count(i => i.Company.CompanyID == 1), db.Invoices.Count(i => i.Company.CompanyID == toCompanyID));
                Assert.Equal(db.Straws.Count(i => i.Company.CompanyID == 1), db.Straws.Count(i => i.Company.CompanyID == toCompanyID));
                Assert.Equal(db.Affiliates.Count(a => a.Company.CompanyID == 1), db.Affiliates.Count(a => a.Company.CompanyID == toCompanyID));
                Assert.Equal(db.Localizations.Count(l => l.Company.CompanyID == 1), db.Localizations.Count(l => l.Company.CompanyID == toCompanyID));
            }

            Click(tools, "btnVerifyToCompany");
            Until(() => boxes.Any(b => b.Contains("Verify Company")));
            Assert.Contains("=== Verify Company: Clone Target", Get<TextBox>(tools, "tbOutputGeneral").Text);

            // Each copy carries its source's key in LegacyID: Remove Cloned Company takes it for a clone without Force.
            // Its deletes go through SqlClient, to the SQL Server stand-in that the API replacement starts.
            System.Data.SqlClient.SqlConnection.ClearAllPools();
            using (var server = new Brimemex.Stubs.Api.ApiServer(new Uri(ConfigurationManager.AppSettings["WebAPIPath"]).Port))
            {
                server.Start();
                Get<CheckBox>(tools, "cbDryRun").Checked = true;
                Click(tools, "btnRemoveClone");
                Until(() => boxes.Any(b => b.Contains("DRY RUN complete")));
                // Force stays hidden because every clone row carries its LegacyID.
                Assert.False(Get<CheckBox>(tools, "cbForceRemove").Visible);
            }
            System.Data.SqlClient.SqlConnection.ClearAllPools();

            // A new invoice of the source in the look-back window: Copy Missing Invoices copies it alone, and only once.
            long invoiceID;
            using (var db = new DatabaseContext())
            {
                // Dated today, so it falls inside the look-back window that Copy Missing Invoices
                // scans.
                var invoice = new Invoice { TransactionDate = DateTime.Today, InvoiceNumber = "INV26-00001", Company = db.Companies.Find(1L), Affiliate = db.Affiliates.Find(1L), Client = db.Clients.Find(3L), TransactionType = db.TransactionTypes.Find(7L) };
                db.Invoices.Add(invoice);
                db.SaveChanges();
                invoiceID = invoice.InvoiceID;
            }
            // Limits the copy to affiliate 1's invoices.
            Get<TextBox>(tools, "tbAffiliateIds").Text = "1";
            Click(tools, "btnCopyMissingInvoices");
            Until(() => boxes.Any(b => b.Contains("Copied 1 invoice(s)")));
            using (var db = new DatabaseContext())
            {
                // The copy goes to the clone's copies of the source's affiliate and client.
                Assert.Equal(1, db.Invoices.Count(i => i.Company.CompanyID == toCompanyID && i.LegacyID == invoiceID
                    && i.Affiliate.LegacyID == 1 && i.Affiliate.Company.CompanyID == toCompanyID && i.Client.LegacyID == 3 && i.Client.Company.CompanyID == toCompanyID));
            }
            // A second run must find nothing, which shows that the copy is recognised by its
            // LegacyID.
            Click(tools, "btnCopyMissingInvoices");
            Until(() => boxes.Any(b => b.Contains("No missing invoices found")));
        }

        [Fact]
        public void Clone_clients_clones_the_client_numbers_pasted_on_input()
        {
            SeededDatabase();
            long toCompanyID = NewCompany("Clone Target");
            Tools tools = Show<Tools>();
            Get<TextBox>(tools, "tbCloneFromCompanyID").Text = "1";
            Get<TextBox>(tools, "tbCloneToCompanyID").Text = toCompanyID.ToString();
            // Two numbers exist and C9999 does not; the clone must carry on past the missing one
            // and report it.
            Get<TextBox>(tools, "tbInput").Text = "C0001\r\nC0002\r\nC9999";
            answers.Enqueue(DialogResult.Yes);   // the rows are client numbers
            answers.Enqueue(DialogResult.Yes);   // start the clone
            Click(tools, "btnCloneClient");
            Until(() => boxes.Any(b => b.Contains("Client Clone (batch) - Complete")));

            // The second recorded box carries the per-number report. The clones keep their source
            // IDs 1 and 2 in LegacyID, in the same order as their numbers.
            Assert.Contains("'C9999' — no client with that number in the From company", boxes[1]);
            using (var db = new DatabaseContext())
            {
                var cloned = db.Clients.Where(c => c.Company.CompanyID == toCompanyID).OrderBy(c => c.LegacyID).ToList();
                Assert.Equal(new[] { "C0001", "C0002" }, cloned.Select(c => c.ClientNumber));
                Assert.Equal(new[] { 1L, 2L }, cloned.Select(c => c.LegacyID));
            }
        }

        [Fact]
        public void Import_interface_results_stores_a_before_and_after_weight_per_pasted_line()
        {
            SeededDatabase();
            Tools tools = Show<Tools>();
            // Three lines in, four rows out: the line whose first weight is 0 (P1-2) stores
            // nothing, and each other line stores two rows.
            Get<TextBox>(tools, "tbInput").Text = "P1-1\t1.25\t1.5\t2024-05-01\tAlex\r\nP1-2\t0\t1.5\t2024-05-01\tSam\r\nB2-1\t2.5\t2.75\t2024-05-02\tJordan";
            answers.Enqueue(DialogResult.Yes);
            Click(tools, "btnImportInterfaceResults");
            Func<List<Brimemex.Core.Entities.Interface.InterfaceResult>> stored = () =>
            {
                using (var db = new DatabaseContext())
                {
                    return db.InterfaceResults.Where(r => r.Note == "XXX Filters").OrderBy(r => r.SampleNumber).ThenBy(r => r.SessionName).ToList();
                }
            };
            Until(() => stored().Count == 4);
            Application.DoEvents();

            var results = stored();
            Assert.Equal(new[] { "B2-1", "B2-1", "P1-1", "P1-1" }, results.Select(r => r.SampleNumber));
            // The first two rows, ordered by sample and then session name, are B2-1's "Before" and
            // "ReferenceBefore".
            Assert.Equal(new[] { "Before", "ReferenceBefore" }, results.Take(2).Select(r => r.SessionName));
            Assert.Equal("jordan.lane@lab.example", results[0].CreatedBy);
            // Row 2 is P1-1's first weight, stored as text and parsed back to 1.25.
            Assert.Equal(1.25m, decimal.Parse(results[2].Value));
        }

        [Fact]
        public void Menu_designer_adds_renames_moves_and_deletes_a_page()
        {
            SeededDatabase();
            // The designer works beneath tab 4666 (Core.API.Menu.RootTabId): the company's desktop menu is rooted there.
            string database = System.IO.Path.Combine((string)AppDomain.CurrentDomain.GetData("DataDirectory"), "brimemex.db");
            Execute(database, "UPDATE Companies SET DesktopTabEntry = 4666 WHERE CompanyID = 1;");
            Execute(database, System.IO.File.ReadAllText(DatabaseTests.RepositoryFile("stubs/api/host.sql")));
            // Binding port 0 lets the operating system pick a free port; the listener is stopped
            // at once so the ApiServer can take that port.
            var probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            probe.Start();
            int port = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            using (var server = new Brimemex.Stubs.Api.ApiServer(port))
            {
                server.Start();
                Session.WebAPIPath = server.BaseAddress;
                Session.UserName = "admin";
                Session.Password = "brimemex";

                MenuDesigner designer = Show<MenuDesigner>();
                TreeView tree = Get<TreeView>(designer, "tvMenu");
                Func<string> pages = () => string.Join(",", tree.Nodes.Cast<TreeNode>().Select(n => n.Text));
                // Three top-level pages before any edit; waits because the tree is filled
                // asynchronously.
                Until(() => pages() == "Transactions,Andrology,Administration");

                Field<ToolStripMenuItem>(designer, "miAddTopLevel").PerformClick();
                Until(() => pages() == "Transactions,Andrology,Administration,New Page");
                TreeNode added = tree.Nodes[3];
                // Cancels the tree's own label edit, so the rename comes only from the invoked
                // AfterLabelEdit handler.
                added.EndEdit(true);
                Invoke(designer, "tvMenu_AfterLabelEdit", tree, new NodeLabelEditEventArgs(added, "Reports"));
                // The renamed page is stored under 4666 as the fourth tab.
                Until(() => Tabs(database).Contains("Reports|4666|4"));

                // Dragged onto Transactions: a top-level page goes after it.
                designer.GetType().GetField("_draggedNode", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(designer, added);
                System.Drawing.Rectangle bounds = tree.Nodes[0].Bounds;
                System.Drawing.Point drop = tree.PointToScreen(new System.Drawing.Point(bounds.X + bounds.Width / 2, bounds.Y + bounds.Height / 2));
                Invoke(designer, "tvMenu_DragDrop", tree, new DragEventArgs(null, 0, drop.X, drop.Y, DragDropEffects.Move, DragDropEffects.Move));
                Until(() => pages() == "Transactions,Reports,Andrology,Administration");
                // After the drop the page is stored as tab order 2, right after Transactions.
                Assert.Contains("Reports|4666|2", Tabs(database));

                tree.SelectedNode = tree.Nodes[1];
                answers.Enqueue(DialogResult.Yes);
                Field<ToolStripMenuItem>(designer, "miDelete").PerformClick();
                Until(() => pages() == "Transactions,Andrology,Administration");
                // The deleted page no longer appears among the live tabs.
                Assert.DoesNotContain(Tabs(database), t => t.StartsWith("Reports|"));
            }
        }

        [Fact]
        public void System_settings_shows_each_group_on_its_tab_and_saves_an_edit_to_the_settings_row()
        {
            SeededDatabase();
            SystemSettings settings = Show<SystemSettings>();
            DataGridView grid = Get<DataGridView>(settings, "dgvMain");
            Func<List<string>> properties = () => grid.Rows.Cast<DataGridViewRow>().Select(r => Convert.ToString(r.Cells["Property"].Value)).ToList();
            // The first tab's grid shows certificate settings but not the Financial group's
            // invoice pattern.
            Until(() => properties().Contains("CertificateNumberPattern"));
            Assert.DoesNotContain("InvoiceNumberPattern", properties());

            TabControl tabs = Get<TabControl>(settings, "tcMain");
            tabs.SelectedTab = tabs.TabPages.Cast<TabPage>().Single(p => (string)p.Tag == "Financial");
            // Selecting the tab alone does not reload the grid; the click handler is invoked so
            // that it refills the grid with that tab's group.
            Invoke(settings, "tcMain_Click", tabs, EventArgs.Empty);
            Until(() => properties().Contains("InvoiceNumberPattern"));
            Assert.DoesNotContain("CertificateNumberPattern", properties());

            // Setting the cell is enough: the grid's edit saves to the company's Settings row,
            // which the wait below reads back.
            grid.Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells["Property"].Value == "InvoiceNumberPattern").Cells["Value"].Value = "'INV'yyyy-SEQ";
            Until(() =>
            {
                using (var db = new DatabaseContext())
                {
                    return db.Settings.Single(x => x.Company.CompanyID == 1).InvoiceNumberPattern == "'INV'yyyy-SEQ";
                }
            });
        }

        [Fact]
        public void Delete_company_refuses_a_wrong_confirmation_code()
        {
            SeededDatabase();
            Tools tools = Show<Tools>();
            Get<TextBox>(tools, "tbToCompanyID").Text = "274";
            string shown = Get<Label>(tools, "lblOtpCode").Text;
            // Picks a code that always differs from the one shown: "1001" if the label shows
            // "1000", and "1000" otherwise.
            Get<TextBox>(tools, "tbOtp").Text = shown == "1000" ? "1001" : "1000";
            Click(tools, "btnDelete");
            // Exactly one box is expected, the mismatch, with the refusal also written to the
            // general output.
            Until(() => boxes.Count == 1);
            Assert.Contains("OTP Mismatch", boxes[0]);
            Assert.Contains("OTP validation failed", Get<TextBox>(tools, "tbOutputGeneral").Text);
        }
    }
}
