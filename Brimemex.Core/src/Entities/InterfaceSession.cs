/*
 * Holds one session record tied to a company, client and affiliate, with two descriptions,
 * creation details and a visibility flag that starts true. CreatedAt takes the local time at
 * construction.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Brimemex.Core.Entities
{
    public class InterfaceSession
    {

        public InterfaceSession()
        {

        }

        [Key]
        public long InterfaceSessionID { get; set; }
        public string Description { get; set; } = "";
        public string SecondaryDescription { get; set; } = "";

        public DateTime CreatedAt { get; set; } = DateTime.Now;
        public string CreatedBy { get; set; } = "";
        public virtual Company Company { get; set; }
        public virtual Client Client { get; set; }
        public virtual Affiliate Affiliate { get; set; }
        public bool IsVisible { get; set; } = true;
    }
}
