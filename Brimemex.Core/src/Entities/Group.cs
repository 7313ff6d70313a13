/*
 * Holds a named group with audit fields, visibility, active and deleted flags and an owning
 * company; a new group starts visible, active and not deleted.
 */
namespace Brimemex.Core.Entities
{
    using System;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.ComponentModel.DataAnnotations;

    public class Group
    {
        [Key]
        public long GroupID { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// Both audit fields are nullable and are not filled by this class. Their Order values from
        /// 1000 up place them after the General fields, whose Order is 110.
        /// </summary>
        [Display(Name = "Created At", Order = 1000, GroupName = "System", ShortName = "ReadOnly")]
        public DateTime? CreatedAt { get; set; }

        [Display(Name = "Created By", Order = 1001, GroupName = "System", ShortName = "ReadOnly")]
        public string CreatedBy { get; set; }

        /// <summary>
        /// IsVisible and IsActive share Order 110, so Order alone does not decide which of them
        /// comes first.
        /// </summary>
        [Display(Name = "Is Visible", Order = 110, GroupName = "General")]
        public bool IsVisible { get; set; } = true;

        [Display(Name = "Is Active", Order = 110, GroupName = "General")]
        public bool IsActive { get; set; } = true;

        [Display(Name = "Is Deleted", Order = 1002, GroupName = "")]
        public bool IsDeleted { get; set; } = false;
        /// <summary>
        /// Not virtual, so EF6 will not lazy-load it.
        /// </summary>
        public Company Company { get; set; }
        /// <summary>Read by Tools' Company Clone; not stored.</summary>
        [NotMapped]
        public Specie Specie { get; set; }

    }
}
