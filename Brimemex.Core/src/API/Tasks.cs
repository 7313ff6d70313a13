/*
 * Reads photo lists, one through the web API and the rest straight from the database, with a new
 * DatabaseContext on each call. ListPhotos, ListImportant and ListArchived share one step: they
 * turn the caller's email into the affiliates that have an active contact with an active email
 * notification profile at that address. They then query the non-deleted, non-closeout photos
 * assigned to those affiliates, newest first. ListOwn filters by creator instead. Failures are
 * handled differently: the web call yields an empty list, the affiliate-based queries yield null,
 * and ListOwn lets exceptions reach the caller.
 */
using Brimemex.Core.Entities;
using Newtonsoft.Json;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;

namespace Brimemex.Core.API
{
    public class Tasks
    {
        #region Methods

        public static async Task<List<Photo>> ListOldFixFirst(string action)
        {
            List<Photo> photos = new List<Photo>();

            try
            {
                // Basic authentication is built from the session's user name and password on every
                // call, and the request path photo/{action} is resolved against
                // Session.WebAPIPath.
                var options = new RestClientOptions(Session.WebAPIPath)
                {
                    Authenticator = new RestSharp.Authenticators.HttpBasicAuthenticator(Session.UserName, Session.Password)
                };

                var restClient = new RestClient(options);
                var request = new RestRequest($"photo/{action}", Method.Get);
                var response = await restClient.ExecuteAsync(request);
                // A null body gives an empty list; an unparseable body throws, the throw lands in
                // the catch and returns the empty list.
                photos = JsonConvert.DeserializeObject<List<Photo>>(response.Content) ?? new List<Photo>();

            }
            catch (Exception)
            {
                return photos;
            }

            // Only entries with a positive PhotoID are returned, so a list holding IDs 5, 0 and -1
            // comes back with just the entry for 5. The catch path skips this filter, but it only
            // ever returns the initial empty list.
            return photos.FindAll(p => p.PhotoID > 0);
        }

        public static async Task<List<Photo>> ListPhotos(string userEmail, AssignmentTypes assignmentType)
        {

            try
            {
                //Determine affiliates visible to user
                DatabaseContext db = new DatabaseContext();
                // An affiliate's ID is added once for each matching profile, so it can appear more
                // than once; the Contains filter below is unaffected by duplicates.
                List<long> affiliateIDs = new List<long>();

                foreach (var affiliate in await db.Affiliates.Where(a => a.IsActive == true && a.IsDeleted == false).ToListAsync())
                {
                    foreach (var contact in affiliate.Contacts)
                    {
                        if (contact.IsActive && contact.IsDeleted == false)
                        {
                            foreach (var profile in contact.NotificationProfiles)
                            {
                                if (profile.IsActive && profile.IsDeleted == false && profile.CommunicationType == CommunicationTypes.Email && profile.NumberOrAddress != null)
                                {
                                    // The comparison ignores surrounding spaces and letter case,
                                    // so a stored " ABC " matches a caller's "abc". userEmail is
                                    // read only here, so a null email throws only once some
                                    // profile reaches this test, and the catch then returns null.
                                    if (profile.NumberOrAddress.Trim().ToLower() == userEmail.Trim().ToLower())
                                    {
                                        affiliateIDs.Add(affiliate.AffiliateID);
                                    }
                                }
                            }
                        }
                    }
                }

                // When no affiliate matched, the ID list is empty and the result is an empty list,
                // not null. Photos must also match the requested assignment type.
                return await db.Photos.Where(p => affiliateIDs.Contains(p.AssignedAffiliate.AffiliateID) && p.IsDeleted == false && p.IsCloseoutProof == false && p.IsArchived == false && p.AssignmentType == assignmentType).OrderByDescending(p => p.CreatedAt).ToListAsync();

            }
            catch (Exception ex)
            {
                string message = ex.Message;
                // Any failure, in the affiliate walk or in the photo query, returns null rather
                // than an empty list, so callers must check for null.
                return null;
            }
        }

        public static async Task<List<Photo>> ListOwn(long userID)
        {
            DatabaseContext db = new DatabaseContext();

            // There is no try/catch here, so database errors propagate. The result is the user's
            // own photos, excluding closeout proofs and archived or deleted ones, newest first.
            return await db.Photos.Where(p => p.CreatedByUserID == userID && p.IsCloseoutProof == false && p.IsArchived == false && p.IsDeleted == false).OrderByDescending(p => p.CreatedAt).ToListAsync();


        }

        public static async Task<List<Photo>> ListImportant(string userEmail)
        {

            try
            {
                //Determine affiliates visible to user
                DatabaseContext db = new DatabaseContext();
                List<long> affiliateIDs = new List<long>();

                foreach (var affiliate in await db.Affiliates.Where(a => a.IsActive == true && a.IsDeleted == false).ToListAsync())
                {
                    foreach (var contact in affiliate.Contacts)
                    {
                        if (contact.IsActive && contact.IsDeleted == false)
                        {
                            foreach (var profile in contact.NotificationProfiles)
                            {
                                if (profile.IsActive && profile.IsDeleted == false && profile.CommunicationType == CommunicationTypes.Email && profile.NumberOrAddress != null)
                                {
                                    if (profile.NumberOrAddress.Trim().ToLower() == userEmail.Trim().ToLower())
                                    {
                                        affiliateIDs.Add(affiliate.AffiliateID);
                                    }
                                }
                            }
                        }
                    }
                }

                // Uses the same affiliate resolution as ListPhotos but selects photos flagged
                // important across all assignment types, still excluding archived ones.
                return await db.Photos.Where(p => affiliateIDs.Contains(p.AssignedAffiliate.AffiliateID) && p.IsDeleted == false && p.IsCloseoutProof == false && p.IsArchived == false && p.IsImportant == true).OrderByDescending(p => p.CreatedAt).ToListAsync();

            }
            catch (Exception ex)
            {
                string message = ex.Message;
                return null;
            }

        }

        public static async Task<List<Photo>> ListArchived(string userEmail)
        {

            try
            {
                //Determine affiliates visible to user
                DatabaseContext db = new DatabaseContext();
                List<long> affiliateIDs = new List<long>();

                foreach (var affiliate in await db.Affiliates.Where(a => a.IsActive == true && a.IsDeleted == false).ToListAsync())
                {
                    foreach (var contact in affiliate.Contacts)
                    {
                        if (contact.IsActive && contact.IsDeleted == false)
                        {
                            foreach (var profile in contact.NotificationProfiles)
                            {
                                if (profile.IsActive && profile.IsDeleted == false && profile.CommunicationType == CommunicationTypes.Email && profile.NumberOrAddress != null)
                                {
                                    if (profile.NumberOrAddress.Trim().ToLower() == userEmail.Trim().ToLower())
                                    {
                                        affiliateIDs.Add(affiliate.AffiliateID);
                                    }
                                }
                            }
                        }
                    }
                }

                // Selects only archived photos, regardless of importance or assignment type;
                // closeout proofs and deleted photos stay excluded.
                return await db.Photos.Where(p => affiliateIDs.Contains(p.AssignedAffiliate.AffiliateID) && p.IsDeleted == false && p.IsCloseoutProof == false && p.IsArchived == true).OrderByDescending(p => p.CreatedAt).ToListAsync();

            }
            catch (Exception ex)
            {
                string message = ex.Message;
                // As in ListPhotos, a failure yields null.
                return null;
            }
        }

        #endregion
    }
}
