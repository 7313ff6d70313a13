/*
 * Holds one user account record. It covers identity and names, contact details, company and client
 * links, assigned layouts, forms, checklists and roles as text, audit stamps, IDs for external
 * systems, and status flags. Display attributes give many properties a label, a sort order and a
 * group. Their ShortName carries marker text such as ReadOnly, POPI or a Note: prefix. Two
 * unmapped computed properties sit on top of the stored ones: LinkedClientName reads through
 * LinkedClient, and SubUsers reads and writes PhotoURL.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using System.Security.Principal;
using System.Windows.Forms;
using Brimemex;

namespace Brimemex.Core.Entities
{
    public class User
    {
        /// <summary>
        /// UserID starts at -1, so a newly built User carries -1 until a key is assigned; DNNUserID
        /// below starts at the same value.
        /// </summary>
        [Key]
        [Display(Name = "System ID", Order = 132, GroupName = "General", ShortName = "ReadOnly")]
        public int UserID { get; set; } = -1;

        /// <summary>
        /// Roles has no initializer and no Display attribute, so it is null on a new User, unlike
        /// the stored string properties, which start as empty text.
        /// </summary>
        public string[] Roles { get; set; }

        public string UserName { get; set; } = "";

        [Display(Name = "First Name", Order = 10, GroupName = "General")]
        public string FirstName { get; set; } = "";

        [Display(Name = "Last Name", Order = 20, GroupName = "General")]
        public string LastName { get; set; } = "";

        [Display(Name = "Display Name", Order = 30, GroupName = "General")]
        public string DisplayName { get; set; } = "";

        [Display(Name = "Last Login Date", Order = 65, GroupName = "General", ShortName = "ReadOnly")]
        public DateTime? LastLoginDate { get; set; }

        public int CompanyCode { get; set; }

        public string PhotoURL { get; set; } = "";

        /// <summary>
        /// Here ShortName holds space-separated marker words (POPI, ReadOnly) rather than a short
        /// label, for whatever reads these attributes.
        /// </summary>
        [Display(Name = "Email", Order = 40, GroupName = "General", ShortName = "POPI ReadOnly")]
        public string Email { get; set; } = "";

        [Display(Name = "Mobile Number", Order = 50, GroupName = "General", ShortName = "POPI")]
        public string MobileNumber { get; set; } = "";

        /// <summary>
        /// This ShortName packs a Note: prefix and two tokens separated by ~ into one string;
        /// splitting it is left to the code that reads it.
        /// </summary>
        [Display(Name = "Signature", Order = 54, GroupName = "General", ShortName = "Note:LOGO~READONLY")]
        public string Signature { get; set; } = "";

        [Display(Name = "Credentials", Order = 57, GroupName = "General", ShortName = "")]
        public string Credentials { get; set; } = "";

        /// <summary>
        /// The attribute and the property share one line, so the label "Push Identifiers" belongs
        /// to OneSignalPlayerID.
        /// </summary>
        [Display(Name = "Push Identifiers", Order = 60, GroupName = "General", ShortName = "POPI")] public string OneSignalPlayerID { get; set; } = "";

        public string PreferredTimeZone { get; set; } = "";

        public virtual Company Company { get; set; }

        /// <summary>
        /// IsPublic and IsEnterprise sit in the Deprecated display group but are still ordinary
        /// stored flags that start false.
        /// </summary>
        [Display(Name = "Is Public User", Order = 70, GroupName = "Deprecated")]
        public bool IsPublic { get; set; } = false;

        [Display(Name = "Is Enterprise User", Order = 72, GroupName = "Deprecated", ShortName = "Note: Enterprise users are deducted from your active licences")]
        public bool IsEnterprise { get; set; } = false;

        [Display(Name = "Is Desktop User", Order = 74, GroupName = "Other", ShortName = "ReadOnly")]
        public bool IsDesktopUser { get; set; } = false;

        [Display(Name = "Assigned Layouts", Order = 80, GroupName = "General", ShortName = "ReadOnly")]
        public string AssignedLayouts { get; set; } = "";

        [Display(Name = "Assigned Forms", Order = 81, GroupName = "General", ShortName = "ReadOnly")]
        public string AssignedForms { get; set; } = "";

        [Display(Name = "Assigned Checklists", Order = 82, GroupName = "General", ShortName = "ReadOnly")]
        public string AssignedChecklists { get; set; } = "";

        [Display(Name = "Workflow Access", Order = 85, GroupName = "General", ShortName = "ReadOnly")]
        public string WorkflowAccess { get; set; } = "";

        [Display(Name = "Assigned Roles", Order = 90, GroupName = "General", ShortName = "ReadOnly")]
        public string AssignedRoles { get; set; } = "";

        /// <summary>
        /// CreatedAt is local clock time taken at construction, while UpdatedAt and DeactivatedAt
        /// stay null until something sets them.
        /// </summary>
        [Display(Name = "Created At", Order = 100, GroupName = "General", ShortName = "ReadOnly")]
        public DateTime? CreatedAt { get; set; } = DateTime.Now;

        [Display(Name = "Created By", Order = 110, GroupName = "General", ShortName = "ReadOnly")]
        public string CreatedBy { get; set; } = "";

        [Display(Name = "Updated At", Order = 120, GroupName = "General", ShortName = "ReadOnly")]
        public DateTime? UpdatedAt { get; set; }

        [Display(Name = "Updated By", Order = 130, GroupName = "General", ShortName = "ReadOnly")]
        public string UpdatedBy { get; set; } = "";

        [Display(Name = "Deactivated At", Order = 132, GroupName = "General", ShortName = "ReadOnly")]
        public DateTime? DeactivatedAt { get; set; }

        [Display(Name = "Deactivated By", Order = 133, GroupName = "General", ShortName = "ReadOnly")]
        public string DeactivatedBy { get; set; } = "";

        [Display(Name = "API System ID", Order = 135, GroupName = "General", ShortName = "ReadOnly")]
        public int DNNUserID { get; set; } = -1;

        [Display(Name = "Legacy GUID", Order = 136, GroupName = "General")]
        public string LegacyGUID { get; set; } = "";

        [Display(Name = "QMS GUID", Order = 137, GroupName = "General")]
        public string QmsGuid { get; set; } = "";

        [Display(Name = "QMS URL", Order = 138, GroupName = "General")]
        public string QmsUrl { get; set; } = "";

        [Display(Name = "LIMS GUID", Order = 139, GroupName = "General")]
        public string LimsGuid { get; set; } = "";

        [Display(Name = "LIMS URL", Order = 140, GroupName = "General")]
        public string LimsUrl { get; set; } = "";
        public string VisibleGroups { get; set; } = "";

        [Display(Name = "Active", Order = 200, GroupName = "General")]
        public bool IsActive { get; set; } = true;

        [Display(Name = "Authenticated", Order = 190, GroupName = "General")]
        public bool IsAuthenticated { get; set; }
        /// <summary>
        /// IsSyncPending, IsDeleted and IsBillableItemsVisible carry no Display attribute;
        /// IsBillableItemsVisible starts true, and the other two start false.
        /// </summary>
        public bool IsSyncPending { get; set; }
        public bool IsDeleted { get; set; } = false;
        public bool IsBillableItemsVisible { get; set; } = true;
        [Display(Name = "Force Password Change", Order = 210, GroupName = "General")]
        public bool IsForcePasswordReset { get; set; } = false;

        /// <summary>
        /// Developer is free text whose Prompt says JSON; nothing here parses or validates it.
        /// </summary>
        [Display(Name = "Developer Settings", Order = 220, GroupName = "General", Prompt = "JSON", ShortName = "Note: Developer Settings")]
        public string Developer { get; set; } = "";

        public bool IsAffiliateFilterEnabled { get; set; } = false;

        /// <summary>
        /// LinkedClient is an optional navigation to a client record; LinkedClientName below reads
        /// it.
        /// </summary>
        public virtual Client LinkedClient { get; set; }

        /// <summary>
        /// NotMapped keeps this get-only property out of storage. It returns the linked client's
        /// CompanyName, or an empty string when LinkedClient is null, so a missing client never
        /// yields null here. A client whose CompanyName is null still passes that null through.
        /// </summary>
        [NotMapped]
        [Display(Name = "Linked Client", Order = 95, GroupName = "General", ShortName = "ReadOnly")]
        public string LinkedClientName {
            get {
                if (LinkedClient != null) {
                    return LinkedClient.CompanyName;
                } else {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// SubUsers has no field of its own: the getter returns PhotoURL and the setter writes
        /// PhotoURL. Setting SubUsers to "a,b" therefore also makes PhotoURL "a,b". A null PhotoURL
        /// reads back as empty, and assigning null stores an empty string.
        /// </summary>
        [NotMapped]
        [Display(Name = "Sub Users", Order = 96, GroupName = "General", ShortName = "ReadOnly")]
        public string SubUsers {
            get {
                if (PhotoURL != null) {
                    return PhotoURL;
                } else {
                    return string.Empty;
                }
            }
            set {
                if (value != null) PhotoURL = value;
                else PhotoURL = string.Empty;
            }
        }

        /// <summary>
        /// AssignedAffiliates is stored text with no Display attribute, so it gets no label, order
        /// or group.
        /// </summary>
        public string AssignedAffiliates { get; set; } = "";
    }
}
