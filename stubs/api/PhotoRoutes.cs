// Stands in for the web API's photo (task) routes and the logo upload: photo/{action}
// (Brimemex.Core.API.Tasks.ListOldFixFirst), photo/page-desktop (Brimemex.Core.Classes.Photos.LoadTasksPagingV2)
// and image/logo (Brimemex.Core.Classes.Image.UploadLogo, stored through Core's own BLOB class). A user sees
// the photos of the affiliates whose active contacts have the user's e-mail address as an active e-mail
// profile, as Tasks.ListPhotos finds them; the members Photo leaves unmapped are filled in per request.
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Brimemex.Core.Entities;
using BLOB = Brimemex.Core.Classes.BLOB;
using PhotoPage = Brimemex.Core.Classes.PhotoPage;

namespace Brimemex.Stubs.Api
{
    public static class PhotoRoutes
    {
        public static void Register(ApiServer server)
        {
            server.Map("GET", "photo/{action}", List);
            server.Map("POST", "photo/page-desktop", PageDesktop);
            server.Map("POST", "image/logo", Logo);
        }

        /// <summary>
        /// The signed-in user's photos, oldest first: action is an AssignmentTypes name (live photos of
        /// that type; "All" any type), "important", "archived", or "own" (the user's own, any affiliate).
        /// </summary>
        private static Task<ApiResult> List(ApiRequest request)
        {
            string action = request.Segment(1) ?? "";
            User user = request.Account.User;
            using (DatabaseContext db = ServerDatabase.Open())
            {
                List<long> affiliateIDs = VisibleAffiliates(db, user.Email, request.Account.CompanyID).Select(a => a.AffiliateID).ToList();
                IQueryable<Photo> live = db.Photos.AsNoTracking().Include(p => p.AssignedAffiliate).Where(p => !p.IsDeleted && !p.IsCloseoutProof);
                IQueryable<Photo> visible = live.Where(p => affiliateIDs.Contains(p.AssignedAffiliate.AffiliateID));
                IQueryable<Photo> photos;
                if (action.Equals("own", StringComparison.OrdinalIgnoreCase))
                    photos = live.Where(p => p.CreatedByUserID == user.UserID && !p.IsArchived);
                else if (action.Equals("important", StringComparison.OrdinalIgnoreCase))
                    photos = visible.Where(p => p.IsImportant && !p.IsArchived);
                else if (action.Equals("archived", StringComparison.OrdinalIgnoreCase))
                    photos = visible.Where(p => p.IsArchived);
                else if (Enum.TryParse(action, true, out AssignmentTypes type))
                {
                    photos = visible.Where(p => !p.IsArchived);
                    if (type == AssignmentTypes.Pending_and_Resolved)
                        photos = photos.Where(p => p.AssignmentType == AssignmentTypes.Pending || p.AssignmentType == AssignmentTypes.Resolved);
                    else if (type != AssignmentTypes.All)
                        photos = photos.Where(p => p.AssignmentType == type);
                }
                else
                    return Task.FromResult(ApiResult.Error(HttpStatusCode.BadRequest, "Unknown photo list " + action + "."));

                List<Photo> list = photos.OrderBy(p => p.CreatedAt).ThenBy(p => p.PhotoID).ToList();
                Fill(db, list, false);
                return Task.FromResult(ApiResult.Ok(list));
            }
        }

        /// <summary>
        /// One page (1-based) of the live photos the named user of the company sees, newest first,
        /// every search term in one of the photo's texts.
        /// </summary>
        private static Task<ApiResult> PageDesktop(ApiRequest request)
        {
            PhotoPage page = request.BodyAs<PhotoPage>();
            if (page == null) return Task.FromResult(ApiResult.Error(HttpStatusCode.BadRequest, "No page."));
            using (DatabaseContext db = ServerDatabase.Open())
            {
                long companyID = request.Account.CompanyID;
                string userName = page.Parameter ?? "";
                User user = db.Users.FirstOrDefault(u => u.UserName == userName && u.Company.CompanyID == companyID && !u.IsDeleted);
                if (user == null) return Task.FromResult(ApiResult.Error(HttpStatusCode.NotFound, "No user " + userName + " in the company."));

                List<Affiliate> affiliates = VisibleAffiliates(db, user.Email, companyID);
                List<long> affiliateIDs = affiliates.Select(a => a.AffiliateID).ToList();
                List<Photo> found = db.Photos.AsNoTracking().Include(p => p.AssignedAffiliate)
                    .Where(p => affiliateIDs.Contains(p.AssignedAffiliate.AffiliateID) && !p.IsDeleted && !p.IsCloseoutProof && !p.IsArchived)
                    .OrderByDescending(p => p.CreatedAt).ThenByDescending(p => p.PhotoID).ToList();
                string[] terms = (page.SearchTerms ?? "").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                found = found.Where(p => terms.All(t => Texts(p).Any(x => x != null && x.IndexOf(t, StringComparison.OrdinalIgnoreCase) >= 0))).ToList();

                int number = Math.Max(1, page.Page), size = Math.Max(1, page.PageSize);
                List<Photo> shown = found.Skip((number - 1) * size).Take(size).ToList();
                Fill(db, shown, page.IncludeSnapshots);
                return Task.FromResult(ApiResult.Ok(new PhotoResults
                {
                    Photos = shown,
                    TotalFound = found.Count,
                    PageNumber = number,
                    PageSize = size,
                    LocationStart = shown.Count == 0 ? 0 : (number - 1) * size + 1,
                    LocationEnd = (number - 1) * size + shown.Count,
                    SearchTermsUsed = string.Join(" ", terms),
                    TotalAffiliatesIncluded = affiliates.Count,
                    AffiliateNames = string.Join(", ", affiliates.Select(a => a.Name)),
                }));
            }
        }

