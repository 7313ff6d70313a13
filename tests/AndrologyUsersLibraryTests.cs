/*
 * Tests the andrology, user manager, document control, library and veterinary screens against a
 * freshly seeded database. Before each test, the constructor recreates the database and fills
 * Session, which the screens read. Private handlers and controls are reached by reflection through
 * Call and Field. Asynchronous screen work is driven to its end by pumping the Windows Forms
 * message loop in WaitFor and Run, so the async void handlers and the updates posted to the UI
 * thread can finish before the assertions run.
 */
using System;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Brimemex.Core.Entities;
using Xunit;

namespace Brimemex.Tests
{
    /// <summary>
    /// Exercises these parts through their own code: Brimemex.Andrology's straws and morphology,
    /// Brimemex.UserManager's user and affiliate screens, Brimemex.DocumentControl's document index
    /// detail and Brimemex.Library's folders. Each test runs on a fresh seeded database (company 1,
    /// client 3 with three straws).
    /// </summary>
    [Collection("Database")]
    public class AndrologyUsersLibraryTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so each test starts from a recreated, seeded
        /// database. The "Database" collection keeps these tests from running in parallel with
        /// other classes in that collection.
        /// </summary>
        public AndrologyUsersLibraryTests()
        {
            DatabaseTests.CreateDatabase(seed: true);
            using (var db = new DatabaseContext())
            {
                Session.Company = db.Companies.Find(1L);
                Session.Client = db.Clients.Find(3L);
                Session.User = db.Users.First();
                Session.Setting = db.Settings.Include("Company").First();
            }
        }

