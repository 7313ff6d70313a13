using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Brimemex.Core.Classes;
using Brimemex.Core.Entities;
using InvoiceEntity = Brimemex.Core.Entities.Invoice;
using TransactionEntity = Brimemex.Core.Entities.Transaction;

namespace Brimemex.Transactions.Classes
{
    /// <summary>
    /// The document (invoice, lab report, pro forma …) work the transaction screens share: create a
    /// document, add items and profiles to it, total it, number it, render, lock and delete it.
    /// </summary>
    public class Invoice
    {
        /// <summary>Creates, numbers (unless the caller numbers it) and saves a new document for the client and makes it Session.Invoice.</summary>
        public static async Task<InvoiceEntity> CreateNewInvoice(string description, bool isAutoCreated, Batch batch, DateTime? transactionDate, DateTime? createdAt,
            long companyID, long? affiliateID, long transactionTypeID, long clientID, string user, bool assignNumber = true)
        {
            DatabaseContext db = new DatabaseContext();
            InvoiceEntity invoice = new InvoiceEntity
            {
                Description = description ?? "",
                IsAutoCreated = isAutoCreated,
                Batch = batch == null ? null : await db.Batches.FindAsync(batch.BatchID),
                TransactionDate = transactionDate ?? DateTime.Now,
                InvoiceCreatedAt = createdAt ?? DateTime.Now,
                CreatedAt = DateTime.Now,
                UpdatedAt = DateTime.Now,
                CreatedBy = user,
                Company = await db.Companies.FindAsync(companyID),
                Affiliate = affiliateID == null ? null : await db.Affiliates.FindAsync(affiliateID),
                TransactionType = await db.TransactionTypes.FindAsync(transactionTypeID),
                Client = await db.Clients.FindAsync(clientID),
                Salt = Guid.NewGuid().ToString("N")
            };
            var setting = await db.Settings.FirstOrDefaultAsync(s => s.Company.CompanyID == companyID);
            if (setting != null)
                invoice.TaxRate = setting.TaxRate;
            if (setting != null && assignNumber)
            {
                AssignNextInvoiceNumber(setting, invoice, invoice.TransactionType.Code);
            }
            db.Invoices.Add(invoice);
            await db.SaveChangesAsync();
            if (setting != null && assignNumber)
            {
                invoice.InvoiceNumber = await Core.Classes.Invoice.AssignPattern(invoice, null);
                invoice.Hash = Core.Classes.Helpers.CalculateMD5Hash(invoice.InvoiceNumber.ToLower().Trim(), invoice.Salt);
                await db.SaveChangesAsync();
            }
            Session.Invoice = invoice;
            return invoice;
        }

