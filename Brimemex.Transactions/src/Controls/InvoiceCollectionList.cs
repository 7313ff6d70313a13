/*
 * Lists in the inherited grid the active collection links under ParentInvoiceID, oldest first,
 * each showing its child document's number and description.
 */
using System;
using System.Data.Entity;
using System.Linq;
using System.Windows.Forms;
using Brimemex.Core.Entities;

namespace Brimemex.Transactions.Controls
{
    /// <summary>The documents collected under a parent document (ParentInvoiceID).</summary>
    public class InvoiceCollectionList : ListControl
    {
        public long ParentInvoiceID { get; set; }

        protected override async System.Threading.Tasks.Task LoadListAsync()
        {
            var db = new DatabaseContext();
            // Copied to a local so the query takes a plain parameter; left at 0, it matches only
            // links whose parent id is 0.
            long parentID = ParentInvoiceID;
            dgvList.DataSource = await db.InvoiceCollections.Where(c => c.ParentInvoice.InvoiceID == parentID && c.IsActive).OrderBy(c => c.CreatedAt)
                .Select(c => new { c.Description, c.ChildInvoice.InvoiceNumber, Document = c.ChildInvoice.Description, c.CreatedAt, c.CreatedBy }).ToListAsync();
        }
    }
}
