using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Brimemex.Core.Entities;
using Brimemex.MachineInterface.Api;
using Brimemex.MachineInterface.Configuration;
using Brimemex.MachineInterface.Data;
using Brimemex.MachineInterface.Models;

namespace Brimemex.MachineInterface.Processing
{
    /// <summary>
    /// In-app bridge to <see cref="FileProcessor"/> for the host's
    /// "Process incoming" tile: resolves the config (<see cref="RelayRunner.LoadConfig"/>),
    /// ensures the folders exist, converts every Incoming file via rule matching,
    /// POSTs the records, and collects whatever could not be matched so the host
    /// can run the reconciliation forms on them.
    /// </summary>
    public static class UploadPipeline
    {
        public static Task<List<ReconItem>> RunAsync(ImportMode mode, CancellationToken token)
           => RunAsync(mode, token, null);

        /// <summary>Incoming files currently waiting to be processed, per the
        /// configured scan rules (top level + client subfolders when recursive
        /// or ClientFromFolder is on) - the host's count tile shows this before
        /// the upload starts. 0 when the config cannot be loaded or the folder
        /// is missing.</summary>
        public static int ScanIncomingCount()
        {
            AppConfig config = RelayRunner.LoadConfig();
            if (config == null)
                return 0;

            RelayRunner.EnsureFolders(config);
            IncomingOptions incoming = config.Incoming;
            if (incoming == null || !Directory.Exists(incoming.FolderPath))
                return 0;

            return RelayRunner.ScanFiles(incoming).Length;
        }

