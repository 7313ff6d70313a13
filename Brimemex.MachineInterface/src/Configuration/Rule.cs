namespace Brimemex.MachineInterface.Configuration
{
    /// <summary>
    /// One interface rule: which files it takes (extension, optional file name pattern, worksheets
    /// or sheet text) and the parser and settings that read them.
    /// </summary>
    public sealed class Rule
    {
        public string Name { get; set; } = "";
        /// <summary>The instrument queue the records are published under.</summary>
        public string Queue { get; set; } = "";
        /// <summary>File extension with its dot, e.g. ".csv".</summary>
        public string Extension { get; set; } = "";
        /// <summary>Optional file name wildcard (* and ?), e.g. "DR3900*".</summary>
        public string FileNamePattern { get; set; } = "";
        /// <summary>Optional worksheets (";"-separated) a workbook must have.</summary>
        public string Worksheets { get; set; } = "";
        /// <summary>Optional text the first rows of Settings.SheetName must contain.</summary>
        public string SheetText { get; set; } = "";
        public bool SkipSiteMatching { get; set; }
        public RecordOptions Record { get; set; } = new RecordOptions();
        public RuleSettings Settings { get; set; } = new RuleSettings();
    }

    /// <summary>What every record of the rule is posted with.</summary>
    public sealed class RecordOptions
    {
        public long CompanyID { get; set; } = 1;
    }
}
