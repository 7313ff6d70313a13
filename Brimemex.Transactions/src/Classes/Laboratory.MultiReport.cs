using System.Threading.Tasks;
using Brimemex.Core.Classes;
using Brimemex.Core.Entities;
using static Brimemex.Core.Classes.Reporting;

namespace Brimemex.Transactions.Classes
{
    public partial class Laboratory
    {
        /// <summary>Builds one Excel report over the documents of a multi-line report, from its template; returns the file's address.</summary>
        public static async Task<string> CreateExcelMultiReport(MultiLineExcelReport report)
        {
            return await ExcelInterop.CreateOOXMLDocumentMultiSample(report.InvoiceIDs, true, false, report.ReportGUI, Session.Company.CompanyID, null, null, report.IsExcelTokens);
        }
    }
}
