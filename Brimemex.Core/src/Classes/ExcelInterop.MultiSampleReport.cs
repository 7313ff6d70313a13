/*
 * Builds an Excel lab report that places several samples side by side on each page. It starts from
 * a stored report template and uses the transactions of the first invoice in the list. Cover
 * sheets are filled first. The sample groups are then split into batches, and each batch gets a
 * copy of the template sheet, whose row sections are filled column by column through
 * company-specific token routines. Unfilled sections, the template sheet and leftover tokens are
 * then removed. The workbook is saved to the temp folder and, unless running locally, uploaded to
 * blob storage. CleanWorksheet strips every named range from a sheet after it is copied or before
 * it is filled.
 */
using DocumentFormat.OpenXml;
using Brimemex.Core.Entities;
using Microsoft.CSharp.RuntimeBinder;
using OfficeOpenXml;
using OfficeOpenXml.Drawing;
using OfficeOpenXml.Style;
using QRCoder;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Cryptography.X509Certificates;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Xml.Linq;
using static Brimemex.Core.Classes.BLOB;
using static Brimemex.Core.Classes.Clients;
using static Brimemex.Core.Classes.Helpers;

namespace Brimemex.Core.Classes
{
	public static partial class ExcelInterop
	{

		// multi sample per page for new version
		public static async Task<string> CreateOOXMLDocumentMultiSample(List<long> invoiceIDs, bool isLocalPC, bool isDebug, string reportTemplateGUID, long companyID, string signatureURL, string signatureText = "", bool useExcelTokens = false)
		{
            // The method returns null on an empty ID list, on an unsuitable template or on any
            // exception. It returns an empty tempOutputFile when the template has no sample code.
            // Otherwise it returns the local temp path on a local PC, or the blob location of the
            // uploaded report.
            List<string> files = new List<string>();
            try
            {
                // An empty list returns null at the end of this block, before any database access.
                if (invoiceIDs.Count > 0)
                {
                    DatabaseContext db = new DatabaseContext();

                    // Only the first invoice supplies data and names. The other IDs matter only
                    // through invoiceIDs.Count, which is passed to the cover-page routine.
                    long firstInvoiceID = invoiceIDs.First();
                    var firstInvoice = await db.Invoices.FindAsync(firstInvoiceID);
                    string tempOutputFile = "";

                    string friendlyPrefix = await CreateFriendlyFilePrefixAsync(firstInvoice.InvoiceID);
                    string blobFolder = await CreateBLOBFolderName(firstInvoice.InvoiceID);


                    // The template must match both the GUID and the company. If none is found,
                    // reportTemplate is null, the next line throws, and the catch block logs it
                    // and returns null.
                    var reportTemplate = await db.ReportTemplates.FirstOrDefaultAsync(r => r.GUID == reportTemplateGUID && r.Company.CompanyID == companyID);

                    bool useExcelTokenSystem = reportTemplate.IsExcelTokensUsed;

                    // Templates that do not use the Excel token system are not handled here.
                    if (!useExcelTokenSystem) return null;

                    var isSamplePerPage = reportTemplate.IsMultipleSamplesPerPage;

                    // Single-sample templates also return null.
                    if (!isSamplePerPage) return null;

                    var _maxSamplesPerPage = reportTemplate.MaxColumnsPerPage;
                    var _sampleCol = reportTemplate.SampleNumberColumn; //E
                    var _sampleRanges = reportTemplate.RowLayout; //28-61,OR 28-42,43-56,57-61
                    int totalCoverPages = 0;
                    // If CoverPages is missing or not a number, TryParse leaves 0. The template
                    // sheet is then worksheet 1, and no cover is filled.
                    int.TryParse(reportTemplate.CoverPages, out totalCoverPages);

                    List<string> groups = null;

                    var invoiceID = invoiceIDs.First();

                    // Without a sample number code, groups stays null, the workbook block is
                    // skipped, and the method returns the still-empty tempOutputFile.
                    if (Helpers.FormatNull(reportTemplate.SampleNumberCode) != "")
                    {
                        // Each distinct Group value of the first invoice's non-deleted
                        // transactions becomes one sample. A transaction counts when its billable
                        // item code equals the template's sample number code. The "SampleTemplate"
                        // group is excluded.
                        groups = await db.Transactions.Where(t => t.Company.CompanyID == companyID
                        && t.Invoice.InvoiceID == invoiceID
                        && !t.IsDeleted
                        && t.BillableItemCode == reportTemplate.SampleNumberCode
                         && t.Group != "SampleTemplate"
                        ).OrderBy(t => t.TransactionID).Select(s => s.Group).Distinct().ToListAsync();
                    }

                    if (groups != null)
                    {
                        // The template BLOB is written to a working file. Every p.Save() below
                        // writes back to that file, not to the final output.
                        var file = new FileInfo(Helpers.CreateFileFromReportTemplateBLOB(reportTemplate));

                        // The GUID keeps output names unique when several reports for the same
                        // invoice share the friendly prefix.
                        var guid = Guid.NewGuid().ToString("N");


                        using (var p = new ExcelPackage(file))
                        {
                            // All sheet indexes below are 1-based because of this setting.
                            // Worksheets[1] is the first sheet, and Worksheets[totalCoverPages +
                            // 1] is the template sheet after the covers.
                            p.Compatibility.IsWorksheets1Based = true;

                            // One translation dictionary, in the template's language, is built
                            // once and passed to every populate call.
                            var dictionary = CreateDictionary((byte)reportTemplate.Language, companyID, false, true, false);

                            // for covers
                            if (totalCoverPages > 0)
                            {
                                // get the worksheet for covers
                                var wsCover = p.Workbook.Worksheets[1];
                                // Only worksheet 1 is filled as a cover, even when CoverPages is
                                // greater than 1.
                                wsCover = CleanWorksheet(wsCover);
                                wsCover = await PopulateCellsFromInvoiceUsingTokensV2(p, wsCover, reportTemplate, firstInvoiceID, false, dictionary, signatureURL, invoiceIDs.Count, signatureText);
                                p.Save();
                            }
                           
                                // batchNumber numbers the generated sheets. It grows by one per
                                // batch and forms the sheet name suffix.
                                int batchNumber = 0;
                                ExcelWorksheet ws = null;
                                // RowLayout is a comma-separated list of "start-end" row ranges.
                                // Every batch fills each range with the same set of samples.
                                var sectionSplitter = _sampleRanges.Split(',');
                                var sectionSplitterCount = sectionSplitter.Length; //4 sections in split 28-61,62-56,57-63 into 28-61,43-56,57-61

                                // Groups are consumed from the front in batches of
                                // MaxColumnsPerPage. For example, 7 groups with a maximum of 3
                                // give batches of 3, 3 and 1, on sheets TabPrefix1, TabPrefix2 and
                                // TabPrefix3.
                                while (groups.Count > 0)
                                {
                                    var sectionIndex = 0;
                                    // split groups based on _maxSamplesPerPage
                                    List<string> subGroup = groups.Take(_maxSamplesPerPage).ToList();
                                    // remove sub group from main group
                                    groups.RemoveRange(0, subGroup.Count);

                                    // sectionIndex restarts at 0 for each batch, so the first
                                    // section of every batch creates that batch's sheet.
                                    foreach (var section in sectionSplitter)
                                    {
                                        sectionIndex++;

                                        // A section without exactly one hyphen throws. So does a
                                        // non-numeric bound in int.Parse, with a FormatException.
                                        // Both end in the outer catch, and the method returns
                                        // null.
                                        var sectionString = section.Split('-');
                                        if (sectionString.Length != 2)
                                            throw new Exception("Invalid Sample Range. Expecting a start and end row i.e. 10-15");

                                        var rowStart = int.Parse(sectionString[0].Trim());
                                        var rowEnd = int.Parse(sectionString[1].Trim());

                                        //foreach sampleRange AT 1, create new sheet
                                        if (sectionIndex == 1)
                                        {
                                            // A new sheet is created once per batch, before any
                                            // section of that batch is filled.
                                            batchNumber++;
                                            //create new worksheet
                                            // create new page for each section

                                            var sheetName = $"{reportTemplate.TabPrefix}{batchNumber}";

                                            // look for the last page of the report
                                            var lastPage = p.Workbook.Worksheets[totalCoverPages + 1];

                                            // Each batch sheet is a copy of the template sheet
                                            // that follows the covers. The copy is appended at the
                                            // end of the workbook. This keeps the template at
                                            // index totalCoverPages + 1 until it is deleted after
                                            // all batches.
                                            ws = p.Workbook.Worksheets.Copy(lastPage.Name, sheetName);
                                            ws = CleanWorksheet(ws);
                                        }

                                        //sample number in header are set incrementally
                                        //for this template we need to sort it by descending
                                        if (companyID == 258)
                                        {
                                            // Company 258 lists its samples in descending group
                                            // order. The sort runs again for each section but
                                            // gives the same order every time.
                                            subGroup = subGroup.OrderByDescending(s => s).ToList();
                                        }

                                        // compute the col number
                                        var sampleCol = TextToNumber(_sampleCol);

                                        // sampleCol is recomputed from the template's sample
                                        // column for every section. So the first sample of a batch
                                        // lands in the same column in every section, and each
                                        // following sample takes the next column to the right.
                                        foreach (var group in subGroup)
                                        {
                                            var removeUnusedTokens = false;

                                            bool IsArranged_DESC_CreationDateTime = false;
                                            // The Training flag on the session developer picks the
                                            // reversed fill routine for companies 226 and 275.
                                            // Without a developer or flag, the value stays false.
                                            if (Session.Developer != null && Session.Developer.Training != null) IsArranged_DESC_CreationDateTime = (bool)Session.Developer.Training.Value;
                                            
                                            // template layout is reversed for these companies
                                            if ((companyID == 226 || companyID == 275))
                                            {
                                                // Only companies 226, 275 and 258 have their sample
                                                // cells filled in this loop. For any other company,
                                                // the sheet keeps its template content here.
                                                if (IsArranged_DESC_CreationDateTime) ws = await PopulateCellsFromInvoiceUsingTokensV3Reversed(p, ws, reportTemplate, firstInvoiceID, false, dictionary, group, sampleCol, rowStart, rowEnd, removeUnusedTokens);
                                                else ws = await PopulateCellsFromInvoiceUsingTokensV3(p, ws, reportTemplate, firstInvoiceID, false, dictionary, group, sampleCol, rowStart, rowEnd, removeUnusedTokens);
                                            }

                                            // template layout is reversed for this company
                                            if (companyID == 258)
                                                ws = await PopulateCellsFromInvoiceUsingTokensV4(p, ws, reportTemplate, firstInvoiceID, false, dictionary, group, sampleCol, rowStart, rowEnd, removeUnusedTokens);

                                            // The workbook is written to the working file after
                                            // every sample column is filled.
                                            p.Save();

                                            // The next sample in this batch goes one column to the
                                            // right.
                                            sampleCol++;
                                        }

                                    }

                                    //remove template placeholders from all page
                                    var sampleCol2 = TextToNumber(_sampleCol);

                                    //loop ranges to find //if A28 == {{SampleNumber}}
                                    foreach (var section in sectionSplitter)
                                    {
                                        // After a batch is filled, the sections are checked again
                                        // from the top to find the first one still showing the raw
                                        // sample placeholder.
                                        var sectionString = section.Split('-');
                                        if (sectionString.Length != 2)
                                            throw new Exception("Invalid Sample Range. Expecting a start and end row i.e. 10-15");

                                        var rowStart = int.Parse(sectionString[0].Trim());
                                        var rowEnd = int.Parse(sectionString[1].Trim());

                                        // A section whose first row still holds the unreplaced
                                        // sample code token got no sample. For example, with
                                        // layout "28-42,43-56,57-61" and a placeholder still at
                                        // row 43, rows 43 through 61 are deleted, which is 19
                                        // rows: everything from that section to the end of the
                                        // last range.
                                        if (ws.Cells[rowStart, sampleCol2].Text == "{{" + reportTemplate.SampleNumberCode + "}}")
                                        {
                                            //if it's value is {{SampleNumber}}
                                            //this is a template, delete this row
                                            var lastRow = int.Parse(sectionSplitter[sectionSplitterCount - 1].Split('-')[1].Trim());

                                            //1. delete the template row
                                            ws.DeleteRow(rowStart, (lastRow - rowStart) + 1);

                                            p.Save();

                                            // One deletion covers all later sections too, so the
                                            // search stops at the first match.
                                            break;
                                        }
                                    }



                                }

                                //remove template worksheet - { Sheet row1 SampleName }
                                p.Workbook.Worksheets.Delete(totalCoverPages + 1);

                                // fill in the tokens that don't depend on transactions
                                for (int i = 1; i <= p.Workbook.Worksheets.Count; i++)
                                {
                                    // Company 258 fills its invoice-level tokens on every sheet,
                                    // covers included, after the template has been removed. It
                                    // then adds its token references.
                                    var sheet = p.Workbook.Worksheets[i];
                                    if (companyID == 258)
                                    {
                                        sheet = await PopulateCellsFromInvoiceUsingTokensWithoutTransactionsV4(p, sheet, reportTemplate, firstInvoiceID, false, dictionary);
                                        sheet = await AddTokenReference(p, sheet, reportTemplate, firstInvoiceID, false, dictionary);
                                    }
                                }

                                // this block fixed the null issue "{{ }}"
                                for (int i = 1; i <= p.Workbook.Worksheets.Count; i++)
                                {
                                    var EmptyCells = p.Workbook.Worksheets[i];

                                    // Dimension spans only the used range of a sheet, so each
                                    // sheet is scanned from its first to its last used cell.
                                    var tokenStart = EmptyCells.Dimension.Start;
                                    var tokenEnd = EmptyCells.Dimension.End;
                                    for (int row = tokenStart.Row; row <= tokenEnd.Row; row++)
                                    {
                                        for (int col = tokenStart.Column; col <= tokenEnd.Column; col++)
                                        { 

                                            string cellValue = EmptyCells.Cells[row, col].Text;
                                            // Text is the cell's displayed value. When a token
                                            // remains, the cleaned text is written back as a plain
                                            // string value.
                                            if (cellValue != null && cellValue.Contains("{{") && cellValue.Contains("}}"))
                                            {
                                                // Remove empty detected tokens.
                                                string pattern = @"\{\{.*?\}\}";
                                                // The lazy pattern removes each {{...}} token on its
                                                // own, so "A {{x}} B {{y}}" becomes "A  B ". Because
                                                // "." does not match a newline, a token split across
                                                // lines stays.
                                                string result = Regex.Replace(cellValue, pattern, "");
                                                // Update the cell with the modified value
                                                EmptyCells.Cells[row, col].Value = result;
                                            }
                                        }
                                    }
                                }

                                // remove eng ver in mutliple pages
                                for (int i = 1; i <= p.Workbook.Worksheets.Count; i++)
                                {
                                    // This runs after the template sheet is deleted, so index
                                    // totalCoverPages + 1 is the first batch sheet.
                                    var Translation = p.Workbook.Worksheets[i];

                                    var tokenStart = Translation.Dimension.Start;
                                    var tokenEnd = Translation.Dimension.End;
                                    for (int row = tokenStart.Row; row <= tokenEnd.Row; row++)
                                    {
                                        for (int col = tokenStart.Column; col <= tokenEnd.Column; col++)
                                        {

                                            string cellValue = Translation.Cells[row, col].Text;
                                            if (cellValue != null)
                                            {
                                                // "END OF THE REPORT" stays only on the last
                                                // worksheet, and "TEST REPORT" stays only on the
                                                // sheet at index totalCoverPages + 1. With one cover
                                                // page, that is sheet 2. The match is exact, so any
                                                // other casing or extra text is kept.
                                                if (i != p.Workbook.Worksheets.Count && cellValue == "END OF THE REPORT")
                                                {
                                                    // show only last page
                                                    Translation.Cells[row, col].Value = "";
                                                }
                                                else if (i != totalCoverPages + 1 && cellValue == "TEST REPORT")
                                                {
                                                    // show only 1st page
                                                    Translation.Cells[row, col].Value = "";
                                                }
                                            }                                            
                                        }
                                    }
                                }

                                // save final version
                                var tempOutputFolder = System.IO.Path.GetTempPath();
                                // GetTempPath ends with a directory separator, so the prefix and
                                // GUID are simply appended to form the file name.
                                tempOutputFile = $"{tempOutputFolder}{friendlyPrefix}-{guid}.xlsx";

                                //then save the file overide the first
                                var overrideFile = new FileInfo(tempOutputFile);
                                // SaveAs writes the finished workbook to the temp output file,
                                // leaving the template working file as last saved.
                                p.SaveAs(overrideFile);

                                // On a local PC, nothing is uploaded and no Report row is created;
                                // only the temp path is returned.
                                if (!isLocalPC)
                                {
                                    if (reportTemplate.IsRemoveTemplate)
                                    {
                                        // RemoveWorksheet builds a second file from the saved
                                        // output and returns its path. That file is uploaded as a
                                        // Data_Only report to the same blob folder as the main
                                        // report.
                                        var templateRemovedReport = RemoveWorksheet(tempOutputFile, totalCoverPages);
                                        var blobLocationTempReport = await BLOB.UploadFromByteArrayAsync(new BLOB.FilePayload
                                        {
                                            Container = "report",
                                            FileName = templateRemovedReport,
                                            Folder = blobFolder,
                                            Source = File.ReadAllBytes(templateRemovedReport),
                                            ReportType = ReportType.Data_Only
                                        });

                                        // A Report row is recorded only for the data-only upload.
                                        // It is linked to the company and the first invoice.
                                        var c = await db.Companies.FindAsync(companyID);
                                        /* CREATE DATA ONLY REPORT */
                                        var aReport = new Brimemex.Core.Entities.Report();
                                        aReport.Company = c;
                                        aReport.Invoice = firstInvoice;
                                        aReport.CreatedAt = DateTime.Now;
                                        aReport.CreatedBy = "System";
                                        aReport.Description = (reportTemplate.Description ?? "");
                                        aReport.Extension = reportTemplate.Extension;
                                        aReport.Language = reportTemplate.Language;
                                        aReport.ReportType = ReportType.Data_Only;
                                        aReport.Path = blobLocationTempReport;

                                        db.Reports.Add(aReport);
                                        // The row is saved before the main report is uploaded, so
                                        // it remains even if that upload throws.
                                        await db.SaveChangesAsync();
                                    }

                                    /* CREATE EXCEL REPORT */
                                    var blobLocation = await BLOB.UploadFromByteArrayAsync(new BLOB.FilePayload
                                    {
                                        Container = "report",
                                        FileName = tempOutputFile,
                                        Folder = blobFolder,
                                        Source = File.ReadAllBytes(tempOutputFile),
                                        ReportType = ReportType.Group_LabReport
                                    });
                                    // The main workbook is uploaded as a Group_LabReport, and its
                                    // blob location is the result for non-local runs.
                                    return blobLocation;
                                }

                                return tempOutputFile;

                            
                        }
                    }
                    // This is reached only when groups was null, and tempOutputFile is still
                    // empty.
                    return tempOutputFile;
                }
                return null;
            }
            catch (Exception ee)
            {
                // Every failure, including a missing invoice or template and parse errors, is
                // logged and returned as null.
                Helpers.Log("CreateOOXMLDocumentSample", ee.ToString());
                return null;
            }
        }

        public static ExcelWorksheet CleanWorksheet(ExcelWorksheet ws)
        {
            //removed unused names
            var indexToRemove = new List<string>();
            // Each named range of the sheet is collected first, so ws.Names is not changed while
            // it is being enumerated.
            foreach (var name in ws.Names)
            {
                if (name != null)
                {
                    indexToRemove.Add(name.Name);
                }

            }
            foreach (var item in indexToRemove)
            {
                // Every collected name is removed, not only unused ones. Workbook-level names are
                // not in this collection and stay.
                ws.Names.Remove(item);
            }

            // The same worksheet instance is returned, so callers can reassign it in a chain.
            return ws;
        }



	}
}
