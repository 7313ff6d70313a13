/*
 * Builds an Excel withdrawal list for a set of straws from an embedded workbook template, writes
 * one row per straw with details looked up in the database, and saves it under a random file name.
 * The template is chosen from the session's company, and the output folder from the dev-database
 * and local-PC flags. The result is a local path or an http URL. Failures are not thrown: they
 * come back as a string starting with "Error:", so callers must check that prefix.
 */
using Google.Maps;

using Brimemex.Core.Entities;

using OfficeOpenXml;
using OfficeOpenXml.DataValidation;
using OfficeOpenXml.Style;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Brimemex.Core.Classes
{
    public static partial class ExcelInterop
    {
        public static async Task<string> CreateOOXMLDocumentStrawWithdrawalList(List<Straw> straws, bool isLocalPC)
        {
            try
            {
         
                string resource = "WithdrawalListV3";

                // Company 238 gets its own template; every other company uses the WithdrawalListV3
                // resource.
                if (Session.Company.CompanyID == 238)
                {
                    resource = "WithdrawalListReprod";
                }

                var db = new DatabaseContext();

                if (Helpers.IsDevDB())
                {
                    // baseFolder is class-level static state, so this reassignment stays in effect
                    // for later calls. When isLocalPC is true, c:\temp overrides it even on the
                    // dev database.
                    baseFolder = baseFolderDev;
                }

                if (isLocalPC)
                {
                    baseFolder = "c:\\temp";
                }

                // The two inner segments are literal text, so with c:\temp the folder is always
                // c:\temp\affiliateID\subfolder.
                var reportFolder = $"{baseFolder}\\{"affiliateID"}\\{"subfolder"}";

                Directory.CreateDirectory(reportFolder);

                var fi = new FileInfo(Helpers.CreateFileFromResource($"Brimemex.Core.Resources.{resource}.xlsx"));

                // The "N" format gives 32 hex digits with no hyphens, which gives each saved
                // report its own file name.
                string uuid = Guid.NewGuid().ToString("N");


                using (var package = new ExcelPackage(fi))
                {
                    package.Compatibility.IsWorksheets1Based = true;

                    var ws = package.Workbook.Worksheets[1];

                    // Row is incremented before each write, so the first straw lands in row 4.
                    int row = 3;

                    //// add header details
                    var client = await db.Clients.FindAsync(Session.Client.ClientID);
                    // If the session's client is not found, client is null and the exception
                    // becomes an "Error:" return.
                    ws.Cells["A2"].Value = client.ClientNumber + ", " + client.CompanyName + ". Date requested: " +
                                           DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

                    // A6 is filled before the rows are inserted, so the insertion pushes it below
                    // the data. With 3 straws, rows 5 to 7 are inserted with row 4's style, and
                    // this line ends up in A9.
                    ws.Cells["A6"].Value = "Processed by system user: '" + Session.User.UserName + "'";

                  

                    //// insert rows in worksheet to accomodate 
                    ws.InsertRow(5, straws.Count, 4);


                    foreach (var straw in straws)
                    {
                        row = row + 1;

                        Breed breed = null;
                        Subject subject = null;

                        // Breed is only looked up through a present subject. Any entity that is
                        // absent or not found leaves its column as an empty string.
                        if (straw.Subject != null)
                        {
                            subject = await db.Subjects.FindAsync(straw.Subject.SubjectID);
                            if (straw.Subject.Breed != null)
                                breed = await db.Breeds.FindAsync(straw.Subject.Breed.BreedID);
                        }

                        Entities.Affiliate aff = null;

                        if (straw.Affiliate != null)
                            aff = await db.Affiliates.FindAsync(straw.Affiliate.AffiliateID);

                        var idNumber = "";
                        var breedDescr = "";
                        var prefix = "";

                        if (subject != null)
                            idNumber = subject.IDNumber;

                        if (breed != null)
                            breedDescr = breed.Description;

                        if (aff != null)
                            prefix = aff.InvoicePrefix;

                        ws = package.Workbook.Worksheets[1];

                        ws.Cells[$"A{row}"].Value = idNumber;
                        ws.Cells[$"B{row}"].Value = breedDescr;
                        ws.Cells[$"C{row}"].Value = straw.Type;
                        ws.Cells[$"D{row}"].Value = straw.StorageCode;
                        ws.Cells[$"E{row}"].Value = prefix;
                        ws.Cells[$"F{row}"].Value = straw.Colour;
                        ws.Cells[$"G{row}"].Value = straw.CapColour;

                        ws.Cells[$"H{row}"].Value = straw.InStorage;
                        ws.Cells[$"I{row}"].Value = straw.StorageLocation1;
                        ws.Cells[$"J{row}"].Value = straw.StorageLocation2;
                        ws.Cells[$"K{row}"].Value = straw.StorageLocation3;

                        breed = null;
                        subject = null;
                    }

                    var newFi = new FileInfo(reportFolder + "\\" + uuid + ".xlsx");

                    package.SaveAs(newFi);
                }

                //// supply URL
                var strReportFile = $"{reportFolder}\\{uuid}.xlsx";

                string filename1;
                if (isLocalPC)
                {
                    filename1 = strReportFile;
                }
                else
                {
                    // The web URL is the file path with the substitute text removed and
                    // backslashes turned into forward slashes.
                    filename1 = "http://" + strReportFile.Replace(substitute, "").Replace("\\", "/");
                }

                return filename1;
            }
            catch (Exception EE)
            {
                // Exceptions whose full text mentions EPPlus get a distinct message prefix. All
                // others return only their message.
                if (EE.ToString().Contains("EPPlus"))
                {
                    return "Error: EPPlus Exception. " + EE.Message;
                }

                return "Error: " + EE.Message;
            }
        }
    }
}
