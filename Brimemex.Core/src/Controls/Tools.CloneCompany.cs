/*
 * Clones one company's data into another inside one button handler: it reads and checks the UI
 * inputs, confirms with the user, then copies seventeen kinds of data in dependency order so that
 * later sections can point at copies made by earlier ones. Most sections go through the local
 * generic CloneEntitiesAsync, which loads source rows, copies them, lets a lambda re-point
 * references through dictionaries of earlier copies, and saves. Progress, cancel and error state
 * live in _clone* fields of the partial class, shared with helpers such as TryCloneRow,
 * BeginCloneSection and SetClonePercent. The run is one transaction (committed, or rolled back for
 * a dry run) unless continue-on-error without dry run commits section by section.
 */
using Brimemex.Core.Entities;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Brimemex.Core.Controls
{
    public partial class Tools : UserControl
    {
        #region Clone Company

        private async void btnCloneCompany_Click(object sender, EventArgs e)
        {
            // Switches to the output tab first so the log is visible; DoEvents lets the form
            // repaint before the long await chain starts.
            tcMain.SelectedTab = tpOutput;
            tbOutputGeneral.Text = "Company Clone: starting...\r\n";
            Application.DoEvents();

            // --- Capture all UI values up front
            var dryRun = cbDryRun.Checked;
            // These values are read once, before any await, so changing the checkboxes during the
            // run has no effect on it.
            var notifyOnFinish = cbNotify.Checked;
            var continueOnError = cbContinueOnError.Checked;
            var perSectionCommit = continueOnError && !dryRun;   // commit each section; skip bad rows

            // An empty filter list means no filter: every affiliate of the source company is
            // cloned.
            var affFilter = ParseAffiliateFilter();              // source affiliate IDs; only these are copied
            var filtered = affFilter.Count > 0;

            // Both IDs must parse; if either fails, one message is shown and nothing is queried.
            if (!long.TryParse(tbCloneFromCompanyID.Text, out var fromCompanyID)
             || !long.TryParse(tbCloneToCompanyID.Text, out var toCompanyID))
            {
                MessageBox.Show("Please enter valid numeric IDs for From and To Company.");
                return;
            }
            // Cloning a company into itself is refused before any database access.
            if (fromCompanyID == toCompanyID)
            {
                MessageBox.Show("From and To Company must be different.");
                return;
            }

            // =====================================================================
            // PRECHECK 1 — from / to company existence (fast PK lookups)
            // =====================================================================
            var db = new DatabaseContext();
            // Change detection is off to keep thousands of Add calls fast, and lazy loading is
            // off, so navigation properties are filled only through explicit Include calls.
            db.Configuration.AutoDetectChangesEnabled = false;
            db.Configuration.LazyLoadingEnabled = false;
            // Without proxies, loaded entities are plain instances of their own types, which is
            // what the copies are made from.
            db.Configuration.ProxyCreationEnabled = false;
            // A command timeout of 0 lets each command run without a time limit, as large sections
            // can take minutes.
            db.Database.CommandTimeout = 0;

            // FindAsync returns null for a missing key, and the found company stays tracked by
            // this context, so assigning toCompany to copies links to the existing row rather than
            // inserting a new company.
            var fromCompany = await db.Companies.FindAsync(fromCompanyID);
            if (fromCompany == null)
            {
                MessageBox.Show("'From' Company not found.");
                return;
            }
            var toCompany = await db.Companies.FindAsync(toCompanyID);
            if (toCompany == null)
            {
                MessageBox.Show("'To' Company not found.");
                return;
            }

            // =====================================================================
            // PRECHECK 2 — target should ideally be empty; count is COUNT() fast.
            // =====================================================================
            var targetAffs = await db.Affiliates.CountAsync(a => a.Company.CompanyID == toCompanyID);
            var targetClients = await db.Clients.CountAsync(c => c.Company.CompanyID == toCompanyID);

            // The connection string is parsed only to show the server and database name, so the
            // user can see where the data will be written.
            var target = new SqlConnectionStringBuilder(db.Database.Connection.ConnectionString);
            var dbServer = target.DataSource ?? "(unknown)";
            var dbName = target.InitialCatalog ?? "(unknown)";
            // The name falls back from DisplayName to RegisteredName to the numeric ID, so a
            // company with neither name shows as, for example, "1234".
            var fromName = fromCompany.DisplayName ?? fromCompany.RegisteredName ?? fromCompanyID.ToString();
            var toName = toCompany.DisplayName ?? toCompany.RegisteredName ?? toCompanyID.ToString();

            // The text is assembled from the dry-run, filter, non-empty-target and commit-mode
            // cases; the default button is No, so pressing Enter cancels, and any answer other
            // than Yes returns without changes.
            if (MessageBox.Show(
                (dryRun ? "DRY RUN — the clone will run inside a transaction and then be ROLLED BACK (nothing saved).\r\n\r\n" : "") +
                "You are about to CLONE an entire company.\r\n\r\n" +
                $"From:  {fromName} (ID {fromCompanyID})\r\n" +
                $"To:    {toName} (ID {toCompanyID})\r\n\r\n" +
                $"Database: Server={dbServer}, Database={dbName}\r\n\r\n" +
                "This clones affiliates, localizations, species, breeds, groups, genders, " +
                "clients, subjects, semen collections, straws, straw movements, billable items + profiles, " +
                "batches, cover letters, invoices + transactions (all transaction types), report templates and reports.\r\n\r\n" +
                (filtered
                    ? $"AFFILIATE FILTER: only {affFilter.Count} affiliate ID(s) and their data will be cloned: {string.Join(", ", affFilter)}\r\n\r\n"
                    : "") +
                (targetAffs > 0 || targetClients > 0
                    ? $"WARNING: the target company is NOT empty ({targetAffs} affiliates, {targetClients} clients). " +
                      "Cloning into a non-empty company may create duplicates.\r\n\r\n"
                    : "") +
                (perSectionCommit
                    ? $"CONTINUE-ON-ERROR: each table commits separately; bad rows are skipped and logged; " +
                      $"the clone aborts after {CloneErrorLimit} errors. Partial data may remain. Continue?"
                    : (dryRun
                        ? "Run dry-run validation now?"
                        : "The whole clone runs in ONE transaction and is rolled back automatically on error or cancel. Continue?")),
                dryRun ? "Company Clone - DRY RUN" : "Company Clone - Confirm",
                MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
            {
                // Returning here leaves the buttons and progress controls untouched, as none of
                // them have been changed yet.
                tbOutputGeneral.AppendText("Clone cancelled by user.\r\n");
                return;
            }

            // reset cancel / progress / error state
            _cloneCancelled = false;
            // Every shared progress, ETA and error field is reset before the run, because the
            // helpers read them and values left from an earlier clone would corrupt percentages
            // and error limits.
            _cloneDoneRows = 0;
            _cloneNotify = notifyOnFinish;
            _cloneLastPush = DateTime.Now;
            _cloneSectionIndex = 0;
            _cloneSectionTotal = 17;
            _cloneSectionLabel = "";
            _cloneStartProcessing = default(DateTime);
            _etaWindowTime = default(DateTime);
            _etaWindowRows = 0;
            _etaLastRatePerSec = 0;
            _cloneContinueOnError = continueOnError;
            _cloneErrorCount = 0;
            // The per-row error list is cleared so the finally block prints only this run's
            // skipped rows.
            _cloneErrors.Clear();

            // The clone buttons stay disabled until the finally block, which keeps a second clone
            // or a removal from starting during this one.
            btnCancelClone.Visible = true;
            progressBarCloneCompany.Style = ProgressBarStyle.Blocks;
            progressBarCloneCompany.Minimum = 0;
            progressBarCloneCompany.Maximum = 100;
            progressBarCloneCompany.Value = 0;
            progressBarCloneCompany.Visible = true;
            lblCloneProgress.Visible = true;
            btnCloneCompany.Enabled = false;
            btnRemoveClone.Enabled = false;

            // The activity window is closed in the finally block on every path, including cancel
            // and failure.
            var activity = new Forms.ActivityIndicator();
            activity.SetText(dryRun ? "Dry-run cloning company..." : "Cloning company...");
            activity.Show();

            // Elapsed minutes from this stopwatch appear in the log, the notifications and the
            // final messages.
            var stopwatch = Stopwatch.StartNew();
            bool failed = false;
            bool aborted = false;
            string failMessage = null;
            Exception failException = null;
            // The transaction stays null in per-section mode; the null-conditional Dispose in
            // finally relies on that.
            System.Data.Entity.DbContextTransaction transaction = null;

            try
            {
                // start/finish/error notification (posts when the toggle is on)
                await PushCloneAsync(notifyOnFinish,
                    dryRun ? "Company Clone started (DRY RUN)" : "Company Clone started",
                    $"From {fromName} ({fromCompanyID}) -> {toName} ({toCompanyID})" +
                    $"{(perSectionCommit ? " [continue-on-error]" : "")}");

                // ---- TOTAL-ROW PRECHECK (fast COUNT(*) queries — runs before any copy) ----
                CloneLog("Counting source rows for progress...");
                // The total is taken before copying and drives the percentages; the processing
                // start time is set only after counting so the count's duration is left out of it.
                _cloneTotalRows = await CountCloneTotals(db, fromCompanyID, affFilter);
                CloneLog($"Total source rows to clone (approx): {_cloneTotalRows:N0}");
                _cloneStartProcessing = DateTime.Now;

                // =====================================================================
                // WHOLE CLONE INSIDE ONE TRANSACTION
                // =====================================================================
                // Per-section commits keep memory low and let continue-on-error skip bad rows.
                if (!perSectionCommit)
                    transaction = db.Database.BeginTransaction();

                // ---- 1. Affiliates ----
                BeginCloneSection("Affiliates");
                // Affiliates come first because clients, subjects and cover letters look up their
                // copies in affiliateMap by source AffiliateID.
                var affiliateMap = await CloneEntitiesAsync(continueOnError, assignNew: false,
                    (src, dst) => { dst.Company = toCompany; },
                    () => db.Affiliates.AsNoTracking().Include(a => a.Company)
                        .Where(a => a.Company != null && a.Company.CompanyID == fromCompanyID)
                        .FilterByAffiliates(affFilter)
                        .OrderBy(a => a.AffiliateID)
                        .ToListAsync(),
                    new Dictionary<long, Affiliate>());
                // A cancel returns from inside try, so the finally block still disposes the
                // transaction, saves the log and restores the UI.
                if (_cloneCancelled) { CloneLog("Cancelled."); SafeRollback(transaction); return; }

                // ---- 2. Localizations ----
                BeginCloneSection("Localizations");
                // The company's phrases become the target company's; no later section refers to them.
                await CloneEntitiesAsync(continueOnError, assignNew: false,
                    (src, dst) => { dst.Company = toCompany; },
                    () => db.Localizations.AsNoTracking().Where(l => l.Company.CompanyID == fromCompanyID).ToListAsync(),
                    null);

                // ---- 3. Species ----
                BeginCloneSection("Species");
                // Species are copied before breeds, groups, genders and subjects, which resolve
                // their Specie through specieMap.
                var specieMap = await CloneEntitiesAsync(continueOnError, assignNew: false,
                    (src, dst) => { dst.Company = toCompany; },
                    () => db.Species.AsNoTracking().Where(s => s.Company.CompanyID == fromCompanyID)
                        .OrderBy(s => s.SpecieID).ToListAsync(),
                    new Dictionary<long, Specie>());

                // ---- 4. Breeds ----
                BeginCloneSection("Breeds");
                var breedMap = await CloneEntitiesAsync(continueOnError, assignNew: false,
                    (src, dst) =>
                    {
                        dst.Company = toCompany;
                        // A missing Specie becomes the lookup key -1; unless a source key equals
                        // -1 the lookup fails and the copy gets a null Specie.
                        dst.Specie = specieMap.TryGetValue(src.Specie?.SpecieID ?? -1, out var s) ? s : null;
                    },
                    () => db.Breeds.AsNoTracking().Include(b => b.Specie).Where(b => b.Specie.Company.CompanyID == fromCompanyID)
                        .OrderBy(b => b.BreedID).ToListAsync(),
                    new Dictionary<long, Breed>());

                // ---- 5. Groups ----
                BeginCloneSection("Groups");
                // Groups and genders use the same Specie remapping as breeds; each section saves
                // before the next loads, so these copies already exist when subjects refer to
                // them.
                var groupMap = await CloneEntitiesAsync(continueOnError, assignNew: false,
                    (src, dst) =>
                    {
                        dst.Company = toCompany;
                        dst.Specie = specieMap.TryGetValue(src.Specie?.SpecieID ?? -1, out var s) ? s : null;
                    },
                    () => db.Groups.AsNoTracking().Where(g => g.Company.CompanyID == fromCompanyID)
                        .OrderBy(g => g.GroupID).ToListAsync(),
                    new Dictionary<long, Group>());

                // ---- 6. Genders ----
                BeginCloneSection("Genders");
                var genderMap = await CloneEntitiesAsync(continueOnError, assignNew: false,
                    (src, dst) =>
                    {
                        dst.Company = toCompany;
                        dst.Specie = specieMap.TryGetValue(src.Specie?.SpecieID ?? -1, out var s) ? s : null;
                    },
                    () => db.Genders.AsNoTracking().Where(g => g.Company.CompanyID == fromCompanyID)
                        .OrderBy(g => g.GenderID).ToListAsync(),
                    new Dictionary<long, Gender>());
                // Cancel is checked only at certain section boundaries; sections in between stop
                // their row loop on cancel but still load their rows and save what they added.
                if (_cloneCancelled) { CloneLog("Cancelled."); SafeRollback(transaction); return; }

                // ---- 7. Clients ----
                BeginCloneSection("Clients");
                // Clients are matched by source ClientID in clientMap, which subjects, invoices
                // and reports use later.
                var clientMap = await CloneEntitiesAsync(continueOnError, assignNew: false,
                    (src, dst) =>
                    {
                        dst.Company = toCompany;
                        dst.DefaultLocalization = src.DefaultLocalization; // not a nav prop
                        dst.DefaultLocalizationString = src.DefaultLocalizationString;
                        // With an affiliate filter, a client whose affiliate was not cloned gets a
                        // null Affiliate; for example, source affiliate 7 outside the filter finds
                        // no entry in affiliateMap.
                        dst.Affiliate = affiliateMap.TryGetValue(src.Affiliate?.AffiliateID ?? -1, out var a) ? a : null;
                        dst.AffiliateString = src.AffiliateString;
                    },
                    () => db.Clients.AsNoTracking()
                        .Where(c => c.Company.CompanyID == fromCompanyID)
                        .FilterByAffiliates(affFilter)
                        .OrderBy(c => c.ClientID)
                        .ToListAsync(),
                    new Dictionary<long, Client>());
                if (_cloneCancelled) { CloneLog("Cancelled."); SafeRollback(transaction); return; }

                // ---- 8. Subjects ----
                BeginCloneSection("Subjects");
                // Each reference is re-pointed only when the source reference was loaded and its
                // copy exists; otherwise it is set to null while the matching *String field is
                // still copied from the source.
                var subjectMap = await CloneEntitiesAsync(continueOnError, assignNew: false,
                    (src, dst) =>
                    {
                        dst.Company = toCompany;
                        // The explicit null check avoids reading ClientID from a null Client; for
                        // example, source Client 42 maps to the copy stored under key 42, and a
                        // client skipped after an error leaves the subject's Client null.
                        dst.Client = src.Client != null && clientMap.TryGetValue(src.Client.ClientID, out var c) ? c : null;
                        dst.ClientString = src.ClientString;
                        dst.Affiliate = affiliateMap.TryGetValue(src.Affiliate?.AffiliateID ?? -1, out var a) ? a : null;
                        dst.AffiliateString = src.AffiliateString;
                        dst.Specie = specieMap.TryGetValue(src.Specie?.SpecieID ?? -1, out var s) ? s : null;
                        dst.SpecieString = src.SpecieString;
                        dst.Breed = src.Breed != null && breedMap.TryGetValue(src.Breed.BreedID, out var b) ? b : null;
                        dst.BreedString = src.BreedString;
                        dst.Group = src.Group != null && groupMap.TryGetValue(src.Group.GroupID, out var g) ? g : null;
                        dst.GroupString = src.GroupString;
                        dst.Gender = src.Gender != null && genderMap.TryGetValue(src.Gender.GenderID, out var gt) ? gt : null;
                        dst.GenderString = src.GenderString;
                    },
                    () => db.Subjects.AsNoTracking()
                        .Include(s => s.Client).Include(s => s.Specie)
                        .Include(s => s.Breed).Include(s => s.Group).Include(s => s.Gender)
                        .Where(s => s.Company.CompanyID == fromCompanyID)
                        .FilterByAffiliates(affFilter)
                        .OrderBy(s => s.SubjectID)
                        .ToListAsync(),
                    new Dictionary<long, Subject>());
                if (_cloneCancelled) { CloneLog("Cancelled."); SafeRollback(transaction); return; }

                // ---- 9. SemenCollections ----
                BeginCloneSection("SemenCollections");
                // Semen collections resolve their Subject through subjectMap; the map feeds straws
                // and batches.
                var semenMap = await CloneEntitiesAsync(continueOnError, assignNew: false,
                    (src, dst) => { dst.Company = toCompany; dst.Subject = subjectMap.TryGetValue(src.Subject?.SubjectID ?? -1, out var subj) ? subj : null; },
                    () => db.SemenCollections.AsNoTracking().Include(c => c.Subject)
                        .Where(c => c.Company.CompanyID == fromCompanyID)
                        .FilterByAffiliates(affFilter)
                        .OrderBy(c => c.SemenCollectionID).ToListAsync(),
                    new Dictionary<long, SemenCollection>());

                // ---- 10. Straws ----
                BeginCloneSection("Straws");
                // strawMap is keyed by source StrawID and is used by straw movements and by the
                // invoice and transaction section.
                var strawMap = await CloneEntitiesAsync(continueOnError, assignNew: false,
                    (src, dst) =>
                    {
                        dst.Company = toCompany;
                        dst.SemenCollection = semenMap.TryGetValue(src.SemenCollection?.SemenCollectionID ?? -1, out var sc) ? sc : null;
                    },
                    () => db.Straws.AsNoTracking().Include(s => s.SemenCollection)
                        .Where(s => s.Company.CompanyID == fromCompanyID)
                        .FilterByAffiliates(affFilter)
                        .OrderBy(s => s.StrawID).ToListAsync(),
                    new Dictionary<long, Straw>());

                // ---- 11. StrawMovements ----
                BeginCloneSection("StrawMovements");
                // The result is not kept, since no later section refers to straw movements.
                await CloneEntitiesAsync(continueOnError, assignNew: false,
                    (src, dst) =>
                    {
                        dst.Company = toCompany;
                        dst.Straw = src.Straw != null && strawMap.TryGetValue(src.Straw.StrawID, out var s) ? s : null;
                        dst.StrawString = src.StrawString;
                        dst.Subject = src.Subject != null && subjectMap.TryGetValue(src.Subject.SubjectID, out var subj) ? subj : null;
                        dst.SubjectString = src.SubjectString;
                    },
                    () => db.StrawMovements.AsNoTracking()
                        .Include(m => m.Straw)
                        .Where(m => m.Company.CompanyID == fromCompanyID)
                        .FilterByAffiliates(affFilter)
                        .OrderBy(m => m.StrawMovementID)
                        .ToListAsync(),
                    null);

                if (_cloneCancelled) { CloneLog("Cancelled."); SafeRollback(transaction); return; }

                // ---- 12. BillableItems then BillableItemProfiles ----
                BeginCloneSection("BillableItems");
                // Billable items use their own routine rather than CloneEntitiesAsync because
                // profile items need the saved copies of both the profile and its child item.
                await CloneBillableItemsAsync();

                // ---- 13. Batches ----
                BeginCloneSection("Batches");
                // batchMap is passed only to the invoice section below.
                var batchMap = await CloneEntitiesAsync(continueOnError, assignNew: false,
                    (src, dst) =>
                    {
                        dst.Company = toCompany;
                        dst.SemenCollection = src.SemenCollection != null && semenMap.TryGetValue(src.SemenCollection.SemenCollectionID, out var sc) ? sc : null;
                        dst.SemenCollectionString = src.SemenCollectionString;
                        dst.BatchString = src.BatchString;
                    },
                    () => db.Batches.AsNoTracking()
                        .Where(b => b.Company.CompanyID == fromCompanyID)
                        .FilterByAffiliates(affFilter)
                        .OrderBy(b => b.BatchID).ToListAsync(),
                    new Dictionary<long, Batch>());

                // ---- 14. CoverLetters ----
                BeginCloneSection("CoverLetters");
                // Cover letters receive the affiliate map and filter so they follow the same
                // affiliate selection as the other sections.
                await CloneCoverLettersAsync(db, fromCompanyID, toCompany, affiliateMap, affFilter);
                if (_cloneCancelled) { CloneLog("Cancelled."); SafeRollback(transaction); return; }

                // ---- 15. Invoices + all transaction types ----
                BeginCloneSection("Invoices & Transactions");
                // The invoice ID map returned here is passed on to reflex templates and reports,
                // and its Count appears in the summary.
                var invoiceIdMap = await CloneInvoicesWithTransactionsAsync(db, fromCompanyID, toCompany, affiliateMap, clientMap, batchMap, subjectMap, strawMap, affFilter);
                if (_cloneCancelled) { CloneLog("Cancelled."); SafeRollback(transaction); return; }

                // ---- 16. ReflexTemplates ----
                BeginCloneSection("Reflex Templates");
                // Reflex templates come after invoices because they receive the invoice ID map.
                await CloneReflexTemplatesAsync(fromCompanyID, toCompany, db, invoiceIdMap);

                // ---- 17. ReportTemplates + Reports ----
                BeginCloneSection("ReportTemplates");
                // Report templates are cloned before reports, which are copied in their own
                // section.
                await CloneReportTemplatesAsync(db, fromCompanyID, toCompany);

                BeginCloneSection("Reports");
                // Reports take the client and invoice maps so they can refer to the cloned rows.
                await CloneReportsAsync(db, fromCompanyID, toCompany, clientMap, invoiceIdMap);

                // ===================== END CLONE =====================
                stopwatch.Stop();
                // The source counts are approximate, so the bar is set to the full total at the
                // end whatever row count the sections reached.
                SetClonePercent(_cloneTotalRows); // final row sync

                // Counts come from the maps, so they include rows added before a cancel or error
                // skip; Invoices counts entries in invoiceIdMap.
                var summary =
                    $"Affiliates: {affiliateMap.Count}, Clients: {clientMap.Count}, " +
                    $"Subjects: {subjectMap.Count}, Straws: {strawMap.Count}, Invoices: {invoiceIdMap.Count}";

                // The skipped-error suffix is empty when no row failed.
                var skippedSummary = _cloneErrorCount > 0
                    ? $"  ({_cloneErrorCount} error(s) skipped)" : "";

                // There are three outcomes: per-section mode has already committed as it went, a
                // dry run undoes the single transaction, and a normal run commits it.
                if (perSectionCommit)
                {
                    _lastClonedCompanyID = toCompanyID;   // per-section-committed clone remains in target DB
                    CloneLog($"\r\nCompany Clone (continue-on-error) finished in {stopwatch.Elapsed.TotalMinutes:N1} min.{skippedSummary}");
                    await PushCloneAsync(notifyOnFinish, "Company Clone finished",
                        $"Committed per-section in {stopwatch.Elapsed.TotalMinutes:N1} min. {summary}{skippedSummary}");
                    MessageBox.Show(
                        $"Company Clone completed (per-section commits).\r\n{summary}\r\nErrors skipped: {_cloneErrorCount}");
                }
                else if (dryRun)
                {
                    // The transaction is non-null here: perSectionCommit is false on this branch,
                    // so BeginTransaction ran earlier.
                    transaction.Rollback();
                    CloneLog($"\r\nDRY RUN completed in {stopwatch.Elapsed.TotalMinutes:N1} min — all changes ROLLED BACK (nothing saved).{skippedSummary}");
                    await PushCloneAsync(notifyOnFinish, "Company Clone DRY RUN finished",
                        $"Rolled back in {stopwatch.Elapsed.TotalMinutes:N1} min. {summary}{skippedSummary}");
                    MessageBox.Show(
                        "DRY RUN completed and rolled back.\r\nNo data was saved.\r\n\r\n" + summary);
                }
                else
                {
                    // Commit is the one point where a single-transaction clone becomes permanent;
                    // an exception before this line reaches the catch blocks and is rolled back.
                    transaction.Commit();
                    // Only a committed or per-section clone sets this; dry runs and failed
                    // single-transaction clones leave the previous value in place.
                    _lastClonedCompanyID = toCompanyID;   // committed clone is now cleanable
                    CloneLog($"\r\nCompany Clone committed in {stopwatch.Elapsed.TotalMinutes:N1} min.");
                    await PushCloneAsync(notifyOnFinish, "Company Clone finished",
                        $"Committed in {stopwatch.Elapsed.TotalMinutes:N1} min. {summary}");
                    MessageBox.Show("Company Clone completed.\r\n" + summary);
                }
            }
            catch (CloneAbortedException aex)
            {
                // This catch must come before the general Exception catch, as C# rejects a more
                // specific catch placed after a more general one.
                aborted = true;
                failException = aex;
                SafeRollback(transaction);
                tbOutputGeneral.AppendText($"\r\nABORTED: {aex.Message}\r\n");
                await PushCloneAsync(notifyOnFinish, "Company Clone ABORTED",
                    $"{aex.Message} ({_cloneErrorCount} errors) at {ClonedPercent()}%.");
                // The message depends on the commit mode: committed sections stay in the target,
                // while a single transaction is fully rolled back.
                MessageBox.Show($"Company Clone aborted after {_cloneErrorCount} errors.\r\n\r\n" +
                    (perSectionCommit
                        ? "Sections committed before the abort remain in the target — use Remove Cloned Company to clean up if needed."
                        : "All changes were rolled back."));
            }
            catch (Exception ex)
            {
                // Only a general failure sets failed, which later triggers the log-path message;
                // an abort sets aborted instead.
                failed = true; failException = ex;
                SafeRollback(transaction);
                // The stack trace goes to the output box so the cause can be read without a
                // debugger.
                tbOutputGeneral.AppendText($"\r\nError: {ex.Message}\r\n{ex.StackTrace}\r\n" +
                    (perSectionCommit ? "Committed sections remain." : "All changes were rolled back.") + "\r\n");
                await PushCloneAsync(notifyOnFinish, "Company Clone FAILED",
                    $"{(perSectionCommit ? "Stopped" : "Rolled back")} at {ClonedPercent()}%. Error: {ex.Message}");
                // The failure is handed to ReportCloneFailure with the exception, in addition to
                // the output text and the notification.
                ReportCloneFailure("Company Clone failed", ex, null);
            }
            finally
            {
                // Disposal runs on every path, including success, cancel and failure; in
                // per-section mode the transaction is null and nothing happens.
                transaction?.Dispose();
                // This runs after success, cancel, abort and failure alike, so in per-section mode
                // the target stays marked for Remove Cloned Company whatever the outcome.
                if (perSectionCommit) _lastClonedCompanyID = toCompanyID;   // committed sections may remain in target

                // ---- persist the per-row error log and show a count ----
                if (_cloneErrors.Count > 0)
                {
                    // Skipped row errors are printed after the run rather than in the log as they
                    // happen, under a header with their count.
                    tbOutputGeneral.AppendText($"\r\n=== {_cloneErrors.Count} skipped error(s) ===\r\n");
                    foreach (var erl in _cloneErrors) tbOutputGeneral.AppendText(erl + "\r\n");
                }
                // The log is saved on every outcome; the flag tells SaveCloneLog whether the run
                // ended badly, and a null path means no file was reported.
                string logPath = SaveCloneLog(fromCompanyID, toCompanyID, failed || aborted, failException);
                if (logPath != null) tbOutputGeneral.AppendText($"Log saved to: {logPath}\r\n");

                // The UI is restored here rather than in each branch, so cancel returns and
                // exceptions leave the form usable.
                activity.Close();
                btnCancelClone.Visible = false;
                progressBarCloneCompany.Visible = false;
                lblCloneProgress.Visible = false;
                btnCloneCompany.Enabled = true;
                btnRemoveClone.Enabled = true;
                btnCloneCompany.Text = "Clone Company";
                // A failure with a saved log gets an extra message box with the file path.
                if (failed && logPath != null)
                    MessageBox.Show($"An error log was saved to:\r\n{logPath}");
            }

            /// <summary>
            /// One Company Clone section: loads the source rows, copies each (DeepCopy), lets map re-point
            /// the copy's references, adds it and saves. Returns ids (source key to copy), or null when none is kept.
            /// </summary>
            async Task<Dictionary<long, T>> CloneEntitiesAsync<T>(bool continueOnError, bool assignNew,
                Action<T, T> map, Func<Task<List<T>>> load, Dictionary<long, T> ids) where T : class
            {
                // The key name comes from Entity Framework's metadata for T, and only the first
                // key member is used, so the key must be a single value that Convert.ToInt64
                // accepts.
                var key = ((IObjectContextAdapter)db).ObjectContext.CreateObjectSet<T>().EntitySet.ElementType.KeyMembers[0].Name;
                var keyProperty = typeof(T).GetProperty(key);
                // legacyProperty is null for types with no LegacyID property, and the
                // null-conditional call then skips it.
                var legacyProperty = typeof(T).GetProperty("LegacyID");
                // load is a delegate so the query runs only now, after the previous section's
                // save, and not when the section is written.
                List<T> sources = await load();
                foreach (T source in sources)
                {
                    // A cancel stops the loop but keeps the rows already added; they are still
                    // saved below.
                    if (_cloneCancelled) break;
                    // The source key is read before copying; it labels the row, for example
                    // "Client 42", and is the key under which the copy is stored in ids.
                    long id = Convert.ToInt64(keyProperty.GetValue(source));
                    TryCloneRow(string.Format("{0} {1}", typeof(T).Name, id), () =>
                    {
                        // The copy is made from the untracked source, so the source row itself is
                        // never added or changed.
                        T copy = source.DeepCopy();
                        // A new key is left for the database to assign; otherwise the source key stays on the copy.
                        if (assignNew) keyProperty.SetValue(copy, Convert.ChangeType(0, keyProperty.PropertyType));
                        // A copy that holds a LegacyID carries its source row's key there, as the client clone sets it.
                        legacyProperty?.SetValue(copy, id);
                        // map runs after the key and LegacyID are set, so a section's lambda can
                        // override either, and it sees the unmodified source for its lookups.
                        map(source, copy);
                        // Add marks the copy as new; referenced copies from earlier sections and
                        // toCompany are already tracked, so they are linked rather than inserted
                        // again.
                        db.Set<T>().Add(copy);
                        // A repeated source key overwrites the earlier entry, so the last copy
                        // wins in the map.
                        if (ids != null) ids[id] = copy;
                    });
                }
                // One save per section sends all of its added rows together; in per-section mode
                // this is also where the section's data is committed.
                await SaveCloneAsync(db);
                // Progress advances by all loaded rows, including skipped or cancelled ones; for
                // example, 1,200 rows done plus a section of 300 sets 1,500.
                SetClonePercent(_cloneDoneRows + sources.Count);
                CloneLog(string.Format("{0}: {1}", typeof(T).Name, sources.Count));
                return ids;
            }

            /// <summary>
            /// Copies the source company's billable items into the target company, then its profiles'
            /// items with the child references pointed at the copies.
            /// </summary>
            async Task CloneBillableItemsAsync()
            {
                // Deleted billable items are left out, and no affiliate filter is applied to this
                // section.
                List<BillableItem> sources = await db.BillableItems.AsNoTracking()
                    .Include(b => b.ProfileItems)
                    .Where(b => b.Company.CompanyID == fromCompanyID && !b.IsDeleted)
                    .OrderBy(b => b.BillableItemID)
                    .ToListAsync();
                // items maps each source BillableItemID to its copy so profile rows can find the
                // copies of both the profile and its child.
                var items = new Dictionary<long, BillableItem>();
                foreach (BillableItem source in sources)
                {
                    if (_cloneCancelled) break;
                    TryCloneRow(string.Format("BillableItem {0}", source.BillableItemID), () =>
                    {
                        // CloneBillableItemScalars builds the copy, and the Company is assigned
                        // afterwards so it points at the tracked target company.
                        BillableItem copy = CloneBillableItemScalars(source);
                        copy.Company = toCompany;
                        db.BillableItems.Add(copy);
                        items[source.BillableItemID] = copy;
                    });
                }
                // Saving before profile items are built lets each copy's BillableItemID hold its
                // stored value before it is written into ChildItemReferenceID.
                await SaveCloneAsync(db);

                int profileItems = 0;
                // Only profiles whose ProfileItems were loaded by the Include get child rows.
                foreach (BillableItem source in sources.Where(b => b.IsProfile && b.ProfileItems != null))
                {
                    // A profile whose own copy failed or was cancelled has no entry, so its items
                    // are skipped.
                    if (!items.TryGetValue(source.BillableItemID, out BillableItem profile)) continue;
                    foreach (ProfileItem sp in source.ProfileItems.Where(p => !p.IsDeleted))
                    {
                        // A child that was deleted, failed to copy or is not among the loaded
                        // items has no copy, so that profile line is dropped; for example, child
                        // 55 missing from items skips the line.
                        if (!items.TryGetValue(sp.ChildItemReferenceID, out BillableItem child)) continue;
                        // A new ProfileItem is built instead of copying the source, so its own
                        // key, audit fields and deleted flag start fresh and only the ordering,
                        // quantity and description carry over.
                        db.ProfileItems.Add(new ProfileItem
                        {
                            BillableItem = profile,
                            ChildItemReferenceID = child.BillableItemID,
                            DisplayOrder = sp.DisplayOrder,
                            Quantity = sp.Quantity,
                            Description = sp.Description,
                            IsDeleted = false,
                            CreatedAt = DateTime.Now,
                            CreatedBy = Session.User?.DisplayName ?? "",
                        });
                        // The counter includes only added profile lines and is reported in the
                        // log.
                        profileItems++;
                    }
                }
                // A second save writes the profile items, which depend on the billable item copies
                // saved above.
                await SaveCloneAsync(db);
                // Progress advances by the billable items only; profile lines are not counted.
                SetClonePercent(_cloneDoneRows + sources.Count);
                CloneLog(string.Format("Billable Items: {0}, Profile Items: {1}", sources.Count, profileItems));
            }
        }
        #endregion

    }
}
