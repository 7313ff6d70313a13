using System.Collections.Generic;
using Brimemex.MachineInterface.Configuration;

namespace Brimemex.MachineInterface.Models
{
    /// <summary>
    /// The results of one file whose site label matched no site dropdown, held for reconciliation.
    /// </summary>
    public sealed class ReconItem
    {
        public string SourceFile { get; set; } = "";
        public string SourceFilePath { get; set; } = "";
        /// <summary>Where the source file goes once its items are reconciled.</summary>
        public string ProcessedPath { get; set; } = "";
        /// <summary>The site label the file gave.</summary>
        public string FileLabel { get; set; } = "";
        public List<InterfaceResult> Results { get; set; } = new List<InterfaceResult>();
        public int RowCount => Results != null ? Results.Count : 0;
        public Rule Rule { get; set; }
        public string RuleBranch => Rule == null ? "" : string.IsNullOrEmpty(Rule.Queue) ? Rule.Name : Rule.Name + " (" + Rule.Queue + ")";
        public long CompanyID { get; set; }
        public string RootParentKey { get; set; } = "";
        public string ResultUrl { get; set; } = "";
    }
}
