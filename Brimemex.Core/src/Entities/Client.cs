/*
 * Holds one client's general, financial, seed-certification and system fields. DataAnnotations
 * metadata groups each field by GroupName and ranks it by Order, and a string indexer reads or
 * writes any public property by name through reflection. Several values start with defaults (tax
 * type VAT, currency R, language English, active true), while the navigation lists and most
 * identifiers start unset. Properties marked NotMapped live only on the instance and are not part
 * of the mapped columns.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Brimemex.Core.Entities
{
    public class Client
    {
        public Client()
        {

        }
        /// <summary>
        /// Looks the property up by its exact, case-sensitive public name on the runtime type and
        /// reads or writes it; for example, this["CompanyName"] returns the same value as
        /// CompanyName, boxed as object. A name that matches no public property makes GetProperty
        /// return null, so the call throws NullReferenceException.
        /// </summary>
        public object this[string propertyName]
        {
            get {  return this.GetType().GetProperty(propertyName).GetValue(this, null); }
              // SetValue does no conversion, so the value must already have the property's type.
              // Assigning the string "true" to IsActive throws ArgumentException instead of
              // parsing it.
              set { this.GetType().GetProperty(propertyName).SetValue(this,  value, null); }
        }

        /// <summary>
        /// Order 1003 sorts the key near the end of the General group, behind IsActive (1001) and
        /// ahead of LegacyID (1004).
        /// </summary>
        [Key]
        [Display(Name = "Database ID", GroupName = "General", ShortName = "ReadOnly", Order = 1003)]
        public long ClientID { get; set; }
        /// <summary>
        /// VARCHAR with StringLength(20) maps to a 20-character non-Unicode column, and
        /// StringLength also fails validation for longer values. The Unique note is only metadata,
        /// since nothing in this class checks uniqueness.
        /// </summary>
        [Display(Name = "Client Number", GroupName = "General", ShortName = "Unique", Order = 10)]
        [Column(TypeName = "VARCHAR"), StringLength(20)]
        public string ClientNumber { get; set; }
        [Display(Name = "Company Name", GroupName = "General", Order = 20)]
        public string CompanyName { get; set; }
        [Display(Name = "Trading As", GroupName = "General", Order = 30)]
        public string TradingAs { get; set; }
        [Display(Name = "Registration#", GroupName = "General", Order = 40)]
        public string RegistrationNumber { get; set; }
        [Display(Name = "Tax Number", GroupName = "General", Order = 50)]
        public string TaxNumber { get; set; }
        /// <summary>
        /// Defaults to "VAT". Whether tax applies is kept separately in IsTaxApplicable, which
        /// starts false.
        /// </summary>
        [Display(Name = "Tax Type", GroupName = "General", Order = 60)]
        public string TaxDescription { get; set; } = "VAT";
        [Display(Name = "Tax Applicable", GroupName = "General", Order = 80)]
        public bool IsTaxApplicable { get; set; }
        [Display(Name = "Language", GroupName = "General", Order = 90)]
        public Languages Language { get; set; } = Languages.English;

        [Display(Name = "Geolocation Token", GroupName = "General", Order = 220)]
        public string GeolocationGUID { get; set; } = "";
        [Display(Name = "Geolocation Token Updated At", GroupName = "General", Order = 230)]
        public DateTime? GeolocationAt { get; set; }
        /// <summary>
        /// Uses Order 220 like GeolocationGUID, and VarietyAgentName shares 230 with GeolocationAt,
        /// so within General these pairs tie when sorted by Order alone.
        /// </summary>
        [Display(Name = "Classification", GroupName = "General", Order = 220)]
        public string Classification { get; set; } = "";
        [Display(Name = "Variety Agent Name", GroupName = "General", Order = 230)]
        public string VarietyAgentName { get; set; } = "";

        [Display(Name = "Legacy ID", GroupName = "General", ShortName = "ReadOnly", Order = 1004)]
        public long LegacyID { get; set; }
        [Display(Name = "Deprecated ID", GroupName = "General", ShortName = "ReadOnly", Order = 1005)]
        public long DeprecatedID { get; set; }
        /// <summary>
        /// Points to another row of the same Client type. The reference may be null and is not set
        /// by this class.
        /// </summary>
        [Display(Name = "Linked Client", GroupName = "General", ShortName = "Note:ENTITY~Clients;ClientID;CompanyName;~ReadOnly", Order = 300)]
        public virtual Client LinkedClient { get; set; }

        [Display(Name = "Certificate Number Pattern", GroupName = "General", Prompt = "", ShortName = "Note: Use a combination of SEQ and any date parts like yyyy MM dd mm. Use single quotes for text", Order = 470)]
        public string CertificateNumberPattern { get; set; } = "";
        /// <summary>
        /// Only the count is stored, defaulting to 0; this class formats no certificate numbers
        /// itself.
        /// </summary>
        [Display(Name = "Certificate Number Padding", GroupName = "General", Prompt = "", ShortName = "Note: The total number of padded zeros to prefix to the number i.e. if set to 3, 2 will become 002", Order = 480)]
        public int CertificateNumberPadding { get; set; }
        /// <summary>
        /// Defaults to 0 and is not advanced by anything in this class.
        /// </summary>
        [Display(Name = "Last Certificate Number Used", GroupName = "General", Prompt = "", ShortName = "Note: Enable this in the Settings", Order = 490)]
        public long CertificateNumber { get; set; }

        [Display(Name = "Is Active", GroupName = "General", Order = 1001)]
        public bool IsActive { get; set; } = true;
        [Display(Name = "Is Deleted", GroupName = "General", Order = 1000)]
        public bool IsDeleted { get; set; }

        /// <summary>
        /// Stored as one free-text string in the notation given by its ShortName; this class does
        /// not parse it.
        /// </summary>
        [Display(Name = "Billable Item Triggers", GroupName = "Financial", ShortName = "Note:Notation TRIGGER_ITEMCODE1->ITEMCODE1_TO_ADD,TRIGGER_ITEMCODE2->ITEMCODE2_TO_ADD", Order = 131)]
        public string BillableItemTriggers { get; set; } = "";
        [Display(Name = "Area", GroupName = "Financial", Order = 140)]
        public string Area { get; set; } = "";

        [Display(Name = "On-line User Name", GroupName = "Financial", ShortName = "Note:The www.selfservice-portal.example self service portal user name", Order = 150)]
        public string OnlineUserName { get; set; } = "";
        [Display(Name = "Interest Rate", GroupName = "Financial", Prompt = "%", Order = 110)]
        public decimal InterestRate { get; set; }
        [Display(Name = "Interest Period Days", GroupName = "Financial", Prompt = "Days", Order = 120)]
        public int InterestPeriodDays { get; set; }
        [Display(Name = "Travel Fee", GroupName = "Financial", Prompt = "R", Order = 130)]
        public decimal TravelFee { get; set; }
        [Display(Name = "Financial Account Number", GroupName = "Financial", ShortName = "Note:Third party account numbers i.e. SAP, CRM etc.", Order = 180)]
        public string FinancialAccountNumber { get; set; } = "";
        /// <summary>
        /// By Order this flag (186) sits after PurchaseOrder (185), which is declared below it, so
        /// declaration order and Order differ here.
        /// </summary>
        [Display(Name = "Apply Purchase Order to new Invoices", GroupName = "Financial", ShortName = "", Order = 186)]
        public bool IsApplyPOToNewInvoices { get; set; } = false;
        [Display(Name = "Purchase Order", GroupName = "Financial", ShortName = "Note: The current active Purchase Order", Order = 185)]
        public string PurchaseOrder { get; set; } = "";
        /// <summary>
        /// Starts at 0, and POTerm starts at 1 month, so a new client has a one-month term with no
        /// value.
        /// </summary>
        [Display(Name = "Purchase Order Value", GroupName = "Financial", ShortName = "", Order = 187)]
        public decimal POValue { get; set; } = 0;
        [Display(Name = "Purchase Order Term", GroupName = "Financial", ShortName = "", Prompt = "Months", Order = 188)]
        public int POTerm { get; set; } = 1;

        /// <summary>
        /// Defaults to 0, below the 1-5 range its note names. The class applies no range check, so
        /// readers see 0 until a list is chosen.
        /// </summary>
        [Display(Name = "Tiered Price List", GroupName = "Financial", ShortName = "Note:Select 1-5", Prompt ="Number" , Order = 189)]
        public int TieredPriceList { get; set; } = 0;
        /// <summary>
        /// Defaults to the text "R", the same symbol the TravelFee prompt uses.
        /// </summary>
        [Display(Name = "Currency", GroupName = "Financial", Order = 195)]
        public string Currency { get; set; } = "R";
        [Display(Name = "Show Price on Report", GroupName = "Financial", Order = 190)]
          public bool ShowPricesOnReport { get; set; } = false;
        [Display(Name = "Default Profile", GroupName = "Financial", Prompt = "Code", ShortName = "NOTE:This profile will be added automatically when a summarised Pro-forma Invoice is created", Order = 300)]
        public string DefaultProfileItemCode { get; set; } = "";

        [Display(Name = "SANSOR Card Number", GroupName = "SeedCertification", Order = 10)]
        public string SANSORCardNumber { get; set; } = "";
        [Display(Name = "SADC Card Number", GroupName = "SeedCertification", Order = 10)]
        public string SADCCardNumber { get; set; } = "";
        [Display(Name = "SADC Authorised", GroupName = "SeedCertification", Order = 10)]
        public bool IsSADC { get; set; } = false;
        [Display(Name = "OECD Authorised", GroupName = "SeedCertification", Order = 10)]
        public bool IsOECD { get; set; } = false;
        [Display(Name = "Phytosanitary Authorised", GroupName = "SeedCertification", Order = 10)]
        public bool IsPhytosanitary { get; set; } = false;
        [Display(Name = "Authorised for Horticulture Sampling", GroupName = "SeedCertification", Order = 10)]
        public bool IsHorticulture { get; set; } = false;
        [Display(Name = "Authorised for Forage Sampling", GroupName = "SeedCertification", Order = 10)]
        public bool IsForage { get; set; } = false;
        [Display(Name = "Authorised for Agronomy Sampling", GroupName = "SeedCertification", Order = 10)]
        public bool IsAgronomy { get; set; } = false;
        [Display(Name = "Sampling Evaluation Date", GroupName = "SeedCertification", ShortName = "", Order = 1)]
        public DateTime? SamplingEvaluationAt { get; set; }

        /// <summary>
        /// The CPI values are plain decimals kept side by side, and the cumulative figure is not
        /// computed from CPIPercentage here. Both CPI dates start null.
        /// </summary>
        [Display(Name = "CPI", Prompt = "%", GroupName = "Financial", ShortName = "", Order = 260)]
        public decimal CPIPercentage { get; set; }
        [Display(Name = "Cumulative CPI", Prompt = "%", GroupName = "Financial", ShortName = "", Order = 270)]
        public decimal CPICumulativePercentage { get; set; }
        [Display(Name = "CPI Base Date", GroupName = "Financial", ShortName = "Note:DATE~", Order = 280)]
        public DateTime? CPIBaseDate { get; set; }
        [Display(Name = "CPI Last Updated", GroupName = "Financial", ShortName = "Note:DATE~", Order = 290)]
        public DateTime? CPIUpdatedDate { get; set; }
        [Display(Name = "Enable Outstanding Payment Reminders", GroupName = "Financial", ShortName = "Note: This setting will enable/disable monthly late payment reminders", Order = 200)]
        public bool IncludeOutstandingPaymentAlert { get; set; } = false;
        [Display(Name = "Created At", GroupName = "System", ShortName = "ReadOnly", Order = 1000)]
        public DateTime? CreatedAt { get; set; }
        [Display(Name = "Created By", GroupName = "System", ShortName = "ReadOnly", Order = 1001)]
        public string CreatedBy { get; set; }
        /// <summary>
        /// Navigation properties are virtual so a lazy-loading proxy can override them. Contacts
        /// and Addresses have no initializer and are null on a newly constructed Client until
        /// assigned or loaded.
        /// </summary>
        public virtual Company Company { get; set; }
        public virtual Laboratory Laboratory { get; set; }
        public virtual List<Contact> Contacts { get; set; }
        public virtual List<Address> Addresses { get; set; }
        [Display(Name = "Custom Payment Terms", GroupName = "General", Order = 170)]
        public string PaymentTerms { get; set; } = "";
        /// <summary>
        /// Stored as VARCHAR limited to 4000 characters, marked ReadOnly in its metadata, and empty
        /// by default.
        /// </summary>
        [Display(Name = "Tags", GroupName = "General", ShortName = "ReadOnly", Order = 171)]
        [Column(TypeName = "VARCHAR"), StringLength(4000)]
        public string Tags { get; set; } = "";
        public string Notes { get; set; } = "";
        /// <summary>
        /// NotMapped keeps this and the properties below out of the mapped columns, so their values
        /// exist only on the instance and return to their defaults when a Client is reloaded.
        /// </summary>
        [NotMapped]
        public string DisplayName { get; set; } = "";
        /// <summary>Read by Tools' Company Clone; not stored.</summary>
        [NotMapped]
        public Localization DefaultLocalization { get; set; }
        /// <summary>
        /// Like AffiliateString below, this is a string kept beside its object property; the class
        /// keeps neither pair in sync.
        /// </summary>
        [NotMapped]
        public string DefaultLocalizationString { get; set; }
        [NotMapped]
        public Affiliate Affiliate { get; set; }
        [NotMapped]
        public string AffiliateString { get; set; }

    }
}
