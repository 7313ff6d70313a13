/*
 * Acts as the Entity Framework 6 context for the whole entity model. The constructor replaces the
 * named connection with the DBEndPoint app setting, or Session.ConnectionString when that key is
 * absent. It also sets the command timeout and prepares SQL Server types support before any query
 * runs. OnModelCreating fixes decimal precision for coordinate, quantity and limit columns, and
 * the DbSet properties name the entity types in the model. Each new instance repeats the
 * configuration read and the native assembly load. Contact.AddDefaultContact shows the usage
 * pattern: one instance per unit of work, inside a using block.
 */
namespace Brimemex.Core.Entities
{
    using System;
    using System.Configuration;
    using System.Data.Entity;
    using System.ComponentModel.DataAnnotations.Schema;

    public class DatabaseContext : DbContext
    {
        /// <summary>
        /// A name goes to the base constructor, but the connection string is replaced a few lines
        /// down, so the effective database comes from configuration.
        /// </summary>
        public DatabaseContext()
            : base("Brimemex.Core.Entities.DatabaseContext")
        {

            var appSettings = ConfigurationManager.AppSettings;

            // Session.ConnectionString is used only when the DBEndPoint key is absent from
            // appSettings.
            string endPoint = appSettings["DBEndPoint"] ?? Session.ConnectionString;
            // This runs before the context opens its connection, which EF6 does lazily on the
            // first query or save.
            this.Database.Connection.ConnectionString = endPoint;

            int databaseTimeout;
            // A missing key gives null and TryParse fails, so the timeout falls back to 120. For
            // example, "45" gives 45 and "abc" gives 120.
            if (!int.TryParse(appSettings["DBCommandTimeout"], out databaseTimeout))
                databaseTimeout = 120;

            // EF6 reads this value in seconds and applies it to each command this context issues.
            Database.CommandTimeout = databaseTimeout;
            // Loads the native SQL Server types libraries from the application's base directory,
            // which SQL Server spatial values need.
            SqlServerTypes.Utilities.LoadNativeAssemblies(AppDomain.CurrentDomain.BaseDirectory);
            // Tells EF's SQL Server provider which Microsoft.SqlServer.Types assembly to use, by
            // its full name, for spatial values.
            System.Data.Entity.SqlServer.SqlProviderServices.SqlServerTypesAssemblyName = "Microsoft.SqlServer.Types, Version=14.0.0.0, Culture=neutral, PublicKeyToken=89845dcd8080cc91";
        }

        /// <summary>
        /// EF6 builds the model once per context type and caches it. Any decimal not configured
        /// here gets EF6's default precision of (18,2).
        /// </summary>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // (18,4) keeps four decimal places and up to 14 digits before the point, so a latitude
            // of -33.9249 is kept whole but a fifth decimal is not.
            modelBuilder.Entity<Setting>().Property(x => x.MapCenterLatitude).HasPrecision(18, 4);
            modelBuilder.Entity<Setting>().Property(x => x.MapCenterLongitude).HasPrecision(18, 4);
            // Quantities keep five decimals: 0.00125 is stored as is, where the default (18,2)
            // would not keep it.
            modelBuilder.Entity<Transaction>().Property(x => x.Quantity).HasPrecision(18, 5);
            modelBuilder.Entity<ProfileItem>().Property(x => x.Quantity).HasPrecision(18, 5);
            // All seven BillableItem limit columns share (18,5), so warning, reference and
            // detection limits are stored at the same scale.
            modelBuilder.Entity<BillableItem>().Property(x => x.LowerLimitWarning).HasPrecision(18, 5);
            modelBuilder.Entity<BillableItem>().Property(x => x.LowerLimitReference).HasPrecision(18, 5);
            modelBuilder.Entity<BillableItem>().Property(x => x.UpperLimitReference).HasPrecision(18, 5);
            modelBuilder.Entity<BillableItem>().Property(x => x.UpperLimitWarning).HasPrecision(18, 5);
            modelBuilder.Entity<BillableItem>().Property(x => x.LimitOfDetection).HasPrecision(18, 5);
            modelBuilder.Entity<BillableItem>().Property(x => x.MethodDetectionLimit).HasPrecision(18, 5);
            modelBuilder.Entity<BillableItem>().Property(x => x.MethodQuantificationLimit).HasPrecision(18, 5);
        }

        #region original tables
        /// <summary>
        /// Type.GetType needs a namespace-qualified name such as "Brimemex.Core.Entities.Contact",
        /// and an assembly-qualified one if the type lives outside this assembly or mscorlib. For a
        /// name it cannot resolve it returns null, and no set is found.
        /// </summary>
        public System.Data.Entity.DbSet Set(string name)
        {
            return base.Set(Type.GetType(name));
        }

