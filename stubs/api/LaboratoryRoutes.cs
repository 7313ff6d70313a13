// Stands in for the web API's laboratory and document-view routes (Brimemex.Core.API.Laboratory and
// Brimemex.Core.API.Invoice): laboratory/calculate/{invoiceID} runs 012's calculation,
// laboratory/duplicate-simple copies a document with 012's document code,
// laboratory/sync-interface-results/{labNumber} runs 012's interface sync, and
// invoice/view/{number}/{format}/{token} checks the token against the stored Salt/Hash and writes the
// document as a plain HTML file, answering its file:// address.
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Brimemex.Core.Entities;
using TransactionsInvoice = Brimemex.Transactions.Classes.Invoice;
using TransactionsLaboratory = Brimemex.Transactions.Classes.Laboratory;

namespace Brimemex.Stubs.Api
{
    public static class LaboratoryRoutes
    {
        private class DuplicateSimpleBody
        {
            public long InvoiceID { get; set; }
            public long AffiliateID { get; set; }
            public DateTime TransactionDate { get; set; }
            public long CompanyID { get; set; }
            public long ClientID { get; set; }
        }

        public static void Register(ApiServer server)
        {
            server.Map("GET", "laboratory/calculate/{invoiceID}", Calculate);
            server.Map("POST", "laboratory/duplicate-simple", DuplicateSimple);
            server.Map("GET", "laboratory/sync-interface-results/{labNumber}", SyncInterfaceResults);
            server.Map("GET", "invoice/view/{number}/{format}/{token}", View);
        }

        /// <summary>The document of the signed-in user's company, or null.</summary>
        private static Invoice OwnInvoice(DatabaseContext db, long invoiceID, ApiRequest request)
        {
            Invoice invoice = db.Invoices.Include(i => i.Company).FirstOrDefault(i => i.InvoiceID == invoiceID);
            return invoice != null && invoice.Company != null && invoice.Company.CompanyID == request.Account.CompanyID ? invoice : null;
        }

