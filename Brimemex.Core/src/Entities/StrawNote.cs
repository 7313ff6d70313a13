/*
 * Records an internal text note against a Straw, also linked to a Client and a Company. CreatedAt
 * is set from local DateTime.Now when the object is built, so it reflects construction time rather
 * than save time.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Brimemex.Core.Entities
{
    public class StrawNote
    {
#region bunch of properties

        [Key]
        public long StrawNoteID { get; set; }


        [Display(Name = "Created At", Order = 1000, GroupName = "General", ShortName = "ReadOnly")]
        public DateTime? CreatedAt { get; set; } = DateTime.Now;

        [Display(Name = "Created By", Order = 1001, GroupName = "General", ShortName = "ReadOnly")]
        public string CreatedBy { get; set; } = "";

        public bool IsVisible { get; set; } = true;
        
        /// <summary>
        /// Starts at -1 rather than 0 as in Address; IsImported is a separate flag that starts
        /// false.
        /// </summary>
        public long LegacyID { get; set; } = -1;

        public bool IsImported { get; set; }
        
        [Display(Name = "Internal Notes", Order = 50, GroupName = "General")]
        public string Notes { get; set; }
            = "";


#endregion
#region navigation properties

        public virtual Straw Straw { get; set; }

        public virtual Client Client { get; set; }

        public virtual Company Company { get; set; }

#endregion
    }
}
