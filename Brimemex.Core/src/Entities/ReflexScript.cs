/*
 * Entity keyed by ReflexScriptID that holds nothing but a reference to its Company.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Brimemex.Core.Entities
{
    public class ReflexScript
    {
        [Key]
        public long ReflexScriptID { get; set; }
        public virtual Company Company { get; set; }
    }
}
