/*
 * Bills storage, runs bulk import and delete sequences, rebuilds transaction-group records and
 * loads client contacts from the clipboard, all as event handlers on the import form. The storage
 * handler asks for confirmation and an affiliate, creates one batch, groups the affiliate's
 * billable straws by client and raises one invoice per client with a single storage line. The
 * import handlers call routines declared elsewhere on this partial form in a fixed order, each
 * awaited before the next starts. Many steps read or overwrite shared Session fields (company,
 * affiliate, client, transaction type, invoice), so the order of calls matters.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.SqlClient;
using System.Linq;
using System.Windows.Forms;
using Brimemex.Core.Classes;
using Brimemex.Core.Entities;
using Brimemex.Transactions.Classes;
using Helpers = Brimemex.Core.Classes.Helpers;
using Invoice = Brimemex.Core.Entities.Invoice;
using Straw = Brimemex.Core.Entities.Straw;
using Transaction = Brimemex.Transactions.Classes.Transaction;

namespace Brimemex.DataImport.Forms
{
    public partial class DataImport : Form
    {
        /// <summary>
        /// Creates one storage invoice per client for the chosen date, priced from the E1 billable
        /// item and the straw's specie storage cost.
        /// </summary>
        private async void btnAddStorage_Click(object sender, EventArgs e)
        {
            // Formatting to midnight and parsing back drops the time of day, so 14:35 on a day
            // becomes 00:00:00 of that day.
            var date = DateTime.Parse(dtStorageTransactionDate.Value.ToString("yyyy-MM-dd 00:00:00"));

            // Button2 (No) is the default, so pressing Enter cancels.
            if (MessageBox.Show(
                    $"You are about to add storage Invoices for {date} to the Affiliate selected in the next step based on the total straws under code 'B' and in storage.\r\n\r\nAre you sure {Session.User.DisplayName}?",
                    "Confirmation Required", MessageBoxButtons.YesNo, MessageBoxIcon.Question,
                    MessageBoxDefaultButton.Button2) == DialogResult.Yes)
            {
                // The handler continues only when this returns true, and then reads the affiliate
                // from Session.Affiliate.
                if (await Brimemex.Core.Classes.Affiliate.SelectAffiliate(true))
                {
                    var db = new DatabaseContext();
                    // With automatic change detection off, SaveChangesAsync does not scan tracked
                    // entities for property edits unless they are change-tracking proxies; newly
                    // added entities such as the batch are still inserted.
                    db.Configuration.AutoDetectChangesEnabled = false;
                    db.Configuration.ValidateOnSaveEnabled = false;

                    var company = await db.Companies.FindAsync(Session.Company.CompanyID);
                    var affiliate = await db.Affiliates.FindAsync(Session.Affiliate.AffiliateID);

                    // The batch gets a new upper-case GUID as its reference, so repeated runs
                    // never share one.
                    var batch = new Batch
                    {
                        Description = "Automated Storage added for " + affiliate.CompanyName,
                        BatchReference = System.Guid.NewGuid().ToString("").ToUpper(),
                        IsInvoice = true,
                        Company = company,
                        CreatedBy = Session.User.DisplayName,
                        Affiliate = affiliate
                    };

                    // The batch is saved before any invoice is created so it already exists when
                    // the invoices are linked to it.
                    db.Batches.Add(batch);
                    await db.SaveChangesAsync();

                    // Billable straws belong to this company and affiliate, have storage code B, a
                    // positive InStorage count, and are neither on hold nor deleted; ToList runs
                    // the query once so later grouping happens in memory.
                    var billableStraws = db.Straws
                        .Where(s => s.Company.CompanyID == company.CompanyID)
                        .Where(s => s.Affiliate.AffiliateID == affiliate.AffiliateID)
                        .Where(s => s.StorageCode == "B")
                        .Where(s => s.InStorage > 0)
                        .Where(s => s.IsOnhold == false)
                        .Where(s => s.IsDeleted == false)
                        .ToList();
                    // Counts straw rows, not units; it is used only for the progress text.
                    var total = billableStraws.Count();
                    var counter = 0;

                    // Distinct compares entity references; within one context each client row is a
                    // single object, so this yields one entry per client.
                    var invoiceClientGroups = billableStraws.Select(bc => bc.Client).Distinct();

                    decimal totalStorage = 0;
                    decimal totalInStorage = 0;
                    var clientCounter = 0;
                    var totalClients = invoiceClientGroups.Count();
                    foreach (var client in invoiceClientGroups)
                    {
                        // Straws with no client are skipped, so their InStorage is not added to
                        // either total.
                        if (client == null) continue;
                        Session.Client = client;
                        // Assignment replaces the log, so only the current client's lines stay
                        // visible.
                        tbLog.Text = "ClientNumber: " + client.ClientNumber + "\r\n";
                        clientCounter++;

                        IEnumerable<Straw> clientStraws =
                            billableStraws.Where(cs => cs.Client == client);

                        // Declared per client but reused across that client's straws, so a straw
                        // that resolves no specie leaves the previous values in place.
                        Subject subject = null;
                        Breed breed = null;
                        Specie specie = null;

                        // SingleOrDefault throws if more than one transaction type has code INV.
                        TransactionType transactionType =
                            db.TransactionTypes.SingleOrDefault(t => t.Code == "INV");
                        Session.TransactionType = transactionType;

                        // Passes the chosen date for both date arguments and the batch created
                        // above.
                        Invoice invoice = await Transactions.Classes.Invoice.CreateNewInvoice("", true, batch, date, date, company.CompanyID,
                            affiliate.AffiliateID, transactionType.TransactionTypeID, client.ClientID,
                            Session.User.DisplayName);

                        // The same context returns the same tracked E1 object for every client, so
                        // an Amount set while processing one client carries over to the next
                        // client until overwritten.
                        var billableItem = db.BillableItems
                            .SingleOrDefault(b => b.Code == "E1" && b.Company.CompanyID == company.CompanyID && !b.IsDeleted);
                        decimal inStorageTotal = 0;
                        foreach (var straw in clientStraws)
                        {
                            counter++;
                            tbLog.Text += string.Format("StrawID: {0} ({1})\r\n", straw.StrawID, counter );
                            gbMain.Text =
                                $"Adding E1 Storage Cost Invoices for Straw Bundle {counter}/{total} and Client {clientCounter}/{totalClients}";
                            // Walks straw to subject to breed to specie; the unit price is
                            // overwritten by each straw that resolves, so the whole client is
                            // billed at the rate of the last such straw. Example: straws of
                            // species costing 10 then 15 bill all units at 15.
                            if (straw.Subject != null)
                            {
                                subject = db.Subjects.FirstOrDefault(s => s.SubjectID == straw.Subject.SubjectID);
                                if (subject != null && subject.Breed != null)
                                {
                                    breed = db.Breeds.FirstOrDefault(b => b.BreedID == subject.Breed.BreedID);
                                    if (breed != null && breed.Specie != null)
                                    {
                                        specie =
                                            db.Species.FirstOrDefault(s => s.SpecieID == breed.Specie.SpecieID);
                                        if (specie != null)
                                        {
                                            billableItem.Amount = specie.StorageCost;
                                        }
                                    }
                                }
                            }

                            // Adds to both the per-client quantity and the run-wide quantity
                            // reported at the end.
                            inStorageTotal += straw.InStorage;
                            totalInStorage += straw.InStorage;
                        }

                        // Example: Amount 12.50 and inStorageTotal 40 add 500 to the running
                        // value.
                        totalStorage += billableItem.Amount * inStorageTotal;

                        // One line per client, with the summed InStorage as quantity and the E1
                        // item as the priced item.
                        await Transactions.Classes.Invoice.AddItem(billableItem, inStorageTotal, "", true, null, company.CompanyID, affiliate.AffiliateID,
                            client.ClientID, invoice.InvoiceID, transactionType.TransactionTypeID,
                            Session.User.DisplayName);

                        await db.SaveChangesAsync();

                        // Totals are recalculated after the line is saved and the result is kept
                        // in Session.Invoice.
                        Session.Invoice = await Transactions.Classes.Invoice.CalculateInvoiceTotals(invoice, true);
                    }

                    // counter is the number of straws processed, totalStorage the summed line
                    // values and totalInStorage the summed InStorage quantity.
                    MessageBox.Show($"Done adding {counter} storage invoices for {affiliate.Name} with total value R{totalStorage} and {totalInStorage} billable straws");
                }
            }
        }

        /// <summary>
        /// Runs the straw, bull, movement and note imports in sequence; each routine is awaited, so
        /// the next one starts only after the previous one finishes.
        /// </summary>
        private async void btnImportStrawsBulls_Click(object sender, EventArgs e)
        {
            await Button6_Click(null, null);
            await button1_Click();
            await StrawMovementAsync();
            await NoteImport();
            await StrawNotesAsync();
            tbLog.Text += $"Done at " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        }

        private async void btnDeleteStorage_Click(object sender, EventArgs e)
        {
            // Collects invoice IDs of auto-created transactions in the hard-coded batch into a
            // temporary table, then deletes those transactions before the invoices they point to,
            // so the temporary table keeps the IDs available after the transaction rows are gone.
            await Helpers.SQLQuery(
                    "" +
                    "SELECT Invoice_InvoiceID " +
                    "INTO #tmp " +
                    "FROM [BrimemexCore].[dbo].[Transactions] " +
                    "WHERE IsAutocreated = 1 " +
                    "AND Batch_BatchID = 196;" +

                    "DELETE FROM [BrimemexCore].[dbo].[Transactions] " +
                    "WHERE Invoice_InvoiceID IN (SELECT Invoice_InvoiceID FROM #tmp);" +

                    "DELETE FROM [BrimemexCore].[dbo].[Invoices] " +
                    "WHERE InvoiceID IN (SELECT Invoice_InvoiceID FROM #tmp);"
                );

            MessageBox.Show("Done");
        }

        /// <summary>
        /// Performs no action.
        /// </summary>
        private void btnRent_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Runs only the note import.
        /// </summary>
        private async void button2_Click(object sender, EventArgs e)
        {
            await NoteImport();
        }

        /// <summary>
        /// Clears previously imported data and re-imports it: transactions are deleted before
        /// invoices because they reference them, then invoices and transactions are imported before
        /// straw-related data is cleared and reloaded.
        /// </summary>
        private async void button2_Click_1(object sender, EventArgs e)
        {
            tbLog.Text += $"Started at " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "\r\n";
            await Helpers.SQLQuery(
                    "DELETE FROM Transactions WHERE IsImported = 1;"
                );

            await Helpers.SQLQuery(
                "DELETE FROM Invoices WHERE IsImported = 1;"
            );
            await InvoiceImport();
            await btnTransactionsImport_Click(null, null);
            tbLog.Text += $"Invoices and Transactions done at " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "\r\n";

            await Helpers.SQLQuery(
                "DELETE FROM Notes WHERE IsImported = 1"
            );

            await Helpers.SQLQuery(
                "DELETE FROM StrawMovements WHERE IsImported = 1"
            );

            // Imported straws for affiliate 6 are kept; every other imported straw is removed
            // before the straw imports run again.
            await Helpers.SQLQuery(
                "DELETE FROM Straws WHERE IsImported = 1 AND Affiliate_AffiliateID <> 6"
            );

            // The same import sequence as the bulk straw handler, except that straw notes are not
            // imported here.
            await Button6_Click(null, null);
            await button1_Click();
            await StrawMovementAsync();
            await NoteImport();
            tbLog.Text += $"Done at " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        }

        private void btnImportBotanicalTestss_Click(object sender, EventArgs e)
        {
        }

        private async void button4_Click_1(object sender, EventArgs e)
        {
            // Runs only the straw notes import.
            await StrawNotesAsync();
        }

        private async void button5_Click_1(object sender, EventArgs e)
        {
            // Passes the trimmed trigger code text to the travel fee import.
            await ImportTravelFees(tbTriggerCode.Text.Trim());
        }

        private async void btnCreateTransactionGroups_Click(object sender, EventArgs e)
        {
            // Nothing runs unless the user confirms.
            if(Helpers.ConfirmRequest()) 
            {
                var db = new DatabaseContext();
                // The seventh argument is milliseconds, so the cutoff falls 59 ms past 23:59:59;
                // invoices before it are archived here, and the companion handler takes those at
                // or after it, so together they cover every invoice of the company.
                DateTime cutoff = new DateTime(2021, 08, 25, 23, 59, 59, 59);
                // Loads all matching invoices up front so the count for the progress label is
                // known.
                var invoices = await db.Invoices.Where(i => i.Company.CompanyID == Session.Company.CompanyID && i.CreatedAt < cutoff ).ToListAsync();
                int count = invoices.Count;
                int counter = 0;

                foreach(var i in invoices)
                {
                    counter++;
                    lblFenmerioFeedback.Text = $"{counter}/{count}";
                    // Invoices without a client are counted for progress but get no group status.
                    if(i != null && i.Client != null)
                    {
                        await Transaction.ArchiveTransactionGroupStatus(Session.Company.CompanyID, i.Client.ClientID, i.InvoiceID, i.CreatedBy);
                    }
                }
            }
        }
    
        /// <summary>
        /// Handles the company's invoices created at or after the same cutoff, adding a group
        /// status rather than archiving one.
        /// </summary>
        private async void btnCreateTransactionGroupsArchive_Click(object sender, EventArgs e)
        {
            if(Helpers.ConfirmRequest()) 
            {
                var db = new DatabaseContext();
                DateTime cutoff = new DateTime(2021, 08, 25, 23, 59, 59, 59);
                var invoices = await db.Invoices.Where(i => i.Company.CompanyID == Session.Company.CompanyID && i.CreatedAt >= cutoff ).ToListAsync();
                int count = invoices.Count;
                int counter = 0;

                foreach(var i in invoices)
                {
                    counter++;
                    lblFenmerioFeedback.Text = $"{counter}/{count}";
                    if(i != null && i.Client != null)
                    {
                        await Transaction.AddTransactionGroupStatus(Session.Company.CompanyID, i.Client.ClientID, i.InvoiceID, i.CreatedBy);
                    }
                }
            }
        }

        private void btnSansorSyncVarieties_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Imports contacts from tab-separated clipboard text, creating a client when none matches
        /// the company name.
        /// </summary>
        private async void btnImportClients_Click(object sender, EventArgs e)
        {
            // Passed to AddClient when a new client has to be created.
            string clientLabel = "Supplier";

            if (MessageBox.Show("This action will import client data from the clipboard. Continue?",
                    "Confirm Import", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
            {
                return;
            }

            string clipboardData = Clipboard.GetText();

            if (string.IsNullOrWhiteSpace(clipboardData))
            {
                MessageBox.Show("Clipboard is empty or does not contain text.", "Import Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // Splits on CRLF or LF and drops empty lines; each row must hold company, full name,
            // email, business phone and mobile, and rows with fewer than five cells are skipped
            // without a message.
            string[] rows = clipboardData.Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
            int totalRows = rows.Length;
            int counter = 0;
            int profileCounter = 0;
            foreach (string row in rows)
            {
                counter++;
                // A new context per row keeps each save limited to that row's contact and
                // profiles.
                DatabaseContext db = new DatabaseContext();
                
                string[] cells = row.Split('\t');

                if (cells.Length >= 5)
                {
                    string companyName = cells[0].Trim();
                    string fullName = cells[1].Trim();
                    // A blank name becomes Unknown; First Middle Last gives first name First and
                    // surname Last, and a single word leaves the surname empty.
                    if (fullName == "")
                        fullName = "Unknown";
                    string[] names = fullName.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    string firstName = names.Length > 0 ? names[0] : "";
                    string lastName = names.Length > 1 ? names[names.Length - 1] : "";
                    string emailAddress = cells[2].Trim();
                    string businessPhone = cells[3].Trim();
                    string mobilePhone = cells[4].Trim();

                    // Cleared first so a client found for an earlier row cannot be reused when
                    // this lookup fails.
                    Session.Client = null;
                    Session.Client = await Clients.GetClientByName(companyName);

                    // The lookup that follows reads Session.Client.ClientID, so a client must be
                    // in Session.Client by then.
                    if (Session.Client == null)
                    {
                        await Brimemex.Core.Classes.Clients.AddClient(clientLabel, companyName, false, false);
                    }

                    // The client is loaded through this row's context so the new contact is
                    // tracked and saved by it.
                    var _client = await db.Clients.FindAsync(Session.Client.ClientID);
                    var company = await db.Companies.FindAsync(Session.Company.CompanyID);

                    if (_client != null)
                    {
                        // The title shows the current row over the total and, in brackets, the
                        // profiles created so far.
                        this.Text = $"{counter}\\{totalRows} ({profileCounter})";
                        var contact = new Brimemex.Core.Entities.Contact();
                        contact.Company = company;
                        contact.Description = fullName;
                        contact.FirstName = firstName;
                        contact.Surname = lastName;

                        if(contact.NotificationProfiles == null)
                            contact.NotificationProfiles = new List<NotificationProfile>();

                        // Check if email address is present and not empty
                        if (emailAddress.Trim() != "")
                        {
                            // Each non-empty channel adds one active profile, so a contact gets
                            // zero to three; a contact with none is still saved.
                            NotificationProfile np = new NotificationProfile();
                            np.CommunicationType = CommunicationTypes.Email;
                            np.NumberOrAddress = emailAddress;
                            np.IsActive = true;
                            np.Company = company;
                            contact.NotificationProfiles.Add(np);
                            profileCounter++;
                        }

                        // Check if business phone is present and not empty
                        if (businessPhone.Trim() != "")
                        {
                            var businessProfile = new NotificationProfile();
                            businessProfile.CommunicationType = CommunicationTypes.SMSLandline;
                            businessProfile.NumberOrAddress = businessPhone;
                            businessProfile.IsActive = true;
                            businessProfile.Company = company;
                            contact.NotificationProfiles.Add(businessProfile);
                            profileCounter++;

                        }

                        // Check if mobile phone is present and not empty
                        if (mobilePhone.Trim() != "")
                        {
                            var mobileProfile = new NotificationProfile();
                            mobileProfile.CommunicationType = CommunicationTypes.SMSMobile;
                            mobileProfile.NumberOrAddress = mobilePhone;
                            mobileProfile.IsActive = true;
                            mobileProfile.Company = company;
                            contact.NotificationProfiles.Add(mobileProfile);
                            profileCounter++;
                        }

                        // Adding the contact to the tracked client's collection is what makes
                        // SaveChangesAsync insert it with its profiles.
                        _client.Contacts.Add(contact);
                        await db.SaveChangesAsync();
                    }
                }
            }

            // Shown once after every row, regardless of how many rows were skipped.
            MessageBox.Show("Client import from clipboard completed.", "Import Complete", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The designer's component container is disposed only on an explicit dispose, before
            // the base form releases its own resources.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