        /// <summary>
        /// Checks the Token header (a BCrypt hash of the caller's user id, as system/session does), stores
        /// the logo in the company's folder with Core's uploader and makes it the company's LogoPath;
        /// answers what the uploader answers (the address, or its "Error: …" text).
        /// </summary>
        private static async Task<ApiResult> Logo(ApiRequest request)
        {
            if (!ServiceRoutes.HasSessionToken(request)) return ApiResult.Error(HttpStatusCode.Forbidden, "The token does not belong to this user.");

            BLOB.FilePayload payload = request.BodyAs<BLOB.FilePayload>();
            if (payload == null || payload.Source == null || string.IsNullOrWhiteSpace(payload.FileName))
            {
                return ApiResult.Error(HttpStatusCode.BadRequest, "A file name and content are required.");
            }
            long companyID = request.Account.CompanyID;
            if (payload.Folder != companyID.ToString())
            {
                return ApiResult.Error(HttpStatusCode.Forbidden, "The logo folder of another company is not yours to write.");
            }
            string address = await BLOB.UploadFromByteArrayAsync(payload);
            if (!address.StartsWith("Error: "))
            {
                using (DatabaseContext db = ServerDatabase.Open())
                {
                    db.Companies.Find(companyID).LogoPath = address;
                    db.SaveChanges();
                }
            }
            return ApiResult.Ok(address);
        }

        /// <summary>The company's live affiliates with a live contact whose live e-mail profile is the address.</summary>
        private static List<Affiliate> VisibleAffiliates(DatabaseContext db, string email, long companyID)
        {
            string address = (email ?? "").Trim().ToLower();
            return db.Affiliates.AsNoTracking().Include(a => a.Contacts.Select(c => c.NotificationProfiles))
                .Where(a => a.Company.CompanyID == companyID && a.IsActive && !a.IsDeleted).OrderBy(a => a.Name).ToList()
                .Where(a => address != "" && (a.Contacts ?? new List<Contact>()).Any(c => c.IsActive && !c.IsDeleted
                    && (c.NotificationProfiles ?? new List<NotificationProfile>()).Any(p => p.IsActive && !p.IsDeleted
                        && p.CommunicationType == CommunicationTypes.Email && (p.NumberOrAddress ?? "").Trim().ToLower() == address)))
                .ToList();
        }

        /// <summary>The texts a search term may be found in.</summary>
        private static IEnumerable<string> Texts(Photo p)
        {
            return new[] { p.UID, p.Number, p.Description, p.Address, p.LocationMarker, p.Category, p.Folder, p.Notes, p.Tags, p.AssignedAffiliate?.Name };
        }

        /// <summary>
        /// Fills what Photo does not store: the affiliate's name, the hours since assignment, the lead-time
        /// dates, the snapshot count and (when asked) the snapshots in sequence. Location goes out empty: the
        /// client's JsonConvert cannot read a DbGeography back (it reads the empty instance's WellKnownValue).
        /// </summary>
        private static void Fill(DatabaseContext db, List<Photo> photos, bool includeSnapshots)
        {
            DateTime now = DateTime.Now;
            foreach (Photo photo in photos)
            {
                long photoID = photo.PhotoID;
                photo.AssignedAffiliateName = photo.AssignedAffiliate?.Name ?? "";
                photo.Location = null;
                if (photo.AssignedAt.HasValue)
                {
                    photo.TATHours = Math.Round((now - photo.AssignedAt.Value).TotalHours, 1);
                    photo.LeadTimeWarningDate = photo.LeadTimeWarning > 0 ? photo.AssignedAt.Value.AddHours(photo.LeadTimeWarning) : (DateTime?)null;
                    photo.LeadTimeCriticalDate = photo.LeadTimeCritical > 0 ? photo.AssignedAt.Value.AddHours(photo.LeadTimeCritical) : (DateTime?)null;
                }
                photo.TotalSnapshot = db.Snapshots.Count(s => s.Photo.PhotoID == photoID);
                if (includeSnapshots)
                {
                    photo.Snapshots = db.Snapshots.AsNoTracking().Where(s => s.Photo.PhotoID == photoID).OrderBy(s => s.Sequence).ToList();
                }
            }
        }
    }
}
