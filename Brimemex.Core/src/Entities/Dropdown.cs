/*
 * Defines one configurable list item. It holds a description and value and its place in a
 * hierarchy through group, parent and root names and keys. It also carries two turnaround
 * settings, a contact to notify, and creation and deletion stamps. Display attributes give each
 * editable field a label and sort order. HasChildren and SourceDocumentName are NotMapped and
 * exist only on the object, and SourceDocumentName derives its text from the SourceDocument
 * navigation.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Brimemex.Core.Entities
{
    public class Dropdown
    {
        [Key]
        public long DropdownID { get; set; }//Key 

        [Display(Name = "Description", Order = 10, GroupName = "General")]
        public string Description { get; set; } = "";

        [Display(Name = "Value", Order = 20, GroupName = "General")]
        public string Value { get; set; } = "";

        [Display(Name = "Group", Order = 30, GroupName = "General")]
        public string Group { get; set; } = "";

        [Display(Name = "Parent Group", Order = 40, GroupName = "General")]
        public string ParentGroup { get; set; } = "";

        [Display(Name = "Root Group", Order = 50, GroupName = "General")]
        public string RootGroup { get; set; } = "";

        [Display(Name = "Key", Order = 100, GroupName = "General")]
        public string Key { get; set; } = "";

        [Display(Name = "Parent Key", Order = 110, GroupName = "General")]
        public string ParentKey { get; set; } = "";

        [Display(Name = "Root Key", Order = 115, GroupName = "General")]
        public string RootKey { get; set; } = "";

        [Display(Name = "UID Part", Order = 130, GroupName = "General")]
        public string UIDPart { get; set; } = "";

        /// <summary>
        /// Uses Order 130, the same value as UIDPart, so the attributes alone give these two fields
        /// no order relative to each other.
        /// </summary>
        [Display(Name = "Folder Filter", Order = 130, GroupName = "General", ShortName = "Note:When a folder is supplied this item will by displayed based on selected folder")]
        public string ForcedFolder { get; set; } = "";

        [Display(Name = "Contact to Notify", Order = 60, GroupName = "General")]
        public virtual Contact Contact { get; set; }

        [Display(Name = "Notify Contact", Order = 70, GroupName = "General")]
        public bool IsNotifyContactEnabled { get; set; } = false;

        /// <summary>
        /// Each turnaround pairs an int count with a TurnaroundUnit. TAT1Hours and TAT2Hours have
        /// no Display attribute and no initialiser, so they start at 0. Nothing in this class
        /// derives them from the count and unit.
        /// </summary>
        [Display(Name = "TAT1", Order = 81, GroupName = "General")]
        public int TAT1 { get; set; } = 0;

        [Display(Name = "Unit", Order = 83, GroupName = "General")]
        public TurnaroundUnit TAT1Unit { get; set; }

        public int TAT1Hours { get; set; }

        [Display(Name = "TAT2", Order = 85, GroupName = "General")]
        public int TAT2 { get; set; } = 0;

        [Display(Name = "Unit", Order = 87, GroupName = "General")]
        public TurnaroundUnit TAT2Unit { get; set; }

        public int TAT2Hours { get; set; }

        /// <summary>
        /// Defaults to 1, while TAT1 and TAT2 default to 0.
        /// </summary>
        public int ExpectedTurnaroundTime { get; set; } = 1;

        [Display(Name = "Is Mobile", Order = 90, GroupName = "General")]
        public bool IsMobile { get; set; } = false;

        public virtual Company Company { get; set; }

        [Display(Name = "Created At", Order = 1000, GroupName = "System", ShortName = "ReadOnly")]
        public DateTime? CreatedAt { get; set; } = DateTime.Now;

        [Display(Name = "Created By", Order = 1001, GroupName = "System", ShortName = "ReadOnly")]
        public string CreatedBy { get; set; } = "";

        [Display(Name = "Is Deleted", Order = 1002, GroupName = "")]
        public bool IsDeleted { get; set; } = false;

        [Display(Name = "Display Order", Order = 120, GroupName = "General")]
        public long DisplayOrder { get; set; } = 0;

        [Display(Name = "Is Automation Enabled", Order = 140, GroupName = "General")]
        public bool IsAutomationEnabled { get; set; }

        /// <summary>
        /// Not mapped to a column, so it reads false on every newly created or loaded object until
        /// code sets it.
        /// </summary>
        [NotMapped]
        public bool HasChildren { get; set; }

        public virtual SourceDocument SourceDocument { get; set; }

        /// <summary>
        /// Uses Order 140 like IsAutomationEnabled, but this field sits in the Reports group rather
        /// than General.
        /// </summary>
        [NotMapped, Display(Name = "Source Document", Order = 140, GroupName = "Reports", Prompt = "", ShortName = "ReadOnly")]
        public string SourceDocumentName
        {
            // Returns the linked document's Description, or an empty string when either the
            // navigation or its Description is null. For example, a SourceDocument whose
            // Description is null yields "". There is no setter, so the value is recomputed on
            // every read.
            get { return SourceDocument != null ? SourceDocument.Description ?? string.Empty : string.Empty; }
        }
    }
}
