// Stands in for the web API's transaction capture lookup (Brimemex.Core.API.TransactionCapture.SearchBillableItems):
// transaction/billable-items/{company}[/{term}].
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Brimemex.Core.API.Contracts;
using Brimemex.Core.Entities;

namespace Brimemex.Stubs.Api
{
    public static class TransactionRoutes
    {
        public static void Register(ApiServer server)
        {
            server.Map("GET", "transaction/billable-items/{company}", BillableItems);
            server.Map("GET", "transaction/billable-items/{company}/{term}", BillableItems);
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

        private static bool Holds(string text, string term) => text != null && text.IndexOf(term, StringComparison.OrdinalIgnoreCase) >= 0;
    }
}
