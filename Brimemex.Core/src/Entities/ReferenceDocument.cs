/*
 * Describes a versioned, categorised reference document that points at a SourceDocument under a
 * company, with active and deleted flags and creation details.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Brimemex.Core.Entities
{
    public class ReferenceDocument
    {
        public ReferenceDocument()
        {

        }

        [Key]
        public long ReferenceDocumentID { get; set; }
        [Display(Name = "Description", GroupName = "General", Order = 10)]
        public string Description { get; set; } = "";
        [Display(Name = "Category", GroupName = "General", Order = 20)]
        public string Category { get; set; } = "";
        /// <summary>
        /// Version is text defaulting to "0.0.1", so it sorts as a string: under ordinal comparison
        /// "0.0.10" comes before "0.0.9".
        /// </summary>
        [Display(Name = "Version", GroupName = "General", Order =30)]
        public string Version { get; set; } = "0.0.1";
        [Display(Name = "Active",GroupName = "General", Order = 40)]
        public bool IsActive { get; set; } = true;
        public bool IsDeleted { get; set; } = false;
        public virtual Company Company { get; set; }
        /// <summary>
        /// The linked SourceDocument holds the file bytes; this record stores none itself.
        /// </summary>
        public virtual SourceDocument SourceDocument { get; set; }
        [Display(Name = "Created At", GroupName = "System", ShortName = "ReadOnly", Order = 1000)]
        public DateTime? CreatedAt { get; set; } = DateTime.Now;
        [Display(Name = "Created By", GroupName = "System", ShortName = "ReadOnly", Order = 1001)]
        public string CreatedBy { get; set; } = "";

    }
}
