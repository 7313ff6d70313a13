/*
 * Entity Framework row that records a stored file by container, path and extension, with virtual
 * navigations to a client, invoice and company.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Brimemex.Core.Entities
{
    public class Blob
    {
        [Key]
        public long BlobID { get; set; }
        public string Description { get; set; } = "";
        public string Extension { get; set; } = "";
        public string Path { get; set; } = "";
        public string Container { get; set; } = "";
        public virtual Client Client { get; set; }
        public virtual Invoice Invoice { get; set; }
        public virtual Company Company { get; set; }
        public DateTime CreatedAt { get; set; }
        public string CreatedBy { get; set; } = "";
        /// <summary>
        /// Nullable, so it stays null until set, whereas CreatedAt has no default and holds
        /// DateTime.MinValue unless assigned.
        /// </summary>
        public DateTime? CheckeddAt { get; set; }
        public string CheckeddBy { get; set; } = "";
        public bool IsDeleted { get; set; } = false;
    }
}
