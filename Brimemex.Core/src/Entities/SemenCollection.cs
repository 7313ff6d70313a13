/*
 * Records one collection from a Subject with its Volume, PhotoMeter, DilutionFactor and
 * DilutedVolume figures, straw count and type, and text for consistency and motility.
 */
using System;
using System.Data.Entity;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
namespace Brimemex.Core.Entities
{
    public class SemenCollection
    {
        [Key]
        public long SemenCollectionID { get; set; }
        public virtual Company Company { get; set; }
        public Subject Subject { get; set; }
        /// <summary>
        /// All four figures are stored as entered; nothing here derives DilutedVolume from Volume
        /// and DilutionFactor.
        /// </summary>
        public decimal Volume { get; set; }
        public decimal PhotoMeter { get; set; }
        public decimal DilutionFactor { get; set; }
        public decimal DilutedVolume { get; set; }
        public int TotalStraws { get; set; }
        public string Consistency { get; set; } = "";
        public string Motility { get; set; } = "";
        public string StrawType { get; set; } = "";
        public DateTime CreatedAt { get; set; }
        public string CreatedBy { get; set; } = "";
        public string Code { get; set; } = "";
        public bool IsDeleted { get; set; }
        public SemenCollection() { }
    }
}
