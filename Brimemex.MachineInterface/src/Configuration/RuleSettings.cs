/*
 * Holds every setting a parser may read from a rule, grouped by the instrument format that uses
 * it. Each setting has a default, so a rule that sets only a few of them still gets working values
 * for the rest. The shared group names the columns most tabular formats read, and the later groups
 * serve one format each. String settings start as empty strings rather than null, and a blank
 * default marks an option with no built-in value.
 */
namespace Brimemex.MachineInterface.Configuration
{
    /// <summary>
    /// The settings the parsers read. Parser names the parser class (e.g. "HachDr3900"); when
    /// blank the rule's Name is taken.
    /// </summary>
    public sealed class RuleSettings
    {
        public string Parser { get; set; } = "";

        // Shared column names and fallbacks.
        public string SampleIdColumn { get; set; } = "Sample ID";
        public string DateColumn { get; set; } = "Date";
        public string TimeColumn { get; set; } = "Time";
        public string ResultColumn { get; set; } = "Result";
        public string ErrorColumn { get; set; } = "Error";
        public string ParameterColumn { get; set; } = "Parameter";
        /// <summary>
        /// TestCode and FallbackSampleLabel start empty, so a rule that needs them must set them.
        /// </summary>
        public string TestCode { get; set; } = "";
        public string FallbackSampleLabel { get; set; } = "";
        public bool ImportErrorRows { get; set; }
        /// <summary>
        /// These follow .NET custom date and time patterns: dd is the day and MM the month, so the
        /// day comes first; HH is a 24-hour hour and mm is minutes.
        /// </summary>
        public string CsvDateFormat { get; set; } = "dd/MM/yyyy";
        public string CsvTimeFormat { get; set; } = "HH:mm:ss";
        public string CsvDateTimeFormat { get; set; } = "dd/MM/yyyy HH:mm:ss";

        // BWB flame photometer.
        public string JobBatchLabel { get; set; } = "Job/Batch:";
        public string DescriptionLabel { get; set; } = "Description:";
        public string SerialLabel { get; set; } = "MAC:";
        public string PortLabel { get; set; } = "Port:";
        public string ReadingsMarker { get; set; } = "Readings";
        public string AnalyteColumnMarker { get; set; } = "(mg/l)";

        // Hach 2100 log and TL2300.
        public string LogTimestampFormat { get; set; } = "yyyy-MM-dd HH:mm:ss";
        public string LocationLabel { get; set; } = "Location";

        // Gallery PDF.
        public string HeaderEndMarker { get; set; } = "Sample ID";
        public double ColumnGapThreshold { get; set; } = 20;
        public string DateLabel { get; set; } = "Date";
        public string TimeLabel { get; set; } = "Time";
        public string DateFormat { get; set; } = "dd/MM/yyyy";

        // ICP concentration and QC standards workbooks.
        public string SheetName { get; set; } = "Sheet1";
        public string AcquisitionTimeColumn { get; set; } = "Acquisition Time";
        public string AcquisitionDateFormat { get; set; } = "yyyy-MM-dd HH:mm:ss";
        public string QcStatusColumn { get; set; } = "QC Status";
        public string AnalyteTestCodeSuffix { get; set; } = "";
        public string QcSampleColumn { get; set; } = "Standard";
        /// <summary>
        /// A composite format string with one placeholder; formatted with the value Ca it reads QC
        /// Ca.
        /// </summary>
        public string QcTestCodeFormat { get; set; } = "QC {0}";

        // Soil batch workbook.
        public string RegistrationSheet { get; set; } = "Registration";
        public string BatchDateLabel { get; set; } = "Datum";
        public string LabNumberColumn { get; set; } = "Lab Number";
        public string ClientRefColumn { get; set; } = "Client Ref";
        public string ClientRefTestCode { get; set; } = "ClientRef";
        public string PhSheet { get; set; } = "pH";
        public string PhValueColumn { get; set; } = "pH";
        public string TemperatureColumn { get; set; } = "Temp";
        /// <summary>
        /// Precise to minutes with no seconds, unlike the other date-time defaults.
        /// </summary>
        public string PhDateFormat { get; set; } = "dd/MM/yyyy HH:mm";
        public string PhTestCode { get; set; } = "pH";
        public string DensitySheet { get; set; } = "Density";
        public string DensityColumn { get; set; } = "Density";
        public string DensityTestCode { get; set; } = "Density";
        public string ExAcSheet { get; set; } = "ExAc";
        public string ExAcVolumeColumn { get; set; } = "Volume";
        public string ExAcTestCode { get; set; } = "ExAc";
    }
}
