/*
 * Holds numeric identifiers for a billable item, invoice, transaction type, company, affiliate and
 * client, together with display name and group text.
 */
namespace Brimemex.Transactions.Controls
{
    public class TransactionParameters
    {
        public long BillableItemID { get; set; }
        public long InvoiceID { get; set; }
        public long TransactionTypeID { get; set; }
        public long CompanyID { get; set; }
        public long AffiliateID { get; set; }
        public long ClientID { get; set; }
        public string DisplayName { get; set; }
        public string Group { get; set; }
    }
}
