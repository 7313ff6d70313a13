/*
 * Adds lab-report and transaction-utility handlers to the TransactionDetail control, all working
 * on Session.Invoice and the dgvTransactions grid. Preparing a lab report runs three awaited
 * server steps in order, then downloads the resulting PDF into a per-client, per-day temp folder
 * and opens it in the embedded PDFViewer or through the shell. Two menu handlers ask the server to
 * duplicate the current invoice, reload the copy in a new DatabaseContext, reset its fields, give
 * it a new type and number, and switch the view to it. The remaining handlers copy grid rows to
 * the clipboard as tab-separated text, copy selected values to other sample groups, reset QC and
 * value fields, and save browser text to a temp file.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Windows.Forms;
using System.Diagnostics;
using System.ComponentModel;
using Brimemex.Core.API;
using Brimemex.Core.Classes;
using Brimemex.Core.Entities;
using Spire.Xls;
using Label = System.Windows.Forms.Label;
using System.Net;
using System.Text.RegularExpressions;
using System.IO;
using Brimemex.Core.Forms;
using Brimemex.Transactions.Classes;
using System.Diagnostics.Eventing.Reader;

namespace Brimemex.Transactions.Controls
{
    public partial class TransactionDetail : UserControl
    {

        /// <summary>
        /// The order matters: interface results are imported by invoice number before the
        /// calculation runs by invoice ID, so the calculation sees the imported values, and the
        /// report is built last. What CreateReportFromTemplate returns chooses the branch. Null,
        /// empty or the literal error marker stop the handler, a .docx URL is opened by the shell,
        /// and anything else is downloaded as a PDF.
        /// </summary>
        private async void btnPrepareLabReport_Click(object sender, EventArgs e)
        {
            // The indicator stays up across all three server calls and is hidden on the failure
            // exits and after the download.
            ActivityIndicator activity = new ActivityIndicator();
            activity.Show();
            activity.SetText("Importing Interface Results...");
            await Core.API.Laboratory.SyncInterfaceResults(Session.Invoice.InvoiceNumber);

            activity.SetText("Calculating...");
            await Core.API.Laboratory.Calculate(Session.Invoice.InvoiceID);

            activity.SetText("Creating Report...");
            var downloadUrl = await CreateReportFromTemplate();

            // A null URL means no report was produced, so the handler hides the indicator, resets
            // the cursor and returns without showing a message.
            if (downloadUrl == null)
            {
                activity.Hide();
                this.Cursor = Cursors.Default;
                return;
            }

            // An empty string or the exact text "Error: Check log file" is the second failure
            // form, and it is handled the same way as null.
            if (downloadUrl == "" || downloadUrl == "Error: Check log file")
            {
                activity.Hide();
                this.Cursor = Cursors.Default;
                return;
            }

            // A .docx result is handed to the shell's default handler by URL, and no local copy is
            // made.
            if (downloadUrl.EndsWith(".docx"))
            {
                Process.Start(downloadUrl);
                return;
            }


            string tempPath = System.IO.Path.GetTempPath();

            // Removes every character outside ASCII letters and digits, so "Acme & Sons, Ltd."
            // becomes "AcmeSonsLtd". The name segments then hold no spaces, separators or
            // punctuation.
            Regex rgx = new Regex("[^a-zA-Z0-9]");
            string invoiceNumber = rgx.Replace(FormatNull(Session.Invoice.InvoiceNumber), "");
            string companyName = rgx.Replace(Brimemex.Core.Entities.Session.Setting.Company.DisplayName, "");
            string fileClientName = rgx.Replace(Session.Invoice.Client.CompanyName, "");

            // Only spaces are removed from the transaction type description, and its other
            // characters are kept in the file name.
            string transactionType = FormatNull(Session.Invoice.TransactionType.Description).Replace(" ", "");

            // The "ddMMMyyyy-HHmmss" timestamp makes each file name unique to the second, while
            // fileDate ("dddd dd MMMM", weekday plus day and month name) names the folder that
            // groups one day's reports.
            string nowDateTime = DateTime.Now.ToString("ddMMMyyyy-HHmmss");
            string fileDate = DateTime.Now.ToString("dddd dd MMMM");
            // GetTempPath ends with a separator, so plain concatenation works. The result has the
            // form "<temp>Client <weekday dd Month>\Company-Type-Invoice-<timestamp>.pdf".
            string tempFullFilePath = tempPath + fileClientName + " " + fileDate + "\\" + companyName + "-" + transactionType + "-" + invoiceNumber + "-" + nowDateTime + ".pdf";
            string tempPDFDirectory = System.IO.Path.GetDirectoryName(tempFullFilePath);

            // Creates the client/day folder if it is missing and does nothing if it already
            // exists, so the download always has a target directory.
            Directory.CreateDirectory(tempPDFDirectory);
            WebClient webClient = new WebClient();
            string directoryName = System.IO.Path.GetDirectoryName(tempFullFilePath);


            // DownloadFile is synchronous, so the UI thread waits here until the PDF is fully on
            // disk. Both open paths below read this local file.
            webClient.DownloadFile(downloadUrl, tempFullFilePath);

            //end of waiting now

                activity.Hide();

                // When this ends true, the PDF is shown in the embedded viewer. Otherwise the
                // local file is opened by the shell.
                bool openFileDirectly = false;

            // Only a session with a Developer profile whose UseEmbeddedPDFViewer is set turns on
            // the embedded viewer. Every other session uses the shell.
            if (Session.Developer != null)
            {
                if (Session.Developer.UseEmbeddedPDFViewer != null)
                {
                    if (Session.Developer.UseEmbeddedPDFViewer)
                    {
                        openFileDirectly = true;
                    }
                }
            }

            if (openFileDirectly)
                {
                    // The viewer gets both the remote URL and the downloaded bytes with their
                    // local path, and ShowDialog blocks until it is closed.
                    PDFViewer viewer = new PDFViewer();

                    viewer.AzureUrl = downloadUrl;

                    //load the temporary file back into the viewer so it can work with the local file

                    byte[] bArray = File.ReadAllBytes(tempFullFilePath);

                    viewer.LoadPdf(bArray, Session.Invoice.InvoiceNumber, tempFullFilePath);
                    viewer.ShowDialog();
                }
                else
                {
                    Process.Start(tempFullFilePath);
                }
         }


        /// <summary>
        /// Asks for confirmation with No as the default button. It then has the server duplicate
        /// the current invoice and turns the copy into a REC document with cleared details, a fresh
        /// owner and timestamps, and a newly assigned number.
        /// </summary>
        private async void createRecurringInvoiceFromCurrentDocumentToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DialogResult result = MessageBox.Show("You are about to create a Recurring Invoice from the current Document.\r\n\r\nAre you sure?", 
                "Recurring Invoice", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
            
            if (result == DialogResult.Yes)
            {
                // A single context tracks the source invoice, the copy, the client and the
                // affiliate, so each SaveChangesAsync persists every edit made on them.
                var db = new DatabaseContext();

                //first create a copy of the current Invoice
                var _invoice = await db.Invoices.FindAsync(Session.Invoice.InvoiceID);

                Int64 newInvoiceID = -1;

                // DuplicateSimple returns the new invoice ID as text. A reply that does not parse
                // as Int64 goes to the "Unable to duplicate document" exit.
                if (Int64.TryParse(await Core.API.Laboratory.DuplicateSimple(_invoice.InvoiceID, _invoice.Affiliate.AffiliateID, 
                    _invoice.TransactionDate, Session.Company.CompanyID, _invoice.Client.ClientID), out newInvoiceID))
                {
                    //great now we'll just load it up

                    var invoice = await db.Invoices.FindAsync(newInvoiceID);
                    // Client and affiliate are loaded from the source invoice's IDs and attached
                    // to the copy so it points at the same parties.
                    var client = await db.Clients.FindAsync(_invoice.Client.ClientID);
                    var affiliate = await db.Affiliates.FindAsync(_invoice.Affiliate.AffiliateID);

                    //now update the bits that need changing - i.e.
                    //The Client
                    //The Affiliate
                    //date created
                    //date updated
                    //transaction type

                    if (invoice != null)
                    {

                        // Bank and contact snapshot text, description and shift are blanked. The
                        // copy is marked as not a template and is attributed to the current user
                        // and time.
                        invoice.Client = client;
                        invoice.Affiliate = affiliate;
                        invoice.AffiliateBankDetails = "";
                        invoice.AffiliateContactDetails = "";
                        invoice.Description = "";
                        invoice.Shift = "";
                        invoice.IsTemplate = false;
                        invoice.CreatedAt = DateTime.Now;
                        invoice.UpdatedAt = DateTime.Now;
                        invoice.CreatedBy = Session.User.UserName;

                        //now set the transaction type to REC

                        invoice.TransactionType = await db.TransactionTypes.FirstOrDefaultAsync(t => t.Code == "REC");

                        // The first save persists the reset fields and the REC type before
                        // numbering, because numbering reads TransactionType.Code. If no REC type
                        // exists, TransactionType is null and reading Code throws.
                        await db.SaveChangesAsync();

                        // From here on, Session.Invoice refers to the new copy instead of the
                        // source document.
                        Session.Invoice = invoice;

                        //assign the next number

                        var settings = (from s in db.Settings where s.Company.CompanyID == Brimemex.Core.Entities.Session.Company.CompanyID select s).SingleOrDefault();

                        if (settings != null)
                        {
                            Brimemex.Transactions.Classes.Invoice.AssignNextInvoiceNumber(settings, invoice, invoice.TransactionType.Code);
                        }


                        // AssignPattern's string becomes the final invoice number, and the second
                        // save stores it along with any counter change made by
                        // AssignNextInvoiceNumber.
                        invoice.InvoiceNumber = await Brimemex.Core.Classes.Invoice.AssignPattern(invoice, null);

                        await db.SaveChangesAsync();


                        // Metadata, contact assignment and group status run only after both saves,
                        // because they work from the saved invoice and its ID.
                        await Brimemex.Transactions.Classes.Invoice.UpdateInvoiceMetaData(invoice.InvoiceID);


                        Brimemex.Transactions.Classes.Invoice.AssignContactToInvoice(invoice);


                        await Brimemex.Transactions.Classes.Transaction.AddTransactionGroupStatus(Session.Company.CompanyID, client.ClientID, 
                            invoice.InvoiceID, Session.User.UserName);


                        // A new hidden TransactionDetail replaces the current view through
                        // SetControl, with the status text shown to the user.
                        var loadControl = new TransactionDetail();
                        loadControl.Visible = false;
                        SetControl(loadControl, "Recurring Invoice Created");
                        return;
                    }

                    // The duplicate parsed but could not be found in this context, so the heading
                    // is cleared and an error is shown.
                    lblHeading.Text = "";
                    System.Windows.Forms.MessageBox.Show("Unable to create Recurring Invoice. " + result.ToString());
                    return;
                }

                lblHeading.Text = "";
                System.Windows.Forms.MessageBox.Show("Unable to duplicate document. " + result.ToString());
                return;
            }
        }


        /// <summary>
        /// Follows the same duplicate-and-renumber flow as the recurring handler. The differences
        /// are that the copy is marked IsProforma, gets the PRO type and a red flag, has its
        /// description set to "To be Invoiced", and has its transactions localised after the first
        /// save.
        /// </summary>
        private async void createProformaInvoiceFromRecurringInvoiceToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DialogResult result = MessageBox.Show("You are about to create a Proforma Invoice from the current Document.\r\n\r\nAre you sure?",
                "Proforma Invoice", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);

            if (result == DialogResult.Yes)
            {
                var db = new DatabaseContext();

                //first create a copy of the current Invoice
                var _invoice = await db.Invoices.FindAsync(Session.Invoice.InvoiceID);

                Int64 newInvoiceID = -1;

                if (Int64.TryParse(await Core.API.Laboratory.DuplicateSimple(_invoice.InvoiceID, _invoice.Affiliate.AffiliateID,
                    _invoice.TransactionDate, Session.Company.CompanyID, _invoice.Client.ClientID), out newInvoiceID))
                {
                    //great now we'll just load it up

                    var invoice = await db.Invoices.FindAsync(newInvoiceID);
                    var client = await db.Clients.FindAsync(_invoice.Client.ClientID);
                    var affiliate = await db.Affiliates.FindAsync(_invoice.Affiliate.AffiliateID);

                    //now update the bits that need changing - i.e.
                    //The Client
                    //The Affiliate
                    //date created
                    //date updated
                    //transaction type

                    if (invoice != null)
                    {

                        invoice.Client = client;
                        invoice.Affiliate = affiliate;
                        invoice.AffiliateBankDetails = "";
                        invoice.AffiliateContactDetails = "";
                        invoice.Description = "To be Invoiced";
                        invoice.Shift = "";
                        invoice.IsTemplate = false;
                        invoice.CreatedAt = DateTime.Now;
                        invoice.UpdatedAt = DateTime.Now;
                        invoice.CreatedBy = Session.User.UserName;
                        invoice.IsProforma = true;

                        //now set the transaction type to PRO

                        invoice.TransactionType = await db.TransactionTypes.FirstOrDefaultAsync(t => t.Code == "PRO");

                        // The flag colour is stored as an "R, G, B" string.
                        invoice.FlagColor = "231, 64, 51"; //RED

                        await db.SaveChangesAsync();



                        // LocaliseTransactions takes only the invoice ID, so it runs after the
                        // first save so that the stored copy already carries the PRO type and the
                        // new client.
                        await Brimemex.Transactions.Classes.Invoice.LocaliseTransactions(invoice.InvoiceID);

                        Session.Invoice = invoice;

                        //assign the next number

                        var settings = (from s in db.Settings where s.Company.CompanyID == Brimemex.Core.Entities.Session.Company.CompanyID select s).SingleOrDefault();

                        if (settings != null)
                        {
                            Brimemex.Transactions.Classes.Invoice.AssignNextInvoiceNumber(settings, invoice, invoice.TransactionType.Code);
                        }


                        invoice.InvoiceNumber = await Brimemex.Core.Classes.Invoice.AssignPattern(invoice, null);

                        await db.SaveChangesAsync();


                        await Brimemex.Transactions.Classes.Invoice.UpdateInvoiceMetaData(invoice.InvoiceID);

                            Brimemex.Transactions.Classes.Invoice.AssignContactToInvoice(invoice);


                        await Brimemex.Transactions.Classes.Transaction.AddTransactionGroupStatus(Session.Company.CompanyID, client.ClientID, 
                            invoice.InvoiceID, Session.User.UserName);

                        var loadControl = new TransactionDetail();
                        loadControl.Visible = false;
                        SetControl(loadControl, "Proforma Invoice Created");
                        return;
                    }

                    lblHeading.Text = "";
                    System.Windows.Forms.MessageBox.Show("Unable to create Proforma Invoice. " + result.ToString());
                    return;
                }

                lblHeading.Text = "";
                System.Windows.Forms.MessageBox.Show("Unable to duplicate document. " + result.ToString());
                return;
            }
        }

        /// <summary>
        /// Reloads the invoice's non-deleted transactions, sorted by Group and then DisplayOrder,
        /// rebinds the grid to them, and copies every grid row to the clipboard as seven
        /// tab-separated columns.
        /// </summary>
        private async void exportLaboratoryCalculationsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var db = new DatabaseContext();



            await db.Transactions
                .Where(item => item.Invoice.InvoiceID == Session.Invoice.InvoiceID && !item.IsDeleted)
                .OrderBy(item => item.Group)
                .ThenBy(t => t.DisplayOrder)
                .LoadAsync();

            // Local holds exactly the entities loaded above, and its binding list keeps the grid
            // in step with the context's tracked rows.
            var transactionBindingList = db.Transactions.Local.ToBindingList();
            bs.DataSource = transactionBindingList;

            dgvTransactions.DataSource = bs;
            dgvTransactions.ClearSelection();


            // The header order must match the order in which the cells are read below, so the
            // pasted columns line up.
            string lettersCopied = "Sample\tCode\tDescription\tValue\tUnit\tQC\tCalculation\r\n";

            foreach (DataGridViewRow row in dgvTransactions.Rows)
            {
                int rowNum = row.Index;
                // Each cell is passed through ParseNull and trimmed, so empty cells become empty
                // strings. A row then reads like "S1\tCU\tCopper\t12.5\tppm\t\t...\r\n".
                string sample = ParseNull(dgvTransactions["Group", rowNum].Value).Trim();
                string tranCode = ParseNull(dgvTransactions["BillableItemCode", rowNum].Value).Trim();
                string desc = ParseNull(dgvTransactions["Description", rowNum].Value).Trim();
                string value = ParseNull(dgvTransactions["Value", rowNum].Value).Trim();
                string unit = ParseNull(dgvTransactions["UnitOfMeasure", rowNum].Value).Trim();
                string qc = ParseNull(dgvTransactions["QualityControl", rowNum].Value).Trim();
                string calc = ParseNull(dgvTransactions["Calculation", rowNum].Value).Trim();

                lettersCopied += (sample + "\t" + tranCode + "\t" + desc + "\t" + value + "\t" + unit + "\t" + qc + "\t" + calc + "\r\n");

            }

            // Because of the header, the text is never empty even when the grid has no rows.
            Clipboard.SetText(lettersCopied);

            MessageBox.Show("Transactions copied to the clipboard");
        }

        private void menuToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Confirms with No as the default button. It then resets QC and value fields through
        /// ResetQCsandValues only for temporary super users, and everyone else gets a refusal
        /// message.
        /// </summary>
        private async void resetQCAndValueFieldsToolStripMenuItem_Click(object sender, EventArgs e)
        {

            DialogResult dialogResult = System.Windows.Forms.MessageBox.Show("You are about to reset the Value and QC fields to empty fields. Are you sure?", 
                "Update Transactions",
                   System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question,
                   System.Windows.Forms.MessageBoxDefaultButton.Button2);
            if (dialogResult != System.Windows.Forms.DialogResult.Yes)
            {
                return;
            }

            if (Brimemex.Core.Entities.Session.IsTemporarySuperUser)
            {
                await ResetQCsandValues(dgvTransactions);

            }
            else
            {
                MessageBox.Show("This function is limited to Temporary Super Users!");
            }
        }

        private void btnDownloadText_Click(object sender, EventArgs e)
        {

            // Searches the selected tab recursively for a control named "webBrowser". A missing
            // control or an unloaded document makes the handler do nothing.
            WebBrowser browserOnCurrentTab = tcTransactions.SelectedTab.Controls.Find("webBrowser", true).FirstOrDefault() as WebBrowser;


            if (browserOnCurrentTab != null)
            {

                if (browserOnCurrentTab.Document != null)
                {


                    var doc = browserOnCurrentTab.Document;

                    string newLine = "";

                    // Collects the inner text of each BODY element with tabs removed.
                    foreach (HtmlElement item in doc.All)
                    {
                        if (item.TagName.ToUpper() == "BODY")
                        {
                            var text = item.InnerText;

                            newLine += text.Replace("\t", "");

                        }
                    }

                    // Shortens blank-line runs in two passes. Four CRLFs become two, and a run of
                    // five becomes three after the first pass and two after the second. Runs
                    // longer than that can still keep extra blank lines.
                    newLine = newLine.Replace("\r\n\r\n\r\n\r\n", "\r\n\r\n");
                    newLine = newLine.Replace("\r\n\r\n\r\n", "\r\n\r\n");


                    // A random name in the temp folder with a .txt extension lets the shell open
                    // the file in the default text editor.
                    string tempFileName = System.IO.Path.GetRandomFileName();
                    string fullPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), tempFileName + ".txt");
                    File.WriteAllText(fullPath, newLine);

                    Process.Start(fullPath);


                }
            }
        }

        private void lblHeading_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Builds two tab-separated lines for a report template: descriptions first, then codes.
        /// Rows coded HEA, SECTIONSTART or SECTIONEND are skipped. Rows CU/Copper and ZN/Zinc give
        /// "Copper\tZinc\t\r\nCU\tZN\t", each line ending in a trailing tab.
        /// </summary>
        private void exportCodesForReportTemplateToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string desc = "";
            string code = "";

            foreach (DataGridViewRow row in dgvTransactions.Rows)
            {
                int rowNum = row.Index;
                string tranCode = ParseNull(dgvTransactions["BillableItemCode", rowNum].Value).Trim();
                string tranDesc = ParseNull(dgvTransactions["Description", rowNum].Value).Trim();

                if (!(new[] { "HEA", "SECTIONSTART", "SECTIONEND" }).Contains(tranCode) )
                {
                    code += (tranCode + "\t");
                    desc += (tranDesc + "\t");
                }


            }

                // With no qualifying rows the text is just "\r\n", which is still non-empty.
                Clipboard.SetText(desc + "\r\n" + code);

                MessageBox.Show("Codes and descriptions copied to the clipboard. Use this in a new Excel Template. Enable the RowRepeater option");
        }

        private async void exportTokensToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Call the function to create the report
            await Brimemex.Transactions.Classes.Transaction.CreateTokenReport(Session.Invoice.InvoiceID, lblEntityStatus);

        }

        /// <summary>
        /// Records the values of the selected rows by billable code and finds every other sample
        /// group on the invoice. After confirmation it writes each recorded value into the
        /// same-coded, non-deleted transactions of those groups.
        /// </summary>
        private async void copyValuesToOtherToolStripMenuItem_Click(object sender, EventArgs e)
        {

            var db = new DatabaseContext();

            Dictionary<string, string> transactionValues = new Dictionary<string, string>();

            DataGridViewSelectedRowCollection selectedRows = dgvTransactions.SelectedRows;
            foreach (DataGridViewRow row in selectedRows)
            {
                int selectedRowIndex = row.Index;
                // The cast requires the TransactionID cell to hold a boxed long, and any other
                // value throws here.
                long selectedTranID = (long)dgvTransactions["TransactionID", row.Index].Value;

                var currentTransaction = await db.Transactions.FindAsync(selectedTranID);
                if (currentTransaction != null)
                {
                    // Billable codes become dictionary keys. If two selected rows share the same
                    // code, the later row's value is kept.
                    transactionValues[currentTransaction.BillableItemCode] = currentTransaction.Value;

                    // Each row whose transaction was found is deselected in the grid once its
                    // value has been recorded.
                    dgvTransactions.Rows[selectedRowIndex].Selected = false;
                }
                

            }

           
            // Target groups exclude the current tab's group and the fixed SampleTemplate, System
            // and General groups, so values are copied only into other real samples.
            var uniqueGroups = await db.Transactions
                    .Where(t => t.Invoice.InvoiceID == Session.Invoice.InvoiceID
                    && (t.Group != SelectedTabTag && t.Group != "SampleTemplate" && t.Group != "System" && t.Group != "General") && !t.IsDeleted)
                    .Select(t => t.Group)
                    .Distinct()
                    .ToListAsync();

            if (uniqueGroups == null)
                return;

            // Convert the List<string> uniqueGroups to a single string separated by commas
            string concatenatedGroups = string.Join(",", uniqueGroups);

            // Convert the List<string> transactionValues.Keys to a single string separated by commas
            string concatenatedCodes = string.Join(",", transactionValues.Keys);

            // The singular "value" is used only when exactly one distinct code was recorded.
            string word = "values";
            
            if (transactionValues.Count == 1)
                word = "value";

            DialogResult res = System.Windows.Forms.MessageBox.Show(
                $"You are about to copy {selectedRows.Count} {word} ({concatenatedCodes}) from {SelectedTabTag} to the other Samples " +
                $"({concatenatedGroups}).\r\n\r\nThis will update the Value, Created At and Created By records\r\n\r\nAre you sure?", 
                "Update Sample Transactions",
                System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question,
                System.Windows.Forms.MessageBoxDefaultButton.Button2);

            if (res != System.Windows.Forms.DialogResult.Yes)
                return;

            //do the work

            int updateCounter = 0;

            // Codes {CU:"12", ZN:"4"} applied to groups S2 and S3, each holding CU and ZN, give
            // four updates and the message "Updated 4 values in 2 Samples".
            foreach (var group in uniqueGroups)
            {
                // Process or copy values for the current group
                var tranInGroup = await db.Transactions
                    .Where(t => t.Invoice.InvoiceID == Session.Invoice.InvoiceID
                    && t.Group == group && !t.IsDeleted)
                    .ToListAsync();

                foreach (var transactionGroup in tranInGroup)
                {
                    //tran is the each of the group transactions
                    foreach (KeyValuePair<string,string> copiedTran in transactionValues)
                    {
                        if (transactionGroup.BillableItemCode == copiedTran.Key)
                        {
                            //perform the copy
                            transactionGroup.Value = copiedTran.Value;
                            transactionGroup.UpdatedAt = DateTime.Now;
                            transactionGroup.UpdatedBy = Session.User.UserName;
                            // Saving after each match means updates already made stay stored if a
                            // later save fails.
                            await db.SaveChangesAsync();

                            updateCounter++;

                        }
                    }

                }

            }


            System.Windows.Forms.MessageBox.Show(
                string.Format("Updated {0} {1} in {2} Samples", updateCounter, word, uniqueGroups.Count));



        }
    }
}
