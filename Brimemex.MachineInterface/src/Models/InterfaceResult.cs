using System;

namespace Brimemex.MachineInterface.Models
{
    /// <summary>
    /// One reading as a parser reads it from an instrument file (not the Core entity of the same
    /// name, which is what RecordImporter posts it as).
    /// </summary>
    public sealed class InterfaceResult
    {
        public string Queue { get; set; } = "";
        public string SamplePoint { get; set; } = "";
        public string SampleId { get; set; } = "";
        public string LabNumber { get; set; } = "";
        public string TestCode { get; set; } = "";
        public string Result { get; set; } = "";
        public decimal? ResultValue { get; set; }
        public DateTime? ReportDate { get; set; }
        public string SourceFile { get; set; } = "";
        public string SourceFilePath { get; set; } = "";
        public string Mac { get; set; } = "";
        public string Port { get; set; } = "";
        public string Note { get; set; } = "";
    }
}
