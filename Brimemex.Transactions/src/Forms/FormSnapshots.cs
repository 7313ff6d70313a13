/*
 * A read-only list of one photo's active snapshots for one billable item, loaded from the database
 * when the form loads. Set PhotoID and BillableItemID before showing it.
 */
using System.Data.Entity;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Brimemex.Core.Entities;

namespace Brimemex.Transactions.Forms
{
    /// <summary>The snapshots of a photo (PhotoID) taken for one billable item (BillableItemID).</summary>
    public class FormSnapshots : Form
    {
        /// <summary>
        /// Fill sizing spreads the projected columns across the form's width.
        /// </summary>
        private readonly DataGridView dgvSnapshots = new DataGridView
        {
            Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, RowHeadersVisible = false,
            AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill, SelectionMode = DataGridViewSelectionMode.FullRowSelect
        };

        public long PhotoID { get; set; }
        public long BillableItemID { get; set; }

        public FormSnapshots()
        {
            Text = "Snapshots";
            StartPosition = FormStartPosition.CenterParent;
            Size = new Size(800, 450);
            Controls.Add(dgvSnapshots);
            Load += async (s, e) =>
            {
                // The IDs are copied into locals so the query captures plain values read at load
                // time.
                long photoID = PhotoID, itemID = BillableItemID;
                // Rows are ordered by Sequence, and the anonymous projection fixes which fields
                // become grid columns and in what order.
                dgvSnapshots.DataSource = await new DatabaseContext().Snapshots
                    .Where(x => x.Photo.PhotoID == photoID && x.BillableItem.BillableItemID == itemID && x.IsActive).OrderBy(x => x.Sequence)
                    .Select(x => new { x.Sequence, x.Number, x.Note, x.Latitude, x.Longitude, x.CompassDirection, x.ImagePath, x.UploadedAt }).ToListAsync();
            };
        }
    }
}
