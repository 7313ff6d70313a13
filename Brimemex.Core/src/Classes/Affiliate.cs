/*
 * Helpers for picking, loading and creating affiliates. The two SelectAffiliate overloads show the
 * modal Search dialog over the Affiliates table and store the chosen row in Session.Affiliate.
 * GetAffiliateContacts and GetContactsForAffiliate turn active contacts and their active
 * notification profiles into flat AffiliateContact records. AddDefaultAffiliate builds a
 * placeholder affiliate with its contact, address and bank detail, saves it, then passes the saved
 * AffiliateID to Contact.AddDefaultContact and Address.AddDefaultAddress. Each method opens its
 * own DatabaseContext.
 */
using Brimemex.Core.Entities;
using Brimemex.Core.Forms;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;


namespace Brimemex.Core.Classes
{
    public static class Affiliate
    {
        /// <summary>
        /// Lists non-deleted affiliates, active or not. A non-empty selection loads that row into
        /// Session.Affiliate and returns true. A cancel or an empty selection returns false and
        /// leaves Session.Affiliate unchanged.
        /// </summary>
        public static bool SelectAffiliate()
        {
            var context = new DatabaseContext();
            Forms.Search searchContact = new Forms.Search();
            searchContact.Heading = "Select an Affiliate";
            searchContact.DB = context;
            searchContact.SearchText = "Name";
            // DisplayText is an SQL expression. IsNull keeps a null column from making the whole
            // string null, so Name "North" with a null CompanyName shows as "North - ".
            searchContact.DisplayText = "IsNull(Name, '') + ' - ' + IsNull(CompanyName, '')";
            searchContact.PrimaryKey = "AffiliateID";
            searchContact.TableName = "Affiliates";
            searchContact.OrderColumn = "Name";
            searchContact.WhereClause = "IsDeleted = 0";
            searchContact.LoadDefaultData();
            // ShowDialog blocks until the dialog closes, so Cancelled and SearchValue are read
            // only after the user has finished.
            searchContact.ShowDialog();
            if (!searchContact.Cancelled && searchContact.SearchValue != null && searchContact.SearchValue != "")
            {
                // long.Parse throws on a value that is not numeric, and First throws if no
                // affiliate has that key.
                long AffiliateID = long.Parse(searchContact.SearchValue);
                Session.Affiliate = context.Affiliates.Where(a => a.AffiliateID == AffiliateID).First();
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Same dialog as the parameterless overload, but it can hide inactive affiliates and
        /// narrow the list in training mode. It loads the row with FindAsync, so a key with no row
        /// sets Session.Affiliate to null and still returns true.
        /// </summary>
        public static async Task<bool> SelectAffiliate(bool includeInActive)
        {
            if (Session.Developer?.AffiliateFilters != null)
            {
                // Round-tripping through JSON turns whatever shape AffiliateFilters has into typed
                // AffiliateFilter items. Only the first item is read, and only when the list has
                // one.
                string json = JsonConvert.SerializeObject(Session.Developer?.AffiliateFilters);
                List<AffiliateFilter> list = JsonConvert.DeserializeObject<List<AffiliateFilter>>(json);
                if (list.Count > 0)
                {
                    long affiliateID = list[0].AffiliateID;
                    List<long> userIDs = list[0].UserIDs;
                }
            }

            var context = new DatabaseContext();
            Forms.Search searchContact = new Forms.Search();
            searchContact.Heading = "Select an Affiliate";
            searchContact.DB = context;
            searchContact.SearchText = "Name";
            searchContact.DisplayText = "IsNull(Name, '') + ' - ' + IsNull(CompanyName, '')";
            searchContact.PrimaryKey = "AffiliateID";
            searchContact.TableName = "Affiliates";
            searchContact.OrderColumn = "Name";
            // True shows inactive affiliates as well. False adds IsActive = 1, so only active,
            // non-deleted rows are listed.
            if (includeInActive)
                searchContact.WhereClause = "IsDeleted = 0";
            else
                searchContact.WhereClause = "IsDeleted = 0 AND IsActive = 1";

            // Training is a nullable bool, and the null check comes before the cast so the cast
            // cannot throw. When Training is true, a LIKE filter is added on the column named by
            // SearchText, giving for example "IsDeleted = 0 AND IsActive = 1 AND Name LIKE '%…%'".
            // SearchText must therefore hold a column name before this point.
            if (Session.Developer?.Training != null)
            {
                if ((bool)Session.Developer?.Training)
                    searchContact.WhereClause += " AND " + searchContact.SearchText + " LIKE '%Brimemex Training%'";
            }

            searchContact.LoadDefaultData();
            searchContact.ShowDialog();
            if (!searchContact.Cancelled && searchContact.SearchValue != null && searchContact.SearchValue != "")
            {
                long AffiliateID = long.Parse(searchContact.SearchValue);
                Session.Affiliate = await context.Affiliates.FindAsync(AffiliateID);
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Uses a fresh context and returns null when no affiliate has that key.
        /// </summary>
        public static async Task<Entities.Affiliate> GetAffiliateByID(long id)
        {
            var context = new DatabaseContext();
            return await context.Affiliates.FindAsync(id);
        }

        /// <summary>
        /// With a contactID, the result holds at most that one contact, and only if it is active,
        /// not deleted and in the Incident_Notifications category. Without one, it collects every
        /// such contact from each active, non-deleted affiliate of the company. Each active,
        /// non-deleted profile with an address fills email, mobilePhone or phone. If several
        /// profiles share a type, the last one in the list wins. Types with no profile keep "Not
        /// listed".
        /// </summary>
        public static async Task<List<AffiliateContact>> GetAffiliateContacts(long companyID, long? contactID)
        {
            var context = new DatabaseContext();
            List<AffiliateContact> affiliateContacts = new List<AffiliateContact>();

            if (contactID != null)
            {
                Entities.Contact contact = await context.Contacts.FindAsync(contactID.Value);
                if (contact.IsActive && !contact.IsDeleted && contact.CommunicationCategory == CommunicationCategories.Incident_Notifications)
                {
                    List<NotificationProfile> notificationProfiles = contact.NotificationProfiles;
                    AffiliateContact affiliateContact = new AffiliateContact();
                    affiliateContact.id = contact.ContactID;
                    // In this branch the name is the description alone, with null mapped to "".
                    // The company-wide branch appends " @ " and the affiliate name instead.
                    affiliateContact.name = contact.Description ?? "";
                    affiliateContact.title = contact.Title;
            
                    foreach (NotificationProfile notificationProfile in notificationProfiles)
                    {
                        if (notificationProfile.CommunicationType == CommunicationTypes.Email && notificationProfile.IsActive && !notificationProfile.IsDeleted && notificationProfile.NumberOrAddress != null)
                            affiliateContact.email = notificationProfile.NumberOrAddress;
                        if (notificationProfile.CommunicationType == CommunicationTypes.Mobile && notificationProfile.IsActive && !notificationProfile.IsDeleted && notificationProfile.NumberOrAddress != null)
                            affiliateContact.mobilePhone = notificationProfile.NumberOrAddress;
                        if (notificationProfile.CommunicationType == CommunicationTypes.Landline && notificationProfile.IsActive && !notificationProfile.IsDeleted && notificationProfile.NumberOrAddress != null)
                            affiliateContact.phone = notificationProfile.NumberOrAddress;
                    }
                    affiliateContacts.Add(affiliateContact);
                }
            }
            else
            {
                // Only affiliates of this company that are active and not deleted are fetched.
                // Their Contacts and each contact's NotificationProfiles are then read through
                // navigation properties.
                List<Entities.Affiliate> affiliates = await context.Affiliates.Where(a => a.Company.CompanyID == companyID && a.IsDeleted == false && a.IsActive == true).ToListAsync();
                foreach(Entities.Affiliate affiliate in affiliates)
                {
                    foreach (Entities.Contact contact in affiliate.Contacts)
                    {
                        if (contact.IsActive && !contact.IsDeleted && contact.CommunicationCategory == CommunicationCategories.Incident_Notifications)
                        {
                            List<NotificationProfile> notificationProfiles = contact.NotificationProfiles;
                            AffiliateContact affiliateContact = new AffiliateContact();
                            affiliateContact.id = contact.ContactID;
                            // A null Description concatenates as empty, so the name becomes " @
                            // North" for an affiliate named North.
                            affiliateContact.name = contact.Description + " @ " + affiliate.Name;
                            affiliateContact.title = contact.Title;
                            foreach (NotificationProfile notificationProfile in notificationProfiles)
                            {
                                if (notificationProfile.CommunicationType == CommunicationTypes.Email && notificationProfile.IsActive && !notificationProfile.IsDeleted && notificationProfile.NumberOrAddress != null)
                                    affiliateContact.email = notificationProfile.NumberOrAddress;
                                if (notificationProfile.CommunicationType == CommunicationTypes.Mobile && notificationProfile.IsActive && !notificationProfile.IsDeleted && notificationProfile.NumberOrAddress != null)
                                    affiliateContact.mobilePhone = notificationProfile.NumberOrAddress;
                                if (notificationProfile.CommunicationType == CommunicationTypes.Landline && notificationProfile.IsActive && !notificationProfile.IsDeleted && notificationProfile.NumberOrAddress != null)
                                    affiliateContact.phone = notificationProfile.NumberOrAddress;
                            }
                            affiliateContacts.Add(affiliateContact);
                        }

                    }
                }
               
            }
            return affiliateContacts;
        }

        /// <summary>
        /// Does the same flattening for one affiliate, but selects Report_Notifications contacts
        /// and also fills sms from SMS profiles. An unknown affiliateID returns an empty list.
        /// </summary>
        public static async Task<List<AffiliateContact>> GetContactsForAffiliate(long affiliateID)
        {
            var context = new DatabaseContext();
            List<AffiliateContact> affiliateContacts = new List<AffiliateContact>();
            var Affiliate = await context.Affiliates.FindAsync(affiliateID);
            if (Affiliate != null)
            {
                foreach (Entities.Contact contact in Affiliate.Contacts)
                {
                    if (contact.IsActive && !contact.IsDeleted && contact.CommunicationCategory == CommunicationCategories.Report_Notifications)
                    {
                        List<NotificationProfile> notificationProfiles = contact.NotificationProfiles;
                        AffiliateContact affiliateContact = new AffiliateContact();
                        affiliateContact.id = contact.ContactID;
                        affiliateContact.name = contact.Description + " @ " + Affiliate.Name;
                        affiliateContact.title = contact.Title;
                        foreach (NotificationProfile notificationProfile in notificationProfiles)
                        {
                            if (notificationProfile.CommunicationType == CommunicationTypes.Email && notificationProfile.IsActive && !notificationProfile.IsDeleted && notificationProfile.NumberOrAddress != null)
                                affiliateContact.email = notificationProfile.NumberOrAddress;
                            if (notificationProfile.CommunicationType == CommunicationTypes.Mobile && notificationProfile.IsActive && !notificationProfile.IsDeleted && notificationProfile.NumberOrAddress != null)
                                affiliateContact.mobilePhone = notificationProfile.NumberOrAddress;
                            if (notificationProfile.CommunicationType == CommunicationTypes.Landline && notificationProfile.IsActive && !notificationProfile.IsDeleted && notificationProfile.NumberOrAddress != null)
                                affiliateContact.phone = notificationProfile.NumberOrAddress;
                            if (notificationProfile.CommunicationType == CommunicationTypes.SMS && notificationProfile.IsActive && !notificationProfile.IsDeleted && notificationProfile.NumberOrAddress != null)
                                affiliateContact.sms = notificationProfile.NumberOrAddress;
                        }
                        affiliateContacts.Add(affiliateContact);
                    }

                }
            }
            return affiliateContacts;
        }

        /// <summary>
        /// Creates an affiliate named "Default" for the company, records it as the company's
        /// default setting when a settings row exists, and returns the saved entity.
        /// </summary>
        public static async Task<Entities.Affiliate> AddDefaultAffiliate(long companyID, string userEmail, string userMobile, CommunicationCategories communicationCategory)
        {
            var db = new DatabaseContext();

            var entity = new Entities.Affiliate();
            var Company = await db.Companies.FindAsync(companyID);
            entity.Company = Company;
            entity.CreatedAt = DateTime.Now;
            entity.Name = "Default";
            entity.CreatedBy = "System";
            // Appends the local date in yyyy-MM-dd form after "Affiliate/Group ".
            entity.CompanyName = "Affiliate/Group " + DateTime.Now.ToString("yyyy-MM-dd");
            entity.LinkedUserName = userEmail;

            Entities.Contact contact = new Entities.Contact();
            contact.CommunicationCategory = communicationCategory;
            contact.Company = Company;

            Entities.Address address = new Entities.Address();
            address.Company = Company;

            BankDetail bankDetail = new BankDetail();
            bankDetail.Company = Company;

            entity.Contact = contact;

            NotificationProfile profile = new NotificationProfile();
            // The contact gets a list with one blank profile.
            contact.NotificationProfiles = new NotificationProfile[]
            {
                profile
            }.ToList();

            entity.Address = address;
            entity.BankDetail = bankDetail;

            // Adding the affiliate also attaches the new contact, address, bank detail and profile
            // reachable from it, so the next save inserts them together.
            db.Affiliates.Add(entity);



            // Only the first settings row for the company is updated. With none, the affiliate is
            // created but not recorded as the default.
            Setting setting = await db.Settings.FirstOrDefaultAsync(s => s.Company.CompanyID == companyID);

            if (setting != null)
            {
                // Assigning the unsaved entity lets the same save write the affiliate and the
                // setting's reference to it.
                setting.DefaultAffiliate = entity;
            }

            // This save must come before the two calls below, because they are passed
            // entity.AffiliateID, which is read only after the affiliate has been saved.
            await db.SaveChangesAsync();
            await Contact.AddDefaultContact(companyID, entity.AffiliateID, userEmail, userMobile);
            await Address.AddDefaultAddress(entity.AffiliateID);

            // Saves anything this context has tracked as changed since the first save.
            await db.SaveChangesAsync();
            return entity;
        }

        /// <summary>
        /// Typed target for the JSON round trip of Session.Developer.AffiliateFilters. Each item
        /// pairs an affiliate key with a list of user keys.
        /// </summary>
        class AffiliateFilter
        {
            public long AffiliateID { get; set; }
            public List<long> UserIDs { get; set; }
        }

        /// <summary>
        /// Flat contact record. An id of -1 means no contact was set. Channels without a matching
        /// profile read "Not listed", and sms stays empty.
        /// </summary>
        public class AffiliateContact
        {
            public long id { get; set; } = -1;
            public string name { get; set; } = "";
            public string title { get; set; } = "";
            public string phone { get; set; } = "Not listed";
            public string mobilePhone { get; set; } = "Not listed";
            public string email { get; set; } = "Not listed";
            public string picture { get; set; } = "assets/img/brokers/jane_doe.jpg";
            public string sms { get; set; } = "";
          
        }
    }
}
