using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Brimemex.MachineInterface.Configuration;

namespace Brimemex.MachineInterface.Parsing
{
    /// <summary>
    /// Chooses the rule for a file (the first one, in config order, whose extension, file name
    /// pattern, worksheets and sheet text all fit) and the parser the rule names.
    /// </summary>
    public static class RuleEngine
    {
        /// <summary>Null when no rule takes the file.</summary>
        public static Rule Match(string filePath, IEnumerable<Rule> rules)
        {
            if (rules == null)
                return null;

            string fileName = Path.GetFileName(filePath);
            string extension = Path.GetExtension(filePath);
            foreach (Rule rule in rules)
            {
                if (rule == null || !string.Equals((rule.Extension ?? "").Trim(), extension, StringComparison.OrdinalIgnoreCase))
                    continue;
                if (!string.IsNullOrWhiteSpace(rule.FileNamePattern) && !Regex.IsMatch(fileName,
                        "^" + Regex.Escape(rule.FileNamePattern.Trim()).Replace("\\*", ".*").Replace("\\?", ".") + "$", RegexOptions.IgnoreCase))
                    continue;
                try
                {
                    // An unreadable workbook fits no rule that looks inside it.
                    if (!string.IsNullOrWhiteSpace(rule.Worksheets) && !XlsxReader.HasWorksheets(filePath, rule.Worksheets))
                        continue;
                    if (!string.IsNullOrWhiteSpace(rule.SheetText) && !XlsxReader.SheetContainsText(filePath, rule.Settings.SheetName, rule.SheetText))
                        continue;
                }
                catch
                {
                    continue;
                }
                return rule;
            }
            return null;
        }

        /// <summary>The parser named by the rule's Settings.Parser, or by its Name.</summary>
        public static IFileParser CreateParser(Rule rule)
        {
            string name = !string.IsNullOrWhiteSpace(rule.Settings.Parser) ? rule.Settings.Parser : rule.Name;
            switch ((name ?? "").Trim().Replace(" ", "").ToLowerInvariant())
            {
                case "bwbflamephotometer": return new BwbFlamePhotometerParser();
                case "gallerypdf": return new GalleryPdfParser();
                case "hach2100log": return new Hach2100LogParser();
                case "hachdr3900": return new HachDr3900Parser();
                case "hachtl2300": return new HachTl2300Parser();
                case "icpconcxlsx": return new IcpConcXlsxParser();
                case "qcstandardsxlsx": return new QcStandardsXlsxParser();
                case "soilbatchxlsx": return new SoilBatchXlsxParser();
                default: throw new InvalidOperationException("Rule '" + rule.Name + "' names no known parser ('" + name + "').");
            }
        }
    }
}
