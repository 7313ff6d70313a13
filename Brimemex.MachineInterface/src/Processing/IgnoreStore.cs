/*
 * Keeps ignore decisions on disk. AppendAudit adds CSV lines that record ignored results,
 * AddLabels adds labels to a plain text list, and FileProcessor uses Labels to skip matching
 * sites. Every method first checks IsConfigured and, without a base folder, does nothing or
 * returns an empty set.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Brimemex.MachineInterface.Models;

namespace Brimemex.MachineInterface.Processing
{
    /// <summary>
    /// The Ignored\ folder under a base folder: ignored-log.csv, one audit line per ignored result,
    /// and ignored-labels.txt, the site labels whose results are skipped on future imports.
    /// </summary>
    public sealed class IgnoreStore
    {
        private readonly string _folder;

        /// <summary>A null or blank base folder leaves the store unconfigured: nothing is written.</summary>
        public IgnoreStore(string baseFolder)
        {
            _folder = string.IsNullOrWhiteSpace(baseFolder) ? null : Path.Combine(baseFolder, "Ignored");
        }

        public bool IsConfigured => _folder != null;

        private string LogPath => Path.Combine(_folder, "ignored-log.csv");
        private string LabelsPath => Path.Combine(_folder, "ignored-labels.txt");

        public void AppendAudit(string user, string sourceFile, string label, string rule, IEnumerable<InterfaceResult> rows)
        {
            if (!IsConfigured) return;
            Directory.CreateDirectory(_folder);
            var lines = new List<string>();
            // The header goes in only when the log file does not exist yet, in the same append as
            // the first rows.
            if (!File.Exists(LogPath))
                lines.Add("IgnoredAt,User,SourceFile,Label,Rule,SamplePoint,SampleId,TestCode,Result,ReportDate");
            // One timestamp, formatted in the invariant culture, stamps every row of this call.
            string now = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            foreach (var r in rows)
                lines.Add(string.Join(",", new[] { now, user, sourceFile, label, rule, r.SamplePoint, r.SampleId, r.TestCode, r.Result,
                    r.ReportDate.HasValue ? r.ReportDate.Value.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) : "" }.Select(Csv)));
            File.AppendAllLines(LogPath, lines);
        }

        public void AddLabels(IEnumerable<string> labels)
        {
            if (!IsConfigured) return;
            Directory.CreateDirectory(_folder);
            var known = Labels();
            // known.Add returns false for labels already on file or seen earlier in this call,
            // ignoring case, so only new, trimmed, non-blank labels are appended.
            File.AppendAllLines(LabelsPath, labels.Select(l => (l ?? "").Trim()).Where(l => l.Length > 0 && known.Add(l)));
        }

        /// <summary>The remembered labels, compared ignoring case.</summary>
        public HashSet<string> Labels()
        {
            var labels = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            if (IsConfigured && File.Exists(LabelsPath))
                foreach (string line in File.ReadAllLines(LabelsPath))
                    if (line.Trim().Length > 0) labels.Add(line.Trim());
            return labels;
        }

        private static string Csv(string value)
        {
            value = value ?? "";
            // A field holding a comma, quote or line break is quoted with its inner quotes
            // doubled, so a"b becomes "a""b"; any other field passes unchanged.
            return value.IndexOfAny(new[] { ',', '"', '\r', '\n' }) >= 0 ? "\"" + value.Replace("\"", "\"\"") + "\"" : value;
        }
    }
}
