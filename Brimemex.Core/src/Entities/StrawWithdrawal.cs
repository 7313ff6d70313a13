/*
 * Records a withdrawal of a Straw, linked to a Client, a Company and an Affiliate, with
 * soft-delete and visibility flags. CreatedAt takes local DateTime.Now at construction, so an
 * object built well before it is saved keeps the earlier time. IsVisible starts true and IsDeleted
 * false.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Brimemex.Core.Entities
{
    public class StrawWithdrawal
    {
       
#region bunch of properties

        [Key]
        public long StrawWithdrawalID { get; set; }

        
        public bool IsDeleted { get; set; }

        
        [Display(Name = "Created At", Order = 1000, GroupName = "System", ShortName = "ReadOnly")]
        public DateTime? CreatedAt { get; set; } = DateTime.Now;

        [Display(Name = "Created By", Order = 1001, GroupName = "System", ShortName = "ReadOnly")]
        public string CreatedBy { get; set; } = "";

        public bool IsVisible { get; set; } = true;
        
#endregion
#region navigation properties
        
        public virtual Straw Straw { get; set; }
        
        public virtual Client Client { get; set; }
        
        public virtual Company Company { get; set; }
        
        public virtual Affiliate Affiliate { get; set; }
        
#endregion
    }
}
