/*
 * Groups a transaction, invoice and client under a company, with a description, a status of up to
 * 100 characters, and creation and update stamps.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Brimemex.Core.Entities
{
    public class TransactionGroup
    {
        public TransactionGroup()
        {

        }

        [Key]
        public long TransactionGroupID { get; set; }

        public virtual Transaction Transaction { get; set; }
        public virtual Invoice Invoice { get; set; }
        public virtual Client Client { get; set; }
        public virtual Company Company { get; set; }
        public string Description { get; set; } = "";
        [StringLength(100)]
        public string Status { get; set; } = "";
        /// <summary>
        /// Unlike the other entities here, CreatedAt and LastUpdatedAt have no initializer and are
        /// not nullable, so they read DateTime.MinValue until set.
        /// </summary>
        public DateTime CreatedAt { get; set; }
        public string CreatedBy { get; set; } = "";
        public DateTime LastUpdatedAt { get; set; }
        public string LastUpdatedBy { get; set; } = "";
        public bool IsActive { get; set; } = true;
        public bool IsDeleted { get; set; } = false;

    }
}
