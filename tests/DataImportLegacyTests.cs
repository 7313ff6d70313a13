/*
 * Runs the Data Import form's jobs from start to finish against real database files. Before each
 * test, the constructor builds the seeded brimemex database and creates one SQLite database for
 * each legacy script. It also points the DataConnection setting at the SQL Server port taken from
 * DBEndPoint and starts an ApiServer on the WebAPIPath port. Each test opens the form and uses
 * Press to select a button's tab and hand the click to Drive, together with a dialog answer and a
 * completion check on the log or the data. It then reads the results back through a new
 * DatabaseContext. Dispose stops the server and clears SqlClient pools, so no connection outlives
 * its test.
 */
using System;
using System.Configuration;
using System.Data.Entity;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Brimemex.Core.Classes;
using Brimemex.Core.Entities;
using Brimemex.Stubs.Api;
using Xunit;
using DataImportForm = Brimemex.DataImport.Forms.DataImport;

namespace Brimemex.Tests
{
    /// <summary>
    /// Data Import's jobs as the program runs them: on the seeded database and the older systems' databases of
    /// stubs/legacy beside it, with the web API replacement and its SQL Server stand-in running.
    /// </summary>
    public partial class DataImportTests : IDisposable
    {
        /// <summary>
        /// Started by the constructor and disposed in Dispose; xUnit builds a new instance for each
        /// test, so each test has its own server.
        /// </summary>
        private readonly ApiServer server;
        /// <summary>
        /// The AppDomain's DataDirectory, where brimemex.db and every legacy .db live; Execute and
        /// the tests that open or delete files resolve names against it.
        /// </summary>
        private readonly string folder;

        /// <summary>
        /// Runs before every test, so each test starts from a newly created seeded database and
        /// newly executed legacy scripts, whatever an earlier test deleted or changed.
        /// </summary>
        public DataImportTests()
        {
            // Must come first: the legacy scripts write beside this database, and the Settings
            // update below needs its seeded row.
            DatabaseTests.CreateDatabase(seed: true);
            folder = (string)AppDomain.CurrentDomain.GetData("DataDirectory");
            // One SQLite file per legacy database beside brimemex.db, as the README creates them.
            var repository = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!Directory.Exists(Path.Combine(repository.FullName, "stubs/legacy"))) repository = repository.Parent;
            // The script's file name becomes the database name, so a script such as fenmerio.sql
            // fills fenmerio.db in folder. The loop above climbs parent directories from the build
            // output until stubs/legacy is found.
            foreach (string script in Directory.GetFiles(Path.Combine(repository.FullName, "stubs/legacy"), "*.sql"))
                Execute(Path.GetFileNameWithoutExtension(script), File.ReadAllText(script));
            // The Skuld import's source on this configuration's stand-in port.
            string port = Regex.Match(ConfigurationManager.AppSettings["DBEndPoint"], @"Server=127\.0\.0\.1,(\d+)").Groups[1].Value;
            Execute("brimemex", "UPDATE Settings SET userVal = 'Server=127.0.0.1," + port + ";Database=Skuld' WHERE userKey = 'DataConnection'");

            // Drops pooled SqlClient connections before this test's server starts, the same clear
            // Dispose does afterwards.
            System.Data.SqlClient.SqlConnection.ClearAllPools();
            // Only the port of WebAPIPath is used, so the form's configured API address reaches
            // this in-process server.
            server = new ApiServer(new Uri(ConfigurationManager.AppSettings["WebAPIPath"]).Port);
            server.Start();
        }

        public void Dispose()
        {
            server.Dispose();
            // No pooled connection to this stand-in is left for the next test's.
            System.Data.SqlClient.SqlConnection.ClearAllPools();
        }

        /// <summary>
        /// Opens folder/&lt;database&gt;.db, runs the whole batch in one ExecuteNonQuery call, and
        /// closes the connection. Semicolon-separated statements, as in the tests' multi-row
        /// inserts, run together, and no connection holds the file between steps.
        /// </summary>
        private void Execute(string database, string sql)
        {
            using (var connection = new SQLiteConnection("Data Source=" + Path.Combine(folder, database + ".db")))
            using (var command = connection.CreateCommand())
            {
                connection.Open();
                command.CommandText = sql;
                command.ExecuteNonQuery();
            }
        }

