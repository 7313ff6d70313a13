/*
 * Contracts for transaction capture: billable-item search rows, the add-item request that
 * TransactionCapture.AddCapturedItem builds, and its result of captured lines plus an IsProfile
 * flag.
 */
using System.Collections.Generic;

namespace Brimemex.Core.API.Contracts
{
    public class BillableItemLookup
    {
        public long BillableItemID { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
        public decimal Amount { get; set; }
        public string UnitOfMeasure { get; set; }
        public bool IsProfile { get; set; }
    }

    public class AddCapturedItemRequest
    {
        public long InvoiceID { get; set; }
        public long CompanyID { get; set; }
        public long BillableItemID { get; set; }
        public decimal Quantity { get; set; }
        /// <summary>
        /// When the request is built through TransactionCapture.AddCapturedItem, this is an empty
        /// string rather than null.
        /// </summary>
        public string Description { get; set; }
    }

    public class CapturedLine
    {
        public long TransactionID { get; set; }
        public string BillableItemCode { get; set; }
        public string Description { get; set; }
        public decimal Quantity { get; set; }
        public string UnitOfMeasure { get; set; }
        public decimal UnitPrice { get; set; }
        public decimal Total { get; set; }
        /// <summary>
        /// A line carries both a total and a tax-inclusive total; nothing here derives one from the
        /// other.
        /// </summary>
        public decimal TotalIncTax { get; set; }
    }

    public class AddCapturedItemResult
    {
        public bool IsProfile { get; set; }
        public List<CapturedLine> Lines { get; set; }
    }
}
