/*
 * Stores cover letter HTML tagged with a language and a category and linked to an affiliate and a
 * company; both links are virtual, so EF6 can load them lazily.
 */
namespace Brimemex.Core.Entities
{
    using System.ComponentModel.DataAnnotations.Schema;
    using System.ComponentModel.DataAnnotations;

    public class CoverLetter
    {
        [Key]
        public long CoverLetterID { get; set; }

        public virtual Affiliate Affiliate { get; set; }

        public Languages Language { get; set; }

        public Categories Category { get; set; }

        public string HTML { get; set; }

        public virtual Company Company { get; set; }

    }
}