        /// <summary>Clicks a button of the form on its own tab, answering dialogs as Run does.</summary>
        private static void Press(DataImportForm form, string button, string answer, Func<bool> done, System.Collections.Generic.List<string> seen = null)
        {
            // Single throws if the name is missing or appears twice in the control tree, so a
            // renamed button fails here rather than pressing another control.
            var control = (Button)form.Controls.Find(button, true).Single();
            ((TabControl)form.Controls.Find("tabControl1", true).Single()).SelectedTab = (TabPage)control.Parent;
            // Lets the tab switch take effect before the click. The cast above requires the button
            // to sit directly on its TabPage.
            Application.DoEvents();
            // Drive receives the click as a delegate, along with the dialog answer, the completion
            // check and the optional list it fills for each dialog.
            Drive(form, button, answer, done, control.PerformClick, seen);
        }

        /// <summary>
        /// Returns the whole log each time, so a completion check also sees lines from earlier
        /// presses in the same test; that is why later checks count occurrences rather than test
        /// for them.
        /// </summary>
        private static string Log(DataImportForm form) => form.Controls.Find("tbLog", true).Single().Text;

        /// <summary>
        /// Counts literal, non-overlapping occurrences; Escape keeps characters such as "." from
        /// acting as pattern syntax. For example, "Done at\r\nDone at" with "Done at" gives 2.
        /// </summary>
        private static int Count(string text, string part) => Regex.Matches(text, Regex.Escape(part)).Count;

        [Fact]
        public void Fenmerio_cycle_imports_Server2s_invoices_and_Accesss_transactions()
        {
            using (var form = OpenForm())
            {
                Press(form, "btnFenmerioCycle", "OK", () => Log(form).Contains("Invoices and Transactions done"));
                using (var db = new DatabaseContext())
                {
                    // Only IsImported rows are selected, so the seeded invoices stay out of the
                    // comparison.
                    var invoices = db.Invoices.Include(i => i.Client).Include(i => i.Affiliate).Where(i => i.IsImported).OrderBy(i => i.InvoiceNumber).ToList();
                    Assert.Equal(new[] { "H0001001", "H0001002" }, invoices.Select(i => i.InvoiceNumber));
                    Assert.Equal(new[] { 1L, 3L }, invoices.Select(i => i.Client.ClientID));
                    Assert.All(invoices, i => Assert.Equal(1L, i.Affiliate.AffiliateID));
                    // The hash covers the lower-case number, "h0001001" for H0001001, with that
                    // row's own salt, the same rule the hashing test checks with ToLower().Trim().
                    Assert.Equal(Helpers.CalculateMD5Hash("h0001001", invoices[0].Salt), invoices[0].Hash);

                    var lines = db.Transactions.Include(t => t.Invoice).Where(t => t.IsImported).OrderBy(t => t.LegacyTransactionID).ToList();
                    // Ordered by legacy ID, so the invoice numbers and amounts below line up row
                    // by row; 5002 is a negative line against the first invoice.
                    Assert.Equal(new long[] { 5001, 5002, 5003 }, lines.Select(t => t.LegacyTransactionID));
                    Assert.Equal(new[] { "H0001001", "H0001001", "H0001002" }, lines.Select(t => t.Invoice.InvoiceNumber));
                    Assert.Equal(new[] { 273.60m, -136.80m, 850m }, lines.Select(t => t.TotalIncTax));
                    Assert.Equal("ELECTRICAL CONDUCTIVITY", lines[1].Description);
                    Assert.Equal("NO VAT", lines[2].TaxDescription);
                }
                // The logged total matches the three transactions asserted above.
                Assert.Contains("Total of 3 records to import", Log(form));
                form.Close();
            }
        }