        /// <summary>
        /// Adds one billable item as a line of the document, at the selected display order when one
        /// is given (the lines from there move down). Returns the new line's display order and the
        /// next free slot (null: the end).
        /// </summary>
        public static async Task<int?[]> AddItem(BillableItem billableItem, decimal quantity, string sampleBatch, bool isSubItem, long? parentInvoiceTransactionDetailID,
            long companyID, long? affiliateID, long clientID, long invoiceID, long transactionTypeID, string user,
            int? selectedDisplayOrder = null, int? nextDisplayOrder = null, DateTime? transactionDate = null, string group = null)
        {
            DatabaseContext db = new DatabaseContext();
            InvoiceEntity invoice = await db.Invoices.FindAsync(invoiceID);
            BillableItem item = await db.BillableItems.FindAsync(billableItem.BillableItemID) ?? billableItem;
            var lines = await db.Transactions.Where(t => t.Invoice.InvoiceID == invoiceID && !t.IsDeleted).OrderBy(t => t.DisplayOrder).ToListAsync();

            int displayOrder;
            if (nextDisplayOrder != null)
                displayOrder = nextDisplayOrder.Value;
            else if (selectedDisplayOrder != null)
                displayOrder = selectedDisplayOrder.Value + 1;
            else
                displayOrder = lines.Count == 0 ? 1 : lines.Max(t => t.DisplayOrder) + 1;
            foreach (var line in lines.Where(t => t.DisplayOrder >= displayOrder))
                line.DisplayOrder += 1;

            decimal amount = billableItem.Amount;
            TransactionEntity transaction = new TransactionEntity
            {
                Invoice = invoice,
                Company = await db.Companies.FindAsync(companyID),
                Affiliate = affiliateID == null ? null : await db.Affiliates.FindAsync(affiliateID),
                Client = await db.Clients.FindAsync(clientID),
                TransactionType = await db.TransactionTypes.FindAsync(transactionTypeID),
                BillableItem = item,
                BillableItemCode = item.Code ?? "",
                Description = billableItem.Description ?? "",
                InterfaceCode = item.InterfaceCode ?? "",
                Quantity = quantity,
                UnitPrice = amount,
                Total = amount * quantity,
                TaxDescription = item.TaxDescription ?? "",
                IsTaxApplicable = item.IsTaxApplicable,
                UnitOfMeasure = item.UnitOfMeasure ?? "",
                ExcelCell = item.ExcelCell ?? "",
                Department = item.Department ?? "",
                InputType = item.InputType ?? "",
                Value = item.DefaultValue ?? "",
                Calculation = item.Calculation ?? "",
                Group = group ?? item.Group ?? "",
                SampleNumber = sampleBatch ?? "",
                ShowOnReport = item.ShowOnReport,
                IsManualEntryAllowed = item.IsManualEntryAllowed,
                IsLimitWarningEnabled = item.IsLimitWarningEnabled,
                LowerLimitWarning = item.LowerLimitWarning,
                LowerLimitReference = item.LowerLimitReference,
                UpperLimitReference = item.UpperLimitReference,
                UpperLimitWarning = item.UpperLimitWarning,
                IsWarningNotificationsEnabled = item.IsWarningNotificationsEnabled,
                IsAutoCreated = isSubItem,
                DisplayOrder = displayOrder,
                CreatedAt = transactionDate ?? DateTime.Now,
                CreatedBy = user,
                UpdatedAt = DateTime.Now,
                UpdatedBy = user
            };
            decimal taxRate = invoice?.TaxRate ?? 0m;
            transaction.TotalIncTax = transaction.IsTaxApplicable ? transaction.Total * (1 + taxRate / 100m) : transaction.Total;
            db.Transactions.Add(transaction);
            await db.SaveChangesAsync();

            int? next = selectedDisplayOrder != null || nextDisplayOrder != null ? displayOrder + 1 : (int?)null;
            return new int?[] { displayOrder, next };
        }

        /// <summary>Adds every item of a profile (billable item with profile items) to the document, in the profile's order.</summary>
        public static async Task AddProfile(long profileBillableItemID, Label label, long invoiceID, string user, string group)
        {
            DatabaseContext db = new DatabaseContext();
            InvoiceEntity invoice = await db.Invoices.FindAsync(invoiceID);
            var profileItems = await db.ProfileItems
                .Where(p => p.BillableItem.BillableItemID == profileBillableItemID && !p.IsDeleted)
                .OrderBy(p => p.DisplayOrder).ToListAsync();
            string lineGroup = string.IsNullOrEmpty(group) || group.ToUpper() == "ALL" ? null : group;
            foreach (ProfileItem profileItem in profileItems)
            {
                BillableItem child = await db.BillableItems.FindAsync(profileItem.ChildItemReferenceID);
                if (child == null) continue;
                if (label != null) label.Text = "Adding " + child.Description;
                await AddItem(child, profileItem.Quantity == 0 ? 1 : profileItem.Quantity, "", true, null,
                    invoice.Company.CompanyID, invoice.Affiliate?.AffiliateID, invoice.Client.ClientID, invoiceID,
                    invoice.TransactionType.TransactionTypeID, user, null, null, null, lineGroup);
            }
        }

        /// <summary>Sums the document's live lines into Subtotal, Tax and Total; saves when asked. Returns the document as stored.</summary>
        public static async Task<InvoiceEntity> CalculateInvoiceTotals(InvoiceEntity source, bool save)
        {
            DatabaseContext db = new DatabaseContext();
            InvoiceEntity invoice = await db.Invoices.FindAsync(source.InvoiceID);
            if (invoice == null) return source;
            var lines = await db.Transactions.Where(t => t.Invoice.InvoiceID == invoice.InvoiceID && !t.IsDeleted && !t.IsExcludedFromRunningTotal).ToListAsync();
            invoice.Subtotal = lines.Sum(t => t.Total);
            invoice.Total = lines.Sum(t => t.TotalIncTax);
            invoice.Tax = invoice.Total - invoice.Subtotal;
            invoice.UpdatedAt = DateTime.Now;
            if (save) await db.SaveChangesAsync();
            return invoice;
        }

