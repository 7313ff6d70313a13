/*
 * Entity linking a parent invoice to a child invoice within one company, with a photo, a
 * description and creation details. New instances start active, and their text fields start as
 * empty strings rather than null.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Brimemex.Core.Entities
{
    public class InvoiceCollection
    {
        [Key]
        public long InvoiceCollectionID { get; set; }
        public string Description { get; set; } = "";
        public virtual Invoice ParentInvoice { get; set; }
        public virtual Invoice ChildInvoice { get; set; }
        public virtual Photo Photo { get; set; }
        public virtual Company Company { get; set; }
        public DateTime CreatedAt { get; set; }
        public string CreatedBy { get; set; } = "";
        public bool IsActive { get; set; } = true;
    }
}
