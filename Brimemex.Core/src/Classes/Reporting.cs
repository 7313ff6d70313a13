/*
 * Converts spreadsheet and word-processing documents to PDF through a remote conversion service.
 * ConvertXLSXtoPDF posts a source URL and decodes the first returned file to a temp PDF. It then
 * uploads that PDF to blob storage and records a Report for the invoice. ConvertDOCXtoPDF only
 * decodes the result to a local temp file and returns its path. The nested classes mirror the
 * service's JSON response, and Base64ToFile is shared by both conversions.
 */
using Brimemex.Core.Classes;
using Brimemex.Core.Entities;
using Newtonsoft.Json;
using RestSharp;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace Brimemex.Core.Classes
{
    public class Reporting
    {
        private static string secret = "YOUR_CONVERTAPI_SECRET";

        public class File
        {
            public string FileName { get; set; }
            public int FileSize { get; set; }
            public string FileData { get; set; }
        }

        /// <summary>
        /// ConversionCost and Files match the response JSON, and each File carries its content as
        /// base64 in FileData.
        /// </summary>
        public class ConvertionJob
        {
            public int ConversionCost { get; set; }
            public List<File> Files { get; set; }
        }

        public class MultiLineExcelReport
        {
            public List<Entities.Invoice> Invoices { get; set; }
            public List<long> InvoiceIDs { get; set; }
            public string ReportGUI { get; set; }
            public bool IsExcelTokens { get; set; }
            public bool IsToBeSigned { get; set; }
            public bool IsToBeConvertedToPDF { get; set; }
            public bool IsIndividualReports { get; set; }
        }

        /// <summary>
        /// Returns the blob URL or null. Any exception is logged and swallowed, so a URL can come
        /// back even when the later Report save failed. Null means conversion or upload did not
        /// complete, or no file was returned.
        /// </summary>
        public static async Task<string> ConvertXLSXtoPDF(string url, long invoiceID, string createdByDisplayName,
            string signedByDsiplayName, Languages language, ReportStatus reportStatus)
        {
            // ServicePointManager settings are process-wide, so they also affect later requests,
            // and ConvertDOCXtoPDF sets a different combination.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12 | SecurityProtocolType.Tls13;

            var db = new DatabaseContext();
            string pdfURL = null;

            // The ConvertAPIPath app setting, when present, overrides the default service address.
            var basePath = System.Configuration.ConfigurationManager.AppSettings["ConvertAPIPath"] ?? "https://v2.convertapi.com";

            try
            {
                var rest = new RestSharp.RestClient(basePath);

                await Helpers.LogAsync("ConvertXLSXtoPDF URI to convert", basePath);

                // The secret and the source URL travel in the query string of a POST with no body.
                var method =
                    "convert/xlsx/to/pdf?" +
                    "Secret=" + secret + "&" +
                    "StoreFile=false&" +
                    "File=" + url;

                var request = new RestRequest(method, Method.Post);
                var result = await rest.ExecuteAsync(request);

                var json = result.Content;
                var data = JsonConvert.DeserializeObject<ConvertionJob>(json);
                var conversionCost = data.ConversionCost;

                // Only the first returned file is used, and an empty Files list leaves pdfURL
                // null.
                if (data.Files.Count > 0)
                {
                    var base64 = data.Files[0].FileData;

                    var path = Path.GetTempPath();

                    var parts = Path.GetFileNameWithoutExtension(url)
                        .Split('-');

                    var fileName = Guid.NewGuid().ToString("N");
                    var tempOutputFile = path + fileName + ".pdf";

                    // A source name with three or more hyphen-separated parts keeps its first
                    // three: "A-12-34-x.xlsx" becomes "A-12-34-<guid>.pdf". Shorter names use the
                    // GUID alone.
                    if (parts.Length > 2)
                        tempOutputFile = path + parts[0] + "-" + parts[1] + "-" + parts[2] + "-" + fileName + ".pdf";

                    var folder = await Clients.CreateBLOBFolderName(invoiceID);

                    Base64ToFile(base64, tempOutputFile);

                    // FileName is the full temp path, not only the file name.
                    pdfURL = await API.BLOB.BLOBUpload(new BLOB.FilePayload
                    {
                        Container = "report",
                        FileName = tempOutputFile,
                        Folder = folder,
                        Source = System.IO.File.ReadAllBytes(tempOutputFile),
                        ReportType = ReportType.Single_LabReport
                    });

                    var invoice = await db.Invoices.FindAsync(invoiceID);

                    if (invoice != null)
                    {
                        // invoice.Company and invoice.Client must be non-null. The company and
                        // client are reloaded through this same context, so the new Report links
                        // to entities it tracks.
                        var company = await db.Companies.FindAsync(invoice.Company.CompanyID);
                        var client = await db.Clients.FindAsync(invoice.Client.ClientID);

                        var report = new Report
                        {
                            Company = company,
                            Client = client,
                            ConversionCost = conversionCost,
                            CreatedAt = DateTime.Now,
                            CreatedBy = createdByDisplayName,
                            Extension = Extensions.PDF,
                            Invoice = invoice,
                            Description = invoice.Description,
                            Language = language,
                            Path = pdfURL,
                            ReportStatus = reportStatus
                        };

                        // Signing details are set only when a signer name is given, using the same
                        // local clock as CreatedAt.
                        if (signedByDsiplayName != null)
                        {
                            report.SignedBy = signedByDsiplayName;
                            report.SignedAt = DateTime.Now;
                        }

                        db.Reports.Add(report);
                        await db.SaveChangesAsync();
                    }
                }
            }
            catch (Exception ex)
            {
                await Helpers.LogAsync("ConvertXLSXtoPDF convertapi.com API Error", ex.ToString());
            }

            return pdfURL;
        }

        /// <summary>
        /// Returns the local temp PDF path, or null if the call failed or returned no files;
        /// nothing is uploaded or recorded here. Only the exception message is logged.
        /// </summary>
        public static async Task<string> ConvertDOCXtoPDF(string url, string blobFolder)
        {
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;

            string tempOutputFile = null;

            var absoluteURI = "https://v2.convertapi.com/convert/docx/to/pdf?" +
                              "Secret=YOUR_CONVERTAPI_SECRET" +
                              "&File=" + url;

            var http = new HttpClient();

            try
            {
                var response = await http.PostAsync(new Uri(absoluteURI), null);
                var result = await response.Content.ReadAsStringAsync();
                var data = JsonConvert.DeserializeObject<ConvertionJob>(result);

                if (data.Files.Count > 0)
                {
                    var base64 = data.Files[0].FileData;

                    var path = Path.GetTempPath();

                    var fileName = Guid.NewGuid().ToString("N");
                    tempOutputFile = path + "CYVERIA-" + fileName + ".pdf";

                    Base64ToFile(base64, tempOutputFile);
                }
            }
            catch (Exception ex)
            {
                await Helpers.LogAsync("ConvertDOCXtoPDF convertapi.com API Error", ex.Message);
            }

            return tempOutputFile;
        }

        /// <summary>
        /// FileMode.Create overwrites an existing file, and an empty decoded payload leaves an
        /// empty file. Malformed base64 throws FormatException before the file is opened.
        /// </summary>
        static void Base64ToFile(string base64String, string dstFilePath)
        {
            var bytes = Convert.FromBase64String(base64String);
            using (var stream = new FileStream(dstFilePath, FileMode.Create, FileAccess.Write))
            {
                if (bytes.Length > 0)
                    stream.Write(bytes, 0, bytes.Length);
            }
        }
    }
}
