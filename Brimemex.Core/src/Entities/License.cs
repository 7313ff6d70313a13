/*
 * Holds a license's description, key and enabled flag. Duration defaults to 365 and
 * DesktopTabEntry defaults to -1.
 */
using System.ComponentModel.DataAnnotations;

namespace Brimemex.Core.Entities
{
    public class License
    {
        [Key]
        public long LicenseID { get; set; }//Key 

        public string Description { get; set; } = "";

        public string Key { get; set; } = "";

        public int Duration { get; set; } = 365;

        public int DesktopTabEntry { get; set; } = -1;

        public bool IsEnabled { get; set; }
    }
}
