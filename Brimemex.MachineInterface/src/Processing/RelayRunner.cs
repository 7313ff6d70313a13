using System;
using System.IO;
using System.Linq;
using Brimemex.Core.Classes;
using Brimemex.Core.Entities;
using Brimemex.MachineInterface.Api;
using Brimemex.MachineInterface.Configuration;
using Brimemex.MachineInterface.Models;
using Brimemex.MachineInterface.Parsing;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Brimemex.MachineInterface.Processing
{
    /// <summary>
    /// Headless entry point: scans Incoming, converts each file via the matching
    /// rule, and POSTs the records straight to the API.
    ///
    /// Config is the per-company <c>JsonDocument</c> store (document name
    /// <c>MachineInterface</c>, shape = <see cref="AppConfig"/>), managed under
    /// System | Settings | JSON. The first run copies the local
    /// <c>appsettings.json</c> (next to the executable), if present, into the
    /// database document. Developer overrides can tweak values per install -
    /// see <see cref="ApplyDeveloperOverrides"/>.
    /// </summary>
    public static class RelayRunner
    {
        internal const string ConfigDocumentName = "MachineInterface";

        public static int Run(string[] args)
        {
            // A null args array is treated as no arguments, so the option and file lookups below
            // never throw.
            args = args ?? new string[0];

            AppConfig config = LoadConfig();
            if (config == null)
                return 1;

            // Folders are created before the URL check, so even a run that exits early leaves
            // Incoming, Processed and Failed in place.
            EnsureFolders(config);

            if (string.IsNullOrWhiteSpace(config.Api.ResultUrl))
            {
                Console.Error.WriteLine("Api:ResultUrl is not configured in appsettings.json.");
                return 1;
            }

            bool dryRun = args.Any(a => string.Equals(a, "--dry-run", StringComparison.OrdinalIgnoreCase));
            // The first argument not starting with "--" is taken as a single file path. Any later
            // ones are ignored, and options can appear before or after it.
            string singleFile = args.FirstOrDefault(a => !a.StartsWith("--", StringComparison.Ordinal));

            using (var apiClient = new InterfaceApiClient(config.Api.ResultUrl))
            {
                // The batch path passes no site matcher, so files processed here are never
                // site-matched and never produce reconciliation items.
                var processor = new FileProcessor(config, apiClient, dryRun, null, ImportMode.Add);

                if (dryRun)
                    Console.WriteLine("DRY RUN - records will be printed, not POSTed.");

                if (singleFile != null)
                {
                    if (!File.Exists(singleFile))
                    {
                        Console.Error.WriteLine("File not found: " + singleFile);
                        return 1;
                    }
                    var single = processor.Process(singleFile);
                    Console.WriteLine("Processed " + single.Succeeded + "/" + single.Parsed
                        + " record(s); " + single.Failed + " failed.");
                    // Exit codes: 0 means everything imported, 1 is a setup or argument problem,
                    // and 3 means at least one record or file failed.
                    return single.IsSuccess ? 0 : 3;
                }

                return ScanIncomingFolder(config.Incoming, processor, dryRun);
            }
        }

        /// <summary>
        /// Resolves the config from the active company's JSON document store,
        /// seeding it from the local appsettings.json on the very first run.
        /// Returns null (with a Console.Error message) when there is no session
        /// context to read the company from, no document anywhere, or the
        /// document is broken JSON. Shared with <see cref="UploadPipeline"/>.
        /// </summary>
        internal static AppConfig LoadConfig()
        {
            var company = Session.Company;
            if (company == null)
            {
                Console.Error.WriteLine("No active company session - sign in before running the interface (the config is stored per company in the database).");
                return null;
            }

            JsonDocument document;
            try
            {
                document = JsonDocumentStore.Load(company.CompanyID, ConfigDocumentName);
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("Could not load the interface config from the database: " + ex.Message);
                return null;
            }

            if (document == null)
            {
                document = SeedConfigFromFile(company.CompanyID);
                if (document == null)
                    return null;
            }

            try
            {
                // A document whose JSON is the literal null deserializes to null and falls back to
                // default settings rather than failing.
                var config = JsonConvert.DeserializeObject<AppConfig>(document.Json) ?? new AppConfig();
                // Overrides are applied after deserializing, so they win over the stored document.
                // They are not written back to the database.
                ApplyDeveloperOverrides(config);
                Console.WriteLine("Config loaded from database (document '" + ConfigDocumentName
                    + "' v" + document.Version + ", company " + company.CompanyID + ").");
                return config;
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("The stored '" + ConfigDocumentName
                    + "' document is not a valid interface config: " + ex.Message
                    + " - fix it under System | Settings | JSON.");
                return null;
            }
        }

        // Tolerant: an unreadable developer document or override value just
        // leaves the loaded config value untouched.
        private static void ApplyDeveloperOverrides(AppConfig config)
        {
            try
            {
                var developer = Session.Developer as JObject;
                if (developer == null)
                    return;

                JToken patternToken = developer["SampleLabNumberPattern"];
                // An explicit JSON null leaves the pattern alone. Any other token type, including
                // numbers, is taken as its string form.
                if (patternToken != null && patternToken.Type != JTokenType.Null)
                {
                    config.SampleLabNumberPattern = patternToken.ToString();
                }

                JToken siteMatchingToken = developer["SiteMatchingEnabled"];
                bool enabled;
                if (siteMatchingToken != null
                    && bool.TryParse(siteMatchingToken.ToString().Trim(), out enabled))
                {
                    config.SiteMatching.Enabled = enabled;
                }
            }
            catch { }
        }

        /// <summary>First run for a company: no config document yet, so copy the
        /// local appsettings.json into the database - validated first so a broken
        /// file can't be promoted into the database. Returns null when the file
        /// does not exist or cannot be saved.</summary>
        private static JsonDocument SeedConfigFromFile(long companyID)
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "appsettings.json");
            if (!File.Exists(path))
            {
                Console.Error.WriteLine("No '" + ConfigDocumentName + "' config document exists for company "
                    + companyID + " and there is no local appsettings.json to seed it from. Create the document under System | Settings | JSON.");
                return null;
            }

            try
            {
                string json = File.ReadAllText(path);
                // The result is discarded. This call only makes malformed JSON throw into the
                // catch below before anything is saved.
                JsonConvert.DeserializeObject<AppConfig>(json); // validate before promoting the file into the DB
                var user = Session.User;
                // Without a signed-in user, the document's author is recorded as the fixed seed
                // label.
                string savedBy = user != null ? user.DisplayName : "Interface seed";
                var document = JsonDocumentStore.Save(companyID, ConfigDocumentName, json, null,
                    savedBy);
                Console.WriteLine("First run for company " + companyID + ": copied appsettings.json into"
                    + " the database as document '" + ConfigDocumentName
                    + "' (v" + document.Version + "). The database copy is now the config that is used.");
                return document;
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("Could not seed the interface config from appsettings.json: " + ex.Message);
                return null;
            }
        }

        private static int ScanIncomingFolder(IncomingOptions incoming, FileProcessor processor, bool dryRun)
        {
            if (!Directory.Exists(incoming.FolderPath))
            {
                Console.Error.WriteLine("Incoming folder not found: " + incoming.FolderPath);
                return 1;
            }

            string[] files = ScanFiles(incoming);
            Console.WriteLine("Scanning " + incoming.FolderPath
                + (incoming.Recursive || incoming.ClientFromFolder ? " (recursive)" : "") + ": "
                + files.Length + " file(s) found.");

            bool anyFailure = false;

            foreach (string file in files)
            {
                // ClientFromFolder forces a recursive scan, so files in subfolders reach this
                // check. Held files are neither processed nor moved and do not count as failures.
                if (incoming.ClientFromFolder && HoldForUnresolvedClient(incoming, file))
                    continue;

                ProcessOutcome outcome;
                try
                {
                    outcome = processor.Process(file);
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine("Error processing " + Path.GetFileName(file) + ": " + ex.Message);
                    // A thrown exception is treated like an unmatched file, so the file moves to
                    // Failed and the run exits with 3.
                    outcome = ProcessOutcome.NoMatch;
                }

                if (!outcome.IsSuccess)
                    anyFailure = true;

                // In a dry run files stay in Incoming, so the same set can be run again for real.
                if (!dryRun)
                    MoveTo(file, outcome.IsSuccess ? incoming.ProcessedPath : incoming.FailedPath);
            }

            return anyFailure ? 3 : 0;
        }

        /// <summary>
        /// Gatekeeper for subfolder-scoped import: when on, a file directly in
        /// Incoming (no client folder) or in a folder that matches no client
        /// number stays put for manual review. Results are logged either way.
        /// </summary>
        private static bool HoldForUnresolvedClient(IncomingOptions incoming, string file)
        {
            var company = Session.Company;
            // With no company session, client numbers are resolved against company 0.
            long companyID = company != null ? company.CompanyID : 0;
            // The async resolve is blocked on synchronously, because this batch loop runs outside
            // any async context.
            var context = ClientFolderContext.ResolveAsync(
                incoming.FolderPath, file, companyID).GetAwaiter().GetResult();

            if (!context.InSubfolder)
            {
                Console.Error.WriteLine("HELD: '" + Path.GetFileName(file)
                    + "' is not in a client folder under Incoming - left for review (ClientFromFolder is on).");
                return true;
            }
            if (!context.Resolved)
            {
                Console.Error.WriteLine("HELD: folder '" + context.FolderName
                    + "' matches no client number for company " + companyID + " - '"
                    + Path.GetFileName(file) + "' left in Incoming for review.");
                return true;
            }

            Console.WriteLine("Client folder '" + context.FolderName + "' -> "
                + context.Client.ClientNumber + " (" + context.Client.CompanyName + ", #"
                + context.Client.ClientID + ").");
            return false;
        }

        /// <summary>Incoming files to import: the top level, plus every subfolder
        /// when Recursive or ClientFromFolder is on. Shared with
        /// <see cref="UploadPipeline"/> so the host's count tile and processing
        /// use the same list.</summary>
        internal static string[] ScanFiles(IncomingOptions incoming)
        {
            // ClientFromFolder implies a recursive scan even when Recursive is off, because client
            // folders are subfolders of Incoming.
            bool recursive = incoming.Recursive || incoming.ClientFromFolder;
            // With a recursive scan, Processed and Failed would be picked up again if they sat
            // inside Incoming.
            return Directory.GetFiles(incoming.FolderPath, "*",
                recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly);
        }

        internal static void MoveTo(string sourceFile, string targetFolder)
            => FileMover.Move(sourceFile, targetFolder, Console.WriteLine);

        internal static void EnsureFolders(AppConfig config)
        {
            // Blank paths are skipped by EnsureFolder, so partially configured settings do not
            // throw here.
            if (config == null || config.Incoming == null)
                return;
            EnsureFolder(config.Incoming.FolderPath);
            EnsureFolder(config.Incoming.ProcessedPath);
            EnsureFolder(config.Incoming.FailedPath);
        }

        private static void EnsureFolder(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
                return;
            try
            {
                Directory.CreateDirectory(path);
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("Could not create folder '" + path + "': " + ex.Message);
            }
        }
    }
}
