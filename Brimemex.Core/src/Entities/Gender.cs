/*
 * Lookup row for a gender, with a description, a code, a deleted flag and an owning company.
 */
namespace Brimemex.Core.Entities
{
    using System.ComponentModel.DataAnnotations.Schema;
    using System.ComponentModel.DataAnnotations;

    public class Gender
    {
        [Key]
        public long GenderID { get; set; }
        public string Description { get; set; }
        public string Code { get; set; }
        public bool IsDeleted { get; set; }
        /// <summary>
        /// Not virtual, so the company is loaded only through an Include or set by hand.
        /// </summary>
        public Company Company { get; set; }
        /// <summary>Read by Tools' Company Clone; not stored.</summary>
        [NotMapped]
        public Specie Specie { get; set; }
    }
}