        [Fact]
        public void Bulls_straws_movements_notes_and_straw_notes_come_from_the_legacy_databases()
        {
            using (var form = OpenForm())
            {
                // This check waits for "Done at"; the next press adds its own markers to the same
                // log.
                Press(form, "btnImportStrawsBulls", "OK", () => Log(form).Contains("Done at"));
                // The counts cover the whole log, including anything the first press wrote, so the
                // job is finished only when both straw note runs and all six endings have
                // appeared.
                Press(form, "button4", "OK", () => Count(Log(form), "Straw Notes import started") == 2 && Count(Log(form), "Ended at") == 6);
                using (var db = new DatabaseContext())
                {
                    var subjects = db.Subjects.Include(s => s.Client).Where(s => s.IsImported).OrderBy(s => s.LegacyID).ToList();
                    Assert.Equal(new[] { "BON-0501", "NGU-0502" }, subjects.Select(s => s.IDNumber));
                    // Client IDs follow the LegacyID order 501, 502.
                    Assert.Equal(new[] { 3L, 1L }, subjects.Select(s => s.Client.ClientID));

                    var straws = db.Straws.Include(s => s.Subject).Where(s => s.IsImported).OrderBy(s => s.LegacyID).ToList();
                    Assert.Equal(new long[] { 701, 702, 703 }, straws.Select(s => s.LegacyID));
                    // Straws 701 and 702 both belong to subject 501, and 703 belongs to 502.
                    Assert.Equal(new long[] { 501, 501, 502 }, straws.Select(s => s.Subject.LegacyID));

                    var movement = db.StrawMovements.Include(m => m.Straw).Single(m => m.LegacyID == 701);
                    Assert.Equal(-5, movement.TotalUnitsMoved);
                    Assert.Equal("BON-0501-A", movement.StrawNumber);
                    Assert.Equal("Sarel,Na plaas gestuur", movement.Notes);

                    Assert.Equal(1L, db.Notes.Include(n => n.Client).Single(n => n.LegacyID == 301).Client.ClientID);
                    Assert.Equal(3, db.Notes.Count(n => n.IsImported));
                    // Counts every straw note, not only imported ones.
                    Assert.Equal(4, db.StrawNotes.Count());
                    Assert.Equal(701L, db.StrawNotes.Include(n => n.Straw).First(n => n.LegacyID == 901).Straw.LegacyID);
                }
                form.Close();
            }
        }

        [Fact]
        public void Full_Fenmerio_import_replaces_the_imported_invoices_transactions_notes_and_movements()
        {
            using (var form = OpenForm())
            {
                // The first run's done check waits for one "Done at".
                Press(form, "button2", "OK", () => Count(Log(form), "Done at") == 1);
                // The second run must log a second "Done at", because the first is still in the
                // log. The counts below match a single run, so repeating the import replaces the
                // imported rows rather than adding more.
                Press(form, "button2", "OK", () => Count(Log(form), "Done at") == 2);
                using (var db = new DatabaseContext())
                {
                    Assert.Equal(2, db.Invoices.Count(i => i.IsImported));
                    Assert.Equal(3, db.Transactions.Count(t => t.IsImported));
                    Assert.Equal(3, db.Notes.Count(n => n.IsImported));
                    Assert.Equal(2, db.StrawMovements.Count(m => m.IsImported));
                    Assert.Equal(2, db.Subjects.Count(s => s.IsImported));
                }
                form.Close();
            }
        }

        [Fact]
        public void Billable_items_come_from_Fenmerio_with_their_Afrikaans_text()
        {
            using (var form = OpenForm())
            {
                var seen = new System.Collections.Generic.List<string>();
                // Each poll opens its own context to see committed rows, and it also waits until
                // button1's caption reads "total hardness".
                Press(form, "button1", "OK", () =>
                {
                    using (var db = new DatabaseContext()) return db.BillableItems.Any(b => b.Code == "HARD") && form.Controls.Find("button1", true).Single().Text == "total hardness";
                }, seen);
                // The tax rate reminder is the one box, shown once for the run, not once an item.
                Assert.Single(seen);
                using (var db = new DatabaseContext())
                {
                    var sodium = db.BillableItems.Include(b => b.Translations).Single(b => b.Code == "NA");
                    Assert.Equal("sodium", sodium.Description);
                    Assert.Equal(95m, sodium.Amount);
                    Assert.True(sodium.IsTaxApplicable);
                    Assert.Equal("natrium", sodium.Translations.Single().Description);
                    // An item without translated text still gets its one translation row, with an
                    // empty description.
                    Assert.Equal("", db.BillableItems.Include(b => b.Translations).Single(b => b.Code == "HARD").Translations.Single().Description);
                }
                form.Close();
            }
        }