        /// <summary>
        /// <paramref name="progress"/> is invoked with (records imported,
        /// records to import) - once up front with 0, then after every record
        /// the import reports.
        /// </summary>
        public static async Task<List<ReconItem>> RunAsync(
            ImportMode mode, CancellationToken token, Action<int, int> progress)
        {
            var recon = new List<ReconItem>();
            var stopwatch = Stopwatch.StartNew();

            AppConfig config = RelayRunner.LoadConfig();
            if (config == null)
                return recon; // LoadConfig already logged why

            if (string.IsNullOrWhiteSpace(config.Api.ResultUrl))
            {
                Console.Error.WriteLine("Api:ResultUrl is not configured in appsettings.json.");
                return recon;
            }

            // Unlike ScanIncomingCount, this dereferences Incoming without a null check, so a
            // config without that section throws here.
            RelayRunner.EnsureFolders(config);

            IncomingOptions incoming = config.Incoming;
            if (!Directory.Exists(incoming.FolderPath))
            {
                Console.Error.WriteLine("Incoming folder not found: " + incoming.FolderPath);
                return recon;
            }

            string[] files = RelayRunner.ScanFiles(incoming);
            Console.WriteLine("Scanning " + incoming.FolderPath
                + (incoming.Recursive || incoming.ClientFromFolder ? " (recursive)" : "") + ": "
                + files.Length + " file(s) found.");

            // Pass 1: parse + resolve site ids for every file BEFORE any import, so
            // the running total is known up front.
            long companyID = Session.Company != null ? Session.Company.CompanyID : 0;
            // Client folders are cached by directory path, ignoring case. Each folder is resolved
            // and logged once per run however many files it holds.
            var clientFolders = new Dictionary<string, ClientFolderContext>(StringComparer.OrdinalIgnoreCase);
            int heldForClient = 0;
            var matchers = new Dictionary<long, SiteMatcher>();
            var plans = new List<System.Collections.Generic.KeyValuePair<FileProcessor, FileProcessor.FilePlan>>();
            int total = 0;
            using (var apiClient = new InterfaceApiClient(config.Api.ResultUrl))
            {
                foreach (string file in files)
                {
                    if (token.IsCancellationRequested)
                    {
                        Console.WriteLine("Cancelled during pre-scan - nothing was imported.");
                        return recon;
                    }

                    // Client-folder gatekeeper (shared rule with the batch path):
                    // a file directly in Incoming, or in a folder matching no client
                    // number, stays put for manual review.
                    if (incoming.ClientFromFolder
                        && await IsHeldForUnresolvedClientAsync(incoming, file, companyID, clientFolders))
                    {
                        heldForClient++;
                        continue;
                    }

                    var rule = Parsing.RuleEngine.Match(file, config.Rules);
                    if (rule == null)
                    {
                        Console.Error.WriteLine("No interface rule matched '" + Path.GetFileName(file) + "'.");
                        // Files with no matching rule, or whose planning throws, move to Failed
                        // straight away in pass 1 and never join the plans.
                        RelayRunner.MoveTo(file, incoming.FailedPath);
                        continue;
                    }

                    // Matchers are cached per rule company, so rules sharing a company reuse one
                    // dropdown load. A failed load is cached as null, which turns site matching
                    // off for that company.
                    SiteMatcher matcher = (config.SiteMatching.Enabled && !rule.SkipSiteMatching)
                        ? await GetMatcherAsync(matchers, rule.Record.CompanyID, config.SiteMatching.RootParentKey)
                        : null;

                    try
                    {
                        // Each file gets its own processor because the matcher can differ per
                        // rule. All of them share one API client, which is disposed only after
                        // pass 2.
                        var processor = new FileProcessor(config, apiClient, false, matcher, mode);
                        FileProcessor.FilePlan plan = processor.Plan(file);
                        plans.Add(new System.Collections.Generic.KeyValuePair<FileProcessor, FileProcessor.FilePlan>(processor, plan));
                    }
                    catch (Exception ex)
                    {
                        Console.Error.WriteLine("Error reading " + Path.GetFileName(file) + ": " + ex.Message);
                        RelayRunner.MoveTo(file, incoming.FailedPath);
                    }
                }

                foreach (var pending in plans)
                    total += pending.Value.ToImport.Count;

                Console.WriteLine("");
                Console.WriteLine("Pre-scan complete: " + total + " record(s) to import from "
                    + plans.Count + " file(s).");
                Console.WriteLine("");

                // Zero first, even when there is nothing new to import.
                if (progress != null)
                    progress(0, total);

                // Pass 2: POST. The running count spans every processed file.
                int done = 0;
                Action forward = null;
                if (progress != null)
                    forward = () => progress(++done, total);

                foreach (var pending in plans)
                {
                    var plan = pending.Value;
                    string file = plan.FilePath;

                    if (token.IsCancellationRequested)
                    {
                        Console.WriteLine("Import cancelled - " + Path.GetFileName(file) + " and any remaining files left in Incoming.");
                        // Cancelling between files leaves this file and every later one in
                        // Incoming, unmoved.
                        break;
                    }

                    ProcessOutcome outcome;
                    try
                    {
                        outcome = pending.Key.Import(plan, token, forward);
                    }
                    catch (Exception ex)
                    {
                        Console.Error.WriteLine("Error processing " + Path.GetFileName(file) + ": " + ex.Message);
                        // A thrown import is recorded as an unmatched outcome, so the file lands
                        // in Failed unless cancellation was requested.
                        outcome = ProcessOutcome.NoMatch;
                    }

                    // Unmatched items are collected even from a cancelled file, so the host can
                    // still reconcile what was seen.
                    recon.AddRange(outcome.Unmatched);

                    // Cancelled mid-file: treat as not finished - leave it in
                    // Incoming so a rerun picks it up.
                    if (token.IsCancellationRequested)
                    {
                        Console.WriteLine(Path.GetFileName(file) + " left in Incoming (import cancelled).");
                    }
                    // A file with unmatched sites stays put until those are reconciled.
                    else if (outcome.Unmatched.Count > 0)
                    {
                        Console.WriteLine(Path.GetFileName(file) + " left in Incoming - "
                            + outcome.Unmatched.Count + " site(s) awaiting reconciliation.");
                    }
                    else
                    {
                        RelayRunner.MoveTo(file, outcome.IsSuccess ? incoming.ProcessedPath : incoming.FailedPath);
                    }
                }
            }

            Console.WriteLine(recon.Count == 0
                ? "All sites matched and imported."
                : recon.Count + " site(s) could not be matched and are held for reconciliation.");

            if (heldForClient > 0)
                Console.WriteLine(heldForClient + " file(s) held: their folder did not resolve to a client.");

            stopwatch.Stop();
            Console.WriteLine("");
            // The summary reports the planned total, not the number actually imported. After a
            // cancel or a failure the two can differ.
            Console.WriteLine("" + total + " test value(s), scanned over " + files.Length
                + " file(s) and imported in " + stopwatch.Elapsed.TotalSeconds.ToString("0.0") + " seconds.");

            return recon;
        }

