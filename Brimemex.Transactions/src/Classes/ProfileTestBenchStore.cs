/*
 * Stores the profile test bench's data as indented JSON through Newtonsoft.Json. Static members
 * read and write the shared files in one per-user folder, and an instance owns one session's
 * project folder and its Results list. Call CreateNew first for a session: it names a folder from
 * the current time and writes the ProjectMeta there. After that, GetOrAddProfile fills Results in
 * memory and SaveResults rewrites results.json whole. Each loader returns an empty list or the
 * type's default when its file is missing, and backups and bundles copy the same shapes to other
 * files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace Brimemex.Transactions.Classes
{
    /// <summary>A saved value set for one item of one profile (input, expected answer, result, note).</summary>
    public class SeedEntry
    {
        /// <summary>
        /// Seeds reach their profile and item only through these two codes. Each string starts
        /// empty, so a field absent from the JSON stays "" rather than null.
        /// </summary>
        public string ProfileCode { get; set; } = "";
        public string ItemCode { get; set; } = "";
        public string InputValue { get; set; } = "";
        public string KnownAnswer { get; set; } = "";
        public string Result { get; set; } = "";
        public string Note { get; set; } = "";
    }

    /// <summary>A profile in the bench's recent list.</summary>
    public class SavedProfile
    {
        public string Code { get; set; } = "";
        public string Description { get; set; } = "";
        public long BillableItemId { get; set; }
        public long InvoiceId { get; set; }
        public bool IsCase { get; set; }
        public long SourceInvoiceId { get; set; }
        public string Total { get; set; } = "";
        public string Status { get; set; } = "";
        public string Note { get; set; } = "";
    }

    /// <summary>The tested state of one item.</summary>
    public class ItemResult
    {
        public string Code { get; set; } = "";
        public string Description { get; set; } = "";
        public string InputValue { get; set; } = "";
        public string Calculation { get; set; } = "";
        public string KnownAnswer { get; set; } = "";
        public string Actual { get; set; } = "";
        public string Result { get; set; } = "";
        public string Note { get; set; } = "";
        /// <summary>
        /// Nullable, so an item with no test time is stored as null rather than DateTime.MinValue.
        /// </summary>
        public DateTime? TestedAt { get; set; }
    }

    /// <summary>The tested state of one profile and its items.</summary>
    public class ProfileResult
    {
        public string Code { get; set; } = "";
        public string Description { get; set; } = "";
        public long BillableItemId { get; set; }
        public long InvoiceId { get; set; }
        /// <summary>
        /// Starts empty so items can be added at once, and GetOrAddProfile never replaces it, so
        /// items survive a later call for the same code.
        /// </summary>
        public List<ItemResult> Items { get; set; } = new List<ItemResult>();
    }

    /// <summary>An exported or imported set of profiles and their seeds.</summary>
    public class BenchBundle
    {
        public List<SavedProfile> Profiles { get; set; } = new List<SavedProfile>();
        public List<SeedEntry> Seeds { get; set; } = new List<SeedEntry>();
        /// <summary>
        /// Travels with the bundle, so an import can carry the same flag that SaveBlankValues
        /// otherwise keeps in its own file.
        /// </summary>
        public bool BlankValues { get; set; }
    }

    /// <summary>The user's column widths and log panel height.</summary>
    public class BenchLayout
    {
        /// <summary>
        /// Both dictionaries start empty, so a layout read from JSON that lacks a key still gives a
        /// dictionary to look up rather than null.
        /// </summary>
        public Dictionary<string, int> ProfileColumns { get; set; } = new Dictionary<string, int>();
        public Dictionary<string, int> ItemColumns { get; set; } = new Dictionary<string, int>();
        public int LogPanelHeight { get; set; }
    }

    /// <summary>Who and what a bench session was run for.</summary>
    public class ProjectMeta
    {
        public long CompanyId { get; set; }
        public string CompanyName { get; set; } = "";
        public long ClientId { get; set; }
        public long AffiliateId { get; set; }
        public string User { get; set; } = "";
        /// <summary>
        /// Set from the local clock when the object is built; a meta read from JSON takes the
        /// stored value instead, because the serializer assigns it after construction.
        /// </summary>
        public DateTime Created { get; set; } = DateTime.Now;
    }

    /// <summary>
    /// Keeps the profile test bench's data as JSON files under the user's application data folder:
    /// the recent profiles, seeds, blank-values choice and layout in the bench folder, and each
    /// session's results in its own project folder.
    /// </summary>
    public class ProfileTestBenchStore
    {
        /// <summary>
        /// Recomputed on every access. Directory.CreateDirectory does nothing when the folder
        /// exists, so every path below can be written without a separate existence check.
        /// </summary>
        private static string BenchFolder
        {
            get
            {
                string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Brimemex", "ProfileTestBench");
                Directory.CreateDirectory(folder);
                return folder;
            }
        }

        /// <summary>
        /// Each path goes through BenchFolder on every use, which recreates the folder if it was
        /// removed while running.
        /// </summary>
        private static string ProfilesFile => Path.Combine(BenchFolder, "profiles.json");
        private static string SeedsFile => Path.Combine(BenchFolder, "seeds.json");
        private static string BlankValuesFile => Path.Combine(BenchFolder, "blankvalues.json");
        private static string LayoutFile => Path.Combine(BenchFolder, "layout.json");

        /// <summary>
        /// Set only by CreateNew, so CreateNew must run before SaveResults, which builds its path
        /// from this value.
        /// </summary>
        public string ProjectFolder { get; private set; }
        public ProjectMeta Meta { get; private set; }
        public List<ProfileResult> Results { get; private set; } = new List<ProfileResult>();

        /// <summary>
        /// The folder name uses the yyyyMMdd_HHmmss format. Two stores created within the same
        /// second therefore share one folder, and the later project.json replaces the earlier one.
        /// </summary>
        public static ProfileTestBenchStore CreateNew(ProjectMeta meta)
        {
            var store = new ProfileTestBenchStore
            {
                Meta = meta,
                ProjectFolder = Path.Combine(BenchFolder, "Projects", DateTime.Now.ToString("yyyyMMdd_HHmmss"))
            };
            Directory.CreateDirectory(store.ProjectFolder);
            // Written at creation, so the folder holds the session's ProjectMeta even if
            // SaveResults is never called.
            Write(Path.Combine(store.ProjectFolder, "project.json"), meta);
            return store;
        }

        /// <summary>
        /// Matches codes case-insensitively, so "abc" and "ABC" share one entry. On a match the
        /// description and both ids are overwritten, while the existing Items list is kept. Nothing
        /// reaches disk until SaveResults.
        /// </summary>
        public ProfileResult GetOrAddProfile(string code, string description, long billableItemId, long invoiceId)
        {
            var profile = Results.FirstOrDefault(p => string.Equals(p.Code, code, StringComparison.OrdinalIgnoreCase));
            if (profile == null)
            {
                // A new entry keeps the code spelled as in this first call.
                profile = new ProfileResult { Code = code };
                Results.Add(profile);
            }
            profile.Description = description;
            profile.BillableItemId = billableItemId;
            profile.InvoiceId = invoiceId;
            return profile;
        }

        /// <summary>
        /// Rewrites results.json with the whole Results list on every call.
        /// </summary>
        public void SaveResults() => Write(Path.Combine(ProjectFolder, "results.json"), Results);

        /// <summary>
        /// A missing file gives an empty list, and so does a file holding JSON null, through the ??
        /// fallback.
        /// </summary>
        public static List<SavedProfile> LoadRecentProfiles() => Read<List<SavedProfile>>(ProfilesFile) ?? new List<SavedProfile>();
        public static void SaveRecentProfiles(IEnumerable<SavedProfile> profiles) => Write(ProfilesFile, profiles.ToList());
        public static List<SeedEntry> LoadSeeds() => Read<List<SeedEntry>>(SeedsFile) ?? new List<SeedEntry>();
        public static void SaveSeeds(List<SeedEntry> seeds) => Write(SeedsFile, seeds);
        /// <summary>
        /// A missing file reads as false, the default of bool.
        /// </summary>
        public static bool LoadBlankValues() => Read<bool>(BlankValuesFile);
        public static void SaveBlankValues(bool blankValues) => Write(BlankValuesFile, blankValues);
        /// <summary>
        /// Unlike the list loaders, this returns null when no layout has been saved, so callers
        /// must handle null.
        /// </summary>
        public static BenchLayout LoadLayout() => Read<BenchLayout>(LayoutFile);
        public static void SaveLayout(BenchLayout layout) => Write(LayoutFile, layout);

        /// <summary>
        /// With the file gone, the next LoadLayout returns null.
        /// </summary>
        public static void ResetLayout()
        {
            if (File.Exists(LayoutFile)) File.Delete(LayoutFile);
        }

        /// <summary>Copies the profiles file beside itself and returns the copy's path; null when there is none.</summary>
        public static string BackupRecentProfiles() => Backup(ProfilesFile);
        /// <summary>
        /// Like the profiles backup, returns null when seeds.json does not exist.
        /// </summary>
        public static string BackupSeeds() => Backup(SeedsFile);

        /// <summary>
        /// Writes to any chosen file in the same BenchBundle shape that ImportBundle reads. ToList
        /// enumerates the profiles once before serializing.
        /// </summary>
        public static void ExportBundle(string fileName, IEnumerable<SavedProfile> profiles, List<SeedEntry> seeds, bool blankValues)
        {
            File.WriteAllText(fileName, JsonConvert.SerializeObject(new BenchBundle { Profiles = profiles.ToList(), Seeds = seeds, BlankValues = blankValues }, Formatting.Indented));
        }

        public static BenchBundle ImportBundle(string fileName)
        {
            // A file holding only null deserializes to null and is refused. Lists that the JSON
            // gives as null are replaced by empty ones so callers can enumerate them. Malformed
            // JSON raises the serializer's own exception.
            var bundle = JsonConvert.DeserializeObject<BenchBundle>(File.ReadAllText(fileName));
            if (bundle == null) throw new InvalidDataException("The file holds no bench data.");
            bundle.Profiles = bundle.Profiles ?? new List<SavedProfile>();
            bundle.Seeds = bundle.Seeds ?? new List<SeedEntry>();
            return bundle;
        }

        private static string Backup(string file)
        {
            if (!File.Exists(file)) return null;
            // ChangeExtension replaces only the final ".json", so profiles.json becomes
            // profiles.<stamp>.bak.json beside the source. The true argument lets a second backup
            // in the same second overwrite the first.
            string backup = Path.ChangeExtension(file, DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".bak.json");
            File.Copy(file, backup, true);
            return backup;
        }

        /// <summary>
        /// File.Exists guards the read, so a missing file gives default(T): null for the classes
        /// and lists, false for bool.
        /// </summary>
        private static T Read<T>(string file) => File.Exists(file) ? JsonConvert.DeserializeObject<T>(File.ReadAllText(file)) : default(T);
        /// <summary>
        /// Replaces the whole file with indented JSON, the format every loader above reads back.
        /// </summary>
        private static void Write(string file, object value) => File.WriteAllText(file, JsonConvert.SerializeObject(value, Formatting.Indented));
    }
}
