/*
 * Keeps a named counter, identified by Keyword and PropertyName under a company. Counter holds the
 * last value used, and UpdatedAt is set at construction.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Brimemex.Core.Entities
{
    public class Sequence
    {
        public Sequence()
        {

        }

        [Key]
        [Display(Name = "System ID", GroupName = "General", ShortName = "ReadOnly", Order = 200)]
        public long SequenceID { get; set; }
        [Display(Name = "Keyword", GroupName = "General", ShortName = "ReadOnly", Order = 5)]
        public string Keyword { get; set; } = "";
        [Display(Name = "PropertyName", GroupName = "General", ShortName = "ReadOnly", Order = 5)]
        public string PropertyName { get; set; } = "";
        /// <summary>
        /// Nothing in this class increments Counter or refreshes UpdatedAt. Both change only when a
        /// caller sets them, and Counter starts at 0.
        /// </summary>
        [Display(Name = "Counter", GroupName = "General", ShortName = "Note: Last used value", Order = 5)]
        public long Counter { get; set; }

        public virtual Company Company { get; set; }

        [Display(Name = "Updated At", GroupName = "System", ShortName = "ReadOnly", Order = 1000)]
        public DateTime? UpdatedAt { get; set; } = DateTime.Now;


    }
}
