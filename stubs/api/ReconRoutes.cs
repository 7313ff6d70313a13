// Stands in for the web API's bank-statement reconciler routes (Brimemex.Core.API.Recon): recon/config
// and jsondocument/save keep the company's named JSON documents in cfg.JsonDocuments with
// JsonDocumentStore's version rule (its own code opens SqlClient connections, so the same statements are
// run here on SQLite); recon/test-data/{from}/{to} and recon/client-payments/{clientID} read the
// company's clients, payment (PAY) documents and invoiced (INV) totals; recon/import-payment captures a
// payment as the transaction screen does, through Brimemex.Transactions's own document code, with its Payment row.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Brimemex.Core.API.Contracts;
using Brimemex.Core.Entities;
using Newtonsoft.Json.Linq;
using JsonDocument = Brimemex.Core.Classes.JsonDocument;
using TransactionsInvoice = Brimemex.Transactions.Classes.Invoice;

namespace Brimemex.Stubs.Api
{
    public static class ReconRoutes
    {
        /// <summary>The reconciler's stored document (Recon.ConfigDocumentName).</summary>
        private const string ConfigDocumentName = "BankStatementRecon";

        private const string DocumentColumns = "SELECT JsonDocumentID, CompanyID, Name, Json, Version, CreatedAt, CreatedBy, UpdatedAt, UpdatedBy FROM [cfg.JsonDocuments] ";

        public static void Register(ApiServer server)
        {
            server.Map("GET", "recon/config", Config);
            server.Map("POST", "jsondocument/save", SaveDocument);
            server.Map("GET", "recon/test-data/{from}/{to}", TestData);
            server.Map("POST", "recon/import-payment", ImportPayment);
            server.Map("GET", "recon/client-payments/{clientID}", ClientPayments);
        }

        /// <summary>The company's BankStatementRecon document; no body when it has none.</summary>
        private static Task<ApiResult> Config(ApiRequest request)
        {
            using (DatabaseContext db = ServerDatabase.Open())
            {
                JsonDocument document = Load(db, request.Account.CompanyID, ConfigDocumentName);
                return Task.FromResult(document == null ? ApiResult.Empty() : ApiResult.Ok(document));
            }
        }

        /// <summary>
        /// Saves the named document of the company as JsonDocumentStore.Save does (upsert, or with an
        /// expected version 409 Conflict when another editor saved since); answers the stored row.
        /// </summary>
        private static Task<ApiResult> SaveDocument(ApiRequest request)
        {
            SaveJsonDocumentRequest body = request.BodyAs<SaveJsonDocumentRequest>();
            if (body == null || string.IsNullOrWhiteSpace(body.Name))
                return Task.FromResult(ApiResult.Error(HttpStatusCode.BadRequest, "A document name is required."));
            try
            {
                JToken.Parse(body.Json ?? "");
            }
            catch (Exception ex)
            {
                return Task.FromResult(ApiResult.Error(HttpStatusCode.BadRequest, "The document is not valid JSON: " + ex.Message));
            }

            long companyID = request.Account.CompanyID;
            string user = request.Account.User.UserName ?? "";
            using (DatabaseContext db = ServerDatabase.Open())
            {
                string update = "UPDATE [cfg.JsonDocuments] SET Json = @p0, Version = Version + 1, UpdatedAt = @p1, UpdatedBy = @p2 WHERE CompanyID = @p3 AND Name = @p4";
                int updated = body.ExpectedVersion.HasValue
                    ? ServerDatabase.Execute(db, update + " AND Version = @p5", body.Json, DateTime.Now, user, companyID, body.Name, body.ExpectedVersion.Value)
                    : ServerDatabase.Execute(db, update, body.Json, DateTime.Now, user, companyID, body.Name);
                if (updated == 0)
                {
                    if (body.ExpectedVersion.HasValue && Load(db, companyID, body.Name) != null)
                        return Task.FromResult(ApiResult.Error(HttpStatusCode.Conflict,
                            new Core.Classes.JsonDocumentConcurrencyException(body.Name, body.ExpectedVersion.Value).Message));
                    ServerDatabase.Execute(db,
                        "INSERT INTO [cfg.JsonDocuments] (CompanyID, Name, Json, CreatedAt, CreatedBy, UpdatedAt, UpdatedBy) VALUES (@p0, @p1, @p2, @p3, @p4, @p3, @p4)",
                        companyID, body.Name, body.Json, DateTime.Now, user);
                }
                return Task.FromResult(ApiResult.Ok(Load(db, companyID, body.Name)));
            }
        }