        /// <summary>Writes the client and affiliate details onto the document and gives it its view token (Salt and Hash).</summary>
        public static async Task UpdateInvoiceMetaData(long invoiceID)
        {
            DatabaseContext db = new DatabaseContext();
            InvoiceEntity invoice = await db.Invoices.FindAsync(invoiceID);
            if (invoice == null) return;
            if (invoice.Client != null)
            {
                invoice.ClientDetails = string.Join("\r\n", new[] { invoice.Client.CompanyName, invoice.Client.RegistrationNumber, invoice.Client.TaxNumber }.Where(s => !string.IsNullOrEmpty(s)));
                invoice.IsTaxApplicable = invoice.Client.IsTaxApplicable;
                invoice.TaxDescription = invoice.Client.TaxDescription ?? invoice.TaxDescription;
            }
            if (invoice.Affiliate != null)
                invoice.AffiliateContactDetails = string.Join("\r\n", new[] { invoice.Affiliate.CompanyName, invoice.Affiliate.Website, invoice.Affiliate.TaxNo }.Where(s => !string.IsNullOrEmpty(s)));
            if (string.IsNullOrEmpty(invoice.Salt))
                invoice.Salt = Guid.NewGuid().ToString("N");
            invoice.Hash = Core.Classes.Helpers.CalculateMD5Hash((invoice.InvoiceNumber ?? "").ToLower().Trim(), invoice.Salt);
            invoice.UpdatedAt = DateTime.Now;
            await db.SaveChangesAsync();
        }

        /// <summary>Gives the document the client's first-ranked contact (and its e-mail address) when it has none. Saved at once.</summary>
        public static void AssignContactToInvoice(InvoiceEntity source)
        {
            DatabaseContext db = new DatabaseContext();
            InvoiceEntity invoice = db.Invoices.Find(source.InvoiceID);
            if (invoice == null || invoice.Contact != null || invoice.Client == null) return;
            Contact contact = invoice.Client.Contacts?.Where(c => !c.IsDeleted && c.IsActive).OrderBy(c => c.Rank).FirstOrDefault();
            if (contact == null) return;
            invoice.Contact = contact;
            invoice.RecipientEmail = contact.NotificationProfiles?.FirstOrDefault(n => n.CommunicationType == CommunicationTypes.Email)?.NumberOrAddress ?? invoice.RecipientEmail;
            db.SaveChanges();
            // The caller's copy takes the address only: the contact belongs to this context, and the
            // callers save their copy on their own context afterwards.
            source.RecipientEmail = invoice.RecipientEmail;
        }

        /// <summary>
        /// Takes the next number of the document's kind from the company settings into
        /// InvoiceNumberNumeric. The caller saves the settings and the document.
        /// </summary>
        public static void AssignNextInvoiceNumber(Setting setting, InvoiceEntity invoice, string transactionTypeCode)
        {
            long next;
            switch (transactionTypeCode)
            {
                case "EST": next = ++setting.EstimateNumber; break;
                case "PRO": next = ++setting.ProFormaNumber; break;
                case "REC": next = ++setting.RecurringInvoiceNumber; break;
                case "PAY": next = ++setting.ReceiptNumber; break;
                case "CRE": next = ++setting.CreditNoteNumber; break;
                case "JOU": next = ++setting.JournalNumber; break;
                case "LAB":
                case "FRM": next = ++setting.LabNumber; break;
                default: next = ++setting.InvoiceNumber; break;
            }
            invoice.InvoiceNumberNumeric = next;
        }

        /// <summary>SQL that lists the company's document IDs having a live line whose description matches the term (operator LIKE or =).</summary>
        public static string GetInvoiceIDsSQLFromTransactionDescription(string searchTerm, long companyID, string comparison)
        {
            string value = comparison == "LIKE" ? "%" + searchTerm + "%" : searchTerm;
            return $"SELECT Invoice_InvoiceID FROM Transactions WHERE Company_CompanyID = {companyID} AND IsDeleted = 0 AND Description {comparison} {Quote(value)}";
        }

