/*
 * Entity keyed by AutomationID, tied to one Company row.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Brimemex.Core.Entities
{
    public class Automation
    {
        [Key]
        public long AutomationID { get; set; }
        public virtual Company Company { get; set; }
    }
}