        /// <summary>
        /// EF6 assigns every public DbSet property when the context is built. Each type listed
        /// becomes part of the model, along with types reached through its navigation properties.
        /// </summary>
        public DbSet<Client> Clients { get; set; }
        public DbSet<Company> Companies { get; set; }
        public DbSet<Contact> Contacts { get; set; }
        public DbSet<Address> Addresses { get; set; }
        public DbSet<NotificationProfile> NotificationProfiles { get; set; }
        public DbSet<AuditTrail> AuditTrails { get; set; }
        public DbSet<Setting> Settings { get; set; }
        public DbSet<Transaction> Transactions { get; set; }
        public DbSet<TransactionType> TransactionTypes { get; set; }
        public DbSet<AgeAnalysis> AgeAnalysiss { get; set; }
        public DbSet<CoverLetter> CoverLetters { get; set; }
        public DbSet<Invoice> Invoices { get; set; }
        public DbSet<Batch> Batches { get; set; }
        public DbSet<BillableItem> BillableItems { get; set; }
        public DbSet<Affiliate> Affiliates { get; set; }
        public DbSet<BankDetail> BankDetails { get; set; }
        public DbSet<Payment> Payments { get; set; }
        public DbSet<Translation> Translations { get; set; }
        public DbSet<Localization> Localizations { get; set; }
        public DbSet<SearchIndex> SearchIndexes { get; set; }
        public DbSet<Group> Groups { get; set; }
        public DbSet<Subject> Subjects { get; set; }
        public DbSet<Breed> Breeds { get; set; }
        public DbSet<Specie> Species { get; set; }
        public DbSet<Gender> Genders { get; set; }
        public DbSet<ProfileItem> ProfileItems { get; set; }
        public DbSet<Note> Notes { get; set; }
        public DbSet<SearchCache> SearchCaches { get; set; }
        public DbSet<Straw> Straws { get; set; }
        public DbSet<StrawMovement> StrawMovements { get; set; }
        public DbSet<SemenCollection> SemenCollections { get; set; }

        /// <summary>
        /// No precision is configured for these interface tables, so their decimal columns use the
        /// default two decimal places.
        /// </summary>
        public DbSet<InterfaceCompression> InterfaceCompressions { get; set; }
        public DbSet<InterfaceWeight> InterfaceWeights { get; set; }
        public DbSet<InterfaceTensileSplit> InterfaceTensileSplits { get; set; }

        public DbSet<ReportTemplate> ReportTemplates { get; set; }
        public DbSet<SubjectDefinition> SubjectDefinitions { get; set; }
        public DbSet<SubjectMovement> SubjectMovements { get; set; }
        public DbSet<NotificationPayload> NotificationPayloads { get; set; }

        public DbSet<StorageCode> StorageCodes { get; set; }
        public DbSet<StrawType> StrawTypes { get; set; }
        public DbSet<Dropdown> Dropdowns { get; set; }
        public DbSet<Inspection> Inspections { get; set; }
        public DbSet<Location> Locations { get; set; }
        public DbSet<EventLog> EventLogs { get; set; }
        public DbSet<Photo> Photos { get; set; }
        public DbSet<Geolocation> Geolocations { get; set; }

        public DbSet<SourceDocument> SourceDocuments { get; set; }
        public DbSet<ReferenceDocument> ReferenceDocuments { get; set; }
        public DbSet<DocumentIndex> DocumentIndexes { get; set; }

        public DbSet<MitigationSchedule> MitigationSchedules { get; set; }

        public DbSet<Contract> Contracts { get; set; }
        public DbSet<ContractIndex> ContractIndexes { get; set; }

        public DbSet<StrawNote> StrawNotes { get; set; }
        public DbSet<StrawWithdrawal> StrawWithdrawals { get; set; }
        public DbSet<Attachment> Attachments { get; set; }
        public DbSet<License> Licenses { get; set; }
        public DbSet<ReflexScript> ReflexScripts { get; set; }
        public DbSet<InterfaceSession> InterfaceSessions { get; set; }

        public DbSet<Report> Reports { get; set; }

        public DbSet<Invitation> Invitations { get; set; }
        public DbSet<Assignment> Assignments { get; set; }

        public DbSet<Snapshot> Snapshots { get; set; }
        public DbSet<UserActivity> UserActivities { get; set; }
        public DbSet<ReferenceRange> ReferenceRanges { get; set; }

        public DbSet<Laboratory> Laboratories { get; set; }

        public DbSet<User> Users { get; set; }
        public DbSet<Geofence> Geofences { get; set; }

        public DbSet<AffiliatedGeofence> AffiliatedGeofences { get; set; }
        public DbSet<TransactionGroup> TransactionGroups { get; set; }




        public DbSet<Sequence> Sequences { get; set; }

        public DbSet<Layout> Layouts { get; set; }

        public DbSet<Backdoor> Backdoors { get; set; }

        public DbSet<Blob> Blobs { get; set; }
        public DbSet<Automation> Automations { get; set; }
        public DbSet<TransactionAutomation> TransactionAutomations { get; set; }
        public DbSet<ReportName> ReportNames { get; set; }
        public DbSet<RoleDescription> RoleDescriptions { get; set; }
        /// <summary>
        /// Types from the Interface and Library sub-namespaces are named from the global root;
        /// Library.Version shares its simple name with System.Version, which using System brings
        /// in.
        /// </summary>
        public DbSet<global::Brimemex.Core.Entities.Interface.InterfaceResult> InterfaceResults { get; set; }

        public DbSet<InvoiceCollection> InvoiceCollections { get; set; }


        public DbSet<global::Brimemex.Core.Entities.Library.Document> Documents { get; set; }
        public DbSet<global::Brimemex.Core.Entities.Library.Folder> Folders { get; set; }
        public DbSet<global::Brimemex.Core.Entities.Library.Version> Versions { get; set; }

        #endregion original tables

    }
}
