-- The rest of the seeded company's desktop menu: one entry per screen that a menu can open, with the
-- Parameter each screen reads. Apply after stubs/api/host.sql:  sqlite3 brimemex.db < stubs/menu.sql
BEGIN;
INSERT INTO ApiTabs (TabID, ParentId, TabOrder, Level, TabName, Title, KeyWords)
VALUES
  (109, 101, 3, 2, 'New Document', 'New Document', 'icon:Plus' || char(10) || 'class:Brimemex.Transactions.Controls.NewTransaction' || char(10) || 'assembly:Brimemex.Transactions' || char(10) || 'type:Control'),
  (110, 101, 4, 2, 'Lab Case Registration', 'Lab Case Registration', 'icon:Vial' || char(10) || 'class:Brimemex.Transactions.Controls.NewTransaction' || char(10) || 'assembly:Brimemex.Transactions' || char(10) || 'type:Control' || char(10) || 'parameter:GUI'),
  (127, 101, 4, 2, 'New from Template', 'New from Template', 'icon:Copy' || char(10) || 'class:Brimemex.Transactions.Controls.NewTransaction' || char(10) || 'assembly:Brimemex.Transactions' || char(10) || 'type:Control' || char(10) || 'parameter:TEMPLATE-SESSION'),
  (147, 101, 2, 2, 'Estimates', 'Estimates', 'icon:Sitemap' || char(10) || 'class:Brimemex.Transactions.Controls.TransactionsExplorer' || char(10) || 'assembly:Brimemex.Transactions' || char(10) || 'type:Control' || char(10) || 'parameter:EST'),
  (148, 101, 2, 2, 'Account Documents', 'Account Documents', 'icon:Sitemap' || char(10) || 'class:Brimemex.Transactions.Controls.TransactionsExplorer' || char(10) || 'assembly:Brimemex.Transactions' || char(10) || 'type:Control' || char(10) || 'parameter:STA'),
  (149, 101, 2, 2, 'Hidden Documents', 'Hidden Documents', 'icon:Sitemap' || char(10) || 'class:Brimemex.Transactions.Controls.TransactionsExplorer' || char(10) || 'assembly:Brimemex.Transactions' || char(10) || 'type:Control' || char(10) || 'parameter:HID'),
  (150, 101, 5, 2, 'Lab Templates', 'Lab Templates', 'icon:Copy' || char(10) || 'class:Brimemex.Transactions.Controls.TransactionsExplorer' || char(10) || 'assembly:Brimemex.Transactions' || char(10) || 'type:Control' || char(10) || 'parameter:TEMLAB'),
  (111, 101, 5, 2, 'Templates', 'Templates', 'icon:Copy' || char(10) || 'class:Brimemex.Transactions.Controls.TransactionsExplorer' || char(10) || 'assembly:Brimemex.Transactions' || char(10) || 'type:Control' || char(10) || 'parameter:TEM'),
  (112, 101, 6, 2, 'Statements', 'Statements', 'icon:FileAlt' || char(10) || 'class:Brimemex.Transactions.Controls.Statement' || char(10) || 'assembly:Brimemex.Transactions' || char(10) || 'type:Control'),
  (113, 101, 7, 2, 'Billable Items', 'Billable Items', 'icon:Tags' || char(10) || 'class:Brimemex.Transactions.Controls.BillableItems' || char(10) || 'assembly:Brimemex.Transactions' || char(10) || 'type:Control'),
  (114, 101, 8, 2, 'Profile Test Bench', 'Profile Test Bench', 'icon:Flask' || char(10) || 'class:Brimemex.Transactions.Controls.ProfileTestBench' || char(10) || 'assembly:Brimemex.Transactions' || char(10) || 'type:Control'),
  (115, 101, 9, 2, 'Sheet Inspector', 'Sheet Inspector', 'icon:Table' || char(10) || 'class:Brimemex.Transactions.Controls.SheetInspector' || char(10) || 'assembly:Brimemex.Transactions' || char(10) || 'type:Control'),
  (116, 101, 10, 2, 'Lab Result Facts', 'Lab Result Facts', 'icon:ChartBar' || char(10) || 'class:Brimemex.Transactions.Controls.LabResultFactList' || char(10) || 'assembly:Brimemex.Transactions' || char(10) || 'type:Control'),
  (117, 101, 11, 2, 'Transaction Capture', 'Transaction Capture', 'icon:Edit' || char(10) || 'class:Brimemex.Transactions.Forms.TransactionCaptureForm' || char(10) || 'assembly:Brimemex.Transactions' || char(10) || 'type:Form'),
  (118, 101, 12, 2, 'Document Upload', 'Document Upload', 'icon:Upload' || char(10) || 'class:Brimemex.Transactions.Controls.FileUpload' || char(10) || 'assembly:Brimemex.Transactions' || char(10) || 'type:Control' || char(10) || 'parameter:dropdownKey-site-karoo'),
  (119, 104, 2, 2, 'Morphology', 'Morphology', 'icon:Microscope' || char(10) || 'class:Brimemex.Andrology.Forms.Morphology' || char(10) || 'assembly:Brimemex.Andrology' || char(10) || 'type:Form'),
  (120, 4666, 4, 1, 'Machine Interfaces', 'Machine Interfaces', 'icon:Plug'),
  (121, 120, 1, 2, 'Upload File', 'Upload File', 'icon:Upload' || char(10) || 'class:Brimemex.MachineInterface.Controls.FileUpload' || char(10) || 'assembly:Brimemex.MachineInterface' || char(10) || 'type:Control' || char(10) || 'parameter:upload-file'),
  (122, 120, 2, 2, 'Process Folder', 'Process Folder', 'icon:FolderOpen' || char(10) || 'class:Brimemex.MachineInterface.Controls.FileUpload' || char(10) || 'assembly:Brimemex.MachineInterface' || char(10) || 'type:Control' || char(10) || 'parameter:process-folder'),
  (123, 120, 3, 2, 'View Folder', 'View Folder', 'icon:Folder' || char(10) || 'class:Brimemex.MachineInterface.Controls.FileUpload' || char(10) || 'assembly:Brimemex.MachineInterface' || char(10) || 'type:Control' || char(10) || 'parameter:view-folder'),
  (124, 120, 4, 2, 'Pending Classifications', 'Pending Classifications', 'icon:Question' || char(10) || 'class:Brimemex.MachineInterface.Controls.UploadRecon' || char(10) || 'assembly:Brimemex.MachineInterface' || char(10) || 'type:Control' || char(10) || 'parameter:pending-classifications'),
  (125, 120, 5, 2, 'USB Upload', 'USB Upload', 'icon:Usb' || char(10) || 'class:Brimemex.MachineInterface.Controls.RemovableDriveUpload' || char(10) || 'assembly:Brimemex.MachineInterface' || char(10) || 'type:Control'),
  (126, 120, 6, 2, 'Interface Results', 'Interface Results', 'icon:List' || char(10) || 'class:Brimemex.MachineInterface.Controls.InterfaceResultSummary' || char(10) || 'assembly:Brimemex.MachineInterface' || char(10) || 'type:Control'),
  (130, 4666, 5, 1, 'Reports', 'Reports', 'icon:FileAlt'),
  (131, 130, 1, 2, 'Report Template', 'Report Template', 'icon:FileExcel' || char(10) || 'class:Brimemex.ReportViewer.Controls.ReportTemplateDetail' || char(10) || 'assembly:Brimemex.ReportViewer' || char(10) || 'type:Control' || char(10) || 'parameter:1'),
  (140, 4666, 6, 1, 'Affiliates', 'Affiliates', 'icon:Handshake'),
  (141, 140, 1, 2, 'Affiliate', 'Affiliate', 'icon:Eye' || char(10) || 'class:Brimemex.UserManager.Controls.AffiliateDetail' || char(10) || 'assembly:Brimemex.UserManager' || char(10) || 'type:Control' || char(10) || 'parameter:VIEW'),
  (142, 140, 2, 2, 'New Affiliate', 'New Affiliate', 'icon:Plus' || char(10) || 'class:Brimemex.UserManager.Controls.AffiliateDetail' || char(10) || 'assembly:Brimemex.UserManager' || char(10) || 'type:Control' || char(10) || 'parameter:NEW'),
  (143, 140, 3, 2, 'Document Index', 'Document Index', 'icon:Book' || char(10) || 'class:Brimemex.DocumentControl.Controls.DocumentIndexDetail' || char(10) || 'assembly:Brimemex.DocumentControl' || char(10) || 'type:Control' || char(10) || 'parameter:1'),
  (144, 106, 3, 2, 'Tools', 'Tools', 'icon:Wrench' || char(10) || 'class:Brimemex.Core.Controls.Tools' || char(10) || 'assembly:Brimemex.Core' || char(10) || 'type:Control'),
  (145, 106, 4, 2, 'System Settings', 'System Settings', 'icon:Cogs' || char(10) || 'class:Brimemex.Core.Controls.SystemSettings' || char(10) || 'assembly:Brimemex.Core' || char(10) || 'type:Control'),
  (146, 106, 5, 2, 'Data Import', 'Data Import', 'icon:Database' || char(10) || 'class:Brimemex.DataImport.Forms.DataImport' || char(10) || 'assembly:Brimemex.DataImport' || char(10) || 'type:Form');
INSERT INTO ApiTabPermissions (TabID, RoleID)
VALUES (109, 2), (110, 2), (111, 2), (112, 2), (113, 2), (114, 2), (115, 2), (116, 2), (117, 2), (118, 2), (119, 2), (120, 2), (121, 2), (122, 2), (123, 2), (124, 2), (125, 2), (126, 2), (130, 2), (131, 2), (140, 2), (141, 2), (142, 2), (143, 2), (144, 1), (145, 1), (146, 1);
COMMIT;
