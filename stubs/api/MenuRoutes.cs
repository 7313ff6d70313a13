// Stands in for the web API host's (DotNetNuke's) pages: the desktop menu (user/desktopmenu/{tab})
// and the menu designer routes of Brimemex.Core.API.Menu (menu/tree, roles, users, permissions,
// save, move, delete, savepermissions), on the host tables ApiTabs, ApiTabPermissions and ApiRoles
// (stubs/api/host.sql). A tab's KeyWords carry its icon, class, assembly, type, parameter and URL in
// the format of Brimemex.Core.API.Menu.ComposeKeyWords/ParseKeyWords.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Brimemex.Core.Entities;
using CoreMenu = Brimemex.Core.API.Menu;

namespace Brimemex.Stubs.Api
{
    public static class MenuRoutes
    {
        public const string AdministratorsRole = "Administrators";

        public static void Register(ApiServer server)
        {
            server.Map("GET", "menu/tree/{root}", Tree);
            server.Map("GET", "menu/roles", Roles);
            server.Map("GET", "menu/users/{query}", Users);
            server.Map("GET", "menu/permissions/{tab}", Permissions);
            server.Map("POST", "menu/save", Save);
            server.Map("POST", "menu/move", Move);
            server.Map("POST", "menu/delete", Delete);
            server.Map("POST", "menu/savepermissions", SavePermissions);
        }

        /// <summary>
        /// Each row only grants view. DotNetNuke's tab permissions also carry a permission type
        /// (view or edit) and an allow-or-deny flag, which this stub does not have, so a deny entry
        /// cannot exist here.
        /// </summary>
        private class Permission
        {
            public int TabID;
            public int? RoleID;
            public int? UserID;
        }

        /// <summary>The tabs (not deleted) and their view permissions.</summary>
        private class Pages
        {
            public List<MenuTab> Tabs;
            public List<Permission> Permissions;
            public Dictionary<int, string> RoleNames;

            public static Pages Load(DatabaseContext db)
            {
                var pages = new Pages
                {
                    Tabs = ServerDatabase.Query(db,
                        "SELECT TabID, ParentId, TabOrder, Level, TabName, Title, KeyWords, IsVisible, DisableLink, RedirectUrl FROM ApiTabs WHERE IsDeleted = 0 ORDER BY TabOrder, TabID",
                        r => new MenuTab
                        {
                            TabID = Convert.ToInt32(r["TabID"]),
                            ParentId = Convert.ToInt32(r["ParentId"]),
                            TabOrder = Convert.ToInt32(r["TabOrder"]),
                            Level = Convert.ToInt32(r["Level"]),
                            TabName = Text(r["TabName"]),
                            Title = Text(r["Title"]),
                            KeyWords = Text(r["KeyWords"]),
                            IsVisible = Convert.ToBoolean(r["IsVisible"]),
                            DisableLink = Convert.ToBoolean(r["DisableLink"]),
                            RedirectUrl = Text(r["RedirectUrl"]),
                        }),
                    Permissions = ServerDatabase.Query(db, "SELECT TabID, RoleID, UserID FROM ApiTabPermissions",
                        r => new Permission
                        {
                            TabID = Convert.ToInt32(r["TabID"]),
                            RoleID = r["RoleID"] is DBNull ? (int?)null : Convert.ToInt32(r["RoleID"]),
                            UserID = r["UserID"] is DBNull ? (int?)null : Convert.ToInt32(r["UserID"]),
                        }),
                    RoleNames = ServerDatabase.Query(db, "SELECT RoleID, RoleName FROM ApiRoles",
                        r => Tuple.Create(Convert.ToInt32(r["RoleID"]), Text(r["RoleName"]))).ToDictionary(t => t.Item1, t => t.Item2),
                };
                foreach (MenuTab tab in pages.Tabs)
                {
                    // The client's own parser fills Icon, ClassName, AssemblyName, Type, Parameter and URL.
                    CoreMenu.ParseKeyWords(tab.KeyWords, tab);
                    List<string> roles = pages.RolesOf(tab.TabID);
                    tab.AdminOnly = roles.Count > 0 && roles.All(r => r == AdministratorsRole) && !pages.Permissions.Any(p => p.TabID == tab.TabID && p.UserID != null);
                }
                return pages;
            }

            public List<string> RolesOf(int tabID)
            {
                return Permissions.Where(p => p.TabID == tabID && p.RoleID != null && RoleNames.ContainsKey(p.RoleID.Value))
                    .Select(p => RoleNames[p.RoleID.Value]).ToList();
            }

