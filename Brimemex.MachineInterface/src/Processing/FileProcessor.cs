/*
 * Turns one incoming file into imported results in two steps that callers may run separately. Plan
 * finds the matching rule, parses the file and sorts the results into those ready to import and
 * those held back. Import then posts only the ready ones through RecordImporter, and Process runs
 * both steps in one call. Plan changes the parsed results of matched sites in place, while held
 * groups travel unchanged to the caller in the outcome's Unmatched list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Brimemex.MachineInterface.Api;
using Brimemex.MachineInterface.Configuration;
using Brimemex.MachineInterface.Data;
using Brimemex.MachineInterface.Models;
using Brimemex.MachineInterface.Parsing;

namespace Brimemex.MachineInterface.Processing
{
    /// <summary>
    /// Processes one file: the rule that matches it, its parser, site matching (when a matcher is
    /// given: matched labels take the site dropdown, ignored labels are skipped, the rest are held
    /// for reconciliation) and the import of the rest.
    /// </summary>
    public sealed class FileProcessor
    {
        /// <summary>
        /// Passed to RecordImporter as the number of records sent in each post.
        /// </summary>
        private const int BatchSize = 100;

        private readonly AppConfig _config;
        private readonly InterfaceApiClient _client;
        private readonly bool _dryRun;
        private readonly SiteMatcher _matcher;
        private readonly ImportMode _mode;

        public FileProcessor(AppConfig config, InterfaceApiClient client, bool dryRun, SiteMatcher matcher, ImportMode mode)
        {
            _config = config;
            _client = client;
            _dryRun = dryRun;
            _matcher = matcher;
            _mode = mode;
        }

        /// <summary>A parsed file: what is to be imported and what is held.</summary>
        public sealed class FilePlan
        {
            public string FilePath { get; set; }
            public Rule Rule { get; set; }
            public int Parsed { get; set; }
            public List<InterfaceResult> ToImport { get; set; } = new List<InterfaceResult>();
            public List<ReconItem> Unmatched { get; set; } = new List<ReconItem>();
        }

        /// <summary>Parses the file; throws when no rule matches it or it cannot be read.</summary>
        public FilePlan Plan(string filePath)
        {
            Rule rule = RuleEngine.Match(filePath, _config.Rules);
            if (rule == null)
                throw new InvalidOperationException("No interface rule matched '" + Path.GetFileName(filePath) + "'.");

            IReadOnlyList<InterfaceResult> results = RuleEngine.CreateParser(rule).Parse(filePath, rule);
            var plan = new FilePlan { FilePath = filePath, Rule = rule, Parsed = results.Count };
            Console.WriteLine(Path.GetFileName(filePath) + ": rule '" + rule.Name + "', " + results.Count + " record(s) read.");

            // Without a matcher, or when the rule opts out, every parsed result is imported as
            // read and ignored labels are not consulted.
            if (_matcher == null || rule.SkipSiteMatching)
            {
                plan.ToImport.AddRange(results);
                return plan;
            }

            // A null Incoming section gives the store a null base folder, so the ignored set is
            // empty and nothing is skipped.
            HashSet<string> ignored = new IgnoreStore(_config.Incoming != null ? _config.Incoming.ProcessedPath : null).Labels();
            // Results are grouped by trimmed sample point, ignoring case, so " Site A" and "site
            // a" form one group. Blank sample points form a group with an empty key, and that
            // group still goes to the matcher.
            foreach (var site in results.GroupBy(r => (r.SamplePoint ?? "").Trim(), StringComparer.OrdinalIgnoreCase))
            {
                if (ignored.Contains(site.Key))
                {
                    Console.WriteLine("  '" + site.Key + "' is an ignored label - " + site.Count() + " result(s) skipped.");
                    continue;
                }

                var dropdown = _matcher.Match(site.Key);
                if (dropdown != null)
                {
                    foreach (var r in site)
                    {
                        // The file's label is replaced by the dropdown's Description, and its
                        // Value goes into Note, which ToEntity stores as Note.
                        r.SamplePoint = dropdown.Description;
                        r.Note = dropdown.Value;
                    }
                    plan.ToImport.AddRange(site);
                    continue;
                }

                // Everything needed to resolve and post the group later is copied here from the
                // file, the rule and the configuration.
                plan.Unmatched.Add(new ReconItem
                {
                    SourceFile = Path.GetFileName(filePath),
                    SourceFilePath = filePath,
                    ProcessedPath = _config.Incoming != null ? _config.Incoming.ProcessedPath : "",
                    FileLabel = site.Key,
                    Results = site.ToList(),
                    Rule = rule,
                    CompanyID = rule.Record.CompanyID,
                    RootParentKey = _config.SiteMatching.RootParentKey,
                    ResultUrl = _config.Api.ResultUrl
                });
            }
            return plan;
        }

        /// <summary>Imports the plan's records; the held ones come back as Unmatched.</summary>
        public ProcessOutcome Import(FilePlan plan, CancellationToken token, Action progress)
        {
            // Held results are not in ToImport, so they are never posted here.
            ImportResult result = RecordImporter.Post(plan.ToImport, plan.Rule.Record, _client, _dryRun, _mode,
                token, Console.WriteLine, progress, BatchSize);
            Console.WriteLine(Path.GetFileName(plan.FilePath) + ": " + result.Succeeded + (_dryRun ? " printed, " : " imported, ") + result.Failed + " failed"
                + (plan.Unmatched.Count > 0 ? ", " + plan.Unmatched.Count + " site(s) unmatched" : "") + ".");
            return new ProcessOutcome
            {
                Parsed = plan.Parsed,
                Succeeded = result.Succeeded,
                Failed = result.Failed,
                Unmatched = plan.Unmatched
            };
        }

        public ProcessOutcome Process(string filePath) => Process(filePath, CancellationToken.None);

        public ProcessOutcome Process(string filePath, CancellationToken token)
        {
            // Checking for a rule first turns an unmatched file into a NoMatch outcome instead of
            // the exception Plan would throw; a read failure inside Plan still throws.
            if (RuleEngine.Match(filePath, _config.Rules) == null)
            {
                Console.Error.WriteLine("No interface rule matched '" + Path.GetFileName(filePath) + "'.");
                return ProcessOutcome.NoMatch;
            }
            // No progress callback is passed, so RecordImporter reports no progress.
            return Import(Plan(filePath), token, null);
        }
    }
}
