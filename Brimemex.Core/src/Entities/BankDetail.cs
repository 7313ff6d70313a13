/*
 * Stores one set of bank account fields for a company. Each field has a Display label and a sort
 * order in the General group.
 */
using System.ComponentModel.DataAnnotations;

namespace Brimemex.Core.Entities
{
    public class BankDetail
    {
        /// <summary>
        /// Unlike most entities here, the string fields have no empty-string default, so they start
        /// as null on a new instance.
        /// </summary>
        [Key]
        public long BankDetailID { get; set; }//Key 

        [Display(Name = "Bank Name", Order = 10, GroupName = "General")]
        public string BankName { get; set; }

        [Display(Name = "Branch Name", Order = 20, GroupName = "General")]
        public string BranchName { get; set; }

        [Display(Name = "Branch Number", Order = 30, GroupName = "General")]
        public string BranchNumber { get; set; }

        [Display(Name = "Account Holder", Order = 40, GroupName = "General")]
        public string AccountHolder { get; set; }

        [Display(Name = "Account Number", Order = 50, GroupName = "General")]
        public string AccountNumber { get; set; }

        public Company Company { get; set; }
    }
}
