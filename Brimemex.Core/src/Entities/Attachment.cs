/*
 * Describes a stored file by URL, name, extension and decimal size in kilobytes. It is tied to a
 * company and to a notification payload.
 */
using System.ComponentModel.DataAnnotations;

namespace Brimemex.Core.Entities
{
    public class Attachment
    {
        [Key]
        public long AttachmentID { get; set; }

        public string URL { get; set; } = "";

        public string FileName { get; set; } = "";

        public string FileExtension { get; set; } = "";

        public virtual Company Company { get; set; }

        public decimal FileSizeKB { get; set; }

        public virtual NotificationPayload NotificationPayload { get; set; }
    }
}
