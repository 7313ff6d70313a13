/*
 * Indexes a row of any table by TableName and TableID, with text to search and text to display,
 * per company.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Brimemex.Core.Entities
{
    public class SearchIndex
    {
        [Key]
        public long SearchIndexID { get; set; }

        /// <summary>
        /// With no VARCHAR type these map to Unicode columns capped at the stated lengths.
        /// </summary>
        [StringLength(50)]
        public string TableName { get; set; }

        public long TableID { get; set; }

        [StringLength(1000)]
        public string SearchText { get; set; }

        [StringLength(255)]
        public string DisplayText { get; set; }

        public DateTime CreatedAt { get; set; }

        public Company Company { get; set; }
        public bool IsDeleted { get; set; }
        public bool IsActive { get; set; } = true;

        public SearchIndex() { }
    }
}