        [Fact]
        public void Bulls_from_owners_become_subjects_with_their_movements_and_pass_Bull_Recon()
        {
            using (var form = OpenForm())
            {
                // The three presses answer Yes, and their cumulative "Ended at" counts of 1, 2 and
                // 3 make each job finish before the next starts.
                Press(form, "btnImportBullOwners", "Yes", () => Count(Log(form), "Ended at") == 1);
                Press(form, "btnImportEienaar", "Yes", () => Count(Log(form), "Ended at") == 2);
                Press(form, "btnBullRecon", "Yes", () => Count(Log(form), "Ended at") == 3);
                using (var db = new DatabaseContext())
                {
                    var subjects = db.Subjects.Include(s => s.Client).Where(s => s.IsImported).OrderBy(s => s.LegacyID).ToList();
                    Assert.Equal(new long[] { 501, 502 }, subjects.Select(s => s.LegacyID));
                    Assert.Equal(new[] { 3L, 1L }, subjects.Select(s => s.Client.ClientID));
                    Assert.All(subjects, s => Assert.Equal("OK", s.ReconNote));

                    // Ordered by CreatedAt, so movement 0 is the earlier one and belongs to
                    // subject 501.
                    var movements = db.SubjectMovements.Include(m => m.Subject).OrderBy(m => m.CreatedAt).ToList();
                    Assert.Equal(new long[] { 501, 502 }, movements.Select(m => m.Subject.LegacyID));
                    Assert.Equal(new DateTime(2018, 2, 1), movements[0].CreatedAt);

                    // Recon reports a legacy bull ID missing from the EF data as an EventLog row
                    // whose tag starts with FenmerioRecon.
                    Assert.Contains(db.EventLogs.ToList(), l => l.Tag.StartsWith("FenmerioRecon") && l.Description == "Bul.ID:509 not found in EF");
                }

                // With the owners' database gone, the import reports the error: the row reached and the exception, each in a box.
                System.Data.SqlClient.SqlConnection.ClearAllPools();
                // Removing briritodatatolab.db makes the next owners import fail partway.
                File.Delete(Path.Combine(folder, "briritodatatolab.db"));
                var seen = new System.Collections.Generic.List<string>();
                // The check counts "OK" entries in seen, so it finishes once two such dialogs have
                // been seen, even though Press's answer is "Yes".
                Press(form, "btnImportEienaar", "Yes", () => seen.Count(t => t == "OK") == 2, seen);
                form.Close();
            }
        }

        [Fact]
        public void Skuld_import_reads_the_DataConnection_setting_and_adds_the_unpaid_invoices()
        {
            using (var form = OpenForm())
            {
                // The import connects through the DataConnection setting written by the
                // constructor.
                Press(form, "btnImportSkuld", "OK", () => Log(form).Contains("Ended at"));
                using (var db = new DatabaseContext())
                {
                    // CreatedBy "Imported" separates these rows from the seeded invoices.
                    var invoices = db.Invoices.Include(i => i.Client).Where(i => i.CreatedBy == "Imported").OrderBy(i => i.InvoiceNumber).ToList();
                    Assert.Equal(new[] { "INV0000123", "INV0000124" }, invoices.Select(i => i.InvoiceNumber));
                    Assert.Equal(new[] { 1L, 3L }, invoices.Select(i => i.Client.ClientID));
                    Assert.Equal(new DateTime(2017, 8, 1), invoices[0].CreatedAt);
                    // Dated by the legacy Datum and marked imported, so Delete Imported Invoices finds them.
                    Assert.Equal(new DateTime(2017, 8, 1), invoices[0].TransactionDate);
                    Assert.All(invoices, i => Assert.True(i.IsImported));
                }
                // The delete job logs "After:" once its counts are written.
                Press(form, "btnDeleteImportedInvoices", "Yes", () => Log(form).Contains("After:"));
                using (var db = new DatabaseContext()) Assert.False(db.Invoices.Any(i => i.CreatedBy == "Imported"));
                form.Close();
            }
        }

        [Fact]
        public void Hash_invoices_hashes_every_invoice_number_with_its_own_salt()
        {
            using (var form = OpenForm())
            {
                int count;
                // The count is taken before the job runs; the done check waits until button3's
                // caption shows that same number.
                using (var db = new DatabaseContext()) count = db.Invoices.Count();
                Press(form, "button3", "OK", () => form.Controls.Find("button3", true).Single().Text == count.ToString());
                using (var db = new DatabaseContext())
                {
                    var invoices = db.Invoices.ToList();
                    // Each number gets one salt; the update is by number, so a number two companies share shares it.
                    Assert.Equal(invoices.Select(i => i.InvoiceNumber).Distinct().Count(), invoices.Select(i => i.Salt).Distinct().Count());
                    // Each hash is MD5 of the trimmed, lower-case number with that row's salt.
                    Assert.All(invoices, i => Assert.Equal(Helpers.CalculateMD5Hash(i.InvoiceNumber.ToLower().Trim(), i.Salt), i.Hash));
                }
                form.Close();
            }
        }

