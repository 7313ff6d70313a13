/*
 * Holds reference limits for one billable item code and species under a named standard, defaulting
 * to "None". It stores four threshold values and an email address for alerts.
 */
using System;
namespace Brimemex.Core.Entities
{
    public class ReferenceRange
    {
        [System.ComponentModel.DataAnnotations.Key]
        public long ReferenceRangeID { get; set; }
        public string Standard { get; set; } = "None";
        public string BillableItemCode { get; set; } = "";
        public string Specie { get; set; } = "";
        /// <summary>
        /// The four thresholds are independent doubles defaulting to 0. Nothing in this class
        /// orders them or checks them against each other.
        /// </summary>
        public double AlertLow { get; set; }
        public double Minimum { get; set; }
        public double Maximum { get; set; }
        public double AlertHigh { get; set; }
        public string AlertNotificationEmail { get; set; } = "";
        public bool IsActive { get; set; } = true;
        public Company Company { get; set; }
        public DateTime CreatedAt { get; set; }
        public string CreatedBy { get; set; } = "";
    }
}
