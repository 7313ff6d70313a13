/*
 * Copies invoices that exist in one company but are missing from another, together with their
 * non-deleted transactions, for a chosen set of affiliates and a look-back window. One async
 * method reads the inputs from the form, loads the target company's affiliates and existing
 * invoice LegacyIDs into a shared CloneContext, and compares them against the source invoices. It
 * shows the missing invoices and asks the user to confirm before writing anything. Each new
 * invoice and its transactions are saved, then detached, with progress and a cancel flag checked
 * between invoices. Every referenced entity is swapped for a row tracked by the same DbContext or
 * set to null before being added.
 */
using Brimemex.Core.Entities;
using Brimemex.Core.Forms;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Brimemex.Core.Controls
{
    public partial class Tools : UserControl
    {
        // ==============================================================
        //  Clone missing Invoices
        //    1. Read invoices in a look-back window from the SOURCE
        //       company, restricted to a list of affiliate IDs.
        //    2. Determine which invoices already exist in the TARGET
        //       company.
        //    3. Copy (clone) every missing invoice together with its
        //       transactions into the TARGET company.
        // ==============================================================
        private struct CloneOptions
        {
            /// <summary>
            /// Affiliate IDs from the source company; the target side is matched by comparing these
            /// against affiliate LegacyIDs.
            /// </summary>
            public List<long> affFilter;
            public long fromCompanyID;
            public long toCompanyID;
            /// <summary>
            /// Inclusive lower bound on source TransactionDate, always a midnight value because it
            /// is built from DateTime.Now.Date.
            /// </summary>
            public DateTime cutoff;
        }

        private sealed partial class CloneContext
        {
            /// <summary>
            /// Shared state for one run; a new context and a new DbContext are created on each
            /// click.
            /// </summary>
            public CloneOptions options;
            public DatabaseContext db;
            /// <summary>
            /// Target-company affiliates keyed by LegacyID, which is looked up with a source
            /// AffiliateID when copying.
            /// </summary>
            public Dictionary<long, Affiliate> targetAffByLegacy;
            /// <summary>
            /// LegacyIDs (greater than zero) of invoices already in the target company, loaded once
            /// before comparing.
            /// </summary>
            public HashSet<long> existingLegacy;
            /// <summary>
            /// These three caches start empty just before the copy loop and live for the whole run,
            /// across every invoice.
            /// </summary>
            public Dictionary<long, Client> clientCache;
            public Dictionary<long, Subject> subjectCache;
            public Dictionary<long, Straw> strawCache;
        }

        private async void btnCopyMissingInvoices_Click(object sender, EventArgs e)
        {
            // Runs the whole clone; the inner try block handles errors that occur after the inputs
            // are validated.
            await CloneMissingInvoicesAsync();
        }

        private async Task CloneMissingInvoicesAsync()
        {
            CloneOptions options = new CloneOptions();
            tcMain.SelectedTab = tpOutput;
            tbOutputGeneral.Text = "Clone missing Invoices: starting...\r\n";
            // Lets the output tab and its starting message paint before the database work begins.
            Application.DoEvents();
            options.affFilter = ParseAffiliateFilter();
            // With no affiliate IDs nothing is queried, because the source query is restricted to
            // the listed IDs.
            if (options.affFilter.Count == 0)
            {
                tbOutputGeneral.AppendText("No affiliate IDs listed in the Affiliate IDs box — nothing to compare.\r\n");
                MessageBox.Show("List the affiliate ID(s) to clone in the 'Affiliate IDs' box first.\r\n\r\nClone missing Invoices only copies invoices for the listed affiliates.", "Clone missing Invoices", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            // The || short-circuits, so a bad From ID is reported without parsing the To ID.
            if (!long.TryParse(tbCloneFromCompanyID.Text, out options.fromCompanyID) || !long.TryParse(tbCloneToCompanyID.Text, out options.toCompanyID))
            {
                MessageBox.Show("Please enter valid numeric IDs for From and To Company.");
                return;
            }
            if (options.fromCompanyID == options.toCompanyID)
            {
                MessageBox.Show("From and To Company must be different.");
                return;
            }
            int daysToLookBack = 21;
            // TryParse writes 0 on failure, so the default is restored here and echoed back to the
            // text box.
            if (!int.TryParse(tbDaysToLookBack.Text, out daysToLookBack) || daysToLookBack <= 0)
            {
                daysToLookBack = 21;
                tbDaysToLookBack.Text = "21";
            }
            // With the default of 21, the cutoff is midnight 21 days before today, so an invoice
            // dated exactly 21 days ago is still included.
            options.cutoff = DateTime.Now.Date.AddDays(-daysToLookBack);
            ActivityIndicator indicator = null;

            try
            {
                try
                {
                    CloneContext context = new CloneContext();
                    context.options = options;
                    context.db = new DatabaseContext();
                    // A value of 0 removes the provider's command time limit, since the queries
                    // below can span a large invoice table.
                    context.db.Database.CommandTimeout = 0;

                    Company fromCompany = await context.db.Companies.FindAsync(context.options.fromCompanyID);
                    if (fromCompany == null)
                    {
                        MessageBox.Show("'From' Company not found.");
                        return;
                    }
                    Company toCompany = await context.db.Companies.FindAsync(context.options.toCompanyID);
                    if (toCompany == null)
                    {
                        MessageBox.Show("'To' Company not found.");
                        return;
                    }
                    // The label falls back from DisplayName to RegisteredName to the numeric ID.
                    string fromName = fromCompany.DisplayName ?? (fromCompany.RegisteredName ?? context.options.fromCompanyID.ToString());
                    string toName = toCompany.DisplayName ?? (toCompany.RegisteredName ?? context.options.toCompanyID.ToString());

                    indicator = new ActivityIndicator();
                    indicator.SetText("Comparing invoices...");
                    indicator.Show();
                    tbOutputGeneral.AppendText(string.Format("From: {0} ({1})  ->  To: {2} ({3})\r\n", fromName, context.options.fromCompanyID, toName, context.options.toCompanyID));
                    tbOutputGeneral.AppendText("Affiliates: " + string.Join<long>(", ", context.options.affFilter) + "\r\n");
                    tbOutputGeneral.AppendText(string.Format("Look-back: {0} day(s) (TransactionDate >= {1:yyyy-MM-dd}).\r\n", daysToLookBack, context.options.cutoff));
                    Application.DoEvents();

                    // Only target-company affiliates whose LegacyID is in the filter are loaded; a
                    // source affiliate with no such row makes its invoices skipped.
                    List<Affiliate> targetAffiliates = await context.db.Affiliates
                        .Where(a => a.Company.CompanyID == context.options.toCompanyID && context.options.affFilter.Contains(a.LegacyID))
                        .ToListAsync();
                    // GroupBy with First keeps one affiliate per LegacyID, so duplicate LegacyIDs
                    // do not make ToDictionary throw.
                    context.targetAffByLegacy = targetAffiliates
                        .GroupBy(a => a.LegacyID)
                        .ToDictionary(g => g.Key, g => g.First());

                    // Only IDs are pulled, untracked, and a LegacyID of 0 or less is treated as
                    // having no source link.
                    List<long> existingLegacyIds = await context.db.Invoices.AsNoTracking()
                        .Where(i => i.Company.CompanyID == context.options.toCompanyID && i.LegacyID > 0L)
                        .Select(i => i.LegacyID)
                        .ToListAsync();
                    context.existingLegacy = new HashSet<long>(existingLegacyIds);

                    // The source rows are untracked, so their related entities must never be
                    // attached to new rows directly; the copy loop swaps each one for a target
                    // lookup.
                    IQueryable<Invoice> query = context.db.Invoices.AsNoTracking()
                        .Include(i => i.Affiliate)
                        .Include(i => i.Client)
                        .Include(i => i.TransactionType)
                        .Include(i => i.Subject)
                        .Include(i => i.Straw);
                    // Ordering by affiliate, date and then ID fixes both the order of the
                    // confirmation list and the order of copying.
                    List<Invoice> sourceInvoices = await query
                        .Where(i => i.Company.CompanyID == context.options.fromCompanyID
                            && i.Affiliate != null
                            && context.options.affFilter.Contains(i.Affiliate.AffiliateID)
                            && i.TransactionDate >= context.options.cutoff)
                        .OrderBy(i => i.Affiliate.AffiliateID)
                        .ThenBy(i => i.TransactionDate)
                        .ThenBy(i => i.InvoiceID)
                        .ToListAsync();

                    // The in-memory check runs against the context; the "already in target" count
                    // is derived as source minus missing.
                    List<Invoice> missing = sourceInvoices.Where(i => context.IsMissing(i)).ToList();
                    tbOutputGeneral.AppendText(string.Format("Source invoices in window: {0:N0}. Already in target: {1:N0}. Missing: {2:N0}.\r\n", sourceInvoices.Count, sourceInvoices.Count - missing.Count, missing.Count));
                    Application.DoEvents();
                    // The indicator is nulled after closing so the finally block does not close it
                    // again on the early returns below.
                    indicator.Close();
                    indicator = null;

                    if (missing.Count == 0)
                    {
                        MessageBox.Show(string.Format("No missing invoices found.\r\n\r\nAll {0:N0} invoice(s) in the last {1} day(s) for the listed affiliates already exist in {2}.", sourceInvoices.Count, daysToLookBack, toName), "Clone missing Invoices", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return;
                    }

                    StringBuilder stringBuilder = new StringBuilder();
                    int listed = 0;
                    foreach (Invoice invoice in missing)
                    {
                        // The list is capped at 60 lines; with 75 missing invoices, 60 are listed
                        // followed by "...and 15 more."
                        if (listed >= 60)
                        {
                            break;
                        }
                        // Invoices without a number are shown by their internal InvoiceID instead.
                        string number = string.IsNullOrWhiteSpace(invoice.InvoiceNumber) ? string.Format("(no number) #{0}", invoice.InvoiceID) : invoice.InvoiceNumber;
                        string report = string.IsNullOrWhiteSpace(invoice.ReportName) ? "" : ("  " + invoice.ReportName);
                        stringBuilder.AppendLine(string.Format("  {0}   {1:yyyy-MM-dd}{2}", number, invoice.TransactionDate, report));
                        listed++;
                    }
                    if (missing.Count > 60)
                    {
                        stringBuilder.AppendLine(string.Format("  ...and {0:N0} more.", missing.Count - 60));
                    }

                    // This count is only a warning; the same invoices are skipped and counted
                    // again inside the copy loop.
                    int unmatched = missing.Count(i => context.HasNoTargetAffiliate(i));
                    string note = (unmatched > 0) ? string.Format("\r\nNOTE: {0} invoice(s) belong to an affiliate that has no match in {1} and will be SKIPPED.\r\n", unmatched, toName) : "";
                    // Button2 makes No the default, so pressing Enter cancels without copying
                    // anything.
                    if (MessageBox.Show(string.Concat(new string[]
                    {
                        string.Format("{0:N0} invoice(s) are in {1} but missing from {2} ", missing.Count, fromName, toName),
                        string.Format("(last {0} day(s), affiliates {1}).\r\n\r\n", daysToLookBack, string.Join<long>(", ", context.options.affFilter)),
                        string.Format("Invoice / Lab numbers:\r\n{0}\r\n", stringBuilder),
                        note,
                        "\r\nEach missing invoice and all its transactions will be copied. Continue?"
                    }), "Clone missing Invoices - Confirm", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                    {
                        tbOutputGeneral.AppendText("Cancelled by user.\r\n");
                        return;
                    }

                    // Billable items are matched by Code text rather than by ID, because a
                    // transaction's item must come from the target company; soft-deleted items and
                    // blank codes are excluded.
                    List<BillableItem> billableItems = await context.db.BillableItems
                        .Where(b => b.Company.CompanyID == context.options.toCompanyID && !b.IsDeleted && b.Code != null && b.Code != "")
                        .ToListAsync();
                    // First per code keeps one item when several share a Code.
                    Dictionary<string, BillableItem> billableByCode = billableItems
                        .GroupBy(b => b.Code)
                        .ToDictionary(g => g.Key, g => g.First());
                    // Transaction types are not filtered by company and are matched by ID, giving
                    // tracked instances to assign instead of the untracked source ones.
                    Dictionary<long, TransactionType> transactionTypes = await context.db.TransactionTypes.ToDictionaryAsync(t => t.TransactionTypeID);

                    context.clientCache = new Dictionary<long, Client>();
                    context.subjectCache = new Dictionary<long, Subject>();
                    context.strawCache = new Dictionary<long, Straw>();

                    // The flag is checked only at the top of each iteration, so a cancel takes
                    // effect between invoices and never leaves one half-copied.
                    _cloneCancelled = false;
                    btnCancelClone.Visible = true;
                    progressBarCloneCompany.Style = ProgressBarStyle.Blocks;
                    progressBarCloneCompany.Minimum = 0;
                    progressBarCloneCompany.Maximum = missing.Count;
                    progressBarCloneCompany.Value = 0;
                    progressBarCloneCompany.Visible = true;
                    lblCloneProgress.Visible = true;
                    btnCopyMissingInvoices.Enabled = false;
                    indicator = new ActivityIndicator();
                    indicator.SetText("Cloning missing invoices...");
                    indicator.Show();

                    // Used when a source row has no CreatedBy or UpdatedBy, so those columns are
                    // never left empty.
                    string createdByFallback = (Session.User != null && !string.IsNullOrEmpty(Session.User.Email)) ? Session.User.Email : "CloneMissingInvoices";
                    Stopwatch stopwatch = Stopwatch.StartNew();
                    int copied = 0;
                    int skipped = 0;
                    int transactionsCopied = 0;
                    int processed = 0;

                    foreach (Invoice srcInv in missing)
                    {
                        if (_cloneCancelled)
                        {
                            break;
                        }
                        processed++;
                        // Math.Min keeps Value within the Maximum set from missing.Count.
                        progressBarCloneCompany.Value = Math.Min(processed, progressBarCloneCompany.Maximum);
                        lblCloneProgress.Text = string.Format("{0:N0} / {1:N0}  |  Elapsed: {2}", processed, missing.Count, FormatTimeSpan(stopwatch.Elapsed));

                        Affiliate targetAffiliate;
                        // The source AffiliateID is looked up against target LegacyIDs; an invoice
                        // with no affiliate or no match is skipped.
                        Affiliate affiliate = (srcInv.Affiliate != null && context.targetAffByLegacy.TryGetValue(srcInv.Affiliate.AffiliateID, out targetAffiliate)) ? targetAffiliate : null;
                        if (affiliate == null)
                        {
                            skipped++;
                            tbOutputGeneral.AppendText(string.Format("  SKIP invoice {0} (#{1}): no matching affiliate in target.\r\n", srcInv.InvoiceNumber, srcInv.InvoiceID));
                            Application.DoEvents();
                            continue;
                        }

                        // Scalars are copied first, then every reference is overwritten, so no
                        // untracked source entity is carried over.
                        Invoice newInvoice = CloneInvoiceScalars(srcInv);
                        newInvoice.Company = toCompany;
                        newInvoice.Affiliate = affiliate;
                        newInvoice.Batch = null;
                        TransactionType invoiceType;
                        newInvoice.TransactionType = (srcInv.TransactionType != null && transactionTypes.TryGetValue(srcInv.TransactionType.TransactionTypeID, out invoiceType)) ? invoiceType : null;
                        // The source InvoiceID becomes the LegacyID, the same field gathered into
                        // existingLegacy at the start of a run.
                        newInvoice.LegacyID = srcInv.InvoiceID;
                        // Invoice CreatedAt is nullable and falls back to now, while transaction
                        // timestamps below are copied unchanged.
                        newInvoice.CreatedAt = srcInv.CreatedAt ?? DateTime.Now;
                        newInvoice.CreatedBy = !string.IsNullOrEmpty(srcInv.CreatedBy) ? srcInv.CreatedBy : createdByFallback;
                        newInvoice.Contact = null;
                        newInvoice.NotificationProfile = null;
                        newInvoice.Photo = null;
                        newInvoice.Client = (srcInv.Client != null) ? await context.GetTargetClientAsync(srcInv.Client.ClientID) : null;
                        newInvoice.Subject = (srcInv.Subject != null) ? await context.GetTargetSubjectAsync(srcInv.Subject.SubjectID) : null;
                        newInvoice.Straw = (srcInv.Straw != null) ? await context.GetTargetStrawAsync(srcInv.Straw.StrawID) : null;
                        context.db.Invoices.Add(newInvoice);
                        // The invoice is saved on its own before its transactions are read and
                        // added, which then reference it.
                        await SaveCloneAsync(context.db);

                        // Transactions are read per invoice from the source, untracked, excluding
                        // soft-deleted rows.
                        List<Transaction> sourceTransactions = await context.db.Transactions.AsNoTracking()
                            .Include(t => t.Invoice)
                            .Include(t => t.Client)
                            .Include(t => t.TransactionType)
                            .Where(t => t.Invoice.InvoiceID == srcInv.InvoiceID && !t.IsDeleted)
                            .ToListAsync();
                        List<Transaction> clonedTransactions = new List<Transaction>();
                        foreach (Transaction transaction in sourceTransactions)
                        {
                            Transaction newTransaction = CloneTransactionScalars(transaction);
                            newTransaction.Company = toCompany;
                            // Each transaction takes the affiliate, company and invoice of its new
                            // parent, and its batch and payment links are cleared.
                            newTransaction.Affiliate = newInvoice.Affiliate;
                            newTransaction.Invoice = newInvoice;
                            newTransaction.Batch = null;
                            newTransaction.Payment = null;
                            TransactionType transactionType;
                            newTransaction.TransactionType = (transaction.TransactionType != null && transactionTypes.TryGetValue(transaction.TransactionType.TransactionTypeID, out transactionType)) ? transactionType : null;
                            newTransaction.CreatedAt = transaction.CreatedAt;
                            newTransaction.UpdatedAt = transaction.UpdatedAt;
                            newTransaction.CreatedBy = !string.IsNullOrEmpty(transaction.CreatedBy) ? transaction.CreatedBy : createdByFallback;
                            newTransaction.UpdatedBy = !string.IsNullOrEmpty(transaction.UpdatedBy) ? transaction.UpdatedBy : createdByFallback;
                            newTransaction.Client = (transaction.Client != null) ? await context.GetTargetClientAsync(transaction.Client.ClientID) : null;
                            BillableItem billableItem;
                            // A missing or unknown code leaves BillableItem null rather than
                            // failing the copy.
                            newTransaction.BillableItem = (!string.IsNullOrEmpty(transaction.BillableItemCode) && billableByCode.TryGetValue(transaction.BillableItemCode, out billableItem)) ? billableItem : null;
                            context.db.Transactions.Add(newTransaction);
                            clonedTransactions.Add(newTransaction);
                        }
                        // One save per invoice commits all of its transactions together.
                        await SaveCloneAsync(context.db);

                        // Detaching the saved rows keeps the change tracker from growing across
                        // the run, so each later save only has to process the new invoice's rows.
                        foreach (Transaction value in clonedTransactions)
                        {
                            context.db.Entry(value).State = EntityState.Detached;
                        }
                        context.db.Entry(newInvoice).State = EntityState.Detached;
                        copied++;
                        transactionsCopied += clonedTransactions.Count;
                        tbOutputGeneral.AppendText(string.Format("  Copied invoice {0} (#{1}) with {2} transaction(s).\r\n", srcInv.InvoiceNumber, srcInv.InvoiceID, clonedTransactions.Count));
                        Application.DoEvents();
                    }

                    stopwatch.Stop();
                    progressBarCloneCompany.Visible = false;
                    lblCloneProgress.Visible = false;
                    btnCancelClone.Visible = false;
                    btnCopyMissingInvoices.Enabled = true;
                    // A cancelled run reports the partial counts without the elapsed time.
                    string summary = _cloneCancelled
                        ? string.Format("Cancelled. Copied {0:N0} invoice(s) ({1:N0} transactions) before cancel; skipped {2:N0}.", copied, transactionsCopied, skipped)
                        : string.Format("Done in {0}. Copied {1:N0} invoice(s) ({2:N0} transactions); skipped {3:N0}.", FormatTimeSpan(stopwatch.Elapsed), copied, transactionsCopied, skipped);
                    tbOutputGeneral.AppendText(summary + "\r\n");
                    MessageBox.Show(summary, "Clone missing Invoices", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                catch (Exception ex)
                {
                    // Any failure, including one partway through copying, restores the controls;
                    // invoices already saved stay saved.
                    progressBarCloneCompany.Visible = false;
                    lblCloneProgress.Visible = false;
                    btnCancelClone.Visible = false;
                    btnCopyMissingInvoices.Enabled = true;
                    tbOutputGeneral.AppendText("\r\nError: " + ex.Message + "\r\n" + ex.StackTrace + "\r\n");
                    MessageBox.Show("Clone missing Invoices failed: " + ex.Message);
                }
            }
            finally
            {
                // Closes whichever indicator is still open after any exit path, including an
                // exception.
                indicator?.Close();
            }
        }
    }
}