        /// <summary>Recalculates every live line of the document (012's Laboratory.Calculations); answers "OK" or an error.</summary>
        private static async Task<ApiResult> Calculate(ApiRequest request)
        {
            if (!long.TryParse(request.Segment(2), out long invoiceID))
                return ApiResult.Error(HttpStatusCode.BadRequest, "The document must be a number.");
            using (var db = new DatabaseContext())
            {
                if (OwnInvoice(db, invoiceID, request) == null)
                    return ApiResult.Error(HttpStatusCode.NotFound, "No document " + invoiceID + ".");
            }
            try
            {
                var result = await TransactionsLaboratory.Calculations(invoiceID, null);
                if (result == null) return ApiResult.Ok("OK: templates are not calculated");
                return result.IsCalculationSuccessful
                    ? ApiResult.Ok("OK")
                    : ApiResult.Error(HttpStatusCode.BadRequest, "The document is not a lab report.");
            }
            catch (Exception ex)
            {
                return ApiResult.Error(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>Imports the lab number's interface weighings and results into its document (012's Laboratory.SyncInterfaceResults); answers the document ID, or -1.</summary>
        private static async Task<ApiResult> SyncInterfaceResults(ApiRequest request)
        {
            try
            {
                long invoiceID = await TransactionsLaboratory.SyncInterfaceResults(request.Segment(2) ?? "", request.Account.CompanyID);
                return ApiResult.Ok(invoiceID.ToString());
            }
            catch (Exception ex)
            {
                return ApiResult.Error(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// Copies the document's live lines onto a new document of the same kind for the affiliate and
        /// client (012's CreateNewInvoice, AssignNextInvoiceNumber, CalculateInvoiceTotals,
        /// UpdateInvoiceMetaData); answers the new InvoiceID.
        /// </summary>
        private static async Task<ApiResult> DuplicateSimple(ApiRequest request)
        {
            DuplicateSimpleBody body = request.BodyAs<DuplicateSimpleBody>();
            if (body == null) return ApiResult.Error(HttpStatusCode.BadRequest, "No body.");
            if (body.CompanyID != request.Account.CompanyID)
                return ApiResult.Error(HttpStatusCode.Forbidden, "The documents of another company are not yours to copy.");
            long transactionTypeID;
            Invoice source;
            using (var db = new DatabaseContext())
            {
                source = OwnInvoice(db, body.InvoiceID, request);
                if (source == null) return ApiResult.Error(HttpStatusCode.NotFound, "No document " + body.InvoiceID + ".");
                if (db.Clients.Find(body.ClientID) == null) return ApiResult.Error(HttpStatusCode.BadRequest, "No client " + body.ClientID + ".");
                transactionTypeID = source.TransactionType.TransactionTypeID;
            }

            Invoice created = await TransactionsInvoice.CreateNewInvoice(source.Description, false, null, body.TransactionDate, DateTime.Now,
                body.CompanyID, body.AffiliateID == 0 ? (long?)null : body.AffiliateID, transactionTypeID, body.ClientID, request.Account.User.UserName);

            using (var db = new DatabaseContext())
            {
                Invoice copy = db.Invoices.Include(i => i.Company).First(i => i.InvoiceID == created.InvoiceID);
                copy.ReportName = source.ReportName;
                copy.TaxDescription = source.TaxDescription;
                copy.IsTaxApplicable = source.IsTaxApplicable;
                copy.TaxRate = source.TaxRate;

                List<Transaction> lines = db.Transactions.Include(t => t.Company)
                    .Where(t => t.Invoice.InvoiceID == body.InvoiceID && !t.IsDeleted).OrderBy(t => t.DisplayOrder).ToList();
                foreach (Transaction line in lines)
                {
                    var values = db.Entry(line).CurrentValues.Clone();
                    Transaction t = (Transaction)values.ToObject();
                    t.TransactionID = 0;
                    t.CreatedAt = DateTime.Now;
                    t.CreatedBy = request.Account.User.UserName;
                    t.Invoice = copy;
                    t.Client = copy.Client;
                    t.Affiliate = copy.Affiliate;
                    t.Company = copy.Company;
                    t.TransactionType = line.TransactionType;
                    t.BillableItem = line.BillableItem;
                    t.Batch = null;
                    t.Payment = null;
                    db.Transactions.Add(t);
                }

                Setting setting = db.Settings.FirstOrDefault(s => s.Company.CompanyID == body.CompanyID);
                if (setting != null)
                    TransactionsInvoice.AssignNextInvoiceNumber(setting, copy, copy.TransactionType.Code);
                await db.SaveChangesAsync();
                if (setting != null)
                {
                    copy.InvoiceNumber = await Core.Classes.Invoice.AssignPattern(copy, null);
                    await db.SaveChangesAsync();
                }
            }
            await TransactionsInvoice.CalculateInvoiceTotals(created, true);
            await TransactionsInvoice.UpdateInvoiceMetaData(created.InvoiceID);
            return ApiResult.Ok(created.InvoiceID.ToString());
        }

        /// <summary>
        /// Checks the token: it must be the stored Salt, and the stored Hash must be
        /// CalculateMD5Hash(number lower-cased and trimmed, Salt). Writes the document's live lines as a
        /// plain HTML file and answers its file:// address.
        /// </summary>
        private static Task<ApiResult> View(ApiRequest request)
        {
            string number = (request.Segment(2) ?? "").ToLower().Trim();
            string format = (request.Segment(3) ?? "HTML").ToUpper();
            string token = request.Segment(4) ?? "";
            using (var db = new DatabaseContext())
            {
                long companyID = request.Account.CompanyID;
                Invoice invoice = db.Invoices.Where(i => i.Company.CompanyID == companyID).ToList()
                    .FirstOrDefault(i => (i.InvoiceNumber ?? "").ToLower().Trim() == number);
                if (invoice == null)
                    return Task.FromResult(ApiResult.Error(HttpStatusCode.NotFound, "No document " + number + "."));
                if (string.IsNullOrEmpty(invoice.Salt) || invoice.Salt != token
                    || !string.Equals(invoice.Hash, Core.Classes.Helpers.CalculateMD5Hash(number, token), StringComparison.OrdinalIgnoreCase))
                    return Task.FromResult(ApiResult.Error(HttpStatusCode.Forbidden, "The token does not match the document."));

                long invoiceID = invoice.InvoiceID;
                List<Transaction> lines = db.Transactions.Where(t => t.Invoice.InvoiceID == invoiceID && !t.IsDeleted)
                    .OrderBy(t => t.DisplayOrder).ToList();
                Func<string, string> enc = WebUtility.HtmlEncode;
                var html = new StringBuilder();
                html.Append("<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>").Append(enc(invoice.InvoiceNumber)).Append("</title></head><body>");
                html.Append("<h1>").Append(enc(invoice.InvoiceNumber)).Append("</h1>");
                html.Append("<p>").Append(enc(invoice.Description ?? "")).Append("<br>").Append(invoice.TransactionDate.ToString("yyyy-MM-dd")).Append("<br>")
                    .Append(enc(invoice.Client?.CompanyName ?? "")).Append("</p>");
                html.Append("<table border=\"1\"><tr><th>Code</th><th>Description</th><th>Value</th><th>Unit</th><th>Quantity</th><th>Total</th></tr>");
                foreach (Transaction t in lines)
                {
                    html.Append("<tr><td>").Append(enc(t.BillableItemCode ?? "")).Append("</td><td>").Append(enc(t.Description ?? ""))
                        .Append("</td><td>").Append(enc(t.Value ?? "")).Append("</td><td>").Append(enc(t.UnitOfMeasure ?? ""))
                        .Append("</td><td>").Append(t.Quantity).Append("</td><td>").Append(t.TotalIncTax).Append("</td></tr>");
                }
                html.Append("</table><p>Subtotal ").Append(invoice.Subtotal).Append(" Tax ").Append(invoice.Tax).Append(" Total ").Append(invoice.Total).Append("</p>");
                if (format == "PRINT") html.Append("<script>window.print();</script>");
                html.Append("</body></html>");

                string dataDirectory = AppDomain.CurrentDomain.GetData("DataDirectory") as string;
                if (string.IsNullOrEmpty(dataDirectory)) dataDirectory = AppDomain.CurrentDomain.BaseDirectory;
                string folder = Path.Combine(dataDirectory, "documents");
                Directory.CreateDirectory(folder);
                string path = Path.Combine(folder, invoiceID + "-" + format.ToLower() + ".html");
                File.WriteAllText(path, html.ToString(), Encoding.UTF8);
                return Task.FromResult(ApiResult.Ok(new Uri(path).AbsoluteUri));
            }
        }
    }
}
