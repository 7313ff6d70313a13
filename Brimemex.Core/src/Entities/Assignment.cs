/*
 * Records the assignment of a photo within a company from one affiliate to another. It keeps the
 * assignment type before and after the change, a creation stamp, and active and deleted flags.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Brimemex.Core.Entities
{
    public class Assignment
    {
        [Key]
        public long AssignmentID { get; set; } //Key

        public virtual Photo Photo { get; set; }

        public virtual Company Company { get; set; }

        /// <summary>
        /// This class has two Affiliate navigations, AssignedByAffiliate and AssignedToAffiliate.
        /// They are independent references, so the two can point to different affiliates.
        /// </summary>
        public virtual Affiliate AssignedByAffiliate { get; set; }

        public virtual Affiliate AssignedToAffiliate { get; set; }

        public DateTime AssignedAt { get; set; }

        public string CreatedBy { get; set; } = "";

        public DateTime CreatedAt { get; set; } = DateTime.Now;

        /// <summary>
        /// Starts at -1 rather than 0 when no creator ID is assigned.
        /// </summary>
        public long CreatedByUserID { get; set; } = -1;

        public bool IsActive { get; set; } = true;

        public AssignmentTypes AssignmentTypeBefore { get; set; }
        
        public AssignmentTypes AssignmentTypeAfter { get; set; }

        public bool IsDeleted { get; set; }
    }
}
