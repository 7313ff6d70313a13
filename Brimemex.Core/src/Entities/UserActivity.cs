/*
 * Links a user to a laboratory activity, with allowed item codes and methods that both default to
 * "All". It also holds an enforcement flag and a validity window.
 */
using System;

namespace Brimemex.Core.Entities
{
    public class UserActivity
    {
        public virtual User User { get; set; }

        /// <summary>
        /// Has no [Key] attribute, so Entity Framework's naming convention, the class name plus ID,
        /// makes this the key. It starts at -1.
        /// </summary>
        public int UserActivityID { get; set; } = -1;

        public LaboratoryActivities LaboratoryActivity { get; set; }

        public string AllowedBillableItemCodes { get; set; } = "All";

        public string AllowedLaboratoryMethods { get; set; } = "All";

        public string CreatedBy { get; set; } = "";

        public string Description { get; set; }
        
        public bool IsEnforced { get; set; }

        public DateTime ValidFrom { get; set; }

        public DateTime ValidTo { get; set; }

        public Company Company { get; set; }

        public DateTime CreatedAt { get; set; }
    }
}
