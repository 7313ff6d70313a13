/*
 * Holds the Tools control's handlers for copying clients from one company to another, plus a few
 * one-off jobs on interface weight results and client numbers. The batch clone handler checks both
 * company IDs and resolves the pasted rows against the From company on a short-lived context. It
 * lists the rows that will be skipped, asks for confirmation, then calls RunOneClientClone once
 * per runnable client and tallies the returned status strings into a summary that is logged, saved
 * and pushed. RunOneClientClone works on its own context and resets the shared progress and ETA
 * fields for each client; it opens a transaction only when there are new rows, and rolls that
 * transaction back for a dry run or a cancel. The small key helpers join values with '|' into
 * strings used for duplicate checks.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Extensions = Brimemex.Core.ExtensionMethods;
using System.Collections.Generic;
using System.Diagnostics;
using System.Data.Entity;
using System.Threading.Tasks;
using Brimemex.Core.Entities;
using Brimemex.Core.Forms;

namespace Brimemex.Core.Controls
{
    public partial class Tools : UserControl
    {
        // Composite dedup key for an InvoiceTransaction bundle.
        private static string TxSignature(long invoiceLegacyID, string code, decimal totalIncTax)
        {
            // Decimal formatting keeps the value's scale and follows the current culture, so
            // invoice 42, code "CONS" and 12.50 give "42|CONS|12.50", while 12.5 gives a different
            // key, "42|CONS|12.5".
            return $"{invoiceLegacyID}|{code}|{totalIncTax}";
        }

        // Key identifying one transaction bundle under an invoice: the invoice's
        // LegacyID, the description and the exact creation timestamp (in ticks).
        private static string TxGroupKey(long invoiceLegacyID, string description, DateTime createdAt)
        {
            // Ticks give 100-nanosecond precision, so two bundles with the same invoice and
            // description stay distinct unless they were created in the same tick.
            return $"{invoiceLegacyID}|{description}|{createdAt.Ticks}";
        }

        // Key for uploading a blob at most once per (Path, Container).
        private static string BlobKey(string path, string container)
        {
            // String concatenation turns a null part into an empty string, so a null path with
            // container "docs" yields "|docs".
            return path + "|" + container;
        }

        // Composite dedup key for a Report: its path plus its creation timestamp.
        private static string ReportKey(string path, DateTime createdAt)
        {
            // For example, path "r/a.pdf" created at a time with 637000000000000000 ticks gives
            // "r/a.pdf|637000000000000000".
            return $"{path}|{createdAt.Ticks}";
        }

        // Identify one StrawWithdrawal by the straw's LegacyID, its creation
        // timestamp and the user who created it.
        private static string WithdrawalKey(long strawLegacyID, DateTime? createdAt, string createdBy)
        {
            // A null timestamp is written as 0 ticks, which is also what DateTime.MinValue gives,
            // so those two cases produce the same key.
            return $"{strawLegacyID}|{createdAt?.Ticks ?? 0}|{createdBy}";
        }

        /// <summary>
        /// Every validation step below returns before any buttons are disabled or progress state is
        /// touched, so an early exit needs no cleanup. Run state is set only after the final
        /// confirmation, and the finally block restores it.
        /// </summary>
        private async void btnCloneClient_Click(object sender, EventArgs e)
        {
            // Both IDs must parse. If the From ID fails, the second TryParse is skipped, and the
            // handler returns anyway.
            if (!long.TryParse(tbCloneFromCompanyID.Text, out var fromCompanyID) ||
                !long.TryParse(tbCloneToCompanyID.Text, out var toCompanyID))
            {
                MessageBox.Show("Please enter valid numeric IDs for From and To Company.");
                return;
            }
            if (fromCompanyID == toCompanyID)
            {
                MessageBox.Show("From and To Company must be different.");
                return;
            }

            // The null guard covers Lines. Each row is trimmed and blank rows are dropped.
            // Duplicate rows are kept and passed on to ResolveClientRows as they stand.
            var rawRows = (tbInput.Lines ?? new string[0])
                .Select(l => (l ?? "").Trim())
                .Where(l => l.Length > 0)
                .ToList();

            // An empty Input box shows usage help instead of running, then moves focus to the
            // Input tab so the rows can be pasted.
            if (rawRows.Count == 0)
            {
                MessageBox.Show(
                    "Clone Clients — how to use\r\n\r\n" +
                    "1.  Open the Input tab.\r\n" +
                    "2.  Paste ONE client per row — either a Client Number OR a database ClientID (don't mix the two).\r\n" +
                    "3.  Set the From and To Company IDs above.\r\n" +
                    "4.  Tick 'Dry run' first if you want a safe rehearsal (nothing is saved).\r\n" +
                    "5.  Press Clone Clients again — you'll be asked whether the rows are Client Numbers or ClientIDs.\r\n\r\n" +
                    "Each listed client is cloned from the From company into the To company, together with its " +
                    "contacts, addresses, subjects, straws, invoices, transactions and more. Every client runs in " +
                    "its OWN transaction, so if one fails it is logged and skipped without undoing the others. " +
                    "Progress appears on the Output tab.",
                    "Clone Clients", MessageBoxButtons.OK, MessageBoxIcon.Information);
                tcMain.SelectedTab = tpInput;          // send them to the box they need
                tbInput.Focus();
                return;
            }

            // Yes reads the rows as Client Numbers, No reads them as ClientIDs, and Cancel stops.
            // The whole batch is read one way, which is why mixing the two kinds is warned
            // against.
            var idOrNumber = MessageBox.Show(
                $"You pasted {rawRows.Count:N0} row(s) in the Input tab.\r\n\r\n" +
                "Are these CLIENT NUMBERS or database CLIENT IDs?\r\n\r\n" +
                "    Yes     =  Client Numbers  (looked up in the From company)\r\n" +
                "    No      =  ClientIDs  (the database primary key)\r\n" +
                "    Cancel  =  don't run\r\n\r\n" +
                "Do NOT mix the two kinds in one list.",
                "Clone Clients — what did you paste?",
                MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
            if (idOrNumber == DialogResult.Cancel)
            {
                return;
            }
            var batchKind = idOrNumber == DialogResult.Yes ? ClientRowKind.ClientNumber : ClientRowKind.ClientID;
            // Read once here, so ticking or unticking the box during the run does not change how
            // the remaining clients are handled.
            var dryRun = cbDryRun.Checked;

            // Everything below appends to the Output tab, so move them there.
            tcMain.SelectedTab = tpOutput;
            // DoEvents lets the tab switch and this text paint before the database awaits begin.
            tbOutputGeneral.Text = "Client Clone (batch): starting...\r\n";
            Application.DoEvents();

            // Resolve the rows on a throwaway context, then show which rows are about
            // to be skipped and why, rather than a bare count.
            string fromName, toName, dbInfo;
            List<ClientBatchRow> plan;
            // The resolving context is disposed before the run. Each client later gets a fresh
            // context in RunOneClientClone, so nothing tracked here carries over into the clones.
            using (var db = new DatabaseContext())
            {
                // Lazy loading and proxy creation are turned off, so the company lookups come back
                // as plain entities and no extra queries fire when their properties are read.
                db.Configuration.LazyLoadingEnabled = false;
                db.Configuration.ProxyCreationEnabled = false;
                var fromCompany = await db.Companies.FindAsync(fromCompanyID);
                if (fromCompany == null) { MessageBox.Show("'From' Company not found."); return; }
                var toCompany = await db.Companies.FindAsync(toCompanyID);
                if (toCompany == null) { MessageBox.Show("'To' Company not found."); return; }
                // The name falls back from DisplayName to RegisteredName to the numeric ID, so the
                // confirmation always has something to show.
                fromName = fromCompany.DisplayName ?? fromCompany.RegisteredName ?? fromCompanyID.ToString();
                toName = toCompany.DisplayName ?? toCompany.RegisteredName ?? toCompanyID.ToString();

                // The server and database name come from the live connection string and appear in
                // the confirmation, so the operator can see which database will be written to.
                var dbCsb = new System.Data.SqlClient.SqlConnectionStringBuilder(db.Database.Connection.ConnectionString);
                dbInfo = $"Server={dbCsb.DataSource}, Database={dbCsb.InitialCatalog}";

                CloneLog($"Resolving {rawRows.Count:N0} row(s) as {(batchKind == ClientRowKind.ClientNumber ? "Client Numbers" : "ClientIDs")}...");
                plan = await ResolveClientRows(db, fromCompanyID, rawRows, batchKind);
            }

            // A row is runnable only when its Problem is an empty string. Problem must not be
            // null, because Length is read directly.
            var runnable = plan.Where(r => r.Problem.Length == 0).ToList();
            var problems = plan.Where(r => r.Problem.Length > 0).ToList();
            // At most 25 problem rows are listed. For example, 30 problems show 25 lines followed
            // by "...and 5 more."
            var problemList = problems.Count == 0 ? "" :
                "\r\nThese rows will be SKIPPED:\r\n" +
                string.Join("", problems.Take(25).Select(p => "    '" + p.Raw + "' — " + p.Problem + "\r\n")) +
                (problems.Count > 25 ? $"    ...and {problems.Count - 25:N0} more.\r\n" : "");

            // No runnable rows: the reasons are shown and logged, and the handler returns before
            // any run state changes.
            if (runnable.Count == 0)
            {
                MessageBox.Show(
                    $"None of the {plan.Count:N0} row(s) could be resolved to a client in the From company.\r\n" + problemList,
                    "Client Clone — nothing to run", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                CloneLog("Client clone (batch): no runnable rows." + (problemList.Length > 0 ? "\r\n" + problemList : ""));
                return;
            }

            // Button2 (No) is the default, so pressing Enter on this dialog cancels rather than
            // starts the clone.
            if (MessageBox.Show(
                (dryRun ? "DRY RUN — every clone runs in a transaction that is then ROLLED BACK (nothing saved).\r\n\r\n" : "") +
                $"You are about to CLONE {runnable.Count:N0} client(s) into another company.\r\n\r\n" +
                $"From:     {fromName} (ID {fromCompanyID})\r\n" +
                $"To:       {toName} (ID {toCompanyID})\r\n" +
                $"Read as:  {(batchKind == ClientRowKind.ClientNumber ? "Client Numbers" : "ClientIDs")} from the Input tab\r\n" +
                $"Database: {dbInfo}\r\n\r\n" +
                $"{runnable.Count:N0} client(s) will be processed" +
                (problems.Count > 0 ? $", {problems.Count:N0} row(s) will be skipped." : ".") + "\r\n" + problemList + "\r\n" +
                "Existing clients (matched by LegacyID) are not duplicated — only missing rows are imported. " +
                "Each client runs in its OWN transaction: a failure is logged and skipped without undoing the others.\r\n\r\n" +
                "Species, breeds, groups, genders, affiliates and billable item codes are NOT created — they are matched " +
                "in the target company (LegacyID, then Code/Name). Unmatched references are left empty. Batch links are cleared.\r\n\r\n" +
                (dryRun ? "Run the dry run now?" : "Start the clone?"),
                dryRun ? "Client Clone (batch) - DRY RUN" : "Client Clone (batch) - Confirm",
                MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
            {
                CloneLog("Client clone (batch) cancelled by user.");
                return;
            }

            // === RUN ===
            _cloneCancelled = false;
            // The notify choice is captured once and used again for the final push, after the run
            // has ended.
            _cloneNotify = cbNotify.Checked;
            _cloneLastPush = DateTime.Now;
            // The error list is cleared so the saved log covers only this batch.
            _cloneErrors.Clear();
            btnCancelClone.Visible = true;
            // Block style with a 0 to 100 range replaces whatever style an earlier run left on the
            // shared bar.
            progressBarCloneCompany.Style = ProgressBarStyle.Blocks;
            progressBarCloneCompany.Minimum = 0;
            progressBarCloneCompany.Maximum = 100;
            progressBarCloneCompany.Value = 0;
            progressBarCloneCompany.Visible = true;
            lblCloneProgress.Visible = true;
            // Disabling the clone, company clone and remove buttons stops a second operation from
            // starting while this async loop runs; the finally re-enables them.
            btnCloneClient.Enabled = false;
            btnCloneCompany.Enabled = false;
            btnRemoveClone.Enabled = false;
            // Spinner-overlay window, shown only while cloning is running.
            var activity = new ActivityIndicator();
            activity.SetText(dryRun ? "Dry-run cloning clients..." : "Cloning clients...");
            activity.Show();

            // One stopwatch times the whole batch, including clients that turn out to be up to
            // date or skipped.
            var swAll = Stopwatch.StartNew();
            int okCount = 0, upToDate = 0, errCount = 0, suspiciousCount = 0;
            // -1 means the run was not cancelled. Otherwise it holds the loop index where the run
            // stopped, which equals the number of clients handled before it. For example, a cancel
            // during the third client (i = 2) reports "CANCELLED after 2 client(s)".
            int cancelledAt = -1;
            try
            {
                for (int i = 0; i < runnable.Count; i++)
                {
                    // The cancel flag is checked before each client starts, so a cancel between
                    // clients stops the loop without opening another context.
                    if (_cloneCancelled) { cancelledAt = i; break; }
                    var one = runnable[i];
                    CloneLog($"\r\n=== Client {i + 1}/{runnable.Count}: {one.ClientNumber} — {one.Name} (ID {one.ClientID}) ===");
                    activity.SetText($"{(dryRun ? "Dry-run " : "")}Cloning client {i + 1}/{runnable.Count}...");

                    // Each client gets its OWN context and transaction, so one failure leaves
                    // every other client committed. The exception is caught INSIDE the
                    // method, so one bad client can never abort the rest of the run.
                    var one_result = await RunOneClientClone(fromCompanyID, toCompanyID, one.ClientID, dryRun);
                    // These cases must match the status strings set in RunOneClientClone. "error",
                    // and any string not listed, falls to default and counts as an error. Dry runs
                    // are counted with real clones in okCount.
                    switch (one_result.Status)
                    {
                        case "cloned":     okCount++;
                            CloneLog($"  [OK] cloned — {one_result.NewRows:N0} new row(s).");
                            break;
                        case "dry-run":    okCount++;
                            CloneLog($"  [OK] dry run — {one_result.NewRows:N0} row(s), rolled back."); break;
                        case "up-to-date": upToDate++;
                            CloneLog("  [--] already up to date — nothing to copy."); break;
                        case "suspicious": suspiciousCount++;
                            CloneLog("  [WARN] SKIPPED — " + one_result.Summary); break;
                        case "cancelled":
                            cancelledAt = i; CloneLog("  [--] cancelled — rolled back."); break;
                        default:           errCount++;
                            CloneLog("  [ERROR] " + one_result.Summary);
                            break;
                    }
                    // The break inside the switch only leaves the switch, so this second check is
                    // what ends the for loop after a cancelled client.
                    if (one_result.Status == "cancelled") { break; }
                }
            }
            finally
            {
                // Runs even if an exception escapes the loop, so the UI is never left with its
                // buttons disabled.
                swAll.Stop();
                activity.Close();
                btnCancelClone.Visible = false;
                progressBarCloneCompany.Visible = false;
                lblCloneProgress.Visible = false;
                btnCloneClient.Enabled = true;
                btnCloneCompany.Enabled = true;
                btnRemoveClone.Enabled = true;
            }

            // "Skipped rows" counts the rows that could not be resolved before the run; suspicious
            // clients are counted separately and shown only when there is at least one.
            var summary = (dryRun ? "DRY RUN complete — nothing saved.\r\n\r\n" : "Client Clone (batch) complete.\r\n\r\n") +
                $"Cloned:       {okCount:N0}\r\n" +
                $"Up to date:   {upToDate:N0}\r\n" +
                $"Errors:       {errCount:N0}\r\n" +
                (suspiciousCount > 0 ? $"SUSPICIOUS (skipped, see [WARN] above): {suspiciousCount:N0}\r\n" : "") +
                $"Skipped rows: {problems.Count:N0}\r\n" +
                (cancelledAt >= 0 ? $"CANCELLED after {cancelledAt:N0} client(s).\r\n" : "") +
                $"Elapsed:      {swAll.Elapsed.TotalMinutes:N1} min";

            CloneLog("\r\n" + summary);
            // The error flag is passed along with the company IDs. A null return means no log path
            // is shown.
            var logPath = SaveCloneLog(fromCompanyID, toCompanyID, errCount > 0, null);
            if (logPath != null) { tbOutputGeneral.AppendText("Log saved to: " + logPath + "\r\n"); }
            // Line breaks become " | " so the summary is sent as a single line.
            await PushCloneAsync(_cloneNotify, dryRun ? "Client Clone: DRY RUN done" : "Client Clone: batch done",
                                 summary.Replace("\r\n", " | "));
            // The warning icon appears when any client errored or was skipped as suspicious;
            // otherwise the icon is informational.
            MessageBox.Show(summary, dryRun ? "Client Clone (batch) - DRY RUN" : "Client Clone (batch) - Complete",
                            MessageBoxButtons.OK, errCount + suspiciousCount > 0 ? MessageBoxIcon.Warning : MessageBoxIcon.Information);
        }

        /// <summary>Run one client's clone on its own context + transaction.</summary>
        private async Task<ClientCloneOutcome> RunOneClientClone(long fromCompanyID, long toCompanyID, long clientID, bool dryRun)
        {
            // The outcome is filled as the steps proceed, so an early return still carries
            // whatever NewRows or Summary was set before it.
            var outcome = new ClientCloneOutcome();
            using (var db = new DatabaseContext())
            {
                // With automatic change detection off, added entities are still tracked, but edits
                // to entities already tracked are seen only when DetectChanges runs. A
                // CommandTimeout of 0 removes the command time limit for long copies.
                db.Configuration.AutoDetectChangesEnabled = false;
                db.Configuration.LazyLoadingEnabled = false;
                db.Configuration.ProxyCreationEnabled = false;
                db.Database.CommandTimeout = 0;
                // tx stays null until new rows are confirmed, so the catch and finally also cope
                // with failures that happen before any transaction exists.
                DbContextTransaction tx = null;
                try
                {
                    // The caller already checked this company on another context; loading it again
                    // gives an entity tracked by this context to hand to CloneSingleClient.
                    var toCompany = await db.Companies.FindAsync(toCompanyID);

                    // ---- Measure the new rows first, and ask whether to run ----
                    var plan = await BuildClientClonePlan(db, toCompanyID, clientID);
                    // NewRows is recorded before any early return, so suspicious and up-to-date
                    // outcomes still report the measured count.
                    long totalNew = plan.TotalNewRows;
                    outcome.NewRows = totalNew;

                    // Invoices already in the target with none of this client's many
                    // transaction lines matching them means the duplicate check does not
                    // fit this client's data; cloning would duplicate every line, so skip.
                    if (plan.OldInvoices >= 5 && plan.OldTransactions == 0 && plan.NewTransactions >= 200)
                    {
                        // For example, 12 existing invoices, 0 matched transactions and 350 new
                        // lines trip this check. With only 4 existing invoices, or 150 new lines,
                        // the clone goes ahead.
                        outcome.Status  = "suspicious";
                        outcome.Summary =
                            $"{plan.OldInvoices:N0} invoice(s) already exist in the target but 0 of " +
                            $"{plan.NewTransactions:N0} transaction line(s) matched them — the duplicate check is " +
                            $"not matching this client's data. Cloning would duplicate every line. Client skipped; " +
                            $"investigate before re-running.";
                        return outcome;
                    }

                    // ---- Reset progress AND ETA state for THIS client ----
                    _etaLastRatePerSec = 0;
                    // These are instance fields shared with the progress and ETA code, reset per
                    // client so each client's progress starts from zero. The section total is
                    // fixed at 15.
                    _cloneDoneRows = 0;
                    _cloneSectionIndex = 0;
                    _cloneSectionTotal = 15;
                    _cloneSectionLabel = "";
                    _cloneStartProcessing = DateTime.Now;
                    _etaWindowTime = DateTime.MinValue;
                    _etaWindowRows = 0;
                    _cloneContinueOnError = false;
                    _cloneErrorCount = 0;
                    // Kept at 1 or more: 0 new rows stores 1, while 5,000 stores 5,000.
                    _cloneTotalRows = totalNew <= 0 ? 1 : totalNew;

                    // The up-to-date return comes after the reset but before BeginTransaction, so
                    // no transaction is opened for a client with nothing to copy.
                    if (totalNew == 0) { outcome.Status = "up-to-date"; return outcome; }

                    // Started only now, so an up-to-date client never opens a
                    // transaction. The transaction spans the whole clone: all-or-nothing
                    // per client.
                    tx = db.Database.BeginTransaction();

                    // The section summary string returned by CloneSingleClient becomes the
                    // outcome's Summary for the successful paths.
                    var section = await CloneSingleClient(db, fromCompanyID, toCompany, clientID, plan);
                    outcome.Summary = section;
                    // The cancel flag is checked only after CloneSingleClient returns, and the
                    // rollback discards whatever it had written for this client.
                    if (_cloneCancelled)
                    {
                        tx.Rollback();
                        outcome.Status = "cancelled";
                        return outcome;
                    }

                    // A dry run performs the full clone inside the transaction and then rolls it
                    // back, so NewRows still reports what would have been written.
                    if (dryRun)
                    {
                        tx.Rollback();
                        SetClonePercent(_cloneTotalRows);
                        outcome.Status = "dry-run";
                    }
                    else
                    {
                        tx.Commit();
                        SetClonePercent(_cloneTotalRows);
                        outcome.Status = "cloned";
                    }
                }
                catch (Exception ex)
                {
                    // tx may be null here when the failure came before BeginTransaction. Both the
                    // exception and its message are kept for the caller's log.
                    SafeRollback(tx);
                    outcome.Status  = "error";
                    outcome.Error   = ex;
                    outcome.Summary = ex.Message;
                    return outcome;
                }
                finally
                {
                    // The finally disposes the transaction on every path, including the early
                    // returns above, and the null check covers paths that never began one.
                    tx?.Dispose();
                }
            }
            // Reached only on the cloned and dry-run paths; every other path returns earlier.
            return outcome;
        }

        /// <summary>
        /// Each tab-separated row needs at least 5 fields: sample number, before weight, after
        /// weight, date and user. A valid row becomes two WEIGHT records that share the sample
        /// number and date.
        /// </summary>
        private async void btnImportInterfaceResults_Click(object sender, EventArgs e)
        {
            using (var db = new DatabaseContext())
            {
                // Rows are split on CRLF only, with empty entries removed. The confirmation count
                // is therefore the number of non-blank lines, including any that later fail to
                // parse.
                var lines = tbInput.Text.Trim().Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                if (MessageBox.Show($"You are about to import {lines.Length} records.\r\n\r\nAre you sure {Session.User.DisplayName}?", "Confirmation Required", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2)
                    == DialogResult.Yes)
                {
                    var activity = new ActivityIndicator();
                    activity.SetText("Importing interface results...");
                    activity.Show();
                    try
                    {
                        var counter = 0;
                        var total = lines.Length;
                        foreach (var line in lines)
                        {
                            var split = line.Split(new string[] { "\t" }, StringSplitOptions.None);
                            // The counter is post-incremented, so the first row shows 0/total and
                            // the last shows total-1/total.
                            btnImportInterfaceResults.Text = $"{counter++}/{total}";
                            if (split.Length >= 5)
                            { 
                                decimal before = default(decimal);
                                decimal after = default(decimal);

                                // A failed parse leaves the value at zero, and the check below
                                // skips zeros, so a row whose before or after field is blank,
                                // unparsable or 0 is silently passed over.
                                decimal.TryParse(split[1], out before);
                                decimal.TryParse(split[2], out after);

                                if (before != decimal.Zero && after != decimal.Zero && DateTime.TryParse(split[3], out var date))
                                {
                                    // The user text is lowercased. When it contains one of the
                                    // listed fragments it is replaced by a fixed address;
                                    // otherwise the lowercased text is stored as given.
                                    var user = split[4].ToLower();
                                    if (split[4].ToLower().Contains("alex"))
                                    {
                                        user = "alex.reed@lab.example";
                                    }
                                    else if (split[4].ToLower().Contains("sam"))
                                    {
                                        user = "sam.hart@lab.example";
                                    }
                                    else if (split[4].ToLower().Contains("jordan"))
                                    {
                                        user = "jordan.lane@lab.example";
                                    }

                                    var interfaceResult = new Entities.Interface.InterfaceResult();
                                    // The company is looked up by the session's CompanyID for each
                                    // record, not taken from the From or To boxes.
                                    interfaceResult.Company = db.Companies.Find(Brimemex.Core.Entities.Session.Company.CompanyID);
                                    interfaceResult.Machine = "ANDGR-202";
                                    interfaceResult.Barcode = "";
                                    interfaceResult.MacAddress = "00FFD2C6B8E4";
                                    interfaceResult.PortNumber = "COM1";
                                    interfaceResult.Code = "WEIGHT";
                                    // Rounded to 5 decimals before being stored as text; for
                                    // example, 0.1234567 becomes "0.12346".
                                    interfaceResult.Value = Math.Round(before, 5).ToString();
                                    interfaceResult.Unit = "mg";
                                    interfaceResult.Code = "WEIGHT";
                                    interfaceResult.SamplePosition = -1;
                                    // SessionName tells the two records of a pair apart: the first
                                    // holds the before weight and the second the after weight.
                                    interfaceResult.SessionName = "Before";
                                    interfaceResult.Note = "XXX Filters";
                                    interfaceResult.CreatedAt = date;
                                    interfaceResult.CreatedBy = user;
                                    interfaceResult.LabNumber = "00000";
                                    // The first column becomes SampleNumber; the prefix scan and
                                    // the relabel handlers below split it on '-'.
                                    interfaceResult.SampleNumber = split[0];
                                    db.InterfaceResults.Add(interfaceResult);

                                    interfaceResult = new Entities.Interface.InterfaceResult();
                                    interfaceResult.Company = db.Companies.Find(Brimemex.Core.Entities.Session.Company.CompanyID);
                                    interfaceResult.Machine = "ANDGR-202";
                                    interfaceResult.Barcode = "";
                                    interfaceResult.MacAddress = "00FFD2C6B8E4";
                                    interfaceResult.PortNumber = "COM1";
                                    interfaceResult.Code = "WEIGHT";
                                    interfaceResult.Value = Math.Round(after, 5).ToString();
                                    interfaceResult.Unit = "mg";
                                    interfaceResult.Code = "WEIGHT";
                                    interfaceResult.SamplePosition = -1;
                                    interfaceResult.SessionName = "ReferenceBefore";
                                    interfaceResult.Note = "XXX Filters";
                                    interfaceResult.CreatedAt = date;
                                    interfaceResult.CreatedBy = user;
                                    interfaceResult.LabNumber = "00000";
                                    interfaceResult.SampleNumber = split[0];
                                    db.InterfaceResults.Add(interfaceResult);

                                    // Saved after every row, so rows processed before a failure
                                    // stay saved.
                                    await SaveCloneAsync(db);
                                }
                            }
                        }
                    }
                    finally
                    {
                        activity.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Lists the distinct letter prefixes of sample numbers among the imported weight results,
        /// in the order they are first seen.
        /// </summary>
        private async void btnTemp_Click(object sender, EventArgs e)
        {
            using (var db = new DatabaseContext())
            {
                var counter = 0;
                var prefixes = new List<string>();
                var results = await db.InterfaceResults.Where(i => i.Code == "WEIGHT" && i.Note == "XXX Filters")
                                               .ToListAsync();

                var total = results.Count;

                foreach (var result in results)
                {
                    btnImportInterfaceResults.Text = $"{counter++}/{total}";
                    // Only sample numbers that contain a '-' are looked at. A sample number with
                    // no hyphen yields one part and is ignored.
                    var sampleNumberParts = result.SampleNumber.Split('-');

                    if (sampleNumberParts.Length > 1)
                    {
                        // Digits and hyphens are stripped from the part before the first hyphen;
                        // for example, "PC12-3" gives "PC12", which becomes "PC".
                        var prefix = System.Text.RegularExpressions.Regex.Replace(sampleNumberParts[0], @"[\d-]", string.Empty);

                        // List.Contains keeps only the first occurrence of each prefix and
                        // preserves first-seen order.
                        if (!prefixes.Contains(prefix))
                        {
                            prefixes.Add(prefix);
                        }
                    }
                }
                tbOutputGeneral.Text = string.Join("\r\n", prefixes);
            }
        }

        /// <summary>
        /// Relabels the Note of the imported weight results by sample-number prefix. Results loaded
        /// by the query are tracked by this context, so changes to Note are picked up by the save.
        /// </summary>
        private async void button1_Click(object sender, EventArgs e)
        {
            using (var db = new DatabaseContext())
            {
                var counter = 0;
                var prefixes = new List<string>();
                var results = await db.InterfaceResults.Where(i => i.Code == "WEIGHT" && i.Note == "XXX Filters")
                                               .ToListAsync();

                var total = results.Count;

                foreach (var result in results)
                {
                    button1.Text = $"{counter++}/{total}";
                    var sampleNumberParts = result.SampleNumber.Split('-');

                    if (sampleNumberParts.Length > 1)
                    {
                        var prefix = System.Text.RegularExpressions.Regex.Replace(sampleNumberParts[0], @"[\d-]", string.Empty);

                        // Prefixes are compared exactly, so "PC" does not fall into the "P"
                        // branch. For example, "MC7-2" gives "MC", which maps to "MCE (25mm)". Any
                        // unlisted prefix leaves the Note unchanged.
                        if (prefix == "P")
                        {
                            result.Note = "PVC";
                        }
                        else if (prefix == "B")
                        {
                            result.Note = "MCE (37mm)";
                        }
                        else if (prefix == "M")
                        {
                            result.Note = "IOM";
                        }
                        else if (prefix == "PC")
                        {
                            result.Note = "Casella";
                        }
                        else if (prefix == "MC")
                        {
                            result.Note = "MCE (25mm)";
                        }

                        // A save runs for every hyphenated sample, whether or not its Note
                        // changed. Relabelled rows no longer match the query's Note filter, so a
                        // rerun finds only rows that were not relabelled.
                        await SaveCloneAsync(db);
                        
                    }
                }
                tbOutputGeneral.Text = string.Join("\r\n", prefixes);
            }
        }

        /// <summary>
        /// Copies clients by client number from the From company into the To company, one client
        /// and one save at a time.
        /// </summary>
        private async void btnImportClientNumbers_Click(object sender, EventArgs e)
        {
            // Split keeps empty entries, so a blank line in the middle of the list becomes an
            // empty client number, which is counted in the prompt and looked up like any other.
            var clientNumbers = tbInput.Text.Trim().Split(new string[] { "\r\n" }, StringSplitOptions.None);
            if (MessageBox.Show($"You are about to import {clientNumbers.Length} clients.\r\n\r\nAre you sure {Session.User.DisplayName}?", "Confirmation Required", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2)
                != DialogResult.Yes)
            {
                return;
            }

            var activity = new ActivityIndicator();
            activity.SetText("Importing client numbers...");
            activity.Show();
            try
            {
                using (var db = new DatabaseContext())
                {
                    // Non-numeric input is reported and returns; the finally still closes the
                    // activity window.
                    if (!long.TryParse(tbFromCompanyID.Text, out long companyID))
                    {
                        MessageBox.Show("Please enter a valid numeric 'From' Company ID.");
                        return;
                    }
                    var company = await db.Companies.FindAsync(companyID);
                    if (company == null)
                    {
                        MessageBox.Show("'From' Company not found");
                        return;
                    }

                    if (!long.TryParse(tbToCompanyID.Text, out long toCompanyID))
                    {
                        MessageBox.Show("Please enter a valid numeric 'To' Company ID.");
                        return;
                    }
                    var toCompany = await db.Companies.FindAsync(toCompanyID);
                    if (toCompany == null)
                    {
                        MessageBox.Show("'To' Company not found");
                        return;
                    }

                    foreach (var clientNumber in clientNumbers)
                    {
                        // The target company is checked first with the trimmed number, so a client
                        // already in the To company is reported as a duplicate and never copied
                        // again.
                        var exists = await db.Clients.FirstOrDefaultAsync(c => c.ClientNumber == clientNumber.Trim() && c.Company.CompanyID == toCompany.CompanyID);
                        if (exists != null)
                        {
                            tbOutputGeneral.Text += $"{clientNumber} is a duplicate\r\n";
                            continue;
                        }

                        var client = await db.Clients.FirstOrDefaultAsync(c => c.ClientNumber == clientNumber.Trim() && c.Company.CompanyID == company.CompanyID);
                        if (client == null)
                        {
                            tbOutputGeneral.Text += $"{clientNumber} was not found\r\n";
                            continue;
                        }

                        // The source client is copied rather than moved, and every company
                        // reference in the copy is then pointed at the To company.
                        var importClient = Extensions.DeepCopy(client);

                        foreach (var contact in importClient.Contacts)
                        {
                            // Notification profiles hang off each contact, so they are reassigned
                            // inside the contact loop before the contacts themselves.
                            contact.NotificationProfiles.ForEach(np => np.Company = toCompany);
                        }

                        importClient.Contacts.ForEach(c => c.Company = toCompany);
                        importClient.Addresses.ForEach(c => c.Company = toCompany);
                        importClient.Company = toCompany;
                        // LegacyID records the source ClientID on the copy, linking it back to the
                        // original row.
                        importClient.LegacyID = client.ClientID;
                        importClient.BillableItemTriggers = "";
                        // The copy's Notes are replaced with the import timestamp, so any notes
                        // from the source client are not kept.
                        importClient.Notes = $"Imported on {DateTime.Now:yyyy-MM-dd HH:mm}";

                        db.Clients.Add(importClient);
                        // Saved per client, so clients imported before a failure stay saved, and
                        // later numbers in the same list can see them in the duplicate check.
                        await SaveCloneAsync(db);
                        tbOutputGeneral.Text += $"{clientNumber} imported\r\n";
                    }
                    MessageBox.Show("Done");
                }
            }
            finally { activity.Close(); }
        }
    }
}
