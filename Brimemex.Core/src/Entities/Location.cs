/*
 * Stores a described set of points for a contact and company, with active and deleted flags and
 * creation details stamped at construction.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Brimemex.Core.Entities
{
    public class Location
    {
        public Location()
        {

        }

        [Key]
        public long LocationID { get; set; }
        /// <summary>
        /// Each PointF holds float X and Y values. The list has no initializer, so it is null on a
        /// new Location until assigned.
        /// </summary>
        public List<System.Drawing.PointF> Points { get; set; }

        public bool IsDeleted { get; set; } = false;
        public string Description { get; set; } = "";
        public bool IsActive { get; set; } = true;
        public virtual Company Company { get; set; }
        public virtual Contact Contact { get; set; }
        [Display(Name = "Created At", GroupName = "System", ShortName = "ReadOnly", Order = 1000)]
        public DateTime? CreatedAt { get; set; } = DateTime.Now;
        [Display(Name = "Created By", GroupName = "System", ShortName = "ReadOnly", Order = 1001)]
        public string CreatedBy { get; set; } = "";

    }
}