        private static JsonDocument Load(DatabaseContext db, long companyID, string name)
        {
            return ServerDatabase.Query(db, DocumentColumns + "WHERE CompanyID = @p0 AND Name = @p1", r => new JsonDocument
            {
                JsonDocumentID = Convert.ToInt64(r.GetValue(0)),
                CompanyID = Convert.ToInt64(r.GetValue(1)),
                Name = r.GetString(2),
                Json = r.GetString(3),
                Version = Convert.ToInt32(r.GetValue(4)),
                CreatedAt = r.GetDateTime(5),
                CreatedBy = r.GetString(6),
                UpdatedAt = r.GetDateTime(7),
                UpdatedBy = r.GetString(8),
            }, companyID, name).FirstOrDefault();
        }

        /// <summary>
        /// The company's clients, their payment documents dated in [from, to) and the sum of their
        /// invoices dated in [from, to), the dates as yyyyMMdd.
        /// </summary>
        private static Task<ApiResult> TestData(ApiRequest request)
        {
            if (!DateTime.TryParseExact(request.Segment(2), "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime from)
                || !DateTime.TryParseExact(request.Segment(3), "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime to))
                return Task.FromResult(ApiResult.Error(HttpStatusCode.BadRequest, "The dates must be yyyyMMdd."));

            long companyID = request.Account.CompanyID;
            using (DatabaseContext db = ServerDatabase.Open())
            {
                var data = new ReconTestData
                {
                    Clients = db.Clients.Where(c => c.Company.CompanyID == companyID && !c.IsDeleted).OrderBy(c => c.ClientID)
                        .Select(c => new ReconClient { ClientID = c.ClientID, CompanyName = c.CompanyName }).ToList(),
                    ExistingPayments = Payments(Documents(db, companyID, "PAY").Where(i => i.TransactionDate >= from && i.TransactionDate < to)),
                    InvoicedAmounts = Documents(db, companyID, "INV").Where(i => i.TransactionDate >= from && i.TransactionDate < to)
                        .GroupBy(i => i.Client.ClientID).OrderBy(g => g.Key)
                        .Select(g => new ReconInvoicedAmount { ClientID = g.Key, Total = g.Sum(i => i.Total) }).ToList(),
                };
                return Task.FromResult(ApiResult.Ok(data));
            }
        }

        /// <summary>The client's payment documents (date and total as stored), oldest first; 404 for a client not of the company.</summary>
        private static Task<ApiResult> ClientPayments(ApiRequest request)
        {
            if (!long.TryParse(request.Segment(2), out long clientID))
                return Task.FromResult(ApiResult.Error(HttpStatusCode.BadRequest, "The client must be a number."));
            long companyID = request.Account.CompanyID;
            using (DatabaseContext db = ServerDatabase.Open())
            {
                if (!db.Clients.Any(c => c.ClientID == clientID && c.Company.CompanyID == companyID))
                    return Task.FromResult(ApiResult.Error(HttpStatusCode.NotFound, "No client " + clientID + "."));
                return Task.FromResult(ApiResult.Ok(Payments(Documents(db, companyID, "PAY").Where(i => i.Client.ClientID == clientID))));
            }
        }

        /// <summary>The company's visible, non-template documents of a type code that belong to a client.</summary>
        private static IQueryable<Invoice> Documents(DatabaseContext db, long companyID, string code)
        {
            return db.Invoices.Where(i => i.Company.CompanyID == companyID && i.TransactionType.Code == code
                && i.IsVisible && !i.IsTemplate && i.Client != null);
        }

        private static List<ReconPayment> Payments(IQueryable<Invoice> documents)
        {
            return documents.OrderBy(i => i.TransactionDate).ThenBy(i => i.InvoiceID)
                .Select(i => new ReconPayment { ClientID = i.Client.ClientID, TransactionDate = i.TransactionDate, Total = i.Total }).ToList();
        }

        /// <summary>
        /// Captures the payment as the transaction screen does: a numbered PAY document for the client
        /// with one line of the company's payment item at minus the amount (Brimemex.Transactions's CreateNewInvoice,
        /// AddItem, CalculateInvoiceTotals, UpdateInvoiceMetaData), the line
        /// allocated to a new Payment row (EFT) of the amount. Answers the document.
        /// </summary>
        private static async Task<ApiResult> ImportPayment(ApiRequest request)
        {
            ImportPaymentRequest body = request.BodyAs<ImportPaymentRequest>();
            if (body == null) return ApiResult.Error(HttpStatusCode.BadRequest, "No body.");
            long companyID = request.Account.CompanyID;
            string user = request.Account.User.UserName;
            BillableItem item;
            long payTypeID;
            using (DatabaseContext db = ServerDatabase.Open())
            {
                if (!db.Clients.Any(c => c.ClientID == body.ClientID && c.Company.CompanyID == companyID))
                    return ApiResult.Error(HttpStatusCode.NotFound, "No client " + body.ClientID + ".");
                if (!db.Affiliates.Any(a => a.AffiliateID == body.AffiliateID && a.Company.CompanyID == companyID))
                    return ApiResult.Error(HttpStatusCode.NotFound, "No affiliate " + body.AffiliateID + ".");
                item = db.BillableItems.Where(b => b.Company.CompanyID == companyID && b.IsPayment && !b.IsDeleted).OrderBy(b => b.Code).FirstOrDefault();
                if (item == null)
                    return ApiResult.Error(HttpStatusCode.BadRequest, "The company has no payment item.");
                payTypeID = db.TransactionTypes.Single(t => t.Code == "PAY").TransactionTypeID;
            }

            Invoice created = await TransactionsInvoice.CreateNewInvoice(body.Description, false, null, body.Date, DateTime.Now,
                companyID, body.AffiliateID, payTypeID, body.ClientID, user);

            // As TransactionDetail adds "PAY <amount>": one line of minus the amount, quantity 1.
            item.Amount = -1 * body.Amount;
            await TransactionsInvoice.AddItem(item, 1, "", false, null, companyID, body.AffiliateID, body.ClientID,
                created.InvoiceID, payTypeID, user, null, null, body.Date);
            using (var db = new DatabaseContext())
            {
                Transaction line = db.Transactions.Where(t => t.Invoice.InvoiceID == created.InvoiceID && !t.IsDeleted).OrderByDescending(t => t.TransactionID).First();
                line.Payment = new Payment
                {
                    PaymentDate = body.Date,
                    TotalReceived = body.Amount,
                    PaymentMethod = PaymentMethods.EFT,
                    CreatedAt = DateTime.Now,
                    CreatedBy = db.Users.Find(request.Account.User.UserID),
                    Company = db.Companies.Find(companyID),
                };
                await db.SaveChangesAsync();
            }
            await TransactionsInvoice.CalculateInvoiceTotals(created, true);
            await TransactionsInvoice.UpdateInvoiceMetaData(created.InvoiceID);

            using (DatabaseContext db = ServerDatabase.Open())
            {
                Invoice stored = db.Invoices.Find(created.InvoiceID);
                return ApiResult.Ok(new ImportPaymentResult
                {
                    InvoiceID = stored.InvoiceID,
                    InvoiceNumber = stored.InvoiceNumber,
                    Total = stored.Total,
                    CreatedAt = stored.CreatedAt,
                    Description = stored.Description,
                });
            }
        }
    }
}
