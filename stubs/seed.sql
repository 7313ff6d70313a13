-- Seed data for the SQLite replacement of SQL Server: one runnable company (stands in for the maker's
-- production data). Apply after the schema:
--   sqlite3 brimemex.db < Brimemex.Core/Database/schema.sql
--   sqlite3 brimemex.db < stubs/seed.sql
-- Login: user "admin", password "brimemex" (BCrypt hash in ApiPasswords, read by the web API replacement).
-- NOT NULL columns left out take the schema's defaults (0, '' or the current time).
PRAGMA foreign_keys = ON;
BEGIN;

-- The web API host (DotNetNuke) keeps the passwords, not Brimemex's Users table; this table stands in for it.
CREATE TABLE IF NOT EXISTS [ApiPasswords] (
  [UserName] TEXT NOT NULL PRIMARY KEY,
  [PasswordHash] TEXT NOT NULL
);

INSERT INTO Companies (CompanyID, RoleGroupID, RoleID, DisplayName, RegisteredName, SubscriptionStartDate, SubscriptionEndDate, LogoPath, SplashPath, DesktopTabEntry, WebTabEntry, GUID, AppVersion)
VALUES (1, 1, 1, 'Brimemex Demo Laboratory', 'Brimemex Demo Laboratory (Pty) Ltd', '2024-01-01 00:00:00', '2099-12-31 00:00:00', '', '', 4666, 2, 'c0a80101-0000-4000-8000-000000000001', '1.0.0');
-- A branch cloned from the demo laboratory and since closed: the target that Tools' Delete Invoices, Delete Company and
-- Remove Cloned Company name by default (To CompanyID 274, To AffiliateID 511).
INSERT INTO Companies (CompanyID, RoleGroupID, RoleID, DisplayName, RegisteredName, SubscriptionStartDate, SubscriptionEndDate, LogoPath, SplashPath, DesktopTabEntry, WebTabEntry, GUID, AppVersion)
VALUES (274, 1, 1, 'Retired Branch Laboratory', 'Retired Branch Laboratory (Pty) Ltd', '2024-01-01 00:00:00', '2024-12-31 00:00:00', '', '', 0, 0, 'c0a80101-0000-4000-8000-000000000112', '1.0.0');

