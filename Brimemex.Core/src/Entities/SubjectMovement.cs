/*
 * Persists one movement record linking a Subject to a Client, with active, deleted and imported
 * flags and a LegacyID. Its constructor sets only IsActive to true. CreatedAt and CreatedBy
 * therefore stay null, unlike the other entities, which stamp them on construction.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Brimemex.Core.Entities
{
    #region Subject Movement
    public class SubjectMovement
    {
        [Key]
        public long SubjectMovementID { get; set; }
        public virtual Subject Subject { get; set; }
        public virtual Client Client { get; set; }
        [Display(Name = "Is Active", Order = 120, GroupName = "General")]
        public bool IsActive { get; set; }
        [Display(Name = "Created At", Order = 1000, GroupName = "General", ShortName = "ReadOnly")]
        public DateTime? CreatedAt { get; set; }
        [Display(Name = "Created By", Order = 1001, GroupName = "General", ShortName = "ReadOnly")]
        public string CreatedBy { get; set; }
        [Display(Name = "Is Deleted", Order = 1002, GroupName = "")]
        public bool IsDeleted { get; set; }
        public virtual Company Company { get; set; }
        /// <summary>
        /// The constructor does not set LegacyID or IsImported, so they keep their defaults of 0
        /// and false.
        /// </summary>
        [Display(Name = "Legacy ID", Order = 130, GroupName = "General")]
        public long LegacyID { get; set; }
        [Display(Name = "Is Imported", Order = 1003, GroupName = "General")]
        public bool IsImported { get; set; }
        public SubjectMovement()
        {
            IsActive = true;
        }
    }
    #endregion
}
