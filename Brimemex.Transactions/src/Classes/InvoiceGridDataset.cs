using System.ComponentModel;
using System.Data;

namespace Brimemex.Transactions
{
    /// <summary>
    /// The data set the transactions explorer's designer binds its grid to: one table, InvoiceGrid,
    /// with the columns the grid's columns name. The explorer fills the grid itself.
    /// </summary>
    public class InvoiceGridDataset : DataSet
    {
        private static readonly string[] Columns =
        {
            "FlagColor", "IsExternallyCreated", "IsImported", "IsProforma", "IsTaxApplicable", "InvoiceNumber", "CompanyName", "ClientNumber",
            "Description", "UpdatedAt", "InvoiceCreatedAt", "TransactionDate", "Shift", "ReportName", "Name", "Total", "Subtotal", "Tax", "Payments",
            "Discount", "TaxDescription", "RecipientEmail", "Language", "Salt", "ClientID", "Code", "CreatedBy", "CreatedAt", "ApprovedBy", "ApprovedAt",
            "InvoiceID", "PurchaseOrder", "PhotoDescription", "LocationMarker", "Summary1", "Summary2", "Summary3", "Summary4", "Summary5", "IsLocked",
            "IsAutoCreated", "Currency", "Custom1", "Custom2", "Custom3", "Custom4", "Custom5", "CompletedAt"
        };

        public InvoiceGridDataset()
        {
            DataSetName = "InvoiceGridDataset";
            DataTable table = Tables.Add("InvoiceGrid");
            foreach (string column in Columns)
                table.Columns.Add(column);
        }
    }
}

namespace Brimemex.Transactions.InvoiceGridDatasetTableAdapters
{
    /// <summary>The designer's table adapter for InvoiceGrid (designer binding only).</summary>
    public class InvoiceGridTableAdapter : Component
    {
        public bool ClearBeforeFill { get; set; } = true;
    }
}
