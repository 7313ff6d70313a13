/*
 * Stores one logged event as a tag and a description, linked to a company. It is stamped with a
 * creator name and with a CreatedAt taken from DateTime.Now when the object is built.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Brimemex.Core.Entities
{
    public class EventLog
    {
        [Key]
        public long EventLogID { get; set; }//Key 

        public string Tag { get; set; } = "";

        public string Description { get; set; } = "";

        [Display(Name = "Created At", Order = 1000, GroupName = "System", ShortName = "ReadOnly")]
        public DateTime? CreatedAt { get; set; } = DateTime.Now;

        [Display(Name = "Created By", Order = 1001, GroupName = "System", ShortName = "ReadOnly")]
        public string CreatedBy { get; set; } = "";

        public virtual Company Company { get; set; }
    }
}
