/*
 * Holds one project as a description under a company, with active and deleted flags and the
 * creation time and user. CreatedAt defaults to the local time at construction, and the flags
 * start active and not deleted.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Brimemex.Core.Entities
{
    public class Project
    {
        public Project()
        {

        }

        [Key]
        public long ProjectID { get; set; }

        public string Description { get; set; } = "";
        public bool IsActive { get; set; } = true;

        public bool IsDeleted { get; set; } = false;
        public virtual Company Company { get; set; }

        [Display(Name = "Created At", GroupName = "System", ShortName = "ReadOnly", Order = 1000)]
        public DateTime? CreatedAt { get; set; } = DateTime.Now;
        [Display(Name = "Created By", GroupName = "System", ShortName = "ReadOnly", Order = 1001)]
        public string CreatedBy { get; set; } = "";

    }
}
