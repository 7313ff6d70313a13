/*
 * Holds one result row from an instrument, with its machine, sample identifiers, test code, value
 * and unit, plus flags for processing and deletion and the owning company.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Brimemex.Core.Entities.Interface
{
    public class InterfaceResult
    {
        [Key]
        public long InterfaceResultID { get; set; }
        public string Machine { get; set; }
        public string Barcode { get; set; }
        public string LabNumber { get; set; }
        public string MacAddress { get; set; }
        public string PortNumber { get; set; }
        public string Code { get; set; }
        public string Value { get; set; }
        public string Unit { get; set; }
        public int SamplePosition { get; set; }
        public string SampleNumber { get; set; }
        public string SessionName { get; set; }
        public string Note { get; set; }
        /// <summary>
        /// IsProcessed starts false and ProcessedAt starts null, so a new row counts as
        /// unprocessed; nothing here keeps the two in step.
        /// </summary>
        public bool IsProcessed { get; set; } = false;
        public DateTime? ProcessedAt { get; set; }
        public bool IsDeleted { get; set; }
        public Company Company { get; set; }
        
        public DateTime CreatedAt { get; set; }
        public string CreatedBy { get; set; }
        /// <summary>
        /// NotMapped keeps ReferenceValue out of the stored columns, so it only holds what is set
        /// in memory.
        /// </summary>
        [NotMapped]
        public string ReferenceValue { get; set; }
        /// <summary>
        /// FlagColor is text: comma-separated red, green and blue numbers, starting as white.
        /// </summary>
        public string FlagColor { get; set; } = "255,255,255";
    }
}
