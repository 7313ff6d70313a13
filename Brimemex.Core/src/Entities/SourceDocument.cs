/*
 * Stores an uploaded file as bytes with its description, category, extension, size and maximum
 * image width, under a company and affiliate, with active and deleted flags and creation details.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Brimemex.Core.Entities
{
    public class SourceDocument
    {
        public SourceDocument()
        {

        }

        [Key]
        public long SourceDocumentID { get; set; }
        [Display(Name = "Description", GroupName = "General", Order = 10)]
        public string Description { get; set; } = "";
        [Display(Name = "Category", GroupName = "General", Order = 20)]
        public string Category { get; set; } = "";
        [Display(Name = "Extension", GroupName = "General", Order = 30, ShortName = "ReadOnly")]
        public string FileExtension { get; set; } = "";
        /// <summary>
        /// BLOB has no Display attribute, and SizeInBytes is not computed from it. Whoever sets the
        /// bytes must also set the size, e.g. 512 for a 512-byte array.
        /// </summary>
        public byte[] BLOB { get; set; }
        [Display(Name = "Size", GroupName = "General", Order = 40, Prompt = "Bytes", ShortName = "ReadOnly")]
        public long SizeInBytes { get; set; }
        [Display(Name = "Active", GroupName = "General", Order = 50)]
        public bool IsActive { get; set; } = true;
        public bool IsDeleted { get; set; } = false;
        public virtual Company Company { get; set; }
        public virtual Affiliate Affiliate { get; set; }
        /// <summary>
        /// Has no initializer, so it is 0 cm when unset.
        /// </summary>
        [Display(Name = "Maximum Image Width", GroupName = "General", Order = 60, Prompt = "cm")]
        public double MaxImageWidthCm { get; set; }
        [Display(Name = "Created At", GroupName = "System", ShortName = "ReadOnly", Order = 1000)]
        public DateTime? CreatedAt { get; set; } = DateTime.Now;
        [Display(Name = "Created By", GroupName = "System", ShortName = "ReadOnly", Order = 1001)]
        public string CreatedBy { get; set; } = "";
        

    }
}
