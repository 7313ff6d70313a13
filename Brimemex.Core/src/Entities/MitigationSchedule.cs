/*
 * Tracks one scheduled mitigation item with its planned and actual dates, an optional supporting
 * file stored as bytes, a status that starts as Pending, and creation and closeout details. Links
 * to company, affiliate and a document index are navigation properties.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Brimemex.Core.Entities
{
    public class MitigationSchedule
    {
        public MitigationSchedule()
        {

        }

        [Key]
        public long MitigationScheduleID { get; set; }
        [Display(Name = "Description", GroupName = "General", Order = 10)]
        public string Description { get; set; } = "";
        /// <summary>
        /// ScheduledDate, ActualDate, CreatedAt and CloseoutAt each take DateTime.Now in their own
        /// initializer. A new record therefore already holds actual and closeout dates, possibly a
        /// few ticks apart.
        /// </summary>
        [Display(Name = "Scheduled Date", GroupName = "General", Order = 20)]
        public DateTime ScheduledDate { get; set; } = DateTime.Now;
        [Display(Name = "Actual Date", GroupName = "General", Order = 30)]
        public DateTime ActualDate { get; set; } = DateTime.Now;
        [Display(Name = "Extension", GroupName = "General", Order = 40)]
        public string FileExtension { get; set; } = "";
        /// <summary>
        /// SizeInBytes is stored separately and not derived from this array, so a caller setting
        /// BLOB must set SizeInBytes to BLOB.Length itself, e.g. 2048 for a 2048-byte file.
        /// </summary>
        [Display(Name = "Supporting Document", GroupName = "General", Order = 50)]
        public byte[] BLOB { get; set; }
        [Display(Name = "Size", GroupName = "General", Order = 60)]
        public long SizeInBytes { get; set; }
        [Display(Name = "Status", GroupName = "General", Order = 61)]
        public string Status { get; set; } = "Pending";
        [Display(Name = "Active", GroupName = "General", Order = 70)]
        public bool IsActive { get; set; } = true;
        public bool IsDeleted { get; set; } = false;
        public virtual Company Company { get; set; }
        public virtual Affiliate Affiliate { get; set; }
        public virtual DocumentIndex DocumentIndex { get; set; }
        [Display(Name = "Created At", GroupName = "System", ShortName = "ReadOnly", Order = 1000)]
        public DateTime? CreatedAt { get; set; } = DateTime.Now;
        [Display(Name = "Created By", GroupName = "System", ShortName = "ReadOnly", Order = 1001)]
        public string CreatedBy { get; set; } = "";
        [Display(Name = "Closeout At", GroupName = "System", ShortName = "ReadOnly", Order = 1002)]
        public DateTime? CloseoutAt { get; set; } = DateTime.Now;
        [Display(Name = "Closeout By", GroupName = "System", ShortName = "ReadOnly", Order = 1003)]
        public string CloseoutBy { get; set; } = "";
    }
}
