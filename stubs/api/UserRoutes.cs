// Stands in for the web API's user routes that the login chain calls (AuthenticationForm.ValidateUser,
// Brimemex.Core.API.User, Brimemex.Core.API.Menu.RefreshDesktopMenuAsync): user/info, user/company,
// user/desktop-login, user/search-cache and user/desktopmenu/{tab}; and the host's user base that
// Brimemex.UserManager's UserList and Core's Tools call: invitation/send (an Invitations row; the welcome message is
// recorded in the event log, none is sent), user/register (the Users row and its host account in
// ApiPasswords, as stubs/api/Accounts.cs reads them) and user/create-user-base/{company}.
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Brimemex.Core.API.Contracts;
using Brimemex.Core.Classes;
using Brimemex.Core.Entities;
using Newtonsoft.Json;

namespace Brimemex.Stubs.Api
{
    /// <summary>
    /// Registers eight routes on the server, each handled by a static method; handlers take the
    /// signed-in account from the request, open their own database context, and answer with an
    /// ApiResult. Register must run before the server can answer any of these paths.
    /// </summary>
    public static class UserRoutes
    {
        /// <summary>The members of Brimemex.UserManager's UserList.AppUser that registration reads.</summary>
        private class RegistrationBody
        {
            public string RegistrationEmail { get; set; }
            public string DisplayName { get; set; }
            public string FirstName { get; set; }
            public string LastName { get; set; }
            public string Password { get; set; }
            public string MobileNumber { get; set; }
            public string InvitationCode { get; set; }
            public long LinkedClientID { get; set; } = -1;
            public string InvitedByEmail { get; set; }
            public bool SendSms { get; set; }
            public bool SendEmail { get; set; }
        }

        /// <summary>The role every registered user gets, besides the company's DefaultRolesForNewUsers.</summary>
        private const string DesktopUsersRole = "Desktop Users";

