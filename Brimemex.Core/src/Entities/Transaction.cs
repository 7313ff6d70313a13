using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Brimemex.Core.Entities
{
    /// <summary>
    /// Transactions store the iterative data/results (analytes) from a lab test
    /// </summary>
    public class Transaction
    {
        #region Primary Keys
        /// <summary>
        /// Database record ID
        /// </summary>
        [Key]
        public Int64 TransactionID { get; set; } = 0;

        #endregion
        #region Navigation Keys
        /// <summary>
        /// Outer Navigation relationship; Point to the Entity that this transaction relates to fe Invoice or Payment
        /// TransactionTypeID is a foreign key
        /// </summary>
        public virtual TransactionType TransactionType { get; set; }      //RN-01 2024-07-07
        /// <summary>
        /// Database foreign key reference to the affiliates i.e. a client in this context. Only when Company is
        /// a debtor
        /// </summary>
        public virtual Affiliate Affiliate { get; set; }        //RN-07 2024-07-07
        /// <summary>
        /// Database foreign key reference to the patron/merchant that pays for results
        /// </summary>
        public virtual Client Client { get; set; }        //RN-06 2024-07-07
        /// <summary>
        /// Foreign key to Invoice 
        /// </summary>
        public virtual Invoice Invoice { get; set; }        //RN-15 2024-07-07
        /// <summary>
        /// Foreign key to Payment 
        /// </summary>
        public virtual Payment Payment { get; set; }        //RN-14 2024-07-07

        #endregion Navigation Keys       
        #region Properties
        /// <summary>
        /// Quantity purchased by a Client
        /// </summary>
        public decimal Quantity { get; set; } = 1;        //RN-21 2024-07-07
        /// <summary>
        /// Description and BillableItemCode are stored with the transaction and are not read back
        /// from BillableItem, so a later change to the item leaves these values as they were.
        /// </summary>
        public string Description { get; set; } = "";     //RN-22 2024-07-07
        /// <summary>
        /// BillableItemCode starts as "" and is the text code of the billable item this line was
        /// charged for.
        /// </summary>
        public string BillableItemCode { get; set; } = "";  //RN-23 2024-07-07
        /// <summary>
        /// InterfaceCode starts as "" like the other text fields, so it is never null on a new
        /// transaction.
        /// </summary>
        public string InterfaceCode { get; set; } = "";     //RN-24 2024-07-07
        /// <summary>
        /// TaxAmount objselected group. It is a description like 14%
        /// </summary>
        public string TaxDescription { get; set; } = "";     //RN-25 2024-07-07
        /// <summary>
        /// TRUE if a tax has been administred
        /// </summary>
        public bool IsTaxApplicable { get; set; } = false;   //RN-27 2024-07-07
        /// <summary>
        /// Tax amount applied to the item
        /// </summary>
        public decimal Total { get; set; } = 0;    //RN-28 2024-07-07
        /// <summary>
        /// Tax inclusive amount
        /// </summary>
        public decimal TotalIncTax { get; set; } = 0;   //RN-29 2024-07-07
        /// <summary>
        /// Calculated Transaction Value per Item
        /// </summary>
        public string Value { get; set; } = "";     //RN-46 2024-07-07
        /// <summary>
        /// Further indication if an inivoice has been generated
        /// </summary>
        public bool IsInvoiceCreated { get; set; } = false;   //RN-49 2024-07-07
        /// <summary>
        /// Pojo sync - Invoice Number used for invoices where legacy tax or ageing setups
        /// are needed in the eventual migration
        /// </summary>
        public string LegacyInvoiceNumber { get; set; } = "-1";    //RN-50 2024-07-07
        /// <summary>
        /// TRUE if the transaction has been created
        /// </summary>
        public bool IsFinalised { get; set; } = false;     //RN-51 2024-07-07
        #region Batch Info
        // batch info
        /// <summary>
        /// Foreign key to Batch
        /// </summary>
        public virtual Batch Batch { get; set; }   //RN-5x 2024-07-07
        #endregion

        #region Price List
        /// <summary>
        /// Foreign key to billable item 
        /// </summary>
        public virtual BillableItem BillableItem { get; set; }   //RN-5y 2024-07-07
        /// <summary>
        /// Price List UnitPric attached to the original BillableItem
        /// </summary>
        public decimal UnitPrice { get; set; } = 0;      //RN-5z 2024-07-07
        /// <summary>
        /// Price List AccountSetup of original BillableItem
        /// </summary>
        public decimal InterestRate { get; set; } = 0;   //RN-60 2024-07-07
        /// <summary>
        /// Price List TotalAmountClientOwed with Interest
        /// </summary>
        public decimal TotalClientDebitInterest { get; set; } = 0;   //RN-61 2024-07-07
        #endregion
        #region Calculation & QC Logic
        /// <summary>
        /// Unit of measure to use in the report to display around the Value
        /// </summary>
        public string UnitOfMeasure { get; set; } = "";    //RN-64 2024-07-07
        /// <summary>
        /// The excell row to insert the Value
        /// </summary>
        public string ExcelCell { get; set; } = "";    //RN-65 2024-07-07
        /// <summary>
        /// ExcelCellQC is the cell for the quality-control value, in the same way that ExcelCell is
        /// for Value.
        /// </summary>
        public string ExcelCellQC { get; set; } = "";     //RN-66 2024-07-07
        /// <summary>
        /// ShowOnReport defaults to true, so a result is printed unless it is turned off.
        /// </summary>
        public bool ShowOnReport { get; set; } = true;    //RN-67 2024-07-07
        /// <summary>
        /// Department starts as an empty string, so it is blank until it is set.
        /// </summary>
        public string Department { get; set; } = "";      //RN-68 2024-07-07
        /// <summary>
        /// Manual entry is allowed unless it is turned off for the item.
        /// </summary>
        public bool IsManualEntryAllowed { get; set; } = true;   //RN-69 2024-07-07
        /// <summary>
        /// QualityControl is a free-text field and starts as an empty string.
        /// </summary>
        public string QualityControl { get; set; } = "";  //RN-70 2024-07-07
        /// <summary>
        /// Limit Warning Enabled Flag
        /// </summary>
        public bool IsLimitWarningEnabled { get; set; } = false;   //RN-75 2024-07-07
        /// <summary>
        /// Lower Limit Warning
        /// </summary>
        public decimal LowerLimitWarning { get; set; } = 0;   //RN-76 2024-07-07
        /// <summary>
        /// Lower Limit Reference
        /// </summary>
        public decimal LowerLimitReference { get; set; } = 0;   //RN-77 2024-07-07
        /// <summary>
        /// Upper Limit Reference
        /// </summary>
        public decimal UpperLimitReference { get; set; } = 0;   //RN-78 2024-07-07
        /// <summary>
        /// Upper Limit Warning
        /// </summary>
        public decimal UpperLimitWarning { get; set; } = 0;   //RN-79 2024-07-07
        /// <summary>
        /// Enable the Warning Notifications E.g Push-Notification
        /// </summary>
        public bool IsWarningNotificationsEnabled { get; set; } = false;   //RN-80 2024-07-07
        /// <summary>
        /// The SampleNumber script that will tell what the sample number will look like
        /// </summary>
        public string SampleNumber { get; set; } = "";    //RN-81 2024-07-07
        /// <summary>
        /// The type of control next to the value. Can be radio, checkbox etc
        /// </summary>
        public string InputType { get; set; } = "";    //RN-85 2024-07-07
        #endregion        
        /// <summary>
        /// Pojo Sync - The Total value is updated when a client is refunded. This is a backup
        /// of that value
        /// </summary>
        public float OriginalTotal { get; set; } = 0;    //RN-82 2024-07-07
        /// <summary>
        /// Pojo Sync - The TotalIncTax value is updated when a client is refunded. This is a 
        /// backup of that value
        /// </summary>
        public float OriginalTotalIncTax { get; set; } = 0; //RN-83 2024-07-07
        /// <summary>
        /// True if this transaction is created during a Submission process
        /// </summary>
        public bool IsAutoCreated { get; set; } = false;   //RN-84 2024-07-07
        /// <summary>
        /// TRUE if a freshly created batch directive indicates that this item must be repeated
        /// </summary>
        public bool IsRetest { get; set; } = false;       //RN-90 2024-07-07
        /// <summary>
        /// Estimated monetary value for the agriculturalist
        /// </summary>
        public decimal EstimateValue { get; set; } = 0;    //RN-91 2024-07-07
        /// <summary>
        /// How much the claim was submitted for
        /// </summary>
        public decimal ClaimedValue { get; set; } = 0;    //RN-92 2024-07-07
        /// <summary>
        /// How much the claim was settled for
        /// </summary>
        public decimal ActualValue { get; set; } = 0;    //RN-93 2024-07-07
        #region System
        /// <summary>
        /// CreatedAt and UpdatedAt are non-nullable and both default to the local DateTime.Now, so
        /// a new record starts with both stamps roughly equal.
        /// </summary>
        public System.DateTime CreatedAt { get; set; } = System.DateTime.Now;   //RN-86 2024-07-07
        /// <summary>
        /// CreatedBy starts as "", so a record built without a user leaves it blank rather than
        /// null.
        /// </summary>
        public string CreatedBy { get; set; } = "";   //RN-87 2024-07-07
        /// <summary>
        /// UpdatedAt is only given a value when the object is built; nothing in this class
        /// refreshes it on save.
        /// </summary>
        public System.DateTime UpdatedAt { get; set; } = System.DateTime.Now; //RN-88 2024-07-07
        /// <summary>
        /// UpdatedBy starts as "", so it is blank until a user is recorded.
        /// </summary>
        public string UpdatedBy { get; set; } = "";    //RN-89 2024-07-07
        /// <summary>
        /// migration: pojo
        /// </summary>
        public long LegacyTransactionID { get; set; } = -1;    //RN-57 2024-07-07
        /// <summary>
        /// jadbio
        /// </summary>
        public string Calculation { get; set; } = "";       //RN-63 2024-07-07
        /// <summary>
        /// Group is a plain string here, not a navigation to the Group entity that Subject uses.
        /// </summary>
        public string Group { get; set; } = "";       //RN-71 2024-07-07
        /// <summary>
        /// Calculation errors
        /// </summary>
        public string CalculationError { get; set; } = "";    //RN-72 2024-07-07
        /// <summary>
        /// Additional information for the client to see. E.g. Suggested Treatment
        /// </summary>
        public string ClientNotes { get; set; } = "";       //RN-73 2024-10-01
        /// <summary>
        /// Deletes the item
        /// </summary>
        public bool IsDeleted { get; set; } = false;       //RN-73 2024-07-07
        /// <summary>
        /// A Calculation with "Format()" function will be handled as a variable. This field will contain the actual Value
        /// that will be sent back as "Formatted"
        /// </summary>
        public string FormattedValue { get; set; } = "";        //RN-XX 2024-07-07
        /// <summary>
        /// Displays the order of the transactions 
        /// </summary>
        public int DisplayOrder { get; set; } = 0;  //RN-92 2024-07-07
        /// <summary>
        /// Company is not virtual, unlike the other navigations in this class, so Entity Framework
        /// will not lazy-load it; it has to be included in the query or loaded explicitly.
        /// </summary>
        public Company Company { get; set; }  //RN-93 2024-07-07
        /// <summary>
        /// IsImported defaults to false, so only imported records set it.
        /// </summary>
        public bool IsImported { get; set; } = false;  //RN-92 2024-07-07
        /// <summary>
        /// Custom Field 1 - A CalculationFormat to help display a remark for excluded result
        /// </summary>
        public string Custom1 { get; set; } = "";       //RN-94 2024-03-15
        /// <summary>
        /// Custom Field 2 - Range or Warning or Diagonsis.
        /// </summary>
        public string Custom2 { get; set; } = "";       //RN-95 2024-03-15
        /// <summary>
        /// Custom Field 3 - ICD9 or universal code
        /// </summary>
        public string Custom3 { get; set; } = "";       //RN-96 2024-03-15
        /// <summary>
        /// Custom Field 4 - Further description of the ICD9
        /// </summary>
        public string Custom4 { get; set; } = "";       //RN-97 2024-03-15
        /// <summary>
        /// Custom Field 5 - Note
        /// </summary>
        public string Custom5 { get; set; } = "";       //RN-97 2024-03-15       
        /// <summary>
        /// If True, transaction will be Excluded from Receipting Running Balance
        /// </summary>
        public bool IsExcludedFromRunningTotal { get; set; } = false;//RN-97 2024-03-15
        #endregion System       
        #endregion Properties
    }
}
