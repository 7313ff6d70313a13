/*
 * Describes a straw record as a flat set of properties: links to the semen collection, subject,
 * client, company and affiliate, stock counts, up to three storage locations, legacy import
 * identifiers, workflow flags and creation stamps. Display attributes attach a label, an order
 * value and a group name to most fields, and the order values do not follow declaration order.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Brimemex.Core.Entities
{
    /// <summary>
    /// Represents a Straws that is physically moved and a clinic/lab bulk supply
    /// </summary>
    public class Straw
    {
        #region Primary Keys
        /// <summary>
        /// Database record ID
        /// </summary>
        [Key]        
        [Display(Name = "System ID", Order = 1, GroupName = "General", ShortName = "ReadOnly")]
        public Int64 StrawID { get; set; }
        #endregion
        #region Navigation Keys     
        /// <summary>
        /// Database foreign key reference to the semen collection
        /// </summary>
        public virtual SemenCollection SemenCollection { get; set; }  // RN-17 No Multi-Straw table is created two-way foreign is correct : https://learn.microsoft.com/en-us/aspnet/mvc/overview/getting-started/database-first-development/one-to-many-relationships-vs
        /// <summary>
        /// Database foreign key reference to the subject
        /// </summary>
        public virtual Subject Subject { get; set; }    // RN-18
        /// <summary>
        /// Foreign key to Client
        /// </summary>        
        public virtual Client Client { get; set; }    // RN-19     
        /// <summary>
        /// Foreign key to Company/owner
        /// </summary>        
        public virtual Company Company { get; set; }  // RN-20
        /// <summary>
        /// Foreign key to Affiliate
        /// </summary>        
        public virtual Affiliate Affiliate { get; set; }  // RN-37
        #endregion Navigation Keys 
        #region Properties        
        /// <summary>
        /// Type and Number are grouped under Other, while most remaining fields use General.
        /// </summary>
        [Display(Name = "Straw Type", Order = 10, GroupName = "Other")]
        public string Type { get; set; } = "";  // RN-21
        [Display(Name = "Number", Order = 20, GroupName = "Other")]
        public string Number { get; set; } = "";  // RN-22
        [Display(Name = "Colour", Order = 30, GroupName = "General")]
        public string Colour { get; set; } = "";    // RN-23
        [Display(Name = "Cap Colour", Order = 40, GroupName = "General")]
        public string CapColour { get; set; } = "";   // RN-24
        /// <summary>
        /// Total has no initializer, so it starts at 0 like InStorage, and both carry the ReadOnly
        /// short name.
        /// </summary>
        [Display(Name = "Total", Order = 50, GroupName = "General", ShortName = "ReadOnly")]
        public int Total { get; set; } //RN-32       
        [Display(Name = "In Storage", Order = 60, GroupName = "General", ShortName = "ReadOnly")]
        public int InStorage { get; set; } = 0;    //RN-33
        /// <summary>
        /// The three storage locations are free text that start as empty strings rather than null.
        /// </summary>
        [Display(Name = "Storage Location 1", Order = 70, GroupName = "General")]
        public string StorageLocation1 { get; set; } = "";    // RN-25
        [Display(Name = "Storage Location 2", Order = 80, GroupName = "General")]
        public string StorageLocation2 { get; set; } = "";    //RN-26
        [Display(Name = "Storage Location 3", Order = 90, GroupName = "General")]
        public string StorageLocation3 { get; set; } = "";    //RN-27
        /// <summary>
        /// StorageCode is grouped with Type and Number under Other, not with the storage locations
        /// under General.
        /// </summary>
        [Display(Name = "Storage Code", Order = 100, GroupName = "Other")]
        public string StorageCode { get; set; } = "";    // RN-28  
        #region Legacy Fields
        [Display(Name = "Legacy Affiliate", Order = 101, GroupName = "Legacy")]
        public string LegacyAffiliate { get; set; } = "";     // RN-38 
        /// <summary>
        /// Legacy identifiers start at -1 rather than 0, so a straw built in code without an import
        /// value holds -1 in each. LegacyAffiliate instead starts as empty text.
        /// </summary>
        [Display(Name = "Legacy Semen Collection ID", Order = 110, GroupName = "Legacy")]
        public Int64 LegacySemenCollectionID { get; set; } = -1; // RN-29
        [Display(Name = "Legacy Subject ID", Order = 120, GroupName = "Legacy")]
        public Int64 LegacySubjectID { get; set; } = -1;  // RN-30
        [Display(Name = "Legacy Client ID", Order = 130, GroupName = "Legacy")]
        public Int64 LegacyClientID { get; set; } = -1;    // RN-31
        [Display(Name = "Legacy Breed ID", Order = 140, GroupName = "Legacy")]
        public Int64 LegacyBreedID { get; set; } = -1;    // RN-34
        [Display(Name = "Legacy ID", Order = 150, GroupName = "Legacy")]
        public Int64 LegacyID { get; set; } = -1;    // RN-35 
        #endregion
        [Display(Name = "Is Imported", Order = 160, GroupName = "General")]
        public bool IsImported { get; set; } = false;   // RN-36
        /// <summary>
        /// Labelled Fieldwork Session in its Display attribute, although the property is named
        /// InterfaceSession.
        /// </summary>
        [Display(Name = "Fieldwork Session", Order = 190, GroupName = "General")]
        public string InterfaceSession { get; set; } = "";  // RN-39
        /// <summary>
        /// Unlike its neighbours, IsSelected has no Display attribute, so it gets no label, order
        /// or group.
        /// </summary>
        public bool IsSelected { get; set; } = false; // RN-42
        /// <summary>
        /// The three flags share one trailing code. Their order values of 170, 180 and 185 place
        /// them before InterfaceSession at 190, even though InterfaceSession is declared first.
        /// </summary>
        [Display(Name = "Is On Hold", Order = 170, GroupName = "General")]
        public bool IsOnhold { get; set; } = false; //RN-58
        [Display(Name = "To Be Printed", Order = 180, GroupName = "General")]
        public bool IsToBePrinted { get; set; } = false;  // RN-58
        [Display(Name = "To Be Frozen", Order = 185, GroupName = "General")]
        public bool IsToBeFrozen { get; set; } = false;  // RN-58
        #region System
        /// <summary>
        /// CreatedAt takes the local clock time when the object is constructed. Because the type is
        /// nullable, it can also be cleared.
        /// </summary>
        [Display(Name = "Created At", Order = 1000, GroupName = "System", ShortName = "ReadOnly")]
        public DateTime? CreatedAt { get; set; } = DateTime.Now;    // RN-40
        [Display(Name = "Created By", Order = 1001, GroupName = "System", ShortName = "ReadOnly")]
        public string CreatedBy { get; set; } = "";  // RN-41
        /// <summary>
        /// IsDeleted, like IsSelected, has no Display attribute and starts false.
        /// </summary>
        public bool IsDeleted { get; set; } = false;
        #endregion
        #endregion
    }
}