        /// <summary>SQL that lists the company's document IDs having a live line of the code whose value compares (=, &lt;&gt;) with the given value.</summary>
        public static string GetInvoiceIDsSQLFromTestValue(string code, string value, long companyID, string comparison)
        {
            return $"SELECT Invoice_InvoiceID FROM Transactions WHERE Company_CompanyID = {companyID} AND IsDeleted = 0 AND BillableItemCode = {Quote(code)} AND Value {comparison} {Quote(value)}";
        }

        /// <summary>SQL that lists the company's documents of the type code that stand in the transaction group.</summary>
        public static string GetInvoiceIDsSQLFromTransactionGroups(string transactionTypeCode, string groupDescription, long companyID)
        {
            return "SELECT g.Invoice_InvoiceID FROM TransactionGroups g JOIN Invoices i ON i.InvoiceID = g.Invoice_InvoiceID JOIN TransactionTypes tt ON tt.TransactionTypeID = i.TransactionType_TransactionTypeID " +
                   $"WHERE g.Company_CompanyID = {companyID} AND g.IsDeleted = 0 AND g.Description = {Quote(groupDescription)} AND tt.Code = {Quote(transactionTypeCode)}";
        }

        // The callers place these fragments inside their own statements, so the text values are
        // written as quoted SQL literals.
        private static string Quote(string value) => "'" + (value ?? "").Replace("'", "''") + "'";

        /// <summary>
        /// Has the server render the document (PDF, HTML, PRINT …) and returns its address; with
        /// localDownload the file is fetched into the temp folder and that path is returned.
        /// </summary>
        public static async Task<string> RenderInvoice(string format, InvoiceEntity invoice, bool localDownload)
        {
            string url = await Core.API.Invoice.View(invoice.InvoiceNumber, format, invoice.Salt);
            if (url == null || !localDownload) return url;
            string path = Path.Combine(Path.GetTempPath(), Path.GetFileName(new Uri(url).LocalPath));
            using (var wc = new System.Net.WebClient())
                await wc.DownloadFileTaskAsync(new Uri(url), path);
            return path;
        }

        /// <summary>Writes each live line's quantity, totals and formatted value again from its unit price. Returns the document as stored.</summary>
        public static async Task<InvoiceEntity> UpdateTransactions(long invoiceID, bool save)
        {
            DatabaseContext db = new DatabaseContext();
            InvoiceEntity invoice = await db.Invoices.FindAsync(invoiceID);
            if (invoice == null) return null;
            var lines = await db.Transactions.Where(t => t.Invoice.InvoiceID == invoiceID && !t.IsDeleted).ToListAsync();
            foreach (TransactionEntity t in lines)
            {
                t.Total = t.UnitPrice * t.Quantity;
                t.TotalIncTax = t.IsTaxApplicable ? t.Total * (1 + invoice.TaxRate / 100m) : t.Total;
                t.FormattedValue = t.Value ?? "";
            }
            if (save) await db.SaveChangesAsync();
            return await CalculateInvoiceTotals(invoice, true);
        }