        /// <summary>True (no import this pass, the file stays in Incoming) for a
        /// file directly in Incoming, or in a folder that matches no client
        /// number. Each folder is resolved and logged once per run.</summary>
        private static async Task<bool> IsHeldForUnresolvedClientAsync(
            IncomingOptions incoming, string file, long companyID,
            Dictionary<string, ClientFolderContext> cache)
        {
            string folderKey = Path.GetDirectoryName(file) ?? "";
            ClientFolderContext context;
            if (!cache.TryGetValue(folderKey, out context))
            {
                context = await ClientFolderContext.ResolveAsync(incoming.FolderPath, file, companyID);
                cache[folderKey] = context;

                if (!context.InSubfolder)
                {
                    Console.Error.WriteLine("HELD: '" + Path.GetFileName(file)
                        + "' is not in a client folder under Incoming - left for review (ClientFromFolder is on).");
                }
                else if (!context.Resolved)
                {
                    Console.Error.WriteLine("HELD: folder '" + context.FolderName
                        + "' matches no client number for company " + companyID
                        + " - files left in Incoming for review.");
                }
                else
                {
                    Console.WriteLine("Client folder '" + context.FolderName + "' -> "
                        + context.Client.ClientNumber + " (" + context.Client.CompanyName + ", #"
                        + context.Client.ClientID + ").");
                }
            }

            // A file whose folder did resolve to a client is never held. Unresolved folders are
            // only logged the first time they are seen.
            return !context.InSubfolder || !context.Resolved;
        }

        /// <summary>
        /// Re-scans Incoming in dry-run mode, without importing or moving
        /// anything, and returns the sites that still cannot be matched.
        /// </summary>
        public static async Task<List<ReconItem>> CollectPendingAsync(CancellationToken token)
        {
            var recon = new List<ReconItem>();

            AppConfig config = RelayRunner.LoadConfig();
            if (config == null)
                return recon; // LoadConfig already logged why

            RelayRunner.EnsureFolders(config);

            IncomingOptions incoming = config.Incoming;
            if (!Directory.Exists(incoming.FolderPath))
            {
                Console.Error.WriteLine("Incoming folder not found: " + incoming.FolderPath);
                return recon;
            }

            string[] files = RelayRunner.ScanFiles(incoming);
            Console.WriteLine("Scanning " + incoming.FolderPath
                + (incoming.Recursive || incoming.ClientFromFolder ? " (recursive)" : "")
                + " for pending classifications: " + files.Length + " file(s) found.");

            var matchers = new Dictionary<long, SiteMatcher>();
            // No URL check is made here. Dry-run processors are given the client but are
            // presumably not meant to POST to it.
            using (var apiClient = new InterfaceApiClient(config.Api.ResultUrl))
            {
                foreach (string file in files)
                {
                    if (token.IsCancellationRequested)
                        break;

                    var rule = Parsing.RuleEngine.Match(file, config.Rules);
                    // Files with no matching rule are skipped silently here and are not moved,
                    // because this scan must leave Incoming unchanged.
                    if (rule == null)
                        continue;

                    SiteMatcher matcher = (config.SiteMatching.Enabled && !rule.SkipSiteMatching)
                        ? await GetMatcherAsync(matchers, rule.Record.CompanyID, config.SiteMatching.RootParentKey)
                        : null;

                    try
                    {
                        // Dry-run mode with a fixed Add mode is used only to collect unmatched
                        // sites. Nothing is imported and no file is moved.
                        var processor = new FileProcessor(config, apiClient, true, matcher, ImportMode.Add);
                        // ClientFromFolder holding is not applied in this method, so files that
                        // the real run would hold are still checked here.
                        ProcessOutcome outcome = processor.Process(file, token);
                        recon.AddRange(outcome.Unmatched);
                    }
                    catch (Exception ex)
                    {
                        Console.Error.WriteLine("Error reading " + Path.GetFileName(file) + ": " + ex.Message);
                    }
                }
            }

            Console.WriteLine(recon.Count + " site(s) pending classification.");
            return recon;
        }

