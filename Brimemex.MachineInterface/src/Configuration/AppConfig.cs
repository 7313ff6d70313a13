using System.Collections.Generic;

namespace Brimemex.MachineInterface.Configuration
{
    /// <summary>
    /// The interface configuration: the per-company "MachineInterface" JSON document (seeded from
    /// appsettings.json) deserialized.
    /// </summary>
    public sealed class AppConfig
    {
        public ApiOptions Api { get; set; } = new ApiOptions();
        public IncomingOptions Incoming { get; set; } = new IncomingOptions();
        public SiteMatchingOptions SiteMatching { get; set; } = new SiteMatchingOptions();
        public List<Rule> Rules { get; set; } = new List<Rule>();
        /// <summary>Regex a Lab Number must match to count as a sample (InterfaceResultSummary).</summary>
        public string SampleLabNumberPattern { get; set; } = "";
    }

    public sealed class ApiOptions
    {
        /// <summary>The address the records are POSTed to.</summary>
        public string ResultUrl { get; set; } = "";
    }

    public sealed class IncomingOptions
    {
        public string FolderPath { get; set; } = "";
        public string ProcessedPath { get; set; } = "";
        public string FailedPath { get; set; } = "";
        public bool Recursive { get; set; }
        /// <summary>Files must sit in a subfolder named after a client number.</summary>
        public bool ClientFromFolder { get; set; }
    }

    public sealed class SiteMatchingOptions
    {
        public bool Enabled { get; set; }
        /// <summary>Dropdown key whose descendants are the known sites.</summary>
        public string RootParentKey { get; set; } = "";
    }
}
