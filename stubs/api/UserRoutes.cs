// Stands in for the web API's user routes that the login chain calls (AuthenticationForm.ValidateUser,
// Brimemex.Core.API.User, Brimemex.Core.API.Menu.RefreshDesktopMenuAsync): user/info, user/company,
// user/desktop-login, user/search-cache and user/desktopmenu/{tab}.
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Brimemex.Core.API.Contracts;
using Brimemex.Core.Classes;
using Brimemex.Core.Entities;

namespace Brimemex.Stubs.Api
{
    public static class UserRoutes
    {
        public static void Register(ApiServer server)
        {
            server.Map("GET", "user/info", Info);
            server.Map("GET", "user/company", Company);
            server.Map("GET", "user/desktop-login", DesktopLogin);
            server.Map("GET", "user/search-cache", SearchCache);
            server.Map("GET", "user/desktopmenu/{tab}", MenuRoutes.DesktopMenu);
        }

        /// <summary>DNN's UserInfo, with the members ValidateUser reads.</summary>
        private static Task<ApiResult> Info(ApiRequest request)
        {
            User user = request.Account.User;
            var properties = new[]
            {
                new { PropertyName = "FirstName", PropertyValue = user.FirstName },
                new { PropertyName = "LastName", PropertyValue = user.LastName },
                new { PropertyName = "Signature", PropertyValue = user.Signature },
                new { PropertyName = "Cell", PropertyValue = user.MobileNumber },
                new { PropertyName = "PreferredTimeZone", PropertyValue = user.PreferredTimeZone },
            };
            return Task.FromResult(ApiResult.Ok(new
            {
                user.UserID,
                Username = user.UserName,
                user.DisplayName,
                user.Email,
                user.FirstName,
                user.LastName,
                Membership = new
                {
                    request.Account.Approved,
                    user.LastLoginDate,
                    CreatedDate = user.CreatedAt,
                },
                Roles = request.Account.Roles,
                Profile = new
                {
                    user.PhotoURL,
                    ProfileProperties = properties,
                },
            }));
        }

        private static async Task<ApiResult> Company(ApiRequest request)
        {
            using (DatabaseContext db = ServerDatabase.Open())
            {
                Company company = db.Companies.Find(request.Account.CompanyID);
                return company == null
                    ? ApiResult.Error(HttpStatusCode.NotFound, "The user belongs to no company.")
                    : ApiResult.Ok(company);
            }
        }

        /// <summary>The DesktopLoginBundle: profile, search cache, the company's setting and its GUI phrases.</summary>
        private static async Task<ApiResult> DesktopLogin(ApiRequest request)
        {
            User user = request.Account.User;
            long companyID = request.Account.CompanyID;
            using (DatabaseContext db = ServerDatabase.Open())
            {
                Setting setting = db.Settings.Include(s => s.Company).Include(s => s.DefaultAffiliate)
                    .FirstOrDefault(s => s.Company.CompanyID == companyID);
                return ApiResult.Ok(new DesktopLoginBundle
                {
                    Profile = new DesktopUserProfile
                    {
                        IsForcePasswordReset = user.IsForcePasswordReset,
                        Credentials = user.Credentials,
                        Signature = user.Signature,
                        WorkflowAccess = user.WorkflowAccess,
                        LinkedClient = user.LinkedClient == null ? null : new LinkedClientInfo
                        {
                            ClientID = user.LinkedClient.ClientID,
                            ClientNumber = user.LinkedClient.ClientNumber,
                            CompanyName = user.LinkedClient.CompanyName,
                        },
                    },
                    SearchCache = SearchTerms(db, user.UserID),
                    Setting = setting,
                    // The same dictionary the client builds itself when the bundle is missing.
                    GUIDictionary = Helpers.CreateDictionary(1, companyID, true),
                });
            }
        }

        private static async Task<ApiResult> SearchCache(ApiRequest request)
        {
            using (DatabaseContext db = ServerDatabase.Open())
            {
                return ApiResult.Ok(SearchTerms(db, request.Account.User.UserID));
            }
        }

        /// <summary>The user's last 20 search terms, newest first (as Search.LoadCacheFromDatabase reads them).</summary>
        private static List<SearchCache> SearchTerms(DatabaseContext db, long userID)
        {
            return db.SearchCaches.Where(s => s.UserID == userID && !s.IsDeleted)
                .OrderByDescending(s => s.SearchCacheID).Take(20).ToList();
        }
    }
}
