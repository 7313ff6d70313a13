/*
 * Holds one audit record: category and sub-category, who made the change, a description and
 * detail, old and new values kept as strings, and the entity, field and row they apply to.
 */
using System;

namespace Brimemex.Core.Entities
{
    public class AuditTrail
    {
        [System.ComponentModel.DataAnnotations.Key]
        public long AuditTrailID { get; set; } //Key 

        public AuditCategories AuditCategory { get; set; }

        public AuditSubCategories AuditSubCategory { get; set; }

        /// <summary>
        /// CreatedAt is non-nullable with no initialiser, so it stays DateTime.MinValue unless set.
        /// CreatedByID starts at -1.
        /// </summary>
        public DateTime CreatedAt { get; set; }

        public bool IsPOPIField { get; set; }

        public Company Company { get; set; }

        public string CreatedBy { get; set; } = "";

        public long CreatedByID { get; set; } = -1;

        public string Description { get; set; } = "";

        public string Detail { get; set; } = "";

        public string OldValue { get; set; } = "";

        public string NewValue { get; set; } = "";

        public string Row { get; set; } = "";

        public string EntityName { get; set; } = "";

        public string FieldType { get; set; } = "";

        public string FieldName { get; set; } = "";
    }
}
