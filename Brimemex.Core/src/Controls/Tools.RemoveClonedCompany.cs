/*
 * Removes every row tied to one cloned company while keeping the Company record itself, driven by
 * a button click on the Tools control. The handler first runs a chain of guards: the typed ID must
 * parse, the company must exist and must not be the logged-in one, it must have affiliates or
 * clients, and every affiliate must carry a LegacyID unless "Force remove" is ticked. It then
 * confirms with the user, naming the server and database read from the EF connection string. A
 * fixed list of UPDATE and DELETE statements then runs in order inside one SQL transaction, which
 * is rolled back for a dry run and committed otherwise. Each step is echoed to the output box, the
 * progress label and a per-run log file.
 */
using Brimemex.Core.Classes;
using Brimemex.Core.Forms;
using Brimemex.Core.Entities;
using QRCoder;
using System;

using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Entity;
using System.Data.SqlClient;
using System.Linq;
using System.Net.Http;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using System.Xml.Linq;
namespace Brimemex.Core.Controls
{
    public  partial class Tools : UserControl
    {
        /// <summary>
        /// Removes a previously cloned company's data from the database via hard
        /// SQL statements in one transaction (rolled back on a dry run). Order of
        /// operations: NULL FK references first, then DELETE child rows in
        /// dependency order. The Company row itself is kept.
        /// </summary>
        private async void btnRemoveClone_Click(object sender, EventArgs e)
        {
            // --- Capture the dry-run option before anything runs ---
            tcMain.SelectedTab = tpOutput;
            // The checkbox is read once here, so changing it while the removal runs has no effect
            // on whether this run commits or rolls back.
            bool isDryRun = cbDryRun.Checked;
            tbOutputGeneral.Text = isDryRun ? "Remove Cloned Company (DRY RUN): starting...\r\n" : "Remove Cloned Company: starting...\r\n";
            // Pumps the message loop so the switched tab and "starting" text paint before the
            // awaited queries below.
            System.Windows.Forms.Application.DoEvents();

            // A non-numeric or empty ID stops here, before any database access or UI locking.
            if (!long.TryParse(tbCloneToCompanyID.Text, out long companyID))
            {
                MessageBox.Show("Please enter a valid numeric 'To CompanyID' to remove.");
                return;
            }

            // --- Read the actual DB connection from EF so the user sees EXACTLY what will be deleted ---
            DatabaseContext ctx = new DatabaseContext();
            // The raw SQL below uses this same connection string, so the server and database shown
            // in the confirm dialog are the ones the statements hit.
            string connString = ctx.Database.Connection.ConnectionString;
            SqlConnectionStringBuilder cs = new SqlConnectionStringBuilder(connString);
            string dbServer = cs.DataSource ?? "(unknown)";
            string dbName = cs.InitialCatalog ?? "(unknown)";

            // FindAsync looks the company up by primary key and yields null when no row matches.
            var targetCompany = await ctx.Companies.FindAsync(companyID);
            if (targetCompany == null)
            {
                MessageBox.Show(string.Format("Company {0} not found.", companyID));
                return;
            }
            // Takes the first name that is not null: with DisplayName null and RegisteredName
            // "Acme" it shows "Acme", and with both null it falls back to the ID, e.g. "42".
            string targetCompanyName = targetCompany.DisplayName ?? targetCompany.RegisteredName ?? companyID.ToString();

            // Stops the removal of the company the current session belongs to.
            if (Session.Company != null && Session.Company.CompanyID == companyID)
            {
                MessageBox.Show("Refusing to remove the company you are currently logged into.",
                    "Blocked", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // --- Sanity guard: refuse to wipe a company that does NOT look like a clone of something ---
            // A genuine clone carries a LegacyID on every affiliate.
            int affiliateTotalCount = await ctx.Affiliates.CountAsync(a => a.Company.CompanyID == companyID);
            // Affiliates with a positive LegacyID are counted as cloned; the guard below compares
            // this against the total.
            int cloneParentCount = await ctx.Affiliates.CountAsync(a => a.Company.CompanyID == companyID && a.LegacyID > 0);
            // Clients are counted only for the empty-company check and for the confirm text; they
            // play no part in the clone guard.
            int clientCount = await ctx.Clients.CountAsync(c => c.Company.CompanyID == companyID);
            // Only a company with neither affiliates nor clients is rejected here. A company with
            // clients but zero affiliates passes, and the clone guard below is skipped because it
            // needs at least one affiliate.
            if (affiliateTotalCount == 0 && clientCount == 0)
            {
                MessageBox.Show(string.Format("Company {0} (ID {1}) has no affiliates or clients — nothing to remove.",
                    targetCompanyName, companyID), "Nothing to remove", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // Example: 8 affiliates, of which 6 have a LegacyID, gives 6 != 8, so the removal is
            // blocked unless Force remove is already ticked.
            if (affiliateTotalCount > 0 && cloneParentCount != affiliateTotalCount && !cbForceRemove.Checked)
            {
                // Show the "Force remove" checkbox so the user can override and retry.
                cbForceRemove.Visible = true;

                // The user is blocked in either case; the answer only decides whether the
                // affiliate list is shown.
                var answer = MessageBox.Show(
                    "Refusing to remove: company " + targetCompanyName + " (ID " + companyID + ")"
                    + " does NOT look like a clone.\r\n\r\n"
                    + "" + cloneParentCount + " of " + affiliateTotalCount + " affiliates carry a clone LegacyID. "
                    + "A genuine clone has a LegacyID on every affiliate. "
                    + "This guard prevents deleting a real company by mistake.\r\n\r\n"
                    + "To override, tick 'Force remove' below the Remove button and try again.\r\n\r\n"
                    + "Inspect the affiliates now? (rows without a clone LegacyID are listed first)",
                    "Blocked - not a clone", MessageBoxButtons.YesNo, MessageBoxIcon.Error);
                if (answer == DialogResult.Yes)
                {
                    // OrderBy on a boolean puts false first, so affiliates without a clone
                    // LegacyID head the list, and ties are ordered by AffiliateID.
                    var inspectRows = await ctx.Affiliates
                        .Where(a => a.Company.CompanyID == companyID)
                        .OrderBy(a => a.LegacyID > 0)
                        .ThenBy(a => a.AffiliateID)
                        .Select(a => new
                        {
                            a.AffiliateID,
                            HasCloneLegacyID = a.LegacyID > 0,
                            a.LegacyID,
                            a.Name,
                            a.CompanyName,
                            a.IsActive,
                            a.IsDeleted,
                            a.CreatedAt,
                            a.CreatedBy
                        })
                        .ToListAsync();

                    // The anonymous rows are handed to ShowGridDialog for display under a title
                    // that repeats the counts, e.g. "6/8 have a clone LegacyID".
                    ShowGridDialog(
                        string.Format("Affiliates for {0} (ID {1}) — {2}/{3} have a clone LegacyID",
                            targetCompanyName, companyID, cloneParentCount, affiliateTotalCount),
                        inspectRows);
                }
                // Returns whether or not the list was shown. The user must tick Force remove and
                // click again to proceed.
                return;
            }

            // Soft nudge if the last cloned CompanyID differs from what the user typed.
            if (_lastClonedCompanyID.HasValue && _lastClonedCompanyID.Value != companyID)
            {
                // Button2 (No) is the default, so pressing Enter cancels rather than continues.
                var nudge = MessageBox.Show(
                    "Note: the last company you cloned in this session was " + _lastClonedCompanyID.Value + ", " +
                    "but you are about to remove " + companyID + ".\r\n\r\n" +
                    "Continue anyway?",
                    "Confirm target", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);
                // Any answer other than Yes, including closing the dialog, aborts before the
                // confirm step.
                if (nudge != DialogResult.Yes)
                    return;
            }

            // --- Confirm dialog names the exact server + database AND shows the counts ---
            bool forceOverride = cbForceRemove.Visible && cbForceRemove.Checked && affiliateTotalCount > 0 && cloneParentCount != affiliateTotalCount;
            // forceOverride only adds a banner to this message; the SQL that runs is the same with
            // or without it.
            var confirm = MessageBox.Show(
                (forceOverride ? "FORCE OVERRIDE — the 'not a clone' guard is being bypassed for this company.\r\n\r\n" : "") +
                (isDryRun ? "DRY RUN — the deletes run inside a transaction and are ROLLED BACK (nothing is deleted). This previews the row counts.\r\n\r\n" : "") +
                (isDryRun ? "Preview removal of cloned company data?\r\n\r\n" : "PERMANENTLY REMOVE cloned company data?\r\n\r\n") +
                string.Format("  Company: {0} (ID: {1})\r\n", targetCompanyName, companyID) +
                string.Format("  Affiliates: {0}  Clients: {1}\r\n\r\n", affiliateTotalCount, clientCount) +
                "  Server: " + dbServer + "  Database: " + dbName + "\r\n\r\n" +
                "This removes all cloned rows for this company (including the affiliates the clone created), scoped strictly to this CompanyID, in one transaction. The Company record and its Settings are PRESERVED.\r\n\r\n" +
                (isDryRun ? "Run the dry-run preview now?" : "It cannot be undone. Continue?"),
                isDryRun ? "Remove Cloned Company - DRY RUN" : "Remove Cloned Company - Confirm",
                MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);
            // Nothing has been changed yet at this point, so cancelling only logs a line.
            if (confirm != DialogResult.Yes)
            {
                // The cancel note is appended to the output box and not written to any log file,
                // since none is opened until after this point.
                tbOutputGeneral.AppendText("Remove cancelled by user.\r\n");
                // Returning here leaves the buttons and progress controls untouched, because they
                // have not been changed yet.
                return;
            }

            // --- Build the hard-SQL dependency chain. Order matters: FK NULLs first, then children before parents. ---
            // Company_* tables via `DELETE FROM X WHERE Company_CompanyID = @CompanyID`.
            // Affiliates and Clients also get FK columns nulled first (LinkedClient, Contact, Address, BankDetail).
            var steps = new List<(string Label, string Sql)>
            {
                // NULL FK references first.
                ("Null Affiliate.Contact",     "UPDATE Affiliates SET Contact_ContactID = NULL WHERE Company_CompanyID = @CompanyID"),
                ("Null Affiliate.Address",     "UPDATE Affiliates SET Address_AddressID = NULL WHERE Company_CompanyID = @CompanyID"),
                ("Null Affiliate.BankDetail",  "UPDATE Affiliates SET BankDetail_BankDetailID = NULL WHERE Company_CompanyID = @CompanyID"),
                ("Null Clients.LinkedClient",  "UPDATE Clients SET LinkedClient_ClientID = NULL WHERE Company_CompanyID = @CompanyID"),
                ("Null Contacts.Client",       "UPDATE Contacts SET Client_ClientID = NULL WHERE Company_CompanyID = @CompanyID"),
                ("Null Addresses.Client",      "UPDATE Addresses SET Client_ClientID = NULL WHERE Company_CompanyID = @CompanyID"),
                ("Null Settings.DefaultAffiliate", "UPDATE Settings SET DefaultAffiliate_AffiliateID = NULL WHERE DefaultAffiliate_AffiliateID IN (SELECT AffiliateID FROM Affiliates WHERE Company_CompanyID = @CompanyID)"),
                // Children before parents.
                ("Delete Transactions",        "DELETE FROM Transactions WHERE Company_CompanyID = @CompanyID"),
                ("Delete Reports",             "DELETE FROM Reports WHERE Company_CompanyID = @CompanyID"),
                ("Delete StrawMovements",      "DELETE FROM StrawMovements WHERE Company_CompanyID = @CompanyID"),
                ("Delete Invoices",            "DELETE FROM Invoices WHERE Company_CompanyID = @CompanyID"),
                ("Delete ProfileItems",        "DELETE FROM ProfileItems WHERE BillableItem_BillableItemID IN (SELECT BillableItemID FROM BillableItems WHERE Company_CompanyID = @CompanyID)"),
                ("Delete BillableItems",       "DELETE FROM BillableItems WHERE Company_CompanyID = @CompanyID"),
                ("Delete Straws",              "DELETE FROM Straws WHERE Company_CompanyID = @CompanyID"),
                ("Delete SemenCollections",    "DELETE FROM SemenCollections WHERE Company_CompanyID = @CompanyID"),
                ("Delete Subjects",            "DELETE FROM Subjects WHERE Company_CompanyID = @CompanyID"),
                ("Delete Batches",             "DELETE FROM Batches WHERE Company_CompanyID = @CompanyID"),
                ("Delete CoverLetters",        "DELETE FROM CoverLetters WHERE Company_CompanyID = @CompanyID"),
                ("Delete Clients",             "DELETE FROM Clients WHERE Company_CompanyID = @CompanyID"),
                ("Delete Breeds",              "DELETE FROM Breeds WHERE Company_CompanyID = @CompanyID"),
                ("Delete Species",             "DELETE FROM Species WHERE Company_CompanyID = @CompanyID"),
                ("Delete Genders",             "DELETE FROM Genders WHERE Company_CompanyID = @CompanyID"),
                ("Delete Groups",              "DELETE FROM Groups WHERE Company_CompanyID = @CompanyID"),
                ("Delete Localizations",       "DELETE FROM Localizations WHERE Company_CompanyID = @CompanyID"),
                ("Delete ReportTemplates",     "DELETE FROM ReportTemplates WHERE Company_CompanyID = @CompanyID"),
                // NotificationProfiles has TWO FKs: to Company and to Contact, so Contact-owned profiles are covered too.
                ("Delete NotificationProfiles","DELETE FROM NotificationProfiles WHERE Company_CompanyID = @CompanyID OR Contact_ContactID IN (SELECT ContactID FROM Contacts WHERE Company_CompanyID = @CompanyID)"),
                ("Delete Contacts",            "DELETE FROM Contacts WHERE Company_CompanyID = @CompanyID"),
                ("Delete Affiliates",          "DELETE FROM Affiliates WHERE Company_CompanyID = @CompanyID"),
                ("Delete Addresses",           "DELETE FROM Addresses WHERE Company_CompanyID = @CompanyID"),
                ("Delete BankDetails",         "DELETE FROM BankDetails WHERE Company_CompanyID = @CompanyID")
            };

            // --- Log + open the DB ---
            string logDir = CloneLogDir;
            // A failure to create the directory is swallowed. If the directory is still missing,
            // opening the StreamWriter below throws, and the outer catch reports it.
            try { if (!System.IO.Directory.Exists(logDir)) System.IO.Directory.CreateDirectory(logDir); } catch { }
            // The name is built from ID, timestamp and mode, e.g.
            // RemoveClone_42_<yyyyMMdd_HHmmss>_DRYRUN.log. The "ok" suffix marks a real run and is
            // chosen before the outcome is known.
            string logPath = System.IO.Path.Combine(logDir,
                string.Format("RemoveClone_{0}_{1:yyyyMMdd_HHmmss}_{2}.log", companyID, DateTime.Now, isDryRun ? "DRYRUN" : "ok"));
            // Both buttons are disabled because the DoEvents calls in the loop let clicks through,
            // and a second click could otherwise start another clone or removal mid-run.
            btnRemoveClone.Enabled = false;
            btnCloneCompany.Enabled = false;
            // A marquee style is used because the progress is shown as step text in the label, not
            // as a percentage.
            progressBarCloneCompany.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            progressBarCloneCompany.Visible = true;
            lblCloneProgress.Visible = true;
            // The indicator stays open until the finally block closes it, whatever the outcome.
            var removeActivityIndicator = new ActivityIndicator();
            removeActivityIndicator.SetText(isDryRun ? "Dry-run removing cloned company..." : "Removing cloned company...");
            removeActivityIndicator.Show();

            try
            {
                // The connection is built from the same EF connection string; the log is opened
                // with overwrite and UTF-8.
                using (var conn = Db.NewConnection(connString))
                using (var log = new System.IO.StreamWriter(logPath, false, System.Text.Encoding.UTF8))
                {
                    // Open failures, like log-file failures, land in the outer catch, where no
                    // transaction exists yet.
                    conn.Open();
                    // The header records mode, time, company, server and database, so a log can be
                    // matched to its run.
                    log.WriteLine(isDryRun ? "=== REMOVE CLONED COMPANY (DRY RUN) ===" : "=== REMOVE CLONED COMPANY ===");
                    log.WriteLine(string.Format("Date: {0:yyyy-MM-dd HH:mm:ss}", DateTime.Now));
                    log.WriteLine(string.Format("Company: {0} (ID {1})  Server={2} Database={3}", targetCompanyName, companyID, dbServer, dbName));
                    log.WriteLine();

                    // All steps share this transaction, so a failure in any statement undoes the
                    // earlier ones as well.
                    using (var tx = conn.BeginTransaction())
                    {
                        try
                        {
                            // A long is used because the sum spans every statement of every table.
                            long totalRows = 0;
                            int step = 0;
                            foreach (var s in steps)
                            {
                                // step is 1-based for display, so the first statement shows as
                                // "1/30".
                                step++;
                                // For example, the eighth entry shows as "8/30 Delete
                                // Transactions", since the list holds 7 UPDATE steps followed by
                                // 23 DELETE steps.
                                lblCloneProgress.Text = string.Format("{0}/{1} {2}", step, steps.Count, s.Label);
                                // The row count is appended to the same line once the statement
                                // returns.
                                tbOutputGeneral.AppendText(string.Format("  ({0}/{1}) {2}...", step, steps.Count, s.Label));
                                System.Windows.Forms.Application.DoEvents();
                                // Statements run strictly in list order. FK columns are nulled and
                                // child tables are deleted before the tables they reference, and
                                // reordering them can make a DELETE fail on a foreign key.
                                using (var cmd = new SqlCommand(s.Sql, conn, tx))
                                {
                                    // The one parameter is bound to every statement, including
                                    // those that use @CompanyID twice, such as the
                                    // NotificationProfiles delete.
                                    cmd.Parameters.AddWithValue("@CompanyID", companyID);
                                    // Each statement may run for up to 600 seconds before
                                    // SqlCommand times out and throws, which sends control to the
                                    // rollback in the catch below.
                                    cmd.CommandTimeout = 600;
                                    // ExecuteNonQuery returns rows affected for the UPDATE steps
                                    // too, so totalRows counts nulled rows as well as deleted
                                    // ones.
                                    int rows = cmd.ExecuteNonQuery();
                                    // The running total later feeds the "rows removed" figure in
                                    // the log, the output box and the final message.
                                    totalRows += rows;
                                    // Each step writes its own log line, so a log cut short by an
                                    // error shows how far the run got.
                                    log.WriteLine(string.Format("({0}/{1}) {2} -> {3} rows", step, steps.Count, s.Label, rows));
                                    tbOutputGeneral.AppendText(string.Format(" {0} rows\r\n", rows));
                                }
                                // Pumps messages again so the row count paints before the next
                                // statement blocks the UI thread.
                                System.Windows.Forms.Application.DoEvents();
                            }

                            // Every statement has really executed by this point, so the dry-run
                            // counts are real and only the final Rollback discards them.
                            if (isDryRun)
                            {
                                // Rolling back also releases locks taken by the deletes on the
                                // affected tables.
                                tx.Rollback();   // discard the deletes - the database is left exactly as it was
                                log.WriteLine();
                                log.WriteLine(string.Format("DRY RUN — ROLLED BACK. {0} rows would be removed.", totalRows));
                                tbOutputGeneral.AppendText(string.Format("\r\nDRY RUN — ROLLED BACK. {0:N0} rows would be removed (nothing deleted).\r\n", totalRows));
                                // The log path is shown so the per-step counts can be checked
                                // afterwards.
                                MessageBox.Show(string.Format("DRY RUN complete — nothing was deleted.\r\n{0:N0} rows would be removed.\r\n\r\nLog: {1}", totalRows, logPath));
                            }
                            else
                            {
                                // Commit makes every UPDATE and DELETE permanent at once.
                                tx.Commit();
                                log.WriteLine();
                                log.WriteLine(string.Format("COMMITTED. {0} rows removed.", totalRows));
                                tbOutputGeneral.AppendText(string.Format("\r\nRemove COMMITTED successfully. {0:N0} rows removed.\r\n", totalRows));
                                // Clear the cached clone id so the target nudge only fires again on a fresh clone.
                                if (this._lastClonedCompanyID == companyID) this._lastClonedCompanyID = null;
                                // Force remove is reset and hidden after a committed run, so an
                                // override does not carry over to the next removal.
                                cbForceRemove.Checked = false;
                                cbForceRemove.Visible = false;
                                MessageBox.Show(string.Format("Cloned company data removed ({0:N0} rows).\r\nThe Company and Settings were preserved.\r\nLog: {1}", totalRows, logPath));
                            }
                        }
                        catch (Exception ex)
                        {
                            // The transaction may already be unusable after a server error, so a
                            // rollback failure is swallowed to let logging and reporting continue.
                            try { tx.Rollback(); } catch { }
                            log.WriteLine();
                            // The full exception, not just its message, is written to the log.
                            log.WriteLine(string.Format("ROLLED BACK due to error: {0}", ex));
                            tbOutputGeneral.AppendText("\r\nROLLED BACK: " + ex.Message + "\r\n");
                            // This path reports the failure and does not rethrow, so the outer
                            // catch does not report it a second time.
                            ReportCloneFailure("Remove Cloned Company failed", ex, logPath);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Reached for failures outside the transaction block, such as opening the log file
                // or connection, starting the transaction, or a throw from the inner catch itself.
                tbOutputGeneral.AppendText("\r\nError: " + ex.Message + "\r\n");
                ReportCloneFailure("Remove Cloned Company failed", ex, logPath);
            }
            finally
            {
                // Runs after success, failure or dry run, and puts back every control changed
                // before the try: indicator, progress bar style and visibility, label and both
                // buttons.
                removeActivityIndicator.Close();
                progressBarCloneCompany.Visible = false;
                lblCloneProgress.Visible = false;
                progressBarCloneCompany.Style = System.Windows.Forms.ProgressBarStyle.Blocks;
                btnRemoveClone.Enabled = true;
                btnCloneCompany.Enabled = true;
            }
        }
    }
}
