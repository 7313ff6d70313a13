/*
 * Describes a layout by code and description, with desktop and mobile flags. IsActive starts true
 * and IsDeleted starts false.
 */
using System.ComponentModel.DataAnnotations;

namespace Brimemex.Core.Entities
{
    public class Layout
    {
        [Key]
        public long LayoutID { get; set; }//Key 

        [Display(Name = "Code", Order = 10, GroupName = "General")]
        public string Code { get; set; } = "";

        [Display(Name = "Description", Order = 20, GroupName = "General")]
        public string Description { get; set; } = "";

        [Display(Name = "Is Desktop", Order = 30, GroupName = "General")]
        public bool IsDesktop { get; set; }

        [Display(Name = "Is Mobile", Order = 40, GroupName = "General")]
        public bool IsMobile { get; set; }

        /// <summary>
        /// Order 1000 places IsActive after the other displayed fields. IsDeleted has no Display
        /// attribute at all.
        /// </summary>
        [Display(Name = "Is Active", Order = 1000, GroupName = "General")]
        public bool IsActive { get; set; } = true;

        public bool IsDeleted { get; set; }
    }
}
