/*
 * Records one compression-test reading taken from an instrument. Each row holds the sample's
 * dimensions and product details, the peak value and failure load with their unit, its position
 * within a named session, and whether it has been processed. DatabaseContext configures no
 * precision for these decimals, so EF6 stores them with two decimal places.
 */
namespace Brimemex.Core.Entities
{
    using System;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.ComponentModel.DataAnnotations;

    public class InterfaceCompression
    {
        [Key]
        public long InterfaceCompressionID { get; set; }

        /// <summary>
        /// CreatedAt and ManufacturedAt are not nullable, so an unset value is DateTime.MinValue.
        /// </summary>
        public DateTime CreatedAt { get; set; }
        public string CreatedBy { get; set; }

        public decimal Length { get; set; }
        public decimal Thickness { get; set; }
        public decimal TestingRate { get; set; }
        public string TestReference { get; set; }
        public string Class { get; set; }

        public decimal DryingShrinkage { get; set; }

        public bool IsSolid { get; set; }

        public string Location { get; set; }
        public string Comments { get; set; }

        public decimal Area { get; set; }
        public decimal NominalStrength { get; set; }
        public string Grade { get; set; }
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
        /// Nullable, so a row can exist without a processing time.
        /// </summary>
        public DateTime? ProcessedAt { get; set; }

        /// <summary>
        /// Not virtual, so it must be included or set explicitly to be available.
        /// </summary>
        public Affiliate Affiliate { get; set; }
        /// <summary>
        /// Days appears only in this interface table; the tensile-split and weight rows have no
        /// such field.
        /// </summary>
        public int Days { get; set; }
        public string LinkedTestCode { get; set; }


    }
}
