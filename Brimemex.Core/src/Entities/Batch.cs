/*
 * Describes a batch for a company and affiliate, with a free-text description and reference. It
 * also has three properties that exist only in memory and are never mapped to columns.
 */
using System;

namespace Brimemex.Core.Entities
{
    public class Batch
    {
        [System.ComponentModel.DataAnnotations.Key]
        public long BatchID { get; set; }
        /// <summary>
        /// IsInvoice and IsStatement are independent flags, both false by default, so the class
        /// allows a batch to be marked as both or as neither.
        /// </summary>
        public bool IsInvoice { get; set; } = false;
        public bool IsStatement { get; set; } = false;
        public bool IsVisible { get; set; } = false;
        public string Description { get; set; } = "";
        public virtual Company Company { get; set; }
        public virtual Affiliate Affiliate { get; set; }
        public DateTime CreatedAt { get; set; } = DateTime.Now;
        public string CreatedBy { get; set; } = "";
        public string BatchReference { get; set; } = "";
        /// <summary>Read by Tools' Company Clone; not stored.</summary>
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public SemenCollection SemenCollection { get; set; }
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public string SemenCollectionString { get; set; }
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public string BatchString { get; set; }
    }
}
