using Newtonsoft.Json;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Brimemex.Core.Entities
{
    /// <summary>
    /// Subjects represent animals, patients or samples.
    /// </summary>
    public class Subject
    {
        #region Properties       
        /// <summary>
        /// System record ID
        /// </summary>
        [Key]
        [Display(Name = "Database ID", Order = 1004, GroupName = "General")]
        public Int64 SubjectID { get; set; } = 0;
        /// <summary>
        /// Custom name that may be used on reporting in addition to the IDNumber
        /// </summary>
        [Display(Name = "Name", Order = 1, GroupName = "General")]
        public string Name { get; set; }
        /// <summary>
        /// IDNumber has no default, so unlike TemporaryID and ReconNote it is null on a new
        /// subject.
        /// </summary>
        [Display(Name = "Identification Number", Order = 2, GroupName = "General")]
        public string IDNumber { get; set; }  //RN-12
        /// <summary>
        /// Animal's age
        /// </summary>
        [Display(Name = "Age", Order = 2, GroupName = "General", ShortName = "Note:Enter the age as a decimal value" +
            " i.e. 1.5 will be 1 and a 1/2 year")]
        public decimal Age { get; set; } = 0;  // RN-13
        /// <summary>
        /// TemporaryID and ReconNote default to "" so that new records never carry null in them.
        /// </summary>
        [Display(Name = "Temporary ID", Order = 140, GroupName = "General")]
        public string TemporaryID { get; set; } = ""; // RN-35
        [Display(Name = "Recon Note", Order = 150, GroupName = "General")]
        public string ReconNote { get; set; } = ""; //RN-36
        /// <summary>
        /// Any additional note that may be shared as appropriate
        /// </summary>
        [Display(Name = "Internal Notes", Order = 3, GroupName = "General")]
        public string InternalNotes { get; set; }  // RN-14
        /// <summary>
        /// Date of birth, used for age calculation 
        /// </summary>
        [Display(Name = "DOB", Order = 1, GroupName = "General")]
        public DateTime? DOB { get; set; }  // RN-15
        /// <summary>
        /// Outer Navigation relationship; Subjects may be assigned to a Subject Group. 
        /// </summary>
        public virtual Group Group { get; set; } // RN-16      
        /// <summary>
        /// Database foreign key reference to the clients. E.g a horse may be owned by a client
        /// </summary>        
        public virtual Client Client { get; set; }     // RN-17
        /// <summary>
        /// A subject reference to the Specie
        /// </summary>
        public virtual Specie Specie { get; set; }  // RN-18
        /// <summary>
        /// The ShortName here packs a lookup definition, fields split by ';' after the
        /// "NOTE:ENTITY~" prefix; keep its format exactly as it is, since the code that reads it
        /// relies on that layout.
        /// </summary>
        [Display(Name = "Breed", Order = 10, GroupName = "General", ShortName = "NOTE:ENTITY~Breeds;BreedID;Description;Description<>'';Breed_BreedID;Subjects;BreedID>-1")]
        public virtual Breed Breed { get; set; }     // RN-19
        public virtual Gender Gender { get; set; }     //RN-20
        /// <summary>
        /// Created Date and Time
        /// </summary>
        [Display(Name = "Created At", Order = 1000, GroupName = "General", ShortName = "ReadOnly")]
        public DateTime? CreatedAt { get; set; }  // RN-21
        /// <summary>
        /// CreatedAt and CreatedBy have no defaults on this class, unlike Straw, so whoever creates
        /// a subject has to set them.
        /// </summary>
        [Display(Name = "Created By", Order = 1001, GroupName = "General", ShortName = "ReadOnly")]
        public string CreatedBy { get; set; } // RN-22
        /// <summary>
        /// An empty GroupName keeps IsDeleted apart from the named groups in the editor.
        /// </summary>
        [Display(Name = "Is Deleted", Order = 1002, GroupName = "")]
        public bool IsDeleted { get; set; } = false;  // RN-23
        /// <summary>
        /// Foreign key to Company/owner
        /// </summary>
        public virtual Company Company { get; set; }  // RN-25
        /// <summary>
        /// LegacyID defaults to 0, not -1 as on Straw, so here 0 cannot be read as "not imported".
        /// </summary>
        [Display(Name = "Legacy ID", Order = 130, GroupName = "General")]
        public Int64 LegacyID { get; set; }  // RN-26
        /// <summary>
        /// A new subject starts visible and active; IsDeleted is a separate flag from these two.
        /// </summary>
        [Display(Name = "Is Visible", Order = 110, GroupName = "General")]
        public bool IsVisible { get; set; } = true;  // RN-27
        [Display(Name = "Is Imported", Order = 1003, GroupName = "General")]
        public bool IsImported { get; set; } = false; // RN-32
        [Display(Name = "Is Active", Order = 120, GroupName = "General")]
        public bool IsActive { get; set; } = true;  // RN-34
        /// <summary>Read by Tools' Company Clone; not stored.</summary>
        [NotMapped]
        public string ClientString { get; set; }
        [NotMapped]
        public Affiliate Affiliate { get; set; }
        [NotMapped]
        public string AffiliateString { get; set; }
        [NotMapped]
        public string SpecieString { get; set; }
        [NotMapped]
        public string BreedString { get; set; }
        [NotMapped]
        public string GroupString { get; set; }
        [NotMapped]
        public string GenderString { get; set; }
        #endregion
    }
}
