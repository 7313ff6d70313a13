/*
 * Entity keyed by ReportNameID, tied to one Company row.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Brimemex.Core.Entities
{
    public class ReportName
    {
        [Key]
        public long ReportNameID { get; set; }
        public virtual Company Company { get; set; }
    }
}
