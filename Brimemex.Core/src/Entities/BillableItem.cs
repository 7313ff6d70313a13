/*
 * Describes one chargeable item, laboratory test or stock item as plain data, with no logic of its
 * own. It holds a code and description, a base Amount with five tier amounts, kind flags,
 * laboratory result settings and inventory levels, plus links to a Company, a Client, Translations
 * and ProfileItems. Display attributes give each field a label, an Order and a group
 * (BillableItem, TieredPriceList, Laboratory or Inventory), and some ShortName values carry
 * "Note:" text or "ReadOnly". Most strings start as "", but GroupCode and
 * MethodDetectionLimitPhrase have no initializer and start null.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Brimemex.Core.Entities
{
    public class BillableItem
    {
        #region bunch of properties

        /// <summary>
        /// Order 1003 puts the key after every other field, including Developer Settings at 1001,
        /// and its ShortName marks it "ReadOnly".
        /// </summary>
        [Key]
        [Display(Name = "Database ID", Order = 1003, GroupName = "BillableItem", ShortName = "ReadOnly")]
        public long BillableItemID { get; set; }

        [Display(Name = "Code", Order = 10, GroupName = "BillableItem")]
        public string Code { get; set; }
            = "";

        [Display(Name = "Description", Order = 20, GroupName = "BillableItem")]
        public string Description { get; set; }
            = "";

        [Display(Name = "Language", Order = 30, GroupName = "BillableItem")]
        public Languages Language { get; set; }

        [Display(Name = "Amount", Order = 40, GroupName = "BillableItem", Prompt = "R")]
        public decimal Amount { get; set; }

        /// <summary>
        /// Tier amounts use Orders 41 to 45 so they follow Amount (40); like Amount they are
        /// decimals starting at 0, and nothing in this class derives one from another.
        /// </summary>
        [Display(Name = "Tier 1 Amount", Order = 41, GroupName = "TieredPriceList", Prompt = "R")]
        public decimal AmountTier1 { get; set; }

        [Display(Name = "Tier 2 Amount", Order = 42, GroupName = "TieredPriceList", Prompt = "R")]
        public decimal AmountTier2 { get; set; }

        [Display(Name = "Tier 3 Amount", Order = 43, GroupName = "TieredPriceList", Prompt = "R")]
        public decimal AmountTier3 { get; set; }

        [Display(Name = "Tier 4 Amount", Order = 44, GroupName = "TieredPriceList", Prompt = "R")]
        public decimal AmountTier4 { get; set; }

        [Display(Name = "Tier 5 Amount", Order = 45, GroupName = "TieredPriceList", Prompt = "R")]
        public decimal AmountTier5 { get; set; }

        /// <summary>
        /// Defaults true, so a new item starts with its tier amounts flagged as ignored even though
        /// they are all 0.
        /// </summary>
        [Display(Name = "Ignore Tiered Amounts", Order = 40, GroupName = "TieredPriceList")]
        public bool IsIgnoreTieredAmount { get; set; } = true;

        [Display(Name = "Language Group Code", Order = 90, GroupName = "")]
        public string GroupCode { get; set; }

        /// <summary>
        /// The kind flags from here down to IsCredit all start false, so a new item is none of lab,
        /// inventory, journal, payment, discount, penalty, profile or credit until one is set;
        /// nothing here stops several being true at once.
        /// </summary>
        [Display(Name = "Is Laboratory Test", Order = 100, GroupName = "BillableItem")]
        public bool IsLab { get; set; }
        
        [Display(Name = "Is Inventory Tracked", Order = 101, GroupName = "BillableItem")]
        public bool IsInventoryTracked { get; set; }

        [Display(Name = "Is Journal Record", Order = 110, GroupName = "BillableItem")]
        public bool IsJournal { get; set; }

        [Display(Name = "Is Payment Record", Order = 120, GroupName = "BillableItem")]
        public bool IsPayment { get; set; }

        [Display(Name = "Is Discount Record", Order = 130, GroupName = "BillableItem")]
        public bool IsDiscount { get; set; }

        [Display(Name = "Is Penalty Record", Order = 135, GroupName = "BillableItem")]
        public bool IsPenalty { get; set; }

        [Display(Name = "Is Profile Record", Order = 140, GroupName = "BillableItem")]
        public bool IsProfile { get; set; }

        [Display(Name = "Is Credit Record", Order = 141, GroupName = "BillableItem")]
        public bool IsCredit { get; set; }

        /// <summary>
        /// Free text; the DropdownOptions note further down ties its Dropdown form to that
        /// comma-delimited list, and nothing here checks that the two agree.
        /// </summary>
        [Display(Name = "Input Type", Order = 142, GroupName = "BillableItem", ShortName = "Note:Date,Dropdown(-GROUP),Botanical,Client(-TAG)")]
        public string InputType { get; set; }
            = "";

        /// <summary>
        /// Stored as text; this class does not parse or check the reference, so any string is
        /// accepted.
        /// </summary>
        [Display(Name = "Excel Cell", Order = 143, GroupName = "BillableItem", ShortName = "Note:Standard Excel notation i.e. AB21, A1, B2 etc.")]
        public string ExcelCell { get; set; }
            = "";

        [Display(Name = "Notes", Order = 250, GroupName = "BillableItem", ShortName = "Note:General notes")]
        public string Notes { get; set; }
            = "";

        [Display(Name = "Unit of Measure", Order = 170, GroupName = "BillableItem", ShortName = "Note:Hour, MPa, Kg, gram etc.")]
        public string UnitOfMeasure { get; set; }
            = "";

        /// <summary>
        /// Starts as ""; per its note the same value serves both as the pre-filled entry and as the
        /// test for outstanding results, so changing it affects both.
        /// </summary>
        [Display(Name = "Default Value", Order = 171, GroupName = "BillableItem", ShortName = "Note:This value will be pre-populated. This will also be used to determine if there are any outstanding results pending.")]
        public string DefaultValue { get; set; }
            = "";

        [Display(Name = "Apply CPI", Order = 260, GroupName = "BillableItem", ShortName = "Note:Automatically apply CPI to this item")]
        public bool IsCPI { get; set; }

        /// <summary>
        /// Unlike most fields here it has no Display attribute, so it carries no label, order or
        /// group, and it defaults false.
        /// </summary>
        public bool IsDeleted { get; set; }

        [Display(Name = "Show On Summary Only", Order = 270, GroupName = "BillableItem", ShortName = "")]
        public bool IsShowOnSummaryOnly { get; set; }

        [Display(Name = "Group", Order = 231, GroupName = "BillableItem", ShortName = "Note:An umbrella description of this item.")]
        public string Group { get; set; }
            = "";

        [Display(Name = "Department", Order = 240, GroupName = "BillableItem", ShortName = "Note:Associate this test with a department/station/location etc.")]
        public string Department { get; set; }
            = "";

        [Display(Name = "Dropdown Options", Order = 251, GroupName = "BillableItem", ShortName = "Note:Comma delimited options. Use in conjunction with 'Input Type' Dropdown")]
        public string DropdownOptions { get; set; }
            = "";
        
        [Display(Name = "Tax Description", Order = 60, GroupName = "BillableItem")]
        public string TaxDescription { get; set; }
            = "";
        /// <summary>
        /// IsTaxApplicable and IsBillable both default true, so a new item is taxable and billable
        /// until cleared; TaxDescription at Order 60 precedes them at 70 and 80.
        /// </summary>
        [Display(Name = "Is Taxable", Order = 70, GroupName = "BillableItem")]
        public bool IsTaxApplicable { get; set; } = true;
        [Display(Name = "Is Billable", Order = 80, GroupName = "BillableItem")]
        public bool IsBillable { get; set; } = true;

        /// <summary>
        /// The five Custom fields and the colour and marker fields below have no Display attribute,
        /// so they carry no label, order or group; all start as "" except the two colours.
        /// </summary>
        public string Custom1 { get; set; }
           = "";
        public string Custom2 { get; set; }
            = "";
        public string Custom3 { get; set; }
            = "";
        public string Custom4 { get; set; }
            = "";
        public string Custom5 { get; set; }
            = "";
        /// <summary>
        /// Colours are kept as comma-separated text starting at "255,255,255" rather than as a
        /// numeric or colour type, so whatever reads them has to split the string.
        /// </summary>
        public string FlagColor { get; set; } = "255,255,255";
        public string MarkerColor { get; set; } = "255,255,255";
        public string MarkerLabel { get; set; }
            = "";

        /// <summary>
        /// Prompt "JSON" names the expected content, but nothing here parses it and any text can be
        /// stored; Order 1001 places it just before the key at 1003.
        /// </summary>
        [Display(Name = "Developer Settings", Order = 1001, GroupName = "BillableItem", Prompt = "JSON", ShortName = "Note: Developer Settings")]
        public string Developer { get; set; }
            = "";

        [Display(Name = "Interface Code", Order = 144, GroupName = "Laboratory", ShortName = "Note:Machine interface reference code")]
        public string InterfaceCode { get; set; }
            = "";

        [Display(Name = "Format", Order = 145, GroupName = "Laboratory", ShortName = "Note:Numeric and date formatters e.g. F2(1234.56), C(Currency), P2(12.34%), D5(00123)")]
        public string Format { get; set; }
            = "";

        [Display(Name = "Calculation", Order = 150, GroupName = "Laboratory", ShortName = "Note:Calculation")]
        public string Calculation { get; set; }
            = "";

        /// <summary>
        /// Defaults true; its note ties it to machine-interfaced results, which link to this item
        /// through InterfaceCode above.
        /// </summary>
        [Display(Name = "Is Manual Data Entry Allowed", Order = 155, GroupName = "Laboratory", ShortName = "Note:Prevent machine interfaced results to be modified")]
        public bool IsManualEntryAllowed { get; set; } = true;

        /// <summary>
        /// Labelled Is Reference Range Enabled; it and IsWarningRangeEnabled both start false, so a
        /// new item has both range switches off.
        /// </summary>
        [Display(Name = "Is Reference Range Enabled", Order = 178, GroupName = "Laboratory", ShortName = "Note:Reference phrase will be displayed on the report instead of a value")]
        public bool IsLimitWarningEnabled { get; set; }

        [Display(Name = "Is Warning Range Enabled", Order = 179, GroupName = "Laboratory", ShortName = "Note:Warning will be displayed on the report instead of a value")]
        public bool IsWarningRangeEnabled { get; set; }

        /// <summary>
        /// The four limits start at 0 and Orders 180 to 210 list them from lowest to highest, but
        /// nothing in this class keeps them in that order. Per their notes, with warning limits 2
        /// and 15 and reference limits 5 and 10, a result of 7 is normal, 3 falls outside the
        /// reference range only, and 16 triggers a warning.
        /// </summary>
        [Display(Name = "Lower Limit - Warning", Order = 180, GroupName = "Laboratory", ShortName = "Note:A numeric test result lower than this value will trigger a warning")]
        public decimal LowerLimitWarning { get; set; }

        [Display(Name = "Lower Limit", Order = 190, GroupName = "Laboratory", ShortName = "Note:A numeric test result between the Lower Limit and Upper Limits is normal")]
        public decimal LowerLimitReference { get; set; }

        [Display(Name = "Upper Limit", Order = 200, GroupName = "Laboratory", ShortName = "Note:A numeric test result between the Lower Limit and Upper Limits is normal")]
        public decimal UpperLimitReference { get; set; }

        [Display(Name = "Upper Limit - Warning", Order = 210, GroupName = "Laboratory", ShortName = "Note:A numeric test result higher than this value will trigger a warning")]
        public decimal UpperLimitWarning { get; set; }

        [Display(Name = "Within Specification - Phrase", Order = 216, GroupName = "Laboratory", ShortName = "Note:A phrase to be displayed if within the reference range")]
        public string WithinLimitReferencePhrase { get; set; }
            = "";

        [Display(Name = "Lower Limit - Phrase", Order = 214, GroupName = "Laboratory", ShortName = "Note:A phrase to be displayed if lower than the reference limit")]
        public string LowerLimitReferencePhrase { get; set; }
            = "";

        [Display(Name = "Upper Limit - Phrase", Order = 216, GroupName = "Laboratory", ShortName = "Note:A phrase to be displayed if higher than the reference limit")]
        public string UpperLimitReferencePhrase { get; set; }
            = "";

        [Display(Name = "Specification", Order = 218, GroupName = "Laboratory", ShortName = "Note:A text description of what is required e.g. ≤100 ppm. Used with the Reference Range")]
        public string Specification { get; set; }
            = "";

        [Display(Name = "Is Warning Notifications Enabled", Order = 240, GroupName = "Laboratory", ShortName = "Note:Warning messages will be sent if the Warning Range is triggered")]
        public bool IsWarningNotificationsEnabled { get; set; }

        /// <summary>
        /// These three decimal limits start at 0. Property names and labels do not line up
        /// one-to-one: MethodQuantificationLimit is shown as Limit of Quantification and
        /// MethodDetectionLimit as Reporting Limit, so search by property name rather than by
        /// label.
        /// </summary>
        [Display(Name = "Limit of Detection", Order = 280, GroupName = "Laboratory", ShortName = "Note:Decimal value. Detectable but not necessarily quantifiable")]
        public decimal LimitOfDetection { get; set; }

        [Display(Name = "Limit of Quantification", Order = 290, GroupName = "Laboratory", ShortName = "Note:Decimal value. Detectable and quantifiable with acceptable precision and accuracy")]
        public decimal MethodQuantificationLimit { get; set; }

        [Display(Name = "Reporting Limit", Order = 300, GroupName = "Laboratory", ShortName = "Note:Decimal value. The lowest concentration that can be reported with confidence, often higher than LOQ")]
        public decimal MethodDetectionLimit { get; set; }

        [Display(Name = "Reporting Limit Phrase", Order = 300, GroupName = "Laboratory", ShortName = "Note:If set a text phrase to be displayed if the 'Reporting Limit' has been reached e.g. <1, RL or other")]
        public string MethodDetectionLimitPhrase { get; set; }

        [Display(Name = "Test Method", Order = 260, GroupName = "Laboratory", ShortName = "Note:Test Method Description / Reference")]
        public string TestMethod { get; set; }
            = "";

        [Display(Name = "Method Number", Order = 265, GroupName = "Laboratory", ShortName = "Note:Used in conjunction with the 'Test Method'")]
        public string Method { get; set; }
            = "";

        [Display(Name = "Standard Method", Order = 270, GroupName = "Laboratory", ShortName = "Note:Description / Reference")]
        public string StandardMethod { get; set; }
            = "";

        [Display(Name = "Certification", Order = 310, GroupName = "Laboratory", ShortName = "Note:Accreditation Body/Certification SANS 241:2015, ISO, etc.")]
        public string Certification { get; set; }
            = "";

        [Display(Name = "Risk", Order = 319, GroupName = "Laboratory", ShortName = "Note:General risk comment")]
        public string Risk { get; set; }
            = "";

        /// <summary>
        /// Defaults true, so a new item is visible on the Laboratory Report until cleared.
        /// </summary>
        [Display(Name = "Show on Report", Order = 320, GroupName = "Laboratory", ShortName = "Note:Disable/Enable visibility on the Laboratory Report")]
        public bool ShowOnReport { get; set; } = true;

        /// <summary>
        /// Inventory levels are decimals starting at 0, so a new item has its current level and
        /// both warning thresholds at 0; nothing here compares the level with them.
        /// </summary>
        [Display(Name = "Current Level", Order = 270, GroupName = "Inventory", ShortName = "")]
        public decimal InventoryLevel { get; set; }
        [Display(Name = "Very Low Warning Level", Order = 28, GroupName = "Inventory", ShortName = "")]
        public decimal InventoryVeryLowWarningLevel { get; set; }
        [Display(Name = "Low Warning Level", Order = 290, GroupName = "Inventory", ShortName = "")]
        public decimal InventoryLowWarningLevel { get; set; }
        [Display(Name = "Notification Recipient", Order = 300, GroupName = "Inventory", ShortName = "Note:Email address to be notified")]
        public string InventoryNotificationEmail { get; set; }
            = "";
        /// <summary>
        /// Holds a code as plain text rather than a navigation link, so nothing here keeps it in
        /// step if the code it names changes.
        /// </summary>
        [Display(Name = "Linked Consumable Code", Order = 310, GroupName = "Inventory", ShortName = "Note:The linked product code to be deducted i.e. a reagent code")]
        public string InventoryLinkedConsumable { get; set; }
            = "";
        [Display(Name = "Inventory Unit to be Deducted", Order = 320, GroupName = "Inventory", ShortName = "Note:Deductable unit i.e. ml, unit, box etc.")]
        public string InventoryDeductableUnit { get; set; }
            = "";

        #endregion
        #region navigation properties

        /// <summary>
        /// The navigation properties are virtual, which lets Entity Framework substitute
        /// lazy-loading proxies when that is enabled.
        /// </summary>
        public virtual Company Company { get; set; }

        public virtual Client Client { get; set; }

        /// <summary>
        /// Both lists start null on a new item, so code adding to them must create the list first
        /// unless they were loaded with the item.
        /// </summary>
        public virtual List<Translation> Translations { get; set; }

        public virtual List<ProfileItem> ProfileItems { get; set; }

        #endregion 

    }
}
