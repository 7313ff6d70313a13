/*
 * Request and response shapes for editing the menu tree: saving a tab, moving it under a new
 * parent, deleting it, and reading or setting which roles and users are tied to it. They carry ids
 * and a few fields only, with no behaviour.
 */
using System.Collections.Generic;

namespace Brimemex.Core.Entities
{
    public class MenuTabSaveRequest
    {
        public int TabID { get; set; }
        public int ParentId { get; set; }
        public string TabName { get; set; }
        public string Title { get; set; }
        public string KeyWords { get; set; }
        /// <summary>
        /// Defaults to true here, whereas MenuTab.IsVisible has no initializer, so a request that
        /// omits this value arrives as true.
        /// </summary>
        public bool IsVisible { get; set; } = true;
        public bool DisableLink { get; set; }
        public string RedirectUrl { get; set; } = "";
        public MenuTabSaveRequest() { }
    }

    public class MenuMoveRequest
    {
        public int TabID { get; set; }
        public int NewParentId { get; set; }
        public int AfterTabID { get; set; }
        public MenuMoveRequest() { }
    }

    public class MenuDeleteRequest
    {
        public int TabID { get; set; }
        public MenuDeleteRequest() { }
    }

    public class MenuPermissionRequest
    {
        public int TabID { get; set; }
        /// <summary>
        /// Both lists start empty, so a request that omits one carries an empty list instead of
        /// null when it is built by a serializer that sets properties after construction.
        /// </summary>
        public List<int> RoleIDs { get; set; } = new List<int>();
        public List<int> UserIDs { get; set; } = new List<int>();
        public MenuPermissionRequest() { }
    }

    public class MenuRole
    {
        public int RoleID { get; set; }
        public string RoleName { get; set; }
        public MenuRole() { }
    }

    public class MenuUser
    {
        public int UserID { get; set; }
        public string Username { get; set; }
        public string DisplayName { get; set; }
        public MenuUser() { }
    }

    public class MenuPermissions
    {
        public int TabID { get; set; }
        public List<int> RoleIDs { get; set; } = new List<int>();
        public List<MenuUser> Users { get; set; } = new List<MenuUser>();
        public MenuPermissions() { }
    }

}
