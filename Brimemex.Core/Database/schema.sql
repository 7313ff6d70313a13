-- Brimemex database schema for SQLite (the replacement for SQL Server, see stubs/SQLiteEF6).
-- One table per DbSet of Brimemex.Core.Entities.DatabaseContext, with the names EF6 gives them
-- (pluralised tables, Navigation_KeyID foreign keys); written from EF6's own store model of the
-- context. Column types are ones System.Data.SQLite reads back as the .NET type EF6 expects
-- (INT, INTEGER, BIT, DECIMAL(p,s), DATETIME, REAL, TEXT, BLOB); geography is WKT in TEXT.
-- NOT NULL columns get a DEFAULT (EF6 always writes them; the default serves hand-written SQL).
-- After the tables: the tables and views that the program's own SQL reads. SQL Server's schema-qualified
-- cfg.JsonDocuments and rpt.LabResultFact are tables literally named so, in this one file: SQL that reaches
-- SQLite names them quoted, [cfg.JsonDocuments] (unquoted, SQLite would look for an attached database "cfg";
-- attaching this same file under a second name deadlocks EF6's write transactions).
--
-- Create a database:  sqlite3 brimemex.db < Brimemex.Core/Database/schema.sql
PRAGMA foreign_keys = ON;

CREATE TABLE [Addresses] (
  [AddressID] INTEGER PRIMARY KEY AUTOINCREMENT,
  [Description] TEXT,
  [Line1] TEXT,
  [Line2] TEXT,
  [Line3] TEXT,
  [Line4] TEXT,
  [Area] TEXT,
  [AreaCode] TEXT,
  [Country] TEXT,
  [District] TEXT,
  [IsPrimary] BIT NOT NULL DEFAULT 0,
  [IsDeleted] BIT NOT NULL DEFAULT 0,
  [LegacyID] INTEGER NOT NULL DEFAULT 0,
  [Latitude] REAL NOT NULL DEFAULT 0,
  [Longitude] REAL NOT NULL DEFAULT 0,
  [Province] TEXT,
  [Company_CompanyID] INTEGER,
  [Client_ClientID] INTEGER,
  FOREIGN KEY ([Company_CompanyID]) REFERENCES [Companies] ([CompanyID]),
  FOREIGN KEY ([Client_ClientID]) REFERENCES [Clients] ([ClientID])
);
CREATE INDEX [IX_Addresses_Company_CompanyID] ON [Addresses] ([Company_CompanyID]);
CREATE INDEX [IX_Addresses_Client_ClientID] ON [Addresses] ([Client_ClientID]);

CREATE TABLE [AffiliatedGeofences] (
  [AffiliatedGeofenceID] INTEGER PRIMARY KEY AUTOINCREMENT,
  [Description] TEXT,
  [CreatedAt] DATETIME,
  [CreatedBy] TEXT,
  [IsActive] BIT NOT NULL DEFAULT 0,
  [IsDeleted] BIT NOT NULL DEFAULT 0,
  [Affiliate_AffiliateID] INTEGER,
  [Company_CompanyID] INTEGER,
  [Geofence_GeofenceID] INTEGER,
  FOREIGN KEY ([Affiliate_AffiliateID]) REFERENCES [Affiliates] ([AffiliateID]),
  FOREIGN KEY ([Company_CompanyID]) REFERENCES [Companies] ([CompanyID]),
  FOREIGN KEY ([Geofence_GeofenceID]) REFERENCES [Geofences] ([GeofenceID])
);
CREATE INDEX [IX_AffiliatedGeofences_Affiliate_AffiliateID] ON [AffiliatedGeofences] ([Affiliate_AffiliateID]);
CREATE INDEX [IX_AffiliatedGeofences_Company_CompanyID] ON [AffiliatedGeofences] ([Company_CompanyID]);
CREATE INDEX [IX_AffiliatedGeofences_Geofence_GeofenceID] ON [AffiliatedGeofences] ([Geofence_GeofenceID]);

CREATE TABLE [Affiliates] (
  [AffiliateID] INTEGER PRIMARY KEY AUTOINCREMENT,
  [Name] TEXT,
  [CompanyName] TEXT,
  [TradingAsName] TEXT,
  [Website] TEXT,
  [TaxNo] TEXT,
  [InvoicePrefix] TEXT,
  [Initials] TEXT,
  [InvoiceNumber] INTEGER NOT NULL DEFAULT 0,
  [InvoiceNumberPattern] TEXT,
  [InvoiceNumberPadding] INT NOT NULL DEFAULT 0,
  [IsNamingConventionEnabled] BIT NOT NULL DEFAULT 0,
  [LabNumberPattern] TEXT,
  [LabNumberPadding] INT NOT NULL DEFAULT 0,
  [IsLabNamingConventionEnabled] BIT NOT NULL DEFAULT 0,
  [IsInvoiceNumberChangesEnabled] BIT NOT NULL DEFAULT 0,
  [IsInvoiceDeleteAllowed] BIT NOT NULL DEFAULT 0,
  [TransactionTypesAllowedToBeDeleted] TEXT,
  [IsInvoiceMetaChangesAllowed] BIT NOT NULL DEFAULT 0,
  [CreatedAt] DATETIME,
  [CreatedBy] TEXT,
  [IsDeleted] BIT NOT NULL DEFAULT 0,
  [Notes] TEXT,
  [LegacyName] TEXT,
  [ProfileImage] BLOB,
  [IsActive] BIT NOT NULL DEFAULT 0,
  [LinkedUserName] TEXT,
  [LegacyID] INTEGER NOT NULL DEFAULT 0,
  [DeprecatedID] INTEGER NOT NULL DEFAULT 0,
  [IDCardNumber] TEXT,
  [Address_AddressID] INTEGER,
  [BankDetail_BankDetailID] INTEGER,
  [Client_ClientID] INTEGER,
  [Company_CompanyID] INTEGER,
  [Contact_ContactID] INTEGER,
  [Geofence_GeofenceID] INTEGER,
  FOREIGN KEY ([Address_AddressID]) REFERENCES [Addresses] ([AddressID]),
  FOREIGN KEY ([BankDetail_BankDetailID]) REFERENCES [BankDetails] ([BankDetailID]),
  FOREIGN KEY ([Client_ClientID]) REFERENCES [Clients] ([ClientID]),
  FOREIGN KEY ([Company_CompanyID]) REFERENCES [Companies] ([CompanyID]),
  FOREIGN KEY ([Contact_ContactID]) REFERENCES [Contacts] ([ContactID]),
  FOREIGN KEY ([Geofence_GeofenceID]) REFERENCES [Geofences] ([GeofenceID])
);
CREATE INDEX [IX_Affiliates_Address_AddressID] ON [Affiliates] ([Address_AddressID]);
CREATE INDEX [IX_Affiliates_BankDetail_BankDetailID] ON [Affiliates] ([BankDetail_BankDetailID]);
CREATE INDEX [IX_Affiliates_Client_ClientID] ON [Affiliates] ([Client_ClientID]);
CREATE INDEX [IX_Affiliates_Company_CompanyID] ON [Affiliates] ([Company_CompanyID]);
CREATE INDEX [IX_Affiliates_Contact_ContactID] ON [Affiliates] ([Contact_ContactID]);
CREATE INDEX [IX_Affiliates_Geofence_GeofenceID] ON [Affiliates] ([Geofence_GeofenceID]);

CREATE TABLE [AgeAnalysis] (
  [AgeAnalysisID] INTEGER PRIMARY KEY AUTOINCREMENT,
  [OneTwentyPlus] DECIMAL(18,2) NOT NULL DEFAULT 0,
  [NinetyToOneTwenty] DECIMAL(18,2) NOT NULL DEFAULT 0,
  [SixtyToNinety] DECIMAL(18,2) NOT NULL DEFAULT 0,
  [ThirtyToSixty] DECIMAL(18,2) NOT NULL DEFAULT 0,
  [CurrentAmount] DECIMAL(18,2) NOT NULL DEFAULT 0,
  [TotalAmount] DECIMAL(18,2) NOT NULL DEFAULT 0,
  [DateUpdated] DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  [CreatedBy] TEXT,
  [LastPaymentDate] DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  [BalanceCarried] DECIMAL(18,2) NOT NULL DEFAULT 0,
  [FirstStatementTransactionID] INTEGER NOT NULL DEFAULT 0,
  [LastStatementTransactionID] INTEGER NOT NULL DEFAULT 0,
  [IsStatementRequired] BIT NOT NULL DEFAULT 0,
  [Language] TINYINT NOT NULL DEFAULT 0,
  [StatementDate] DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  [DisplayOneTwentyPlus] DECIMAL(18,2) NOT NULL DEFAULT 0,
  [DisplayNinetyToOneTwenty] DECIMAL(18,2) NOT NULL DEFAULT 0,
  [DisplaySixtyToNinety] DECIMAL(18,2) NOT NULL DEFAULT 0,
  [DisplayThirtyToSixty] DECIMAL(18,2) NOT NULL DEFAULT 0,
  [DisplayCurrentAmount] DECIMAL(18,2) NOT NULL DEFAULT 0,
  [IsImported] BIT NOT NULL DEFAULT 0,
  [CoverLetterSeverity] TEXT,
  [CreatedByUserID] INTEGER NOT NULL DEFAULT 0,
  [LastTransactionDate] DATETIME,
  [Affiliate_AffiliateID] INTEGER,
  [Batch_BatchID] INTEGER,
  [Client_ClientID] INTEGER,
  [Company_CompanyID] INTEGER,
  [CoverLetter_CoverLetterID] INTEGER,
  FOREIGN KEY ([Affiliate_AffiliateID]) REFERENCES [Affiliates] ([AffiliateID]),
  FOREIGN KEY ([Batch_BatchID]) REFERENCES [Batches] ([BatchID]),
  FOREIGN KEY ([Client_ClientID]) REFERENCES [Clients] ([ClientID]),
  FOREIGN KEY ([Company_CompanyID]) REFERENCES [Companies] ([CompanyID]),
  FOREIGN KEY ([CoverLetter_CoverLetterID]) REFERENCES [CoverLetters] ([CoverLetterID])
);
CREATE INDEX [IX_AgeAnalysis_Affiliate_AffiliateID] ON [AgeAnalysis] ([Affiliate_AffiliateID]);
CREATE INDEX [IX_AgeAnalysis_Batch_BatchID] ON [AgeAnalysis] ([Batch_BatchID]);
CREATE INDEX [IX_AgeAnalysis_Client_ClientID] ON [AgeAnalysis] ([Client_ClientID]);
CREATE INDEX [IX_AgeAnalysis_Company_CompanyID] ON [AgeAnalysis] ([Company_CompanyID]);
CREATE INDEX [IX_AgeAnalysis_CoverLetter_CoverLetterID] ON [AgeAnalysis] ([CoverLetter_CoverLetterID]);

CREATE TABLE [Assignments] (
  [AssignmentID] INTEGER PRIMARY KEY AUTOINCREMENT,
  [AssignedAt] DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  [CreatedBy] TEXT,
  [CreatedAt] DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  [CreatedByUserID] INTEGER NOT NULL DEFAULT 0,
  [IsActive] BIT NOT NULL DEFAULT 0,
  [AssignmentTypeBefore] TINYINT NOT NULL DEFAULT 0,
  [AssignmentTypeAfter] TINYINT NOT NULL DEFAULT 0,
  [IsDeleted] BIT NOT NULL DEFAULT 0,
  [AssignedByAffiliate_AffiliateID] INTEGER,
  [AssignedToAffiliate_AffiliateID] INTEGER,
  [Company_CompanyID] INTEGER,
  [Photo_PhotoID] INTEGER,
  FOREIGN KEY ([AssignedByAffiliate_AffiliateID]) REFERENCES [Affiliates] ([AffiliateID]),
  FOREIGN KEY ([AssignedToAffiliate_AffiliateID]) REFERENCES [Affiliates] ([AffiliateID]),
  FOREIGN KEY ([Company_CompanyID]) REFERENCES [Companies] ([CompanyID]),
  FOREIGN KEY ([Photo_PhotoID]) REFERENCES [Photos] ([PhotoID])
);
CREATE INDEX [IX_Assignments_AssignedByAffiliate_AffiliateID] ON [Assignments] ([AssignedByAffiliate_AffiliateID]);
CREATE INDEX [IX_Assignments_AssignedToAffiliate_AffiliateID] ON [Assignments] ([AssignedToAffiliate_AffiliateID]);
CREATE INDEX [IX_Assignments_Company_CompanyID] ON [Assignments] ([Company_CompanyID]);
CREATE INDEX [IX_Assignments_Photo_PhotoID] ON [Assignments] ([Photo_PhotoID]);

CREATE TABLE [Attachments] (
  [AttachmentID] INTEGER PRIMARY KEY AUTOINCREMENT,
  [URL] TEXT,
  [FileName] TEXT,
  [FileExtension] TEXT,
  [FileSizeKB] DECIMAL(18,2) NOT NULL DEFAULT 0,
  [Company_CompanyID] INTEGER,
  [NotificationPayload_NotificationPayloadID] INTEGER,
  FOREIGN KEY ([Company_CompanyID]) REFERENCES [Companies] ([CompanyID]),
  FOREIGN KEY ([NotificationPayload_NotificationPayloadID]) REFERENCES [NotificationPayloads] ([NotificationPayloadID])
);
CREATE INDEX [IX_Attachments_Company_CompanyID] ON [Attachments] ([Company_CompanyID]);
CREATE INDEX [IX_Attachments_NotificationPayload_NotificationPayloadID] ON [Attachments] ([NotificationPayload_NotificationPayloadID]);

CREATE TABLE [AuditTrails] (
  [AuditTrailID] INTEGER PRIMARY KEY AUTOINCREMENT,
  [AuditCategory] TINYINT NOT NULL DEFAULT 0,
  [AuditSubCategory] TINYINT NOT NULL DEFAULT 0,
  [CreatedAt] DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  [IsPOPIField] BIT NOT NULL DEFAULT 0,
  [CreatedBy] TEXT,
  [CreatedByID] INTEGER NOT NULL DEFAULT 0,
  [Description] TEXT,
  [Detail] TEXT,
  [OldValue] TEXT,
  [NewValue] TEXT,
  [Row] TEXT,
  [EntityName] TEXT,
  [FieldType] TEXT,
  [FieldName] TEXT,
  [Company_CompanyID] INTEGER,
  FOREIGN KEY ([Company_CompanyID]) REFERENCES [Companies] ([CompanyID])
);
CREATE INDEX [IX_AuditTrails_Company_CompanyID] ON [AuditTrails] ([Company_CompanyID]);

CREATE TABLE [Automations] (
  [AutomationID] INTEGER PRIMARY KEY AUTOINCREMENT,
  [Company_CompanyID] INTEGER,
  FOREIGN KEY ([Company_CompanyID]) REFERENCES [Companies] ([CompanyID])
);
CREATE INDEX [IX_Automations_Company_CompanyID] ON [Automations] ([Company_CompanyID]);

CREATE TABLE [Backdoors] (
  [BackdoorID] INTEGER PRIMARY KEY AUTOINCREMENT
);

CREATE TABLE [BankDetails] (
  [BankDetailID] INTEGER PRIMARY KEY AUTOINCREMENT,
  [BankName] TEXT,
  [BranchName] TEXT,
  [BranchNumber] TEXT,
  [AccountHolder] TEXT,
  [AccountNumber] TEXT,
  [Company_CompanyID] INTEGER,
  FOREIGN KEY ([Company_CompanyID]) REFERENCES [Companies] ([CompanyID])
);
CREATE INDEX [IX_BankDetails_Company_CompanyID] ON [BankDetails] ([Company_CompanyID]);

CREATE TABLE [Batches] (
  [BatchID] INTEGER PRIMARY KEY AUTOINCREMENT,
  [IsInvoice] BIT NOT NULL DEFAULT 0,
  [IsStatement] BIT NOT NULL DEFAULT 0,
  [IsVisible] BIT NOT NULL DEFAULT 0,
  [Description] TEXT,
  [CreatedAt] DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  [CreatedBy] TEXT,
  [BatchReference] TEXT,
  [Affiliate_AffiliateID] INTEGER,
  [Company_CompanyID] INTEGER,
  FOREIGN KEY ([Affiliate_AffiliateID]) REFERENCES [Affiliates] ([AffiliateID]),
  FOREIGN KEY ([Company_CompanyID]) REFERENCES [Companies] ([CompanyID])
);
CREATE INDEX [IX_Batches_Affiliate_AffiliateID] ON [Batches] ([Affiliate_AffiliateID]);
CREATE INDEX [IX_Batches_Company_CompanyID] ON [Batches] ([Company_CompanyID]);

CREATE TABLE [BillableItems] (
  [BillableItemID] INTEGER PRIMARY KEY AUTOINCREMENT,
  [Code] TEXT,
  [Description] TEXT,
  [Language] TINYINT NOT NULL DEFAULT 0,
  [Amount] DECIMAL(18,2) NOT NULL DEFAULT 0,
  [AmountTier1] DECIMAL(18,2) NOT NULL DEFAULT 0,
  [AmountTier2] DECIMAL(18,2) NOT NULL DEFAULT 0,
  [AmountTier3] DECIMAL(18,2) NOT NULL DEFAULT 0,
  [AmountTier4] DECIMAL(18,2) NOT NULL DEFAULT 0,
  [AmountTier5] DECIMAL(18,2) NOT NULL DEFAULT 0,
  [IsIgnoreTieredAmount] BIT NOT NULL DEFAULT 0,
  [GroupCode] TEXT,
  [IsLab] BIT NOT NULL DEFAULT 0,
  [IsInventoryTracked] BIT NOT NULL DEFAULT 0,
  [IsJournal] BIT NOT NULL DEFAULT 0,
  [IsPayment] BIT NOT NULL DEFAULT 0,
  [IsDiscount] BIT NOT NULL DEFAULT 0,
  [IsPenalty] BIT NOT NULL DEFAULT 0,
  [IsProfile] BIT NOT NULL DEFAULT 0,
  [IsCredit] BIT NOT NULL DEFAULT 0,
  [InputType] TEXT,
  [ExcelCell] TEXT,
  [Notes] TEXT,
  [UnitOfMeasure] TEXT,
  [DefaultValue] TEXT,
  [IsCPI] BIT NOT NULL DEFAULT 0,
  [IsDeleted] BIT NOT NULL DEFAULT 0,
  [IsShowOnSummaryOnly] BIT NOT NULL DEFAULT 0,
  [Group] TEXT,
  [Department] TEXT,
  [DropdownOptions] TEXT,
  [TaxDescription] TEXT,
  [IsTaxApplicable] BIT NOT NULL DEFAULT 0,
  [IsBillable] BIT NOT NULL DEFAULT 0,
  [Custom1] TEXT,
  [Custom2] TEXT,
  [Custom3] TEXT,
  [Custom4] TEXT,
  [Custom5] TEXT,
  [FlagColor] TEXT,
  [MarkerColor] TEXT,
  [MarkerLabel] TEXT,
  [Developer] TEXT,
  [InterfaceCode] TEXT,
  [Format] TEXT,
  [Calculation] TEXT,
  [IsManualEntryAllowed] BIT NOT NULL DEFAULT 0,
  [IsLimitWarningEnabled] BIT NOT NULL DEFAULT 0,
  [IsWarningRangeEnabled] BIT NOT NULL DEFAULT 0,
  [LowerLimitWarning] DECIMAL(18,5) NOT NULL DEFAULT 0,
  [LowerLimitReference] DECIMAL(18,5) NOT NULL DEFAULT 0,
  [UpperLimitReference] DECIMAL(18,5) NOT NULL DEFAULT 0,
  [UpperLimitWarning] DECIMAL(18,5) NOT NULL DEFAULT 0,
  [WithinLimitReferencePhrase] TEXT,
  [LowerLimitReferencePhrase] TEXT,
  [UpperLimitReferencePhrase] TEXT,
  [Specification] TEXT,
  [IsWarningNotificationsEnabled] BIT NOT NULL DEFAULT 0,
  [LimitOfDetection] DECIMAL(18,5) NOT NULL DEFAULT 0,
  [MethodQuantificationLimit] DECIMAL(18,5) NOT NULL DEFAULT 0,
  [MethodDetectionLimit] DECIMAL(18,5) NOT NULL DEFAULT 0,
  [MethodDetectionLimitPhrase] TEXT,
  [TestMethod] TEXT,
  [Method] TEXT,
  [StandardMethod] TEXT,
  [Certification] TEXT,
  [Risk] TEXT,
  [ShowOnReport] BIT NOT NULL DEFAULT 0,
  [InventoryLevel] DECIMAL(18,2) NOT NULL DEFAULT 0,
  [InventoryVeryLowWarningLevel] DECIMAL(18,2) NOT NULL DEFAULT 0,
  [InventoryLowWarningLevel] DECIMAL(18,2) NOT NULL DEFAULT 0,
  [InventoryNotificationEmail] TEXT,
  [InventoryLinkedConsumable] TEXT,
  [InventoryDeductableUnit] TEXT,
  [Client_ClientID] INTEGER,
  [Company_CompanyID] INTEGER,
  FOREIGN KEY ([Client_ClientID]) REFERENCES [Clients] ([ClientID]),
  FOREIGN KEY ([Company_CompanyID]) REFERENCES [Companies] ([CompanyID])
);
CREATE INDEX [IX_BillableItems_Client_ClientID] ON [BillableItems] ([Client_ClientID]);
CREATE INDEX [IX_BillableItems_Company_CompanyID] ON [BillableItems] ([Company_CompanyID]);

CREATE TABLE [Blobs] (
  [BlobID] INTEGER PRIMARY KEY AUTOINCREMENT,
  [Description] TEXT,
  [Extension] TEXT,
  [Path] TEXT,
  [Container] TEXT,
  [CreatedAt] DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  [CreatedBy] TEXT,
  [CheckeddAt] DATETIME,
  [CheckeddBy] TEXT,
  [IsDeleted] BIT NOT NULL DEFAULT 0,
  [Client_ClientID] INTEGER,
  [Company_CompanyID] INTEGER,
  [Invoice_InvoiceID] INTEGER,
  FOREIGN KEY ([Client_ClientID]) REFERENCES [Clients] ([ClientID]),
  FOREIGN KEY ([Company_CompanyID]) REFERENCES [Companies] ([CompanyID]),
  FOREIGN KEY ([Invoice_InvoiceID]) REFERENCES [Invoices] ([InvoiceID])
);
CREATE INDEX [IX_Blobs_Client_ClientID] ON [Blobs] ([Client_ClientID]);
CREATE INDEX [IX_Blobs_Company_CompanyID] ON [Blobs] ([Company_CompanyID]);
CREATE INDEX [IX_Blobs_Invoice_InvoiceID] ON [Blobs] ([Invoice_InvoiceID]);

CREATE TABLE [Breeds] (
  [BreedID] INTEGER PRIMARY KEY AUTOINCREMENT,
  [Description] TEXT,
  [Code] TEXT,
  [IsImported] BIT NOT NULL DEFAULT 0,
  [LegacyID] INTEGER NOT NULL DEFAULT 0,
  [StorageCost] DECIMAL(18,2) NOT NULL DEFAULT 0,
  [IsDeleted] BIT NOT NULL DEFAULT 0,
  [Company_CompanyID] INTEGER,
  [Specie_SpecieID] INTEGER,
  FOREIGN KEY ([Company_CompanyID]) REFERENCES [Companies] ([CompanyID]),
  FOREIGN KEY ([Specie_SpecieID]) REFERENCES [Species] ([SpecieID])
);
CREATE INDEX [IX_Breeds_Company_CompanyID] ON [Breeds] ([Company_CompanyID]);
CREATE INDEX [IX_Breeds_Specie_SpecieID] ON [Breeds] ([Specie_SpecieID]);

CREATE TABLE [Clients] (
  [ClientID] INTEGER PRIMARY KEY AUTOINCREMENT,
  [ClientNumber] TEXT,
  [CompanyName] TEXT,
  [TradingAs] TEXT,
  [RegistrationNumber] TEXT,
  [TaxNumber] TEXT,
  [TaxDescription] TEXT,
  [IsTaxApplicable] BIT NOT NULL DEFAULT 0,
  [Language] TINYINT NOT NULL DEFAULT 0,
  [GeolocationGUID] TEXT,
  [GeolocationAt] DATETIME,
  [Classification] TEXT,
  [VarietyAgentName] TEXT,
  [LegacyID] INTEGER NOT NULL DEFAULT 0,
  [DeprecatedID] INTEGER NOT NULL DEFAULT 0,
  [CertificateNumberPattern] TEXT,
  [CertificateNumberPadding] INT NOT NULL DEFAULT 0,
  [CertificateNumber] INTEGER NOT NULL DEFAULT 0,
  [IsActive] BIT NOT NULL DEFAULT 0,
  [IsDeleted] BIT NOT NULL DEFAULT 0,
  [BillableItemTriggers] TEXT,
  [Area] TEXT,
  [OnlineUserName] TEXT,
  [InterestRate] DECIMAL(18,2) NOT NULL DEFAULT 0,
  [InterestPeriodDays] INT NOT NULL DEFAULT 0,
  [TravelFee] DECIMAL(18,2) NOT NULL DEFAULT 0,
  [FinancialAccountNumber] TEXT,
  [IsApplyPOToNewInvoices] BIT NOT NULL DEFAULT 0,
  [PurchaseOrder] TEXT,
  [POValue] DECIMAL(18,2) NOT NULL DEFAULT 0,
  [POTerm] INT NOT NULL DEFAULT 0,
  [TieredPriceList] INT NOT NULL DEFAULT 0,
  [Currency] TEXT,
  [ShowPricesOnReport] BIT NOT NULL DEFAULT 0,
  [DefaultProfileItemCode] TEXT,
  [SANSORCardNumber] TEXT,
  [SADCCardNumber] TEXT,
  [IsSADC] BIT NOT NULL DEFAULT 0,
  [IsOECD] BIT NOT NULL DEFAULT 0,
  [IsPhytosanitary] BIT NOT NULL DEFAULT 0,
  [IsHorticulture] BIT NOT NULL DEFAULT 0,
  [IsForage] BIT NOT NULL DEFAULT 0,
  [IsAgronomy] BIT NOT NULL DEFAULT 0,
  [SamplingEvaluationAt] DATETIME,
  [CPIPercentage] DECIMAL(18,2) NOT NULL DEFAULT 0,
  [CPICumulativePercentage] DECIMAL(18,2) NOT NULL DEFAULT 0,
  [CPIBaseDate] DATETIME,
  [CPIUpdatedDate] DATETIME,
  [IncludeOutstandingPaymentAlert] BIT NOT NULL DEFAULT 0,
  [CreatedAt] DATETIME,
  [CreatedBy] TEXT,
  [PaymentTerms] TEXT,
  [Tags] TEXT,
  [Notes] TEXT,
  [Company_CompanyID] INTEGER,
  [Laboratory_LaboratoryID] INTEGER,
  [LinkedClient_ClientID] INTEGER,
  FOREIGN KEY ([Company_CompanyID]) REFERENCES [Companies] ([CompanyID]),
  FOREIGN KEY ([Laboratory_LaboratoryID]) REFERENCES [Laboratories] ([LaboratoryID]),
  FOREIGN KEY ([LinkedClient_ClientID]) REFERENCES [Clients] ([ClientID])
);
CREATE INDEX [IX_Clients_Company_CompanyID] ON [Clients] ([Company_CompanyID]);
CREATE INDEX [IX_Clients_Laboratory_LaboratoryID] ON [Clients] ([Laboratory_LaboratoryID]);
CREATE INDEX [IX_Clients_LinkedClient_ClientID] ON [Clients] ([LinkedClient_ClientID]);

CREATE TABLE [Companies] (
  [CompanyID] INTEGER PRIMARY KEY AUTOINCREMENT,
  [RoleGroupID] INTEGER NOT NULL DEFAULT 0,
  [RoleID] INTEGER NOT NULL DEFAULT 0,
  [DisplayName] TEXT,
  [RegisteredName] TEXT,
  [SubscriptionStartDate] DATETIME,
  [SubscriptionEndDate] DATETIME,
  [LogoPath] TEXT,
  [SplashPath] TEXT,
  [DesktopTabEntry] INT NOT NULL DEFAULT 0,
  [WebTabEntry] INT NOT NULL DEFAULT 0,
  [LicenseKey] TEXT,
  [GUID] TEXT,
  [AppVersion] TEXT,
  [SMSCreditsUsed] INT NOT NULL DEFAULT 0
);

CREATE TABLE [Contacts] (
  [ContactID] INTEGER PRIMARY KEY AUTOINCREMENT,
  [Description] TEXT,
  [CommunicationCategory] TINYINT NOT NULL DEFAULT 0,
  [FirstName] TEXT,
  [Initials] TEXT,
  [Surname] TEXT,
  [Title] TEXT,
  [NickName] TEXT,
  [IDNumber] TEXT,
  [DOB] DATETIME,
  [Role] TEXT,
  [Shift] TINYINT NOT NULL DEFAULT 0,
  [Notes] TEXT,
  [Rank] INTEGER NOT NULL DEFAULT 0,
  [UserID] INTEGER NOT NULL DEFAULT 0,
  [CustomBoolean1] BIT NOT NULL DEFAULT 0,
  [CustomBoolean2] BIT NOT NULL DEFAULT 0,
  [CustomBoolean3] BIT NOT NULL DEFAULT 0,
  [CustomBoolean4] BIT NOT NULL DEFAULT 0,
  [IsActive] BIT NOT NULL DEFAULT 0,
  [IsDeleted] BIT NOT NULL DEFAULT 0,
  [LegacyID] INTEGER NOT NULL DEFAULT 0,
  [ProfileImage] BLOB,
  [Company_CompanyID] INTEGER,
  [Client_ClientID] INTEGER,
  [Affiliate_AffiliateID] INTEGER,
  FOREIGN KEY ([Company_CompanyID]) REFERENCES [Companies] ([CompanyID]),
  FOREIGN KEY ([Client_ClientID]) REFERENCES [Clients] ([ClientID]),
  FOREIGN KEY ([Affiliate_AffiliateID]) REFERENCES [Affiliates] ([AffiliateID])
);
CREATE INDEX [IX_Contacts_Company_CompanyID] ON [Contacts] ([Company_CompanyID]);
CREATE INDEX [IX_Contacts_Client_ClientID] ON [Contacts] ([Client_ClientID]);
CREATE INDEX [IX_Contacts_Affiliate_AffiliateID] ON [Contacts] ([Affiliate_AffiliateID]);

CREATE TABLE [ContractIndexes] (
  [ContractIndexID] INTEGER PRIMARY KEY AUTOINCREMENT,
  [NotApplicable] BIT NOT NULL DEFAULT 0,
  [IsNonComplaince] BIT NOT NULL DEFAULT 0,
  [IsComplaince] BIT NOT NULL DEFAULT 0,
  [NonComplianceCategorisation] TEXT,
  [FindingsOrRemarks] TEXT,
  [CreatedAt] DATETIME,
  [CreatedBy] TEXT,
  [IsDeleted] BIT NOT NULL DEFAULT 0,
  [IsActive] BIT NOT NULL DEFAULT 0,
  [Company_CompanyID] INTEGER,
  [Contract_ContractID] INTEGER,
  [DocumentIndex_DocumentIndexID] INTEGER,
  FOREIGN KEY ([Company_CompanyID]) REFERENCES [Companies] ([CompanyID]),
  FOREIGN KEY ([Contract_ContractID]) REFERENCES [Contracts] ([ContractID]),
  FOREIGN KEY ([DocumentIndex_DocumentIndexID]) REFERENCES [DocumentIndexes] ([DocumentIndexID])
);
CREATE INDEX [IX_ContractIndexes_Company_CompanyID] ON [ContractIndexes] ([Company_CompanyID]);
CREATE INDEX [IX_ContractIndexes_Contract_ContractID] ON [ContractIndexes] ([Contract_ContractID]);
CREATE INDEX [IX_ContractIndexes_DocumentIndex_DocumentIndexID] ON [ContractIndexes] ([DocumentIndex_DocumentIndexID]);

CREATE TABLE [Contracts] (
  [ContractID] INTEGER PRIMARY KEY AUTOINCREMENT,
  [Description] TEXT,
  [IsActive] BIT NOT NULL DEFAULT 0,
  [CreatedAt] DATETIME,
  [CreatedBy] TEXT,
  [IsDeleted] BIT NOT NULL DEFAULT 0,
  [Affiliate_AffiliateID] INTEGER,
  [Company_CompanyID] INTEGER,
  FOREIGN KEY ([Affiliate_AffiliateID]) REFERENCES [Affiliates] ([AffiliateID]),
  FOREIGN KEY ([Company_CompanyID]) REFERENCES [Companies] ([CompanyID])
);
CREATE INDEX [IX_Contracts_Affiliate_AffiliateID] ON [Contracts] ([Affiliate_AffiliateID]);
CREATE INDEX [IX_Contracts_Company_CompanyID] ON [Contracts] ([Company_CompanyID]);

CREATE TABLE [CoverLetters] (
  [CoverLetterID] INTEGER PRIMARY KEY AUTOINCREMENT,
  [Language] TINYINT NOT NULL DEFAULT 0,
  [Category] TINYINT NOT NULL DEFAULT 0,
  [HTML] TEXT,
  [Affiliate_AffiliateID] INTEGER,
  [Company_CompanyID] INTEGER,
  FOREIGN KEY ([Affiliate_AffiliateID]) REFERENCES [Affiliates] ([AffiliateID]),
  FOREIGN KEY ([Company_CompanyID]) REFERENCES [Companies] ([CompanyID])
);
CREATE INDEX [IX_CoverLetters_Affiliate_AffiliateID] ON [CoverLetters] ([Affiliate_AffiliateID]);
CREATE INDEX [IX_CoverLetters_Company_CompanyID] ON [CoverLetters] ([Company_CompanyID]);

CREATE TABLE [DocumentIndexes] (
  [DocumentIndexID] INTEGER PRIMARY KEY AUTOINCREMENT,
  [ParagraphNumber] TEXT,
  [Paragraph] TEXT,
  [Comments] TEXT,
  [OffsetLocation] INTEGER NOT NULL DEFAULT 0,
  [ParagraphLength] INTEGER NOT NULL DEFAULT 0,
  [ForeColor] TEXT,
  [BackColor] TEXT,
  [Tags] TEXT,
  [StageDuration] TEXT,
  [TypeOfDeliverable] TEXT,
  [Checklist] TEXT,
  [Instruction] TEXT,
  [Recurrence] TEXT,
  [RecurEvery] INT NOT NULL DEFAULT 0,
  [StartDate] DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  [EndDate] DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  [EndAfter] INT NOT NULL DEFAULT 0,
  [IsIncludedInSchedule] BIT NOT NULL DEFAULT 0,
  [LeadTimeWarning] INT NOT NULL DEFAULT 0,
  [LeadTimeCritical] INT NOT NULL DEFAULT 0,
  [NotApplicable] BIT NOT NULL DEFAULT 0,
  [IsNonCompliance] BIT NOT NULL DEFAULT 0,
  [IsCompliance] BIT NOT NULL DEFAULT 0,
  [NonComplianceCategorisation] TEXT,
  [FindingsOrRemarks] TEXT,
  [CreatedAt] DATETIME,
  [CreatedBy] TEXT,
  [IsDeleted] BIT NOT NULL DEFAULT 0,
  [IsActive] BIT NOT NULL DEFAULT 0,
  [Affiliate_AffiliateID] INTEGER,
  [Company_CompanyID] INTEGER,
  [ReferenceDocument_ReferenceDocumentID] INTEGER,
  FOREIGN KEY ([Affiliate_AffiliateID]) REFERENCES [Affiliates] ([AffiliateID]),
  FOREIGN KEY ([Company_CompanyID]) REFERENCES [Companies] ([CompanyID]),
  FOREIGN KEY ([ReferenceDocument_ReferenceDocumentID]) REFERENCES [ReferenceDocuments] ([ReferenceDocumentID])
);
CREATE INDEX [IX_DocumentIndexes_Affiliate_AffiliateID] ON [DocumentIndexes] ([Affiliate_AffiliateID]);
CREATE INDEX [IX_DocumentIndexes_Company_CompanyID] ON [DocumentIndexes] ([Company_CompanyID]);
CREATE INDEX [IX_DocumentIndexes_ReferenceDocument_ReferenceDocumentID] ON [DocumentIndexes] ([ReferenceDocument_ReferenceDocumentID]);

CREATE TABLE [Documents] (
  [DocumentID] INTEGER PRIMARY KEY AUTOINCREMENT,
  [DocumentPath] TEXT,
  [Category] TEXT,
  [FileExtension] TEXT,
  [SizeInMB] DECIMAL(18,2) NOT NULL DEFAULT 0,
  [Notes] TEXT,
  [Tags] TEXT,
  [FlagColor] TEXT,
  [ThumbnailPath] TEXT,
  [CreatedAt] DATETIME,
  [CreatedBy] TEXT,
  [DisplayOrder] INT NOT NULL DEFAULT 0,
  [CreatedByUserID] INTEGER NOT NULL DEFAULT 0,
  [IsActive] BIT NOT NULL DEFAULT 0,
  [IsDeleted] BIT NOT NULL DEFAULT 0,
  [Company_CompanyID] INTEGER,
  [Folder_FolderID] INTEGER,
  FOREIGN KEY ([Company_CompanyID]) REFERENCES [Companies] ([CompanyID]),
  FOREIGN KEY ([Folder_FolderID]) REFERENCES [Folders] ([FolderID])
);
CREATE INDEX [IX_Documents_Company_CompanyID] ON [Documents] ([Company_CompanyID]);
CREATE INDEX [IX_Documents_Folder_FolderID] ON [Documents] ([Folder_FolderID]);

CREATE TABLE [Dropdowns] (
  [DropdownID] INTEGER PRIMARY KEY AUTOINCREMENT,
  [Description] TEXT,
  [Value] TEXT,
  [Group] TEXT,
  [ParentGroup] TEXT,
  [RootGroup] TEXT,
  [Key] TEXT,
  [ParentKey] TEXT,
  [RootKey] TEXT,
  [UIDPart] TEXT,
  [ForcedFolder] TEXT,
  [IsNotifyContactEnabled] BIT NOT NULL DEFAULT 0,
  [TAT1] INT NOT NULL DEFAULT 0,
  [TAT1Unit] TINYINT NOT NULL DEFAULT 0,
  [TAT1Hours] INT NOT NULL DEFAULT 0,
  [TAT2] INT NOT NULL DEFAULT 0,
  [TAT2Unit] TINYINT NOT NULL DEFAULT 0,
  [TAT2Hours] INT NOT NULL DEFAULT 0,
  [ExpectedTurnaroundTime] INT NOT NULL DEFAULT 0,
  [IsMobile] BIT NOT NULL DEFAULT 0,
  [CreatedAt] DATETIME,
  [CreatedBy] TEXT,
  [IsDeleted] BIT NOT NULL DEFAULT 0,
  [DisplayOrder] INTEGER NOT NULL DEFAULT 0,
  [IsAutomationEnabled] BIT NOT NULL DEFAULT 0,
  [Company_CompanyID] INTEGER,
  [Contact_ContactID] INTEGER,
  [SourceDocument_SourceDocumentID] INTEGER,
  FOREIGN KEY ([Company_CompanyID]) REFERENCES [Companies] ([CompanyID]),
  FOREIGN KEY ([Contact_ContactID]) REFERENCES [Contacts] ([ContactID]),
  FOREIGN KEY ([SourceDocument_SourceDocumentID]) REFERENCES [SourceDocuments] ([SourceDocumentID])
);
CREATE INDEX [IX_Dropdowns_Company_CompanyID] ON [Dropdowns] ([Company_CompanyID]);
CREATE INDEX [IX_Dropdowns_Contact_ContactID] ON [Dropdowns] ([Contact_ContactID]);
CREATE INDEX [IX_Dropdowns_SourceDocument_SourceDocumentID] ON [Dropdowns] ([SourceDocument_SourceDocumentID]);

CREATE TABLE [EventLogs] (
  [EventLogID] INTEGER PRIMARY KEY AUTOINCREMENT,
  [Tag] TEXT,
  [Description] TEXT,
  [CreatedAt] DATETIME,
  [CreatedBy] TEXT,
  [Company_CompanyID] INTEGER,
  FOREIGN KEY ([Company_CompanyID]) REFERENCES [Companies] ([CompanyID])
);
CREATE INDEX [IX_EventLogs_Company_CompanyID] ON [EventLogs] ([Company_CompanyID]);

CREATE TABLE [Folders] (
  [FolderID] INTEGER PRIMARY KEY AUTOINCREMENT,
  [DisplayOrder] INTEGER NOT NULL DEFAULT 0,
  [Description] TEXT,
  [Value] TEXT,
  [Key] TEXT,
  [ParentKey] TEXT,
  [RootKey] TEXT,
  [CreatedAt] DATETIME,
  [CreatedBy] TEXT,
  [CreatedByUserID] INTEGER NOT NULL DEFAULT 0,
  [IsDeleted] BIT NOT NULL DEFAULT 0,
  [IsActive] BIT NOT NULL DEFAULT 0,
  [Company_CompanyID] INTEGER,
  FOREIGN KEY ([Company_CompanyID]) REFERENCES [Companies] ([CompanyID])
);
CREATE INDEX [IX_Folders_Company_CompanyID] ON [Folders] ([Company_CompanyID]);

CREATE TABLE [Genders] (
  [GenderID] INTEGER PRIMARY KEY AUTOINCREMENT,
  [Description] TEXT,
  [Code] TEXT,
  [IsDeleted] BIT NOT NULL DEFAULT 0,
  [Company_CompanyID] INTEGER,
  FOREIGN KEY ([Company_CompanyID]) REFERENCES [Companies] ([CompanyID])
);
CREATE INDEX [IX_Genders_Company_CompanyID] ON [Genders] ([Company_CompanyID]);

CREATE TABLE [Geofences] (
  [GeofenceID] INTEGER PRIMARY KEY AUTOINCREMENT,
  [Description] TEXT,
  [IsActive] BIT NOT NULL DEFAULT 0,
  [CreatedAt] DATETIME,
  [CreatedBy] TEXT,
  [Tags] TEXT,
  [Polygon] TEXT,
  [IsDeleted] BIT NOT NULL DEFAULT 0,
  [LegacyID] INTEGER NOT NULL DEFAULT 0,
  [Client_ClientID] INTEGER,
  [Company_CompanyID] INTEGER,
  FOREIGN KEY ([Client_ClientID]) REFERENCES [Clients] ([ClientID]),
  FOREIGN KEY ([Company_CompanyID]) REFERENCES [Companies] ([CompanyID])
);
CREATE INDEX [IX_Geofences_Client_ClientID] ON [Geofences] ([Client_ClientID]);
CREATE INDEX [IX_Geofences_Company_CompanyID] ON [Geofences] ([Company_CompanyID]);

CREATE TABLE [Geolocations] (
  [GeolocationID] INTEGER PRIMARY KEY AUTOINCREMENT,
  [Latitude] REAL NOT NULL DEFAULT 0,
  [Longitude] REAL NOT NULL DEFAULT 0,
  [Location] TEXT,
  [Description] TEXT,
  [Address] TEXT,
  [Tags] TEXT,
  [URL] TEXT,
  [IsPublic] BIT NOT NULL DEFAULT 0,
  [IsActive] BIT NOT NULL DEFAULT 0,
  [CreatedAt] DATETIME,
  [CreatedBy] TEXT,
  [LegacyID] INTEGER NOT NULL DEFAULT 0,
  [IsDeleted] BIT NOT NULL DEFAULT 0,
  [Client_ClientID] INTEGER,
  [Company_CompanyID] INTEGER,
  FOREIGN KEY ([Client_ClientID]) REFERENCES [Clients] ([ClientID]),
  FOREIGN KEY ([Company_CompanyID]) REFERENCES [Companies] ([CompanyID])
);
CREATE INDEX [IX_Geolocations_Client_ClientID] ON [Geolocations] ([Client_ClientID]);
CREATE INDEX [IX_Geolocations_Company_CompanyID] ON [Geolocations] ([Company_CompanyID]);

CREATE TABLE [Groups] (
  [GroupID] INTEGER PRIMARY KEY AUTOINCREMENT,
  [Description] TEXT,
  [CreatedAt] DATETIME,
  [CreatedBy] TEXT,
  [IsVisible] BIT NOT NULL DEFAULT 0,
  [IsActive] BIT NOT NULL DEFAULT 0,
  [IsDeleted] BIT NOT NULL DEFAULT 0,
  [Company_CompanyID] INTEGER,
  FOREIGN KEY ([Company_CompanyID]) REFERENCES [Companies] ([CompanyID])
);
CREATE INDEX [IX_Groups_Company_CompanyID] ON [Groups] ([Company_CompanyID]);

CREATE TABLE [Inspections] (
  [InspectionID] INTEGER PRIMARY KEY AUTOINCREMENT,
  [Company_CompanyID] INTEGER,
  FOREIGN KEY ([Company_CompanyID]) REFERENCES [Companies] ([CompanyID])
);
CREATE INDEX [IX_Inspections_Company_CompanyID] ON [Inspections] ([Company_CompanyID]);

CREATE TABLE [InterfaceCompressions] (
  [InterfaceCompressionID] INTEGER PRIMARY KEY AUTOINCREMENT,
  [CreatedAt] DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  [CreatedBy] TEXT,
  [Length] DECIMAL(18,2) NOT NULL DEFAULT 0,
  [Thickness] DECIMAL(18,2) NOT NULL DEFAULT 0,
  [TestingRate] DECIMAL(18,2) NOT NULL DEFAULT 0,
  [TestReference] TEXT,
  [Class] TEXT,
  [DryingShrinkage] DECIMAL(18,2) NOT NULL DEFAULT 0,
  [IsSolid] BIT NOT NULL DEFAULT 0,
  [Location] TEXT,
  [Comments] TEXT,
  [Area] DECIMAL(18,2) NOT NULL DEFAULT 0,
  [NominalStrength] DECIMAL(18,2) NOT NULL DEFAULT 0,
  [Grade] TEXT,
  [Colour] TEXT,
  [TradeName] TEXT,
  [ManufacturedAt] DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  [ManufacturedBy] TEXT,
  [Instrument] TEXT,
  [PeakValue] DECIMAL(18,2) NOT NULL DEFAULT 0,
  [MeasuringUnit] TEXT,
  [TestPressRecordNumber] TEXT,
  [FailureLoadValue] DECIMAL(18,2) NOT NULL DEFAULT 0,
  [SamplePosition] INT NOT NULL DEFAULT 0,
  [SessionName] TEXT,
  [IsProcessed] BIT NOT NULL DEFAULT 0,
  [ProcessedAt] DATETIME,
  [Days] INT NOT NULL DEFAULT 0,
  [LinkedTestCode] TEXT,
  [Affiliate_AffiliateID] INTEGER,
  FOREIGN KEY ([Affiliate_AffiliateID]) REFERENCES [Affiliates] ([AffiliateID])
);
CREATE INDEX [IX_InterfaceCompressions_Affiliate_AffiliateID] ON [InterfaceCompressions] ([Affiliate_AffiliateID]);

CREATE TABLE [InterfaceResults] (
  [InterfaceResultID] INTEGER PRIMARY KEY AUTOINCREMENT,
  [Machine] TEXT,
  [Barcode] TEXT,
  [LabNumber] TEXT,
  [MacAddress] TEXT,
  [PortNumber] TEXT,
  [Code] TEXT,
  [Value] TEXT,
  [Unit] TEXT,
  [SamplePosition] INT NOT NULL DEFAULT 0,
  [SampleNumber] TEXT,
  [SessionName] TEXT,
  [Note] TEXT,
  [IsProcessed] BIT NOT NULL DEFAULT 0,
  [ProcessedAt] DATETIME,
  [IsDeleted] BIT NOT NULL DEFAULT 0,
  [CreatedAt] DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  [CreatedBy] TEXT,
  [FlagColor] TEXT,
  [Company_CompanyID] INTEGER,
  FOREIGN KEY ([Company_CompanyID]) REFERENCES [Companies] ([CompanyID])
);
CREATE INDEX [IX_InterfaceResults_Company_CompanyID] ON [InterfaceResults] ([Company_CompanyID]);

CREATE TABLE [InterfaceSessions] (
  [InterfaceSessionID] INTEGER PRIMARY KEY AUTOINCREMENT,
  [Description] TEXT,
  [SecondaryDescription] TEXT,
  [CreatedAt] DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  [CreatedBy] TEXT,
  [IsVisible] BIT NOT NULL DEFAULT 0,
  [Affiliate_AffiliateID] INTEGER,
  [Client_ClientID] INTEGER,
  [Company_CompanyID] INTEGER,
  FOREIGN KEY ([Affiliate_AffiliateID]) REFERENCES [Affiliates] ([AffiliateID]),
  FOREIGN KEY ([Client_ClientID]) REFERENCES [Clients] ([ClientID]),
  FOREIGN KEY ([Company_CompanyID]) REFERENCES [Companies] ([CompanyID])
);
CREATE INDEX [IX_InterfaceSessions_Affiliate_AffiliateID] ON [InterfaceSessions] ([Affiliate_AffiliateID]);
CREATE INDEX [IX_InterfaceSessions_Client_ClientID] ON [InterfaceSessions] ([Client_ClientID]);
CREATE INDEX [IX_InterfaceSessions_Company_CompanyID] ON [InterfaceSessions] ([Company_CompanyID]);

CREATE TABLE [InterfaceTensileSplits] (
  [InterfaceTensileSplitID] INTEGER PRIMARY KEY AUTOINCREMENT,
  [CreatedAt] DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  [CreatedBy] TEXT,
  [Length] DECIMAL(18,2) NOT NULL DEFAULT 0,
  [Thickness] DECIMAL(18,2) NOT NULL DEFAULT 0,
  [TestingRate] DECIMAL(18,2) NOT NULL DEFAULT 0,
  [TestReference] TEXT,
  [QualityMark] TEXT,
  [Location] TEXT,
  [Comments] TEXT,
  [Area] DECIMAL(18,2) NOT NULL DEFAULT 0,
  [Colour] TEXT,
  [TradeName] TEXT,
  [ManufacturedAt] DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  [ManufacturedBy] TEXT,
  [Instrument] TEXT,
  [PeakValue] DECIMAL(18,2) NOT NULL DEFAULT 0,
  [MeasuringUnit] TEXT,
  [TestPressRecordNumber] TEXT,
  [FailureLoadValue] DECIMAL(18,2) NOT NULL DEFAULT 0,
  [SamplePosition] INT NOT NULL DEFAULT 0,
  [SessionName] TEXT,
  [IsProcessed] BIT NOT NULL DEFAULT 0,
  [ProcessedAt] DATETIME,
  [LinkedTestCode] TEXT,
  [Class] TEXT,
  [Affiliate_AffiliateID] INTEGER,
  FOREIGN KEY ([Affiliate_AffiliateID]) REFERENCES [Affiliates] ([AffiliateID])
);
CREATE INDEX [IX_InterfaceTensileSplits_Affiliate_AffiliateID] ON [InterfaceTensileSplits] ([Affiliate_AffiliateID]);

CREATE TABLE [InterfaceWeights] (
  [InterfaceWeightID] INTEGER PRIMARY KEY AUTOINCREMENT,
  [CreatedAt] DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  [CreatedBy] TEXT,
  [Weight] DECIMAL(18,2) NOT NULL DEFAULT 0,
  [MeasuringUnit] TEXT,
  [Instrument] TEXT,
  [SamplePosition] INT NOT NULL DEFAULT 0,
  [SessionName] TEXT,
  [IsProcessed] BIT NOT NULL DEFAULT 0,
  [ProcessedAt] DATETIME,
  [Thickness] INT NOT NULL DEFAULT 0,
  [Length] INT NOT NULL DEFAULT 0,
  [Height] INT NOT NULL DEFAULT 0,
  [LinkedTestCode] TEXT,
  [ManufacturedBy] TEXT,
  [Affiliate_AffiliateID] INTEGER,
  FOREIGN KEY ([Affiliate_AffiliateID]) REFERENCES [Affiliates] ([AffiliateID])
);
CREATE INDEX [IX_InterfaceWeights_Affiliate_AffiliateID] ON [InterfaceWeights] ([Affiliate_AffiliateID]);

CREATE TABLE [Invitations] (
  [InvitationID] INTEGER PRIMARY KEY AUTOINCREMENT,
  [Code] TEXT,
  [CreatedAt] DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  [CreatedBy] TEXT,
  [MobileNumber] TEXT,
  [ExpireAt] DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  [RegistrationEmail] TEXT,
  [CompanyName] TEXT,
  [IsRedeemed] BIT NOT NULL DEFAULT 0,
  [IsSendWelcomeMessage] BIT NOT NULL DEFAULT 0,
  [Company_CompanyID] INTEGER,
  FOREIGN KEY ([Company_CompanyID]) REFERENCES [Companies] ([CompanyID])
);
CREATE INDEX [IX_Invitations_Company_CompanyID] ON [Invitations] ([Company_CompanyID]);

CREATE TABLE [InvoiceCollections] (
  [InvoiceCollectionID] INTEGER PRIMARY KEY AUTOINCREMENT,
  [Description] TEXT,
  [CreatedAt] DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  [CreatedBy] TEXT,
  [IsActive] BIT NOT NULL DEFAULT 0,
  [ChildInvoice_InvoiceID] INTEGER,
  [Company_CompanyID] INTEGER,
  [ParentInvoice_InvoiceID] INTEGER,
  [Photo_PhotoID] INTEGER,
  FOREIGN KEY ([ChildInvoice_InvoiceID]) REFERENCES [Invoices] ([InvoiceID]),
  FOREIGN KEY ([Company_CompanyID]) REFERENCES [Companies] ([CompanyID]),
  FOREIGN KEY ([ParentInvoice_InvoiceID]) REFERENCES [Invoices] ([InvoiceID]),
  FOREIGN KEY ([Photo_PhotoID]) REFERENCES [Photos] ([PhotoID])
);
CREATE INDEX [IX_InvoiceCollections_ChildInvoice_InvoiceID] ON [InvoiceCollections] ([ChildInvoice_InvoiceID]);
CREATE INDEX [IX_InvoiceCollections_Company_CompanyID] ON [InvoiceCollections] ([Company_CompanyID]);
CREATE INDEX [IX_InvoiceCollections_ParentInvoice_InvoiceID] ON [InvoiceCollections] ([ParentInvoice_InvoiceID]);
CREATE INDEX [IX_InvoiceCollections_Photo_PhotoID] ON [InvoiceCollections] ([Photo_PhotoID]);

CREATE TABLE [Invoices] (
  [InvoiceID] INTEGER PRIMARY KEY AUTOINCREMENT,
  [TransactionDate] DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  [Subtotal] DECIMAL(18,2) NOT NULL DEFAULT 0,
  [Tax] DECIMAL(18,2) NOT NULL DEFAULT 0,
  [Total] DECIMAL(18,2) NOT NULL DEFAULT 0,
  [CPI] DECIMAL(18,2) NOT NULL DEFAULT 0,
  [CPIRate] DECIMAL(18,2) NOT NULL DEFAULT 0,
  [Penalty] DECIMAL(18,2) NOT NULL DEFAULT 0,
  [RecipientEmail] TEXT,
  [InvoiceNumber] TEXT,
  [AffiliateBankDetails] TEXT,
  [AffiliateContactDetails] TEXT,
  [AffiliateAddressDetails] TEXT,
  [ClientDetails] TEXT,
  [InvoiceCreatedAt] DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  [LegacyTransactionID] INTEGER NOT NULL DEFAULT 0,
  [ClientPostalDetails] TEXT,
  [TaxDescription] TEXT,
  [IsTaxApplicable] BIT NOT NULL DEFAULT 0,
  [Hash] TEXT,
  [Salt] TEXT,
  [CreatedBy] TEXT,
  [TaxRate] DECIMAL(18,2) NOT NULL DEFAULT 0,
  [IsProforma] BIT NOT NULL DEFAULT 0,
  [InternalNotes] TEXT,
  [ClientNotes] TEXT,
  [CreatedAt] DATETIME,
  [CreatedLocation] TEXT,
  [UpdatedAt] DATETIME,
  [Template] TEXT,
  [Payments] DECIMAL(18,2) NOT NULL DEFAULT 0,
  [Discount] DECIMAL(18,2) NOT NULL DEFAULT 0,
  [IsImported] BIT NOT NULL DEFAULT 0,
  [LegacyID] INTEGER NOT NULL DEFAULT 0,
  [LegacyAgeAnalysisID] INTEGER NOT NULL DEFAULT 0,
  [IsExternallyCreated] BIT NOT NULL DEFAULT 0,
  [IsRecurring] BIT NOT NULL DEFAULT 0,
  [RecurringStartDate] DATETIME,
  [RecurringEndDate] DATETIME,
  [IsRecurringActive] BIT NOT NULL DEFAULT 0,
  [RecurringFrequency] TEXT,
  [ApprovedAt] DATETIME,
  [ApprovedBy] TEXT,
  [IsFinalRelease] BIT NOT NULL DEFAULT 0,
  [FinalReleaseDate] DATETIME,
  [Specimen] TEXT,
  [ReleasedBy] TEXT,
  [InterfaceSession] TEXT,
  [Description] TEXT,
  [InvoiceNumberNumeric] INTEGER NOT NULL DEFAULT 0,
  [IsAutoCreated] BIT NOT NULL DEFAULT 0,
  [IsLocked] BIT NOT NULL DEFAULT 0,
  [ReportName] TEXT,
  [IsRetest] BIT NOT NULL DEFAULT 0,
  [IsSent] BIT NOT NULL DEFAULT 0,
  [IsTemplate] BIT NOT NULL DEFAULT 0,
  [Version] TEXT,
  [Summary1] TEXT,
  [Summary2] TEXT,
  [Summary3] TEXT,
  [Summary4] TEXT,
  [Summary5] TEXT,
  [SentAt] DATETIME,
  [Shift] TEXT,
  [IsVisible] BIT NOT NULL DEFAULT 0,
  [PurchaseOrder] TEXT,
  [FlagColor] TEXT,
  [ReportTemplateGUID] TEXT,
  [CompletedAt] DATETIME,
  [Custom1] TEXT,
  [Custom2] TEXT,
  [Custom3] TEXT,
  [Custom4] TEXT,
  [Custom5] TEXT,
  [Affiliate_AffiliateID] INTEGER,
  [Batch_BatchID] INTEGER,
  [Client_ClientID] INTEGER,
  [Company_CompanyID] INTEGER,
  [Contact_ContactID] INTEGER,
  [NotificationProfile_NotificationProfileID] INTEGER,
  [Photo_PhotoID] INTEGER,
  [Straw_StrawID] INTEGER,
  [Subject_SubjectID] INTEGER,
  [TransactionType_TransactionTypeID] INTEGER,
  FOREIGN KEY ([Affiliate_AffiliateID]) REFERENCES [Affiliates] ([AffiliateID]),
  FOREIGN KEY ([Batch_BatchID]) REFERENCES [Batches] ([BatchID]),
  FOREIGN KEY ([Client_ClientID]) REFERENCES [Clients] ([ClientID]),
  FOREIGN KEY ([Company_CompanyID]) REFERENCES [Companies] ([CompanyID]),
  FOREIGN KEY ([Contact_ContactID]) REFERENCES [Contacts] ([ContactID]),
  FOREIGN KEY ([NotificationProfile_NotificationProfileID]) REFERENCES [NotificationProfiles] ([NotificationProfileID]),
  FOREIGN KEY ([Photo_PhotoID]) REFERENCES [Photos] ([PhotoID]),
  FOREIGN KEY ([Straw_StrawID]) REFERENCES [Straws] ([StrawID]),
  FOREIGN KEY ([Subject_SubjectID]) REFERENCES [Subjects] ([SubjectID]),
  FOREIGN KEY ([TransactionType_TransactionTypeID]) REFERENCES [TransactionTypes] ([TransactionTypeID])
);
CREATE INDEX [IX_Invoices_Affiliate_AffiliateID] ON [Invoices] ([Affiliate_AffiliateID]);
CREATE INDEX [IX_Invoices_Batch_BatchID] ON [Invoices] ([Batch_BatchID]);
CREATE INDEX [IX_Invoices_Client_ClientID] ON [Invoices] ([Client_ClientID]);
CREATE INDEX [IX_Invoices_Company_CompanyID] ON [Invoices] ([Company_CompanyID]);
CREATE INDEX [IX_Invoices_Contact_ContactID] ON [Invoices] ([Contact_ContactID]);
CREATE INDEX [IX_Invoices_NotificationProfile_NotificationProfileID] ON [Invoices] ([NotificationProfile_NotificationProfileID]);
CREATE INDEX [IX_Invoices_Photo_PhotoID] ON [Invoices] ([Photo_PhotoID]);
CREATE INDEX [IX_Invoices_Straw_StrawID] ON [Invoices] ([Straw_StrawID]);
CREATE INDEX [IX_Invoices_Subject_SubjectID] ON [Invoices] ([Subject_SubjectID]);
CREATE INDEX [IX_Invoices_TransactionType_TransactionTypeID] ON [Invoices] ([TransactionType_TransactionTypeID]);

CREATE TABLE [Laboratories] (
  [LaboratoryID] INTEGER PRIMARY KEY AUTOINCREMENT,
  [IsAgronomical] BIT NOT NULL DEFAULT 0,
  [IsSmallGrains] BIT NOT NULL DEFAULT 0,
  [IsHorticultural] BIT NOT NULL DEFAULT 0,
  [IsGrasses] BIT NOT NULL DEFAULT 0,
  [IsCotton] BIT NOT NULL DEFAULT 0,
  [IsBeans] BIT NOT NULL DEFAULT 0
);

CREATE TABLE [Layouts] (
  [LayoutID] INTEGER PRIMARY KEY AUTOINCREMENT,
  [Code] TEXT,
  [Description] TEXT,
  [IsDesktop] BIT NOT NULL DEFAULT 0,
  [IsMobile] BIT NOT NULL DEFAULT 0,
  [IsActive] BIT NOT NULL DEFAULT 0,
  [IsDeleted] BIT NOT NULL DEFAULT 0
);

CREATE TABLE [Licenses] (
  [LicenseID] INTEGER PRIMARY KEY AUTOINCREMENT,
  [Description] TEXT,
  [Key] TEXT,
  [Duration] INT NOT NULL DEFAULT 0,
  [DesktopTabEntry] INT NOT NULL DEFAULT 0,
  [IsEnabled] BIT NOT NULL DEFAULT 0
);

CREATE TABLE [Localizations] (
  [LocalizationID] INTEGER PRIMARY KEY AUTOINCREMENT,
  [Language] TINYINT NOT NULL DEFAULT 0,
  [Phrase] TEXT,
  [Token] TEXT,
  [IsGUIEnabled] BIT NOT NULL DEFAULT 0,
  [IsReportEnabled] BIT NOT NULL DEFAULT 0,
  [IsAppEnabled] BIT NOT NULL DEFAULT 0,
  [Position] INTEGER NOT NULL DEFAULT 0,
  [IsDeleted] BIT NOT NULL DEFAULT 0,
  [Company_CompanyID] INTEGER,
  FOREIGN KEY ([Company_CompanyID]) REFERENCES [Companies] ([CompanyID])
);
CREATE INDEX [IX_Localizations_Company_CompanyID] ON [Localizations] ([Company_CompanyID]);

CREATE TABLE [Locations] (
  [LocationID] INTEGER PRIMARY KEY AUTOINCREMENT,
  [IsDeleted] BIT NOT NULL DEFAULT 0,
  [Description] TEXT,
  [IsActive] BIT NOT NULL DEFAULT 0,
  [CreatedAt] DATETIME,
  [CreatedBy] TEXT,
  [Company_CompanyID] INTEGER,
  [Contact_ContactID] INTEGER,
  FOREIGN KEY ([Company_CompanyID]) REFERENCES [Companies] ([CompanyID]),
  FOREIGN KEY ([Contact_ContactID]) REFERENCES [Contacts] ([ContactID])
);
CREATE INDEX [IX_Locations_Company_CompanyID] ON [Locations] ([Company_CompanyID]);
CREATE INDEX [IX_Locations_Contact_ContactID] ON [Locations] ([Contact_ContactID]);

CREATE TABLE [MitigationSchedules] (
  [MitigationScheduleID] INTEGER PRIMARY KEY AUTOINCREMENT,
  [Description] TEXT,
  [ScheduledDate] DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  [ActualDate] DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  [FileExtension] TEXT,
  [BLOB] BLOB,
  [SizeInBytes] INTEGER NOT NULL DEFAULT 0,
  [Status] TEXT,
  [IsActive] BIT NOT NULL DEFAULT 0,
  [IsDeleted] BIT NOT NULL DEFAULT 0,
  [CreatedAt] DATETIME,
  [CreatedBy] TEXT,
  [CloseoutAt] DATETIME,
  [CloseoutBy] TEXT,
  [Affiliate_AffiliateID] INTEGER,
  [Company_CompanyID] INTEGER,
  [DocumentIndex_DocumentIndexID] INTEGER,
  FOREIGN KEY ([Affiliate_AffiliateID]) REFERENCES [Affiliates] ([AffiliateID]),
  FOREIGN KEY ([Company_CompanyID]) REFERENCES [Companies] ([CompanyID]),
  FOREIGN KEY ([DocumentIndex_DocumentIndexID]) REFERENCES [DocumentIndexes] ([DocumentIndexID])
);
CREATE INDEX [IX_MitigationSchedules_Affiliate_AffiliateID] ON [MitigationSchedules] ([Affiliate_AffiliateID]);
CREATE INDEX [IX_MitigationSchedules_Company_CompanyID] ON [MitigationSchedules] ([Company_CompanyID]);
CREATE INDEX [IX_MitigationSchedules_DocumentIndex_DocumentIndexID] ON [MitigationSchedules] ([DocumentIndex_DocumentIndexID]);

CREATE TABLE [Notes] (
  [NoteID] INTEGER PRIMARY KEY AUTOINCREMENT,
  [Notes] TEXT,
  [CreatedAt] DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  [CreatedBy] TEXT,
  [IsLocked] BIT NOT NULL DEFAULT 0,
  [IsVisible] BIT NOT NULL DEFAULT 0,
  [IsImported] BIT NOT NULL DEFAULT 0,
  [LegacyID] INTEGER NOT NULL DEFAULT 0,
  [Client_ClientID] INTEGER,
  [Company_CompanyID] INTEGER,
  FOREIGN KEY ([Client_ClientID]) REFERENCES [Clients] ([ClientID]),
  FOREIGN KEY ([Company_CompanyID]) REFERENCES [Companies] ([CompanyID])
);
CREATE INDEX [IX_Notes_Client_ClientID] ON [Notes] ([Client_ClientID]);
CREATE INDEX [IX_Notes_Company_CompanyID] ON [Notes] ([Company_CompanyID]);

CREATE TABLE [NotificationPayloads] (
  [NotificationPayloadID] INTEGER PRIMARY KEY AUTOINCREMENT,
  [HTMLBody] TEXT,
  [Subject] TEXT,
  [FromAddress] TEXT,
  [SandboxEmailTo] TEXT,
  [CommunicationTypeID] TINYINT NOT NULL DEFAULT 0,
  [CommunicationCategoryID] INTEGER NOT NULL DEFAULT 0,
  [IsSent] BIT NOT NULL DEFAULT 0,
  [SendResult] TEXT,
  [IsRead] BIT NOT NULL DEFAULT 0,
  [LastReadAt] DATETIME,
  [ReadCounter] INT NOT NULL DEFAULT 0,
  [CreatedAt] DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  [ToAddress] TEXT,
  [CCAddress] TEXT,
  [SentAt] DATETIME,
  [IsSandboxEnabled] BIT NOT NULL DEFAULT 0,
  [BatchName] TEXT,
  [URLLink1] TEXT,
  [URLLink2] TEXT,
  [URLLink3] TEXT,
  [URLLink4] TEXT,
  [InternalNote] TEXT,
  [SentAddresses] TEXT,
  [IsSendToClient] BIT NOT NULL DEFAULT 0,
  [IsSendToAffiliate] BIT NOT NULL DEFAULT 0,
  [RetryCount] INTEGER NOT NULL DEFAULT 0,
  [LastRetryAt] DATETIME,
  [Affiliate_AffiliateID] INTEGER,
  [Client_ClientID] INTEGER,
  [Company_CompanyID] INTEGER,
  [Invoice_InvoiceID] INTEGER,
  [Photo_PhotoID] INTEGER,
  FOREIGN KEY ([Affiliate_AffiliateID]) REFERENCES [Affiliates] ([AffiliateID]),
  FOREIGN KEY ([Client_ClientID]) REFERENCES [Clients] ([ClientID]),
  FOREIGN KEY ([Company_CompanyID]) REFERENCES [Companies] ([CompanyID]),
  FOREIGN KEY ([Invoice_InvoiceID]) REFERENCES [Invoices] ([InvoiceID]),
  FOREIGN KEY ([Photo_PhotoID]) REFERENCES [Photos] ([PhotoID])
);
CREATE INDEX [IX_NotificationPayloads_Affiliate_AffiliateID] ON [NotificationPayloads] ([Affiliate_AffiliateID]);
CREATE INDEX [IX_NotificationPayloads_Client_ClientID] ON [NotificationPayloads] ([Client_ClientID]);
CREATE INDEX [IX_NotificationPayloads_Company_CompanyID] ON [NotificationPayloads] ([Company_CompanyID]);
CREATE INDEX [IX_NotificationPayloads_Invoice_InvoiceID] ON [NotificationPayloads] ([Invoice_InvoiceID]);
CREATE INDEX [IX_NotificationPayloads_Photo_PhotoID] ON [NotificationPayloads] ([Photo_PhotoID]);

CREATE TABLE [NotificationProfiles] (
  [NotificationProfileID] INTEGER PRIMARY KEY AUTOINCREMENT,
  [CommunicationType] TINYINT NOT NULL DEFAULT 0,
  [NumberOrAddress] TEXT,
  [IsActive] BIT NOT NULL DEFAULT 0,
  [IsDeleted] BIT NOT NULL DEFAULT 0,
  [Company_CompanyID] INTEGER,
  [Contact_ContactID] INTEGER,
  FOREIGN KEY ([Company_CompanyID]) REFERENCES [Companies] ([CompanyID]),
  FOREIGN KEY ([Contact_ContactID]) REFERENCES [Contacts] ([ContactID])
);
CREATE INDEX [IX_NotificationProfiles_Company_CompanyID] ON [NotificationProfiles] ([Company_CompanyID]);
CREATE INDEX [IX_NotificationProfiles_Contact_ContactID] ON [NotificationProfiles] ([Contact_ContactID]);

CREATE TABLE [Payments] (
  [PaymentID] INTEGER PRIMARY KEY AUTOINCREMENT,
  [PaymentDate] DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  [TotalReceived] DECIMAL(18,2) NOT NULL DEFAULT 0,
  [PaymentMethod] TINYINT NOT NULL DEFAULT 0,
  [CreatedAt] DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  [Company_CompanyID] INTEGER,
  [CreatedBy_UserID] INT,
  FOREIGN KEY ([Company_CompanyID]) REFERENCES [Companies] ([CompanyID]),
  FOREIGN KEY ([CreatedBy_UserID]) REFERENCES [Users] ([UserID])
);
CREATE INDEX [IX_Payments_Company_CompanyID] ON [Payments] ([Company_CompanyID]);
CREATE INDEX [IX_Payments_CreatedBy_UserID] ON [Payments] ([CreatedBy_UserID]);

CREATE TABLE [Photos] (
  [PhotoID] INTEGER PRIMARY KEY AUTOINCREMENT,
  [UID] TEXT,
  [Number] TEXT,
  [Description] TEXT,
  [Address] TEXT,
  [Sequence] INT NOT NULL DEFAULT 0,
  [ImagePath] TEXT,
  [IsImportant] BIT NOT NULL DEFAULT 0,
  [IsArchived] BIT NOT NULL DEFAULT 0,
  [Latitude] REAL NOT NULL DEFAULT 0,
  [Longitude] REAL NOT NULL DEFAULT 0,
  [Accuracy] REAL NOT NULL DEFAULT 0,
  [Location] TEXT,
  [IsSelected] BIT NOT NULL DEFAULT 0,
  [IsReportCreated] BIT NOT NULL DEFAULT 0,
  [ReportPath] TEXT,
  [ReportCreatedAt] DATETIME,
  [ReportCreatedBy] TEXT,
  [Category] TEXT,
  [Group] TEXT,
  [Folder] TEXT,
  [Severity] TEXT,
  [Cause] TEXT,
  [Notes] TEXT,
  [Tags] TEXT,
  [LocationMarker] TEXT,
  [LocationMarkerCategory] TEXT,
  [Icon] TEXT,
  [Geofences] TEXT,
  [IsActive] BIT NOT NULL DEFAULT 0,
  [IsPrivate] BIT NOT NULL DEFAULT 0,
  [AssignedAffiliateID] INTEGER NOT NULL DEFAULT 0,
  [DisplayOrder] INT NOT NULL DEFAULT 0,
  [AssignmentType] TINYINT NOT NULL DEFAULT 0,
  [IsNotification] BIT NOT NULL DEFAULT 0,
  [CreatedAt] DATETIME,
  [CreatedBy] TEXT,
  [CreatedByUserID] INTEGER NOT NULL DEFAULT 0,
  [AssignedAt] DATETIME,
  [AssignedBy] TEXT,
  [AssignedByUserID] INTEGER NOT NULL DEFAULT 0,
  [UploadedAt] DATETIME,
  [ScheduledAt] DATETIME,
  [ScheduledBy] TEXT,
  [OriginalPhotoID] INTEGER NOT NULL DEFAULT 0,
  [LinkedPhotoID] INTEGER NOT NULL DEFAULT 0,
  [IsAtExternalCompany] BIT NOT NULL DEFAULT 0,
  [IsDeleted] BIT NOT NULL DEFAULT 0,
  [IsCloseoutProof] BIT NOT NULL DEFAULT 0,
  [FlagColor] TEXT,
  [LeadTimeWarning] INT NOT NULL DEFAULT 0,
  [LeadTimeCritical] INT NOT NULL DEFAULT 0,
  [SupportingDocumentCount] INT NOT NULL DEFAULT 0,
  [RecordedValue] DECIMAL(18,2) NOT NULL DEFAULT 0,
  [CompletedAt] DATETIME,
  [AssignedAffiliate_AffiliateID] INTEGER,
  [Company_CompanyID] INTEGER,
  [CurrentCompany_CompanyID] INTEGER,
  FOREIGN KEY ([AssignedAffiliate_AffiliateID]) REFERENCES [Affiliates] ([AffiliateID]),
  FOREIGN KEY ([Company_CompanyID]) REFERENCES [Companies] ([CompanyID]),
  FOREIGN KEY ([CurrentCompany_CompanyID]) REFERENCES [Companies] ([CompanyID])
);
CREATE INDEX [IX_Photos_AssignedAffiliate_AffiliateID] ON [Photos] ([AssignedAffiliate_AffiliateID]);
CREATE INDEX [IX_Photos_Company_CompanyID] ON [Photos] ([Company_CompanyID]);
CREATE INDEX [IX_Photos_CurrentCompany_CompanyID] ON [Photos] ([CurrentCompany_CompanyID]);

CREATE TABLE [ProfileItems] (
  [ProfileItemID] INTEGER PRIMARY KEY AUTOINCREMENT,
  [ChildItemReferenceID] INTEGER NOT NULL DEFAULT 0,
  [IsDeleted] BIT NOT NULL DEFAULT 0,
  [DisplayOrder] INTEGER NOT NULL DEFAULT 0,
  [Quantity] DECIMAL(18,5) NOT NULL DEFAULT 0,
  [Description] TEXT,
  [CreatedAt] DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  [CreatedBy] TEXT,
  [BillableItem_BillableItemID] INTEGER,
  FOREIGN KEY ([BillableItem_BillableItemID]) REFERENCES [BillableItems] ([BillableItemID])
);
CREATE INDEX [IX_ProfileItems_BillableItem_BillableItemID] ON [ProfileItems] ([BillableItem_BillableItemID]);

CREATE TABLE [ReferenceDocuments] (
  [ReferenceDocumentID] INTEGER PRIMARY KEY AUTOINCREMENT,
  [Description] TEXT,
  [Category] TEXT,
  [Version] TEXT,
  [IsActive] BIT NOT NULL DEFAULT 0,
  [IsDeleted] BIT NOT NULL DEFAULT 0,
  [CreatedAt] DATETIME,
  [CreatedBy] TEXT,
  [Company_CompanyID] INTEGER,
  [SourceDocument_SourceDocumentID] INTEGER,
  FOREIGN KEY ([Company_CompanyID]) REFERENCES [Companies] ([CompanyID]),
  FOREIGN KEY ([SourceDocument_SourceDocumentID]) REFERENCES [SourceDocuments] ([SourceDocumentID])
);
CREATE INDEX [IX_ReferenceDocuments_Company_CompanyID] ON [ReferenceDocuments] ([Company_CompanyID]);
CREATE INDEX [IX_ReferenceDocuments_SourceDocument_SourceDocumentID] ON [ReferenceDocuments] ([SourceDocument_SourceDocumentID]);

CREATE TABLE [ReferenceRanges] (
  [ReferenceRangeID] INTEGER PRIMARY KEY AUTOINCREMENT,
  [Standard] TEXT,
  [BillableItemCode] TEXT,
  [Specie] TEXT,
  [AlertLow] REAL NOT NULL DEFAULT 0,
  [Minimum] REAL NOT NULL DEFAULT 0,
  [Maximum] REAL NOT NULL DEFAULT 0,
  [AlertHigh] REAL NOT NULL DEFAULT 0,
  [AlertNotificationEmail] TEXT,
  [IsActive] BIT NOT NULL DEFAULT 0,
  [CreatedAt] DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  [CreatedBy] TEXT,
  [Company_CompanyID] INTEGER,
  FOREIGN KEY ([Company_CompanyID]) REFERENCES [Companies] ([CompanyID])
);
CREATE INDEX [IX_ReferenceRanges_Company_CompanyID] ON [ReferenceRanges] ([Company_CompanyID]);

CREATE TABLE [ReflexScripts] (
  [ReflexScriptID] INTEGER PRIMARY KEY AUTOINCREMENT,
  [Company_CompanyID] INTEGER,
  FOREIGN KEY ([Company_CompanyID]) REFERENCES [Companies] ([CompanyID])
);
CREATE INDEX [IX_ReflexScripts_Company_CompanyID] ON [ReflexScripts] ([Company_CompanyID]);

CREATE TABLE [ReportNames] (
  [ReportNameID] INTEGER PRIMARY KEY AUTOINCREMENT,
  [Company_CompanyID] INTEGER,
  FOREIGN KEY ([Company_CompanyID]) REFERENCES [Companies] ([CompanyID])
);
CREATE INDEX [IX_ReportNames_Company_CompanyID] ON [ReportNames] ([Company_CompanyID]);

CREATE TABLE [Reports] (
  [ReportID] INTEGER PRIMARY KEY AUTOINCREMENT,
  [Description] TEXT,
  [ReportType] TINYINT NOT NULL DEFAULT 0,
  [Extension] TINYINT NOT NULL DEFAULT 0,
  [Language] TINYINT NOT NULL DEFAULT 0,
  [Path] TEXT,
  [ReportStatus] TINYINT NOT NULL DEFAULT 0,
  [SignedBy] TEXT,
  [SignedAt] DATETIME,
  [ConversionCost] INT NOT NULL DEFAULT 0,
  [CreatedBy] TEXT,
  [CreatedAt] DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  [IsDeleted] BIT NOT NULL DEFAULT 0,
  [Client_ClientID] INTEGER,
  [Company_CompanyID] INTEGER,
  [Invoice_InvoiceID] INTEGER,
  [Photo_PhotoID] INTEGER,
  FOREIGN KEY ([Client_ClientID]) REFERENCES [Clients] ([ClientID]),
  FOREIGN KEY ([Company_CompanyID]) REFERENCES [Companies] ([CompanyID]),
  FOREIGN KEY ([Invoice_InvoiceID]) REFERENCES [Invoices] ([InvoiceID]),
  FOREIGN KEY ([Photo_PhotoID]) REFERENCES [Photos] ([PhotoID])
);
CREATE INDEX [IX_Reports_Client_ClientID] ON [Reports] ([Client_ClientID]);
CREATE INDEX [IX_Reports_Company_CompanyID] ON [Reports] ([Company_CompanyID]);
CREATE INDEX [IX_Reports_Invoice_InvoiceID] ON [Reports] ([Invoice_InvoiceID]);
CREATE INDEX [IX_Reports_Photo_PhotoID] ON [Reports] ([Photo_PhotoID]);

CREATE TABLE [ReportTemplates] (
  [ReportTemplateID] INTEGER PRIMARY KEY AUTOINCREMENT,
  [Description] TEXT,
  [Extension] TINYINT NOT NULL DEFAULT 0,
  [Language] TINYINT NOT NULL DEFAULT 0,
  [BLOB] BLOB,
  [SizeInBytes] INTEGER NOT NULL DEFAULT 0,
  [GUID] TEXT,
  [Path] TEXT,
  [SignatureUserRoles] TEXT,
  [FormName] TEXT,
  [TokenRow] INT NOT NULL DEFAULT 0,
  [DataRow] INT NOT NULL DEFAULT 0,
  [SignatureRow] INT NOT NULL DEFAULT 0,
  [SignatureColumn] INT NOT NULL DEFAULT 0,
  [SignatureSize] INT NOT NULL DEFAULT 0,
  [CredentialsRow] INT NOT NULL DEFAULT 0,
  [CredentialsColumn] INT NOT NULL DEFAULT 0,
  [IsRowRepeater] BIT NOT NULL DEFAULT 0,
  [ConditionalRowLogic] TEXT,
  [IsAddSignature] BIT NOT NULL DEFAULT 0,
  [IsExcelTokensUsed] BIT NOT NULL DEFAULT 0,
  [Filter] TEXT,
  [Entity] TINYINT NOT NULL DEFAULT 0,
  [SortDirection] TINYINT NOT NULL DEFAULT 0,
  [SortOrder] TEXT,
  [CoverPages] TEXT,
  [DeleteRowsCheckCells] TEXT,
  [WordLayout] TINYINT NOT NULL DEFAULT 0,
  [WordSegment] TEXT,
  [HeaderSegment] TEXT,
  [FooterSegment] TEXT,
  [FormFilter] TEXT,
  [IsProximityMapEnabled] BIT NOT NULL DEFAULT 0,
  [ProximityMapFormTokenTrigger] TEXT,
  [ProximityMapTriggerPhrase] TEXT,
  [ProximityMapDefaultMarkerColor] TEXT,
  [ProximityMapTriggerMarkerColor] TEXT,
  [IsActive] BIT NOT NULL DEFAULT 0,
  [Developer] TEXT,
  [UpdatedAt] DATETIME,
  [CreatedBy] TEXT,
  [CreatedAt] DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  [Version] INT NOT NULL DEFAULT 0,
  [UpdatedBy] TEXT,
  [Order] INT NOT NULL DEFAULT 0,
  [IsIndividualReports] BIT NOT NULL DEFAULT 0,
  [IsMultipleSamplesPerPage] BIT NOT NULL DEFAULT 0,
  [MaxColumnsPerPage] INT NOT NULL DEFAULT 0,
  [SampleNumberCode] TEXT,
  [SystemCode] TEXT,
  [SampleNumberColumn] TEXT,
  [RowLayout] TEXT,
  [TabPrefix] TEXT,
  [IsRemoveTemplate] BIT NOT NULL DEFAULT 0,
  [Company_CompanyID] INTEGER,
  FOREIGN KEY ([Company_CompanyID]) REFERENCES [Companies] ([CompanyID])
);
CREATE INDEX [IX_ReportTemplates_Company_CompanyID] ON [ReportTemplates] ([Company_CompanyID]);

CREATE TABLE [RoleDescriptions] (
  [RoleDescriptionID] INTEGER PRIMARY KEY AUTOINCREMENT,
  [Role] TEXT,
  [Description] TEXT,
  [CreatedAt] DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  [CreatedBy] TEXT,
  [IsActive] BIT NOT NULL DEFAULT 0,
  [IsDeleted] BIT NOT NULL DEFAULT 0,
  [Company_CompanyID] INTEGER,
  FOREIGN KEY ([Company_CompanyID]) REFERENCES [Companies] ([CompanyID])
);
CREATE INDEX [IX_RoleDescriptions_Company_CompanyID] ON [RoleDescriptions] ([Company_CompanyID]);

CREATE TABLE [SearchCaches] (
  [SearchCacheID] INTEGER PRIMARY KEY AUTOINCREMENT,
  [UserID] INTEGER NOT NULL DEFAULT 0,
  [SearchTerm] TEXT,
  [IsDeleted] BIT NOT NULL DEFAULT 0
);

CREATE TABLE [SearchIndexes] (
  [SearchIndexID] INTEGER PRIMARY KEY AUTOINCREMENT,
  [TableName] TEXT,
  [TableID] INTEGER NOT NULL DEFAULT 0,
  [SearchText] TEXT,
  [DisplayText] TEXT,
  [CreatedAt] DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  [IsDeleted] BIT NOT NULL DEFAULT 0,
  [IsActive] BIT NOT NULL DEFAULT 0,
  [Company_CompanyID] INTEGER,
  FOREIGN KEY ([Company_CompanyID]) REFERENCES [Companies] ([CompanyID])
);
CREATE INDEX [IX_SearchIndexes_Company_CompanyID] ON [SearchIndexes] ([Company_CompanyID]);

CREATE TABLE [SemenCollections] (
  [SemenCollectionID] INTEGER PRIMARY KEY AUTOINCREMENT,
  [Volume] DECIMAL(18,2) NOT NULL DEFAULT 0,
  [PhotoMeter] DECIMAL(18,2) NOT NULL DEFAULT 0,
  [DilutionFactor] DECIMAL(18,2) NOT NULL DEFAULT 0,
  [DilutedVolume] DECIMAL(18,2) NOT NULL DEFAULT 0,
  [TotalStraws] INT NOT NULL DEFAULT 0,
  [Consistency] TEXT,
  [Motility] TEXT,
  [StrawType] TEXT,
  [CreatedAt] DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  [CreatedBy] TEXT,
  [Code] TEXT,
  [IsDeleted] BIT NOT NULL DEFAULT 0,
  [Company_CompanyID] INTEGER,
  [Subject_SubjectID] INTEGER,
  FOREIGN KEY ([Company_CompanyID]) REFERENCES [Companies] ([CompanyID]),
  FOREIGN KEY ([Subject_SubjectID]) REFERENCES [Subjects] ([SubjectID])
);
CREATE INDEX [IX_SemenCollections_Company_CompanyID] ON [SemenCollections] ([Company_CompanyID]);
CREATE INDEX [IX_SemenCollections_Subject_SubjectID] ON [SemenCollections] ([Subject_SubjectID]);

CREATE TABLE [Sequences] (
  [SequenceID] INTEGER PRIMARY KEY AUTOINCREMENT,
  [Keyword] TEXT,
  [PropertyName] TEXT,
  [Counter] INTEGER NOT NULL DEFAULT 0,
  [UpdatedAt] DATETIME,
  [Company_CompanyID] INTEGER,
  FOREIGN KEY ([Company_CompanyID]) REFERENCES [Companies] ([CompanyID])
);
CREATE INDEX [IX_Sequences_Company_CompanyID] ON [Sequences] ([Company_CompanyID]);

CREATE TABLE [Settings] (
  [SettingID] INTEGER PRIMARY KEY AUTOINCREMENT,
  [IsSearchHistoryVisible] BIT NOT NULL DEFAULT 0,
  [MapCenterLatitude] DECIMAL(18,4) NOT NULL DEFAULT 0,
  [MapCenterLongitude] DECIMAL(18,4) NOT NULL DEFAULT 0,
  [MapZoom] INT NOT NULL DEFAULT 0,
  [CompanyLogo] TEXT,
  [LandingPage] TEXT,
  [RoleAdministrators] TEXT,
  [CertificateNumberPattern] TEXT,
  [CertificateNumberPadding] INT NOT NULL DEFAULT 0,
  [CertificateNumber] INTEGER NOT NULL DEFAULT 0,
  [IsUseClientCertificateNumber] BIT NOT NULL DEFAULT 0,
  [DateFormat] TEXT,
  [DefaultRolesForNewUsers] TEXT,
  [IsNewContactCreated] BIT NOT NULL DEFAULT 0,
  [IsOnlyAllowQuantityToBeUpdated] BIT NOT NULL DEFAULT 0,
  [InstallationTemplate] TEXT,
  [IsValidateNewUserLinkedClients] BIT NOT NULL DEFAULT 0,
  [DecimalPrecision] INT NOT NULL DEFAULT 0,
  [HideDocumentListColumns] TEXT,
  [HighlightColour] TEXT,
  [TransactionColumns] TEXT,
  [InvoiceNumber] INTEGER NOT NULL DEFAULT 0,
  [InvoiceNumberPattern] TEXT,
  [InvoiceNumberPadding] INT NOT NULL DEFAULT 0,
  [ProFormaNumber] INTEGER NOT NULL DEFAULT 0,
  [StatementNumber] INTEGER NOT NULL DEFAULT 0,
  [JournalNumber] INTEGER NOT NULL DEFAULT 0,
  [CreditNoteNumber] INTEGER NOT NULL DEFAULT 0,
  [EstimateNumber] INTEGER NOT NULL DEFAULT 0,
  [ReceiptNumber] INTEGER NOT NULL DEFAULT 0,
  [RecurringInvoiceNumber] INTEGER NOT NULL DEFAULT 0,
  [InvoiceEmailFrom] TEXT,
  [InvoiceEmailSubject] TEXT,
  [InvoiceSandboxIsEnabled] BIT NOT NULL DEFAULT 0,
  [InvoiceSandboxEmailTo] TEXT,
  [EstimateTemplate] TEXT,
  [InvoiceTemplate] TEXT,
  [PaymentTemplate] TEXT,
  [CreditNoteTemplate] TEXT,
  [JournalTemplate] TEXT,
  [StatementTemplate] TEXT,
  [DefaultTemplate] TEXT,
  [StatementThreshold] DECIMAL(18,2) NOT NULL DEFAULT 0,
  [FinancialYearEnd] INT NOT NULL DEFAULT 0,
  [FromEmailAddress] TEXT,
  [CCEmailAddress] TEXT,
  [EmailSubject] TEXT,
  [IsShowClientSelectorInBillableItems] BIT NOT NULL DEFAULT 0,
  [TaxDescription] TEXT,
  [TaxRate] DECIMAL(18,2) NOT NULL DEFAULT 0,
  [LabNumber] INTEGER NOT NULL DEFAULT 0,
  [LabNumberPattern] TEXT,
  [LabNumberPadding] INT NOT NULL DEFAULT 0,
  [LabTemplate] TEXT,
  [IsLabProductFilterEnabled] BIT NOT NULL DEFAULT 0,
  [IsQuantityColumnVisible] BIT NOT NULL DEFAULT 0,
  [IsCalculationColumnVisible] BIT NOT NULL DEFAULT 0,
  [IsBillableItemsVisible] BIT NOT NULL DEFAULT 0,
  [IsTransactionSearchTermsHidden] BIT NOT NULL DEFAULT 0,
  [IsLaboratorySandboxEnabled] BIT NOT NULL DEFAULT 0,
  [LaboratorySandboxEmailTo] TEXT,
  [IsLaboratoryServicesVisible] BIT NOT NULL DEFAULT 0,
  [LaboratoryFromEmailAddress] TEXT,
  [IsShowSeedCertification] BIT NOT NULL DEFAULT 0,
  [WorksheetGroups] TEXT,
  [WorksheetStatuses] TEXT,
  [ShowInterfaceResults] BIT NOT NULL DEFAULT 0,
  [FertilityTemplateID] INTEGER NOT NULL DEFAULT 0,
  [FertilityInterfaceFields] TEXT,
  [CollectionTemplateID] INTEGER NOT NULL DEFAULT 0,
  [CollectionInterfaceFields] TEXT,
  [HideGroupTabs] TEXT,
  [UIDPattern] TEXT,
  [UIDLastNumber] INT NOT NULL DEFAULT 0,
  [UIDPatternPadding] INT NOT NULL DEFAULT 0,
  [IsUIDUpdatesAllowed] BIT NOT NULL DEFAULT 0,
  [IsFPAEnabled] BIT NOT NULL DEFAULT 0,
  [WeatherAreaIDs] TEXT,
  [IsCPAEnabled] BIT NOT NULL DEFAULT 0,
  [HidePhotoListColumns] TEXT,
  [IsNotifyTaskCreatorEnabled] BIT NOT NULL DEFAULT 0,
  [RatingMessage] TEXT,
  [MaximumOpenTasks] INT NOT NULL DEFAULT 0,
  [OpenTaskThreshold] INT NOT NULL DEFAULT 0,
  [AppendExcelTemplate] TEXT,
  [DefaulLayoutsForNewUsers] TEXT,
  [DefaultFormsForNewUsers] TEXT,
  [DefaultChecklistsForNewUsers] TEXT,
  [TaskColumns] TEXT,
  [ClientNumber] INTEGER NOT NULL DEFAULT 0,
  [ClientNumberPattern] TEXT,
  [IsSubjectsVisible] BIT NOT NULL DEFAULT 0,
  [IsStrawsVisible] BIT NOT NULL DEFAULT 0,
  [IsInvoicesVisibleOnClientProfile] BIT NOT NULL DEFAULT 0,
  [IsStatementVisibleOnClientProfile] BIT NOT NULL DEFAULT 0,
  [IsShowClientGeolocations] BIT NOT NULL DEFAULT 0,
  [IsShowClientGeofences] BIT NOT NULL DEFAULT 0,
  [IsBarcodeScannerEnabled] BIT NOT NULL DEFAULT 0,
  [BarcodePrinterName] TEXT,
  [Developer] TEXT,
  [companyCode] TEXT NOT NULL DEFAULT '',
  [Company_CompanyID] INTEGER,
  [DefaultAffiliate_AffiliateID] INTEGER,
  FOREIGN KEY ([Company_CompanyID]) REFERENCES [Companies] ([CompanyID]),
  FOREIGN KEY ([DefaultAffiliate_AffiliateID]) REFERENCES [Affiliates] ([AffiliateID])
);
CREATE INDEX [IX_Settings_Company_CompanyID] ON [Settings] ([Company_CompanyID]);
CREATE INDEX [IX_Settings_DefaultAffiliate_AffiliateID] ON [Settings] ([DefaultAffiliate_AffiliateID]);

CREATE TABLE [Snapshots] (
  [SnapshotID] INTEGER PRIMARY KEY AUTOINCREMENT,
  [UID] TEXT,
  [Sequence] INT NOT NULL DEFAULT 0,
  [Number] TEXT,
  [ImagePath] TEXT,
  [Heading] INT NOT NULL DEFAULT 0,
  [Latitude] REAL NOT NULL DEFAULT 0,
  [Longitude] REAL NOT NULL DEFAULT 0,
  [Accuracy] REAL NOT NULL DEFAULT 0,
  [CompassDirection] TEXT,
  [Note] TEXT,
  [IsManual] BIT NOT NULL DEFAULT 0,
  [UploadedAt] DATETIME,
  [IsActive] BIT NOT NULL DEFAULT 0,
  [IsDeleted] BIT NOT NULL DEFAULT 0,
  [IsArchived] BIT NOT NULL DEFAULT 0,
  [IsCoverPhoto] BIT NOT NULL DEFAULT 0,
  [CreatedAt] DATETIME,
  [CreatedBy] TEXT,
  [CreatedByUserID] INTEGER NOT NULL DEFAULT 0,
  [BillableItem_BillableItemID] INTEGER,
  [Company_CompanyID] INTEGER,
  [Photo_PhotoID] INTEGER,
  FOREIGN KEY ([BillableItem_BillableItemID]) REFERENCES [BillableItems] ([BillableItemID]),
  FOREIGN KEY ([Company_CompanyID]) REFERENCES [Companies] ([CompanyID]),
  FOREIGN KEY ([Photo_PhotoID]) REFERENCES [Photos] ([PhotoID])
);
CREATE INDEX [IX_Snapshots_BillableItem_BillableItemID] ON [Snapshots] ([BillableItem_BillableItemID]);
CREATE INDEX [IX_Snapshots_Company_CompanyID] ON [Snapshots] ([Company_CompanyID]);
CREATE INDEX [IX_Snapshots_Photo_PhotoID] ON [Snapshots] ([Photo_PhotoID]);

CREATE TABLE [SourceDocuments] (
  [SourceDocumentID] INTEGER PRIMARY KEY AUTOINCREMENT,
  [Description] TEXT,
  [Category] TEXT,
  [FileExtension] TEXT,
  [BLOB] BLOB,
  [SizeInBytes] INTEGER NOT NULL DEFAULT 0,
  [IsActive] BIT NOT NULL DEFAULT 0,
  [IsDeleted] BIT NOT NULL DEFAULT 0,
  [MaxImageWidthCm] REAL NOT NULL DEFAULT 0,
  [CreatedAt] DATETIME,
  [CreatedBy] TEXT,
  [Affiliate_AffiliateID] INTEGER,
  [Company_CompanyID] INTEGER,
  FOREIGN KEY ([Affiliate_AffiliateID]) REFERENCES [Affiliates] ([AffiliateID]),
  FOREIGN KEY ([Company_CompanyID]) REFERENCES [Companies] ([CompanyID])
);
CREATE INDEX [IX_SourceDocuments_Affiliate_AffiliateID] ON [SourceDocuments] ([Affiliate_AffiliateID]);
CREATE INDEX [IX_SourceDocuments_Company_CompanyID] ON [SourceDocuments] ([Company_CompanyID]);

CREATE TABLE [Species] (
  [SpecieID] INTEGER PRIMARY KEY AUTOINCREMENT,
  [IsDeleted] BIT NOT NULL DEFAULT 0,
  [Description] TEXT,
  [Code] TEXT,
  [LegacyID] INTEGER NOT NULL DEFAULT 0,
  [IsImported] BIT NOT NULL DEFAULT 0,
  [StorageCost] DECIMAL(18,2) NOT NULL DEFAULT 0,
  [CommonName] TEXT,
  [CollectionReflexTemplateID] INTEGER NOT NULL DEFAULT 0,
  [FertilityReflexTemplateID] INTEGER NOT NULL DEFAULT 0,
  [Company_CompanyID] INTEGER,
  FOREIGN KEY ([Company_CompanyID]) REFERENCES [Companies] ([CompanyID])
);
CREATE INDEX [IX_Species_Company_CompanyID] ON [Species] ([Company_CompanyID]);

CREATE TABLE [StorageCodes] (
  [StorageCodeID] INTEGER PRIMARY KEY AUTOINCREMENT,
  [Code] TEXT,
  [Description] TEXT,
  [Company_CompanyID] INTEGER,
  FOREIGN KEY ([Company_CompanyID]) REFERENCES [Companies] ([CompanyID])
);
CREATE INDEX [IX_StorageCodes_Company_CompanyID] ON [StorageCodes] ([Company_CompanyID]);

CREATE TABLE [StrawMovements] (
  [StrawMovementID] INTEGER PRIMARY KEY AUTOINCREMENT,
  [TotalUnitsMoved] INT NOT NULL DEFAULT 0,
  [TotalUnitsLeft] INT NOT NULL DEFAULT 0,
  [LegacyID] INTEGER NOT NULL DEFAULT 0,
  [StrawNumber] TEXT,
  [IsImported] BIT NOT NULL DEFAULT 0,
  [Notes] TEXT,
  [BLOB] BLOB,
  [FileExtension] TEXT,
  [SizeInBytes] INTEGER NOT NULL DEFAULT 0,
  [CreatedAt] DATETIME,
  [CreatedBy] TEXT,
  [RequestedBy] TEXT,
  [Client_ClientID] INTEGER,
  [Company_CompanyID] INTEGER,
  [Straw_StrawID] INTEGER,
  FOREIGN KEY ([Client_ClientID]) REFERENCES [Clients] ([ClientID]),
  FOREIGN KEY ([Company_CompanyID]) REFERENCES [Companies] ([CompanyID]),
  FOREIGN KEY ([Straw_StrawID]) REFERENCES [Straws] ([StrawID])
);
CREATE INDEX [IX_StrawMovements_Client_ClientID] ON [StrawMovements] ([Client_ClientID]);
CREATE INDEX [IX_StrawMovements_Company_CompanyID] ON [StrawMovements] ([Company_CompanyID]);
CREATE INDEX [IX_StrawMovements_Straw_StrawID] ON [StrawMovements] ([Straw_StrawID]);

CREATE TABLE [StrawNotes] (
  [StrawNoteID] INTEGER PRIMARY KEY AUTOINCREMENT,
  [CreatedAt] DATETIME,
  [CreatedBy] TEXT,
  [IsVisible] BIT NOT NULL DEFAULT 0,
  [LegacyID] INTEGER NOT NULL DEFAULT 0,
  [IsImported] BIT NOT NULL DEFAULT 0,
  [Notes] TEXT,
  [Client_ClientID] INTEGER,
  [Company_CompanyID] INTEGER,
  [Straw_StrawID] INTEGER,
  FOREIGN KEY ([Client_ClientID]) REFERENCES [Clients] ([ClientID]),
  FOREIGN KEY ([Company_CompanyID]) REFERENCES [Companies] ([CompanyID]),
  FOREIGN KEY ([Straw_StrawID]) REFERENCES [Straws] ([StrawID])
);
CREATE INDEX [IX_StrawNotes_Client_ClientID] ON [StrawNotes] ([Client_ClientID]);
CREATE INDEX [IX_StrawNotes_Company_CompanyID] ON [StrawNotes] ([Company_CompanyID]);
CREATE INDEX [IX_StrawNotes_Straw_StrawID] ON [StrawNotes] ([Straw_StrawID]);

CREATE TABLE [Straws] (
  [StrawID] INTEGER PRIMARY KEY AUTOINCREMENT,
  [Type] TEXT,
  [Number] TEXT,
  [Colour] TEXT,
  [CapColour] TEXT,
  [Total] INT NOT NULL DEFAULT 0,
  [InStorage] INT NOT NULL DEFAULT 0,
  [StorageLocation1] TEXT,
  [StorageLocation2] TEXT,
  [StorageLocation3] TEXT,
  [StorageCode] TEXT,
  [LegacyAffiliate] TEXT,
  [LegacySemenCollectionID] INTEGER NOT NULL DEFAULT 0,
  [LegacySubjectID] INTEGER NOT NULL DEFAULT 0,
  [LegacyClientID] INTEGER NOT NULL DEFAULT 0,
  [LegacyBreedID] INTEGER NOT NULL DEFAULT 0,
  [LegacyID] INTEGER NOT NULL DEFAULT 0,
  [IsImported] BIT NOT NULL DEFAULT 0,
  [InterfaceSession] TEXT,
  [IsSelected] BIT NOT NULL DEFAULT 0,
  [IsOnhold] BIT NOT NULL DEFAULT 0,
  [IsToBePrinted] BIT NOT NULL DEFAULT 0,
  [IsToBeFrozen] BIT NOT NULL DEFAULT 0,
  [CreatedAt] DATETIME,
  [CreatedBy] TEXT,
  [IsDeleted] BIT NOT NULL DEFAULT 0,
  [Affiliate_AffiliateID] INTEGER,
  [Client_ClientID] INTEGER,
  [Company_CompanyID] INTEGER,
  [SemenCollection_SemenCollectionID] INTEGER,
  [Subject_SubjectID] INTEGER,
  FOREIGN KEY ([Affiliate_AffiliateID]) REFERENCES [Affiliates] ([AffiliateID]),
  FOREIGN KEY ([Client_ClientID]) REFERENCES [Clients] ([ClientID]),
  FOREIGN KEY ([Company_CompanyID]) REFERENCES [Companies] ([CompanyID]),
  FOREIGN KEY ([SemenCollection_SemenCollectionID]) REFERENCES [SemenCollections] ([SemenCollectionID]),
  FOREIGN KEY ([Subject_SubjectID]) REFERENCES [Subjects] ([SubjectID])
);
CREATE INDEX [IX_Straws_Affiliate_AffiliateID] ON [Straws] ([Affiliate_AffiliateID]);
CREATE INDEX [IX_Straws_Client_ClientID] ON [Straws] ([Client_ClientID]);
CREATE INDEX [IX_Straws_Company_CompanyID] ON [Straws] ([Company_CompanyID]);
CREATE INDEX [IX_Straws_SemenCollection_SemenCollectionID] ON [Straws] ([SemenCollection_SemenCollectionID]);
CREATE INDEX [IX_Straws_Subject_SubjectID] ON [Straws] ([Subject_SubjectID]);

CREATE TABLE [StrawTypes] (
  [StrawTypeID] INTEGER PRIMARY KEY AUTOINCREMENT,
  [Description] TEXT,
  [Company_CompanyID] INTEGER,
  FOREIGN KEY ([Company_CompanyID]) REFERENCES [Companies] ([CompanyID])
);
CREATE INDEX [IX_StrawTypes_Company_CompanyID] ON [StrawTypes] ([Company_CompanyID]);

CREATE TABLE [StrawWithdrawals] (
  [StrawWithdrawalID] INTEGER PRIMARY KEY AUTOINCREMENT,
  [IsDeleted] BIT NOT NULL DEFAULT 0,
  [CreatedAt] DATETIME,
  [CreatedBy] TEXT,
  [IsVisible] BIT NOT NULL DEFAULT 0,
  [Affiliate_AffiliateID] INTEGER,
  [Client_ClientID] INTEGER,
  [Company_CompanyID] INTEGER,
  [Straw_StrawID] INTEGER,
  FOREIGN KEY ([Affiliate_AffiliateID]) REFERENCES [Affiliates] ([AffiliateID]),
  FOREIGN KEY ([Client_ClientID]) REFERENCES [Clients] ([ClientID]),
  FOREIGN KEY ([Company_CompanyID]) REFERENCES [Companies] ([CompanyID]),
  FOREIGN KEY ([Straw_StrawID]) REFERENCES [Straws] ([StrawID])
);
CREATE INDEX [IX_StrawWithdrawals_Affiliate_AffiliateID] ON [StrawWithdrawals] ([Affiliate_AffiliateID]);
CREATE INDEX [IX_StrawWithdrawals_Client_ClientID] ON [StrawWithdrawals] ([Client_ClientID]);
CREATE INDEX [IX_StrawWithdrawals_Company_CompanyID] ON [StrawWithdrawals] ([Company_CompanyID]);
CREATE INDEX [IX_StrawWithdrawals_Straw_StrawID] ON [StrawWithdrawals] ([Straw_StrawID]);

CREATE TABLE [SubjectDefinitions] (
  [SubjectDefinitionID] INTEGER PRIMARY KEY AUTOINCREMENT,
  [Code] TEXT,
  [MappedEntity] TEXT,
  [AggregateFunction] TEXT,
  [Condition] TEXT,
  [IsActive] BIT NOT NULL DEFAULT 0,
  [Company_CompanyID] INTEGER,
  FOREIGN KEY ([Company_CompanyID]) REFERENCES [Companies] ([CompanyID])
);
CREATE INDEX [IX_SubjectDefinitions_Company_CompanyID] ON [SubjectDefinitions] ([Company_CompanyID]);

CREATE TABLE [SubjectMovements] (
  [SubjectMovementID] INTEGER PRIMARY KEY AUTOINCREMENT,
  [IsActive] BIT NOT NULL DEFAULT 0,
  [CreatedAt] DATETIME,
  [CreatedBy] TEXT,
  [IsDeleted] BIT NOT NULL DEFAULT 0,
  [LegacyID] INTEGER NOT NULL DEFAULT 0,
  [IsImported] BIT NOT NULL DEFAULT 0,
  [Client_ClientID] INTEGER,
  [Company_CompanyID] INTEGER,
  [Subject_SubjectID] INTEGER,
  FOREIGN KEY ([Client_ClientID]) REFERENCES [Clients] ([ClientID]),
  FOREIGN KEY ([Company_CompanyID]) REFERENCES [Companies] ([CompanyID]),
  FOREIGN KEY ([Subject_SubjectID]) REFERENCES [Subjects] ([SubjectID])
);
CREATE INDEX [IX_SubjectMovements_Client_ClientID] ON [SubjectMovements] ([Client_ClientID]);
CREATE INDEX [IX_SubjectMovements_Company_CompanyID] ON [SubjectMovements] ([Company_CompanyID]);
CREATE INDEX [IX_SubjectMovements_Subject_SubjectID] ON [SubjectMovements] ([Subject_SubjectID]);

CREATE TABLE [Subjects] (
  [SubjectID] INTEGER PRIMARY KEY AUTOINCREMENT,
  [Name] TEXT,
  [IDNumber] TEXT,
  [Age] DECIMAL(18,2) NOT NULL DEFAULT 0,
  [TemporaryID] TEXT,
  [ReconNote] TEXT,
  [InternalNotes] TEXT,
  [DOB] DATETIME,
  [CreatedAt] DATETIME,
  [CreatedBy] TEXT,
  [IsDeleted] BIT NOT NULL DEFAULT 0,
  [LegacyID] INTEGER NOT NULL DEFAULT 0,
  [IsVisible] BIT NOT NULL DEFAULT 0,
  [IsImported] BIT NOT NULL DEFAULT 0,
  [IsActive] BIT NOT NULL DEFAULT 0,
  [Breed_BreedID] INTEGER,
  [Client_ClientID] INTEGER,
  [Company_CompanyID] INTEGER,
  [Gender_GenderID] INTEGER,
  [Group_GroupID] INTEGER,
  [Specie_SpecieID] INTEGER,
  FOREIGN KEY ([Breed_BreedID]) REFERENCES [Breeds] ([BreedID]),
  FOREIGN KEY ([Client_ClientID]) REFERENCES [Clients] ([ClientID]),
  FOREIGN KEY ([Company_CompanyID]) REFERENCES [Companies] ([CompanyID]),
  FOREIGN KEY ([Gender_GenderID]) REFERENCES [Genders] ([GenderID]),
  FOREIGN KEY ([Group_GroupID]) REFERENCES [Groups] ([GroupID]),
  FOREIGN KEY ([Specie_SpecieID]) REFERENCES [Species] ([SpecieID])
);
CREATE INDEX [IX_Subjects_Breed_BreedID] ON [Subjects] ([Breed_BreedID]);
CREATE INDEX [IX_Subjects_Client_ClientID] ON [Subjects] ([Client_ClientID]);
CREATE INDEX [IX_Subjects_Company_CompanyID] ON [Subjects] ([Company_CompanyID]);
CREATE INDEX [IX_Subjects_Gender_GenderID] ON [Subjects] ([Gender_GenderID]);
CREATE INDEX [IX_Subjects_Group_GroupID] ON [Subjects] ([Group_GroupID]);
CREATE INDEX [IX_Subjects_Specie_SpecieID] ON [Subjects] ([Specie_SpecieID]);

CREATE TABLE [TransactionAutomations] (
  [TransactionAutomationID] INTEGER PRIMARY KEY AUTOINCREMENT,
  [Description] TEXT,
  [FileType] TINYINT NOT NULL DEFAULT 0,
  [StartRow] INT NOT NULL DEFAULT 0,
  [TestCodeToMatch] TEXT,
  [SampleNumberColumn] TEXT,
  [TestCodeColumn] TEXT,
  [TestResultColumn] TEXT,
  [ResultTranslation] TINYINT NOT NULL DEFAULT 0,
  [TranslationInputParameter] TEXT,
  [TranslationOutputValue] TEXT,
  [TransactionCodeToUpdate] TEXT,
  [Order] INT NOT NULL DEFAULT 0,
  [IsDeleted] BIT NOT NULL DEFAULT 0,
  [IsActive] BIT NOT NULL DEFAULT 0,
  [CreatedAt] DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  [CreatedBy] TEXT,
  [Company_CompanyID] INTEGER,
  FOREIGN KEY ([Company_CompanyID]) REFERENCES [Companies] ([CompanyID])
);
CREATE INDEX [IX_TransactionAutomations_Company_CompanyID] ON [TransactionAutomations] ([Company_CompanyID]);

CREATE TABLE [TransactionGroups] (
  [TransactionGroupID] INTEGER PRIMARY KEY AUTOINCREMENT,
  [Description] TEXT,
  [Status] TEXT,
  [CreatedAt] DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  [CreatedBy] TEXT,
  [LastUpdatedAt] DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  [LastUpdatedBy] TEXT,
  [IsActive] BIT NOT NULL DEFAULT 0,
  [IsDeleted] BIT NOT NULL DEFAULT 0,
  [Client_ClientID] INTEGER,
  [Company_CompanyID] INTEGER,
  [Invoice_InvoiceID] INTEGER,
  [Transaction_TransactionID] INTEGER,
  FOREIGN KEY ([Client_ClientID]) REFERENCES [Clients] ([ClientID]),
  FOREIGN KEY ([Company_CompanyID]) REFERENCES [Companies] ([CompanyID]),
  FOREIGN KEY ([Invoice_InvoiceID]) REFERENCES [Invoices] ([InvoiceID]),
  FOREIGN KEY ([Transaction_TransactionID]) REFERENCES [Transactions] ([TransactionID])
);
CREATE INDEX [IX_TransactionGroups_Client_ClientID] ON [TransactionGroups] ([Client_ClientID]);
CREATE INDEX [IX_TransactionGroups_Company_CompanyID] ON [TransactionGroups] ([Company_CompanyID]);
CREATE INDEX [IX_TransactionGroups_Invoice_InvoiceID] ON [TransactionGroups] ([Invoice_InvoiceID]);
CREATE INDEX [IX_TransactionGroups_Transaction_TransactionID] ON [TransactionGroups] ([Transaction_TransactionID]);

CREATE TABLE [Transactions] (
  [TransactionID] INTEGER PRIMARY KEY AUTOINCREMENT,
  [Quantity] DECIMAL(18,5) NOT NULL DEFAULT 0,
  [Description] TEXT,
  [BillableItemCode] TEXT,
  [InterfaceCode] TEXT,
  [TaxDescription] TEXT,
  [IsTaxApplicable] BIT NOT NULL DEFAULT 0,
  [Total] DECIMAL(18,2) NOT NULL DEFAULT 0,
  [TotalIncTax] DECIMAL(18,2) NOT NULL DEFAULT 0,
  [Value] TEXT,
  [IsInvoiceCreated] BIT NOT NULL DEFAULT 0,
  [LegacyInvoiceNumber] TEXT,
  [IsFinalised] BIT NOT NULL DEFAULT 0,
  [UnitPrice] DECIMAL(18,2) NOT NULL DEFAULT 0,
  [InterestRate] DECIMAL(18,2) NOT NULL DEFAULT 0,
  [TotalClientDebitInterest] DECIMAL(18,2) NOT NULL DEFAULT 0,
  [UnitOfMeasure] TEXT,
  [ExcelCell] TEXT,
  [ExcelCellQC] TEXT,
  [ShowOnReport] BIT NOT NULL DEFAULT 0,
  [Department] TEXT,
  [IsManualEntryAllowed] BIT NOT NULL DEFAULT 0,
  [QualityControl] TEXT,
  [IsLimitWarningEnabled] BIT NOT NULL DEFAULT 0,
  [LowerLimitWarning] DECIMAL(18,2) NOT NULL DEFAULT 0,
  [LowerLimitReference] DECIMAL(18,2) NOT NULL DEFAULT 0,
  [UpperLimitReference] DECIMAL(18,2) NOT NULL DEFAULT 0,
  [UpperLimitWarning] DECIMAL(18,2) NOT NULL DEFAULT 0,
  [IsWarningNotificationsEnabled] BIT NOT NULL DEFAULT 0,
  [SampleNumber] TEXT,
  [InputType] TEXT,
  [OriginalTotal] REAL NOT NULL DEFAULT 0,
  [OriginalTotalIncTax] REAL NOT NULL DEFAULT 0,
  [IsAutoCreated] BIT NOT NULL DEFAULT 0,
  [IsRetest] BIT NOT NULL DEFAULT 0,
  [EstimateValue] DECIMAL(18,2) NOT NULL DEFAULT 0,
  [ClaimedValue] DECIMAL(18,2) NOT NULL DEFAULT 0,
  [ActualValue] DECIMAL(18,2) NOT NULL DEFAULT 0,
  [CreatedAt] DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  [CreatedBy] TEXT,
  [UpdatedAt] DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  [UpdatedBy] TEXT,
  [LegacyTransactionID] INTEGER NOT NULL DEFAULT 0,
  [Calculation] TEXT,
  [Group] TEXT,
  [CalculationError] TEXT,
  [ClientNotes] TEXT,
  [IsDeleted] BIT NOT NULL DEFAULT 0,
  [FormattedValue] TEXT,
  [DisplayOrder] INT NOT NULL DEFAULT 0,
  [IsImported] BIT NOT NULL DEFAULT 0,
  [Custom1] TEXT,
  [Custom2] TEXT,
  [Custom3] TEXT,
  [Custom4] TEXT,
  [Custom5] TEXT,
  [IsExcludedFromRunningTotal] BIT NOT NULL DEFAULT 0,
  [Affiliate_AffiliateID] INTEGER,
  [Batch_BatchID] INTEGER,
  [BillableItem_BillableItemID] INTEGER,
  [Client_ClientID] INTEGER,
  [Company_CompanyID] INTEGER,
  [Invoice_InvoiceID] INTEGER,
  [Payment_PaymentID] INTEGER,
  [TransactionType_TransactionTypeID] INTEGER,
  FOREIGN KEY ([Affiliate_AffiliateID]) REFERENCES [Affiliates] ([AffiliateID]),
  FOREIGN KEY ([Batch_BatchID]) REFERENCES [Batches] ([BatchID]),
  FOREIGN KEY ([BillableItem_BillableItemID]) REFERENCES [BillableItems] ([BillableItemID]),
  FOREIGN KEY ([Client_ClientID]) REFERENCES [Clients] ([ClientID]),
  FOREIGN KEY ([Company_CompanyID]) REFERENCES [Companies] ([CompanyID]),
  FOREIGN KEY ([Invoice_InvoiceID]) REFERENCES [Invoices] ([InvoiceID]),
  FOREIGN KEY ([Payment_PaymentID]) REFERENCES [Payments] ([PaymentID]),
  FOREIGN KEY ([TransactionType_TransactionTypeID]) REFERENCES [TransactionTypes] ([TransactionTypeID])
);
CREATE INDEX [IX_Transactions_Affiliate_AffiliateID] ON [Transactions] ([Affiliate_AffiliateID]);
CREATE INDEX [IX_Transactions_Batch_BatchID] ON [Transactions] ([Batch_BatchID]);
CREATE INDEX [IX_Transactions_BillableItem_BillableItemID] ON [Transactions] ([BillableItem_BillableItemID]);
CREATE INDEX [IX_Transactions_Client_ClientID] ON [Transactions] ([Client_ClientID]);
CREATE INDEX [IX_Transactions_Company_CompanyID] ON [Transactions] ([Company_CompanyID]);
CREATE INDEX [IX_Transactions_Invoice_InvoiceID] ON [Transactions] ([Invoice_InvoiceID]);
CREATE INDEX [IX_Transactions_Payment_PaymentID] ON [Transactions] ([Payment_PaymentID]);
CREATE INDEX [IX_Transactions_TransactionType_TransactionTypeID] ON [Transactions] ([TransactionType_TransactionTypeID]);

CREATE TABLE [TransactionTypes] (
  [TransactionTypeID] INTEGER PRIMARY KEY AUTOINCREMENT,
  [Description] TEXT,
  [Code] TEXT,
  [DisplayOrder] INT NOT NULL DEFAULT 0,
  [IsActive] BIT NOT NULL DEFAULT 0,
  [IsVisible] BIT NOT NULL DEFAULT 0,
  [Company_CompanyID] INTEGER,
  FOREIGN KEY ([Company_CompanyID]) REFERENCES [Companies] ([CompanyID])
);
CREATE INDEX [IX_TransactionTypes_Company_CompanyID] ON [TransactionTypes] ([Company_CompanyID]);

CREATE TABLE [Translations] (
  [TranslationID] INTEGER PRIMARY KEY AUTOINCREMENT,
  [Language] TINYINT NOT NULL DEFAULT 0,
  [Description] TEXT,
  [IsActive] BIT NOT NULL DEFAULT 0,
  [IsDeleted] BIT NOT NULL DEFAULT 0,
  [BillableItem_BillableItemID] INTEGER,
  [Company_CompanyID] INTEGER,
  FOREIGN KEY ([BillableItem_BillableItemID]) REFERENCES [BillableItems] ([BillableItemID]),
  FOREIGN KEY ([Company_CompanyID]) REFERENCES [Companies] ([CompanyID])
);
CREATE INDEX [IX_Translations_BillableItem_BillableItemID] ON [Translations] ([BillableItem_BillableItemID]);
CREATE INDEX [IX_Translations_Company_CompanyID] ON [Translations] ([Company_CompanyID]);

CREATE TABLE [UserActivities] (
  [UserActivityID] INTEGER PRIMARY KEY AUTOINCREMENT,
  [LaboratoryActivity] TINYINT NOT NULL DEFAULT 0,
  [AllowedBillableItemCodes] TEXT,
  [AllowedLaboratoryMethods] TEXT,
  [CreatedBy] TEXT,
  [Description] TEXT,
  [IsEnforced] BIT NOT NULL DEFAULT 0,
  [ValidFrom] DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  [ValidTo] DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  [CreatedAt] DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  [Company_CompanyID] INTEGER,
  [User_UserID] INT,
  FOREIGN KEY ([Company_CompanyID]) REFERENCES [Companies] ([CompanyID]),
  FOREIGN KEY ([User_UserID]) REFERENCES [Users] ([UserID])
);
CREATE INDEX [IX_UserActivities_Company_CompanyID] ON [UserActivities] ([Company_CompanyID]);
CREATE INDEX [IX_UserActivities_User_UserID] ON [UserActivities] ([User_UserID]);

CREATE TABLE [Users] (
  [UserID] INTEGER PRIMARY KEY AUTOINCREMENT,
  [UserName] TEXT,
  [FirstName] TEXT,
  [LastName] TEXT,
  [DisplayName] TEXT,
  [LastLoginDate] DATETIME,
  [CompanyCode] INT NOT NULL DEFAULT 0,
  [PhotoURL] TEXT,
  [Email] TEXT,
  [MobileNumber] TEXT,
  [Signature] TEXT,
  [Credentials] TEXT,
  [OneSignalPlayerID] TEXT,
  [PreferredTimeZone] TEXT,
  [IsPublic] BIT NOT NULL DEFAULT 0,
  [IsEnterprise] BIT NOT NULL DEFAULT 0,
  [IsDesktopUser] BIT NOT NULL DEFAULT 0,
  [AssignedLayouts] TEXT,
  [AssignedForms] TEXT,
  [AssignedChecklists] TEXT,
  [WorkflowAccess] TEXT,
  [AssignedRoles] TEXT,
  [CreatedAt] DATETIME,
  [CreatedBy] TEXT,
  [UpdatedAt] DATETIME,
  [UpdatedBy] TEXT,
  [DeactivatedAt] DATETIME,
  [DeactivatedBy] TEXT,
  [DNNUserID] INT NOT NULL DEFAULT 0,
  [LegacyGUID] TEXT,
  [QmsGuid] TEXT,
  [QmsUrl] TEXT,
  [LimsGuid] TEXT,
  [LimsUrl] TEXT,
  [VisibleGroups] TEXT,
  [IsActive] BIT NOT NULL DEFAULT 0,
  [IsAuthenticated] BIT NOT NULL DEFAULT 0,
  [IsSyncPending] BIT NOT NULL DEFAULT 0,
  [IsDeleted] BIT NOT NULL DEFAULT 0,
  [IsBillableItemsVisible] BIT NOT NULL DEFAULT 0,
  [IsForcePasswordReset] BIT NOT NULL DEFAULT 0,
  [Developer] TEXT,
  [IsAffiliateFilterEnabled] BIT NOT NULL DEFAULT 0,
  [AssignedAffiliates] TEXT,
  [Company_CompanyID] INTEGER,
  [LinkedClient_ClientID] INTEGER,
  FOREIGN KEY ([Company_CompanyID]) REFERENCES [Companies] ([CompanyID]),
  FOREIGN KEY ([LinkedClient_ClientID]) REFERENCES [Clients] ([ClientID])
);
CREATE INDEX [IX_Users_Company_CompanyID] ON [Users] ([Company_CompanyID]);
CREATE INDEX [IX_Users_LinkedClient_ClientID] ON [Users] ([LinkedClient_ClientID]);

CREATE TABLE [Versions] (
  [DocumenVersionID] INTEGER PRIMARY KEY AUTOINCREMENT,
  [DocumentPath] TEXT,
  [Number] INT NOT NULL DEFAULT 0,
  [FileExtension] TEXT,
  [SizeInMB] DECIMAL(18,2) NOT NULL DEFAULT 0,
  [ThumbnailPath] TEXT,
  [CreatedAt] DATETIME,
  [CreatedBy] TEXT,
  [CreatedByUserID] INTEGER NOT NULL DEFAULT 0,
  [IsActive] BIT NOT NULL DEFAULT 0,
  [IsDeleted] BIT NOT NULL DEFAULT 0,
  [Company_CompanyID] INTEGER,
  [Document_DocumentID] INTEGER,
  FOREIGN KEY ([Company_CompanyID]) REFERENCES [Companies] ([CompanyID]),
  FOREIGN KEY ([Document_DocumentID]) REFERENCES [Documents] ([DocumentID])
);
CREATE INDEX [IX_Versions_Company_CompanyID] ON [Versions] ([Company_CompanyID]);
CREATE INDEX [IX_Versions_Document_DocumentID] ON [Versions] ([Document_DocumentID]);

-- Settings as a key/value table: Data Import's Skuld import (DataImport.3.cs) reads the legacy source's connection
-- string from the row whose userKey is 'DataConnection'. Not mapped by the entity; EF6 leaves them alone.
ALTER TABLE [Settings] ADD COLUMN [userKey] TEXT;
ALTER TABLE [Settings] ADD COLUMN [userVal] TEXT;

-- cfg.JsonDocuments: named JSON documents of a company (Classes/JsonDocument.cs).
CREATE TABLE [cfg.JsonDocuments] (
  [JsonDocumentID] INTEGER PRIMARY KEY AUTOINCREMENT,
  [CompanyID] INTEGER NOT NULL,
  [Name] TEXT NOT NULL,
  [Json] TEXT NOT NULL,
  [Version] INT NOT NULL DEFAULT 1,
  [CreatedAt] DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  [CreatedBy] TEXT NOT NULL DEFAULT '',
  [UpdatedAt] DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  [UpdatedBy] TEXT NOT NULL DEFAULT '',
  UNIQUE ([CompanyID], [Name])
);

-- rpt.LabResultFact: one laboratory result per row for reporting (LabResultFactList, ReportBuilderExcel).
CREATE TABLE [rpt.LabResultFact] (
  [LabResultFactID] INTEGER PRIMARY KEY AUTOINCREMENT,
  [LabReportID] INTEGER NOT NULL DEFAULT 0,
  [TransactionID] INTEGER NOT NULL DEFAULT 0,
  [LabNumber] TEXT,
  [SampleNumber] TEXT,
  [Site] TEXT,
  [SamplePoint] TEXT,
  [TestedAt] DATETIME,
  [ReportedAt] DATETIME,
  [ClientID] INTEGER,
  [CompanyID] INTEGER NOT NULL,
  [TestCode] TEXT,
  [TestDescription] TEXT,
  [Group] TEXT,
  [ResultNumeric] DECIMAL(18,5),
  [ResultText] TEXT,
  [IsBelowLod] BIT NOT NULL DEFAULT 0,
  [IsAboveLoq] BIT NOT NULL DEFAULT 0,
  [IsRetest] BIT NOT NULL DEFAULT 0,
  [SourceUpdatedAt] DATETIME,
  [SyncedUtc] DATETIME
);
CREATE INDEX [IX_LabResultFact_CompanyID_TestedAt] ON [rpt.LabResultFact] ([CompanyID], [TestedAt]);

-- Transactions lists and explorer (TransactionsList, TransactionsExplorer).
CREATE VIEW [InvoiceGrid] AS
SELECT i.InvoiceID, i.Company_CompanyID, i.TransactionType_TransactionTypeID, t.Code,
       c.ClientID, c.ClientNumber, c.CompanyName, c.Currency, c.Language,
       a.Name, i.InvoiceNumber, i.TransactionDate, i.Description, i.ReportName, i.PurchaseOrder,
       i.Subtotal, i.Tax, i.Total, i.Payments, i.Discount, i.TaxDescription, i.IsTaxApplicable,
       i.RecipientEmail, i.Salt, i.Shift, i.FlagColor,
       i.Summary1, i.Summary2, i.Summary3, i.Summary4, i.Summary5,
       i.Custom1, i.Custom2, i.Custom3, i.Custom4, i.Custom5,
       i.IsLocked, i.IsTemplate, i.IsVisible, i.IsProforma, i.IsImported, i.IsAutoCreated, i.IsExternallyCreated,
       i.InvoiceCreatedAt, i.CreatedAt, i.CreatedBy, i.UpdatedAt, i.ApprovedAt, i.ApprovedBy, i.CompletedAt,
       p.LocationMarker, p.Description AS PhotoDescription,
       -- The explorer's search menu terms Year, Month, Week and YearMonth ("year:2017,month:05"): the document
       -- date's year, two-digit month, week of the year as SQL Server's DATEPART(week) counts it, and yyyyMM.
       strftime('%Y', i.TransactionDate) AS [Year], strftime('%m', i.TransactionDate) AS [Month],
       CAST((CAST(strftime('%j', i.TransactionDate) AS INTEGER) + CAST(strftime('%w', date(i.TransactionDate, 'start of year')) AS INTEGER) - 1) / 7 + 1 AS TEXT) AS [Week],
       strftime('%Y%m', i.TransactionDate) AS [YearMonth]
FROM Invoices i
LEFT JOIN TransactionTypes t ON t.TransactionTypeID = i.TransactionType_TransactionTypeID
LEFT JOIN Clients c ON c.ClientID = i.Client_ClientID
LEFT JOIN Affiliates a ON a.AffiliateID = i.Affiliate_AffiliateID
LEFT JOIN Photos p ON p.PhotoID = i.Photo_PhotoID;

-- Contact pickers (Search form): one row per contact and notification profile.
CREATE VIEW [ContactsGrid] AS
SELECT c.ContactID, n.NotificationProfileID, n.CommunicationType, n.NumberOrAddress,
       TRIM(COALESCE(c.FirstName, '') || ' ' || COALESCE(c.Surname, '')) ||
         CASE WHEN n.NumberOrAddress IS NULL OR n.NumberOrAddress = '' THEN '' ELSE ' (' || n.NumberOrAddress || ')' END AS DisplayName,
       c.Client_ClientID, c.Affiliate_AffiliateID, c.Company_CompanyID, c.IsActive
FROM Contacts c
LEFT JOIN NotificationProfiles n ON n.Contact_ContactID = c.ContactID AND n.IsDeleted = 0
WHERE c.IsDeleted = 0;

-- Straw bundles (Andrology Straws).
CREATE VIEW [StrawGrid] AS
SELECT s.StrawID, s.Number AS StrawNumber, s.Type, s.Colour, s.CapColour, s.Total, s.InStorage,
       s.InStorage * COALESCE(b.StorageCost, 0) AS InStorageCost, s.StorageCode,
       s.StorageLocation1, s.StorageLocation2, s.StorageLocation3,
       s.IsOnhold, s.IsToBePrinted, s.IsToBeFrozen, s.IsDeleted, s.CreatedAt, s.CreatedBy,
       c.ClientID, c.ClientNumber, c.CompanyName, sub.Name AS SubjectName, sub.IDNumber, b.Description AS Breed,
       a.Name AS AffiliateName, s.Company_CompanyID
FROM Straws s
LEFT JOIN Clients c ON c.ClientID = s.Client_ClientID
LEFT JOIN Subjects sub ON sub.SubjectID = s.Subject_SubjectID
LEFT JOIN Breeds b ON b.BreedID = sub.Breed_BreedID
LEFT JOIN Affiliates a ON a.AffiliateID = s.Affiliate_AffiliateID;

-- Straw withdrawals (Andrology Straws).
CREATE VIEW [StrawWithdrawalGrid] AS
SELECT w.StrawWithdrawalID, s.StrawID, s.Number AS StrawNumber, s.Type, s.Colour, s.InStorage, s.StorageCode,
       c.ClientID, c.ClientNumber, c.CompanyName, a.Name AS AffiliateName,
       w.CreatedAt, w.CreatedBy, w.IsDeleted, w.IsVisible, w.Company_CompanyID
FROM StrawWithdrawals w
LEFT JOIN Straws s ON s.StrawID = w.Straw_StrawID
LEFT JOIN Clients c ON c.ClientID = w.Client_ClientID
LEFT JOIN Affiliates a ON a.AffiliateID = w.Affiliate_AffiliateID;

-- Animals (Andrology Subjects).
CREATE VIEW [SubjectsGrid] AS
SELECT s.SubjectID, s.Name, s.IDNumber, s.InternalNotes, s.DOB, s.Age, b.Description AS Breed,
       sp.Description AS Specie, g.Description AS Gender, c.ClientID, c.ClientNumber, c.CompanyName,
       s.IsVisible, s.IsActive, s.IsDeleted, s.Company_CompanyID
FROM Subjects s
LEFT JOIN Breeds b ON b.BreedID = s.Breed_BreedID
LEFT JOIN Species sp ON sp.SpecieID = s.Specie_SpecieID
LEFT JOIN Genders g ON g.GenderID = s.Gender_GenderID
LEFT JOIN Clients c ON c.ClientID = s.Client_ClientID;

-- The photos of one task, original first (Photos.CreateTimeline).
CREATE VIEW [TaskTimeline] AS
SELECT p.PhotoID, p.OriginalPhotoID, p.UID, p.Description, p.ImagePath, p.LocationMarker,
       p.ScheduledAt, p.CreatedAt, p.CreatedBy,
       CASE p.AssignmentType WHEN 1 THEN 'Pending' WHEN 2 THEN 'Resolved' WHEN 3 THEN 'Closed' ELSE 'Unassigned' END AS AssignmentDescription,
       a.Name, co.DisplayName AS CompanyName, p.Company_CompanyID
FROM Photos p
LEFT JOIN Affiliates a ON a.AffiliateID = p.AssignedAffiliate_AffiliateID
LEFT JOIN Companies co ON co.CompanyID = COALESCE(p.CurrentCompany_CompanyID, p.Company_CompanyID)
WHERE p.IsDeleted = 0;