            public MenuTab Find(int tabID) => Tabs.FirstOrDefault(t => t.TabID == tabID);

            public List<MenuTab> ChildrenOf(int parentID) => Tabs.Where(t => t.ParentId == parentID).OrderBy(t => t.TabOrder).ThenBy(t => t.TabID).ToList();

            public bool IsUnder(int tabID, int ancestorID)
            {
                for (MenuTab tab = Find(tabID); tab != null; tab = Find(tab.ParentId))
                {
                    if (tab.ParentId == ancestorID) return true;
                }
                return false;
            }

            /// <summary>An administrator sees every page; others the pages one of their roles or they themselves may view.</summary>
            public bool CanView(Account account, int tabID)
            {
                if (account.IsInRole(AdministratorsRole)) return true;
                return RolesOf(tabID).Any(account.IsInRole)
                    || Permissions.Any(p => p.TabID == tabID && p.UserID == account.User.UserID);
            }
        }

        private static string Text(object value) => value is DBNull || value == null ? "" : value.ToString();

        /// <summary>The menu under a tab: visible pages the user may view, each with its sub menus.</summary>
        public static Task<ApiResult> DesktopMenu(ApiRequest request)
        {
            if (!int.TryParse(request.Segment(2), out int root))
            {
                return Task.FromResult(ApiResult.Error(HttpStatusCode.BadRequest, "The tab must be a number."));
            }
            using (DatabaseContext db = ServerDatabase.Open())
            {
                Pages pages = Pages.Load(db);
                return Task.FromResult(ApiResult.Ok(MenuItems(pages, root, request.Account)));
            }
        }

        private static List<MenuItem> MenuItems(Pages pages, int parentID, Account account)
        {
            return pages.ChildrenOf(parentID).Where(t => t.IsVisible && pages.CanView(account, t.TabID))
                .Select(t => new MenuItem
                {
                    Label = t.TabName,
                    Icon = t.Icon,
                    ClassName = t.ClassName,
                    AssemblyName = t.AssemblyName,
                    Parameter = t.Parameter,
                    Type = string.Equals(t.Type, "Control", StringComparison.OrdinalIgnoreCase) ? Types.Control : Types.Form,
                    URL = string.IsNullOrEmpty(t.URL) ? t.RedirectUrl : t.URL,
                    SubMenus = MenuItems(pages, t.TabID, account),
                }).ToList();
        }

        /// <summary>The designer's routes are for administrators only.</summary>
        private static ApiResult Refuse(ApiRequest request)
        {
            // Only the Administrators role passes here. DotNetNuke also lets superusers, and users
            // with edit permission on a page, manage that page.
            return request.Account.IsInRole(AdministratorsRole)
                ? null
                : ApiResult.Error(HttpStatusCode.Forbidden, "Only administrators may change the menu.");
        }

        private static Task<ApiResult> Tree(ApiRequest request)
        {
            if (!int.TryParse(request.Segment(2), out int root))
            {
                return Task.FromResult(ApiResult.Error(HttpStatusCode.BadRequest, "The root must be a number."));
            }
            using (DatabaseContext db = ServerDatabase.Open())
            {
                Pages pages = Pages.Load(db);
                return Task.FromResult(Refuse(request) ?? ApiResult.Ok(Subtree(pages, root)));
            }
        }

        private static List<MenuTab> Subtree(Pages pages, int parentID)
        {
            List<MenuTab> children = pages.ChildrenOf(parentID);
            foreach (MenuTab child in children) child.Children = Subtree(pages, child.TabID);
            return children;
        }

        private static Task<ApiResult> Roles(ApiRequest request)
        {
            using (DatabaseContext db = ServerDatabase.Open())
            {
                List<MenuRole> roles = ServerDatabase.Query(db, "SELECT RoleID, RoleName FROM ApiRoles ORDER BY RoleName",
                    r => new MenuRole { RoleID = Convert.ToInt32(r["RoleID"]), RoleName = Text(r["RoleName"]) });
                return Task.FromResult(Refuse(request) ?? ApiResult.Ok(roles));
            }
        }

        /// <summary>Users of the caller's company whose name, display name or e-mail holds the query.</summary>
        private static Task<ApiResult> Users(ApiRequest request)
        {
            string query = request.Segment(2) ?? "";
            long companyID = request.Account.CompanyID;
            using (DatabaseContext db = ServerDatabase.Open())
            {
                List<MenuUser> users = db.Users
                    .Where(u => u.Company.CompanyID == companyID && !u.IsDeleted
                        && (u.UserName.Contains(query) || u.DisplayName.Contains(query) || u.Email.Contains(query)))
                    .OrderBy(u => u.UserName).Take(50).ToList()
                    .Select(u => new MenuUser { UserID = u.UserID, Username = u.UserName, DisplayName = u.DisplayName }).ToList();
                return Task.FromResult(Refuse(request) ?? ApiResult.Ok(users));
            }
        }

