using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Brimemex.Core.Entities
{    
    /// <summary>
    /// A description of Transactions to indicate the purpose of a transaction
    /// </summary>
    public class TransactionType
    {
        #region Primary Keys
        /// <summary>
        /// Database record ID
        /// </summary>
        [Key]
        public Int64 TransactionTypeID { get; set; }

        #endregion
        #region Properties   
        /// <summary>
        /// Description of the type of transaction
        /// </summary>
        public string Description { get; set; }     //RN-09 2024-07-07
        /// <summary>
        /// Code corrospondent to the Description. 
        /// </summary>
        [Column(TypeName = "VARCHAR")]
        [StringLength(10)]       
        public string Code { get; set; }            //RN-10 2024-07-07
        /// <summary>
        /// The displayorder when showing transactions
        /// </summary>
        public int DisplayOrder { get; set; } = 0;        //RN-11 2024-07-07
        /// <summary>
        /// is Active
        /// </summary>
        public bool IsActive { get; set; } = true;        //RN-12 2024-07-07
        /// <summary>
        /// is Visible on combobox
        /// </summary>
        public bool IsVisible { get; set; } = true;        //RN-13 2024-07-07
        #endregion
    }
}
