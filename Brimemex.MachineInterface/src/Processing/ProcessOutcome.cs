using System.Collections.Generic;
using Brimemex.MachineInterface.Models;

namespace Brimemex.MachineInterface.Processing
{
    /// <summary>What processing one file came to.</summary>
    public sealed class ProcessOutcome
    {
        /// <summary>Records the parser read.</summary>
        public int Parsed { get; set; }
        public int Succeeded { get; set; }
        public int Failed { get; set; }
        /// <summary>Sites matched by no dropdown, held for reconciliation.</summary>
        public List<ReconItem> Unmatched { get; set; } = new List<ReconItem>();

        /// <summary>A file that gave no records (malformed or unreadable) did not succeed.</summary>
        public bool IsSuccess => Parsed > 0 && Failed == 0;

        /// <summary>No rule matched, or the file could not be processed.</summary>
        public static ProcessOutcome NoMatch => new ProcessOutcome();
    }
}