        private static Task<ApiResult> Permissions(ApiRequest request)
        {
            if (!int.TryParse(request.Segment(2), out int tabID))
            {
                return Task.FromResult(ApiResult.Error(HttpStatusCode.BadRequest, "The tab must be a number."));
            }
            using (DatabaseContext db = ServerDatabase.Open())
            {
                Pages pages = Pages.Load(db);
                if (pages.Find(tabID) == null) return Task.FromResult(ApiResult.Error(HttpStatusCode.NotFound, $"Tab {tabID} does not exist."));
                List<int> userIDs = pages.Permissions.Where(p => p.TabID == tabID && p.UserID != null).Select(p => p.UserID.Value).ToList();
                var result = new MenuPermissions
                {
                    TabID = tabID,
                    RoleIDs = pages.Permissions.Where(p => p.TabID == tabID && p.RoleID != null).Select(p => p.RoleID.Value).Distinct().ToList(),
                    Users = db.Users.Where(u => userIDs.Contains(u.UserID)).ToList()
                        .Select(u => new MenuUser { UserID = u.UserID, Username = u.UserName, DisplayName = u.DisplayName }).ToList(),
                };
                return Task.FromResult(Refuse(request) ?? ApiResult.Ok(result));
            }
        }

        /// <summary>Creates (TabID 0, last under its parent) or updates a tab; answers {"TabID": id}.</summary>
        private static Task<ApiResult> Save(ApiRequest request)
        {
            ApiResult refused = Refuse(request);
            if (refused != null) return Task.FromResult(refused);
            MenuTabSaveRequest save = request.BodyAs<MenuTabSaveRequest>();
            if (save == null || string.IsNullOrWhiteSpace(save.TabName))
            {
                return Task.FromResult(ApiResult.Error(HttpStatusCode.BadRequest, "Page Name cannot be blank."));
            }
            using (DatabaseContext db = ServerDatabase.Open())
            {
                Pages pages = Pages.Load(db);
                MenuTab parent = pages.Find(save.ParentId);
                if (parent == null)
                {
                    return Task.FromResult(ApiResult.Error(HttpStatusCode.BadRequest, $"Parent tab {save.ParentId} does not exist."));
                }
                string title = string.IsNullOrWhiteSpace(save.Title) ? save.TabName.Trim() : save.Title.Trim();
                if (save.TabID == 0)
                {
                    int order = pages.ChildrenOf(parent.TabID).Select(t => t.TabOrder).DefaultIfEmpty(0).Max() + 1;
                    long id = ServerDatabase.Query(db,
                        "INSERT INTO ApiTabs (ParentId, TabOrder, Level, TabName, Title, KeyWords, IsVisible, DisableLink, RedirectUrl, IsDeleted) " +
                        "VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, 0); SELECT last_insert_rowid();",
                        r => Convert.ToInt64(r[0]),
                        parent.TabID, order, parent.Level + 1, save.TabName.Trim(), title, save.KeyWords ?? "", save.IsVisible, save.DisableLink, save.RedirectUrl ?? "").Single();
                    return Task.FromResult(ApiResult.Ok(new { TabID = (int)id }));
                }
                if (pages.Find(save.TabID) == null)
                {
                    return Task.FromResult(ApiResult.Error(HttpStatusCode.NotFound, $"Tab {save.TabID} does not exist."));
                }
                ServerDatabase.Execute(db,
                    "UPDATE ApiTabs SET TabName = @p1, Title = @p2, KeyWords = @p3, IsVisible = @p4, DisableLink = @p5, RedirectUrl = @p6 WHERE TabID = @p0",
                    save.TabID, save.TabName.Trim(), title, save.KeyWords ?? "", save.IsVisible, save.DisableLink, save.RedirectUrl ?? "");
                return Task.FromResult(ApiResult.Ok(new { save.TabID }));
            }
        }

