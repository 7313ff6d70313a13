/*
 * Stores one phrase for a Language and Company under a Token, with a position, a deleted flag and
 * three independent flags for GUI, report and app use.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Brimemex.Core.Entities
{
    public class Localization
    {
        [Key]
        public long LocalizationID { get; set; }
        public Languages Language { get; set; }
        public string Phrase { get; set; }
        public string Token { get; set; }
        public bool IsGUIEnabled { get; set; }
        public bool IsReportEnabled { get; set; }
        public bool IsAppEnabled { get; set; }
        public virtual Company Company { get; set; }
        public long Position { get; set; }
        public bool IsDeleted { get; set; } 
        public Localization()
        {
        }
    }
}
