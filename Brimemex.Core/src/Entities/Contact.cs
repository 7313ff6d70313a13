/*
 * Holds one contact person with names, identity details, a shift and a rank, four custom flags,
 * active and deleted flags, a profile image and the notification profiles that say how to reach
 * them. AddDefaultContact opens its own DatabaseContext and builds up to two notification profiles
 * from the given e-mail and mobile. It then adds a new Contact to the affiliate's Contacts
 * collection and saves it all in one SaveChangesAsync call.
 */
namespace Brimemex.Core.Entities
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.ComponentModel.DataAnnotations;

    public class Contact
    {
        [Key]
        [Display(Name = "Database ID", Order = 130, GroupName = "Contact", ShortName = "ReadOnly")]
        public long ContactID { get; set; }

        [Display(Name = "Description", Order = 20, GroupName = "Contact")]
        public string Description { get; set; } = "";

        [Display(Name = "Category", Order = 21, GroupName = "Contact")]
        public CommunicationCategories CommunicationCategory { get; set; }

        [Display(Name = "First Name", Order = 30, GroupName = "Contact")]
        public string FirstName { get; set; } = "";

        [Display(Name = "Initials", Order = 31, GroupName = "Contact")]
        public string Initials { get; set; } = "";

        [Display(Name = "Surname", Order = 40, GroupName = "Contact")]
        public string Surname { get; set; } = "";

        [Display(Name = "Title", Order = 50, GroupName = "Contact")]
        public string Title { get; set; } = "";

        [Display(Name = "Nickname", Order = 60, GroupName = "Contact")]
        public string NickName { get; set; } = "";

        [Display(Name = "ID Number", Order = 70, GroupName = "Contact", ShortName = "POPI" )]
        public string IDNumber { get; set; } = "";

        /// <summary>
        /// Nullable, so a contact may have no date of birth; its ShortName is set to empty.
        /// </summary>
        [Display(Name = "Date of Birth", Order = 80, GroupName = "Contact", ShortName="")]
        public DateTime? DOB { get; set; }

        [Display(Name = "Role", Order = 90, GroupName = "Contact", ShortName = "ReadOnly")]
        public string Role { get; set; } = "";

        [Display(Name = "Shift", Order = 95, GroupName = "Contact")]
        public Shifts Shift { get; set; }

        [Display(Name = "Notes", Order = 100, GroupName = "Contact")]
        public string Notes { get; set; } = "";

        [Display(Name = "Rank", Order = 105, GroupName = "Contact", ShortName = "Note: Notification Priority. 0 = Highest")]
        public long Rank { get; set; }

        [Display(Name = "Online User ID", Order = 107, GroupName = "Contact", ShortName = "Note: Online UserID")]
        public long UserID { get; set; }

        [Display(Name = "CustomBoolean1", Order = 108, GroupName = "Contact", ShortName = "CUSTOM~")]
        public bool CustomBoolean1 { get; set; }

        [Display(Name = "CustomBoolean2", Order = 109, GroupName = "Contact", ShortName = "CUSTOM~")]
        public bool CustomBoolean2 { get; set; }

        [Display(Name = "CustomBoolean3", Order = 110, GroupName = "Contact", ShortName = "CUSTOM~")]
        public bool CustomBoolean3 { get; set; }

        [Display(Name = "CustomBoolean4", Order = 111, GroupName = "Contact", ShortName = "CUSTOM~")]
        public bool CustomBoolean4 { get; set; }

        /// <summary>
        /// With these defaults, a contact made by AddDefaultContact is active and not deleted.
        /// </summary>
        [Display(Name = "Is Active", Order = 115, GroupName = "Contact")]
        public bool IsActive { get; set; } = true;

        /// <summary>
        /// Unlike the other Contact properties, this one has an empty GroupName.
        /// </summary>
        [Display(Name = "Is Deleted", Order = 120, GroupName = "")]
        public bool IsDeleted { get; set; } = false;



        /// <summary>
        /// Has no Display attribute and is 0 unless set.
        /// </summary>
        public long LegacyID { get; set; }

        /// <summary>
        /// Not virtual, so EF6 will not lazy-load it; it has to be included in the query or set by
        /// hand.
        /// </summary>
        public Company Company { get; set; }
        /// <summary>
        /// EF6 stores a byte array as a varbinary column by default.
        /// </summary>
        public byte[] ProfileImage { get; set; }
        /// <summary>
        /// Null on a new instance unless assigned; AddDefaultContact always assigns a list, which
        /// may be empty.
        /// </summary>
        public virtual List<NotificationProfile> NotificationProfiles { get; set; }

        /// <summary>
        /// Adds the affiliate's first contact, notified by e-mail and mobile where they are given.
        /// </summary>
        public static async System.Threading.Tasks.Task AddDefaultContact(long companyID, long affiliateID, string email, string mobile)
        {
            // Each call works in its own context, so the loaded company and affiliate are tracked
            // only here and are released when the using block ends.
            using (var db = new DatabaseContext())
            {
                // FindAsync returns null when no row has this key; the profiles and the contact
                // are then built with a null Company.
                var company = await db.Companies.FindAsync(companyID);
                // If no affiliate has this ID, affiliate is null and the Contacts access below
                // throws before anything is saved.
                var affiliate = await db.Affiliates.FindAsync(affiliateID);
                var profiles = new List<NotificationProfile>();
                // IsNullOrEmpty skips both null and empty input. For example, an e-mail with a
                // null mobile yields one Email profile, and with neither given the contact is
                // saved with an empty list.
                if (!string.IsNullOrEmpty(email))
                    profiles.Add(new NotificationProfile { CommunicationType = CommunicationTypes.Email, NumberOrAddress = email, Company = company });
                if (!string.IsNullOrEmpty(mobile))
                    profiles.Add(new NotificationProfile { CommunicationType = CommunicationTypes.Mobile, NumberOrAddress = mobile, Company = company });
                // The contact is linked to the affiliate by being added to its collection.
                // Description becomes "Contact" and every other field keeps its default.
                affiliate.Contacts.Add(new Contact { Description = "Contact", Company = company, NotificationProfiles = profiles });
                // One save inserts the contact together with its profiles, and EF6 wraps that save
                // in a single transaction.
                await db.SaveChangesAsync();
            }
        }


    }
}
