/*
 * Lists the undeleted reports of one owner in the inherited grid, newest first. ReportListType
 * decides whether ID is a client id, a photo id or, for any other value, a document id. The switch
 * narrows the query before ordering, and a double-click opens the file in the row's Path column.
 */
using System;
using System.Data.Entity;
using System.Linq;
using System.Windows.Forms;
using Brimemex.Core.Entities;

namespace Brimemex.Transactions.Controls
{
    /// <summary>The reports stored for a client, document or photo (ReportListType and ID), newest first; double-click opens one.</summary>
    public class ReportList : ListControl
    {
        public Brimemex.ReportViewer.Classes.ReportListType ReportListType { get; set; }
        public long ID { get; set; }

        protected override async System.Threading.Tasks.Task LoadListAsync()
        {
            var db = new DatabaseContext();
            long id = ID;
            var reports = db.Reports.Where(r => !r.IsDeleted);
            switch (ReportListType)
            {
                case Brimemex.ReportViewer.Classes.ReportListType.Client: reports = reports.Where(r => r.Client.ClientID == id); break;
                case Brimemex.ReportViewer.Classes.ReportListType.Photo: reports = reports.Where(r => r.Photo.PhotoID == id); break;
                default: reports = reports.Where(r => r.Invoice.InvoiceID == id); break;
            }
            dgvList.DataSource = await reports.OrderByDescending(r => r.CreatedAt).Select(r => new { r.CreatedAt, r.Description, r.ReportStatus, r.SignedBy, r.Path }).ToListAsync();
            // Removing before adding keeps exactly one handler however often the list reloads, so
            // a double-click opens the file once.
            dgvList.CellDoubleClick -= OpenReport;
            dgvList.CellDoubleClick += OpenReport;
        }

        private void OpenReport(object sender, DataGridViewCellEventArgs e)
        {
            // Clicks on the header arrive with row index -1 and are ignored, as are rows with an
            // empty path.
            if (e.RowIndex < 0) return;
            string path = dgvList.Rows[e.RowIndex].Cells["Path"].Value?.ToString();
            if (!string.IsNullOrEmpty(path)) System.Diagnostics.Process.Start(path);
        }
    }
}
