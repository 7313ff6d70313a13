/*
 * Defines three persisted entities for contracts and their paragraph-level compliance data.
 * Contract is the parent record. ContractIndex links one Contract to one DocumentIndex and has
 * compliance fields of its own. DocumentIndex holds a paragraph's text, position, colours,
 * schedule settings and compliance fields. The types connect only through navigation properties,
 * and no code here reads or writes another type. Each constructor sets IsActive to true, sets
 * CreatedAt to the local time of construction and replaces most null strings with empty ones. A
 * new object is saved with those values unless the caller changes them. In each Display attribute,
 * ShortName holds a marker such as ReadOnly, or a "Note:" text, rather than a short label.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Brimemex.Core.Entities
{
    #region Contract
    /// <summary>
    /// Deletion is recorded as a flag. IsDeleted is left at the bool default, so a new Contract
    /// starts as not deleted.
    /// </summary>
    public class Contract
    {
        [Key]
        public long ContractID { get; set; }
        [Display(Name = "Description", Order = 10, GroupName = "General")]
        public string Description { get; set; }
        [Display(Name = "Active", Order = 50, GroupName = "General")]
        public bool IsActive { get; set; }
        [Display(Name = "Created At", Order = 1000, GroupName = "System", ShortName = "ReadOnly")]
        public DateTime? CreatedAt { get; set; }
        [Display(Name = "Created By", Order = 1001, GroupName = "System", ShortName = "ReadOnly")]
        public string CreatedBy { get; set; }
        public bool IsDeleted { get; set; }
        /// <summary>
        /// Because these navigation properties are virtual, EF6 proxies can load them on first
        /// access when lazy loading is enabled. On a Contract built with new, both stay null until
        /// assigned.
        /// </summary>
        public virtual Company Company { get; set; }
        public virtual Affiliate Affiliate { get; set; }
        public Contract()

        {
            Description = "";
            IsActive = true;
            // DateTime.Now is local time, not UTC. When EF loads a stored row it runs this
            // constructor first and then overwrites CreatedAt with the stored value, so this
            // default only survives on newly created objects.
            CreatedAt = DateTime.Now;
            CreatedBy = "";
        }
    }
    #endregion
    #region ContractIndex
    /// <summary>
    /// Joins one Contract to one DocumentIndex. Its compliance fields have the same meaning as the
    /// fields of the same names on DocumentIndex but are stored separately. Nothing here copies
    /// values between the two, so editing one leaves the other unchanged.
    /// </summary>
    public class ContractIndex
    {
        [Key]
        public long ContractIndexID { get; set; }
        public virtual Contract Contract { get; set; }
        public virtual DocumentIndex DocumentIndex { get; set; }
        /// <summary>
        /// NotApplicable, IsNonComplaince and IsComplaince are three independent bools. No code
        /// here keeps them mutually exclusive, so any combination can be stored.
        /// </summary>
        [Display(Name = "Not Applicable", Order = 70, GroupName = "Compliance")]
        public bool NotApplicable { get; set; }
        [Display(Name = "Non Compliance", Order = 71, GroupName = "Compliance")]
        public bool IsNonComplaince { get; set; }
        [Display(Name = "Compliance", Order = 80, GroupName = "Compliance")]
        public bool IsComplaince { get; set; }
        [Display(Name = "Non-Compliance Categorisation", Order = 80, GroupName = "Compliance")]
        public string NonComplianceCategorisation { get; set; }
        [Display(Name = "Findings/Remarks", Order = 90, GroupName = "Compliance")]
        public string FindingsOrRemarks { get; set; }
        [Display(Name = "Created At", Order = 1000, GroupName = "System", ShortName = "ReadOnly")]
        public DateTime? CreatedAt { get; set; }
        [Display(Name = "Created By", Order = 1001, GroupName = "System", ShortName = "ReadOnly")]
        public string CreatedBy { get; set; }
        public bool IsDeleted { get; set; }
        [Display(Name = "Active", Order = 60, GroupName = "General")]
        public bool IsActive { get; set; }
        public virtual Company Company { get; set; }
        /// <summary>
        /// The constructor explicitly resets the compliance flags to false, which is already their
        /// default. IsDeleted stays false. Contract, DocumentIndex and Company stay null until they
        /// are assigned or loaded.
        /// </summary>
        public ContractIndex()
        {
            NotApplicable = false;
            IsNonComplaince = false;
            IsComplaince = false;
            NonComplianceCategorisation = "";
            FindingsOrRemarks = "";
            CreatedAt = DateTime.Now;
            CreatedBy = "";
            IsActive = true;
        }
    }
    #endregion
    #region Document Index
    /// <summary>
    /// Describes one indexed paragraph: its number, text, comments, offset and length, colours and
    /// tags. It also holds schedule settings (recurrence, start and end dates, end-after count,
    /// lead times) and the paragraph's own compliance fields. It belongs to a ReferenceDocument and
    /// a Company through virtual navigations.
    /// </summary>
    public class DocumentIndex
    {
        [Key]
        public long DocumentIndexID { get; set; }
        [Display(Name = "Paragraph Number", Order = 1, GroupName = "General-Audit")]
        public string ParagraphNumber { get; set; }
        [Display(Name = "Paragraph", Order = 10, GroupName = "General-Audit")]
        public string Paragraph { get; set; }
        [Display(Name = "Comments", Order = 15, GroupName = "General-Audit")]
        public string Comments { get; set; }
        [Display(Name = "Offset", Order = 20, GroupName = "General")]
        public long OffsetLocation { get; set; }
        [Display(Name = "Length", Order = 30, GroupName = "General")]
        public long ParagraphLength { get; set; }
        [Display(Name = "Fore Color", Order = 40, GroupName = "General")]
        public string ForeColor { get; set; }
        [Display(Name = "Back Color", Order = 50, GroupName = "General")]
        public string BackColor { get; set; }
        [Display(Name = "Tags", Order = 50, GroupName = "General-Audit")]
        public string Tags { get; set; }
        [Display(Name = "Stage/Duration", Order = 61, GroupName = "Schedule", ShortName = "Note:Stage or Duration description. Not to be mistaken for 'End Date'")]
        public string StageDuration { get; set; }
        /// <summary>
        /// Unlike the other navigation properties in this file, Affiliate is not virtual, so EF6
        /// does not lazy-load it. It is filled only when code loads it explicitly, for example with
        /// Include, or assigns it.
        /// </summary>
        [Display(Name = "Responsible Party", Order = 62, GroupName = "Schedule")]
        public Affiliate Affiliate { get; set; }
        [Display(Name = "Type of Deliverable", Order = 63, GroupName = "Schedule", ShortName = "Note:Dropdown-Deliverables")]
        public string TypeOfDeliverable { get; set; }
        [Display(Name = "Checklist", Order = 64, GroupName = "Schedule")]
        public string Checklist { get; set; }
        [Display(Name = "Instruction", Order = 64, GroupName = "Schedule")]
        public string Instruction { get; set; }
        [Display(Name = "Recurrence", Order = 65, GroupName = "Schedule", ShortName = "Note:Dropdown-Recurrance")]
        public string Recurrence { get; set; }
        /// <summary>
        /// RecurEvery and EndAfter are plain ints with no range check here. The constructor sets
        /// both to 1.
        /// </summary>
        [Display(Name = "Recur Every", Order = 66, GroupName = "Schedule", ShortName = "Note:Numeric value")]
        public int RecurEvery { get; set; }
        [Display(Name = "Start Date", Order = 67, GroupName = "Schedule")]
        public DateTime StartDate { get; set; }
        [Display(Name = "End Date", Order = 68, GroupName = "Schedule")]
        public DateTime EndDate { get; set; }
        [Display(Name = "End After", Order = 69, GroupName = "Schedule", ShortName = "Note:End after ___ occurance(s)")]
        public int EndAfter { get; set; }
        [Display(Name = "Include in Schedule", Order = 82, GroupName = "Schedule")]
        public bool IsIncludedInSchedule { get; set; }
        /// <summary>
        /// Prompt marks these two values as days. With the defaults of 21 and 28, the warning
        /// threshold falls seven days before the critical one. Nothing in this class stops the
        /// warning from being set larger than the critical value.
        /// </summary>
        [Display(Name = "Lead Time - Warning", Order = 80, GroupName = "Schedule", Prompt = "Days", ShortName = "Note:A warning will be raised after ___ day(s)")]
        public int LeadTimeWarning { get; set; }
        [Display(Name = "Lead Time - Critical", Order = 81, GroupName = "Schedule", Prompt = "Days", ShortName = "Note:A critical warning will be raised after ___ day(s)")]
        public int LeadTimeCritical { get; set; }
        [Display(Name = "Not Applicable", Order = 90, GroupName = "Compliance")]
        public bool NotApplicable { get; set; }
        [Display(Name = "Non Compliance", Order = 91, GroupName = "Compliance")]
        public bool IsNonCompliance { get; set; }
        [Display(Name = "Compliance", Order = 100, GroupName = "Compliance")]
        public bool IsCompliance { get; set; }
        [Display(Name = "Non-Compliance Categorisation", Order = 110, GroupName = "Compliance")]
        public string NonComplianceCategorisation { get; set; }
        [Display(Name = "Findings/Remarks", Order = 120, GroupName = "Compliance")]
        public string FindingsOrRemarks { get; set; }
        [Display(Name = "Created At", Order = 1000, GroupName = "System", ShortName = "ReadOnly")]
        public DateTime? CreatedAt { get; set; }
        [Display(Name = "Created By", Order = 1001, GroupName = "System", ShortName = "ReadOnly")]
        public string CreatedBy { get; set; }
        public bool IsDeleted { get; set; }
        [Display(Name = "Active", Order = 900, GroupName = "General-Audit")]
        public bool IsActive { get; set; }
        public virtual ReferenceDocument ReferenceDocument { get; set; }
        public virtual Company Company { get; set; }
        /// <summary>
        /// Every string property gets an empty or default value except ParagraphNumber, which is
        /// left null. IsIncludedInSchedule starts false, so a new paragraph is outside the schedule
        /// until it is switched on.
        /// </summary>
        public DocumentIndex()

        {
            Paragraph = "";
            Comments = "";
            OffsetLocation = 0;
            ParagraphLength = 0;
            // Colours are kept as #RRGGBB hex strings. The defaults give black text on a white
            // background.
            ForeColor = "#000000";
            BackColor = "#FFFFFF";
            Tags = "";
            StageDuration = "";
            TypeOfDeliverable = "";
            Checklist = "";
            Instruction = "";
            Recurrence = "";
            RecurEvery = 1;
            // StartDate and EndDate are non-nullable and come from two separate DateTime.Now
            // reads. On a new object they are equal or differ by a few ticks, giving a near-empty
            // range until real dates are set.
            StartDate = DateTime.Now;
            EndDate = DateTime.Now;
            EndAfter = 1;
            IsIncludedInSchedule = false;
            LeadTimeWarning = 21;
            LeadTimeCritical = 28;
            NotApplicable = false;
            IsNonCompliance = false;
            IsCompliance = false;
            NonComplianceCategorisation = "";
            FindingsOrRemarks = "";
            CreatedAt = DateTime.Now;
            CreatedBy = "";
            IsActive = true;
        }
    }
    #endregion
}
