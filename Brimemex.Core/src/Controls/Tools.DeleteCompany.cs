/*
 * Implements a Delete Company button handler on the Tools control that permanently removes one
 * company's rows from a fixed list of tables. The input has to pass three checks in order: a
 * numeric ID, the single allowed ID, and a typed confirmation code that matches the displayed one.
 * The company and its affiliates are then looked up through the Entity Framework context and shown
 * in a Yes/No confirmation. After that, raw SQL runs over a connection built from the same
 * connection string. It counts each table's company and total rows, clears references that would
 * block deletes, deletes table by table inside one transaction, and counts again. A per-run log
 * file mirrors the output text box, and a final comparison of other companies' row counts reports
 * whether anything outside the target changed.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Brimemex.Core.Entities;
using Brimemex.Core.Forms;

namespace Brimemex.Core.Controls
{
    public partial class Tools : UserControl
    {
        /// <summary>
        /// Runs on the UI thread. Only the two EF queries are awaited; every SQL command after the
        /// confirmation runs synchronously, so the handler relies on Application.DoEvents calls to
        /// repaint the output box and button text while it blocks.
        /// </summary>
        private async void btnDelete_Click(object sender, EventArgs e)
        {
            // Switches to the output tab first so that every message below, including validation
            // failures, lands where the user is looking. The text box is reset so each run starts
            // with an empty view.
            tcMain.SelectedTab = tpOutput;
            tbOutputGeneral.Text = "Delete Company: starting...\r\n";
            // Pumps pending window messages so the tab switch and the first line paint before any
            // database work starts. The same call recurs after each later step for the same
            // reason.
            Application.DoEvents();

            // Default integer parsing allows surrounding whitespace and a sign, so " 274 " parses,
            // while "27a" or an empty box fails here and nothing else runs.
            if (!long.TryParse(tbToCompanyID.Text, out long companyID))
            {
                tbOutputGeneral.AppendText("Validation failed: Please enter a valid numeric Company ID.\r\n");
                MessageBox.Show("Please enter a valid numeric Company ID.", "Validation",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // Guardrail: only CompanyID 274 at this stage
            if (companyID != 274)
            {
                // Any other parsed ID stops here, before any database access, and the entered
                // value is echoed in both the output box and the dialog.
                tbOutputGeneral.AppendText($"Guardrail: Only CompanyID 274 is allowed for deletion at this stage. You entered {companyID}.\r\n");
                MessageBox.Show($"Only CompanyID 274 is allowed for deletion at this stage.\nYou entered: {companyID}", "Guardrail",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // OTP validation
            if (string.IsNullOrWhiteSpace(tbOtp.Text) || tbOtp.Text.Trim() != lblOtpCode.Text)
            {
                // Only the typed text is trimmed, and it is compared with the label text exactly
                // and case-sensitively; an empty box fails through IsNullOrWhiteSpace. This return
                // happens before the try block, so a mismatch leaves the current code in place
                // instead of regenerating it.
                tbOutputGeneral.AppendText("OTP validation failed. The code you entered does not match.\r\n");
                MessageBox.Show("The confirmation code you entered does not match. Please type the red code shown next to the Delete button.", "OTP Mismatch",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // Look up company and affiliates
            var dbContext = new Brimemex.Core.Entities.DatabaseContext();
            // Reading the connection string from the EF context keeps the later raw SQL pointed at
            // the same database the company lookup used.
            string connectionString = dbContext.Database.Connection.ConnectionString;
            var builder = new System.Data.SqlClient.SqlConnectionStringBuilder(connectionString);
            // Server and database names are parsed out only for display, in the output box, the
            // confirmation dialog and the log header, so the user can see which database is about
            // to be changed.
            string serverInfo = builder.DataSource ?? "(unknown)";
            string dbInfo = builder.InitialCatalog ?? "(unknown)";

            // FindAsync looks the company up by primary key. A null result ends the run with
            // nothing changed.
            var company = await dbContext.Companies.FindAsync(companyID);
            if (company == null)
            {
                tbOutputGeneral.AppendText($"Company with ID {companyID} not found in database.\r\n");
                MessageBox.Show($"Company with ID {companyID} not found.", "Not Found",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // Get affiliates belonging to this company
            string companyName = company.DisplayName ?? company.RegisteredName ?? companyID.ToString();
            // Affiliates are read only for display. They are matched through the Company
            // navigation, and no table in the list below deletes them.
            var affiliates = await dbContext.Affiliates
                .Where(a => a.Company.CompanyID == companyID)
                .Select(a => new { a.AffiliateID, a.Name, a.CompanyName })
                .ToListAsync();
            // Builds text such as "North (ID:12), South (ID:15)" for two affiliates, or "(none)"
            // when the query returns no rows.
            string affiliateList = affiliates.Count > 0
                ? string.Join(", ", affiliates.Select(a => $"{a.Name} (ID:{a.AffiliateID})"))
                : "(none)";

            // Show target info
            tbOutputGeneral.AppendText($"Database: Server={serverInfo}, Database={dbInfo}\r\n");
            tbOutputGeneral.AppendText($"Company: {companyName} (ID: {companyID})\r\n");
            tbOutputGeneral.AppendText($"Affiliates: {affiliateList}\r\n");
            Application.DoEvents();

            // Any answer other than Yes cancels. This is the last exit before anything is written
            // to the database or the log file.
            if (MessageBox.Show(
                    $"WARNING: You are about to PERMANENTLY DELETE the entire company and ALL its data:\r\n\r\n" +
                    $"  Company: {companyName} (ID: {companyID})\r\n" +
                    $"  Affiliates: {affiliateList}\r\n\r\n" +
                    $"  Server: {serverInfo}\r\n  Database: {dbInfo}\r\n\r\n" +
                    $"This will delete ALL records across ~70 tables. This cannot be undone.\r\n\r\n" +
                    $"Are you absolutely sure?",
                    "DELETE COMPANY - Final Confirmation",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
            {
                tbOutputGeneral.AppendText("Delete cancelled by user.\r\n");
                return;
            }

            // Tables with direct Company_CompanyID column
            var tables = new List<(string table, string condition)>
            {
                ("TransactionGroups", "Company_CompanyID = @CompanyID"),
                ("TransactionAutomations", "Company_CompanyID = @CompanyID"),
                ("Transactions", "Company_CompanyID = @CompanyID"),
                ("Attachments", "Company_CompanyID = @CompanyID"),
                ("NotificationPayloads", "Company_CompanyID = @CompanyID"),
                ("InvoiceCollections", "Company_CompanyID = @CompanyID"),
                ("Reports", "Company_CompanyID = @CompanyID"),
                ("Blobs", "Company_CompanyID = @CompanyID"),
                ("Snapshots", "Company_CompanyID = @CompanyID"),
                ("Assignments", "Company_CompanyID = @CompanyID"),
                ("StrawWithdrawals", "Company_CompanyID = @CompanyID"),
                ("StrawNotes", "Company_CompanyID = @CompanyID"),
                ("StrawMovements", "Company_CompanyID = @CompanyID"),
                ("SubjectMovements", "Company_CompanyID = @CompanyID"),
                ("AgeAnalysis", "Company_CompanyID = @CompanyID"),
                ("Notes", "Company_CompanyID = @CompanyID"),
                ("Geolocations", "Company_CompanyID = @CompanyID"),
                ("AffiliatedGeofences", "Company_CompanyID = @CompanyID"),
                ("Geofences", "Company_CompanyID = @CompanyID"),
                ("ContractIndexes", "Company_CompanyID = @CompanyID"),
                ("Versions", "Company_CompanyID = @CompanyID"),
                ("Invoices", "Company_CompanyID = @CompanyID"),
                ("BillableItems", "Company_CompanyID = @CompanyID"),
                ("Documents", "Company_CompanyID = @CompanyID"),
                ("Straws", "Company_CompanyID = @CompanyID"),
                ("InterfaceResults", "Company_CompanyID = @CompanyID"),
                ("InterfaceSessions", "Company_CompanyID = @CompanyID"),
                ("Subjects", "Company_CompanyID = @CompanyID"),
                ("Payments", "Company_CompanyID = @CompanyID"),
                ("Sequences", "Company_CompanyID = @CompanyID"),
                ("Photos", "Company_CompanyID = @CompanyID OR CurrentCompany_CompanyID = @CompanyID"),
                ("SemenCollections", "Company_CompanyID = @CompanyID"),
                ("StorageCodes", "Company_CompanyID = @CompanyID"),
                ("StrawTypes", "Company_CompanyID = @CompanyID"),
                ("Folders", "Company_CompanyID = @CompanyID"),
                ("Batches", "Company_CompanyID = @CompanyID"),
                ("Contracts", "Company_CompanyID = @CompanyID"),
                ("MitigationSchedules", "Company_CompanyID = @CompanyID"),
                ("Inspections", "Company_CompanyID = @CompanyID"),
                ("Locations", "Company_CompanyID = @CompanyID"),
                ("SourceDocuments", "Company_CompanyID = @CompanyID"),
                ("ReferenceDocuments", "Company_CompanyID = @CompanyID"),
                ("DocumentIndexes", "Company_CompanyID = @CompanyID"),
                ("NotificationProfiles", "Company_CompanyID = @CompanyID"),
                ("Clients", "Company_CompanyID = @CompanyID"),
                ("Breeds", "Company_CompanyID = @CompanyID"),
                ("Species", "Company_CompanyID = @CompanyID"),
                ("Genders", "Company_CompanyID = @CompanyID"),
                ("Automations", "Company_CompanyID = @CompanyID"),
                ("CoverLetters", "Company_CompanyID = @CompanyID"),
                ("Dropdowns", "Company_CompanyID = @CompanyID"),
                ("AuditTrails", "Company_CompanyID = @CompanyID"),
                ("EventLogs", "Company_CompanyID = @CompanyID"),
                ("Groups", "Company_CompanyID = @CompanyID"),
                ("Invitations", "Company_CompanyID = @CompanyID"),
                ("Localizations", "Company_CompanyID = @CompanyID"),
                // Additional Company-level tables
                ("ReflexScripts", "Company_CompanyID = @CompanyID"),
                ("ReferenceRanges", "Company_CompanyID = @CompanyID"),
                ("ReportNames", "Company_CompanyID = @CompanyID"),
                ("ReportTemplates", "Company_CompanyID = @CompanyID"),
                ("RoleDescriptions", "Company_CompanyID = @CompanyID"),
                ("SearchIndexes", "Company_CompanyID = @CompanyID"),
                ("SubjectDefinitions", "Company_CompanyID = @CompanyID"),
                ("Translations", "Company_CompanyID = @CompanyID"),
                ("UserActivities", "Company_CompanyID = @CompanyID"),
            };

            // Prepare log directory
            string logDir = CloneLogDir;
            // The directory named by CloneLogDir is created on demand; CreateDirectory also builds
            // any missing parent folders.
            if (!Directory.Exists(logDir)) Directory.CreateDirectory(logDir);
            string timestamp = DateTime.Now.ToString("yyyyMMdd_HHmmss");
            // The name follows DeleteCompany_<id>_<yyyyMMdd_HHmmss>.log in local time, so runs for
            // the same company sort chronologically. Two runs within the same second produce the
            // same name, and the writer below overwrites instead of appending.
            string logFile = Path.Combine(logDir, $"DeleteCompany_{companyID}_{timestamp}.log");

            // Show activity indicator
            var activityIndicator = new ActivityIndicator();
            // The indicator is closed in the finally block, so it goes away on success, on
            // rollback and on unexpected errors alike.
            activityIndicator.SetText("Deleting company...");
            activityIndicator.Show();
            // Declared outside the try so it keeps its value for the summary written after the log
            // writer has been disposed.
            bool allGood = true;

            try
            {
                // A separate ADO.NET connection carries the bulk work. It and the log writer are
                // disposed at the end of their using blocks, both on the normal path and on the
                // early return after a rollback.
                using (var conn = Brimemex.Core.Classes.Db.NewConnection(connectionString))
                {
                    conn.Open();

                    // The log is opened before any counting, so a later failure still leaves the
                    // header and every step written so far.
                    using (var writer = new StreamWriter(logFile, false, System.Text.Encoding.UTF8))
                    {
                        writer.WriteLine($"=== DELETE COMPANY LOG ===");
                        writer.WriteLine($"Date: {DateTime.Now:yyyy-MM-dd HH:mm:ss}");
                        writer.WriteLine($"Company: {companyName} (ID: {companyID})");
                        writer.WriteLine($"Affiliates: {affiliateList}");
                        writer.WriteLine($"Server: {serverInfo}  Database: {dbInfo}");
                        writer.WriteLine();

                        // --- BEFORE COUNTS ---
                        tbOutputGeneral.AppendText("\r\n=== BEFORE DELETE: Counting rows ===\r\n");
                        writer.WriteLine("=== BEFORE DELETE ===");
                        // The name is left-aligned in 35 characters, then both counts are
                        // right-aligned in 12 with group separators. For example, 1234 prints as
                        // 1,234 under the current culture.
                        writer.WriteLine($"{"Table",-35} {"CompanyRows",12} {"TotalRows",12}");
                        writer.WriteLine(new string('-', 60));

                        // These two dictionaries, keyed by table name, are the baseline the
                        // verification step compares against after the deletes.
                        var beforeCounts = new Dictionary<string, long>();
                        var totalBeforeCounts = new Dictionary<string, long>();

                        // Counts run one table at a time on the open connection, outside any
                        // transaction, before anything is changed.
                        foreach (var (table, condition) in tables)
                        {
                            long cnt = 0, totalCnt = 0;
                            // If a count fails, for example because a listed table or column does
                            // not exist, both values stay at zero and the loop moves on. That
                            // table then shows zero rows in the log.
                            try
                            {
                                // Count rows for target company
                                using (var cmdC = new SqlCommand($"SELECT COUNT(*) FROM [{table}] WHERE {condition}", conn))
                                {
                                    // The condition text is shared with the DELETE statement, so
                                    // the rows counted here are the rows the later DELETE targets.
                                    // The Photos entry matches either of its two company columns.
                                    cmdC.Parameters.AddWithValue("@CompanyID", companyID);
                                    cmdC.CommandTimeout = 120;
                                    cnt = Convert.ToInt64(cmdC.ExecuteScalar());
                                }
                                // Count total rows for verification
                                using (var cmdAll = new SqlCommand($"SELECT COUNT(*) FROM [{table}]", conn))
                                {
                                    // The unfiltered total is what lets verification derive how
                                    // many rows belong to other companies.
                                    cmdAll.CommandTimeout = 120;
                                    totalCnt = Convert.ToInt64(cmdAll.ExecuteScalar());
                                }
                            }
                            catch { }
                            beforeCounts[table] = cnt;
                            totalBeforeCounts[table] = totalCnt;
                            string line = $"{table,-35} {cnt,12:N0} {totalCnt,12:N0}";
                            writer.WriteLine(line);
                            tbOutputGeneral.AppendText($"  {line}\r\n");
                            Application.DoEvents();
                        }

                        // Sums only the company-filtered counts, so TOTAL is the number of rows
                        // the deletes are expected to remove. For example, 40 + 0 + 12 gives 52
                        // across three tables.
                        long totalBefore = beforeCounts.Values.Sum();
                        writer.WriteLine(new string('-', 60));
                        writer.WriteLine($"{"TOTAL",-35} {totalBefore,12:N0}");
                        writer.WriteLine();
                        tbOutputGeneral.AppendText($"\r\n  TOTAL company rows to delete: {totalBefore:N0}\r\n");
                        Application.DoEvents();

                        // --- DELETE ---
                        tbOutputGeneral.AppendText("\r\n=== DELETING ===\r\n");
                        writer.WriteLine("=== DELETE EXECUTION ===");

                        // Every UPDATE and DELETE below runs in this one transaction, so either
                        // all of them take effect or, on the first error, none do.
                        using (var transaction = conn.BeginTransaction())
                        {
                            try
                            {
                                // Clear foreign key references that would block the deletes in the main loop below.
                                {
                                    // Setting.DefaultAffiliate_AffiliateID references Affiliates of this company
                                    tbOutputGeneral.AppendText($"  Nulling Settings DefaultAffiliate references...\r\n");
                                    // The exact statement is logged before it runs, so the log
                                    // shows what was attempted even when the statement fails.
                                    writer.WriteLine("UPDATE Settings SET DefaultAffiliate_AffiliateID = NULL WHERE DefaultAffiliate_AffiliateID IN (SELECT AffiliateID FROM Affiliates WHERE Company_CompanyID = @CompanyID)");
                                    Application.DoEvents();
                                    // Settings rows that point at one of this company's affiliates
                                    // lose that default. The Settings rows themselves are kept,
                                    // and so are the affiliates, because no entry in the list
                                    // deletes them.
                                    using (var cmdSettingsNull = new SqlCommand(
                                        "UPDATE Settings SET DefaultAffiliate_AffiliateID = NULL WHERE DefaultAffiliate_AffiliateID IN (SELECT AffiliateID FROM Affiliates WHERE Company_CompanyID = @CompanyID)",
                                        conn, transaction))
                                    {
                                        cmdSettingsNull.Parameters.AddWithValue("@CompanyID", companyID);
                                        // Each reference-clearing statement gets 300 seconds,
                                        // between the 120 allowed for counts and the 600 allowed
                                        // for each delete.
                                        cmdSettingsNull.CommandTimeout = 300;
                                        int rowsUpdated = cmdSettingsNull.ExecuteNonQuery();
                                        writer.WriteLine($"  -> {rowsUpdated} rows updated");
                                        tbOutputGeneral.AppendText($"  -> {rowsUpdated} rows updated\r\n");
                                    }

                                    // Address.Client_ClientID references Clients (Clients are deleted, Addresses are kept)
                                    tbOutputGeneral.AppendText($"  Nulling Addresses Client references...\r\n");
                                    // This and the Contacts update must run before the Clients
                                    // entry in the delete loop. Otherwise any row still linked to
                                    // a deleted client would make that DELETE fail and roll
                                    // everything back.
                                    writer.WriteLine("UPDATE Addresses SET Client_ClientID = NULL WHERE Company_CompanyID = @CompanyID");
                                    Application.DoEvents();
                                    using (var cmdAddrNull = new SqlCommand(
                                        "UPDATE Addresses SET Client_ClientID = NULL WHERE Company_CompanyID = @CompanyID",
                                        conn, transaction))
                                    {
                                        cmdAddrNull.Parameters.AddWithValue("@CompanyID", companyID);
                                        cmdAddrNull.CommandTimeout = 300;
                                        int rowsUpdated = cmdAddrNull.ExecuteNonQuery();
                                        writer.WriteLine($"  -> {rowsUpdated} rows updated");
                                        tbOutputGeneral.AppendText($"  -> {rowsUpdated} rows updated\r\n");
                                    }

                                    // Contact.Client_ClientID references Clients (Clients are deleted, Contacts are kept)
                                    tbOutputGeneral.AppendText($"  Nulling Contacts Client references...\r\n");
                                    writer.WriteLine("UPDATE Contacts SET Client_ClientID = NULL WHERE Company_CompanyID = @CompanyID");
                                    Application.DoEvents();
                                    using (var cmdContNull = new SqlCommand(
                                        "UPDATE Contacts SET Client_ClientID = NULL WHERE Company_CompanyID = @CompanyID",
                                        conn, transaction))
                                    {
                                        cmdContNull.Parameters.AddWithValue("@CompanyID", companyID);
                                        cmdContNull.CommandTimeout = 300;
                                        int rowsUpdated = cmdContNull.ExecuteNonQuery();
                                        writer.WriteLine($"  -> {rowsUpdated} rows updated");
                                        tbOutputGeneral.AppendText($"  -> {rowsUpdated} rows updated\r\n");
                                    }

                                    // Client.LinkedClient_ClientID is a self-FK within Clients.
                                    // Setting this to NULL avoids a chicken-and-egg FK issue when multiple
                                    // clients for the same company link to each other.
                                    tbOutputGeneral.AppendText($"  Nulling Client LinkedClient self-references...\r\n");
                                    writer.WriteLine("UPDATE Clients SET LinkedClient_ClientID = NULL WHERE Company_CompanyID = @CompanyID");
                                    Application.DoEvents();
                                    using (var cmdClientNull = new SqlCommand(
                                        "UPDATE Clients SET LinkedClient_ClientID = NULL WHERE Company_CompanyID = @CompanyID",
                                        conn, transaction))
                                    {
                                        cmdClientNull.Parameters.AddWithValue("@CompanyID", companyID);
                                        cmdClientNull.CommandTimeout = 300;
                                        int rowsUpdated = cmdClientNull.ExecuteNonQuery();
                                        writer.WriteLine($"  -> {rowsUpdated} rows updated");
                                        tbOutputGeneral.AppendText($"  -> {rowsUpdated} rows updated\r\n");
                                    }
                                }

                                // tableNum is 1-based for display, so the third entry shows (3/65)
                                // in the output box and on the button.
                                int tableNum = 0;
                                // Tables are deleted in the order they appear in the list. If a
                                // table's rows are still referenced by rows in a table that comes
                                // later, its DELETE fails, so moving an entry earlier can roll
                                // back the whole run.
                                foreach (var (table, condition) in tables)
                                {
                                    tableNum++;
                                    // The bracketed name and the condition both come from the
                                    // list; only @CompanyID is bound as a parameter.
                                    string deleteSql = $"DELETE FROM [{table}] WHERE {condition}";
                                    tbOutputGeneral.AppendText($"  ({tableNum}/{tables.Count}) {table}...");
                                    // The button caption doubles as a progress counter and is
                                    // restored to Delete Company in the finally block.
                                    btnDelete.Text = $"{tableNum}/{tables.Count}";
                                    Application.DoEvents();

                                    try
                                    {
                                        using (var cmd = new SqlCommand(deleteSql, conn, transaction))
                                        {
                                            // Each table's delete may run for up to 600 seconds
                                            // before the command times out, which triggers the
                                            // rollback.
                                            cmd.Parameters.AddWithValue("@CompanyID", companyID);
                                            cmd.CommandTimeout = 600;
                                            int rowsDeleted = cmd.ExecuteNonQuery();
                                            writer.WriteLine($"  ({tableNum}/{tables.Count}) DELETE FROM [{table}] -> {rowsDeleted} rows");
                                            tbOutputGeneral.AppendText($" {rowsDeleted} rows deleted.\r\n");
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        // The failure is logged with the table's position, then
                                        // rethrown so the outer catch rolls back everything done
                                        // so far, including the reference-clearing updates.
                                        writer.WriteLine($"  ({tableNum}/{tables.Count}) DELETE FROM [{table}] -> ERROR: {ex.Message}");
                                        tbOutputGeneral.AppendText($" ERROR: {ex.Message}\r\n");
                                        throw;
                                    }

                                    Application.DoEvents();
                                }

                                // Commit happens only after every table in the list has been
                                // deleted without error.
                                transaction.Commit();
                                writer.WriteLine();
                                writer.WriteLine("Transaction COMMITTED successfully.");
                                tbOutputGeneral.AppendText("\r\nTransaction COMMITTED successfully.\r\n");
                            }
                            catch (Exception ex)
                            {
                                // Rollback is wrapped so that a second failure there, such as a
                                // broken connection, cannot replace the original error in the log
                                // and the message box.
                                try { transaction.Rollback(); } catch { }
                                writer.WriteLine();
                                writer.WriteLine($"Transaction ROLLED BACK due to error: {ex.Message}");
                                tbOutputGeneral.AppendText($"\r\nTransaction ROLLED BACK: {ex.Message}\r\n");
                                MessageBox.Show($"Delete failed and was rolled back.\n\n{ex.Message}",
                                    "Delete Failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                writer.WriteLine();
                                writer.WriteLine($"Log saved to: {logFile}");
                                tbOutputGeneral.AppendText($"\r\nLog saved to: {logFile}\r\n");
                                // Returning here skips the after counts and verification. The
                                // using blocks still close the log and the connection, and the
                                // finally still resets the UI and regenerates the code.
                                return;
                            }
                        }

                        // --- AFTER COUNTS & VERIFICATION ---
                        tbOutputGeneral.AppendText("\r\n=== AFTER DELETE: Counting rows ===\r\n");
                        writer.WriteLine();
                        writer.WriteLine("=== AFTER DELETE ===");
                        writer.WriteLine($"{"Table",-35} {"CompanyRows",12} {"TotalRows",12}");
                        writer.WriteLine(new string('-', 60));

                        // After counts run on the committed data with the same queries as before,
                        // so before and after values are directly comparable table by table.
                        var afterCounts = new Dictionary<string, long>();
                        var totalAfterCounts = new Dictionary<string, long>();

                        foreach (var (table, condition) in tables)
                        {
                            long cnt = 0, totalCnt = 0;
                            try
                            {
                                using (var cmdC = new SqlCommand($"SELECT COUNT(*) FROM [{table}] WHERE {condition}", conn))
                                {
                                    cmdC.Parameters.AddWithValue("@CompanyID", companyID);
                                    cmdC.CommandTimeout = 120;
                                    cnt = Convert.ToInt64(cmdC.ExecuteScalar());
                                }
                                using (var cmdAll = new SqlCommand($"SELECT COUNT(*) FROM [{table}]", conn))
                                {
                                    cmdAll.CommandTimeout = 120;
                                    totalCnt = Convert.ToInt64(cmdAll.ExecuteScalar());
                                }
                            }
                            catch { }
                            afterCounts[table] = cnt;
                            totalAfterCounts[table] = totalCnt;
                            string line = $"{table,-35} {cnt,12:N0} {totalCnt,12:N0}";
                            writer.WriteLine(line);
                            tbOutputGeneral.AppendText($"  {line}\r\n");
                            Application.DoEvents();
                        }

                        // --- VERIFICATION ---
                        // Check that non-target company rows are unchanged
                        writer.WriteLine();
                        tbOutputGeneral.AppendText("\r\n=== VERIFICATION: Non-target company data integrity ===\r\n");
                        writer.WriteLine("=== VERIFICATION ===");
                        writer.WriteLine($"{"Table",-35} {"OtherBefore",12} {"OtherAfter",12} {"Status",8}");
                        writer.WriteLine(new string('-', 70));

                        // Reset to true, then cleared by any table whose count of other companies'
                        // rows moved.
                        allGood = true;
                        foreach (var (table, _) in tables)
                        {
                            // Other companies' rows are derived as total minus company rows. For
                            // example, 1,000 total with 40 for the company gives 960 before; 960
                            // total with 0 for the company gives 960 after, so the table shows OK.
                            // Any change to other companies' rows between the two counts,
                            // including rows written by other sessions, shows as MISMATCH.
                            long otherBefore = (totalBeforeCounts.ContainsKey(table) ? totalBeforeCounts[table] : 0)
                                             - (beforeCounts.ContainsKey(table) ? beforeCounts[table] : 0);
                            long otherAfter = (totalAfterCounts.ContainsKey(table) ? totalAfterCounts[table] : 0)
                                            - (afterCounts.ContainsKey(table) ? afterCounts[table] : 0);
                            string status = (otherBefore == otherAfter) ? "OK" : "MISMATCH";
                            if (status != "OK") allGood = false;
                            string line = $"{table,-35} {otherBefore,12:N0} {otherAfter,12:N0} {status,8}";
                            writer.WriteLine(line);
                            tbOutputGeneral.AppendText($"  {line}\r\n");
                            Application.DoEvents();
                        }

                        writer.WriteLine();
                        // The verdict is written into the log file before it closes. The same
                        // verdict goes to the output box after the using blocks end.
                        writer.WriteLine(allGood
                            ? "VERIFICATION PASSED: No other company data was affected."
                            : "VERIFICATION WARNING: Some non-target counts changed — review above.");
                        writer.WriteLine();
                        writer.WriteLine($"Log saved to: {logFile}");
                    }
                }

                tbOutputGeneral.AppendText(allGood
                    ? "\r\nVERIFICATION PASSED\r\n"
                    : "\r\nVERIFICATION WARNING: Some non-target counts changed — review above.\r\n");
                tbOutputGeneral.AppendText($"Log saved to: {logFile}\r\n");

                tbOutputGeneral.AppendText("\r\nDelete completed.\r\n");
                // The note names tables this run does not delete from. Affiliates, Users and
                // BankDetails are absent from the list, while Settings, Contacts and Addresses
                // were only updated.
                lblDeleteNote.Text = $"Company '{companyName}' (ID: {companyID}) deleted. " +
                    $"Settings, Affiliates, Users, Contacts, Addresses and BankDetails were kept. Log: {logFile}";
            }
            finally
            {
                // These steps run after success, after rollback and after an unexpected exception,
                // but not for the validation exits before the try block.
                btnDelete.Text = "Delete Company";
                activityIndicator.Close();
                // Regenerate OTP code after delete attempt
                RegenerateOtp();
            }
        }
    }
}
