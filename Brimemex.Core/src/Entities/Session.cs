/*
 * Keeps process-wide state in static members: the current User, UserName and Password, the
 * selected client, invoice, company and other records, cached menus and dictionaries, and UI
 * settings. Each member has a single copy for the whole process, so any class that reads or
 * assigns one sees and changes the same value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using static Brimemex.Core.Classes.History;
using Brimemex.Core.Entities;

namespace Brimemex.Core.Entities
{
    public static class Session
    {
        public static Invoice Invoice { get; set; }
        /// <summary>
        /// Plain static fields and auto-properties behave alike to callers, and reference members
        /// start null unless they have an initializer, so readers must check before use.
        /// </summary>
        public static User User = null;
        public static Client Client = null;
        public static Contact Contact = null;
        public static Company Company = null;
        /// <summary>
        /// MenuItems, SearchCache, Growers, Crops, TransactionGrids and PhotoList start null, while
        /// the dictionaries, SearchTerms and HistoryEntries start empty, so only the latter can be
        /// added to without first assigning a collection.
        /// </summary>
        public static List<MenuItem> MenuItems = null;
        public static int FailedLoginAttempts = 0;
        /// <summary>
        /// Starts true on every run until some code sets it false.
        /// </summary>
        public static bool IsDeveloperMode { get; set; } = true;
        public static string ControlParameter = "";
        public static string WebAPIPath { get; set; } = "";
        public static Affiliate Affiliate { get; set; }
        public static TransactionType TransactionType = null;
        public static BillableItem BillableItem = null;
        public static Color Highlight { get; set; }
        public static Color HighlightDisabled { get; set; }
        public static Color HighlightDisabledDark { get; set; }
        public static Localization Localization { get; set; }
        public static Breed Breed { get; set; }
        public static Subject Subject { get; set; }
        public static Specie Specie { get; set; }
        public static Straw Straw { get; set; }
        public static StrawType StrawType { get; set; }
        public static StorageCode StorageCode { get; set; }
        /// <summary>
        /// Built with the default comparer, so keys match case-sensitively.
        /// </summary>
        public static Dictionary<string, string> ReportDictionary = new Dictionary<string, string>();
        public static Dictionary<String, String> GUIDictionary = new Dictionary<String, String>();
        public static NotificationProfile NotificationProfile = null;
        public static string Password { get; set; }
        public static string UserName { get; set; }
        public static string BillableItemSearchString { get; set; } = "";
        /// <summary>
        /// An untyped ArrayList, so items come back as object and must be cast.
        /// </summary>
        public static ArrayList SearchTerms { get; set; } = new ArrayList();
        public static string CalculatedResults { get; set; }
        public static string MenuStructure = "";
        public static List<SearchCache> SearchCache { get; set; }
        public static Photo Photo { get; set; }
        public static Setting Setting { get; set; }
        public static string LastError { get; set; } = "";
        public static bool IsTemporarySuperUser { get; set; } = false;
        /// <summary>
        /// Nullable, so null means no mode has been chosen yet, which is distinct from any number.
        /// </summary>
        public static int? InterfaceUploadMode
        {
            get;
            set;
        }
        public static bool IsBusyCalculating { get; set; } = false;
        public static List<Client> Growers { get; set; }
        public static List<string> Crops { get; set; }
        public static List<string> BeforeCrops { get; set; }
        public static string ComputerName { get; set; } = "";
        public static Client SANSORCompany { get; set; }
        public static bool IsShowLockedInvoices { get; set; } = true;
        public static bool IsChromiumWebBrowserLoaded { get; set; } = false;
        public static int TransactionSplitterDistance { get; set; } = 420;
        public static List<GridColumns> TransactionGrids { get; set; }
        public static string CPUID { get; set; } = "";
        public static string MachineName { get; set; } = "";
        public static string DotNetVersion { get; set; } = "";
        public static bool SuppressTestClient { get; set; } = true;
        public static Dictionary<String, String> RecentEntityDictionary = new Dictionary<String, String>();
        /// <summary>
        /// Declared dynamic, so member access is resolved at run time and a misspelled member
        /// throws then rather than failing to compile.
        /// </summary>
        public static dynamic Developer { get; set; }

        public static List<Entry> HistoryEntries { get; set; } = new List<Entry>();
        /// <summary>
        /// Initialized to a new Entry, so reading it before any history is recorded does not throw.
        /// </summary>
        public static Entry LastHistoryEntry { get; set; } = new Entry();
        public static DataTable TransactionDataTable { get; set; } = null;
        public static string ImpersonatedUsername { get; set; } = "";
        public static List<Photo> PhotoList { get; set; } = null;
        public static Client Grower { get; set; } = null;
        public static string ActiveMenu { get; set; } = "";
        public static string ActiveClass { get; set; } = "";
        public static string ConnectionString { get; set; } = "";
        public static int BillableItemPreviousIndex { get; set; } = 5;
        public static bool BillableItemSortDirection { get; set; } = true;
        /// <summary>
        /// Held separately from Invoice, so setting one leaves the other unchanged.
        /// </summary>
        public static Invoice LinkedInvoice { get; set; }
        public static string TransactionSearchTerm { get; set; } = "";
        public static bool VpnEnabled { get; set; } = false;

        /// <summary>
        /// Both start null rather than empty.
        /// </summary>
        public static string InterfaceSiteRootKey { get; set; } = null;
        public static List<string> InterfaceSitePath { get; set; } = null;
    }
}