        /// <summary>
        /// GetMethod searches public and non-public instance methods by name. An overloaded name
        /// makes it throw AmbiguousMatchException, and an exception thrown by the invoked method
        /// arrives wrapped in a TargetInvocationException.
        /// </summary>
        private static object Call(object instance, string method, params object[] arguments) =>
            instance.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public).Invoke(instance, arguments);

        /// <summary>
        /// Only fields visible on the runtime type are found: a private field declared in a base
        /// class is not returned by GetField.
        /// </summary>
        private static T Field<T>(object instance, string name) =>
            (T)instance.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(instance);

        /// <summary>Runs the message loop until the condition holds (the screens' async void handlers).</summary>
        private static void WaitFor(Func<bool> condition)
        {
            // The 20-second limit bounds the wait. The final assertion checks the condition once
            // more, so a timeout fails the test instead of letting it continue silently.
            DateTime until = DateTime.Now.AddSeconds(20);
            while (!condition() && DateTime.Now < until)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            Assert.True(condition());
        }

        /// <summary>Pumps messages until the task ends (Mono's controls hand worker-thread updates to the UI thread).</summary>
        private static void Run(Task task)
        {
            WaitFor(() => task.IsCompleted);
            // GetResult rethrows the task's own exception rather than an AggregateException, so a
            // failure inside the screen fails the test with that exception.
            task.GetAwaiter().GetResult();
        }

        [Fact]
        public void Straw_count_and_volume_estimates()
        {
            var count = Andrology.Classes.Straws.CalculateStrawCount("mini", 5, 1000);
            // The results are rounded to two decimals before comparing, so only the first two
            // decimals of the estimates are pinned.
            Assert.Equal(1.82m, Math.Round(count.TotalStraws, 2));
            var volume = Andrology.Classes.Straws.CalculateVolume("MEDIUM", 20, 800);
            Assert.Equal(105.26m, Math.Round(volume.Volume, 2));
            // A density of 0 has no divisor: the reverse estimate divides by zero.
            Assert.Throws<DivideByZeroException>(() => Andrology.Classes.Straws.CalculateVolume("MINI", 20, 0));
        }

        [Fact]
        public void Straw_totals_per_storage_code()
        {
            using (var straws = new Andrology.Controls.Straws())
            {
                // The GUI timer is stopped so that its ticks cannot fire during the message
                // pumping in Run.
                Field<System.Windows.Forms.Timer>(straws, "tmrGUI").Enabled = false;
                Call(straws, "SetGUI");
                var table = new DataTable();
                table.Columns.Add("InStorage", typeof(int));
                table.Columns.Add("StorageCode", typeof(string));
                table.Columns.Add("InStorageCost", typeof(decimal));
                // Codes "B" and "b" count together: 180 + 150 = 330 billable, 270 + 225 = 495.00
                // cost. Adding 95 under "T" makes 425 in storage. The "V" row holds 0 units, so
                // only 3 bundles are counted.
                table.Rows.Add(180, "B", 270m);
                table.Rows.Add(150, "b", 225m);
                table.Rows.Add(95, "T", 142.5m);
                table.Rows.Add(0, "V", 0m);
                Run((Task)Call(straws, "CalculateTotals", table));

                var summary = Field<DataGridView>(straws, "dgvSummary");
                Assert.Equal("3", summary[1, 0].Value);      // bundles with straws in storage
                Assert.Equal("425", summary[1, 1].Value);    // in storage
                Assert.Equal("330", summary[1, 2].Value);    // billable
                Assert.Equal("495.00", summary[2, 2].Value);
                Assert.Equal("95", summary[1, 3].Value);     // temporary
            }
        }

        [Fact]
        public void Straw_movements_of_the_client()
        {
            using (var db = new DatabaseContext())
            {
                // Only the first movement's straw number starts with "KAI"; the second, with no
                // straw attached, must be filtered out by the search below.
                db.StrawMovements.Add(new StrawMovement { Company = db.Companies.Find(1L), Client = db.Clients.Find(3L), Straw = db.Straws.First(), StrawNumber = "KAI-2024-01", TotalUnitsMoved = 20, TotalUnitsLeft = 180, Notes = "To farm" });
                db.StrawMovements.Add(new StrawMovement { Company = db.Companies.Find(1L), Client = db.Clients.Find(3L), StrawNumber = "DUK-2024-01", TotalUnitsMoved = 1 });
                db.SaveChanges();
            }
            using (var straws = new Andrology.Controls.Straws())
            {
                Field<System.Windows.Forms.Timer>(straws, "tmrGUI").Enabled = false;
                Run((Task)Call(straws, "GetStrawMovement", "KAI"));
                var grid = Field<DataGridView>(straws, "dgvStrawMovement");
                Assert.Equal(1, grid.Rows.Count);
                Assert.Equal("KAI-2024-01", grid.Rows[0].Cells["MovementStrawNumber"].Value);
            }
        }

        [Fact]
        public void Morphology_tally_is_saved_to_the_document_transactions()
        {
            long transactionID;
            using (var db = new DatabaseContext())
            {
                var invoice = new Invoice { Company = db.Companies.Find(1L), Client = db.Clients.Find(3L), InvoiceNumber = "M-1", IsVisible = true };
                // Both rows belong to group "Morfologie". The first starts at "2" under interface
                // code D1; the second has an empty value.
                var normal = new Transaction { Company = invoice.Company, Invoice = invoice, Group = "Morfologie", Description = "Normal", InterfaceCode = "D1", Value = "2", DisplayOrder = 1 };
                db.Transactions.Add(normal);
                db.Transactions.Add(new Transaction { Company = invoice.Company, Invoice = invoice, Group = "Morfologie", Description = "Tail", InterfaceCode = "D2", Value = "", DisplayOrder = 2 });
                db.SaveChanges();
                Session.Invoice = invoice;
                transactionID = normal.TransactionID;
            }

            var form = new Andrology.Forms.Morphology();
            var grid = Field<DataGridView>(form, "dgvMorphology");
            form.Show();
            // The grid is filled asynchronously after Show, so the test waits for both rows.
            WaitFor(() => grid.Rows.Count == 2);
            // Both keys, numeric-pad 1 and top-row 1, are expected to count for the D1 row,
            // raising it from 2 to 4.
            Call(form, "dgvMorphology_KeyUp", grid, new KeyEventArgs(Keys.NumPad1));
            Call(form, "dgvMorphology_KeyUp", grid, new KeyEventArgs(Keys.D1));
            Assert.Equal("4", grid.Rows[0].Cells[1].Value);
            form.Close();
            // The tally reaches the database only after Close, so the test polls the stored
            // transaction.
            WaitFor(() => { using (var db = new DatabaseContext()) return db.Transactions.Find(transactionID).Value == "4"; });
        }

        [Fact]
        public void Worksheet_access_is_toggled_and_saved_per_user()
        {
            using (var db = new DatabaseContext())
            {
                // The company offers two groups and the user starts with "Soil". After toggling,
                // the expected value is "Water" alone.
                db.Settings.First().WorksheetGroups = "Soil,Water";
                db.Users.First().VisibleGroups = "Soil";
                db.SaveChanges();
            }
            using (var users = new UserManager.Controls.UserList())
            {
                var grid = Field<DataGridView>(users, "dgvWorksheetAccess");
                // The worksheet grid is filled as SetGUI fills it, without the web API's role list.
                using (var db = new DatabaseContext())
                {
                    // The grid has only an ID column and a "Water" check column, with the user's
                    // row unchecked.
                    grid.Columns.Add("WorksheetUserID", "ID");
                    grid.Columns.Add(new DataGridViewCheckBoxColumn { Name = "Water" });
                    var user = db.Users.First();
                    grid.Rows.Add(user.UserID, false);
                }
                var form = new Form();
                form.Controls.Add(grid);
                form.Show();
                grid.Rows[0].Selected = true;
                // The menu item's Tag names the group, matching the check column's name, that the
                // handler toggles for the selected row.
                var menu = new ToolStripMenuItem { Tag = "Water" };
                Call(users, "ToggleWorksheetAccessMenuItem_Click", menu, EventArgs.Empty);
                WaitFor(() => { using (var db = new DatabaseContext()) return db.Users.First().VisibleGroups == "Water"; });
                form.Close();
            }
        }

        [Fact]
        public void Client_link_is_removed_from_a_user()
        {
            int userID;
            using (var db = new DatabaseContext())
            {
                var user = db.Users.First();
                user.LinkedClient = db.Clients.Find(3L);
                db.SaveChanges();
                userID = user.UserID;
            }
            // RemoveLink runs while the server started by DatabaseTests.StartSqlServer is alive.
            // Disposing it ends that server before the result is read.
            using (DatabaseTests.StartSqlServer())
                Run(UserManager.Controls.UserList.RemoveLink(userID));
            using (var db = new DatabaseContext())
                Assert.Null(db.Users.Include("LinkedClient").Single(u => u.UserID == userID).LinkedClient);
        }

        [Fact]
        public void New_affiliate_gets_a_contact_an_address_and_notes()
        {
            using (var detail = new UserManager.Controls.AffiliateDetail())
            {
                // AddAffiliate sets Session.Affiliate, which the test reads for the new id.
                // AddNote then saves the text placed in tbNote.
                Run((Task)Call(detail, "AddAffiliate"));
                long id = Session.Affiliate.AffiliateID;
                Field<Core.Forms.MyTextBox>(detail, "tbNote").Text = "First visit";
                Run((Task)Call(detail, "AddNote"));

                using (var db = new DatabaseContext())
                {
                    var affiliate = db.Affiliates.Find(id);
                    Assert.Equal("New", affiliate.Name);
                    Assert.Contains(affiliate.Contacts, c => c.Description == "Contact");
                    Assert.Equal("Address", affiliate.Address.Description);
                    Assert.Contains("First visit", affiliate.Notes);
                }
                // A new affiliate must show at least one contact tab and exactly one address tab.
                Assert.True(Field<TabControl>(detail, "tcContacts").TabPages.Count >= 1);
                Assert.Equal(1, Field<TabControl>(detail, "tcAddresses").TabPages.Count);
                // The address buttons lie on their tab page, where a user can click them.
                Assert.True(Field<Button>(detail, "btnAddAddress").Bottom <= Field<TabPage>(detail, "tpAddresses").Height);
            }
        }

        [Fact]
        public void Document_index_detail_shows_the_schedule()
        {
            DocumentIndex index;
            using (var db = new DatabaseContext())
            {
                index = new DocumentIndex { ParagraphNumber = "1.1", Paragraph = "Scope", Comments = "" };
                db.DocumentIndexes.Add(index);
                db.SaveChanges();
            }
            using (var detail = new DocumentControl.Controls.DocumentIndexDetail { DocumentIndex = index })
            {
                Run(detail.SetRecurring());
                var grid = Field<Core.Controls.PropertyGrid>(detail, "pgRecurring");
                // Only the first twenty property rows are scanned for the "Recurrence" row.
                Assert.Contains(Enumerable.Range(0, 20).Select(grid.GetRowDataProperty), p => p == "Recurrence");
            }
        }

        [Fact]
        public void Subject_is_picked_from_the_client_animals()
        {
            // Picks the first animal in the search dialog, as a double click does.
            var timer = new System.Windows.Forms.Timer { Interval = 300 };
            timer.Tick += (sender, e) =>
            {
                var search = Application.OpenForms.OfType<Core.Forms.Search>().FirstOrDefault();
                if (search == null) return;
                // The timer stops at its first tick that finds the dialog, so the row is chosen
                // only once.
                timer.Stop();
                var results = Field<DataGridView>(search, "dgvResults");
                results.CurrentCell = results.Rows[0].Cells.Cast<DataGridViewCell>().First(c => c.Visible);
                Call(search, "SelectCurrentRow");
            };
            timer.Start();
            // Clearing Session.Subject first makes the final assertions prove that the selection
            // set it.
            Session.Subject = null;
            Task<bool> selected = Veterinary.Classes.Subjects.SelectSubject();
            Run(selected);
            Assert.True(selected.Result);
            // Client 3 is the seeded client, whose animals the dialog lists.
            Assert.Equal(3, Session.Subject.Client.ClientID);
        }

        [Fact]
        public async Task Library_folders_are_added_renamed_and_loaded()
        {
            Session.ControlParameter = "LIB";
            var tree = new TreeView();
            // Add(true) creates a root folder. Add(false) adds a child under the selected node, so
            // the root is selected between the two calls.
            TreeNode root = await Library.Classes.Node.Add(true, tree);
            tree.SelectedNode = root;
            TreeNode child = await Library.Classes.Node.Add(false, tree);
            await Library.Classes.Node.Rename(child, "Contracts");

            // After redrawing, only the root is expected at the top level. Its child appears only
            // once LoadChildren has loaded it.
            await Library.Classes.Node.DrawNodes(tree);
            Assert.Single(tree.Nodes.Cast<TreeNode>());
            await Library.Classes.Node.LoadChildren(tree.Nodes[0]);
            Assert.Equal("Contracts", tree.Nodes[0].Nodes[0].Text);

            using (var db = new DatabaseContext())
                Assert.Equal(root.Name, db.Folders.Single(f => f.Value == "Contracts").ParentKey);
        }
    }
}
