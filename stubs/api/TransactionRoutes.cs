// Stands in for the web API's transaction routes: the capture lookup and add
// (Brimemex.Core.API.TransactionCapture: transaction/billable-items/{company}[/{term}], transaction/add-item),
// TransactionDetail's profile add (transaction/add-profile), both through Brimemex.Transactions's Invoice.AddItem/AddProfile,
// and the group status counts of Brimemex.Transactions's Classes.Transaction (transaction/groups/{company}[/{description}],
// transaction/grouped-clients/{company}/{description}/{status}).
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Brimemex.Core.API.Contracts;
using Brimemex.Core.Entities;
using Brimemex.Transactions.Controls;
using GroupCount = Brimemex.Transactions.Classes.Transaction.TransactionGroup;
using GroupedClient = Brimemex.Transactions.Classes.Transaction.TransactionGroupedClient;
using TransactionsInvoice = Brimemex.Transactions.Classes.Invoice;

namespace Brimemex.Stubs.Api
{
    /// <summary>
    /// Register maps each route, and maps a second pattern where the last segment is optional.
    /// Every handler compares the company in the path or body with the caller's account before it
    /// opens the database. AddItem records the highest line ID on the document and closes the
    /// context, then adds lines through TransactionsInvoice and totals the document. It then
    /// reopens the context and answers the lines whose IDs are above the recorded one, so it relies
    /// on new lines getting higher IDs. AddProfile only checks the document and the profile, then
    /// adds the profile's lines without totalling. Groups counts groups in the database, while
    /// GroupedClients loads the rows first and strips the archive markers in memory before
    /// comparing statuses.
    /// </summary>
    public static class TransactionRoutes
    {
        public static void Register(ApiServer server)
        {
            server.Map("GET", "transaction/billable-items/{company}", BillableItems);
            server.Map("GET", "transaction/billable-items/{company}/{term}", BillableItems);
            server.Map("POST", "transaction/add-item", AddItem);
            server.Map("POST", "transaction/add-profile", AddProfile);
            // The client ends these paths with '/'; the server drops empty segments.
            server.Map("GET", "transaction/groups/{company}", Groups);
            server.Map("GET", "transaction/groups/{company}/{description}", Groups);
            server.Map("GET", "transaction/grouped-clients/{company}/{description}/{status}", GroupedClients);
        }

        /// <summary>The company's billable items (not deleted) whose code or description holds the term, by code.</summary>
        private static Task<ApiResult> BillableItems(ApiRequest request)
        {
            if (!long.TryParse(request.Segment(2), out long companyID))
            {
                return Task.FromResult(ApiResult.Error(HttpStatusCode.BadRequest, "The company must be a number."));
            }
            if (companyID != request.Account.CompanyID)
            {
                return Task.FromResult(ApiResult.Error(HttpStatusCode.Forbidden, "The items of another company are not yours to see."));
            }
            string term = (request.Segment(3) ?? "").Trim();
            using (DatabaseContext db = ServerDatabase.Open())
            {
                List<BillableItemLookup> items = db.BillableItems
                    .Where(b => b.Company.CompanyID == companyID && !b.IsDeleted)
                    .OrderBy(b => b.Code).ToList()
                    .Where(b => term == "" || Holds(b.Code, term) || Holds(b.Description, term))
                    .Select(b => new BillableItemLookup
                    {
                        BillableItemID = b.BillableItemID,
                        Code = b.Code,
                        Description = b.Description,
                        Amount = b.Amount,
                        UnitOfMeasure = b.UnitOfMeasure,
                        IsProfile = b.IsProfile,
                    }).ToList();
                return Task.FromResult(ApiResult.Ok(items));
            }
        }

        /// <summary>
        /// Adds the item to the company's document (Brimemex.Transactions's Invoice.AddItem; a profile's items with AddProfile)
        /// and totals the document; answers the lines added.
        /// </summary>
        private static async Task<ApiResult> AddItem(ApiRequest request)
        {
            AddCapturedItemRequest body = request.BodyAs<AddCapturedItemRequest>();
            if (body == null) return ApiResult.Error(HttpStatusCode.BadRequest, "No body.");
            if (body.CompanyID != request.Account.CompanyID)
                return ApiResult.Error(HttpStatusCode.Forbidden, "The documents of another company are not yours to change.");
            Invoice invoice;
            BillableItem item;
            long lastLineID;
            using (DatabaseContext db = ServerDatabase.Open())
            {
                invoice = db.Invoices.Include(i => i.Affiliate).Include(i => i.Client).Include(i => i.TransactionType)
                    .FirstOrDefault(i => i.InvoiceID == body.InvoiceID && i.Company.CompanyID == body.CompanyID);
                if (invoice == null) return ApiResult.Error(HttpStatusCode.NotFound, "No document " + body.InvoiceID + ".");
                item = db.BillableItems.FirstOrDefault(b => b.BillableItemID == body.BillableItemID && b.Company.CompanyID == body.CompanyID && !b.IsDeleted);
                if (item == null) return ApiResult.Error(HttpStatusCode.NotFound, "No billable item " + body.BillableItemID + ".");
                lastLineID = db.Transactions.Where(t => t.Invoice.InvoiceID == body.InvoiceID).Select(t => (long?)t.TransactionID).Max() ?? 0;
            }

            string user = request.Account.User.DisplayName;
            if (item.IsProfile)
            {
                await TransactionsInvoice.AddProfile(item.BillableItemID, null, invoice.InvoiceID, user, null);
            }
            else
            {
                // AddItem takes the line's description from the item it is given.
                if (!string.IsNullOrEmpty(body.Description)) item.Description = body.Description;
                await TransactionsInvoice.AddItem(item, body.Quantity, "", false, null, body.CompanyID, invoice.Affiliate?.AffiliateID,
                    invoice.Client?.ClientID ?? 0, invoice.InvoiceID, invoice.TransactionType.TransactionTypeID, user);
            }
            await TransactionsInvoice.CalculateInvoiceTotals(invoice, true);

            using (DatabaseContext db = ServerDatabase.Open())
            {
                List<CapturedLine> lines = db.Transactions
                    .Where(t => t.Invoice.InvoiceID == body.InvoiceID && t.TransactionID > lastLineID && !t.IsDeleted)
                    .OrderBy(t => t.DisplayOrder).ToList()
                    .Select(t => new CapturedLine
                    {
                        TransactionID = t.TransactionID,
                        BillableItemCode = t.BillableItemCode,
                        Description = t.Description,
                        Quantity = t.Quantity,
                        UnitOfMeasure = t.UnitOfMeasure,
                        UnitPrice = t.UnitPrice,
                        Total = t.Total,
                        TotalIncTax = t.TotalIncTax,
                    }).ToList();
                return ApiResult.Ok(new AddCapturedItemResult { IsProfile = item.IsProfile, Lines = lines });
            }
        }

