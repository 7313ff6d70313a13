/*
 * Integration tests for user registration, host-account sync, the client search index, photo task
 * lists and logo upload. Each test seeds rows with raw SQL through Execute, sets the static
 * Session values the code under test reads, and runs its async body through Run. It then calls the
 * code and checks the results through a fresh DatabaseContext. Session holds the signed-in user,
 * settings and company, and it must be set before the calls that read it.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading.Tasks;
using Brimemex.Core.Entities;
using Newtonsoft.Json;
using RestSharp;
using Xunit;

namespace Brimemex.Tests
{
    /// <summary>The web API replacement's user, index and photo routes (stubs/api/UserRoutes.cs, IndexRoutes.cs, PhotoRoutes.cs).</summary>
    public partial class ApiTests
    {
        [Fact]
        public void User_list_adds_a_user_through_invitation_and_registration()
        {
            // The registered user's roles later read "Desktop Users,Lab Staff", so the roles set
            // here come after Desktop Users, while the layouts are copied unchanged.
            Execute("UPDATE Settings SET DefaultRolesForNewUsers = 'Lab Staff', DefaulLayoutsForNewUsers = 'Water'");
            using (var db = new DatabaseContext())
            {
                // Both Session values must be set before RegisterUser runs, with user 1's
                // LinkedClient loaded eagerly.
                Session.Setting = db.Settings.First();
                Session.User = db.Users.Include("LinkedClient").Single(u => u.UserID == 1);
            }
            // The control is made on the test's own thread: one made on a pool thread leaves Mono's WinForms hung.
            using (var list = new UserManager.Controls.UserList { UserCreation = UserCreation.Add })
            Run(async () =>
            {
                // RegisterUser is a private instance method, so reflection finds it, and Invoke
                // returns the Task<string> as object.
                MethodInfo register = typeof(UserManager.Controls.UserList).GetMethod("RegisterUser", BindingFlags.NonPublic | BindingFlags.Instance);
                // A delegate lets the same registration run twice: the first call succeeds and the
                // second hits the taken address.
                Func<Task<string>> add = () => (Task<string>)register.Invoke(list, new object[] { "+27820000001", "new@lab.example", "Nomsa", "Khumalo", true, false });

                Assert.Contains("registered", await add());
                using (var db = new DatabaseContext())
                {
                    // A new context reads what the registration committed rather than any cached
                    // entities.
                    User user = db.Users.Include("Company").Single(u => u.UserName == "new@lab.example");
                    Assert.Equal(1L, user.Company.CompanyID);
                    Assert.Equal("Desktop Users,Lab Staff", user.AssignedRoles);
                    Assert.Equal("Water", user.AssignedLayouts);
                    // After registration the host-account id equals the local UserID.
                    Assert.Equal(user.UserID, user.DNNUserID);
                    Assert.True(db.Invitations.Single(i => i.RegistrationEmail == "new@lab.example").IsRedeemed);
                    // Raw SQL counts the ApiPasswords rows; exactly one row exists for the new
                    // address.
                    Assert.Equal(1, db.Database.SqlQuery<int>("SELECT COUNT(*) FROM ApiPasswords WHERE UserName = 'new@lab.example'").Single());
                    Assert.Contains("new@lab.example", db.EventLogs.Single(e => e.Tag == "Registration").Description);
                }
                // The address is taken now: the second invitation stays unredeemed.
                Assert.Contains("Conflict", await add());
            });
        }

        [Fact]
        public void Tools_user_base_gives_each_company_user_a_host_account() => Run(async () =>
        {
            // User 7 is in company 1 with DNNUserID -1 and IsSyncPending set, so it is the user
            // the sync must pick up.
            Execute("INSERT INTO Users (UserID, UserName, Email, IsActive, DNNUserID, IsSyncPending, Company_CompanyID) VALUES (7, 'sipho', 'lab@brimemex.example', 1, -1, 1, 1)");
            // As Tools.btnSyncDNN_Click calls it (the button shows the answer in a message box).
            Func<long, Task<RestResponse<string>>> sync = company => new RestClient(Session.WebAPIPath).ExecuteAsync<string>(
                new RestRequest($"user/create-user-base/{company}", Method.Post) { Authenticator = new RestSharp.Authenticators.HttpBasicAuthenticator(Session.UserName, Session.Password) });

            // Company 1 has two users, but only the pending one gets a host account, giving "2
            // users, 1 host accounts".
            Assert.Equal("2 users, 1 host accounts created: sipho", (await sync(1)).Data);
            using (var db = new DatabaseContext())
            {
                User user = db.Users.Find(7);
                // The sync sets DNNUserID to the UserID (7), forces a password reset and clears
                // the pending flag.
                Assert.Equal(7, user.DNNUserID);
                Assert.True(user.IsForcePasswordReset);
                Assert.False(user.IsSyncPending);
                // Two users in company 1 now give two ApiPasswords rows.
                Assert.Equal(2, db.Database.SqlQuery<int>("SELECT COUNT(*) FROM ApiPasswords").Single());
            }
            // Asking for company 2 is refused with 403.
            Assert.Equal(HttpStatusCode.Forbidden, (await sync(2)).StatusCode);
        });

        [Fact]
        public void Indexer_builds_counts_and_updates_the_client_search_index() => Run(async () =>
        {
            Execute("INSERT INTO Companies (CompanyID, DisplayName) VALUES (2, 'Other')");
            // Client 9 belongs to company 2, the second company.
            Execute("INSERT INTO Clients (ClientID, ClientNumber, CompanyName, IsActive, Company_CompanyID) VALUES (9, 'X1', 'Other client', 1, 2)");

            // IndexClients reports 3, and CountIndexedClients returns the same count as a string.
            Assert.Equal(3, await Core.Classes.Indexer.IndexClients());
            Assert.Equal("3", await Core.Classes.Indexer.CountIndexedClients());
            using (var db = new DatabaseContext())
            {
                SearchIndex row = db.SearchIndexes.Single(s => s.TableID == 1);
                // DisplayText is the company name followed by the client number in parentheses,
                // and SearchText carries the contact name.
                Assert.Equal("Highveld Farms (C0001)", row.DisplayText);
                Assert.Contains("Pieter Botha", row.SearchText);
            }

            Execute("UPDATE Clients SET CompanyName = 'Highveld Farms Ltd' WHERE ClientID = 1");
            // Re-indexing a single client picks up its renamed company.
            Assert.True(await Core.Classes.Indexer.IndexClient(1));
            // Client 9 returns false and leaves no index row.
            Assert.False(await Core.Classes.Indexer.IndexClient(9));
            using (var db = new DatabaseContext())
            {
                Assert.Equal("Highveld Farms Ltd (C0001)", db.SearchIndexes.Single(s => s.TableID == 1).DisplayText);
                Assert.False(db.SearchIndexes.Any(s => s.TableID == 9));
            }

            Assert.Equal(3, await Core.API.Client.Post("brimemex"));
            // The "other" argument makes the call fail while reading JSON.
            await Assert.ThrowsAnyAsync<JsonException>(() => Core.API.Client.Post("other"));
        });

        [Fact]
        public void Tasks_and_the_desktop_page_list_the_photos_of_the_users_affiliates() => Run(async () =>
        {
            // The seeded admin becomes a contact e-mail of Head Office (affiliate 1).
            Execute("INSERT INTO NotificationProfiles (CommunicationType, NumberOrAddress, IsActive, Company_CompanyID, Contact_ContactID) VALUES (0, 'devadmin@devteam.example', 1, 1, 4)");
            // P1 and P2 are assigned to affiliate 1 with assignment types 1 and 2. P3 has no
            // affiliate and was created by user 1.
            Execute(@"INSERT INTO Photos (PhotoID, UID, Description, AssignmentType, IsActive, CreatedAt, AssignedAt, LeadTimeWarning, CreatedByUserID, Location, AssignedAffiliate_AffiliateID, Company_CompanyID)
                VALUES (1, 'P1', 'Leaking valve', 1, 1, '2024-01-01 08:00:00', '2024-01-01 08:00:00', 24, 5, 'POINT (28.1 -25.7)', 1, 1),
                       (2, 'P2', 'Broken fence', 2, 1, '2024-02-01 08:00:00', '2024-02-01 08:00:00', 0, 5, NULL, 1, 1),
                       (3, 'P3', 'Own note', 1, 1, '2024-03-01 08:00:00', '2024-03-01 08:00:00', 0, 1, NULL, NULL, 1)");

            var pending = await Core.API.Tasks.ListOldFixFirst("pending");
            // Only P1 counts as pending, so assignment type 2 is excluded.
            Assert.Equal(new[] { "P1" }, pending.Select(p => p.UID));
            Assert.Equal("Head Office", pending[0].AssignedAffiliateName);
            // The warning date is AssignedAt plus LeadTimeWarning hours: 24 hours gives the next
            // day at the same time.
            Assert.Equal(new DateTime(2024, 1, 2, 8, 0, 0), pending[0].LeadTimeWarningDate);
            // "all" lists both affiliate photos oldest first, "own" lists the creator's photo, and
            // an unknown filter gives an empty list.
            Assert.Equal(new[] { "P1", "P2" }, (await Core.API.Tasks.ListOldFixFirst("all")).Select(p => p.UID));
            Assert.Equal(new[] { "P3" }, (await Core.API.Tasks.ListOldFixFirst("own")).Select(p => p.UID));
            Assert.Empty(await Core.API.Tasks.ListOldFixFirst("unknown"));

            // The search text matches against the description, so "fence" finds only P2.
            PhotoResults page = await Core.Classes.Photos.LoadTasksPagingV2("admin", "fence", 1, 10);
            Assert.Equal(new[] { "P2" }, page.Photos.Select(p => p.UID));
            Assert.Equal(1, page.TotalFound);
            Assert.Equal("Head Office", page.AffiliateNames);
            // Page 2 with page size 1 returns P1, so this listing puts P2 first. LocationStart is
            // (2 - 1) × 1 + 1 = 2.
            PhotoResults second = await Core.Classes.Photos.LoadTasksPagingV2("admin", "", 2, 1);
            Assert.Equal("P1", second.Photos.Single().UID);
            Assert.Equal(2, second.LocationStart);
            // A user name with no match yields null Photos, not an empty list.
            Assert.Null((await Core.Classes.Photos.LoadTasksPagingV2("nobody", "", 1, 10)).Photos);
        });

        [Fact]
        public void Logo_upload_checks_the_token_and_becomes_the_company_logo() => Run(async () =>
        {
            // UploadLogo works on Session.Company, so the company must be loaded first.
            using (var db = new DatabaseContext()) Session.Company = db.Companies.Find(1L);
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".png");
            File.WriteAllBytes(file, new byte[] { 137, 80, 78, 71 });

            // The returned address is the same value saved as company 1's LogoPath.
            string address = await Core.Classes.Image.UploadLogo(file);
            Assert.StartsWith("http", address);
            using (var db = new DatabaseContext()) Assert.Equal(address, db.Companies.Find(1L).LogoPath);

            // Another user id: the Token header no longer belongs to the signed-in user.
            Session.User = new User { UserID = 2, UserName = "admin" };
            // With a different UserID in Session, UploadLogo returns null.
            Assert.Null(await Core.Classes.Image.UploadLogo(file));
        });
    }
}
