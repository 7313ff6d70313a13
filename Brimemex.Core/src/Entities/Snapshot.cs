/*
 * Describes one photo capture belonging to a Photo, with its position, heading, accuracy, notes,
 * billable item and flags, plus an image path and an unmapped base64 image. Two computed
 * properties add lookups: BillableItemName reads through the BillableItem navigation, and Invoice
 * queries a new DatabaseContext for the invoice that shares this snapshot's Photo.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;

namespace Brimemex.Core.Entities
{
    public class Snapshot
    {
        public Snapshot()
        {

        }

        [Key]
        public long SnapshotID { get; set; }

        [Display(Name = "Unique Identifier", GroupName = "General", ShortName = "ReadOnly", Order = 5)]
        public string UID { get; set; } = "";

        public virtual Photo Photo { get; set; }
        [Display(Name = "Sequence", GroupName = "General", Order = 11)]
        public int Sequence { get; set; }

        [Display(Name = "Photo Number", GroupName = "Other", Order = 10)]
        public string Number { get; set; } = "";

        [Display(Name = "Image Path", GroupName = "General", Order = 70)]
        public string ImagePath { get; set; } = "";
        /// <summary>
        /// Heading is an integer in degrees and CompassDirection a separate string. They share
        /// Order 75, and neither is derived from the other here.
        /// </summary>
        [Display(Name = "Heading", GroupName = "General", Order = 75, Prompt = "degrees")]
        public int Heading { get; set; }
        [Display(Name = "Latitude", GroupName = "General", Order = 76)]
        public double Latitude { get; set; }
        [Display(Name = "Longitude", GroupName = "General", Order = 77)]
        public double Longitude { get; set; }
        [Display(Name = "Accuracy", GroupName = "General", Order = 78, Prompt = "metres")]
        public double Accuracy { get; set; }
        [Display(Name = "Compass Direction", GroupName = "General", Order = 75)]
        public string CompassDirection { get; set; } = "";
        [Display(Name = "Note", GroupName = "General", Order = 80)]
        public string Note { get; set; } = "";
        [Display(Name = "Manual Update", GroupName = "General", Order = 85)]
        public bool IsManual { get; set; } = false;
        [Display(Name = "Billable Item", GroupName = "General", ShortName = "ReadOnly",Order = 90)]
        public virtual BillableItem BillableItem { get; set; }
        /// <summary>
        /// Read-only and not mapped. It returns the linked item's Description, or an empty string
        /// when BillableItem is null, rather than throwing when no item is linked.
        /// </summary>
        [NotMapped]
        public string BillableItemName
        {
            get
            {
                if (BillableItem != null)
                {
                    return this.BillableItem.Description;
                }
                return string.Empty;
            }
        }
        [Display(Name = "Uploaded At", GroupName = "System", ShortName = "ReadOnly", Order = 1004)]
        public DateTime? UploadedAt { get; set; }

        /// <summary>
        /// Not mapped, so the base64 text is never persisted and starts empty on every load.
        /// </summary>
        [NotMapped]
        public string ImageBase64 { get; set; } = "";
        [Display(Name = "Is Active", GroupName = "Other", Order = 130)]
        public bool IsActive { get; set; } = true;
        public bool IsDeleted { get; set; } = false;
        public bool IsArchived { get; set; } = false;
        public bool IsCoverPhoto { get; set; } = false;

        public virtual Company Company { get; set; }
        [Display(Name = "Created At", GroupName = "System", ShortName = "ReadOnly", Order = 1000)]
        public DateTime? CreatedAt { get; set; } = DateTime.Now;
        [Display(Name = "Created By", GroupName = "System", ShortName = "ReadOnly", Order = 1001)]
        public string CreatedBy { get; set; } = "";

        /// <summary>
        /// Defaults to -1 rather than 0 until a user ID is assigned.
        /// </summary>
        public long CreatedByUserID { get; set; } = -1;

        /// <summary>
        /// Every read opens a new DatabaseContext and queries Invoices for one whose Photo has this
        /// snapshot's PhotoID; the result is not cached. It returns null when Photo is null or no
        /// invoice matches. With several matches, FirstOrDefault picks one, and the query has no
        /// ordering to fix which.
        /// </summary>
        [NotMapped]
        public Invoice Invoice
        {
            get
            {
                if (this.Photo != null)
                {
                    var dc = new DatabaseContext();
                    var invoice = dc.Invoices.Where(i => i.Photo.PhotoID == this.Photo.PhotoID).FirstOrDefault();
                    if (invoice != null) { return invoice; }
                }
                return null;
            }
        }

    }

}
