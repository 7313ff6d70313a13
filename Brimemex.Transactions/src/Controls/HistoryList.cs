/*
 * Fills the inherited grid with the current document's notification records, newest first,
 * projecting only the columns to show. Nothing loads while the session holds no document.
 */
using System;
using System.Data.Entity;
using System.Linq;
using System.Windows.Forms;
using Brimemex.Core.Entities;

namespace Brimemex.Transactions.Controls
{
    /// <summary>The e-mails sent or queued for Session.Invoice, newest first.</summary>
    public class HistoryList : ListControl
    {
        protected override async System.Threading.Tasks.Task LoadListAsync()
        {
            var db = new DatabaseContext();
            if (Session.Invoice == null) return;
            // Copied to a local so the query captures a plain value, which Entity Framework sends
            // as a parameter.
            long invoiceID = Session.Invoice.InvoiceID;
            dgvList.DataSource = await db.NotificationPayloads.Where(p => p.Invoice.InvoiceID == invoiceID).OrderByDescending(p => p.CreatedAt)
                .Select(p => new { p.CreatedAt, p.Subject, p.ToAddress, p.IsSent, p.SentAt, p.IsRead, p.SendResult }).ToListAsync();
        }
    }
}
