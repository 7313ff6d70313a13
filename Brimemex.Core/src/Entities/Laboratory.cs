/*
 * Records which of six crop categories a laboratory covers. Each category is an independent
 * boolean flag, labelled and ordered in the General group, and all start false.
 */
using System.ComponentModel.DataAnnotations;

namespace Brimemex.Core.Entities
{
    public class Laboratory
    {
        /// <summary>
        /// Unlike Affiliate's key, this one is grouped under System. Order 1003 still places it
        /// after every other field.
        /// </summary>
        [Key, Display(Name = "Database ID", Order = 1003, GroupName = "System", ShortName = "ReadOnly")]
        public long LaboratoryID { get; set; }//Key 

        [Display(Name = "Agronomical", Order = 10, GroupName = "General")]
        public bool IsAgronomical { get; set; }

        [Display(Name = "Small Grains", Order = 20, GroupName = "General")]
        public bool IsSmallGrains { get; set; }

        [Display(Name = "Horticultural", Order = 30, GroupName = "General")]
        public bool IsHorticultural { get; set; }

        [Display(Name = "Grasses", Order = 40, GroupName = "General")]
        public bool IsGrasses { get; set; }

        [Display(Name = "Cotton", Order = 50, GroupName = "General")]
        public bool IsCotton { get; set; }

        [Display(Name = "Beans", Order = 60, GroupName = "General")]
        public bool IsBeans { get; set; }
    }
}
