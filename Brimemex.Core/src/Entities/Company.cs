/*
 * Holds one company row: display and registered names, an optional subscription window, branding
 * image paths, license and app-version strings, an SMS credit counter and the company's
 * transaction types. Each scalar except the key carries Display metadata that puts it in either a
 * General or a Hidden group, all with the same Order of 10. The key and the TransactionTypes
 * collection carry no Display metadata.
 */
namespace Brimemex.Core.Entities
{
    using System;
    using System.Collections.Generic;

    using System.ComponentModel.DataAnnotations.Schema;
    using System.ComponentModel.DataAnnotations;

    public class Company
    {
        /// <summary>
        /// Contact, CoverLetter, Gender and Group reach a company through their Company navigation
        /// properties, which EF6 maps to foreign keys on this key.
        /// </summary>
        [Key]
        public long CompanyID { get; set; }

        [Display(Name = "Role Group ID", Order = 10, GroupName = "Hidden")]
        public long RoleGroupID { get; set; }

        [Display(Name = "Role ID", Order = 10, GroupName = "Hidden")]
        public long RoleID { get; set; }

        [Display(Name = "Display Name", Order = 10, GroupName = "General")]
        public string DisplayName { get; set; }

        [Display(Name = "Registered Name", Order = 10, GroupName = "General")]
        public string RegisteredName { get; set; }

        /// <summary>
        /// Both dates are nullable, so a null start or end means it was never set.
        /// </summary>
        [Display(Name = "Subscription Start", Order = 10, GroupName = "General")]
        public DateTime? SubscriptionStartDate { get; set; }

        [Display(Name = "Subscription End", Order = 10, GroupName = "General")]
        public DateTime? SubscriptionEndDate { get; set; }

        /// <summary>
        /// A new Company starts with a fixed default image URL here and in SplashPath, not null.
        /// </summary>
        [Display(Name = "Logo Path", Order = 10, GroupName = "General")]
        public string LogoPath { get; set; } = "http://www.vendor.example/assets/images/companies/logo-lite.png";

        [Display(Name = "Splash Path", Order = 10, GroupName = "General")]
        public string SplashPath { get; set; } = "http://www.vendor.example/assets/images/companies/splash.png";

        [Display(Name = "Desktop Tab Entry", Order = 10, GroupName = "Hidden")]
        public int DesktopTabEntry { get; set; }

        [Display(Name = "Web Tab Entry", Order = 10, GroupName = "Hidden")]
        public int WebTabEntry { get; set; }

        /// <summary>
        /// LicenseKey, GUID and AppVersion start empty rather than null, so string calls on a fresh
        /// instance do not hit a null.
        /// </summary>
        [Display(Name = "License Key", Order = 10, GroupName = "General")]
        public string LicenseKey { get; set; } = "";

        [Display(Name = "GUID", Order = 10, GroupName = "General")]
        public string GUID { get; set; } = "";

        [Display(Name = "App Version", Order = 10, GroupName = "General")]
        public string AppVersion { get; set; } = "";

        /// <summary>
        /// Virtual, so EF6 can load it lazily through a proxy; on a Company built with new it stays
        /// null until assigned.
        /// </summary>
        public virtual List<TransactionType> TransactionTypes { get; set; }

        [Display(Name = "SMS Credits Used", Order = 10, GroupName = "General")]
        public int SMSCreditsUsed { get; set; }
    }
}
