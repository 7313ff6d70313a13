-- Stands in for the web API host's (DotNetNuke's) roles and pages, which the program's own database does
-- not hold: ApiRoles, ApiTabs (the menu tree) and ApiTabPermissions (who may view a page), read and written
-- by the web API replacement (stubs/api/MenuRoutes.cs). Apply after the schema and stubs/seed.sql:
--   sqlite3 brimemex.db < stubs/api/host.sql
-- The seeded company's desktop menu starts at the tab its DesktopTabEntry names. A page's KeyWords carry
-- "icon:", "class:", "assembly:", "type:", "parameter:" and "url:" lines (Brimemex.Core.API.Menu.ComposeKeyWords).
PRAGMA foreign_keys = ON;
BEGIN;

CREATE TABLE IF NOT EXISTS [ApiRoles] (
  [RoleID] INTEGER PRIMARY KEY AUTOINCREMENT,
  [RoleName] TEXT NOT NULL UNIQUE
);

CREATE TABLE IF NOT EXISTS [ApiTabs] (
  [TabID] INTEGER PRIMARY KEY AUTOINCREMENT,
  [ParentId] INT NOT NULL DEFAULT -1,
  [TabOrder] INT NOT NULL DEFAULT 0,
  [Level] INT NOT NULL DEFAULT 0,
  [TabName] TEXT NOT NULL,
  [Title] TEXT NOT NULL DEFAULT '',
  [KeyWords] TEXT NOT NULL DEFAULT '',
  [IsVisible] BIT NOT NULL DEFAULT 1,
  [DisableLink] BIT NOT NULL DEFAULT 0,
  [RedirectUrl] TEXT NOT NULL DEFAULT '',
  [IsDeleted] BIT NOT NULL DEFAULT 0
);

-- One row per role or user that may view a page.
CREATE TABLE IF NOT EXISTS [ApiTabPermissions] (
  [TabID] INT NOT NULL REFERENCES [ApiTabs] ([TabID]),
  [RoleID] INT REFERENCES [ApiRoles] ([RoleID]),
  [UserID] INT,
  CHECK (([RoleID] IS NULL) <> ([UserID] IS NULL))
);

-- Role names as Users.AssignedRoles gives them.
INSERT INTO ApiRoles (RoleID, RoleName) VALUES (1, 'Administrators'), (2, 'Desktop Users');

-- The menu root is the tab the seeded company's DesktopTabEntry names.
INSERT INTO ApiTabs (TabID, ParentId, TabOrder, Level, TabName, Title, KeyWords)
VALUES
  ((SELECT DesktopTabEntry FROM Companies WHERE CompanyID = 1), -1, 1, 0, 'Desktop', 'Desktop', ''),
  (101, (SELECT DesktopTabEntry FROM Companies WHERE CompanyID = 1), 1, 1, 'Transactions', 'Transactions', 'icon:FileInvoice'),
  (102, 101, 1, 2, 'Invoices', 'Invoices', 'icon:List' || char(10) || 'class:Brimemex.Transactions.Controls.TransactionsList' || char(10) || 'assembly:Brimemex.Transactions' || char(10) || 'type:Control' || char(10) || 'parameter:INV'),
  (103, 101, 2, 2, 'Explorer', 'Explorer', 'icon:Sitemap' || char(10) || 'class:Brimemex.Transactions.Controls.TransactionsExplorer' || char(10) || 'assembly:Brimemex.Transactions' || char(10) || 'type:Control' || char(10) || 'parameter:LAB'),
  (104, (SELECT DesktopTabEntry FROM Companies WHERE CompanyID = 1), 2, 1, 'Andrology', 'Andrology', 'icon:Vial'),
  (105, 104, 1, 2, 'Straws', 'Straws', 'icon:Snowflake' || char(10) || 'class:Brimemex.Andrology.Controls.Straws' || char(10) || 'assembly:Brimemex.Andrology' || char(10) || 'type:Control'),
  (106, (SELECT DesktopTabEntry FROM Companies WHERE CompanyID = 1), 3, 1, 'Administration', 'Administration', 'icon:Cogs'),
  (107, 106, 1, 2, 'Users', 'Users', 'icon:Users' || char(10) || 'class:Brimemex.UserManager.Controls.UserList' || char(10) || 'assembly:Brimemex.UserManager' || char(10) || 'type:Control'),
  (108, 106, 2, 2, 'Menu Designer', 'Menu Designer', 'icon:Bars' || char(10) || 'class:Brimemex.Core.Controls.MenuDesigner' || char(10) || 'assembly:Brimemex.Core' || char(10) || 'type:Control');

-- Desktop Users (role 2) see the working pages, Administrators (role 1) the administration pages.
INSERT INTO ApiTabPermissions (TabID, RoleID)
VALUES ((SELECT DesktopTabEntry FROM Companies WHERE CompanyID = 1), 2), (101, 2), (102, 2), (103, 2), (104, 2), (105, 2), (106, 1), (107, 1), (108, 1);

COMMIT;