        /// <summary>Puts a tab under NewParentId right after AfterTabID (first when 0) and renumbers the siblings.</summary>
        private static Task<ApiResult> Move(ApiRequest request)
        {
            ApiResult refused = Refuse(request);
            if (refused != null) return Task.FromResult(refused);
            MenuMoveRequest move = request.BodyAs<MenuMoveRequest>();
            using (DatabaseContext db = ServerDatabase.Open())
            {
                Pages pages = Pages.Load(db);
                MenuTab tab = move == null ? null : pages.Find(move.TabID);
                MenuTab parent = move == null ? null : pages.Find(move.NewParentId);
                if (tab == null || parent == null)
                {
                    return Task.FromResult(ApiResult.Error(HttpStatusCode.NotFound, "The tab or its new parent does not exist."));
                }
                if (parent.TabID == tab.TabID || pages.IsUnder(parent.TabID, tab.TabID))
                {
                    return Task.FromResult(ApiResult.Error(HttpStatusCode.BadRequest, "A tab cannot move under itself."));
                }
                List<MenuTab> siblings = pages.ChildrenOf(parent.TabID).Where(t => t.TabID != tab.TabID).ToList();
                int after = siblings.FindIndex(t => t.TabID == move.AfterTabID);
                siblings.Insert(after + 1, tab);
                using (var transaction = db.Database.Connection.BeginTransactionOpen())
                {
                    for (int i = 0; i < siblings.Count; i++)
                    {
                        ServerDatabase.Execute(db, "UPDATE ApiTabs SET ParentId = @p1, TabOrder = @p2 WHERE TabID = @p0", siblings[i].TabID, parent.TabID, i + 1);
                    }
                    SetLevels(db, pages, tab.TabID, parent.Level + 1);
                    transaction.Commit();
                }
                return Task.FromResult(ApiResult.Empty());
            }
        }

        private static void SetLevels(DatabaseContext db, Pages pages, int tabID, int level)
        {
            ServerDatabase.Execute(db, "UPDATE ApiTabs SET Level = @p1 WHERE TabID = @p0", tabID, level);
            foreach (MenuTab child in pages.ChildrenOf(tabID)) SetLevels(db, pages, child.TabID, level + 1);
        }

        /// <summary>Moves the tab and the tabs under it to the recycle bin (IsDeleted).</summary>
        private static Task<ApiResult> Delete(ApiRequest request)
        {
            ApiResult refused = Refuse(request);
            if (refused != null) return Task.FromResult(refused);
            MenuDeleteRequest delete = request.BodyAs<MenuDeleteRequest>();
            using (DatabaseContext db = ServerDatabase.Open())
            {
                Pages pages = Pages.Load(db);
                if (delete == null || pages.Find(delete.TabID) == null)
                {
                    return Task.FromResult(ApiResult.Error(HttpStatusCode.NotFound, "The tab does not exist."));
                }
                foreach (MenuTab tab in pages.Tabs.Where(t => t.TabID == delete.TabID || pages.IsUnder(t.TabID, delete.TabID)).ToList())
                {
                    ServerDatabase.Execute(db, "UPDATE ApiTabs SET IsDeleted = 1 WHERE TabID = @p0", tab.TabID);
                }
                return Task.FromResult(ApiResult.Empty());
            }
        }

        /// <summary>Replaces the tab's view permissions with the given roles and users.</summary>
        private static Task<ApiResult> SavePermissions(ApiRequest request)
        {
            ApiResult refused = Refuse(request);
            if (refused != null) return Task.FromResult(refused);
            MenuPermissionRequest permissions = request.BodyAs<MenuPermissionRequest>();
            using (DatabaseContext db = ServerDatabase.Open())
            {
                Pages pages = Pages.Load(db);
                if (permissions == null || pages.Find(permissions.TabID) == null)
                {
                    return Task.FromResult(ApiResult.Error(HttpStatusCode.NotFound, "The tab does not exist."));
                }
                using (var transaction = db.Database.Connection.BeginTransactionOpen())
                {
                    ServerDatabase.Execute(db, "DELETE FROM ApiTabPermissions WHERE TabID = @p0", permissions.TabID);
                    foreach (int roleID in (permissions.RoleIDs ?? new List<int>()).Distinct())
                    {
                        ServerDatabase.Execute(db, "INSERT INTO ApiTabPermissions (TabID, RoleID) VALUES (@p0, @p1)", permissions.TabID, roleID);
                    }
                    foreach (int userID in (permissions.UserIDs ?? new List<int>()).Distinct())
                    {
                        ServerDatabase.Execute(db, "INSERT INTO ApiTabPermissions (TabID, UserID) VALUES (@p0, @p1)", permissions.TabID, userID);
                    }
                    transaction.Commit();
                }
                return Task.FromResult(ApiResult.Empty());
            }
        }
    }
}
