/*
 * Entity giving a role name a description within one company. New instances start active and not
 * deleted, and their text fields start as empty strings rather than null.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Brimemex.Core.Entities
{
    public class RoleDescription
    {
        [Key]
        public long RoleDescriptionID { get; set; }
        public virtual Company Company { get; set; }
        public string Role { get; set; } = "";
        public string Description { get; set; } = "";
        public DateTime CreatedAt { get; set; }
        public string CreatedBy { get; set; } = "";
        public bool IsActive { get; set; } = true;
        public bool IsDeleted { get; set; } = false;
    }
}
