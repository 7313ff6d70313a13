/*
 * Copies every invoice of one company and affiliate that has transaction type 15 to another
 * company and affiliate, along with each invoice's non-deleted transactions, in the same database.
 * The click handler first validates the four typed IDs, loads the companies and the target
 * affiliate, counts the matching invoices and asks for confirmation. It then reads source invoices
 * newest first in keyset-paged batches of 200. Each invoice is cloned and saved, then its
 * transactions are cloned and saved, and the clones are detached. Progress, a time estimate and a
 * per-invoice log go to the output tab. A cancel flag is checked before each batch and each
 * invoice.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Diagnostics;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Forms;
using Brimemex.Core.Entities;
using Brimemex.Core.Forms;

namespace Brimemex.Core.Controls
{
    public partial class Tools
    {
        /// <summary>
        /// Runs the whole copy on the UI thread, using awaits and Application.DoEvents to keep the
        /// window responsive. The copy button stays disabled until the finally block, so a second
        /// copy cannot start while one is running.
        /// </summary>
        private async void btnCopyInvoices_Click(object sender, EventArgs e)
        {
            btnCopyInvoices.Enabled = false;
            tcMain.SelectedTab = tpOutput;
            tbOutputGeneral.Text = "Copy Affiliate Invoices: button clicked, starting...\r\n";
            // DoEvents pumps pending window messages, so the output text repaints and queued
            // clicks are handled before the database work begins.
            Application.DoEvents();
            ActivityIndicator _progressForm = null;
            try
            {
                // The four IDs must all parse as long. The short-circuit stops at the first bad
                // field, and no database call is made until all four pass.
                if (!long.TryParse(tbFromCompanyID.Text, out long fromCompanyID) ||
                    !long.TryParse(tbFromAffiliateID.Text, out long fromAffiliateID) ||
                    !long.TryParse(tbToCompanyID.Text, out long toCompanyID) ||
                    !long.TryParse(tbToAffiliateID.Text, out long toAffiliateID))
                {
                    tbOutputGeneral.AppendText("Validation failed: Please enter valid numeric IDs for From/To Company and Affiliate.\r\n");
                    MessageBox.Show("Please enter valid numeric IDs for From/To Company and Affiliate.");
                    return;
                }

                tbOutputGeneral.AppendText($"IDs: From Company={fromCompanyID}, From Affiliate={fromAffiliateID}, To Company={toCompanyID}, To Affiliate={toAffiliateID}\r\n");
                Application.DoEvents();

                // This single context serves every lookup, insert and save below, so the target
                // company, affiliate and found entities stay tracked for the whole run.
                var context = new DatabaseContext();
                tbOutputGeneral.AppendText("Looking up From Company...\r\n");
                Application.DoEvents();
                var fromCompany = await context.Companies.FindAsync(fromCompanyID);
                if (fromCompany == null)
                {
                    tbOutputGeneral.AppendText("'From' Company not found.\r\n");
                    MessageBox.Show("'From' Company not found.");
                    return;
                }

                tbOutputGeneral.AppendText("Looking up To Company...\r\n");
                Application.DoEvents();
                var toCompany = await context.Companies.FindAsync(toCompanyID);
                if (toCompany == null)
                {
                    tbOutputGeneral.AppendText("'To' Company not found.\r\n");
                    MessageBox.Show("'To' Company not found.");
                    return;
                }

                tbOutputGeneral.AppendText("Looking up To Affiliate...\r\n");
                Application.DoEvents();
                // The source affiliate is not checked here. It is read only for the confirmation
                // text, and if it is missing its name falls back to the ID.
                var toAffiliate = await context.Affiliates.FindAsync(toAffiliateID);
                if (toAffiliate == null)
                {
                    tbOutputGeneral.AppendText("'To' Affiliate not found.\r\n");
                    MessageBox.Show("'To' Affiliate not found.");
                    return;
                }

                tbOutputGeneral.AppendText("Querying total invoice count...\r\n");
                Application.DoEvents();
                // This uses the same company, affiliate and type filter as the batch query below.
                // The count sizes the progress bar and the remaining-time estimate.
                var countQuery = context.Invoices
                    .Where(i => i.Company.CompanyID == fromCompanyID &&
                                i.Affiliate.AffiliateID == fromAffiliateID &&
                                i.TransactionType.TransactionTypeID == 15);
                var totalInvoices = await countQuery.CountAsync();
                // If there are no matches, the method returns before any dialog or progress UI
                // appears, so the finally block only re-enables the button.
                if (totalInvoices == 0)
                {
                    tbOutputGeneral.AppendText($"Copy Affiliate Invoices: No invoices found for the given Company and Affiliate.\r\n");
                    return;
                }

                var fromAffiliate = await context.Affiliates.FindAsync(fromAffiliateID);
                string fromCompanyName = fromCompany.DisplayName ?? fromCompany.RegisteredName ?? fromCompanyID.ToString();
                string toCompanyName = toCompany.DisplayName ?? toCompany.RegisteredName ?? toCompanyID.ToString();
                string fromAffiliateName = fromAffiliate?.Name ?? fromAffiliateID.ToString();
                string toAffiliateName = toAffiliate.Name ?? toAffiliateID.ToString();
                // The server and database are parsed from the live connection string, so the
                // confirmation names the exact database that will be written.
                var sourceConnBuilder = new System.Data.SqlClient.SqlConnectionStringBuilder(context.Database.Connection.ConnectionString);
                string sourceServer = sourceConnBuilder.DataSource ?? "(unknown)";
                string sourceDatabase = sourceConnBuilder.InitialCatalog ?? "(unknown)";
                var confirm = MessageBox.Show(
                    $"You are about to copy {totalInvoices:N0} invoices from:\r\n\r\n" +
                    $"  {fromCompanyName} / {fromAffiliateName}\r\n\r\n" +
                    $"to:\r\n\r\n  {toCompanyName} / {toAffiliateName}\r\n\r\n" +
                    "(TransactionType 15)\r\n\r\n" +
                    $"Database: Server={sourceServer}, Database={sourceDatabase}\r\n\r\n" +
                    "Continue?",
                    "Copy Affiliate Invoices - Confirm",
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question);
                if (confirm != DialogResult.Yes)
                {
                    tbOutputGeneral.AppendText($"Copy cancelled by user.\r\n");
                    return;
                }

                // The activity form is created only after confirmation. Earlier returns leave it
                // null, which is why the finally block uses a null-conditional Close.
                _progressForm = new ActivityIndicator();
                _progressForm.SetText("Copying invoices...");
                _progressForm.Show();
                progressBarCopyInvoices.Minimum = 0;
                progressBarCopyInvoices.Maximum = totalInvoices;
                progressBarCopyInvoices.Value = 0;
                progressBarCopyInvoices.Visible = true;
                lblCopyInvoicesProgress.Visible = true;
                lblCopyInvoicesProgress.Text = $"0 / {totalInvoices:N0}  |  Elapsed: 0h 0m  |  Est. remaining: ...";
                // The cancel flag is cleared here so that a cancel from a previous run does not
                // stop this one.
                _copyInvoicesCancelled = false;
                btnCancelCopyInvoices.Visible = true;

                const int invoiceBatchSize = 200;
                tbOutputGeneral.AppendText($"Total invoices to process: {totalInvoices:N0}. Querying in batches of {invoiceBatchSize} (newest first)...\r\n");
                Application.DoEvents();
                var copyTimer = Stopwatch.StartNew();
                // Despite its name, this interval does not trigger saves, because every invoice is
                // saved on its own. Every 50th invoice it only records a checkpoint (count and
                // elapsed time), which the rate estimate uses as its baseline.
                const int dbCommitInterval = 50;
                // Maps each source InvoiceID to the ID held by its clone after saving.
                var legacyInvoiceIDToClonedID = new Dictionary<long, long>();
                int totalCopied = 0;
                int processedSoFar = 0;
                int lastSavedCount = 0;
                TimeSpan lastSaveElapsed = TimeSpan.Zero;
                // Clones whose source row has an empty CreatedBy get the session user's email. If
                // there is no session user or email, they get a fixed label.
                string createdByInputUser = (Session.User != null && !string.IsNullOrEmpty(Session.User.Email)) ? Session.User.Email : "CopyAffiliateInvoices";
                // Captured once, so every clone whose source lacks CreatedAt gets the same
                // timestamp.
                DateTime rowDateTime = DateTime.Now;
                // The cursor holds the last (TransactionDate, InvoiceID) read. It starts null, so
                // the first batch has no lower bound.
                DateTime? cursorTransactionDate = null;
                long? cursorInvoiceID = null;

                while (!_copyInvoicesCancelled)
                {
                    // Source rows are read without tracking, so they never mix with the clones
                    // added to this context. The related entities are included because the mapping
                    // below reads Company, Client and TransactionType.
                    var invoiceQuery = context.Invoices.AsNoTracking()
                        .Include(i => i.Company)
                        .Include(i => i.Affiliate)
                        .Include(i => i.Client)
                        .Include(i => i.TransactionType)
                        .Where(i => i.Company.CompanyID == fromCompanyID &&
                                    i.Affiliate.AffiliateID == fromAffiliateID &&
                                    i.TransactionType.TransactionTypeID == 15);
                    if (cursorTransactionDate.HasValue && cursorInvoiceID.HasValue)
                    {
                        // Keyset paging: each batch continues strictly after the previous batch's
                        // last row. For example, if the last row had date D and ID 500, the next
                        // batch takes rows dated before D, or dated D with an ID below 500. This
                        // stays correct when new clones are inserted, which offset paging would
                        // not.
                        invoiceQuery = invoiceQuery.Where(i =>
                            i.TransactionDate < cursorTransactionDate.Value ||
                            (i.TransactionDate == cursorTransactionDate.Value && i.InvoiceID < cursorInvoiceID.Value));
                    }
                    // The order must match the cursor condition, date then ID, both descending.
                    // Without the ID tiebreak, invoices sharing a date could be skipped or
                    // repeated across batches.
                    var invoiceBatch = await invoiceQuery
                        .OrderByDescending(i => i.TransactionDate)
                        .ThenByDescending(i => i.InvoiceID)
                        .Take(invoiceBatchSize)
                        .ToListAsync();

                    // An empty batch means the keyset has passed the oldest matching invoice,
                    // which is the normal end of the loop.
                    if (invoiceBatch.Count == 0)
                    {
                        break;
                    }

                    if (totalCopied == 0)
                    {
                        tbOutputGeneral.AppendText($"First batch: {invoiceBatch.Count} invoices. Copying...\r\n");
                    }
                    else
                    {
                        tbOutputGeneral.AppendText($"Batch: {invoiceBatch.Count} invoices (total processed so far: {totalCopied})...\r\n");
                    }
                    Application.DoEvents();

                foreach (var srcInv in invoiceBatch)
                {
                    // Cancel is only checked between invoices. Once an invoice starts, both of its
                    // saves run before the flag is seen again.
                    if (_copyInvoicesCancelled)
                        break;
                    totalCopied++;
                    processedSoFar++;
                    // Example: at invoice 150 the checkpoint becomes 150 and the current elapsed
                    // time. Invoices 151 to 199 are then measured against that baseline.
                    if (processedSoFar % dbCommitInterval == 0)
                    {
                        lastSavedCount = processedSoFar;
                        lastSaveElapsed = copyTimer.Elapsed;
                    }
                    btnCopyInvoices.Text = $"{processedSoFar}";
                    // Clamped because the maximum is the count taken before copying, and more
                    // matching rows could be read than were counted.
                    progressBarCopyInvoices.Value = Math.Min(processedSoFar, progressBarCopyInvoices.Maximum);
                    var elapsed = copyTimer.Elapsed;
                    double estimatedRemainingSeconds = 0;
                    if (processedSoFar > 0 && elapsed.TotalSeconds > 0)
                    {
                        int remaining = totalInvoices - processedSoFar;
                        var elapsedSinceLastSave = elapsed - lastSaveElapsed;
                        // The rate is taken from the window since the last checkpoint only when it
                        // has at least 10 rows and 1 second. Example: checkpoint 50 at 60 s, now
                        // 75 at 70 s gives 25/10 = 2.5 rows/s, so 925 remaining gives 370 s. A
                        // smaller window uses the overall average, elapsed divided by processed
                        // times remaining.
                        if (remaining > 0 && processedSoFar - lastSavedCount >= 10 && elapsedSinceLastSave.TotalSeconds >= 1.0)
                        {
                            double rowsPerSecondBatch = (processedSoFar - lastSavedCount) / elapsedSinceLastSave.TotalSeconds;
                            estimatedRemainingSeconds = remaining / rowsPerSecondBatch;
                        }
                        else
                        {
                            double secondsPerRowOverall = elapsed.TotalSeconds / processedSoFar;
                            estimatedRemainingSeconds = remaining * secondsPerRowOverall;
                        }
                    }
                    string progressLabelPart = processedSoFar > 0 && elapsed.TotalSeconds > 0
                        ? $"  |  Elapsed: {FormatTimeSpan(elapsed)}  |  Est. remaining: {FormatTimeSpan(TimeSpan.FromSeconds(estimatedRemainingSeconds))}"
                        : $"  |  Elapsed: 0h 0m  |  Est. remaining: ...";
                    lblCopyInvoicesProgress.Text = $"{processedSoFar:N0} / {totalInvoices:N0}{progressLabelPart}";
                    tbOutputGeneral.AppendText($"Processing invoice ID {srcInv.InvoiceID} ({processedSoFar})...\r\n");
                    Application.DoEvents();

                    // Map source Invoice to target Invoice.
                    var tgtInv = CloneInvoiceScalars(srcInv);
                    tgtInv.Company = toCompany;
                    tgtInv.Affiliate = toAffiliate;
                    // These links are not carried over, so the clone has no batch, contact,
                    // notification profile, straw, subject or photo.
                    tgtInv.Batch = null;
                    // The type is fetched through the tracking context rather than taken from the
                    // no-tracking source. This keeps Add from treating the source's copy of the
                    // type as a new entity.
                    tgtInv.TransactionType = await context.TransactionTypes.FindAsync(srcInv.TransactionType.TransactionTypeID);
                    // LegacyID records the source invoice's ID on the clone.
                    tgtInv.LegacyID = srcInv.InvoiceID;
                    tgtInv.CreatedAt = srcInv.CreatedAt ?? rowDateTime;
                    tgtInv.CreatedBy = string.IsNullOrEmpty(srcInv.CreatedBy) ? createdByInputUser : srcInv.CreatedBy;
                    tgtInv.Contact = null;
                    tgtInv.NotificationProfile = null;
                    tgtInv.Straw = null;
                    tgtInv.Subject = null;
                    tgtInv.Photo = null;

                    if (srcInv.Client != null)
                    {
                        // A client is matched in the target company by LegacyID equal to the
                        // source ClientID. If there is no match, the clone keeps no client and a
                        // line is logged, but the copy continues.
                        var clientInTarget = await context.Clients
                            .FirstOrDefaultAsync(c => c.Company.CompanyID == toCompanyID && c.LegacyID == srcInv.Client.ClientID);
                        if (clientInTarget != null)
                        {
                            tgtInv.Client = clientInTarget;
                        }
                        else
                        {
                            tgtInv.Client = null;
                            tbOutputGeneral.AppendText($"  Client not found in target company for LegacyID {srcInv.Client.ClientID}.\r\n");
                        }
                    }
                    else
                    {
                        tgtInv.Client = null;
                    }

                    context.Invoices.Add(tgtInv);
                    // The invoice is saved before its transactions. If a later step throws, the
                    // saved invoice remains, possibly with only some or none of its transactions.
                    await SaveCloneAsync(context);
                    legacyInvoiceIDToClonedID[srcInv.InvoiceID] = tgtInv.InvoiceID;

                    // Copy Transactions for this source invoice that are not deleted
                    var srcTransactions = await context.Transactions.AsNoTracking()
                        .Include(t => t.Invoice)
                        .Include(t => t.Client)
                        .Include(t => t.BillableItem)
                        .Where(t => t.Invoice.InvoiceID == srcInv.InvoiceID && !t.IsDeleted)
                        .ToListAsync();

                    var clonedTransactionsForBulk = new List<Transaction>();
                    foreach (var srcTx in srcTransactions)
                    {
                        var tgtTx = CloneTransactionScalars(srcTx);
                        tgtTx.Company = toCompany;
                        tgtTx.Affiliate = toAffiliate;
                        // Each transaction clone points at the invoice clone just saved, not at
                        // the source invoice.
                        tgtTx.Invoice = tgtInv;
                        tgtTx.Batch = null;
                        tgtTx.Payment = null;
                        tgtTx.TransactionType = await context.TransactionTypes.FindAsync(srcTx.TransactionType.TransactionTypeID);
                        // Audit times are copied as they are. Empty CreatedBy or UpdatedBy falls
                        // back to the same user label used for invoices.
                        tgtTx.CreatedAt = srcTx.CreatedAt;
                        tgtTx.UpdatedAt = srcTx.UpdatedAt;
                        tgtTx.CreatedBy = string.IsNullOrEmpty(srcTx.CreatedBy) ? createdByInputUser : srcTx.CreatedBy;
                        tgtTx.UpdatedBy = string.IsNullOrEmpty(srcTx.UpdatedBy) ? createdByInputUser : srcTx.UpdatedBy;

                        if (srcTx.Client != null)
                        {
                            var clientInTarget = await context.Clients
                                .FirstOrDefaultAsync(c => c.Company.CompanyID == toCompanyID && c.LegacyID == srcTx.Client.ClientID);
                            if (clientInTarget != null)
                            {
                                tgtTx.Client = clientInTarget;
                            }
                            else
                            {
                                tgtTx.Client = null;
                                tbOutputGeneral.AppendText($"  Transaction: Client not found in target company for LegacyID {srcTx.Client.ClientID}.\r\n");
                            }
                        }
                        else
                        {
                            tgtTx.Client = null;
                        }

                        // A billable item is matched in the target company by code, not by ID. If
                        // the source code is empty, or no target item has that code, the clone
                        // gets no billable item.
                        if (!string.IsNullOrEmpty(srcTx.BillableItemCode))
                        {
                            var billableItemInTarget = await context.BillableItems
                                .FirstOrDefaultAsync(b => b.Company.CompanyID == toCompanyID && b.Code == srcTx.BillableItemCode);
                            if (billableItemInTarget != null)
                            {
                                tgtTx.BillableItem = billableItemInTarget;
                            }
                            else
                            {
                                tgtTx.BillableItem = null;
                                tbOutputGeneral.AppendText($"  Transaction: BillableItem not found in target company for Code '{srcTx.BillableItemCode}'.\r\n");
                            }
                        }
                        else
                        {
                            tgtTx.BillableItem = null;
                        }

                        context.Transactions.Add(tgtTx);
                        clonedTransactionsForBulk.Add(tgtTx);
                    }

                    // All of this invoice's transaction clones are written in one save.
                    await SaveCloneAsync(context);

                    // Detaching the saved invoice and its transactions keeps the change tracker
                    // from growing with every invoice copied. The shared company, affiliate,
                    // client and type entities stay tracked for reuse.
                    foreach (var tx in clonedTransactionsForBulk)
                    {
                        context.Entry(tx).State = System.Data.Entity.EntityState.Detached;
                    }
                    context.Entry(tgtInv).State = System.Data.Entity.EntityState.Detached;

                    tbOutputGeneral.AppendText($"  Copied {srcTransactions.Count} transactions.\r\n");
                }

                // The cursor is set from the last row of the batch that was read, even if cancel
                // stopped the inner loop early. The outer loop then exits on the flag.
                var lastInBatch = invoiceBatch[invoiceBatch.Count - 1];
                cursorTransactionDate = lastInBatch.TransactionDate;
                cursorInvoiceID = lastInBatch.InvoiceID;
                }

                // Restores the button label and hides the progress controls on both normal
                // completion and cancel. totalCopied counts the invoices started.
                btnCopyInvoices.Text = "Copy Affiliate Invoices";
                progressBarCopyInvoices.Visible = false;
                lblCopyInvoicesProgress.Visible = false;
                btnCancelCopyInvoices.Visible = false;
                if (_copyInvoicesCancelled)
                {
                    tbOutputGeneral.AppendText($"Copy cancelled by user. Invoices copied before cancel: {totalCopied}\r\n");
                }
                else
                {
                    tbOutputGeneral.AppendText($"Copy completed. Total invoices copied: {totalCopied}\r\n");
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one between the two saves of an invoice, lands here.
                // Invoices saved earlier stay in the database.
                progressBarCopyInvoices.Visible = false;
                lblCopyInvoicesProgress.Visible = false;
                btnCancelCopyInvoices.Visible = false;
                btnCopyInvoices.Text = "Copy Affiliate Invoices";
                tbOutputGeneral.AppendText($"\r\nError: {ex.Message}\r\n{ex.StackTrace}\r\n");
                MessageBox.Show($"Copy Affiliate Invoices failed: {ex.Message}");
            }
            finally
            {
                // Runs after success, cancel, early return and error alike, so the button is
                // always re-enabled.
                _progressForm?.Close();
                btnCopyInvoices.Enabled = true;
            }
        }
    }
}
