/*
 * Entity with only a key, BackdoorID, and no other stored values.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Brimemex.Core.Entities
{
    public class Backdoor
    {
        [Key]
        public long BackdoorID { get; set; }

    }
}
