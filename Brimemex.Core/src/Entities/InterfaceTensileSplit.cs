/*
 * Records one tensile-split test reading taken from an instrument. Each row holds the sample's
 * dimensions and product details, a quality mark and class, the peak value and failure load with
 * their unit, and its position in a named session. A processed flag and an optional processing
 * time go with it. Its decimals get EF6's default two decimal places, as no precision is set for
 * them in DatabaseContext.
 */
namespace Brimemex.Core.Entities
{
    using System;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.ComponentModel.DataAnnotations;

    public class InterfaceTensileSplit
    {
        [Key]
        public long InterfaceTensileSplitID { get; set; }

        /// <summary>
        /// Both CreatedAt and ManufacturedAt are non-nullable and read DateTime.MinValue when left
        /// unset.
        /// </summary>
        public DateTime CreatedAt { get; set; }
        public string CreatedBy { get; set; }

        public decimal Length { get; set; }
        public decimal Thickness { get; set; }
        public decimal TestingRate { get; set; }
        public string TestReference { get; set; }
        public string QualityMark { get; set; }


        public string Location { get; set; }
        public string Comments { get; set; }

        public decimal Area { get; set; }
        public string Colour { get; set; }
        public string TradeName { get; set; }
        public DateTime ManufacturedAt { get; set; }
        public string ManufacturedBy { get; set; }


        public string Instrument { get; set; }          // Instrument identifier
        public decimal PeakValue { get; set; }          // Raw measured value (numeric)
        public string MeasuringUnit { get; set; }       // Unit of measurement (e.g., "mm", "kg")
        public string TestPressRecordNumber { get; set; } // Unique test reference
        public decimal FailureLoadValue { get; set; }         // Estimated failure load
          // Sequence index for the sample
        public int SamplePosition { get; set; }
        public string SessionName { get; set; }
        public bool IsProcessed { get; set; }
        /// <summary>
        /// Nullable, so an unprocessed row can have no time here.
        /// </summary>
        public DateTime? ProcessedAt { get; set; }

        /// <summary>
        /// Not virtual, so EF6 will not load it lazily.
        /// </summary>
        public Affiliate Affiliate { get; set; }
        public string LinkedTestCode { get; set; }

        public string Class { get; set; }
    }
}
