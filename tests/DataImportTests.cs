/*
 * Holds shared helpers and further tests for the Data Import form; the Database collection keeps
 * these tests from running in parallel with others that use the same database. Run finds a private
 * click handler by reflection and invokes it. Drive, used by Run and Press, starts a timer that
 * answers every other open form: the Search dialog gets value 1 and closes, and other dialogs have
 * their texts recorded and a matching or OK button clicked. The calling thread pumps messages
 * until the done condition holds or 60 seconds pass, then asserts it. OpenForm sets the session
 * company and user before building the form.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using Brimemex.Core.Classes;
using Brimemex.Core.Entities;
using Xunit;
using DataImportForm = Brimemex.DataImport.Forms.DataImport;

namespace Brimemex.Tests
{
    /// <summary>The Data Import form (Brimemex.DataImport): its designer and the jobs that run on the seeded database.</summary>
    [Collection("Database")]
    public partial class DataImportTests
    {
        /// <summary>
        /// Runs one of the form's handlers with the form shown, answering every dialog it opens (message boxes with
        /// the given answer, the affiliate search with affiliate 1), until done holds. Returns the dialog texts seen.
        /// </summary>
        private static List<string> Run(DataImportForm form, string handler, string answer, Func<bool> done)
        {
            // The handler must be a non-public instance method taking (object, EventArgs); it is
            // called with a null sender. If the handler throws, the exception arrives wrapped in a
            // TargetInvocationException.
            return Drive(form, handler, answer, done, () =>
                typeof(DataImportForm).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(object), typeof(EventArgs) }, null)
                    .Invoke(form, new object[] { null, EventArgs.Empty }));
        }

        /// <summary>Starts a job (start), answering its dialogs as Run does, until done holds.</summary>
        private static List<string> Drive(DataImportForm form, string handler, string answer, Func<bool> done, Action start, List<string> seen = null)
        {
            // A list passed in by the caller is filled in place, so the caller can watch the
            // dialogs itself.
            seen = seen ?? new List<string>();
            // A Forms timer ticks on this thread. While a handler is blocked inside a modal
            // dialog, the dialog's own message loop still runs Tick, so the dialog gets answered.
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                // The list is copied first because closing a dialog changes Application.OpenForms
                // during the loop.
                foreach (Form open in Application.OpenForms.Cast<Form>().ToList())
                {
                    if (open == form) continue;
                    if (open is Brimemex.Core.Forms.Search search)
                    {
                        // The value is set and Cancelled cleared before Close, so the search
                        // returns affiliate 1 as if the user had chosen it.
                        search.SearchValue = "1";
                        search.Cancelled = false;
                        search.Close();
                        continue;
                    }
                    var texts = Controls(open).Select(c => c.Text).Where(t => !string.IsNullOrEmpty(t));
                    seen.Add(string.Join(" | ", texts));
                    // Ampersands mark access keys, so &Yes matches Yes. If no button has the
                    // answer text, OK is clicked. A form with neither stays open and is recorded
                    // again on the next tick.
                    var button = Controls(open).OfType<Button>().FirstOrDefault(b => b.Text.Replace("&", "") == answer)
                                 ?? Controls(open).OfType<Button>().FirstOrDefault(b => b.Text.Replace("&", "") == "OK");
                    button?.PerformClick();
                }
            };
            timer.Start();
            // The timer is started before the job, so a dialog that the job opens at once is
            // already being answered.
            start();
            var watch = Stopwatch.StartNew();
            // Pumping messages lets the form, its timers and continuations on the UI thread make
            // progress. The 20 ms sleep keeps the loop from spinning.
            while (!done() && watch.Elapsed < TimeSpan.FromSeconds(60))
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
            timer.Stop();
            // done is checked once more after the loop. A timeout then fails with the dialog texts
            // seen, which shows where the job stopped.
            Assert.True(done(), handler + " did not finish; dialogs: " + string.Join(" / ", seen));
            return seen;
        }

        /// <summary>
        /// Walks the control tree depth first, each parent before its children, so buttons nested
        /// in panels and tab pages are found.
        /// </summary>
        private static IEnumerable<Control> Controls(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                yield return c;
                foreach (var child in Controls(c)) yield return child;
            }
        }

        private static DataImportForm OpenForm()
        {
            using (var db = new DatabaseContext())
            {
                // Company 1 and the first user are placed in Session before the form is
                // constructed.
                Session.Company = db.Companies.Find(1L);
                Session.User = db.Users.First();
            }
            var form = new DataImportForm();
            // Showing the form and pumping messages lets its load handling finish before any
            // button is pressed.
            form.Show();
            Application.DoEvents();
            return form;
        }

        [Fact]
        public void FormOpensWithItsTabsAndWarnsOfTheLiveDatabase()
        {
            // With developer mode off, the title must carry the live database warning.
            Session.IsDeveloperMode = false;
            using (var form = new DataImportForm())
            {
                form.Show();
                Application.DoEvents();
                Assert.Equal("*** Warning! Live Database ***", form.Text);
                var tabs = form.Controls.Find("tabControl1", true).OfType<TabControl>().Single();
                // The tab titles are compared in their order on the form.
                Assert.Equal(new[] { "Fenmerio", "General", "Data Cleaning", "Log" }, tabs.TabPages.Cast<TabPage>().Select(t => t.Text).ToArray());
                form.Close();
            }
        }

        [Fact]
        public async Task ImportTravelFeesSetsClientsTravelFeeFromTheTriggerItem()
        {
            using (var db = new DatabaseContext()) Session.Company = db.Companies.Find(1L);
            using (var form = new DataImportForm())
            {
                var import = typeof(DataImportForm).GetMethod("ImportTravelFees", BindingFlags.NonPublic | BindingFlags.Instance);
                // The method is private and returns a Task, which is awaited directly, with no
                // shown form or dialog answering. PH is passed as the trigger item code.
                await (Task)import.Invoke(form, new object[] { "PH" });
            }
            using (var db = new DatabaseContext())
            {
                var clients = db.Clients.Where(c => c.Company.CompanyID == 1 && !c.IsDeleted).ToList();
                Assert.NotEmpty(clients);
                // Every client of company 1 that is not deleted must end up with a travel fee of
                // 120.00.
                Assert.All(clients, c => Assert.Equal(120.00m, c.TravelFee));
            }
        }

        [Fact]
        public void DeleteStrawsAsksFirstAndDeletesOnlyWhenConfirmed()
        {
            // The seeded movement holds its straw (a foreign key), on the server as here.
            Execute("brimemex", "DELETE FROM StrawMovements");
            using (var form = OpenForm())
            {
                var log = form.Controls.Find("tbLog", true).Single();
                // Answering No must log SQL: Cancelled and leave all three straws. The After: line
                // appears either way, so it marks the end of the job.
                Run(form, "btnDeleteStraws_Click", "No", () => log.Text.Contains("After:"));
                Assert.Contains("SQL: Cancelled", log.Text);
                using (var db = new DatabaseContext()) Assert.Equal(3, db.Straws.Count());

                // Clearing the log ensures the second run's After: line is the one waited on.
                log.Text = "";
                Run(form, "btnDeleteStraws_Click", "Yes", () => log.Text.Contains("After:"));
                Assert.Contains("Before: 3", log.Text);
                Assert.Contains("After: 0", log.Text);
                form.Close();
            }
        }

        [Fact]
        public void CreateTransactionGroupsAddsAGroupStatusPerStatusLine()
        {
            using (var form = OpenForm())
            {
                // One line of invoice 1 becomes a status line whose Value is Busy. The single
                // group created must carry that value as its Status.
                Helpers.SQLQuery("UPDATE Transactions SET InputType = 'STATUS-Analysis', Value = 'Busy' WHERE BillableItemCode = 'PH' AND Invoice_InvoiceID = 1").Wait();
                Run(form, "btnCreateTransactionGroupsArchive_Click", "Yes", () =>
                {
                    using (var db = new DatabaseContext()) return db.TransactionGroups.Any();
                });
                using (var db = new DatabaseContext())
                {
                    var group = db.TransactionGroups.Include(g => g.Invoice).Single();
                    Assert.Equal(1, group.Invoice.InvoiceID);
                    Assert.Equal("Busy", group.Status);
                    Assert.Equal("Chemistry", group.Description);
                }
                form.Close();
            }
        }

        [Fact]
        public void ImportClientsFromTheClipboardAddsContactsWithTheirProfiles()
        {
            using (var form = OpenForm())
            {
                // A single tab-separated row: company, contact's full name, email and two phone
                // numbers. With a three-word name, the first word must become the first name and
                // the last the surname.
                Clipboard.SetText("Highveld Farms\tAnna Maria Smit\tanna@example.com\t012 345 6789\t082 555 0000\r\n");
                // The form title shows progress as done\total, so 1\1 means the single row is
                // finished.
                Run(form, "btnImportClients_Click", "Yes", () => form.Text.StartsWith("1\\1"));
                using (var db = new DatabaseContext())
                {
                    var contact = db.Contacts.Include(c => c.NotificationProfiles).Single(c => c.Description == "Anna Maria Smit");
                    Assert.Equal("Anna", contact.FirstName);
                    Assert.Equal("Smit", contact.Surname);
                    // The new contact must get three notification profiles.
                    Assert.Equal(3, contact.NotificationProfiles.Count);
                }
                form.Close();
            }
        }

        [Fact]
        public void AddStorageInvoicesBillsTheClientsStrawsUnderCodeB()
        {
            using (var form = OpenForm())
            {
                int before;
                using (var db = new DatabaseContext()) before = db.Invoices.Count();
                // The wait needs all of these together: the StrawID log text, a group box title,
                // and Session.Invoice set for client 3. Only then is the database read.
                Run(form, "btnAddStorage_Click", "Yes", () => form.Controls.Find("tbLog", true).Single().Text.Contains("StrawID") && !string.IsNullOrEmpty(form.Controls.Find("gbMain", true).Single().Text) && Session.Invoice != null && Session.Invoice.Client?.ClientID == 3);
                using (var db = new DatabaseContext())
                {
                    Assert.Equal(before + 1, db.Invoices.Count());
                    var invoice = db.Invoices.OrderByDescending(i => i.InvoiceID).First();
                    Assert.Equal(3, invoice.Client.ClientID);
                    var line = db.Transactions.Single(t => t.Invoice.InvoiceID == invoice.InvoiceID);
                    Assert.Equal("E1", line.BillableItemCode);
                    // The new invoice must hold a single line with code E1 for 180 units.
                    Assert.Equal(180, line.Quantity);
                }
                form.Close();
            }
        }

        [Fact]
        public void CsvImportWritesTheJetSchemaAndNeedsTheJetProvider()
        {
            // A unique temp folder keeps a schema.ini from another run out of the check.
            string folder = Path.Combine(Path.GetTempPath(), "brimemex-csv-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, "items.csv");
            File.WriteAllText(file, "Code\tDescription\tGroup\tAmount\tVATAmount\tUoM\tCalculation\r\nPH\tpH\tChemistry\t120\t138\tpH units\t\r\n");
            using (var form = new DataImportForm())
            {
                form.Show();
                var timer = new Timer { Interval = 100 };
                // Any dialog that opens gets its first button clicked.
                timer.Tick += (s, e) =>
                {
                    foreach (Form open in Application.OpenForms.Cast<Form>().ToList())
                        if (open != form) Controls(open).OfType<Button>().FirstOrDefault()?.PerformClick();
                };
                timer.Start();
                // The schema.ini is written beside the file (under the code's backslash path), then the Jet text
                // driver is opened through OLE DB, which Mono does not have.
                Assert.ThrowsAny<Exception>(() => form.GetCSVData(file, true));
                timer.Stop();
                string schema = File.ReadAllText(folder + @"\schema.ini");
                // The schema must name the file as a section, declare a header row, tab delimiting
                // and ANSI characters, with lines joined by CRLF and no trailing line break.
                Assert.Equal("[items.csv]\r\nColNameHeader=True\r\nFormat=TabDelimited\r\nCharacterSet=ANSI", schema);
                form.Close();
            }
        }
    }
}
