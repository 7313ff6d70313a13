/*
 * Deletes every invoice of transaction type 15 that belongs to a company and affiliate typed into
 * the Tools control. It parses the two IDs, loads the matching invoice IDs through the Entity
 * Framework context, and asks the user to confirm, showing the target server and database. Each
 * invoice is then removed by its own SQL batch that first clears rows in related tables. A failure
 * on one invoice is logged and counted while the loop moves on. Progress goes to the output box,
 * progress bar, label and button caption, with Application.DoEvents keeping the form repainting on
 * the UI thread.
 */
using DynamicExpresso;
using Brimemex.Core.Classes;
using Brimemex.Core.Entities;
using Newtonsoft.Json;
using System;
using System.ComponentModel;
using System.Data;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.Validation;
using System.Data.SqlClient;
using System.Linq;
using System.Windows.Forms;
using Brimemex.Core.Forms;
using System.Net.Http;
using QRCoder;
using Microsoft.Azure.Storage.Blob;
using Microsoft.Azure.Storage;
using Address = Brimemex.Core.Entities.Address;
using QRCodeGenerator = QRCoder.QRCodeGenerator;
using System.Media;

namespace Brimemex.Core.Controls
{
    public partial class Tools : UserControl
    {
        private async void btnDeleteInvoices_Click(object sender, EventArgs e)
        {
            // Switches to the output tab first so the log lines written below are visible while
            // the handler runs.
            tcMain.SelectedTab = tpOutput;
            tbOutputGeneral.Text = "Delete Invoices: starting...\r\n";
            Application.DoEvents();

            long toCompanyID;
            long toAffiliateID;
            // Both IDs must parse as long before any database work starts; because of
            // short-circuiting, the affiliate ID is parsed only after the company ID succeeds.
            if (!long.TryParse(tbToCompanyID.Text, out toCompanyID) || !long.TryParse(tbToAffiliateID.Text, out toAffiliateID))
            {
                tbOutputGeneral.AppendText("Validation failed: Please enter valid numeric To Company ID and To Affiliate ID.\r\n");
                MessageBox.Show("Please enter valid numeric To Company ID and To Affiliate ID.");
                return;
            }

            var db = new DatabaseContext();
            var connectionString = db.Database.Connection.ConnectionString;
            // The connection string is parsed here only to show which server and catalog will be
            // affected; the same string is reused for each per-invoice connection later.
            var conn = new SqlConnectionStringBuilder(connectionString);
            var targetServer = conn.DataSource ?? "(unknown)";
            var targetDb = conn.InitialCatalog ?? "(unknown)";
            tbOutputGeneral.AppendText($"Database: Server={targetServer}, Database={targetDb}\r\n");
            tbOutputGeneral.AppendText(String.Format("Criteria: Company ID={0}, Affiliate ID={1}, TransactionType ID={2}\r\n", toCompanyID, toAffiliateID, 15L));
            Application.DoEvents();

            // Only the IDs are projected, without change tracking, because the deletes themselves
            // go through plain SqlCommand batches rather than this context.
            var invoiceIDs = await db.Invoices.AsNoTracking()
                .Where(i => i.Company.CompanyID == toCompanyID && i.Affiliate.AffiliateID == toAffiliateID && i.TransactionType.TransactionTypeID == 15)
                .Select(i => new { InvoiceID = i.InvoiceID })
                .ToListAsync();

            if (invoiceIDs.Count == 0)
            {
                tbOutputGeneral.AppendText("No invoices found for the given criteria. Nothing to delete.\r\n");
                MessageBox.Show("No invoices found for the given Company and Affiliate (TransactionType 15). Nothing to delete.");
                return;
            }

            // The company and affiliate are looked up only for the confirmation text. If company
            // 42 is not found, companyName falls back past DisplayName and RegisteredName to "42".
            var company = await db.Companies.FindAsync(toCompanyID);
            var affiliate = await db.Affiliates.FindAsync(toAffiliateID);
            var companyName = company?.DisplayName ?? company?.RegisteredName ?? toCompanyID.ToString();
            var affiliateName = affiliate?.Name ?? toAffiliateID.ToString();

            // Any answer other than Yes ends the handler before anything is deleted.
            if (MessageBox.Show(string.Format(
                "You are about to permanently delete {0:N0} invoices from:\r\n\r\n  {1} / {2}\r\n\r\n(TransactionType 15)\r\n\r\nServer: {3}\r\nDatabase: {4}\r\n\r\nThis cannot be undone. Are you sure?",
                invoiceIDs.Count, companyName, affiliateName, targetServer, targetDb),
                "Delete Invoices - Confirm", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) != DialogResult.Yes)
            {
                tbOutputGeneral.AppendText("Delete cancelled by user.\r\n");
                return;
            }

            var loader = new Forms.ActivityIndicator();
            loader.SetText("Deleting invoices...");
            loader.Show();
            int n = invoiceIDs.Count;
            tbOutputGeneral.AppendText($"\r\nFound {n:N0} invoices. Deleting...\r\n");
            Application.DoEvents();

            progressBarCopyInvoices.Minimum = 0;
            // Maximum equals the invoice count, so each processed invoice moves the bar forward by
            // one step.
            progressBarCopyInvoices.Maximum = n;
            progressBarCopyInvoices.Value = 0;
            progressBarCopyInvoices.Visible = true;
            lblCopyInvoicesProgress.Visible = true;
            lblCopyInvoicesProgress.Text = $"0 / {n:N0}";

            int deleted = 0;
            int errors = 0;
            try
            {
                for (int idx = 0; idx < invoiceIDs.Count; idx++)
                {
                    var inv = invoiceIDs[idx];
                    int showN = idx + 1;
                    try
                    {
                        // A fresh connection per invoice keeps each delete batch separate; the batch
                        // runs in a transaction, so a failure partway through rolls back that invoice.
                        using (var conn2 = Db.NewConnection(connectionString, @"C:\Code\Brimemex\Brimemex\Core\Controls\Tools.cs", "btnDeleteInvoices_Click"))
                        {
                            // Dependent rows are removed before the Invoices row itself.
                            // Attachments are removed through their notification payloads before
                            // those payloads are deleted. Collection links are removed whether the
                            // invoice is the parent or the child.
                            var cmd = new SqlCommand(@"
                                DELETE FROM TransactionGroups WHERE Invoice_InvoiceID = @ID;
                                DELETE FROM Transactions WHERE Invoice_InvoiceID = @ID;
                                DELETE FROM Reports WHERE Invoice_InvoiceID = @ID;
                                DELETE FROM Attachments WHERE NotificationPayload_NotificationPayloadID IN (SELECT NotificationPayloadID FROM NotificationPayloads WHERE Invoice_InvoiceID = @ID);
                                DELETE FROM NotificationPayloads WHERE Invoice_InvoiceID = @ID;
                                DELETE FROM InvoiceCollections WHERE ChildInvoice_InvoiceID = @ID OR ParentInvoice_InvoiceID = @ID;
                                DELETE FROM Invoices WHERE InvoiceID = @ID", conn2);
                            cmd.Parameters.AddWithValue("@ID", inv.InvoiceID);
                            // Each batch gets up to 200 seconds before the command times out.
                            cmd.CommandTimeout = 200;
                            conn2.Open();
                            // The transaction is started after Open and attached to the command
                            // before it runs, so all seven deletes commit together or not at all.
                            using (var tx = conn2.BeginTransaction())
                            {
                                cmd.Transaction = tx;
                                cmd.ExecuteNonQuery();
                                tx.Commit();
                            }
                        }
                        // The counter is incremented only after Commit returns, so deleted plus
                        // errors always equals the number of invoices processed so far.
                        deleted++;
                        tbOutputGeneral.AppendText(string.Format("  ({0}/{1}) InvoiceID {2} deleted.\r\n", showN, n, inv.InvoiceID));
                    }
                    catch (Exception ex)
                    {
                        // Any exception from this invoice's batch is counted and logged with its
                        // message, and the loop continues with the next ID.
                        errors++;
                        tbOutputGeneral.AppendText(string.Format("  ({0}/{1}) InvoiceID {2} ERROR: {3}\r\n", showN, n, inv.InvoiceID, ex.Message));
                    }
                    // showN is one-based, so after the third of 10 invoices the bar, label and
                    // button all read 3 of 10; Math.Min keeps Value from exceeding Maximum.
                    progressBarCopyInvoices.Value = Math.Min(showN, progressBarCopyInvoices.Maximum);
                    lblCopyInvoicesProgress.Text = string.Format("{0:N0} / {1:N0}", showN, n);
                    btnDeleteInvoices.Text = $"{showN} / {n}";
                    Application.DoEvents();
                }

                // The summary is reached only when the loop finishes; an exception outside the
                // per-invoice try skips it and goes straight to finally.
                tbOutputGeneral.AppendText($"\r\nDelete completed. Deleted: {deleted}, Errors: {errors}\r\n");
                MessageBox.Show($"Delete completed.\r\nDeleted: {deleted}\r\nErrors: {errors}");
            }
            finally
            {
                // Runs on both success and failure, hiding the progress controls, restoring the
                // button caption that the loop overwrote, and closing the activity indicator.
                progressBarCopyInvoices.Visible = false;
                lblCopyInvoicesProgress.Visible = false;
                btnDeleteInvoices.Text = "Delete Invoices";
                loader.Close();
            }
        }
    }
}