        /// <summary>
        /// The host's file-drop target. Processes ONE file given by the caller,
        /// wherever it is located: rule matching, optional site matching and the
        /// import itself. The file is not moved. Returns the unmatched site(s)
        /// (empty when every value imported) for the reconciliation flow.
        /// </summary>
        public static async Task<List<ReconItem>> ProcessFileAsync(
            string filePath, ImportMode mode, CancellationToken token)
        {
            var recon = new List<ReconItem>();

            AppConfig config = RelayRunner.LoadConfig();
            if (config == null)
                return recon;

            if (string.IsNullOrWhiteSpace(config.Api.ResultUrl))
            {
                Console.Error.WriteLine("Api:ResultUrl is not configured in appsettings.json.");
                return recon;
            }

            if (!File.Exists(filePath))
            {
                Console.Error.WriteLine("File not found: " + filePath);
                return recon;
            }

            var rule = Parsing.RuleEngine.Match(filePath, config.Rules);
            if (rule == null)
            {
                Console.Error.WriteLine("No interface rule matched '" + Path.GetFileName(filePath) + "'.");
                return recon;
            }

            // A fresh cache is used for each drop, so the site dropdowns are reloaded on every
            // call.
            SiteMatcher matcher = (config.SiteMatching.Enabled && !rule.SkipSiteMatching)
                ? await GetMatcherAsync(
                    new Dictionary<long, SiteMatcher>(), rule.Record.CompanyID, config.SiteMatching.RootParentKey)
                : null;

            using (var apiClient = new InterfaceApiClient(config.Api.ResultUrl))
            {
                ProcessOutcome outcome;
                try
                {
                    var processor = new FileProcessor(config, apiClient, false, matcher, mode);
                    outcome = processor.Process(filePath, token);
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine("Error processing " + Path.GetFileName(filePath) + ": " + ex.Message);
                    return recon;
                }

                // The dropped file may come from anywhere, so an unmatched item
                // carries an empty ProcessedPath.
                foreach (ReconItem item in outcome.Unmatched)
                    item.ProcessedPath = "";

                recon.AddRange(outcome.Unmatched);
            }

            Console.WriteLine(recon.Count == 0
                ? "All sites matched and imported."
                : recon.Count + " site(s) could not be matched and are held for reconciliation.");

            return recon;
        }

        private static async Task<SiteMatcher> GetMatcherAsync(
            Dictionary<long, SiteMatcher> cache, long companyID, string rootParentKey)
        {
            SiteMatcher matcher;
            if (cache.TryGetValue(companyID, out matcher))
                return matcher;

            try
            {
                matcher = await SiteMatcher.LoadAsync(companyID, rootParentKey);
                Console.WriteLine("Loaded " + matcher.Count + " site dropdown(s) for company " + companyID + ".");
            }
            catch (Exception ex)
            {
                // Fail open: if the dropdown query fails the file still imports
                // without site matching.
                Console.Error.WriteLine("Could not load site dropdowns for company " + companyID
                    + " (site matching skipped, importing all): " + ex.Message);
                // The null is stored in the cache below, so later files of the same company skip
                // matching without trying the load again.
                matcher = null;
            }

            cache[companyID] = matcher; // cache the failure too - do not retry this run
            return matcher;
        }
    }
}
