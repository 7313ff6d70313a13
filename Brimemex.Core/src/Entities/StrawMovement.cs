/*
 * Records one movement of units from a straw bundle: the straw, company and client it concerns,
 * how many units moved and how many are left, an optional consent document with its extension and
 * size, and who created and requested it. The last three properties are marked NotMapped and so
 * are held in memory only.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Brimemex.Core.Entities
{
    public class StrawMovement
    {
        [Key]
        public Int64 StrawMovementID { get; set; }

        public virtual Company Company { get; set; }    // RN-43
        public virtual Client Client { get; set; }   // RN-44
        [Display(Name = "Straw Bundle", Order = 20, GroupName = "General")]
        public virtual Straw Straw { get; set; }  // RN-45
        /// <summary>
        /// Both counts start at 0 and are plain stored values, and nothing here computes one from
        /// the other.
        /// </summary>
        [Display(Name = "Total Units Moved", Order = 30, GroupName = "General")]
        public int TotalUnitsMoved { get; set; } = 0;  // RN-46
        [Display(Name = "Total Units Left", Order = 40, GroupName = "General")]
        public int TotalUnitsLeft { get; set; } = 0;  // RN-47
        #region Legacy Fields
        /// <summary>
        /// LegacyID starts at -1 and is listed first in General, with order 10.
        /// </summary>
        [Display(Name = "Legacy ID", Order = 10, GroupName = "General")]
        public Int64 LegacyID { get; set; } = -1;  // RN-48
        #endregion
        [Display(Name = "Straw Number", Order = 25, GroupName = "Other")]
        public string StrawNumber { get; set; } = "";  // RN-49
        [Display(Name = "Is Imported", Order = 60, GroupName = "General")]
        public bool IsImported { get; set; } = false;   // RN-53
        [Display(Name = "Internal Notes", Order = 50, GroupName = "General")]
        public string Notes { get; set; } = "";  // RN-50
        /// <summary>
        /// BLOB holds the document bytes. SizeInBytes and FileExtension are set separately, so
        /// nothing here keeps the size equal to the array length.
        /// </summary>
        [Display(Name = "Consent Document", Order = 80, GroupName = "General")]
        public byte[] BLOB { get; set; }  // RN-51
        [Display(Name = "Extension", Order = 70, GroupName = "General")]
        public string FileExtension { get; set; } = "";    // RN-52
        [Display(Name = "Size", Order = 90, GroupName = "General")]
        public long SizeInBytes { get; set; } // RN-54
        /// <summary>
        /// CreatedAt takes the local clock time when the object is constructed.
        /// </summary>
        [Display(Name = "Created At", Order = 1000, GroupName = "General", ShortName = "ReadOnly")]
        public DateTime? CreatedAt { get; set; } = DateTime.Now; // RN-55
        [Display(Name = "Created By", Order = 1001, GroupName = "General", ShortName = "ReadOnly")]
        public string CreatedBy { get; set; } = "";  // RN-56
        [Display(Name = "Requested By", Order = 1002, GroupName = "General", ShortName = "ReadOnly")]
        public string RequestedBy { get; set; } = "";  // RN-57
        /// <summary>Read by Tools' Company Clone; not stored.</summary>
        [NotMapped]
        public Subject Subject { get; set; }
        /// <summary>
        /// StrawString and SubjectString, like Subject, are NotMapped, so Entity Framework does not
        /// persist them.
        /// </summary>
        [NotMapped]
        public string StrawString { get; set; }
        [NotMapped]
        public string SubjectString { get; set; }
    }
}