        [Fact]
        public void Delete_storage_invoices_removes_batch_196s_invoices_and_their_lines()
        {
            // A storage run's batch with its auto-created invoice and line, beside the seed's invoices.
            Execute("brimemex", "INSERT INTO Batches (BatchID, IsInvoice, Description, Company_CompanyID) VALUES (196, 1, 'Automated Storage added for Head Office', 1);" +
                                "INSERT INTO Invoices (InvoiceID, InvoiceNumber, IsAutoCreated, Batch_BatchID, Client_ClientID, Company_CompanyID) VALUES (16, 'INV24-00016', 1, 196, 3, 1);" +
                                "INSERT INTO Transactions (Quantity, Description, BillableItemCode, IsAutoCreated, Batch_BatchID, Client_ClientID, Company_CompanyID, Invoice_InvoiceID) " +
                                "VALUES (180, 'Straw storage per month', 'STORAGE', 1, 196, 3, 1, 16);");
            // The counts are taken after the insert above, so the job must remove exactly invoice
            // 16 and its one transaction, leaving one fewer of each.
            int invoices, transactions;
            using (var db = new DatabaseContext()) (invoices, transactions) = (db.Invoices.Count(), db.Transactions.Count());
            using (var form = OpenForm())
            {
                var seen = new System.Collections.Generic.List<string>();
                // Done once the single dialog has been answered.
                Press(form, "btnDeleteStorage", "OK", () => seen.Count == 1, seen); // its "Done" box, answered
                using (var db = new DatabaseContext())
                {
                    Assert.False(db.Invoices.Any(i => i.InvoiceID == 16));
                    Assert.Equal(invoices - 1, db.Invoices.Count());
                    Assert.Equal(transactions - 1, db.Transactions.Count());
                }
                form.Close();
            }
        }

        [Fact]
        public void Data_cleaning_buttons_delete_after_confirmation_and_log_the_counts()
        {
            // Marks invoice 2 and its transactions as imported, and adds one note and one subject
            // movement, so each delete button has known rows.
            Execute("brimemex", "UPDATE Transactions SET IsImported = 1 WHERE Invoice_InvoiceID = 2; UPDATE Invoices SET IsImported = 1 WHERE InvoiceID = 2;" +
                                "INSERT INTO Notes (Notes, Company_CompanyID) VALUES ('Old note', 1);" +
                                "INSERT INTO SubjectMovements (Company_CompanyID, Subject_SubjectID) VALUES (1, 1);" +
                                // Breeds go once no subject names one (a foreign key, on the server as here).
                                "UPDATE Subjects SET Breed_BreedID = NULL;");
            using (var form = OpenForm())
            {
                // Each tuple is a button with the before and after counts it must log.
                // Transactions go from 16 to 15 and invoices from 10 to 9. Subjects stay at 3, and
                // breeds drop from 2 to 0 only because the setup clears Breed_BreedID.
                var jobs = new[]
                {
                    ("btnDeleteImportedTransactions", "Before: 16", "After: 15"),
                    ("btnDeleteImportedInvoices", "Before: 10", "After: 9"),
                    ("btnDeleteAgeAnalysis", "Before: 1", "After: 0"),
                    ("btnDeleteSubjects", "Before: 3", "After: 3"),
                    ("btnDeleteBreeds", "Before: 2", "After: 0"),
                    ("btnDeleteNotes", "Before: 1", "After: 0"),
                    ("btnDeleteSubjectMovements", "Before: 1", "After: 0"),
                    ("btnDeleteStrawMovements", "Before: 1", "After: 0"),
                };
                foreach (var (button, before, after) in jobs)
                {
                    var log = (TextBox)form.Controls.Find("tbLog", true).Single();
                    // Clearing the log keeps each check from seeing the previous job's "After:"
                    // line.
                    log.Text = "";
                    Press(form, button, "Yes", () => log.Text.Contains("After:"));
                    // The job logs "Before: n", then a line starting "SQL: ", then "Done", then
                    // "After: m".
                    Assert.Contains(before + "\r\nSQL: ", log.Text);
                    Assert.Contains("Done\r\n" + after, log.Text);
                }

                // The reset must leave no Transactions row in fenmerio.db whose BatchGUID is
                // non-empty; rows with NULL do not match the <> '' test.
                Press(form, "btnResetBatchGUID", "Yes", () => Log(form).Contains("OK ended at"));
                using (var connection = new SQLiteConnection("Data Source=" + Path.Combine(folder, "fenmerio.db")))
                using (var command = new SQLiteCommand("SELECT COUNT(*) FROM Transactions WHERE BatchGUID <> ''", connection))
                {
                    connection.Open();
                    Assert.Equal(0L, command.ExecuteScalar());
                }
                // The index job only has to finish; it is checked by its log line alone.
                Press(form, "btnIndex", "Yes", () => Log(form).Contains("Ended at"));
                form.Close();
            }
        }
    }
}