        /// <summary>Adds the profile's items to the company's document in the given group (Brimemex.Transactions's Invoice.AddProfile); the caller totals it.</summary>
        private static async Task<ApiResult> AddProfile(ApiRequest request)
        {
            TransactionParameters body = request.BodyAs<TransactionParameters>();
            if (body == null) return ApiResult.Error(HttpStatusCode.BadRequest, "No body.");
            if (body.CompanyID != request.Account.CompanyID)
                return ApiResult.Error(HttpStatusCode.Forbidden, "The documents of another company are not yours to change.");
            using (DatabaseContext db = ServerDatabase.Open())
            {
                if (!db.Invoices.Any(i => i.InvoiceID == body.InvoiceID && i.Company.CompanyID == body.CompanyID))
                    return ApiResult.Error(HttpStatusCode.NotFound, "No document " + body.InvoiceID + ".");
                if (!db.BillableItems.Any(b => b.BillableItemID == body.BillableItemID && b.Company.CompanyID == body.CompanyID && b.IsProfile && !b.IsDeleted))
                    return ApiResult.Error(HttpStatusCode.NotFound, "No profile " + body.BillableItemID + ".");
            }
            await TransactionsInvoice.AddProfile(body.BillableItemID, null, body.InvoiceID, body.DisplayName, body.Group);
            return ApiResult.Empty();
        }

        /// <summary>The company's live transaction groups counted by description and status, for one description when given.</summary>
        private static Task<ApiResult> Groups(ApiRequest request)
        {
            if (!long.TryParse(request.Segment(2), out long companyID))
                return Task.FromResult(ApiResult.Error(HttpStatusCode.BadRequest, "The company must be a number."));
            if (companyID != request.Account.CompanyID)
                return Task.FromResult(ApiResult.Error(HttpStatusCode.Forbidden, "The groups of another company are not yours to see."));
            string description = request.Segment(3);
            using (DatabaseContext db = ServerDatabase.Open())
            {
                List<GroupCount> groups = db.TransactionGroups
                    .Where(g => g.Company.CompanyID == companyID && !g.IsDeleted && (description == null || g.Description == description))
                    .GroupBy(g => new { g.Description, g.Status })
                    .Select(g => new { g.Key.Description, g.Key.Status, Counted = g.Count() })
                    .OrderBy(g => g.Description).ThenBy(g => g.Status).ToList()
                    .Select(g => new GroupCount { Description = g.Description, Status = g.Status, Counted = g.Counted }).ToList();
                return Task.FromResult(ApiResult.Ok(groups));
            }
        }

        /// <summary>
        /// The clients of the company's live groups of the description whose status, without the archive
        /// markers "*|" and "|*", is the one asked for; with how many each has, by name.
        /// </summary>
        private static Task<ApiResult> GroupedClients(ApiRequest request)
        {
            if (!long.TryParse(request.Segment(2), out long companyID))
                return Task.FromResult(ApiResult.Error(HttpStatusCode.BadRequest, "The company must be a number."));
            if (companyID != request.Account.CompanyID)
                return Task.FromResult(ApiResult.Error(HttpStatusCode.Forbidden, "The groups of another company are not yours to see."));
            string description = request.Segment(3), status = request.Segment(4);
            using (DatabaseContext db = ServerDatabase.Open())
            {
                List<GroupedClient> clients = db.TransactionGroups.Include(g => g.Client)
                    .Where(g => g.Company.CompanyID == companyID && !g.IsDeleted && g.Description == description && g.Client != null).ToList()
                    .Where(g => (g.Status ?? "").Replace("*|", "").Replace("|*", "") == status)
                    .GroupBy(g => g.Client.ClientID)
                    .Select(g => new GroupedClient
                    {
                        ClientID = g.Key,
                        ClientNumber = g.First().Client.ClientNumber,
                        CompanyName = g.First().Client.CompanyName,
                        Counted = g.Count(),
                    })
                    .OrderBy(c => c.CompanyName).ToList();
                return Task.FromResult(ApiResult.Ok(clients));
            }
        }

        private static bool Holds(string text, string term) => text != null && text.IndexOf(term, StringComparison.OrdinalIgnoreCase) >= 0;
    }
}
