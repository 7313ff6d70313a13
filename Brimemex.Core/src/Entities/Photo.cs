/*
 * Defines Photo, the main record for a captured item: its location, classification, assignment,
 * reporting, turnaround and billing fields. The file also holds a paging wrapper and the small
 * audit types that hang off Photo. Several Photo members are [NotMapped], so Entity Framework
 * neither stores nor loads them. Other code fills them for one use, and they come back at their
 * constructor defaults on every load. The constructor sets most members: strings to empty, several
 * ID fields to -1, optional dates to null, and CreatedAt and AssignedAt to local now. PhotoResults
 * and the audit classes have no behaviour.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Brimemex.Core.Entities
{
    using System.Data.Entity.Spatial;
    #region Photo
    public class Photo
    {
        /// <summary>
        /// Some members are not touched here. Snapshots, BillOfQuantities, DynamicForms and Reports
        /// stay null, so readers must check for null before iterating. AssignmentType keeps its
        /// enum's zero value. LeadTimeWarning and LeadTimeCritical stay at 0.
        /// </summary>
        public Photo()
        {
            // Both timestamps use local DateTime.Now. When a row is loaded, EF replaces them with
            // the stored values after this constructor runs.
            this.CreatedAt = DateTime.Now;
            this.AssignedAt = DateTime.Now;
            UID = "";
            Number = "";
            Description = "";
            Address = "";
            Sequence = 0;
            ImagePath = "";
            IsImportant = false;
            IsArchived = false;
            IsActive = true;
            // The ID fields that refer to other records start at -1 rather than a long's usual 0.
            // These are AssignedAffiliateID, AssignedByUserID, CreatedByUserID, OriginalPhotoID
            // and LinkedPhotoID. InvoiceID starts at 0. A check for "not set" must use the value
            // each field actually gets here.
            AssignedAffiliateID = -1;
            AssignedAffiliateName = "";
            Latitude = 0;
            Longitude = 0;
            Accuracy = 0;
            IsSelected = false;
            IsReportCreated = false;
            // ReportCreatedAt, UploadedAt, ScheduledAt, CompletedAt and the two lead-time dates
            // start null, marking that the event has not happened or has not been calculated.
            ReportCreatedAt = null;
            ReportPath = "";
            ReportCreatedBy = "";
            DisplayOrder = 0;
            Category = "";
            Group = "";
            Folder = "";
            Severity = "";
            Cause = "";
            Notes = "";
            Tags = "";
            IsPrivate = false;
            AssignedAffiliate = null;
            AssignedByUserID = -1;
            IsNotification = false;
            AssignedAt = DateTime.Now;
            AssignedBy = "";
            CreatedBy = "";
            CreatedByUserID = -1;
            UploadedAt = null;
            ScheduledAt = null;
            ScheduledBy = "";
            LocationMarker = "";
            LocationMarkerCategory = "";
            Icon = "";
            Company = null;
            IsAtExternalCompany = false;
            CurrentCompany = null;
            IsDeleted = false;
            IsCloseoutProof = false;
            OriginalPhotoID = -1;
            LinkedPhotoID = -1;
            Geofences = "";
            // FlagColor is a comma-separated R,G,B string, not the #RRGGBB form that DocumentIndex
            // uses.
            FlagColor = "255,255,255";
            LeadTimeWarningDate = null;
            LeadTimeCriticalDate = null;
            TATHours = 0;
            SupportingDocumentCount = 0;
            RecordedValue = 0;
            CompletedAt = null;
            TotalSnapshot = 0;
            InvoiceID = 0;
            InvoiceNumber = "";
            ImageBase64 = "";
        }

        [Key]
        [Display(Name = "System Identifier", Order = 200, GroupName = "General", ShortName = "ReadOnly")]
        public long PhotoID { get; set; }
        [Display(Name = "Unique Identifier", Order = 5, GroupName = "General", ShortName = "ReadOnly")]
        public string UID { get; set; }
        [Display(Name = "App Photo Number", Order = 6, GroupName = "General", ShortName = "ReadOnly")]
        public string Number { get; set; }
        [Display(Name = "Findings/Conclusion", Order = 20, GroupName = "General")]
        public string Description { get; set; }
        [Display(Name = "Address", Order = 30, GroupName = "General")]
        public string Address { get; set; }
        [Display(Name = "Sequence", Order = 11, GroupName = "General")]
        public int Sequence { get; set; }
        [Display(Name = "Image Path", Order = 70, GroupName = "General")]
        public string ImagePath { get; set; }
        /// <summary>
        /// Because it is [NotMapped], the image content exists here only in memory as Base64 text.
        /// ImagePath is the persisted reference.
        /// </summary>
        [NotMapped]
        public string ImageBase64 { get; set; }
        [Display(Name = "Is Important", Order = 12, GroupName = "General")]
        public bool IsImportant { get; set; }
        [Display(Name = "Is Archived", Order = 13, GroupName = "General")]
        public bool IsArchived { get; set; }
        [Display(Name = "Latitude", Order = 40, GroupName = "General")]
        public double Latitude { get; set; }
        [Display(Name = "Longitude", Order = 50, GroupName = "General")]
        public double Longitude { get; set; }
        [Display(Name = "Accuracy", Order = 60, GroupName = "General", Prompt = "metres")]
        public double Accuracy { get; set; }
        /// <summary>
        /// Like Geolocation.Location, this is not set by the constructor and is independent of
        /// Latitude, Longitude and Accuracy. Code that moves a photo must update both forms.
        /// </summary>
        public DbGeography Location { get; set; }
        public bool IsSelected { get; set; }
        [Display(Name = "Is Report Created", Order = 76, GroupName = "Other")]
        public bool IsReportCreated { get; set; }
        [Display(Name = "Report Path", Order = 77, GroupName = "General")]
        public string ReportPath { get; set; }
        [Display(Name = "Report Created At", Order = 78, GroupName = "System", ShortName = "ReadOnly")]
        public DateTime? ReportCreatedAt { get; set; }
        [Display(Name = "Report Created By", Order = 79, GroupName = "System", ShortName = "ReadOnly")]
        public string ReportCreatedBy { get; set; }
        [Display(Name = "Category", Order = 80, GroupName = "General", ShortName = "Note:DROPDOWN_BY_PARENT-Category")]
        public string Category { get; set; }
        [Display(Name = "Group", Order = 85, GroupName = "Other", ShortName = "Note:i.e. Photo, Task, Evidence etc")]
        public string Group { get; set; }
        [Display(Name = "Folder", Order = 86, GroupName = "General", ShortName = "Note:DROPDOWN_BY_PARENT-Folder")]
        public string Folder { get; set; }
        [Display(Name = "Severity", Order = 87, GroupName = "General", ShortName = "Note:DROPDOWN_BY_PARENT-Severity")]
        public string Severity { get; set; }
        [Display(Name = "Cause", Order = 88, GroupName = "General", ShortName = "Note:DROPDOWN_BY_PARENT-Cause")]
        public string Cause { get; set; }
        [Display(Name = "Notes", Order = 90, GroupName = "General")]
        public string Notes { get; set; }
        [Display(Name = "Tags", Order = 100, GroupName = "General")]
        public string Tags { get; set; }
        [Display(Name = "Location Marker", Order = 105, GroupName = "General")]
        public string LocationMarker { get; set; }
        [Display(Name = "Location Marker Category", Order = 106, GroupName = "General", ShortName = "Note:GEO_CATEGORIES~ReadOnly")]
        public string LocationMarkerCategory { get; set; }
        [Display(Name = "Icon", Order = 107, GroupName = "General")]
        public string Icon { get; set; }
        [Display(Name = "Geofences", Order = 109, GroupName = "General")]
        public string Geofences { get; set; }
        [Display(Name = "Is Active", Order = 130, GroupName = "Other")]
        public bool IsActive { get; set; }
        [Display(Name = "Is Private", Order = 140, GroupName = "Other")]
        public bool IsPrivate { get; set; }
        /// <summary>
        /// AssignedAffiliateID is a separate long that sits beside the AssignedAffiliate
        /// navigation. Nothing in this class keeps the two consistent, and AssignedAffiliateName is
        /// an unstored copy of the name.
        /// </summary>
        public long AssignedAffiliateID { get; set; }
        [Display(Name = "Display Order", Order = 120, GroupName = "Other")]
        public int DisplayOrder { get; set; }
        public virtual Affiliate AssignedAffiliate { get; set; }
        [NotMapped]
        public string AssignedAffiliateName { get; set; }
        [Display(Name = "Assignment Type", Order = 160, GroupName = "General")]
        public AssignmentTypes AssignmentType { get; set; }
        public bool IsNotification { get; set; }
        [Display(Name = "Created At", Order = 1000, GroupName = "System", ShortName = "ReadOnly")]
        public DateTime? CreatedAt { get; set; }
        [Display(Name = "Created By", Order = 1001, GroupName = "System", ShortName = "ReadOnly")]
        public string CreatedBy { get; set; }
        public long CreatedByUserID { get; set; }
        [Display(Name = "Assigned At", Order = 1002, GroupName = "System", ShortName = "ReadOnly")]
        public DateTime? AssignedAt { get; set; }
        [Display(Name = "Assigned By", Order = 1003, GroupName = "System", ShortName = "ReadOnly")]
        public string AssignedBy { get; set; }
        public long AssignedByUserID { get; set; }
        [Display(Name = "Uploaded At", Order = 1004, GroupName = "System", ShortName = "ReadOnly")]
        public DateTime? UploadedAt { get; set; }
        [Display(Name = "Scheduled At", Order = 6, GroupName = "General")]
        public DateTime? ScheduledAt { get; set; }
        [Display(Name = "Scheduled By", Order = 7, GroupName = "General")]
        public string ScheduledBy { get; set; }
        /// <summary>
        /// OriginalPhotoID and LinkedPhotoID are plain longs, not navigations, so EF does not
        /// resolve them to Photo objects.
        /// </summary>
        public long OriginalPhotoID { get; set; }
        public long LinkedPhotoID { get; set; }
        /// <summary>
        /// Company and CurrentCompany are two separate navigations to Company, and
        /// IsAtExternalCompany is a third, independent flag. The constructor sets both navigations
        /// to null and the flag to false. Nothing here ties the flag to whether the two companies
        /// differ.
        /// </summary>
        public virtual Company Company { get; set; }
        public bool IsAtExternalCompany { get; set; }
        public virtual Company CurrentCompany { get; set; }
        public bool IsDeleted { get; set; }
        public bool IsCloseoutProof { get; set; }
        public string FlagColor { get; set; }
        /// <summary>
        /// Prompt marks these lead times as hours, whereas DocumentIndex measures lead times in
        /// days. LeadTimeWarningDate, LeadTimeCriticalDate and TATHours sit beside them but are
        /// [NotMapped], and no code in this class calculates them.
        /// </summary>
        [Display(Name = "TAT1", Order = 170, GroupName = "System", Prompt = "Hours")]
        public int LeadTimeWarning { get; set; }
        [NotMapped]
        public DateTime? LeadTimeWarningDate { get; set; }
        [Display(Name = "TAT2", Order = 180, GroupName = "System", Prompt = "Hours")]
        public int LeadTimeCritical { get; set; }
        [NotMapped]
        public DateTime? LeadTimeCriticalDate { get; set; }
        [Display(Name = "Time Lapsed", Order = 181, GroupName = "System", Prompt = "Hours")]
        [NotMapped]
        public double TATHours { get; set; }
        [Display(Name = "Supporting Document Count", Order = 190, GroupName = "Other")]
        public int SupportingDocumentCount { get; set; }
        /// <summary>
        /// RecordedValue is a decimal, so amounts keep exact base-10 digits rather than the
        /// approximations a double would give.
        /// </summary>
        [Display(Name = "Recorded Value", Order = 200, GroupName = "Other")]
        public decimal RecordedValue { get; set; }
        public DateTime? CompletedAt { get; set; }
        [NotMapped]
        public List<Snapshot> Snapshots { get; set; }
        [NotMapped]
        public int TotalSnapshot { get; set; }
        [NotMapped]
        public List<BillOfQuantity> BillOfQuantities { get; set; }
        [NotMapped]
        public List<DynamicForm> DynamicForms { get; set; }
        [NotMapped]
        public List<PhotoReport> Reports { get; set; }
        [NotMapped]
        public long InvoiceID { get; set; }
        [NotMapped]
        public string InvoiceNumber { get; set; }
    }
    #endregion
    #region App Specific
    /// <summary>
    /// Carries one page of Photo records plus counts and a description of the search that produced
    /// it. It does no paging itself: PageNumber, PageSize, TotalFound and the location range hold
    /// whatever the producer assigns. Photos is null until set.
    /// </summary>
    public class PhotoResults
    {
        public List<Photo> Photos { get; set; }
        public int TotalFound { get; set; }
        public int PageNumber { get; set; }
        public int PageSize { get; set; }
        public int LocationStart { get; set; }
        public int LocationEnd { get; set; }
        public string SearchTermsUsed { get; set; }
        public int TotalAffiliatesIncluded { get; set; }
        public string AffiliateNames { get; set; }
        public string General { get; set; }
    }
    #endregion

    #region Audit
    /// <summary>
    /// BillOfQuantity and DynamicFormItem have no members, so their instances carry nothing beyond
    /// their type.
    /// </summary>
    public class BillOfQuantity { }
    public class DynamicFormItem { }
    public class DynamicFormSection
    {
        public string Heading { get; set; }
        public List<DynamicFormItem> DynamicFormItems { get; set; }
    }
    /// <summary>
    /// Forms a tree: a form has sections, each section has a heading and items, and photos are
    /// attached as Base64 text with a compass-direction string. None of these lists is initialized,
    /// so each is null until assigned.
    /// </summary>
    public class DynamicForm
    {
        public string Code { get; set; }
        public List<DynamicFormSection> FormSections { get; set; }
        public List<FormPhoto> Photos { get; set; }
    }
    public class FormPhoto
    {
        public long ID { get; set; }
        public string Base64 { get; set; }
        public string CompassDirection { get; set; }
    }
    /// <summary>
    /// Holds a description and a URL for one report attached to a Photo through its [NotMapped]
    /// Reports list.
    /// </summary>
    public class PhotoReport
    {
        public string Description { get; set; }
        public string URL { get; set; }
    }
    #endregion
}
