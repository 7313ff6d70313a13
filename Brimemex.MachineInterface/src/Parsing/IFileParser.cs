using System.Collections.Generic;
using Brimemex.MachineInterface.Configuration;
using Brimemex.MachineInterface.Models;

namespace Brimemex.MachineInterface.Parsing
{
    /// <summary>Reads one instrument file into its results.</summary>
    public interface IFileParser
    {
        IReadOnlyList<InterfaceResult> Parse(string filePath, Rule rule);
    }
}
