/*
 * Persists a generated report document linked through navigations to a Client, an Invoice, a
 * Company and a Photo. The constructor defaults to PDF output in English with an empty Path, no
 * signature and zero ConversionCost, and stamps a local-time CreatedAt. Description stays null,
 * and ReportType and ReportStatus keep the zero values of their enums.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Versioning;

namespace Brimemex.Core.Entities
{
    #region Report
    public class Report
    {
        public Report()
        {
            Extension = Extensions.PDF;
            Language = Languages.English;
            Path = "";
            SignedAt = null;
            SignedBy = "";
            ConversionCost = 0;
            CreatedBy = "";
            CreatedAt = DateTime.Now;
        }

        [Key]
        public long ReportID { get; set; }
        [Display(Name = "Description", Order = 10, GroupName = "General")]
        public string Description { get; set; }
        [Display(Name = "Type", Order = 11, GroupName = "General")]
        public ReportType ReportType { get; set; }
        [Display(Name = "Extension", Order = 20, GroupName = "General")]
        public Extensions Extension { get; set; }
        [Display(Name = "Language", Order = 30, GroupName = "General")]
        public Languages Language { get; set; }
        [Display(Name = "Path", Order = 40, GroupName = "General")]
        public string Path { get; set; }
        [Display(Name = "Status", Order = 50, GroupName = "General")]
        public ReportStatus ReportStatus { get; set; }
        [Display(Name = "Signed By", Order = 60, GroupName = "General")]
        public string SignedBy { get; set; }
        /// <summary>
        /// SignedAt is null and SignedBy is empty until signing. The two are set independently, so
        /// nothing here prevents one from being filled without the other.
        /// </summary>
        [Display(Name = "Signed At", Order = 70, GroupName = "General")]
        public DateTime? SignedAt { get; set; }
        [Display(Name = "Conversion Cost", Order = 80, GroupName = "General")]
        public int ConversionCost { get; set; }
        public string CreatedBy { get; set; }
        /// <summary>
        /// CreatedAt here is a non-nullable DateTime, unlike the DateTime? used on the other
        /// entities, so a Report always carries a creation time.
        /// </summary>
        public DateTime CreatedAt { get; set; }
        public virtual Client Client { get; set; }
        public virtual Invoice Invoice { get; set; }
        public virtual Company Company { get; set; }
        public virtual Photo Photo { get; set; }
        public bool IsDeleted { get; set; }
    }
    #endregion
}
