using System;
using System.Data.Entity;
using System.Linq;
using System.Windows.Forms;
using Brimemex.Core.Entities;

namespace Brimemex.Transactions.Controls
{
    /// <summary>The lab results of Session.Invoice: each live line's code, description, value, unit, group and calculation error, in display order.</summary>
    public class LabSummary : ListControl
    {
        protected override async System.Threading.Tasks.Task LoadListAsync()
        {
            var db = new DatabaseContext();
            if (Session.Invoice == null) return;
            long invoiceID = Session.Invoice.InvoiceID;
            dgvList.DataSource = await db.Transactions.Where(t => t.Invoice.InvoiceID == invoiceID && !t.IsDeleted).OrderBy(t => t.DisplayOrder)
                .Select(t => new { t.BillableItemCode, t.Description, t.Value, t.UnitOfMeasure, t.Group, t.CalculationError }).ToListAsync();
        }
    }
}
