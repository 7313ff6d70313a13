// Stands in for the outside services the client calls beside the web API. convertapi.com, which Core's
// Reporting.ConvertXLSXtoPDF calls (App.config's ConvertAPIPath points it here):
// services/convertapi/convert/xlsx/to/pdf reads the workbook at the File address and converts it on this
// machine through the Spire.Xls replacement, answering the service's job shape (ConversionCost, Files
// with FileName, FileSize, FileData). The geospatial token service of Brimemex.Transactions's report rendering
// (GeospatialAPIPath): services/geospatial/token records the posted map token in the event log.
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Brimemex.Core.Entities;
using Spire.Xls;

namespace Brimemex.Stubs.Api
{
    public static class ConvertRoutes
    {
        public static void Register(ApiServer server)
        {
            server.Map("POST", "services/convertapi/convert/xlsx/to/pdf", XlsxToPdf);
            server.Map("POST", "services/geospatial/token", Token);
        }

        /// <summary>Records the map token (its name, session identifier and markers) as an event and answers it.</summary>
        private static Task<ApiResult> Token(ApiRequest request)
        {
            using (DatabaseContext db = ServerDatabase.Open())
            {
                db.EventLogs.Add(new EventLog { Tag = "Geospatial Token", Description = request.Body ?? "", CreatedAt = DateTime.Now, CreatedBy = "geospatial" });
                db.SaveChanges();
            }
            return Task.FromResult(ApiResult.Ok(request.BodyAs<object>()));
        }

        /// <summary>Converts the workbook at File to a PDF.</summary>
        private static async Task<ApiResult> XlsxToPdf(ApiRequest request)
        {
            string address = request.Query["File"];
            if (string.IsNullOrEmpty(address))
            {
                return ApiResult.Error(HttpStatusCode.BadRequest, "No File to convert.");
            }
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string name = Path.GetFileNameWithoutExtension(new Uri(address).LocalPath);
            string xlsx = Path.Combine(folder, name + ".xlsx"), pdf = Path.Combine(folder, name + ".pdf");
            try
            {
                File.WriteAllBytes(xlsx, await new HttpClient().GetByteArrayAsync(address));
                using (var workbook = new Workbook())
                {
                    workbook.LoadFromFile(xlsx);
                    workbook.SaveToFile(pdf, FileFormat.PDF);
                }
                byte[] bytes = File.ReadAllBytes(pdf);
                return ApiResult.Ok(new
                {
                    ConversionCost = 1,
                    Files = new[] { new { FileName = name + ".pdf", FileSize = bytes.Length, FileData = Convert.ToBase64String(bytes) } },
                });
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