        public static void Register(ApiServer server)
        {
            server.Map("GET", "user/info", Info);
            server.Map("GET", "user/company", Company);
            server.Map("GET", "user/desktop-login", DesktopLogin);
            server.Map("GET", "user/search-cache", SearchCache);
            server.Map("GET", "user/desktopmenu/{tab}", MenuRoutes.DesktopMenu);
            server.Map("POST", "invitation/send", SendInvitation);
            server.Map("POST", "user/register", RegisterUser);
            server.Map("POST", "user/create-user-base/{company}", CreateUserBase);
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

        /// <summary>
        /// Stores a one-time code for the e-mail address and mobile number in the signed-in user's
        /// company, valid for ten minutes; a welcome message is recorded (tag "Invitation"), not sent.
        /// </summary>
        private static async Task<ApiResult> SendInvitation(ApiRequest request)
        {
            Invitation body = request.BodyAs<Invitation>();
            if (body == null || string.IsNullOrWhiteSpace(body.RegistrationEmail))
            {
                return ApiResult.Error(HttpStatusCode.BadRequest, "An e-mail address is required.");
            }
            using (DatabaseContext db = ServerDatabase.Open())
            {
                Company company = db.Companies.Find(request.Account.CompanyID);
                DateTime now = DateTime.Now;
                var invitation = new Invitation
                {
                    Code = Guid.NewGuid().ToString("N").Substring(0, 8).ToUpper(),
                    CreatedAt = now,
                    CreatedBy = request.Account.User.UserName,
                    ExpireAt = now.AddMinutes(10),
                    RegistrationEmail = body.RegistrationEmail,
                    MobileNumber = body.MobileNumber,
                    CompanyName = company.DisplayName,
                    IsSendWelcomeMessage = body.IsSendWelcomeMessage,
                    Company = company,
                };
                db.Invitations.Add(invitation);
                if (invitation.IsSendWelcomeMessage)
                {
                    db.EventLogs.Add(Recorded(company, request.Account.User.UserName, "Invitation",
                        new { invitation.RegistrationEmail, invitation.MobileNumber, invitation.Code, invitation.ExpireAt }));
                }
                db.SaveChanges();
                return ApiResult.Ok($"Invitation for {invitation.RegistrationEmail} created; it expires at {invitation.ExpireAt:yyyy-MM-dd HH:mm}.");
            }
        }

        /// <summary>
        /// Redeems the invitation code: adds the user (user name = e-mail) to the invitation's company
        /// with the role Desktop Users plus the company's defaults for new users, and its host account.
        /// </summary>
        private static async Task<ApiResult> RegisterUser(ApiRequest request)
        {
            RegistrationBody body = request.BodyAs<RegistrationBody>();
            if (body == null || string.IsNullOrWhiteSpace(body.RegistrationEmail) || string.IsNullOrEmpty(body.Password))
            {
                return ApiResult.Error(HttpStatusCode.BadRequest, "An e-mail address and a password are required.");
            }
            string email = body.RegistrationEmail.Trim();
            using (DatabaseContext db = ServerDatabase.Open())
            {
                DateTime now = DateTime.Now;
                Invitation invitation = db.Invitations.Include(i => i.Company)
                    .Where(i => i.Code == body.InvitationCode && !i.IsRedeemed && i.ExpireAt > now).ToList()
                    .FirstOrDefault(i => string.Equals((i.RegistrationEmail ?? "").Trim(), email, StringComparison.OrdinalIgnoreCase));
                if (invitation == null || invitation.Company == null)
                {
                    return ApiResult.Error(HttpStatusCode.BadRequest, "The invitation code is not valid for this e-mail address, or it has expired.");
                }
                if (db.Users.Any(u => u.UserName.ToLower() == email.ToLower() && !u.IsDeleted)
                    || ServerDatabase.Query(db, "SELECT 1 FROM ApiPasswords WHERE UserName = @p0 COLLATE NOCASE", r => 1, email).Any())
                {
                    return ApiResult.Error(HttpStatusCode.Conflict, "A user named " + email + " already exists.");
                }
                long companyID = invitation.Company.CompanyID;
                Client linkedClient = null;
                if (body.LinkedClientID > 0)
                {
                    linkedClient = db.Clients.FirstOrDefault(c => c.ClientID == body.LinkedClientID && c.Company.CompanyID == companyID);
                    if (linkedClient == null)
                        return ApiResult.Error(HttpStatusCode.BadRequest, "No client " + body.LinkedClientID + " in the company.");
                }
                Setting setting = db.Settings.FirstOrDefault(s => s.Company.CompanyID == companyID);
                var roles = new[] { DesktopUsersRole }.Concat(List(setting?.DefaultRolesForNewUsers)).Distinct(StringComparer.OrdinalIgnoreCase);

                var user = new User
                {
                    UserName = email,
                    FirstName = body.FirstName ?? "",
                    LastName = body.LastName ?? "",
                    DisplayName = string.IsNullOrWhiteSpace(body.DisplayName) ? ((body.FirstName ?? "") + " " + (body.LastName ?? "")).Trim() : body.DisplayName,
                    Email = email,
                    MobileNumber = body.MobileNumber ?? "",
                    CompanyCode = (int)companyID,
                    Company = invitation.Company,
                    LinkedClient = linkedClient,
                    IsDesktopUser = true,
                    IsActive = true,
                    AssignedRoles = string.Join(",", roles),
                    AssignedLayouts = string.Join(",", List(setting?.DefaulLayoutsForNewUsers)),
                    AssignedForms = string.Join(",", List(setting?.DefaultFormsForNewUsers)),
                    AssignedChecklists = string.Join(",", List(setting?.DefaultChecklistsForNewUsers)),
                    CreatedAt = now,
                    CreatedBy = string.IsNullOrEmpty(body.InvitedByEmail) ? invitation.CreatedBy : body.InvitedByEmail,
                };
                db.Users.Add(user);
                invitation.IsRedeemed = true;
                if (body.SendEmail || body.SendSms)
                {
                    db.EventLogs.Add(Recorded(invitation.Company, user.CreatedBy, "Registration", new
                    {
                        UserName = email,
                        Email = body.SendEmail ? email : null,
                        MobileNumber = body.SendSms ? user.MobileNumber : null,
                    }));
                }
                db.SaveChanges();
                // The host's own user id: here the Users row's.
                user.DNNUserID = user.UserID;
                db.SaveChanges();
                ServerDatabase.Execute(db, "INSERT INTO ApiPasswords (UserName, PasswordHash) VALUES (@p0, @p1)", email, BCrypt.Net.BCrypt.HashPassword(body.Password));
                return ApiResult.Ok($"User {email} registered in {invitation.Company.DisplayName} (user {user.UserID}).");
            }
        }

        /// <summary>
        /// Gives each user of the company without a host account one (ApiPasswords, a random password
        /// to be reset) and its host user id; answers a summary.
        /// </summary>
        private static async Task<ApiResult> CreateUserBase(ApiRequest request)
        {
            if (!long.TryParse(request.Segment(2), out long companyID))
            {
                return ApiResult.Error(HttpStatusCode.BadRequest, "The company must be a number.");
            }
            if (companyID != request.Account.CompanyID)
            {
                return ApiResult.Error(HttpStatusCode.Forbidden, "The users of another company are not yours to sync.");
            }
            using (DatabaseContext db = ServerDatabase.Open())
            {
                var accounts = new HashSet<string>(ServerDatabase.Query(db, "SELECT UserName FROM ApiPasswords", r => r.GetString(0)), StringComparer.OrdinalIgnoreCase);
                List<User> users = db.Users.Where(u => u.Company.CompanyID == companyID && !u.IsDeleted).OrderBy(u => u.UserID).ToList();
                var created = new List<string>();
                foreach (User user in users.Where(u => !string.IsNullOrWhiteSpace(u.UserName)))
                {
                    if (!accounts.Contains(user.UserName))
                    {
                        ServerDatabase.Execute(db, "INSERT INTO ApiPasswords (UserName, PasswordHash) VALUES (@p0, @p1)",
                            user.UserName, BCrypt.Net.BCrypt.HashPassword(Guid.NewGuid().ToString("N")));
                        user.IsForcePasswordReset = true;
                        created.Add(user.UserName);
                    }
                    if (user.DNNUserID <= 0) user.DNNUserID = user.UserID;
                    user.IsSyncPending = false;
                }
                db.SaveChanges();
                return ApiResult.Ok($"{users.Count} users, {created.Count} host accounts created" + (created.Count == 0 ? "." : ": " + string.Join(", ", created)));
            }
        }

        /// <summary>The items of a comma-separated list, trimmed, without empty ones.</summary>
        private static IEnumerable<string> List(string items)
        {
            return (items ?? "").Split(',').Select(i => i.Trim()).Where(i => i != "");
        }

        /// <summary>An event log entry recording a message the host would have sent.</summary>
        private static EventLog Recorded(Company company, string createdBy, string tag, object message)
        {
            return new EventLog { Tag = tag, Description = JsonConvert.SerializeObject(message), CreatedAt = DateTime.Now, CreatedBy = createdBy ?? "", Company = company };
        }
    }
}
