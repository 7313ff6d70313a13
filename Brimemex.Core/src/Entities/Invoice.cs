/*
 * Maps an invoice to an Entity Framework 6 table: scalar properties become columns, virtual
 * references to other entities become lazy-loadable navigation properties, and the [NotMapped]
 * flags at the end live only in memory. Initializers give a new invoice its starting state, such
 * as proforma, taxable, visible, a "VAT" description and empty text. Invoices loaded from the
 * database get their stored values instead. No logic runs here, so amounts, dates and flags agree
 * only if the code that sets them keeps them so.
 */
using System;
using System.Data.Entity;
using Brimemex.Core.Classes;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Brimemex.Core.Entities
{
    public class Invoice
    {
        [Key]
        public long InvoiceID { get; set; }
        /// <summary>
        /// Virtual so EF6 can lazy-load the reference on first access while the context is open; on
        /// a plain new Invoice() it stays null until assigned.
        /// </summary>
        public virtual Batch Batch { get; set; }
        /// <summary>
        /// Non-nullable, so a new invoice starts at DateTime.MinValue until set, unlike the
        /// nullable CreatedAt, UpdatedAt and SentAt below, which stay null.
        /// </summary>
        public DateTime TransactionDate { get; set; }
        public virtual TransactionType TransactionType { get; set; }
        public virtual Affiliate Affiliate { get; set; }
        public virtual Client Client { get; set; }
        public decimal Subtotal { get; set; }
        public decimal Tax { get; set; }
        /// <summary>
        /// Total is stored, not computed: nothing here derives it from Subtotal, Tax, Discount or
        /// Penalty, so code that changes one of them must set Total itself.
        /// </summary>
        public decimal Total { get; set; }
        public decimal CPI { get; set; }
        public decimal CPIRate { get; set; }
        public decimal Penalty { get; set; }

        /// <summary>
        /// VARCHAR maps this to a non-Unicode column of at most 250 characters, and StringLength
        /// makes EF validation reject longer values on save.
        /// </summary>
        [Column(TypeName = "VARCHAR")]
        [StringLength(250)]
        public string RecipientEmail { get; set; }

        [StringLength(50)]
        [Column(TypeName = "VARCHAR")]
        public string InvoiceNumber { get; set; } = "";

        /// <summary>
        /// Defaults to empty rather than null, as most text fields here do;
        /// AffiliateAddressDetails, ClientPostalDetails, RecipientEmail, Hash, Salt, Template and
        /// CreatedBy start as null.
        /// </summary>
        public string AffiliateBankDetails { get; set; } = "";
        public string AffiliateContactDetails { get; set; } = "";
        public string AffiliateAddressDetails { get; set; }
        public string ClientDetails { get; set; } = "";
        public DateTime InvoiceCreatedAt { get; set; }
        public long LegacyTransactionID { get; set; }
        public string ClientPostalDetails { get; set; }
        public virtual Company Company { get; set; }
        public string TaxDescription { get; set; } = "VAT";
        public bool IsTaxApplicable { get; set; } = true;

        public string Hash { get; set; }
        public string Salt { get; set; }

        public virtual Contact Contact { get; set; }

        public virtual NotificationProfile NotificationProfile { get; set; }
        public string CreatedBy { get; set; }
        /// <summary>
        /// Starts at 15.0 on new invoices, and nothing here ties it to Tax or IsTaxApplicable, so
        /// clearing IsTaxApplicable leaves this rate unchanged.
        /// </summary>
        public decimal TaxRate { get; set; } = 15.0m;

        public bool IsProforma { get; set; } = true;
        public string InternalNotes { get; set; } = "";
        public string ClientNotes { get; set; } = "";

        public DateTime? CreatedAt { get; set; }
        public String CreatedLocation { get; set; } = "";
        public DateTime? UpdatedAt { get; set; }
        public string Template { get; set; }

        public decimal Payments { get; set; }
        public decimal Discount { get; set; }
        public bool IsImported { get; set; }
        public long LegacyID { get; set; }
        public long LegacyAgeAnalysisID { get; set; }
        public bool IsExternallyCreated { get; set; }

        public bool IsRecurring { get; set; }
        public DateTime? RecurringStartDate { get; set; }
        public DateTime? RecurringEndDate { get; set; }
        public bool IsRecurringActive { get; set; } = false;

        public string RecurringFrequency { get; set; } = "";
        public DateTime? ApprovedAt { get; set; }

        public string ApprovedBy { get; set; } = "";
        public bool IsFinalRelease { get; set; }
        public DateTime? FinalReleaseDate { get; set; }
        public string Specimen { get; set; } = "";

        public string ReleasedBy { get; set; } = "";

        public string InterfaceSession { get; set; } = "";
        public string Description { get; set; } = "";

        /// <summary>
        /// Stored separately from the string InvoiceNumber, and nothing in this class keeps the two
        /// in step.
        /// </summary>
        public long InvoiceNumberNumeric { get; set; } = 0;
        public bool IsAutoCreated { get; set; } = false;
        public bool IsLocked { get; set; } = false;
        public string ReportName { get; set; } = "";
        public bool IsRetest { get; set; } = false;
        public bool IsSent { get; set; } = false;
        public bool IsTemplate { get; set; } = false;
        public string Version { get; set; } = "";

        public string Summary1 { get; set; } = "";
        public string Summary2 { get; set; } = "";
        public string Summary3 { get; set; } = "";
        public string Summary4 { get; set; } = "";
        public string Summary5 { get; set; } = "";

        public DateTime? SentAt { get; set; }

        public virtual Straw Straw { get; set; }
        public virtual Subject Subject { get; set; }
        public virtual Photo Photo { get; set; }

        public string Shift { get; set; } = "";
        public bool IsVisible { get; set; } = true;
        public string PurchaseOrder { get; set; } = "";
        public string FlagColor { get; set; } = "255,255,255";

        public string ReportTemplateGUID { get; set; } = "";
        public DateTime? CompletedAt { get; set; }

        public string Custom1 { get; set; } = "";
        public string Custom2 { get; set; } = "";
        public string Custom3 { get; set; } = "";
        public string Custom4 { get; set; } = "";
        public string Custom5 { get; set; } = "";

        /// <summary>Set by DataImport's legacy Skuld invoice import (Button4_Click); not stored.</summary>
        [NotMapped] public bool CashInvoice { get; set; }
        /// <summary>
        /// Like CashInvoice, these flags are excluded from the table, so they are false on every
        /// invoice loaded from the database and are lost when the object is discarded.
        /// </summary>
        [NotMapped] public bool Liquidation { get; set; }
        [NotMapped] public bool Mediator { get; set; }
        [NotMapped] public bool Deceased { get; set; }
        [NotMapped] public bool Consolidated { get; set; }
        [NotMapped] public bool IsPaid { get; set; }
        [NotMapped] public bool IsActive { get; set; }
        [NotMapped] public bool IsDeleted { get; set; }

        public Invoice() { }
    }
}
