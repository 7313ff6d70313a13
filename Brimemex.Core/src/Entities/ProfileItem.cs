/*
 * Links a BillableItem to another item referenced by id, with quantity, description, display
 * order, a deleted flag and creation details.
 */
using System;
using System.Data.Entity;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
namespace Brimemex.Core.Entities
{
    public class ProfileItem
    {
        [Key]
        public long ProfileItemID { get; set; }
        public virtual BillableItem BillableItem { get; set; }
        /// <summary>
        /// A plain number rather than a navigation property, so EF neither loads nor constrains the
        /// referenced row.
        /// </summary>
        public long ChildItemReferenceID { get; set; }
        public bool IsDeleted { get; set; }
        public long DisplayOrder { get; set; }
        public decimal Quantity { get; set; }
        public string Description { get; set; }
        public DateTime CreatedAt { get; set; }
        public string CreatedBy { get; set; }
        public ProfileItem() { }
    }
}
