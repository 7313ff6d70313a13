/*
 * Entity keyed by InspectionID, tied to one Company row.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Brimemex.Core.Entities
{
    public class Inspection
    {
        [Key]
        public long InspectionID { get; set; }
        public virtual Company Company { get; set; }
    }
}
