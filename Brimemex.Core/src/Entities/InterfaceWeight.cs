/*
 * Records one weighed sample from an instrument within a named session, with a processed flag, an
 * optional processing time and whole-number dimensions.
 */
namespace Brimemex.Core.Entities
{
    using System;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.ComponentModel.DataAnnotations;

    public class InterfaceWeight
    {
        [Key]
        public long InterfaceWeightID { get; set; }
        public DateTime CreatedAt { get; set; }
        public string CreatedBy { get; set; }

        /// <summary>
        /// Stored with EF6's default two decimal places, so 12.345 is not kept exactly.
        /// </summary>
        public decimal Weight { get; set; }
        public string MeasuringUnit { get; set; }
        public string Instrument { get; set; }
        public int SamplePosition { get; set; }
        public string SessionName { get; set; }
        public bool IsProcessed { get; set; }
        public DateTime? ProcessedAt { get; set; }


        /// <summary>
        /// These dimensions are ints, so fractions cannot be stored, unlike the decimal Length and
        /// Thickness in the other interface tables.
        /// </summary>
        public int Thickness { get; set; }
        public int Length { get; set; }
        public int Height { get; set; }

        public string LinkedTestCode { get; set; }
        public string ManufacturedBy { get; set; }


        public Affiliate Affiliate { get; set; }
    }
}
