/*
 * Thin wrappers that build API paths and request objects for transaction capture and hand them to
 * ApiClient, returning its tasks without awaiting them.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Brimemex.Core.API.Contracts;

namespace Brimemex.Core.API
{
    public static class TransactionCapture
    {
        public static Task<List<BillableItemLookup>> SearchBillableItems(long companyID, string searchTerm)
        {
            // A null, empty or all-space term lists the company's items with no term segment.
            // Otherwise the term is trimmed and escaped into the path, so " a/b " becomes a%2Fb.
            if (string.IsNullOrWhiteSpace(searchTerm))
                return ApiClient.GetAsync<List<BillableItemLookup>>($"transaction/billable-items/{companyID}");
            return ApiClient.GetAsync<List<BillableItemLookup>>($"transaction/billable-items/{companyID}/{System.Uri.EscapeDataString(searchTerm.Trim())}");
        }

        public static Task<AddCapturedItemResult> AddCapturedItem(long invoiceID, long companyID, long billableItemID, decimal quantity, string description)
        {
            // A null description is sent as an empty string.
            var req = new AddCapturedItemRequest
            {
                InvoiceID = invoiceID, CompanyID = companyID, BillableItemID = billableItemID,
                Quantity = quantity, Description = description ?? ""
            };
            return ApiClient.PostAsync<AddCapturedItemResult>("transaction/add-item", req);
        }
    }
}
