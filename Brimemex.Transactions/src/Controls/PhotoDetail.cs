/*
 * Loads into the inherited grid the active snapshots of Photo, ordered by Sequence, with their
 * note, position, compass direction, image path and upload time. Nothing loads while Photo is
 * null.
 */
using System;
using System.Data.Entity;
using System.Linq;
using System.Windows.Forms;
using Brimemex.Core.Entities;

namespace Brimemex.Transactions.Controls
{
    /// <summary>A task photo (Photo) and its snapshots.</summary>
    public class PhotoDetail : ListControl
    {
        public Photo Photo { get; set; }

        protected override async System.Threading.Tasks.Task LoadListAsync()
        {
            var db = new DatabaseContext();
            if (Photo == null) return;
            long photoID = Photo.PhotoID;
            dgvList.DataSource = await db.Snapshots.Where(s => s.Photo.PhotoID == photoID && s.IsActive).OrderBy(s => s.Sequence)
                .Select(s => new { s.Sequence, s.Number, s.Note, s.Latitude, s.Longitude, s.CompassDirection, s.ImagePath, s.UploadedAt }).ToListAsync();
        }
    }
}
