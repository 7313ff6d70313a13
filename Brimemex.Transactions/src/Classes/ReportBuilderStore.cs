using System;
using System.IO;
using System.Text.RegularExpressions;

namespace Brimemex.Transactions.Classes
{
    /// <summary>The report builder's folder, its stored templates and the key form that sites and test codes are matched by.</summary>
    public static class ReportBuilderStore
    {
        public const string Folder = "C:\\Brimemex\\Reports\\Builder";

        /// <summary>The site dropdown entry used when a report names none (none set: 0).</summary>
        public static long DefaultSiteEntryId { get; set; }

        public static void EnsureFolder() => Directory.CreateDirectory(Folder);

        /// <summary>Writes a template kept in the report (base64) to the builder folder when its file is missing.</summary>
        public static void EnsureTemplateMaterialized(ReportDefinition report)
        {
            if (report == null || string.IsNullOrEmpty(report.TemplateBase64)) return;
            if (!string.IsNullOrEmpty(report.TemplatePath) && File.Exists(report.TemplatePath)) return;
            EnsureFolder();
            string name = string.IsNullOrEmpty(report.TemplateFileName) ? report.Id + ".xlsx" : report.TemplateFileName;
            report.TemplatePath = Path.Combine(Folder, "Templates", report.Id, name);
            Directory.CreateDirectory(Path.GetDirectoryName(report.TemplatePath));
            File.WriteAllBytes(report.TemplatePath, Convert.FromBase64String(report.TemplateBase64));
        }

        /// <summary>Case- and space-insensitive key: trimmed, inner whitespace collapsed, upper case.</summary>
        public static string Normalize(string value)
        {
            return Regex.Replace((value ?? "").Trim(), "\\s+", " ").ToUpperInvariant();
        }
    }
}