        /// <summary>Marks the document (and its lines) deleted. With confirm the user is asked first. True when deleted.</summary>
        public static async Task<bool> DeleteInvoice(bool confirm, long invoiceID)
        {
            if (confirm && MessageBox.Show("Delete this document?", "Delete", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return false;
            DatabaseContext db = new DatabaseContext();
            InvoiceEntity invoice = await db.Invoices.FindAsync(invoiceID);
            if (invoice == null) return false;
            invoice.IsVisible = false;
            foreach (TransactionEntity t in await db.Transactions.Where(t => t.Invoice.InvoiceID == invoiceID).ToListAsync())
                t.IsDeleted = true;
            await db.SaveChangesAsync();
            Core.Classes.Helpers.Log("Invoice", "Deleted document " + invoice.InvoiceNumber + " (" + invoiceID + ") by " + Session.User?.DisplayName);
            return true;
        }

        /// <summary>Locks Session.Invoice once the user confirms. True when locked.</summary>
        public static async Task<bool> LockInvoice()
        {
            if (Session.Invoice == null) return false;
            if (MessageBox.Show("Lock this document? A locked document can no longer be changed.", "Lock", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return false;
            DatabaseContext db = new DatabaseContext();
            InvoiceEntity invoice = await db.Invoices.FindAsync(Session.Invoice.InvoiceID);
            invoice.IsLocked = true;
            invoice.UpdatedAt = DateTime.Now;
            await db.SaveChangesAsync();
            Session.Invoice = invoice;
            return true;
        }

        /// <summary>Gives each line the description of its billable item in the client's language, where a translation exists.</summary>
        public static async Task LocaliseTransactions(long invoiceID)
        {
            DatabaseContext db = new DatabaseContext();
            InvoiceEntity invoice = await db.Invoices.FindAsync(invoiceID);
            if (invoice?.Client == null) return;
            Languages language = invoice.Client.Language;
            foreach (TransactionEntity t in await db.Transactions.Where(t => t.Invoice.InvoiceID == invoiceID && !t.IsDeleted).ToListAsync())
            {
                if (t.BillableItem == null) continue;
                long itemID = t.BillableItem.BillableItemID;
                Translation translation = await db.Translations.FirstOrDefaultAsync(tr => tr.BillableItem.BillableItemID == itemID && tr.Language == language && tr.IsActive && !tr.IsDeleted);
                if (translation != null) t.Description = translation.Description;
            }
            await db.SaveChangesAsync();
        }

        /// <summary>
        /// Whether Session.Invoice may be deleted: not locked, and the affiliate allows deleting
        /// documents of its type (a temporary super user may always).
        /// </summary>
        public static async Task<bool> CanInvoiceBeDeleted()
        {
            if (Session.Invoice == null) return false;
            if (Session.IsTemporarySuperUser) return true;
            DatabaseContext db = new DatabaseContext();
            InvoiceEntity invoice = await db.Invoices.FindAsync(Session.Invoice.InvoiceID);
            if (invoice == null || invoice.IsLocked) return false;
            Core.Entities.Affiliate affiliate = invoice.Affiliate;
            if (affiliate == null || !affiliate.IsInvoiceDeleteAllowed) return false;
            string allowed = affiliate.TransactionTypesAllowedToBeDeleted ?? "";
            return allowed == "" || allowed.Split(',').Select(s => s.Trim()).Contains(invoice.TransactionType.Code);
        }

        /// <summary>
        /// Turns the document into another kind (for example a pro forma into an invoice): its
        /// type changes, it takes that kind's next number and stops being a pro forma.
        /// </summary>
        public async Task ConvertInvoice(long invoiceID, string fromCode, string toCode, Label label)
        {
            DatabaseContext db = new DatabaseContext();
            InvoiceEntity invoice = await db.Invoices.FindAsync(invoiceID);
            TransactionType type = await db.TransactionTypes.FirstOrDefaultAsync(t => t.Code == toCode);
            if (invoice == null || type == null || invoice.TransactionType.Code != fromCode) return;
            if (label != null) label.Text = "Converting " + invoice.InvoiceNumber + " into " + type.Description;
            long companyID = invoice.Company.CompanyID;
            Setting setting = await db.Settings.FirstOrDefaultAsync(s => s.Company.CompanyID == companyID);
            invoice.TransactionType = type;
            invoice.IsProforma = false;
            foreach (TransactionEntity t in await db.Transactions.Where(t => t.Invoice.InvoiceID == invoiceID).ToListAsync())
                t.TransactionType = type;
            if (setting != null)
            {
                AssignNextInvoiceNumber(setting, invoice, toCode);
                await db.SaveChangesAsync();
                invoice.InvoiceNumber = await Core.Classes.Invoice.AssignPattern(invoice, null);
            }
            invoice.UpdatedAt = DateTime.Now;
            await db.SaveChangesAsync();
            await UpdateInvoiceMetaData(invoiceID);
            Session.Invoice = await db.Invoices.FindAsync(invoiceID);
            if (label != null) label.Text = "Converted to " + type.Description + " " + invoice.InvoiceNumber;
        }
    }
}
