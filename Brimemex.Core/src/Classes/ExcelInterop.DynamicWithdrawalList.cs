/*
 * Builds a straw withdrawal spreadsheet for the session's company and client by filling that
 * company's stored 'WITHDRAWALLIST' Excel template with one row per straw, then saving it under a
 * new unique file name. Cell addresses and column letters start from built-in defaults, and any
 * matching keys in the template's Developer JSON override them. Subject, breed and affiliate
 * details for each straw are read through one database context. The result is a file path for
 * local runs and an http URL otherwise; every failure returns a string starting with 'Error:'
 * instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.IO;
using System.Threading.Tasks;
using Brimemex.Core.Entities;
using Newtonsoft.Json;
using OfficeOpenXml;

namespace Brimemex.Core.Classes
{
    public static partial class ExcelInterop
    {
        /// <summary>
        /// Creates a straw withdrawal report Excel file for the company using the uploaded template 'WITHDRAWALLIST'
        /// </summary>
        /// <returns>URL to the generated file</returns>
        public static async Task<string> CreateDynamicStrawWithdrawalList(List<Straw> straws, bool isLocalPC)
        {
            try
            {
                // Defaults apply when the Developer JSON does not name a setting. Rows are 1-based
                // Excel row numbers, and each column letter is joined with a row number to form an
                // address such as 'A4'.
                string templateName = "WITHDRAWALLIST";
                int startRow = 3;
                string clientInfoCell = "A2";
                string processedByCell = "A6";
                int insertFromRow = 5;
                int copyStyleFromRow = 4;
                string animalNumberColumn = "A";
                string breedDescriptionColumn = "B";
                string strawTypeColumn = "C";
                string storageCodeColumn = "D";
                string affiliateDescriptionColumn = "E";
                string strawColourColumn = "F";
                string capColourColumn = "G";
                string inStorageColumn = "H";
                string storageLocation1Column = "I";
                string storageLocation2Column = "J";
                string storageLocation3Column = "K";

                // One context serves the template, client and per-straw lookups below.
                DatabaseContext db = new DatabaseContext();
                
                // Get the report template of the current company
                ReportTemplate reportTemplate = await db.ReportTemplates
                                                        .FirstOrDefaultAsync(r => r.FormName == templateName && r.Company.CompanyID == Session.Company.CompanyID);

                // A missing template or missing Developer settings ends the call with an 'Error:'
                // message, so callers must check the returned text rather than catch an exception.
                if (reportTemplate == null)
                    return $"Error: Report Template '{templateName}' not found. Set a single template's 'Form Name' to {templateName}";
                
                if (reportTemplate.Developer == null)
                    return $"Error: Developer settings not set for the '{templateName}' template";
                
                // The returned path is opened as the workbook below, and the finished report is
                // saved to a different file.
                string templatePath = Helpers.CreateFileFromReportTemplateBLOB(reportTemplate);
                // Each key present in the JSON replaces its default, and absent keys keep it. For
                // example, {"StartRow":7} moves the first data row to 8 and keeps every column
                // letter. A value that cannot convert to int throws and ends in an 'Error:'
                // result.
                dynamic settings = JsonConvert.DeserializeObject(reportTemplate.Developer);
                if (settings.StartRow != null)
                    startRow = (int)settings.StartRow;
                if (settings.ClientInfoCell != null)
                    clientInfoCell = settings.ClientInfoCell.ToString();
                if (settings.ProcessedByCell != null)
                    processedByCell = settings.ProcessedByCell.ToString();
                if (settings.InsertFromRow != null)
                    insertFromRow = (int)settings.InsertFromRow;
                if (settings.CopyStyleFromRow != null)
                    copyStyleFromRow = (int)settings.CopyStyleFromRow;
                if (settings.AnimalNumberColumn != null)
                    animalNumberColumn = settings.AnimalNumberColumn.ToString();
                if (settings.BreedDescriptionColumn != null)
                    breedDescriptionColumn = settings.BreedDescriptionColumn.ToString();
                if (settings.StrawTypeColumn != null)
                    strawTypeColumn = settings.StrawTypeColumn.ToString();
                if (settings.StorageCodeColumn != null)
                    storageCodeColumn = settings.StorageCodeColumn.ToString();
                if (settings.AffiliateDescriptionColumn != null)
                    affiliateDescriptionColumn = settings.AffiliateDescriptionColumn.ToString();
                if (settings.StrawColourColumn != null)
                    strawColourColumn = settings.StrawColourColumn.ToString();
                if (settings.CapColourColumn != null)
                    capColourColumn = settings.CapColourColumn.ToString();
                if (settings.InStorageColumn != null)
                    inStorageColumn = settings.InStorageColumn.ToString();
                if (settings.StorageLocation1Column != null)
                    storageLocation1Column = settings.StorageLocation1Column.ToString();
                if (settings.StorageLocation2Column != null)
                    storageLocation2Column = settings.StorageLocation2Column.ToString();
                if (settings.StorageLocation3Column != null)
                    storageLocation3Column = settings.StorageLocation3Column.ToString();
				// baseFolder is switched to baseFolderDev against a development database. For
				// local runs it becomes c:\temp, which wins because it is applied last.
				if(Helpers.IsDevDB())
					baseFolder = baseFolderDev;
				if(isLocalPC)
					baseFolder = "c:\\temp";
				// The report folder is baseFolder plus two fixed literal segments.
				string reportFolder = $"{baseFolder}\\{"affiliateID"}\\{"subfolder"}";
                // CreateDirectory does nothing when the folder already exists, so repeated calls
                // are fine.
                Directory.CreateDirectory(reportFolder);
                FileInfo templateFileInf = new FileInfo(templatePath);
                // The GUID in 'N' format (32 hex digits, no hyphens) gives each report its own
                // file name, so separate calls never overwrite each other.
                string guid = Guid.NewGuid().ToString("N");
                using (ExcelPackage p = new ExcelPackage(templateFileInf))
                {
                    // This makes Worksheets[1] refer to the template's first sheet.
                    p.Compatibility.IsWorksheets1Based = true;
                    ExcelWorksheet ws = p.Workbook.Worksheets[1];
                    int row = startRow;
                    Client cl = await db.Clients.FindAsync(Session.Client.ClientID);
                    // If the session client is not found, cl is null, so this line throws and the
                    // catch turns the exception into an 'Error:' string.
                    ws.Cells[clientInfoCell].Value = cl.ClientNumber + ", " + cl.CompanyName + ". Date requested: " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    ws.Cells[processedByCell].Value = "Processed by system user: '" + Session.User.UserName + "'";
                    // This inserts one row per straw at insertFromRow, styled like
                    // copyStyleFromRow, and pushes everything below it down. With the defaults and
                    // 3 straws, rows 5 to 7 are inserted and the straws fill rows 4, 5 and 6.
                    ws.InsertRow(insertFromRow, straws.Count, copyStyleFromRow);
                    foreach (Straw straw in straws)
                    {
                        // The row is incremented before writing, so the first straw lands on
                        // startRow + 1, which is row 4 by default.
                        row++;
                        Breed breed = null;
                        Subject subject = null;
                        // Subject and breed are reloaded from this context by ID. A null reference
                        // or an unfound record leaves that cell as an empty string.
                        if (straw.Subject != null)
                        {
                            subject = await db.Subjects.FindAsync(straw.Subject.SubjectID);
                            if (straw.Subject.Breed != null)
                                breed = await db.Breeds.FindAsync(straw.Subject.Breed.BreedID);
                        }

                        Entities.Affiliate fin = null;
                        if (straw.Affiliate != null)
                            fin = await db.Affiliates.FindAsync(straw.Affiliate.AffiliateID);
                        string animalNumber = "", breedDescription = "", affiliateDescription = "";
                        if (subject != null)
                            animalNumber = subject.IDNumber;
                        if (breed != null)
                            breedDescription = breed.Description;
                        // The affiliate column shows the affiliate's InvoicePrefix.
                        if (fin != null)
                            affiliateDescription = fin.InvoicePrefix;
                        ws = p.Workbook.Worksheets[1];
                        ws.Cells[$"{animalNumberColumn}{row}"].Value = animalNumber;
                        ws.Cells[$"{breedDescriptionColumn}{row}"].Value = breedDescription;
                        ws.Cells[$"{strawTypeColumn}{row}"].Value = straw.Type;
                        ws.Cells[$"{storageCodeColumn}{row}"].Value = straw.StorageCode;
                        ws.Cells[$"{affiliateDescriptionColumn}{row}"].Value = affiliateDescription;
                        ws.Cells[$"{strawColourColumn}{row}"].Value = straw.Colour;
                        ws.Cells[$"{capColourColumn}{row}"].Value = straw.CapColour;
                        ws.Cells[$"{inStorageColumn}{row}"].Value = straw.InStorage;
                        ws.Cells[$"{storageLocation1Column}{row}"].Value = straw.StorageLocation1;
                        ws.Cells[$"{storageLocation2Column}{row}"].Value = straw.StorageLocation2;
                        ws.Cells[$"{storageLocation3Column}{row}"].Value = straw.StorageLocation3;
                        breed = null;
                        subject = null;
                    }
                    // SaveAs writes a new file, so the template file at templatePath is left as it
                    // was.
                    FileInfo newFile = new FileInfo(reportFolder + "\\" + guid + ".xlsx");
                    p.SaveAs(newFile);
                }
                string completePath = $"{reportFolder}\\{guid}.xlsx";
                // Local runs get the plain Windows path, which matches the name saved above.
                if (isLocalPC)
                    return completePath;
                string url = "http://" + completePath.Replace(substitute, "").Replace("\\", "/");
                return url;
            }
            catch (Exception ex)
            {
                // Exceptions whose text mentions EPPlus get their own prefix, so spreadsheet
                // failures can be told apart from database or file errors.
                if (ex.ToString().Contains("EPPlus"))
                    return "Error: EPPlus Exception. " + ex.Message;
                return "Error: " + ex.Message;
            }
        }
    }
}
