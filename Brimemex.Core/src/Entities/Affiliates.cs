/*
 * Defines two entity classes. Affiliate holds an affiliate's identity, its invoice and laboratory
 * numbering settings, flags that control transaction changes, and links to address, bank, contact,
 * company, geofence and client records. AgeAnalysis stores aged balance buckets and statement
 * details for a client and an affiliate. Each editable field has a Display attribute with a label,
 * a sort Order and a GroupName. ShortName is reused to hold either a ReadOnly marker or a note
 * sentence instead of an abbreviated label. AgeAnalysis refers back to Affiliate through a
 * navigation property.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Brimemex.Core.Entities
{
    /// <summary>
    /// Most string properties default to an empty string rather than null, so a new instance can be
    /// read without null checks. LegacyName, IDCardNumber, ProfileImage and the navigation
    /// properties have no initialiser and start as null.
    /// </summary>
    public class Affiliate
    {
        /// <summary>
        /// Order 1003 places the key after the three System fields (1000 to 1002), even though its
        /// GroupName is General. Its ShortName carries the same ReadOnly marker as those fields.
        /// </summary>
        [Key, Display(Name = "Database ID", Order = 1003, GroupName = "General", ShortName = "ReadOnly")]
        public long AffiliateID { get; set; }//Key 

        [Display(Name = "Name", Order = 10, GroupName = "General")]
        public string Name { get; set; } = "";

        [Display(Name = "Company Name", Order = 20, GroupName = "General")]
        public string CompanyName { get; set; } = "";

        [Display(Name = "Trading As", Order = 30, GroupName = "General")]
        public string TradingAsName { get; set; } = "";

        [Display(Name = "Website", Order = 40, GroupName = "General")]
        public string Website { get; set; } = "";

        [Display(Name = "Tax No", Order = 50, GroupName = "General")]
        public string TaxNo { get; set; } = "";

        [Display(Name = "Invoice Prefix", Order = 60, GroupName = "General")]
        public string InvoicePrefix { get; set; } = "";

        [Display(Name = "Initials", Order = 61, GroupName = "General")]
        public string Initials { get; set; } = "";

        /// <summary>
        /// This is a long counter with no initialiser, so it starts at 0 for a new affiliate.
        /// </summary>
        [Display(Name = "Last Invoice Number", Order = 80, GroupName = "General", Prompt = "")]
        public long InvoiceNumber { get; set; }

        /// <summary>
        /// Defaults to "SEQ", the same as LabNumberPattern, so both patterns start out as the
        /// sequence token alone. The ShortName here holds note text rather than an abbreviation.
        /// </summary>
        [Display(Name = "Invoice Number Pattern", Order = 90, GroupName = "General", Prompt = "", ShortName = "Note: Use a combination of SEQ AFF and any date parts like yyyy MM dd mm. Use single quotes for text")]
        public string InvoiceNumberPattern { get; set; } = "SEQ";

        /// <summary>
        /// This property and LabNumberPadding are ints with no initialiser, so both start at 0.
        /// </summary>
        [Display(Name = "Invoice Number Padding", Order = 91, GroupName = "General", Prompt = "", ShortName = "Note: The total number of padded zeros to prefix to the number i.e. if set to 3, 2 will become 002")]
        public int InvoiceNumberPadding { get; set; }

        [Display(Name = "Use Affiliate Invoice Naming Convention", Order = 92, GroupName = "General")]
        public bool IsNamingConventionEnabled { get; set; }

        [Display(Name = "Laboratory Number Pattern", Order = 100, GroupName = "General", Prompt = "", ShortName = "Note: Use a combination of SEQ AFF and any date parts like yyyy MM dd mm. Use single quotes for text")]
        public string LabNumberPattern { get; set; } = "SEQ";

        [Display(Name = "Laboratory Number Padding", Order = 101, GroupName = "General", Prompt = "", ShortName = "Note: The total number of padded zeros to prefix to the number i.e. if set to 3, 2 will become 002")]
        public int LabNumberPadding { get; set; }

        [Display(Name = "Use Affiliate Laboratory Naming Convention", Order = 102, GroupName = "General")]
        public bool IsLabNamingConventionEnabled { get; set; }

        /// <summary>
        /// Address and BankDetail are virtual navigation properties with no Display attribute, so
        /// they sit outside the Order and GroupName scheme used by the scalar fields.
        /// </summary>
        public virtual Address Address { get; set; }

        public virtual BankDetail BankDetail { get; set; }

        [Display(Name = "Allow Invoice and other Transaction Numbers to be Changed", Order = 110, GroupName = "General")]
        public bool IsInvoiceNumberChangesEnabled { get; set; }

        [Display(Name = "Allow Transactions to be Deleted", Order = 111, GroupName = "General", ShortName = "Note: This will delete the invoice/transaction and all the transaction items. This cannot be undone")]
        public bool IsInvoiceDeleteAllowed { get; set; }

        /// <summary>
        /// Stored as free text. The property does no parsing or validation, so whatever
        /// comma-delimited string is assigned is kept as given.
        /// </summary>
        [Display(Name = "Allow these Transaction Types to be Deleted", Order = 112, GroupName = "General", ShortName = "Note: Comma delimited options are PRO,STA,EST,PAY,JOU,CRE,INV,LAB,REC")]
        public string TransactionTypesAllowedToBeDeleted { get; set; } = "";

        [Display(Name = "Allow Invoice Meta Changes", Order = 113, GroupName = "General", ShortName = "Note: Client and Affiliate information will be updated on the current document and Totals recalculated.")]
        public bool IsInvoiceMetaChangesAllowed { get; set; }

        /// <summary>
        /// DateTime.Now is evaluated each time an instance is constructed, in local time, so a new
        /// object carries its own construction time. The property is nullable, so it can also hold
        /// null.
        /// </summary>
        [Display(Name = "Created At", Order = 1000, GroupName = "System", ShortName = "ReadOnly")]
        public DateTime? CreatedAt { get; set; } = DateTime.Now;

        [Display(Name = "Created By", Order = 1001, GroupName = "System", ShortName = "ReadOnly")]
        public string CreatedBy { get; set; } = "";

        /// <summary>
        /// IsDeleted has an empty GroupName, as do Notes and LegacyName, so these fields belong to
        /// neither the General group nor the System group.
        /// </summary>
        [Display(Name = "Is Deleted", Order = 1002, GroupName = "")]
        public bool IsDeleted { get; set; } = false;

        /// <summary>
        /// A single Contact and a Contacts list exist side by side. The list has no initialiser, so
        /// it is null on a new instance until it is assigned or loaded.
        /// </summary>
        public virtual Contact Contact { get; set; }

        public virtual List<Contact> Contacts { get; set; }
        
        [Display(Name = "Internal Notes", Order = 70, GroupName = "")]
        public string Notes { get; set; } = "";

        /// <summary>
        /// Company and Client are not virtual, unlike most navigations in this class, so Entity
        /// Framework proxies cannot lazy load them. They hold a value only when it is assigned or
        /// loaded with the entity.
        /// </summary>
        public Company Company { get; set; }

        [Display(Name = "Legacy Name", Order = 120, GroupName = "", ShortName = "Note: Use this field to link back to the legacy database")]
        public string LegacyName { get; set; }

        /// <summary>
        /// Holds raw image bytes, is null by default and has no Display metadata.
        /// </summary>
        public byte[] ProfileImage { get; set; }

        [Display(Name = "Is Active", Order = 130, GroupName = "General", ShortName = "")]
        public bool IsActive { get; set; } = true;

        [Display(Name = "Linked Geofence", Order = 125, GroupName = "General", ShortName = "NOTE:ENTITY~Geofences;GeofenceID;Description;Description<>'';Geofence_GeofenceID;Affiliates;GeofenceID>-1")]
        public virtual Geofence Geofence { get; set; }

        [Display(Name = "Linked User Name", Order = 115, GroupName = "General", ShortName = "Note:Link an Affiliate with a User")]
        public string LinkedUserName { get; set; } = "";

        /// <summary>
        /// LegacyID and DeprecatedID default to 0. None of the last four properties carries Display
        /// metadata.
        /// </summary>
        public long LegacyID { get; set; }
        public long DeprecatedID { get; set; }
        public string IDCardNumber { get; set; }
        public Client Client { get; set; }
    }

    /// <summary>
    /// The five balance buckets are stored as decimals. The Display-prefixed set repeats each
    /// bucket name one to one. TotalAmount and BalanceCarried are held as separate values, and
    /// nothing in the class computes any of these from the others.
    /// </summary>
    public class AgeAnalysis
    {
        [Key]
        public long AgeAnalysisID { get; set; }

        public virtual Client Client { get; set; }
        public decimal OneTwentyPlus { get; set; }
        public decimal NinetyToOneTwenty { get; set; }
        public decimal SixtyToNinety { get; set; }
        public decimal ThirtyToSixty { get; set; }
        public decimal CurrentAmount { get; set; }
        public decimal TotalAmount { get; set; }
        public virtual Affiliate Affiliate { get; set; }
        /// <summary>
        /// DateUpdated, LastPaymentDate and StatementDate are non-nullable with no initialiser, so
        /// they read as DateTime.MinValue until set. LastTransactionDate is nullable and starts as
        /// null.
        /// </summary>
        public DateTime DateUpdated { get; set; }
        public string CreatedBy { get; set; } = "";
        public DateTime LastPaymentDate { get; set; }
        public decimal BalanceCarried { get; set; }
        /// <summary>
        /// The first and last statement transaction IDs are plain long values with no navigation
        /// property alongside them.
        /// </summary>
        public long FirstStatementTransactionID { get; set; }
        public long LastStatementTransactionID { get; set; }
        public virtual Batch Batch { get; set; }
        public bool IsStatementRequired { get; set; }
        public Languages Language { get; set; }
        public virtual CoverLetter CoverLetter { get; set; }
        public DateTime StatementDate { get; set; }
        public decimal DisplayOneTwentyPlus { get; set; }
        public decimal DisplayNinetyToOneTwenty { get; set; }
        public decimal DisplaySixtyToNinety { get; set; }
        public decimal DisplayThirtyToSixty { get; set; }
        public decimal DisplayCurrentAmount { get; set; }

        public Company Company { get; set; }
        public bool IsImported { get; set; }
        public string CoverLetterSeverity { get; set; }

        public long CreatedByUserID { get; set; }
        public DateTime? LastTransactionDate { get; set; }
    }
}