INSERT INTO Affiliates (AffiliateID, Name, CompanyName, Initials, InvoicePrefix, InvoiceNumber, InvoiceNumberPattern, InvoiceNumberPadding, LabNumberPattern, LabNumberPadding, IsInvoiceDeleteAllowed, IsInvoiceMetaChangesAllowed, IsActive, LinkedUserName, CreatedAt, CreatedBy, LegacyID, LegacyName, DeprecatedID, Company_CompanyID)
VALUES (1, 'Head Office', 'Brimemex Demo Laboratory', 'HO', 'HO', 0, '''INV''yy-SEQ', 5, '''LAB''yy-SEQ', 5, 1, 1, 1, 'admin', '2024-01-01 08:00:00', 'admin', -1, 'Hugo', -1, 1);
-- The branch's affiliate, cloned from Head Office (LegacyID 1).
INSERT INTO Affiliates (AffiliateID, Name, CompanyName, Initials, InvoicePrefix, InvoiceNumber, InvoiceNumberPattern, InvoiceNumberPadding, LabNumberPattern, LabNumberPadding, IsInvoiceDeleteAllowed, IsInvoiceMetaChangesAllowed, IsActive, LinkedUserName, CreatedAt, CreatedBy, LegacyID, LegacyName, DeprecatedID, Company_CompanyID)
VALUES (511, 'Retired Branch', 'Retired Branch Laboratory', 'RB', 'RB', 0, '''INV''yy-SEQ', 5, '''LAB''yy-SEQ', 5, 1, 1, 1, '', '2024-01-01 08:00:00', 'admin', 1, '', -1, 274);

INSERT INTO Laboratories (LaboratoryID, IsAgronomical, IsHorticultural) VALUES (1, 1, 1);

INSERT INTO Clients (ClientID, ClientNumber, CompanyName, TradingAs, TaxNumber, TaxDescription, IsTaxApplicable, Language, IsActive, Currency, ShowPricesOnReport, CreatedAt, CreatedBy, LegacyID, DeprecatedID, Company_CompanyID, Laboratory_LaboratoryID, Tags)
VALUES
  (1, 'C0001', 'Highveld Farms', 'Highveld Farms', '4000000001', 'VAT', 1, 1, 1, 'ZAR', 1, '2024-01-02 09:00:00', 'admin', -1, -1, 1, 1, 'Client'),
  (2, 'C0002', 'Karoo Water Board', 'Karoo Water', '4000000002', 'VAT', 1, 1, 1, 'ZAR', 1, '2024-01-03 09:00:00', 'admin', -1, -1, 1, 1, 'Client'),
  (3, 'C0003', 'Boland Stud', 'Boland Stud', '4000000003', 'VAT', 1, 1, 1, 'ZAR', 1, '2024-01-04 09:00:00', 'admin', -1, -1, 1, NULL, 'Client'),
  (4, 'C0001', 'Highveld Farms', 'Highveld Farms', '4000000001', 'VAT', 1, 1, 1, 'ZAR', 1, '2024-01-02 09:00:00', 'admin', 1, -1, 274, 1, 'Client');

INSERT INTO Addresses (Description, Line1, Line2, Area, AreaCode, Country, Province, IsPrimary, Latitude, Longitude, LegacyID, Company_CompanyID, Client_ClientID)
VALUES
  ('Physical', '12 Main Road', 'Bronkhorstspruit', 'Gauteng', '1020', 'South Africa', 'Gauteng', 1, -25.81, 28.74, -1, 1, 1),
  ('Physical', '1 Dam Street', 'Beaufort West', 'Karoo', '6970', 'South Africa', 'Western Cape', 1, -32.35, 22.58, -1, 1, 2),
  ('Physical', 'Farm Rustig', 'Paarl', 'Boland', '7646', 'South Africa', 'Western Cape', 1, -33.73, 18.96, -1, 1, 3),
  ('Physical', '12 Main Road', 'Bronkhorstspruit', 'Gauteng', '1020', 'South Africa', 'Gauteng', 1, -25.81, 28.74, 1, 274, 4);

INSERT INTO Contacts (ContactID, Description, FirstName, Surname, Title, Role, IsActive, LegacyID, Rank, UserID, Company_CompanyID, Client_ClientID, Affiliate_AffiliateID)
VALUES
  (1, 'Farm manager', 'Pieter', 'Botha', 'Mr', 'Manager', 1, -1, 0, -1, 1, 1, NULL),
  (2, 'Water quality', 'Thandi', 'Nkosi', 'Ms', 'Chemist', 1, -1, 0, -1, 1, 2, NULL),
  (3, 'Stud owner', 'Anna', 'de Villiers', 'Mrs', 'Owner', 1, -1, 0, -1, 1, 3, NULL),
  (4, 'Laboratory', 'Sipho', 'Dlamini', 'Mr', 'Analyst', 1, -1, 0, -1, 1, NULL, 1);

-- CommunicationType 0 is e-mail.
INSERT INTO NotificationProfiles (CommunicationType, NumberOrAddress, IsActive, Company_CompanyID, Contact_ContactID)
VALUES
  (0, 'pieter@highveld.example', 1, 1, 1),
  (0, 'thandi@karoowater.example', 1, 1, 2),
  (0, 'anna@bolandstud.example', 1, 1, 3),
  (0, 'lab@brimemex.example', 1, 1, 4);

-- The maker's developer account (its address opens System Settings' JSON and Company tabs).
INSERT INTO Users (UserID, UserName, FirstName, LastName, DisplayName, Email, MobileNumber, CompanyCode, IsPublic, IsEnterprise, IsDesktopUser, AssignedRoles, VisibleGroups, IsActive, IsAuthenticated, IsBillableItemsVisible, DNNUserID, CreatedAt, CreatedBy, Company_CompanyID)
VALUES (1, 'admin', 'Demo', 'Administrator', 'Demo Administrator', 'devadmin@devteam.example', '+27000000000', 1, 0, 1, 1, 'Administrators,Desktop Users,System Administrators', '', 1, 1, 1, 1, '2024-01-01 08:00:00', 'seed', 1);

-- Password "brimemex".
INSERT INTO ApiPasswords (UserName, PasswordHash) VALUES ('admin', '$2a$10$LrWBfzGAjP6OEUcIu8EF6utjE7fgkyJ7tMQgos47g3KMhpk/RDyO6');

-- Developer: the client and affiliate of lab reports made from interface results, whose values sync by lab number;
-- PopulateLabResultFactList makes a lab report's Resync also fill rpt.LabResultFact.
-- TransactionCapture: the company and document that Transaction Capture adds its lines to.
INSERT INTO Settings (SettingID, MapCenterLatitude, MapCenterLongitude, MapZoom, LandingPage, DateFormat, DecimalPrecision, HighlightColour, TransactionColumns,
  InvoiceNumber, InvoiceNumberPattern, InvoiceNumberPadding, LabNumber, LabNumberPattern, LabNumberPadding, ClientNumber, ClientNumberPattern,
  InvoiceTemplate, LabTemplate, DefaultTemplate, TaxDescription, TaxRate, StatementThreshold, FinancialYearEnd, FromEmailAddress, InvoiceEmailFrom, EmailSubject,
  IsQuantityColumnVisible, IsBillableItemsVisible, IsLaboratoryServicesVisible, IsSubjectsVisible, IsStrawsVisible, IsInvoicesVisibleOnClientProfile, IsStatementVisibleOnClientProfile,
  UIDPattern, UIDPatternPadding, MaximumOpenTasks, OpenTaskThreshold, Developer, Company_CompanyID, DefaultAffiliate_AffiliateID)
VALUES (1, -25.7461, 28.1881, 8, '', 'yyyy/MM/dd', 2, '0,136,204',
  '[{"TransactionCode":"INV","ColumnDefinitions":[],"SortColumn":"TransactionDate","SortDirection":"DESC"}]',
  1, '''INV''yy-SEQ', 5, 1, '''LAB''yy-SEQ', 5, 3, '''C''SEQ',
  'Invoice', 'Laboratory Report', 'Invoice', 'VAT', 15, 0, 2, 'lab@brimemex.example', 'lab@brimemex.example', 'Your documents from Brimemex Demo Laboratory',
  1, 1, 1, 1, 1, 1, 1,
  'RANDOM', 3, 50, 40, '{"DefaultClientID":2,"DefaultAffiliateID":1,"InterfaceSync":"LabNumber","PopulateLabResultFactList":true,"TransactionCapture":{"CompanyID":1,"InvoiceID":2}}', 1, 1);
-- Data Import's Skuld import reads its source from the 'DataConnection' key: the older system's database on the SQL
-- Server stand-in (stubs/legacy/skuld.sql; the port is DBEndPoint's).
UPDATE Settings SET userKey = 'DataConnection', userVal = 'Server=127.0.0.1,14330;Database=Skuld' WHERE SettingID = 1;

-- Transaction types are shared by all companies; the code looks them up by Code, and by ID 7 (INV), 4-7 (statement
-- types) and 15 (LAB).
INSERT INTO TransactionTypes (TransactionTypeID, Description, Code, DisplayOrder, IsActive, IsVisible)
VALUES
  (1, 'Estimate', 'EST', 1, 1, 1),
  (2, 'Pro Forma', 'PRO', 2, 1, 1),
  (3, 'Recurring Invoice', 'REC', 3, 1, 1),
  (4, 'Payment', 'PAY', 4, 1, 1),
  (5, 'Credit Note', 'CRE', 5, 1, 1),
  (6, 'Journal', 'JOU', 6, 1, 1),
  (7, 'Invoice', 'INV', 7, 1, 1),
  (8, 'Form', 'FRM', 8, 1, 1),
  (15, 'Laboratory', 'LAB', 15, 1, 1);

INSERT INTO BillableItems (BillableItemID, Code, Description, Language, Amount, GroupCode, IsLab, InputType, UnitOfMeasure, DefaultValue, [Group], Department,
  TaxDescription, IsTaxApplicable, IsBillable, IsManualEntryAllowed, ShowOnReport, LowerLimitReference, UpperLimitReference, TestMethod, Company_CompanyID)
VALUES
  (1, 'PH', 'pH', 1, 120.00, 'WATER', 1, 'Numeric', 'pH units', '', 'Chemistry', 'Water', 'VAT', 1, 1, 1, 1, 6.5, 8.5, 'SANS 11-1', 1),
  (2, 'EC', 'Electrical conductivity', 1, 120.00, 'WATER', 1, 'Numeric', 'mS/m', '', 'Chemistry', 'Water', 'VAT', 1, 1, 1, 1, 0, 170, 'SANS 7888', 1),
  (3, 'ECOLI', 'E. coli', 1, 250.00, 'WATER', 1, 'Text', 'count/100 mL', 'Not detected', 'Microbiology', 'Water', 'VAT', 1, 1, 1, 1, 0, 0, 'SANS 9308', 1),
  (4, 'SEMEN', 'Semen evaluation', 1, 850.00, 'ANDRO', 0, 'Text', '', '', 'Andrology', 'Andrology', 'VAT', 1, 1, 1, 1, 0, 0, '', 1),
  (5, 'E1', 'Straw storage per month', 1, 1.50, 'ANDRO', 0, 'Numeric', 'straw', '', 'Andrology', 'Andrology', 'VAT', 1, 1, 1, 1, 0, 0, '', 1);

-- Sperm morphology: the Morphology tally counts the Morfologie lines of a document, one key (InterfaceCode D1-D5) per
-- line; the MORF profile adds all five.
INSERT INTO BillableItems (BillableItemID, Code, Description, Language, Amount, GroupCode, IsLab, IsProfile, InputType, UnitOfMeasure, DefaultValue, [Group], Department,
  TaxDescription, IsTaxApplicable, IsBillable, IsManualEntryAllowed, ShowOnReport, LowerLimitReference, UpperLimitReference, TestMethod, InterfaceCode, Company_CompanyID)
VALUES
  (21, 'MORF', 'Sperm morphology', 1, 0, 'ANDRO', 0, 1, 'Text', '', '', 'Andrology', 'Andrology', 'VAT', 1, 1, 1, 0, 0, 0, '', '', 1),
  (22, 'MORF-N', 'Normal sperm', 1, 0, 'ANDRO', 0, 0, 'Numeric', 'count', '0', 'Morfologie', 'Andrology', 'VAT', 1, 1, 1, 1, 0, 0, '', 'D1', 1),
  (23, 'MORF-H', 'Head defects', 1, 0, 'ANDRO', 0, 0, 'Numeric', 'count', '0', 'Morfologie', 'Andrology', 'VAT', 1, 1, 1, 1, 0, 0, '', 'D2', 1),
  (24, 'MORF-M', 'Midpiece defects', 1, 0, 'ANDRO', 0, 0, 'Numeric', 'count', '0', 'Morfologie', 'Andrology', 'VAT', 1, 1, 1, 1, 0, 0, '', 'D3', 1),
  (25, 'MORF-T', 'Tail defects', 1, 0, 'ANDRO', 0, 0, 'Numeric', 'count', '0', 'Morfologie', 'Andrology', 'VAT', 1, 1, 1, 1, 0, 0, '', 'D4', 1),
  (26, 'MORF-D', 'Cytoplasmic droplets', 1, 0, 'ANDRO', 0, 0, 'Numeric', 'count', '0', 'Morfologie', 'Andrology', 'VAT', 1, 1, 1, 1, 0, 0, '', 'D5', 1);
INSERT INTO ProfileItems (ChildItemReferenceID, DisplayOrder, Quantity, Description, CreatedBy, BillableItem_BillableItemID)
VALUES (22, 1, 1, 'Normal sperm', 'seed', 21), (23, 2, 1, 'Head defects', 'seed', 21), (24, 3, 1, 'Midpiece defects', 'seed', 21),
  (25, 4, 1, 'Tail defects', 'seed', 21), (26, 5, 1, 'Cytoplasmic droplets', 'seed', 21);

INSERT INTO ReportTemplates (ReportTemplateID, Description, Extension, Language, GUID, Path, FormName, TokenRow, DataRow, IsActive, Version, CreatedAt, CreatedBy, UpdatedAt, UpdatedBy, Company_CompanyID)
VALUES (1, 'Laboratory Report', 0, 1, 'c0a80101-0000-4000-8000-0000000000a1', 'templates/laboratory-report.xlsx', 'Water Analysis', 1, 2, 1, 1, '2024-01-01 08:00:00', 'seed', '2024-01-01 08:00:00', 'seed', 1);

-- The laboratory template: a LAB (type 15) invoice marked IsTemplate with one line per test; an invoice; two lab
-- reports with results (the explorer's LAB list), an estimate (EST, pro forma), a hidden invoice (HID) and an invoice
-- template (TEM).
INSERT INTO Invoices (InvoiceID, TransactionDate, InvoiceNumber, InvoiceCreatedAt, TaxDescription, IsTaxApplicable, TaxRate, CreatedBy, CreatedAt,
  Description, ReportName, IsTemplate, IsVisible, LegacyTransactionID, LegacyID, LegacyAgeAnalysisID, InvoiceNumberNumeric,
  Affiliate_AffiliateID, Client_ClientID, Company_CompanyID, TransactionType_TransactionTypeID)
VALUES
  (1, '2024-02-01 00:00:00', 'LAB-TEMPLATE', '2024-02-01 08:00:00', 'VAT', 1, 15, 'admin', '2024-02-01 08:00:00',
   'Water analysis template', 'Water Analysis', 1, 1, -1, -1, -1, 0, 1, 2, 1, 15),
  (2, '2024-02-05 00:00:00', 'INV24-00001', '2024-02-05 08:00:00', 'VAT', 1, 15, 'admin', '2024-02-05 08:00:00',
   'Semen evaluation', '', 0, 1, -1, -1, -1, 1, 1, 3, 1, 7),
  (3, '2024-03-04 00:00:00', 'LAB24-00001', '2024-03-04 08:00:00', 'VAT', 1, 15, 'admin', '2024-03-04 08:00:00',
   'Dam inlet water sample', 'Water Analysis', 0, 1, -1, -1, -1, 1, 1, 2, 1, 15),
  (4, '2024-03-11 00:00:00', 'LAB24-00002', '2024-03-11 08:00:00', 'VAT', 1, 15, 'admin', '2024-03-11 08:00:00',
   'Reservoir water sample', 'Water Analysis', 0, 1, -1, -1, -1, 2, 1, 2, 1, 15),
  (5, '2024-02-20 00:00:00', 'EST24-00001', '2024-02-20 08:00:00', 'VAT', 1, 15, 'admin', '2024-02-20 08:00:00',
   'Straw storage estimate', '', 0, 1, -1, -1, -1, 1, 1, 1, 1, 1),
  (6, '2024-01-15 00:00:00', 'INV24-00000', '2024-01-15 08:00:00', 'VAT', 1, 15, 'admin', '2024-01-15 08:00:00',
   'Straw storage, cancelled', '', 0, 0, -1, -1, -1, 0, 1, 3, 1, 7),
  (7, '2024-01-10 00:00:00', 'INV-TEMPLATE', '2024-01-10 08:00:00', 'VAT', 1, 15, 'admin', '2024-01-10 08:00:00',
   'Straw storage template', '', 1, 1, -1, -1, -1, 0, 1, 3, 1, 7);
UPDATE Invoices SET Subtotal = 850, Tax = 127.5, Total = 977.5 WHERE InvoiceID = 2;
UPDATE Invoices SET Subtotal = 490, Tax = 73.5, Total = 563.5 WHERE InvoiceID IN (3, 4);
UPDATE Invoices SET Subtotal = 150, Tax = 22.5, Total = 172.5, IsProforma = 1 WHERE InvoiceID = 5;
UPDATE Invoices SET Subtotal = 300, Tax = 45, Total = 345 WHERE InvoiceID = 6;
UPDATE Invoices SET Subtotal = 1.5, Tax = 0.23, Total = 1.73 WHERE InvoiceID = 7;
-- The branch's documents: two laboratory reports (LAB) and an invoice.
INSERT INTO Invoices (InvoiceID, TransactionDate, InvoiceNumber, InvoiceCreatedAt, TaxDescription, IsTaxApplicable, TaxRate, CreatedBy, CreatedAt,
  Description, ReportName, IsTemplate, IsVisible, LegacyTransactionID, LegacyID, LegacyAgeAnalysisID, InvoiceNumberNumeric,
  Affiliate_AffiliateID, Client_ClientID, Company_CompanyID, TransactionType_TransactionTypeID)
VALUES
  (13, '2024-03-01 00:00:00', 'LAB24-00001', '2024-03-01 08:00:00', 'VAT', 1, 15, 'admin', '2024-03-01 08:00:00',
   'Borehole water', 'Water Analysis', 0, 1, -1, -1, -1, 1, 511, 4, 274, 15),
  (14, '2024-03-08 00:00:00', 'LAB24-00002', '2024-03-08 08:00:00', 'VAT', 1, 15, 'admin', '2024-03-08 08:00:00',
   'Dam water', 'Water Analysis', 0, 1, -1, -1, -1, 2, 511, 4, 274, 15),
  (15, '2024-03-31 00:00:00', 'INV24-00001', '2024-03-31 08:00:00', 'VAT', 1, 15, 'admin', '2024-03-31 08:00:00',
   'Water analyses, March', '', 0, 1, -1, -1, -1, 1, 511, 4, 274, 7);

INSERT INTO Transactions (Quantity, Description, BillableItemCode, TaxDescription, IsTaxApplicable, UnitPrice, Total, TotalIncTax, Value, UnitOfMeasure,
  [Group], Department, InputType, ShowOnReport, IsManualEntryAllowed, DisplayOrder, LowerLimitReference, UpperLimitReference, CreatedAt, CreatedBy, LegacyTransactionID,
  Affiliate_AffiliateID, BillableItem_BillableItemID, Client_ClientID, Company_CompanyID, Invoice_InvoiceID, TransactionType_TransactionTypeID)
VALUES
  (1, 'pH', 'PH', 'VAT', 1, 120, 120, 138, '', 'pH units', 'Chemistry', 'Water', 'Numeric', 1, 1, 1, 6.5, 8.5, '2024-02-01 08:00:00', 'admin', -1, 1, 1, 2, 1, 1, 15),
  (1, 'Electrical conductivity', 'EC', 'VAT', 1, 120, 120, 138, '', 'mS/m', 'Chemistry', 'Water', 'Numeric', 1, 1, 2, 0, 170, '2024-02-01 08:00:00', 'admin', -1, 1, 2, 2, 1, 1, 15),
  (1, 'E. coli', 'ECOLI', 'VAT', 1, 250, 250, 287.5, 'Not detected', 'count/100 mL', 'Microbiology', 'Water', 'Text', 1, 1, 3, 0, 0, '2024-02-01 08:00:00', 'admin', -1, 1, 3, 2, 1, 1, 15),
  (1, 'Semen evaluation', 'SEMEN', 'VAT', 1, 850, 850, 977.5, '', '', 'Andrology', 'Andrology', 'Text', 1, 1, 1, 0, 0, '2024-02-05 08:00:00', 'admin', -1, 1, 4, 3, 1, 2, 7),
  (1, 'pH', 'PH', 'VAT', 1, 120, 120, 138, '7.2', 'pH units', 'Chemistry', 'Water', 'Numeric', 1, 1, 1, 6.5, 8.5, '2024-03-04 08:00:00', 'admin', -1, 1, 1, 2, 1, 3, 15),
  (1, 'Electrical conductivity', 'EC', 'VAT', 1, 120, 120, 138, '45', 'mS/m', 'Chemistry', 'Water', 'Numeric', 1, 1, 2, 0, 170, '2024-03-04 08:00:00', 'admin', -1, 1, 2, 2, 1, 3, 15),
  (1, 'E. coli', 'ECOLI', 'VAT', 1, 250, 250, 287.5, '0', 'count/100 mL', 'Microbiology', 'Water', 'Text', 1, 1, 3, 0, 0, '2024-03-04 08:00:00', 'admin', -1, 1, 3, 2, 1, 3, 15),
  (1, 'pH', 'PH', 'VAT', 1, 120, 120, 138, '6.9', 'pH units', 'Chemistry', 'Water', 'Numeric', 1, 1, 1, 6.5, 8.5, '2024-03-11 08:00:00', 'admin', -1, 1, 1, 2, 1, 4, 15),
  (1, 'Electrical conductivity', 'EC', 'VAT', 1, 120, 120, 138, '<0.5', 'mS/m', 'Chemistry', 'Water', 'Numeric', 1, 1, 2, 0, 170, '2024-03-11 08:00:00', 'admin', -1, 1, 2, 2, 1, 4, 15),
  (1, 'E. coli', 'ECOLI', 'VAT', 1, 250, 250, 287.5, '12', 'count/100 mL', 'Microbiology', 'Water', 'Text', 1, 1, 3, 0, 0, '2024-03-11 08:00:00', 'admin', -1, 1, 3, 2, 1, 4, 15),
  (100, 'Straw storage per month', 'E1', 'VAT', 1, 1.5, 150, 172.5, '', 'straw', 'Andrology', 'Andrology', 'Numeric', 1, 1, 1, 0, 0, '2024-02-20 08:00:00', 'admin', -1, 1, 5, 1, 1, 5, 1),
  (200, 'Straw storage per month', 'E1', 'VAT', 1, 1.5, 300, 345, '', 'straw', 'Andrology', 'Andrology', 'Numeric', 1, 1, 1, 0, 0, '2024-01-15 08:00:00', 'admin', -1, 1, 5, 3, 1, 6, 7),
  (1, 'Straw storage per month', 'E1', 'VAT', 1, 1.5, 1.5, 1.73, '', 'straw', 'Andrology', 'Andrology', 'Numeric', 1, 1, 1, 0, 0, '2024-01-10 08:00:00', 'admin', -1, 1, 5, 3, 1, 7, 7),
  (1, 'pH', 'PH', 'VAT', 1, 120, 120, 138, '7.2', 'pH units', 'Chemistry', 'Water', 'Numeric', 1, 1, 1, 6.5, 8.5, '2024-03-01 08:00:00', 'admin', -1, 511, NULL, 4, 274, 13, 15),
  (1, 'pH', 'PH', 'VAT', 1, 120, 120, 138, '6.9', 'pH units', 'Chemistry', 'Water', 'Numeric', 1, 1, 1, 6.5, 8.5, '2024-03-08 08:00:00', 'admin', -1, 511, NULL, 4, 274, 14, 15),
  (2, 'pH', 'PH', 'VAT', 1, 120, 240, 276, '', 'pH units', 'Chemistry', 'Water', 'Numeric', 1, 1, 1, 0, 0, '2024-03-31 08:00:00', 'admin', -1, 511, NULL, 4, 274, 15, 7);
-- The template's instrument tests: the code a machine result carries for each (Interface Results matches templates by it).
UPDATE Transactions SET InterfaceCode = 'pH' WHERE Invoice_InvoiceID = 1 AND BillableItemCode = 'PH';
UPDATE Transactions SET InterfaceCode = 'EC' WHERE Invoice_InvoiceID = 1 AND BillableItemCode = 'EC';

-- GUI phrases (IsGUIEnabled) and the report dictionary (IsReportEnabled) in English (Language 1).
INSERT INTO Localizations (Language, Token, Phrase, IsGUIEnabled, IsReportEnabled, IsAppEnabled, Position, Company_CompanyID)
VALUES
  (1, 'Clients', 'Clients', 1, 0, 0, 1, 1),
  (1, 'Transactions', 'Transactions', 1, 0, 0, 2, 1),
  (1, 'Laboratory', 'Laboratory', 1, 0, 0, 3, 1),
  (1, 'Client', 'Client', 0, 0, 1, 4, 1),
  (1, 'EMAILSUBJECT', 'Documents from Brimemex Demo Laboratory', 0, 1, 0, 10, 1),
  (1, 'EMAILBODY', '<p>Dear client,</p><p>*|BODY|*</p><p><a href="*|STATEMENTLINK|*">*|STATEMENTLINKTEXT|*</a> (R *|TOTALOWING|*)</p>', 0, 1, 0, 11, 1),
  (1, 'EMAILCUSTOMBODY', '', 0, 1, 0, 12, 1),
  (1, 'INVOICEBUTTON', '<a href="*|INVOICELINK|*">*|INVOICELINKTEXT|*</a>', 0, 1, 0, 13, 1),
  (1, 'INVOICELINKTEXT', 'View invoice', 0, 1, 0, 14, 1),
  (1, 'STATEMENTLINKTEXT', 'View statement', 0, 1, 0, 15, 1),
  (1, 'INV_EMAIL_SUBJECT', 'Invoice from Brimemex Demo Laboratory', 0, 1, 0, 16, 1),
  (1, 'INV_EMAIL_TEMPLATE', '<p>Dear client,</p><p>Please find your invoice attached.</p>', 0, 1, 0, 17, 1),
  (1, 'EST_EMAIL_SUBJECT', 'Estimate from Brimemex Demo Laboratory', 0, 1, 0, 18, 1),
  (1, 'EST_EMAIL_TEMPLATE', '<p>Dear client,</p><p>Please find your estimate attached.</p>', 0, 1, 0, 19, 1),
  (1, 'LAB_EMAIL_SUBJECT', 'Laboratory report from Brimemex Demo Laboratory', 0, 1, 0, 20, 1),
  (1, 'LAB_EMAIL_TEMPLATE', '<p>Dear client,</p><p>Please find your laboratory report attached.</p>', 0, 1, 0, 21, 1),
  (0, 'Clients', 'Kliënte', 1, 0, 0, 1, 1),
  (0, 'INVOICELINKTEXT', 'Sien faktuur', 0, 1, 0, 14, 1);

-- The statement run's cover letter for English clients not in collections (Category 26, NoCollectionsAction).
INSERT INTO CoverLetters (Language, Category, HTML, Affiliate_AffiliateID, Company_CompanyID)
VALUES (1, 26, 'Your statement for this month is ready.', 1, 1);

-- What the web API's statement calculation (statement/calculate/1/1/1/Admin User/2024-06-30/30) leaves for
-- affiliate 1: its batch and Boland Stud's aged balance, the invoice of 977.50 over 120 days old.
INSERT INTO Batches (BatchID, IsStatement, Description, CreatedAt, CreatedBy, BatchReference, Affiliate_AffiliateID, Company_CompanyID)
VALUES (1, 1, 'Statements 2024-06-30', '2024-06-30 08:00:00', 'Admin User', '1/1/1/Admin User/2024-06-30/30', 1, 1);
INSERT INTO AgeAnalysis (OneTwentyPlus, TotalAmount, DateUpdated, CreatedBy, LastPaymentDate, BalanceCarried, IsStatementRequired, Language, StatementDate,
  DisplayOneTwentyPlus, CreatedByUserID, LastTransactionDate, Affiliate_AffiliateID, Batch_BatchID, Client_ClientID, Company_CompanyID)
VALUES (977.5, 977.5, '2024-06-30 08:00:00', 'Admin User', '0001-01-01 00:00:00', 977.5, 1, 1, '2024-06-30 00:00:00', 977.5, 1, '2024-02-05 00:00:00', 1, 1, 3, 1);

-- Sites tree of the transactions explorer (root level: ParentKey 7c6c0c4e-...).
INSERT INTO Dropdowns (Description, Value, [Group], [Key], ParentKey, RootKey, IsMobile, CreatedAt, CreatedBy, DisplayOrder, Company_CompanyID)
VALUES
  ('Karoo Water Board', 'C0002', 'Sites', 'site-karoo', '7c6c0c4e-dfe7-45bc-a364-8b7b73efad15', 'site-karoo', 1, '2024-01-05 08:00:00', 'seed', 1, 1),
  ('Dam inlet', 'INLET', 'Sites', 'site-karoo-inlet', 'site-karoo', 'site-karoo', 1, '2024-01-05 08:00:00', 'seed', 1, 1),
  ('Reservoir', 'RES', 'Sites', 'site-karoo-res', 'site-karoo', 'site-karoo', 1, '2024-01-05 08:00:00', 'seed', 2, 1),
  ('Sample type', 'Water', 'SampleTypes', 'sample-water', 'sample-types', 'sample-types', 0, '2024-01-05 08:00:00', 'seed', 1, 1),
  ('Sample type', 'Soil', 'SampleTypes', 'sample-soil', 'sample-types', 'sample-types', 0, '2024-01-05 08:00:00', 'seed', 2, 1);

-- Andrology: species, breeds, genders, a group, animals and their straws.
INSERT INTO Species (SpecieID, Description, Code, StorageCost, Company_CompanyID) VALUES (1, 'Bovine', 'BOV', 1.50, 1);
INSERT INTO Breeds (BreedID, Description, Code, StorageCost, LegacyID, Company_CompanyID, Specie_SpecieID) VALUES (1, 'Bonsmara', 'BON', 1.50, -1, 1, 1), (2, 'Nguni', 'NGU', 1.50, -1, 1, 1);
INSERT INTO Genders (GenderID, Description, Code, Company_CompanyID) VALUES (1, 'Bull', 'M', 1), (2, 'Cow', 'F', 1);
INSERT INTO Groups (GroupID, Description, CreatedAt, CreatedBy, IsVisible, IsActive, Company_CompanyID) VALUES (1, 'Stud bulls', '2024-01-06 08:00:00', 'seed', 1, 1, 1);
INSERT INTO StorageCodes (Code, Description, Company_CompanyID) VALUES ('B', 'Billable', 1), ('T', 'Temporary', 1), ('K', 'Client', 1);

INSERT INTO Subjects (SubjectID, Name, IDNumber, Age, DOB, CreatedAt, CreatedBy, LegacyID, IsVisible, IsActive, Breed_BreedID, Client_ClientID, Company_CompanyID, Gender_GenderID, Group_GroupID, Specie_SpecieID)
VALUES
  (1, 'Rustig Kaiser', 'BON-0001', 4, '2020-03-01 00:00:00', '2024-01-06 08:00:00', 'seed', -1, 1, 1, 1, 3, 1, 1, 1, 1),
  (2, 'Rustig Duke', 'BON-0002', 3, '2021-05-10 00:00:00', '2024-01-06 08:00:00', 'seed', -1, 1, 1, 1, 3, 1, 1, 1, 1),
  (3, 'Boland Ndlovu', 'NGU-0001', 5, '2019-09-20 00:00:00', '2024-01-06 08:00:00', 'seed', -1, 1, 1, 2, 3, 1, 1, 1, 1);

INSERT INTO Straws (Type, Number, Colour, CapColour, Total, InStorage, StorageLocation1, StorageLocation2, StorageLocation3, StorageCode, LegacyID, CreatedAt, CreatedBy,
  Affiliate_AffiliateID, Client_ClientID, Company_CompanyID, Subject_SubjectID)
VALUES
  ('0.25 ml', 'KAI-2024-01', 'Red', 'White', 200, 180, 'Tank 1', 'Canister 3', 'Goblet A', 'B', -1, '2024-01-10 08:00:00', 'seed', 1, 3, 1, 1),
  ('0.25 ml', 'DUK-2024-01', 'Blue', 'White', 150, 150, 'Tank 1', 'Canister 4', 'Goblet B', 'K', -1, '2024-01-12 08:00:00', 'seed', 1, 3, 1, 2),
  ('0.5 ml', 'NDL-2024-01', 'Green', 'Black', 100, 95, 'Tank 2', 'Canister 1', 'Goblet A', 'T', -1, '2024-01-15 08:00:00', 'seed', 1, 3, 1, 3);
-- Five of Ndlovu's straws went to the farm (the Straws screen's Movement tab).
INSERT INTO StrawMovements (TotalUnitsMoved, TotalUnitsLeft, StrawNumber, Notes, CreatedAt, CreatedBy, RequestedBy, Client_ClientID, Company_CompanyID, Straw_StrawID)
VALUES (5, 95, 'NDL-2024-01', 'Collected for the farm', '2024-02-01 10:00:00', 'admin', 'Anna de Villiers', 3, 1, 3);

INSERT INTO DocumentIndexes (DocumentIndexID, ParagraphNumber, Paragraph, Comments, Recurrence, RecurEvery, StartDate, EndDate, IsIncludedInSchedule, CreatedAt, CreatedBy, IsActive, Affiliate_AffiliateID, Company_CompanyID)
VALUES (1, '4.2', 'Calibration of the flame photometer', '', 'Monthly', 1, '2024-01-01 00:00:00', '2024-12-31 00:00:00', 1, '2024-01-01 08:00:00', 'seed', 1, 1, 1);

-- The client search index as the host's index/clients builds it (Brimemex.Andrology's client picker lists it).
INSERT INTO SearchIndexes (TableName, TableID, SearchText, DisplayText, IsActive, Company_CompanyID)
VALUES
  ('Clients', 1, 'C0001 Highveld Farms Highveld Farms Pieter Botha', 'Highveld Farms (C0001)', 1, 1),
  ('Clients', 2, 'C0002 Karoo Water Board Karoo Water Thandi Nkosi', 'Karoo Water Board (C0002)', 1, 1),
  ('Clients', 3, 'C0003 Boland Stud Boland Stud Anna de Villiers', 'Boland Stud (C0003)', 1, 1);

COMMIT;
