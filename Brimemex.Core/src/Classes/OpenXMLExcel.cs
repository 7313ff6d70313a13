/*
 * Fills Excel report templates with invoice, sample and lab-test data through EPPlus and writes
 * the result to a temporary .xlsx file. HorizontalTestReport loads a ReportTemplate and reads
 * layout settings from its Developer JSON. It builds one token dictionary per sample through
 * CreateTransactionDictionaryLab, which flattens the grouped Token list from
 * CreateTransactionDictionaryForReference. It then copies a reference sheet into one batch sheet
 * per page of test codes and replaces {{...}} tokens cell by cell. Afterwards it removes the
 * reference sheet, trims start and end marker rows, strips leftover tokens and saves, and
 * CombineWorksheets can then reopen the saved file and stack the batch sheets. ReplaceTokens and
 * the cover-sheet filler use the flat map from CreateTransactionDictionary, and the image,
 * signature and pixel-size helpers place pictures over cells.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Entity;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Drawing.Text;
using System.Threading.Tasks;
using Brimemex.Core.Entities;
using Newtonsoft.Json;
using OfficeOpenXml;
using OfficeOpenXml.Drawing;
using System.Diagnostics;
using System.Net;
using System.Text.RegularExpressions;

namespace Brimemex.Core.Classes
{
    /// <summary>
    /// Stateless helpers with no static fields. All state lives in locals and in the ExcelPackage
    /// or worksheet handed from one method to the next, and each method that queries the database
    /// creates its own DatabaseContext.
    /// </summary>
    public static class OpenXMLExcel
    {
        /// <summary>
        /// Result holder for BuildTransactionDictionaries. Every collection starts empty rather
        /// than null, so a caller that passes a blank sampleNumberCode still gets usable, empty
        /// collections back.
        /// </summary>
        public class TransactionDictionaryResult
        {
            public Dictionary<string, object> GeneralDictionary { get; set; } = new Dictionary<string, object>();
            public Dictionary<string, object> SystemDictionary { get; set; } = new Dictionary<string, object>();
            /// <summary>
            /// Keyed by sample group name. Each inner dictionary maps token keys such as CODE:VALUE
            /// or CODE:DESC to their values for that one sample.
            /// </summary>
            public Dictionary<string, Dictionary<string, object>> SamplesDictionary { get; set; } = new Dictionary<string, Dictionary<string, object>>();
            /// <summary>
            /// Distinct test codes in the order they are first met across the samples, with
            /// blacklisted codes left out.
            /// </summary>
            public List<string> UniqueCodes { get; set; } = new List<string>();
        }

        /// <summary>
        /// One entry of the flat token list. Group is the transaction group it came from, or
        /// Document for invoice-wide fields. Key is the token name without braces, and Value is a
        /// string, a decimal limit or a two-element string array.
        /// </summary>
        public class Token
        {
            public string Group { get; set; } = "";
            public string Key { get; set; } = "";
            public object Value { get; set; } = "";
        }

        /// <summary>
        /// Builds one workbook per invoice and returns the path it last computed, or a string
        /// starting with ERROR: when an invoice yields no test codes. Each sample becomes a row and
        /// each test code a column, and codes beyond the configured number of test-code cells spill
        /// into further batch sheets. invoiceIDs must hold at least one ID because index 0 is read
        /// first. Each saved workbook is opened with the system shell once it is written.
        /// </summary>
        public static async Task<string> HorizontalTestReport(
            List<long> invoiceIDs,
            long companyID,
            string reportUID,
            string signatureText,
            string signatureURL
        )
        {
            // This context serves the template lookup and the sample-group query. The dictionary
            // builders called below open their own contexts.
            var db = new Brimemex.Core.Entities.DatabaseContext();
            var firstInvoiceID = invoiceIDs[0];
            // Passed to CombineWorksheets to widen merged ranges. It changes only when a batch
            // sheet has unused test columns deleted.
            var deletedColumns = 0;
            // These defaults describe the built-in horizontal layout: sample IDs in column D, test
            // headers in cells E3 to I3, which gives five codes per batch, test-related rows 3 to
            // 6, and sample rows 7 to 31. The template's Developer JSON can override any of them
            // below.
            var _sampleIDColumn = "D";
            var _testCodes = "E3,F3,G3,H3,I3";
            var _testRelatedRows = "3,4,5,6";
            var _dataRows = "7-31";
            var _blacklistCodes = "FFN,LABID";
            // Batch sheets are named with this prefix plus the batch number. Combining later
            // selects sheets by this same prefix, so the prefix and the sheet names must agree.
            var worksheetPrefix = "Batch";
            // Count of leading cover sheets. The reference template sheet is expected at index
            // totalCoverPages + 1, and only the first cover sheet is filled from the invoice.
            var totalCoverPages = 1;
            var combineWorksheets = true;
            var reportName = "ExcelHorizontalTemplate";
            // Rows whose cells contain these marker texts are removed from every sheet except the
            // one where the marker belongs, so the finished report shows each marker once.
            var startOfReportText = "TEST REPORT";
            var endOfReportText = "END OF THE REPORT";
            var deleteUnusedRows = false;
            var deleteUnusedColumns = false;
            var mergedColumnsAdjustment = false;
            var deleteUnusedTokens = true;

            // The template has to match both the GUID and the company, so a GUID from another
            // company finds nothing.
            var reportTemplate = await db.ReportTemplates.FirstOrDefaultAsync(r => r.GUID == reportUID && r.Company.CompanyID == companyID);

            if (reportTemplate.Developer != null)
            {
                // Developer holds a JSON object of optional settings. Each property that is
                // present replaces the matching default above, and any absent property keeps its
                // default. Values are read with ToString or cast to bool and int.
                dynamic metadata = JsonConvert.DeserializeObject(reportTemplate.Developer);

                if (metadata.SampleIDColumn != null) { _sampleIDColumn = metadata.SampleIDColumn.ToString(); }
                if (metadata.TestCodeCells != null) { _testCodes = metadata.TestCodeCells.ToString(); }
                if (metadata.TestRows != null) { _testRelatedRows = metadata.TestRows.ToString(); }
                if (metadata.DataRows != null) { _dataRows = metadata.DataRows.ToString(); }
                if (metadata.IgnoredTestCodes != null) { _blacklistCodes = metadata.IgnoredTestCodes.ToString(); }
                if (metadata.CombineWorksheets != null) { combineWorksheets = (bool)metadata.CombineWorksheets; }
                if (metadata.WorksheetPrefix != null) { worksheetPrefix = metadata.WorksheetPrefix.ToString(); }
                if (metadata.TotalCoverPages != null) { totalCoverPages = (int)metadata.TotalCoverPages; }
                if (metadata.ReportName != null) { reportName = metadata.ReportName.ToString(); }
                if (metadata.StartOfReportText != null) { startOfReportText = metadata.StartOfReportText.ToString(); }
                if (metadata.EndOfReportText != null) { endOfReportText = metadata.EndOfReportText.ToString(); }
                if (metadata.DeleteUnusedRows != null) { deleteUnusedRows = (bool)metadata.DeleteUnusedRows; }
                if (metadata.DeleteUnusedColumns != null) { deleteUnusedColumns = (bool)metadata.DeleteUnusedColumns; }
                if (metadata.MergedColumnsAdjustment != null) { mergedColumnsAdjustment = (bool)metadata.MergedColumnsAdjustment; }
                if (metadata.DeleteUnusedTokens != null) { deleteUnusedTokens = (bool)metadata.DeleteUnusedTokens; }
            }

            // Test-code cells are comma-separated and trimmed. Their count sets the page size,
            // which is the number of test codes on each batch sheet.
            var testCodes = _testCodes.Split(',').Select(code => code.Trim()).ToList();
            // Every entry must be a whole number. An entry such as an empty one left by a trailing
            // comma makes int.Parse throw.
            var testRelatedRows = _testRelatedRows.Split(',').Select(int.Parse).ToList();
            // DataRows is an inclusive range written as first-last. The default "7-31" gives rows
            // 7 through 31, which is room for 25 samples on each sheet. A value without a hyphen
            // fails when index 1 is read.
            var firstDataRow = int.Parse(_dataRows.Split('-')[0].Trim());
            var lastDataRow = int.Parse(_dataRows.Split('-')[1].Trim());
            // Column letters map to a one-based index, so "D" is 4.
            var sampleIDColummn = TextToNumber(_sampleIDColumn);     // Sample ID column
            var firstTestColumn = 1;     // Test
            if (testCodes.Count > 0)
            {
                // The first test-code cell's letters give the column that test position 0 maps to.
                var testCode = Regex.Match(testCodes[0], "[A-Z]+").Value;
                // With the default first cell E3, the letters are "E", so firstTestColumn is 5.
                firstTestColumn = TextToNumber(testCode);
            }

            // Temporary file name: reportName, an underscore, a 32-character uppercase GUID
            // without hyphens, then .xlsx. Invoices after the first add _2, _3 and so on before
            // the extension, so each invoice gets its own file.
            var unique_id = Guid.NewGuid().ToString("N").ToUpper();
            var temp_folder = Path.GetTempPath();
            var savePath = temp_folder + reportName + '_' + unique_id + ".xlsx";
            // Translation strings for the template language. They are handed to the cover-sheet
            // fill for every invoice.
            var languageDictionary = Helpers.CreateDictionary(
                (byte)reportTemplate.Language,
                companyID, false, true, false
            );
            // Billable-item code that marks a sample. Transactions with this code define the
            // sample groups, and an empty code skips the work for every invoice, since the whole
            // body below depends on it.
            var sampleNumberCode = FormatNull(reportTemplate.SampleNumberCode);
            var invoiceCounter = 0;

            // Every invoice reopens the same template file and saves to its own savePath. The
            // cover sheet is filled from that invoice.
            foreach (var invoiceID in invoiceIDs)
            {
                invoiceCounter++;
                savePath = temp_folder + reportName + '_' + unique_id + (invoiceCounter > 1 ? "_" + invoiceCounter : "") + ".xlsx";

                Dictionary<string, object> dictGeneral = new Dictionary<string, object>();
                // Sample group name mapped to that group's token dictionary. It is rebuilt for
                // each invoice.
                Dictionary<string, Dictionary<string, object>> samplesDict = new Dictionary<string, Dictionary<string, object>>();

                if (sampleNumberCode != "")
                {
                    // Tokens from the General group. In sample rows they fill any key that the
                    // sample's own dictionary lacks.
                    Dictionary<string, object> generalDictionary = await CreateTransactionDictionaryLab(invoiceID,
                        reportTemplate.Language, "General");

                    // Distinct groups that hold a sample-number transaction, excluding the
                    // SampleTemplate group. Each such group is one sample, named by the group
                    // string. No OrderBy is applied, so the sample row order is the order the
                    // query returns.
                    List<string> sampleGroups = await db.Transactions
                        .Where(t => t.Company.CompanyID == companyID && t.Invoice.InvoiceID == invoiceID && !t.IsDeleted && t.BillableItemCode == sampleNumberCode && t.Group != "SampleTemplate")
                        .Select(s => s.Group).Distinct().ToListAsync();

                    if (sampleGroups != null)
                    {
                        foreach (var group in sampleGroups)
                        {
                            // Each sample dictionary carries that sample's test tokens, such as
                            // CODE:VALUE and CODE:DESC, and also the invoice's Document tokens.
                            // Distinct above keeps the group names unique, so Add cannot collide.
                            Dictionary<string, object> dict = await CreateTransactionDictionaryLab(invoiceID,
                                reportTemplate.Language, group);
                            samplesDict.Add(group, dict);
                        }
                    }

                    // Test codes seen across all samples in first-seen order. A code's position in
                    // this list decides which test column it lands in.
                    List<string> uniqueCodes = new List<string>();
                    // Sample group names in samplesDict order. Position j fills data row
                    // firstDataRow + j.
                    List<string> sampleNumbers = new List<string>();
                    List<string> blacklist = new List<string>();

                    // Blacklist entries are not trimmed here, so "FFN, LABID" would not exclude
                    // LABID.
                    blacklist = _blacklistCodes.Split(',').ToList();

                    // Only lab transactions add a CODE:CODE key, so scanning for ":CODE" picks out
                    // the test codes. A key "PH:CODE" yields the code "PH".
                    foreach (var s in samplesDict)
                    {
                        sampleNumbers.Add(s.Key);

                        foreach (var d in s.Value)
                        {
                            var key = d.Key;
                            if (key.Contains(":CODE"))
                            {
                                var test = key.Replace(":CODE", "");
                                // The key.Contains(test) check always holds because test is
                                // derived from key. Only the duplicate and blacklist checks
                                // actually filter.
                                if (key.Contains(test) && !uniqueCodes.Contains(test) && !blacklist.Contains(test))
                                {
                                    uniqueCodes.Add(test);
                                }
                            }
                        }
                    }


                    // Helpers.CreateFileFromReportTemplateBLOB returns the path that EPPlus opens.
                    // The intermediate p.Save calls write to that file, and only the SaveAs near
                    // the end writes to savePath.
                    var fi = new FileInfo(Helpers.CreateFileFromReportTemplateBLOB(reportTemplate));
                    using (var p = new ExcelPackage(fi))
                    {
                        // One-based indexing makes Worksheets[1] the first sheet. The cover and
                        // template index arithmetic below depends on this.
                        p.Compatibility.IsWorksheets1Based = true;

                        if (totalCoverPages > 0)
                        {
                            // Only the first cover sheet is cleaned and filled, even when
                            // totalCoverPages is larger than 1.
                            ExcelWorksheet ws = p.Workbook.Worksheets[1];
                            ws = CleanWorksheet(ws);
                            // The cover takes invoice-wide tokens from CreateTransactionDictionary
                            // with an empty group, which reads every transaction of the invoice
                            // rather than one sample.
                            ws = await PopulateCellsFromInvoiceUsingTokensWithoutTransactions(p, ws, reportTemplate, invoiceID, false, languageDictionary);
                            p.Save();
                        }

                        var sampleBatch = 0;
                        // remainingCodes is the same list object as uniqueCodes, so RemoveRange in
                        // the loop empties uniqueCodes too. Each pass rebinds uniqueCodes to the
                        // current page so the column lookups below index only that page.
                        var remainingCodes = uniqueCodes;
                        // Equals the number of test-code cells. With the default five cells, each
                        // batch sheet holds up to five tests.
                        var pageSize = testCodes.Count();
                        if (remainingCodes.Count == 0)
                        {
                            // This return happens inside the invoice loop, so later invoices are
                            // never processed once one invoice has no usable codes.
                            return "ERROR: No samples found. Ensure your test codes are not excluded in the template";
                        }

                        while (remainingCodes.Count > 0)
                        {
                            // Takes the next page of codes, at most one per configured test-code
                            // cell. With 12 codes and 5 cells the pages hold 5, 5 and 2, giving
                            // sheets Batch1, Batch2 and Batch3.
                            var pageSampleCodes = remainingCodes.GetRange(0, Math.Min(pageSize, remainingCodes.Count));
                            remainingCodes.RemoveRange(0, pageSampleCodes.Count);

                            uniqueCodes = pageSampleCodes;

                            sampleBatch++;
                            ExcelWorksheet wsr = null;
                            var sheetName = string.Format("{0}{1}", worksheetPrefix, sampleBatch);
                            // The sheet after the cover pages is the reference template. Every
                            // batch sheet is copied from it, and it is deleted once all batches
                            // are built.
                            var ws = p.Workbook.Worksheets[totalCoverPages + 1]; // This is the reference template
                            // Each batch is a fresh copy of the untouched reference sheet, named
                            // sheetName, for example Batch1 for the first page of codes.
                            wsr = p.Workbook.Worksheets.Copy(ws.Name, sheetName);
                            // Removes the copy's sheet-scoped defined names before any tokens are
                            // filled.
                            wsr = CleanWorksheet(wsr);

                            // Dimension spans the used range. The outer scan visits each of its
                            // cells once, and a sample-ID cell also triggers a rescan of its whole
                            // row.
                            ExcelCellAddress start = wsr.Dimension.Start;
                            ExcelCellAddress end = wsr.Dimension.End;

                            for (int row = start.Row; row <= end.Row; row++)
                            {
                                for (int col = start.Column; col <= end.Column; col++)
                                {
                                    // Text is the displayed string, so the token checks below see
                                    // the formatted cell text, not the raw value.
                                    var text = wsr.Cells[row, col].Text;
                                    int k = -1;
                                    int j = -1;
                                    var sampleNumber = "";

                                    // Populate tests
                                    if (testRelatedRows.Contains(row))
                                    {
                                        var testCode = "";
                                        // Splitting on the braces yields the token names together
                                        // with any literal text between them. Only pieces
                                        // containing TEST: are acted on, so literal text is never
                                        // replaced.
                                        foreach (var t in text.Split(new[] { "{{", "}}" }, StringSplitOptions.RemoveEmptyEntries))
                                        {
                                            if (t.Contains("TEST:"))
                                            {
                                                var option = t.Replace("TEST:", "");
                                                // k is the test's position within the current page,
                                                // counted from the first test-code column. With the
                                                // first test column at E, a token in column G reads
                                                // page code 2.
                                                k = col - firstTestColumn;
                                                // Tokens left of the first test column, or beyond
                                                // the codes on this page, stay in the cell. Later
                                                // column deletion detects them by their braces, and
                                                // token cleanup then erases the rest.
                                                if (k >= 0 && k < uniqueCodes.Count)
                                                {
                                                    testCode = uniqueCodes[k];
                                                    if (testCode != "")
                                                    {
                                                        string allTestToken = testCode + ":" + option;

                                                        // Replace TEST: token
                                                        var tt3 = GetFirstMatch(samplesDict, allTestToken);

                                                        // Replacing within text and then reading the cell
                                                        // again lets a second token in the same cell work on
                                                        // the already updated string.
                                                        wsr.Cells[row, col].Value = text.Replace("{{" + t + "}}", tt3);
                                                        text = wsr.Cells[row, col].Text;
                                                    }
                                                }
                                            }
                                        }
                                    }

                                    // Only the sample ID column anchors a sample row. The inner
                                    // loop over c then fills every token in that row from that
                                    // sample's dictionary, falling back to the General dictionary.
                                    if (row >= firstDataRow && row <= lastDataRow && col == sampleIDColummn)
                                    {
                                        // sample row
                                        j = row - firstDataRow;
                                        // Every batch sheet restarts at sample 0, so all batch
                                        // sheets list the same samples and differ only in their
                                        // test columns. Samples beyond the data-row range are not
                                        // written.
                                        if (j >= 0)
                                        {
                                            if (sampleNumbers.Count > j)
                                            {
                                                sampleNumber = sampleNumbers[j];
                                                var sampleDictionary = samplesDict[sampleNumber];

                                                // Replace sample ID
                                                wsr.Cells[row, col].Value =
                                                    text.Replace("{{" + sampleNumberCode + "}}", sampleNumber);

                                                // Scans every column of this sample's row, including
                                                // the ID cell just written, so tokens on either side
                                                // of the sample ID column are filled from this
                                                // sample.
                                                for (int c = start.Column; c <= end.Column; c++)
                                                {
                                                    text = wsr.Cells[row, c].Text;

                                                    foreach (var t in text.Split(new[] { "{{", "}}" }, StringSplitOptions.RemoveEmptyEntries))
                                                    {
                                                        if (t.Contains("TEST:"))
                                                        {
                                                            var option = t.Replace("TEST:", "");
                                                            k = c - firstTestColumn;
                                                            // With the first test column at E and page codes
                                                            // [PH, TDS], a {{TEST:VALUE}} token in column F
                                                            // reads TDS:VALUE from this sample first and from
                                                            // General second.
                                                            if (k < uniqueCodes.Count && k >= 0 && k < uniqueCodes.Count)
                                                            {
                                                                var testCode = uniqueCodes[k];
                                                                if (testCode != "")
                                                                {
                                                                    string allTestToken = testCode + ":" + option;

                                                                    // Replace option token
                                                                    var tt = GetFirstMatch(sampleDictionary, generalDictionary,
                                                                        allTestToken);

                                                                    wsr.Cells[row, c].Value = text.Replace("{{" + t + "}}", tt);
                                                                    text = wsr.Cells[row, c].Text;
                                                                }
                                                            }
                                                        }
                                                        else
                                                        {
                                                            // Replace option token
                                                            var tt2 = GetFirstMatch(sampleDictionary, generalDictionary, t);
                                                            // Plain tokens such as {{DATE}} or a sample's own
                                                            // keys are looked up directly. A key found in
                                                            // neither dictionary becomes an empty string, so
                                                            // unknown tokens disappear from sample rows.
                                                            wsr.Cells[row, c].Value = text.Replace("{{" + t + "}}", tt2);
                                                            text = wsr.Cells[row, c].Text;
                                                        }
                                                    }

                                                    // Cells whose final text parses as a decimal are
                                                    // stored as numbers rather than text, so the
                                                    // spreadsheet treats results as numeric.
                                                    decimal decimalValue;
                                                    // Parsing uses the current culture, so the decimal
                                                    // separator that is accepted follows the settings of
                                                    // the machine running the report.
                                                    if (decimal.TryParse(text, out decimalValue))
                                                    {
                                                        wsr.Cells[row, c].Value = decimalValue;
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // An anchor cell with no sample for its row is
                                                // blanked. The row-trimming step below treats the
                                                // first blank sample ID as the end of the data.
                                                wsr.Cells[row, col].Value = "";
                                            }
                                        }
                                    }
                                }
                            }

                            if (deleteUnusedRows)
                            {
                                // Finds the last row with a non-empty sample ID and stops at the
                                // first empty one. Any rows after it, up to lastDataRow, are
                                // deleted in a single call.
                                var lastSampleRow = -1;
                                for (int r = firstDataRow; r <= lastDataRow; r++)
                                {
                                    var sampleValue = wsr.Cells[r, sampleIDColummn].Text;
                                    if (sampleValue == "")
                                    {
                                        break;
                                    }

                                    lastSampleRow = r;
                                }

                                // With data rows 7 to 31 and three samples, lastSampleRow is 9, so
                                // rows 10 to 31, 22 rows, are deleted. If row 7 is already blank,
                                // lastSampleRow stays -1 and nothing is deleted.
                                if (lastSampleRow > -1 && lastDataRow - lastSampleRow > 0)
                                {
                                    wsr.DeleteRow(lastSampleRow + 1, lastDataRow - lastSampleRow);
                                    p.Save();
                                }
                            }

                            if (deleteUnusedColumns)
                            {
                                var reportRow = -1;
                                // The row and column come from the last test-code cell. For "I3"
                                // that is row 3 and column 9.
                                var parseOK = int.TryParse(Regex.Match(testCodes[testCodes.Count-1], "[0-9]+").Value, out reportRow);
                                if (parseOK) {
                                    var lastTestColumn = TextToNumber(Regex.Match(testCodes[testCodes.Count-1], "[A-Z]+").Value);

                                    int lastTestQueryColumn = -1;
                                    // Columns are scanned until the first cell that still holds a
                                    // "{{" token, meaning no code on this page filled it. Columns
                                    // from there through the last test column are removed.
                                    for (int c = firstTestColumn; c <= lastTestColumn; c++)
                                    {
                                        var testQuery = wsr.Cells[reportRow, c].Text;
                                        if (testQuery.Contains("{{"))
                                        {
                                            break;
                                        }

                                        lastTestQueryColumn = c;
                                    }

                                    // With test cells E3 to I3 and two codes on the last page,
                                    // columns E and F are filled and lastTestQueryColumn is 6.
                                    // Columns G to I, three in all, are then deleted. A page that
                                    // fills every test cell deletes nothing.
                                    if (lastTestQueryColumn > -1 && lastTestColumn - lastTestQueryColumn > 0)
                                    {
                                        wsr.DeleteColumn(lastTestQueryColumn + 1, lastTestColumn - lastTestQueryColumn);
                                        p.Save();
                                        // This records only the count from the most recent batch.
                                        // CombineWorksheets uses it to widen merged ranges when
                                        // mergedColumnsAdjustment is on.
                                        deletedColumns = lastTestColumn - lastTestQueryColumn;
                                    }
                                }
                            }
                        }

                        // The template sheet sits at index totalCoverPages + 1. Deleting it here
                        // means the index-based sheet checks below count only the cover and batch
                        // sheets.
                        p.Workbook.Worksheets.Delete(totalCoverPages + 1);

                        // After the template is removed, the first batch sheet sits at index
                        // totalCoverPages + 1 and the last sheet at Count. The marker checks below
                        // rely on these two positions.
                        for (int i = 1; i <= p.Workbook.Worksheets.Count; i++)
                        {
                            // A sheet already named Combined is left alone here. CombineWorksheets
                            // reuses a sheet of that name when one exists.
                            if (p.Workbook.Worksheets[i].Name == "Combined")
                            {
                                continue;
                            }

                            ExcelWorksheet ws = p.Workbook.Worksheets[i];

                            ExcelCellAddress start = ws.Dimension.Start;
                            ExcelCellAddress end = ws.Dimension.End;

                            for (int row = start.Row; row <= end.Row; row++)
                            {
                                for (int col = start.Column; col <= end.Column; col++)
                                {
                                    var text = ws.Cells[row, col].Text;

                                    // The end marker survives only on the last sheet and the start
                                    // marker only on the first batch sheet. On any other sheet,
                                    // covers included, a cell holding either marker removes its
                                    // whole row.
                                    if (text != null)
                                    {
                                        // Remove end of report
                                        if (i != p.Workbook.Worksheets.Count && text.Contains(endOfReportText))
                                        {
                                            ws.DeleteRow(row);
                                            p.Save();
                                        }
                                        else if (i != totalCoverPages + 1 && text.Contains(startOfReportText))
                                        {
                                            ws.DeleteRow(row);
                                            p.Save();
                                        }
                                    }
                                }
                            }
                        }

                        if (deleteUnusedTokens)
                        {
                            // Runs over cover and batch sheets after all filling is done, so any
                            // token that no dictionary matched is erased from the cell rather than
                            // left for the reader to see.
                            for (int i = 1; i <= p.Workbook.Worksheets.Count; i++)
                            {
                                if (p.Workbook.Worksheets[i].Name == "Combined")
                                {
                                    continue;
                                }

                                ExcelWorksheet ws = p.Workbook.Worksheets[i];

                                ExcelCellAddress start = ws.Dimension.Start;
                                ExcelCellAddress end = ws.Dimension.End;

                                for (int row = start.Row; row <= end.Row; row++)
                                {
                                    for (int col = start.Column; col <= end.Column; col++)
                                    {
                                        var text = ws.Cells[row, col].Text;

                                        if (text != null)
                                        {
                                            if (text.Contains("{{") && text.Contains("}}"))
                                            {
                                                // The non-greedy pattern strips each leftover
                                                // {{...}} token on its own. Any text between two
                                                // tokens survives.
                                                var newMessage = Regex.Replace(text, @"\{\{.*?\}\}", "");
                                                // The cell value becomes a string even if what
                                                // remains looks numeric.
                                                ws.Cells[row, col].Value = newMessage;
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // The file must be saved before combining, because CombineWorksheets
                        // reopens the workbook from this path.
                        var fi2 = new FileInfo(savePath);
                        p.SaveAs(fi2);

                        if (combineWorksheets)
                        {
                            var sheetList = new List<string>();
                            // Batch sheets are gathered by name prefix in workbook order, and that
                            // order becomes their top-to-bottom order in the combined sheet.
                            foreach (var ws in p.Workbook.Worksheets)
                            {
                                if (ws.Name.StartsWith(worksheetPrefix))
                                {
                                    sheetList.Add(ws.Name);
                                }
                            }
                            // Unless the template opts in, merged ranges are copied at their
                            // original widths.
                            if (!mergedColumnsAdjustment)
                            {
                                deletedColumns = 0;
                            }
                            // Works on the file just saved at savePath, not on the open package,
                            // and writes the combined result back to that same file.
                            CombineWorksheets(savePath, sheetList, deletedColumns);
                        }

                        // Opens the saved file with the shell's default handler for .xlsx. The
                        // package is not saved again after this point, so the file keeps whatever
                        // CombineWorksheets wrote.
                        Process.Start(new ProcessStartInfo(savePath) { UseShellExecute = true });
                    }
                }
            }

            // Holds the path built for the last invoice in the list. Files for earlier invoices
            // are written to the temporary folder as well.
            return savePath;
        }

        /// <summary>
        /// Stacks each listed sheet's rows one after another into a "Combined" sheet, copying
        /// values, styles, hyperlinks, row heights and hidden state. The source sheets are then
        /// deleted and the file is saved over itself. Column widths are taken from the first sheet
        /// only.
        /// </summary>
        public static string CombineWorksheets(string inputPath, List<string> inputSheetNames, int deletedColumns)
        {
            // Opens its own package from the path, separate from any package the caller may still
            // hold open.
            using (var package = new ExcelPackage(new FileInfo(inputPath)))
            {
                ExcelWorksheet combinedSheet = null;
                package.Compatibility.IsWorksheets1Based = true;

                // An existing Combined sheet is reused, so its cells are overwritten from row 1
                // downward.
                combinedSheet = package.Workbook.Worksheets
                    .FirstOrDefault(ws => ws.Name == "Combined");

                if (combinedSheet == null)
                {
                    combinedSheet = package.Workbook.Worksheets.Add("Combined");
                }

                // inputSheetNames must not be empty, because First() throws on an empty list.
                var firstInputSheet = package.Workbook.Worksheets[inputSheetNames.First()];

                // Widths are shifted so that the first sheet's first used column lands in column A
                // of the combined sheet.
                if (firstInputSheet != null)
                {
                    var start = firstInputSheet.Dimension.Start;
                    var end = firstInputSheet.Dimension.End;

                    for (int col = start.Column; col <= end.Column; col++)
                    {
                        var sourceColumn = firstInputSheet.Column(col);
                        // With a first used column of B, source column B maps to destination
                        // column A.
                        var destColumn = combinedSheet.Column(col - start.Column + 1);

                        // Copy column width
                        destColumn.Width = sourceColumn.Width;
                    }
                }

                // Next destination row. It is shared across all input sheets, so each sheet starts
                // right below the previous one.
                var destRow1 = 1;
                foreach (var sheetName in inputSheetNames)
                {
                    var sheet = package.Workbook.Worksheets[sheetName];

                    if (sheet != null)
                    {
                        var start = sheet.Dimension.Start;
                        var end = sheet.Dimension.End;

                        var rowCount = (end.Row - start.Row) + 1;
                        var columnCount = (end.Column - start.Column) + 1;

                        // Copy row heights and data
                        for (int row = start.Row; row <= end.Row; row++)
                        {
                            var sourceRow = sheet.Row(row);
                            var destRow = combinedSheet.Row(destRow1);

                            // Set row height and hidden state to match the source
                            destRow.Height = sourceRow.Height;
                            destRow.Hidden = sourceRow.Hidden;

                            for (var col = start.Column; col <= end.Column; col++)
                            {
                                // Cells are shifted the same way as the widths, and StyleID reuses
                                // the workbook's shared style entry, which works because source
                                // and destination sit in the same package.
                                var sourceCell = sheet.Cells[row, col];
                                var destCell = combinedSheet.Cells[destRow1, (col - start.Column) + 1];

                                // Copy cell data
                                destCell.Value = sourceCell.Value;

                                // Copy style
                                destCell.StyleID = sourceCell.StyleID;

                                // Copy hyperlink
                                if (sourceCell.Hyperlink != null) { destCell.Hyperlink = sourceCell.Hyperlink; }
                            }

                            // Each source row re-applies the merges that cover it, but only as
                            // single-row merges at the destination row. Merges spanning several
                            // rows therefore flatten into one merge per row.
                            foreach (string mergedRange in sheet.MergedCells)
                            {
                                ExcelRange mergedCell = sheet.Cells[mergedRange];
                                // A merge counts for this row when the row lies within its
                                // vertical span.
                                if (mergedCell.Start.Row <= row && mergedCell.End.Row >= row)
                                {
                                    var iStartRow = destRow1;
                                    var iEndRow = destRow1;
                                    var iStartCol = mergedCell.Start.Column;
                                    // The end column is widened by deletedColumns to undo column
                                    // deletions. Start columns are kept absolute, so they assume
                                    // the source sheet begins at column A.
                                    var iEendCol = mergedCell.End.Column + deletedColumns;

                                    // Skips ranges that would be empty or reversed, and keeps
                                    // invalid addresses away from the Merge call.
                                    if (iStartRow < 1 || iEndRow < iStartRow || iStartCol < 1 || iEendCol < iStartCol) { continue; }

                                    try
                                    {
                                        // EPPlus rejects a merge that overlaps an existing one
                                        // with InvalidOperationException. Such a merge is skipped
                                        // and the remaining merges still go ahead.
                                        combinedSheet.Cells[iStartRow, iStartCol, iEndRow, iEendCol].Merge = true;
                                    }
                                    catch (InvalidOperationException)
                                    {
                                    }
                                }
                            }
                            // destRow1 advances by one for each source row, so sheets are appended
                            // back to back with no gap rows.
                            destRow1++;
                        }
                    }
                }

                // Sources are deleted only after all copying, since the copy loop looks each one
                // up by name.
                foreach (var sheetName in inputSheetNames)
                {
                    var sheet = package.Workbook.Worksheets[sheetName];
                    if (sheet != null)
                    {
                        package.Workbook.Worksheets.Delete(sheet);
                    }
                }

                package.SaveAs(new FileInfo(inputPath));
            }

            // The path is returned unchanged, now pointing to the file with the sources replaced
            // by Combined.
            return inputPath;
        }

        /// <summary>
        /// Builds a flat list of tokens for one group of an invoice, covering document fields,
        /// photo snapshots and lab test fields. The SampleTemplate group always yields an empty
        /// list.
        /// </summary>
        public static async Task<List<Token>> CreateTransactionDictionaryForReference(long invoiceID, Languages language, string group)
        {
            // Tokens accumulate in insertion order and are grouped at the end, which fixes which
            // duplicate wins when the list is flattened.
            var tokens = new List<Token>();

            var db = new Brimemex.Core.Entities.DatabaseContext();

            var dict = new Dictionary<string, object>();
            Entities.Invoice invoice = await db.Invoices.FindAsync(invoiceID);

            // invoice is dereferenced here, before the null check below, so a missing invoice
            // throws at this point.
            Dictionary<string, string> strings = Helpers.CreateDictionary((byte)language, invoice.Company.CompanyID, false, true, false);

            List<Transaction> transactions = new List<Transaction>();

            // The comparison ignores case, so any spelling of SampleTemplate returns an empty
            // list.
            if (group.ToUpper() == "SAMPLETEMPLATE")
            {
                return tokens;
            }

            if (invoice != null)
            {
                // An empty group reads every transaction of the invoice, and a non-empty one reads
                // only that group's.
                if (group != "")
                {
                    transactions = await db.Transactions
                        .Where(t => t.Invoice.InvoiceID == invoiceID && !t.IsDeleted && t.Group == group)
                        .OrderBy(o => o.DisplayOrder)
                        .ToListAsync();
                }
                else
                {
                    transactions = await db.Transactions
                        .Where(t => t.Invoice.InvoiceID == invoiceID && !t.IsDeleted)
                        .OrderBy(o => o.DisplayOrder)
                        .ToListAsync();
                }

                // Only the newest report that is not deleted contributes its path to REPORT.
                List<global::Brimemex.Core.Entities.Report> reports = await db.Reports
                .Where(r => r.Invoice.InvoiceID == invoice.InvoiceID && !r.IsDeleted)
                .OrderByDescending(o => o.CreatedAt)
                .Take(1)
                .ToListAsync();
                if (reports.Count > 0)
                {
                    // Invoice-wide tokens go in the Document group whatever group was requested,
                    // so every sample dictionary built from this list also carries them.
                    AddToken(tokens, "Document", "REPORT", FormatNull(reports[0].Path));
                }

                if (invoice.CreatedBy != null)
                {
                    User user = await db.Users
                        .FirstOrDefaultAsync(u => u.UserName == invoice.CreatedBy);

                    if (user != null)
                    {
                        AddToken(tokens, "Document", "USER.DISPLAYNAME", FormatNull(user.DisplayName));
                        AddToken(tokens, "Document", "USER.CREDENTIALS", FormatNull(user.Credentials));
                        AddToken(tokens, "Document", "USER.SIGNATURE", FormatNull(user.Signature));
                    }
                }

                // In a custom format, "/" stands for the current culture's date separator, so the
                // output follows the machine's culture.
                AddToken(tokens, "Document", "TODAY", DateTime.Now.ToString("yyyy/MM/dd"));
                AddToken(tokens, "Document", "DATE", invoice.CreatedAt.Value.ToString("yyyy/MM/dd"));
                AddToken(tokens, "Document", "TIME", invoice.CreatedAt.Value.ToString("HH:mm:ss"));
                AddToken(tokens, "Document", "DOC#", FormatNull(invoice.InvoiceNumber));
                AddToken(tokens, "Document", "SUMMARY1", FormatNull(invoice.Summary1));
                AddToken(tokens, "Document", "SUMMARY2", FormatNull(invoice.Summary2));
                AddToken(tokens, "Document", "SUMMARY3", FormatNull(invoice.Summary3));
                AddToken(tokens, "Document", "SUMMARY4", FormatNull(invoice.Summary4));
                AddToken(tokens, "Document", "SUMMARY5", FormatNull(invoice.Summary5));

                if (invoice.Photo != null)
                {
                    // Latitude and longitude are joined with a comma and formatted with the
                    // current culture.
                    AddToken(tokens, "Document", "COORDINATES", FormatNull(string.Format("{0},{1}", invoice.Photo.Latitude, invoice.Photo.Longitude)));
                }

                if (invoice.Photo != null)
                {
                    AddToken(tokens, "Document", "GEOLOCATION", FormatNull(invoice.Photo.LocationMarker));
                }

                if (invoice.Photo != null)
                {
                    AddToken(tokens, "Document", "CATEGORY", FormatNull(invoice.Photo.Category));
                }

                if (invoice.Photo != null)
                {
                    AddToken(tokens, "Document", "SEVERITY", FormatNull(invoice.Photo.Severity));
                }

                if (invoice.Photo != null)
                {
                    AddToken(tokens, "Document", "FOLDER", FormatNull(invoice.Photo.Folder));
                }

                if (invoice.Photo != null)
                {
                    AddToken(tokens, "Document", "CAUSE", FormatNull(invoice.Photo.Cause));
                }

                if (invoice.Photo != null)
                {
                    AddToken(tokens, "Document", "DESCRIPTION", FormatNull(invoice.Photo.Description));
                }

                if (invoice.Photo != null)
                {
                    AddToken(tokens, "Document", "ADDRESS", FormatNull(invoice.Photo.Address));
                }

                if (invoice.Client != null)
                {
                    AddToken(tokens, "Document", "CLIENT.COMPANYNAME", FormatNull(invoice.Client.CompanyName));
                }
            }

            // PHOTO transactions produce image tokens from the invoice photo's snapshots. Every
            // other transaction produces value tokens, plus lab fields for lab items.
            foreach (Transaction transaction in transactions)
            {
                if (FormatNull(transaction.InputType).ToUpper() == "PHOTO")
                {
                    var photo = transaction.Invoice.Photo;
                    if (photo != null && transaction.BillableItem != null)
                    {
                        var billableItemID = transaction.BillableItem.BillableItemID;
                        // snapshots is a query, not a list. Count, First and each foreach send it
                        // to the database again. Photo keys use BillableItem.Code, while the other
                        // tokens use the transaction's BillableItemCode.
                        var snapshots = db.Snapshots.Where(s =>
                            s.Photo.PhotoID == photo.PhotoID
                            && s.BillableItem.BillableItemID == billableItemID
                            && s.IsActive
                            && !s.IsDeleted);
                        if (snapshots != null)
                        {
                            if (snapshots.Count() > 0)
                            {
                                // No OrderBy is applied, so the unnumbered keys describe whichever
                                // snapshot the query returns first.
                                var snapshot = snapshots.First();
                                AddToken(tokens, transaction.Group, transaction.BillableItem.Code + ".COMPASSDIRECTION", FormatNull(snapshot.CompassDirection));
                                AddToken(tokens, transaction.Group, transaction.BillableItem.Code + ".URL", FormatNull(snapshot.ImagePath));
                                AddToken(tokens, transaction.Group, transaction.BillableItem.Code + ".IMAGE", FormatNull(snapshot.ImagePath));
                                // UID and ID values are two-element arrays holding the text and
                                // the link. ReplaceTokens writes the first element and hyperlinks
                                // the second.
                                AddToken(tokens, transaction.Group, transaction.BillableItem.Code + ".UID", new string[] { FormatNull(snapshot.UID), snapshot.ImagePath });
                                AddToken(tokens, transaction.Group, transaction.BillableItem.Code + ".ID", new string[] { FormatNull(snapshot.SnapshotID), snapshot.ImagePath });

                                var urls = "";
                                foreach (var di in snapshots)
                                {
                                    // Paths are joined with CRLF, and Trim drops the final line
                                    // break, so three snapshots give three lines with no trailing
                                    // newline.
                                    urls += FormatNull(di.ImagePath) + "\r\n";
                                }
                                urls = urls.Trim();

                                AddToken(tokens, transaction.Group, transaction.BillableItem.Code + ".URLS", urls);
                            }

                            var snapCounter = 0;
                            // Numbered variants start at 1 in query order. The 2nd snapshot
                            // produces keys such as "CODE.URL2" and "Figure 2".
                            foreach (var snapshot in snapshots)
                            {
                                snapCounter++;

                                AddToken(tokens, transaction.Group, string.Format("{0}.COMPASSDIRECTION{1}", transaction.BillableItem.Code, snapCounter), FormatNull(snapshot.CompassDirection));
                                AddToken(tokens, transaction.Group, string.Format("{0}.URL{1}", transaction.BillableItem.Code, snapCounter), FormatNull(snapshot.ImagePath));
                                AddToken(tokens, transaction.Group, string.Format("{0}.IMAGE{1}", transaction.BillableItem.Code, snapCounter), FormatNull(snapshot.ImagePath));
                                AddToken(tokens, transaction.Group, string.Format("{0}.UID{1}", transaction.BillableItem.Code, snapCounter), new string[] { FormatNull(snapshot.UID), snapshot.ImagePath });
                                AddToken(tokens, transaction.Group, string.Format("{0}.ID{1}", transaction.BillableItem.Code, snapCounter), new string[] { FormatNull(snapshot.SnapshotID), snapshot.ImagePath });
                                AddToken(tokens, transaction.Group, string.Format("{0}.LABEL{1}", transaction.BillableItem.Code, snapCounter), string.Format("Figure {0}", snapCounter));
                            }
                        }
                    }
                }
                else
                {
                    // The bare code key holds the value passed through Helpers.Translate with the
                    // language strings.
                    AddToken(tokens, transaction.Group, transaction.BillableItemCode, Helpers.Translate(transaction.Value, strings));

                    string qc1 = transaction.BillableItemCode + ":QC";
                    // The translated quality-control value, keyed CODE:QC.
                    AddToken(tokens, transaction.Group, qc1, Helpers.Translate(transaction.QualityControl, strings));

                    // Non-photo transactions are expected to carry a BillableItem, which is read
                    // directly here. Only lab items get the detailed fields below.
                    if (transaction.BillableItem.IsLab)
                    {
                        var value = FormatNull(transaction.Value);
                        var mappedValue = value;

                        // Limits are stored as decimals, not strings, and only when they are
                        // positive.
                        if (transaction.BillableItem.LimitOfDetection > 0)
                        {
                            // Limit tokens are tagged with the requested group, not
                            // transaction.Group. When group is empty they land in the "" group.
                            AddToken(tokens, group, transaction.BillableItemCode + ":LOD", transaction.BillableItem.LimitOfDetection);
                        }

                        if (transaction.BillableItem.MethodQuantificationLimit > 0)
                        {
                            AddToken(tokens, group, transaction.BillableItemCode + ":LOQ", transaction.BillableItem.MethodQuantificationLimit);
                        }

                        if (transaction.BillableItem.MethodDetectionLimit > 0)
                        {
                            AddToken(tokens, group, transaction.BillableItemCode + ":RL", transaction.BillableItem.MethodDetectionLimit);
                        }

                        // This :QC token is a second one for the same key. It carries the
                        // untranslated value, and because AddKeyValue later overwrites by key,
                        // this value wins.
                        AddToken(tokens, transaction.Group, transaction.BillableItemCode + ":QC", FormatNull(transaction.QualityControl));
                        // CODE:CODE is the key that the report builders scan to find the test
                        // codes.
                        AddToken(tokens, transaction.Group, transaction.BillableItemCode + ":CODE", FormatNull(transaction.BillableItem.Code));
                        AddToken(tokens, transaction.Group, transaction.BillableItemCode + ":DESC", FormatNull(transaction.BillableItem.Description));
                        AddToken(tokens, transaction.Group, transaction.BillableItemCode + ":UOM", FormatNull(transaction.BillableItem.UnitOfMeasure));
                        AddToken(tokens, transaction.Group, transaction.BillableItemCode + ":CERT", FormatNull(transaction.BillableItem.Certification));
                        AddToken(tokens, transaction.Group, transaction.BillableItemCode + ":METHOD#", FormatNull(transaction.BillableItem.Method));
                        AddToken(tokens, transaction.Group, transaction.BillableItemCode + ":METHOD", FormatNull(transaction.BillableItem.TestMethod));
                        AddToken(tokens, transaction.Group, transaction.BillableItemCode + ":STANDARD", FormatNull(transaction.BillableItem.StandardMethod));
                        AddToken(tokens, transaction.Group, transaction.BillableItemCode + ":RISK", FormatNull(transaction.BillableItem.Risk));
                        AddToken(tokens, transaction.Group, transaction.BillableItemCode + ":SPEC", FormatNull(transaction.BillableItem.Specification));
                        AddToken(tokens, transaction.Group, transaction.BillableItemCode + ":SHOW", FormatNull(transaction.ShowOnReport));

                        // isNumeric gates formatting, the detection-limit phrase and the limit
                        // check. Parsing uses the current culture.
                        bool isNumeric = false;
                        decimal valueDecimal = 0;

                        if (decimal.TryParse(value, out valueDecimal))
                        {
                            isNumeric = true;
                        }

                        // With Format "0.00", the value "3.14159" becomes "3.14".
                        var format = FormatNull(transaction.BillableItem.Format);
                        if (format != "")
                        {
                            if (isNumeric)
                            {
                                // A numeric format applies only when the value parses as a
                                // decimal. Any other value passes through unchanged.
                                value = valueDecimal.ToString(format);
                            }
                        }

                        // The limit is turned into a string and parsed back for the comparison.
                        // With a limit of 0.5 and a phrase "<0.5", a value of 0.2 gives :LIMITED
                        // "<0.5".
                        string methodDetectionLimit = FormatNull(transaction.BillableItem.MethodDetectionLimit);
                        var methodDetectionLimitPhrase = FormatNull(transaction.BillableItem.MethodDetectionLimitPhrase);
                        if (methodDetectionLimitPhrase != "")
                        {
                            // Values below the detection limit show the phrase in :LIMITED, while
                            // :VALUE keeps the number.
                            if (isNumeric && valueDecimal < decimal.Parse(methodDetectionLimit))
                            {
                                mappedValue = methodDetectionLimitPhrase;
                            }
                        }

                        if (transaction.BillableItem.IsLimitWarningEnabled)
                        {
                            if (isNumeric)
                            {
                                // :CHECK is added only when warnings are enabled and the value is
                                // numeric. With limits 5 to 10 and phrases Low, OK and High, a
                                // value of 3 gives Low.
                                decimal lowerLimit = transaction.BillableItem.LowerLimitReference;
                                decimal upperLimit = transaction.BillableItem.UpperLimitReference;

                                var lowerLimitReference = FormatNull(transaction.BillableItem.LowerLimitReferencePhrase);
                                var upperLimitReference = FormatNull(transaction.BillableItem.UpperLimitReferencePhrase);
                                var betweenLimitReference = FormatNull(transaction.BillableItem.WithinLimitReferencePhrase);

                                // An empty limit phrase falls back to the formatted value
                                // itself.
                                if (lowerLimitReference == "") { lowerLimitReference = value; }
                                if (upperLimitReference == "") { upperLimitReference = value; }
                                if (betweenLimitReference == "") { betweenLimitReference = value; }

                                // The bounds are inclusive. With limits 5 to 10, a value of 10
                                // counts as within and 10.1 counts as above.
                                if(valueDecimal >= lowerLimit && valueDecimal <= upperLimit)
                                {
                                    AddToken(tokens, transaction.Group, transaction.BillableItemCode + ":CHECK", betweenLimitReference);
                                }
                                else if(valueDecimal <  lowerLimit)
                                {
                                    AddToken(tokens, transaction.Group, transaction.BillableItemCode + ":CHECK", lowerLimitReference);
                                }
                                else if (valueDecimal > upperLimit)
                                {
                                    AddToken(tokens, transaction.Group, transaction.BillableItemCode + ":CHECK", upperLimitReference);
                                }
                            }
                        }

                        // :VALUE carries the formatted number.
                        AddToken(tokens, transaction.Group, transaction.BillableItemCode + ":VALUE", value);
                        // :LIMITED shows the detection-limit phrase when it applied. Otherwise it
                        // keeps the original value captured before formatting, so "3.14159" stays
                        // unrounded here.
                        AddToken(tokens, transaction.Group, transaction.BillableItemCode + ":LIMITED", mappedValue);
                    }
                }
            }

            // OrderBy is stable, so tokens keep their insertion order within each group. Later
            // duplicates therefore still overwrite earlier ones in AddKeyValue.
            tokens = tokens.OrderBy(o => o.Group).ToList();

            return tokens;
        }

        /// <summary>
        /// Removes every sheet-scoped defined name. Names are collected first because removing them
        /// during the foreach would change the collection being iterated.
        /// </summary>
        public static OfficeOpenXml.ExcelWorksheet CleanWorksheet(ExcelWorksheet ws)
        {
            // Works on the worksheet in place and returns the same instance, so callers may
            // reassign or ignore the return value.
            var to_delete = new List<string>();
            foreach (var n in ws.Names)
            {
                if (n != null)
                {
                    to_delete.Add(n.Name);
                }
            }
            foreach (var d in to_delete)
            {
                ws.Names.Remove(d);
            }

            return ws;
        }

        /// <summary>
        /// Fills the cells whose text starts with {{ from CreateTransactionDictionary for the given
        /// group, then writes signature text lines and the signature picture. Two-element arrays
        /// become hyperlinked text, and numbers become numeric cells unless a leading zero or a
        /// limit label applies. Image keys become pictures, and any other value is translated.
        /// </summary>
        private static async Task<ExcelWorksheet> ReplaceTokens(ExcelPackage p, ExcelWorksheet ws, ReportTemplate reportTemplate, long invoiceID, bool isDebug, Dictionary<string, string> dictionary, string signatureURL, int signatureRowOffset, string signatureText, string group)
        {
            var db = new DatabaseContext();
            var invoice = await db.Invoices.FindAsync(invoiceID);
            // Code-to-label map (BDL or BQL) used in place of numeric values for the same group.
            var limitDictionary = await GetBillableItemLimits(invoiceID, group);

            var transactions = await db.Transactions
                .Where(t => t.Invoice.InvoiceID == invoiceID && !t.IsDeleted)
                .OrderBy(o => o.DisplayOrder)
                .ToListAsync();

            ExcelCellAddress start = ws.Dimension.Start;
            ExcelCellAddress end = ws.Dimension.End;

            var replaceStringDictionary = await CreateTransactionDictionary(invoiceID, reportTemplate.Language, group);

            List<string> tokensAdd = new List<string>();

            foreach (var rs in replaceStringDictionary)
            {
                tokensAdd.Add(string.Format("Transaction: {0} = {1}", rs.Key, rs.Value));
            }

            for (int row = start.Row; row <= end.Row; row++)
            {
                for (int col = start.Column; col <= end.Column; col++)
                {
                    var text = ws.Cells[row, col].Text;

                    // Only cells whose trimmed text begins with "{{" are treated as tokens. The
                    // whole cell text, minus the braces, is the key.
                    if (text.ToString().Trim().IndexOf("{{") == 0)
                    {
                        // For {{PHOTO.IMAGE[A-C]}} the key becomes PHOTO.IMAGE[A-C] and is then
                        // split at "[" below.
                        var key = text.ToString().Replace("{{", "").Replace("}}", "");
                        var option = "";
                        var _strArr = key.Split('[');

                        // A key of the form CODE.IMAGE[A-C] carries a column span. option keeps
                        // the full text and key keeps the part before "[".
                        if (_strArr.Length > 1)
                        {
                            option = key;
                            key = _strArr[0];
                        }

                        if (replaceStringDictionary.ContainsKey(key))
                        {
                            tokensAdd.Add(string.Format("{0} = {1}", key, replaceStringDictionary[key]));
                        }

                        if (replaceStringDictionary.ContainsKey(key))
                        {
                            // Arrays come from .UID and .ID keys as text plus image path. The text
                            // is shown and the path becomes the cell's hyperlink. Arrays of any
                            // other length leave the cell unchanged.
                            if (replaceStringDictionary[key].GetType().IsArray)
                            {
                                var newStr1 = ((IEnumerable)replaceStringDictionary[key]).Cast<object>().Select(x => x.ToString()).ToArray();

                                if (newStr1.Length == 2)
                                {
                                    ws.Cells[row, col].Value = newStr1[0];
                                    ws.Cells[row, col].Hyperlink = new System.Uri(newStr1[1]);
                                }
                            }
                            else
                            {
                                decimal _number = 0;
                                // With limitDictionary mapping PH to BDL, a numeric {{PH}} cell
                                // shows BDL. Parsing follows the current culture.
                                if (decimal.TryParse(replaceStringDictionary[key].ToString(), out _number))
                                {
                                    // Numeric strings with a leading zero and no decimal point
                                    // stay text, so "007" keeps its zeros. Keys found in the limit
                                    // dictionary show BDL or BQL instead of the number.
                                    if (replaceStringDictionary[key].ToString().StartsWith("0") && !replaceStringDictionary[key].ToString().Contains("."))
                                    {
                                        ws.Cells[row, col].Value = replaceStringDictionary[key].ToString();
                                    }
                                    else if (limitDictionary.ContainsKey(key))
                                    {
                                        ws.Cells[row, col].Value = limitDictionary[key];
                                    }
                                    else
                                    {
                                        ws.Cells[row, col].Value = _number;
                                    }
                                }
                                else if (key.ToUpper().Contains(".URLS"))
                                {
                                    // Array of Image URLs
                                    var url = replaceStringDictionary[key].ToString();
                                    // The URLs string keeps its CRLF separators, so the cell shows
                                    // one URL per line when wrapping is on.
                                    ws.Cells[row, col].Value = url;
                                }
                                else if (key.ToUpper().Contains(".IMAGE"))
                                {
                                    // Specific Image URL
                                    var imageURL = replaceStringDictionary[key].ToString();
                                    // Only values containing http are fetched. Any other value
                                    // leaves the token text in the cell.
                                    if (imageURL.Contains("http"))
                                    {
                                        if (option.Contains("[") && option.Contains("-") && option.Contains("]"))
                                        {
                                            // For option PHOTO.IMAGE[A-c], the pieces are "A" and
                                            // "c]". Non-letters are stripped and the letters
                                            // uppercased, which gives columns 1 and 3.
                                            var _strArrCell = option.Split('[');
                                            _strArrCell = _strArrCell[1].Split('-');
                                            Regex rgx = new Regex("[^a-zA-Z]");
                                            var col_s = rgx.Replace(_strArrCell[0], "").ToUpper();
                                            var col_e = rgx.Replace(_strArrCell[1], "").ToUpper();
                                            int _startCol = TextToNumber(col_s);
                                            int _endCol = TextToNumber(col_e);

                                            // calculate the width of the cell range as one
                                            var _imageWidth = 0;
                                            // Image width is the sum of the spanned column widths
                                            // plus one pixel for each gap. A span of A-C adds 2
                                            // pixels.
                                            for (int i = _startCol; i <= _endCol; i++)
                                            {
                                                _imageWidth += GetWidthInPixels(ws.Cells[row, i]);
                                            }
                                            _imageWidth += (_endCol - _startCol); // Add padding

                                            // Height comes from the token row only, so the picture
                                            // spans the listed columns but a single row.
                                            var _imageHeight = GetHeightInPixels(ws.Cells[row, col]);

                                            // col - 1 converts to the zero-based column that
                                            // drawing anchors use.
                                            await AddImage(ws, row, col - 1, imageURL, _imageHeight, _imageWidth);

                                            ws.Cells[row, col].Value = "";
                                        }
                                        else
                                        {
                                            // Without a column span, the picture fits the token
                                            // cell alone.
                                            var cell = ws.Cells[row, col];
                                            var imageHeight = GetHeightInPixels(cell);
                                            var imageWidth = GetWidthInPixels(cell);
                                            await AddImage(ws, row, col - 1, imageURL, imageHeight, imageWidth);
                                            ws.Cells[row, col].Value = "";
                                        }
                                    }
                                }
                                else
                                {
                                    // Translation maps the value through the language strings
                                    // before it is written.
                                    var value = Helpers.Translate(replaceStringDictionary[key].ToString(), dictionary);

                                    // This is the overwrite method of tokenizing and replacing
                                    var check = ws.Cells[row, col].Value.ToString();
                                    // Replaces {{key}} within the original value, so any text
                                    // around the token stays.
                                    if (check.Contains("{{"))
                                    {
                                        ws.Cells[row, col].Value = check.Replace("{{" + key + "}}", value);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            tokensAdd = tokensAdd.Distinct().ToList();

            if (signatureText != null)
            {
                // With CredentialsRow 40 and text "Name\nTitle", the lines go to rows 41 and 42.
                var signatureSplit = signatureText.Split('\n');
                var row = 0;
                foreach(var signature in signatureSplit)
                {
                    row++;
                    // Signature lines go below CredentialsRow, the first line at row + 1, in
                    // CredentialsColumn. Positions that are not positive are skipped.
                    if(reportTemplate.CredentialsRow + row>0 && reportTemplate.CredentialsColumn > 0)
                    {
                        ws.Cells[reportTemplate.CredentialsRow + row, reportTemplate.CredentialsColumn].Value = signature;
                    }                    
                }
            }

            // Placed after all token work so the picture sits over the filled sheet.
            ws = AddSignature(ws, signatureURL, reportTemplate, signatureRowOffset);

            return ws;
        }

        /// <summary>
        /// Replaces the first cell containing each {{key}} with the value, keeping any surrounding
        /// text. A token repeated elsewhere on the sheet stays unreplaced.
        /// </summary>
        public static async Task<ExcelWorksheet> PopulateCellsFromInvoiceUsingTokensWithoutTransactions(ExcelPackage p, ExcelWorksheet ws, ReportTemplate reportTemplate, long invoiceID, bool isDebug, Dictionary<string, string> dictionary)
        {
            var db = new DatabaseContext();
            var invoice = await db.Invoices.FindAsync(invoiceID);

            var transactions = await db.Transactions
                .Where(t => t.Invoice.InvoiceID == invoiceID && !t.IsDeleted)
                .OrderBy(o => o.DisplayOrder)
                .ToListAsync();

            ExcelCellAddress start = ws.Dimension.Start;
            ExcelCellAddress end = ws.Dimension.End;

            // An empty group reads every transaction, which gives the invoice-wide view used for
            // cover sheets.
            var replaceStringDictionary = await CreateTransactionDictionary(invoiceID, reportTemplate.Language,"");

            var StartColumn = start.Column;
            var EndColumn = end.Column;
            var StartRow = start.Row;
            var EndRow = end.Row;

            // The keys are taken in the dictionary's enumeration order, and each key is searched
            // for on its own.
            var replaceKeys = replaceStringDictionary.Keys.ToList();
            foreach (var key in replaceKeys)
            {
                var token = "{{" + key + "}}";

                // Stops at the first cell found whose displayed text contains the token. Only that
                // one cell is rewritten for this key.
                var targetRange = ws.Cells[StartRow, StartColumn, EndRow, EndColumn].FirstOrDefault(c => c.Text.Contains(token));

                if (targetRange != null)
                {
                    var tokenRow = targetRange.Start.Row;
                    var tokenColumn = targetRange.Start.Column;

                    if (tokenRow > 0 && tokenColumn > 0)
                    {
                        // The raw value is rewritten, not the formatted Text, so the cell becomes
                        // a string with the token replaced in it.
                        var cellText = FormatNull(ws.Cells[tokenRow, tokenColumn].Value);
                        ws.Cells[tokenRow, tokenColumn].Value = cellText.Replace(token, replaceStringDictionary[key].ToString());
                    }
                }
            }

            return ws;
        }

        /// <summary>
        /// Flat key-to-value map for one group, or for every transaction when group is empty, built
        /// like the token list but without group tags. Transactions are read in DisplayOrder, and
        /// AddKeyValue overwrites, so a code that appears several times keeps the value from the
        /// last one in DisplayOrder.
        /// </summary>
        private static async Task<Dictionary<string, object>> CreateTransactionDictionary(long invoiceID, Languages language, string group)
        {
            DatabaseContext db = new DatabaseContext();
            Dictionary<string, object> dict = new Dictionary<string, object>();
            Entities.Invoice invoice = await db.Invoices.FindAsync(invoiceID);
            Dictionary<string, string> strings = Helpers.CreateDictionary((byte)language, invoice.Company.CompanyID, false, true, false);

            var transactions = new List<Transaction>();
            if (group != "")
            {
                transactions = await db.Transactions
                    .Where(t => t.Invoice.InvoiceID == invoiceID && !t.IsDeleted && t.Group == group)
                    .OrderBy(o => o.DisplayOrder)
                    .ToListAsync();
            }
            else
            {
                transactions = await db.Transactions
                    .Where(t => t.Invoice.InvoiceID == invoiceID && !t.IsDeleted)
                    .OrderBy(o => o.DisplayOrder)
                    .ToListAsync();
            }

            // Only the newest report that is not deleted contributes its path to REPORT.
            if (invoice != null)
            {
                List<global::Brimemex.Core.Entities.Report> reports = await db.Reports
                .Where(r => r.Invoice.InvoiceID == invoice.InvoiceID && !r.IsDeleted)
                .OrderByDescending(o => o.CreatedAt)
                .Take(1)
                .ToListAsync();

                if (reports.Count > 0)
                {
                    AddKeyValue(dict, "REPORT", FormatNull(reports[0].Path));
                }

                if (invoice.CreatedBy != null)
                {
                    User user = await db.Users
                        .FirstOrDefaultAsync(u => u.UserName == invoice.CreatedBy);

                    if (user != null)
                    {
                        AddKeyValue(dict, "USER.DISPLAYNAME", FormatNull(user.DisplayName));
                        AddKeyValue(dict, "USER.CREDENTIALS", FormatNull(user.Credentials));
                        AddKeyValue(dict, "USER.SIGNATURE", FormatNull(user.Signature));
                    }
                }
            }

            foreach (Transaction transaction in transactions)
            {
                if (FormatNull(transaction.InputType).ToUpper() == "PHOTO")
                {
                    var photo = transaction.Invoice.Photo;
                    if (photo != null && transaction.BillableItem != null)
                    {
                        var billableItemID = transaction.BillableItem.BillableItemID;
                        var snapshots = db.Snapshots.Where(s =>
                            s.Photo.PhotoID == photo.PhotoID
                            && s.BillableItem.BillableItemID == billableItemID
                            && s.IsActive
                            && !s.IsDeleted);
                        if (snapshots != null)
                        {
                            if (snapshots.Count() > 0)
                            {
                                var snapshot = snapshots.First();
                                AddKeyValue(dict, transaction.BillableItem.Code + ".COMPASSDIRECTION", FormatNull(snapshot.CompassDirection));
                                AddKeyValue(dict, transaction.BillableItem.Code + ".URL", FormatNull(snapshot.ImagePath));
                                AddKeyValue(dict, transaction.BillableItem.Code + ".IMAGE", FormatNull(snapshot.ImagePath));
                                AddKeyValue(dict, transaction.BillableItem.Code + ".UID", new string[] { FormatNull(snapshot.UID), snapshot.ImagePath });
                                AddKeyValue(dict, transaction.BillableItem.Code + ".ID", new string[] { FormatNull(snapshot.SnapshotID), snapshot.ImagePath });

                                var urls = "";
                                foreach (var snap in snapshots)
                                {
                                    urls += FormatNull(snap.ImagePath) + "\r\n";
                                }
                                urls = urls.Trim();

                                AddKeyValue(dict, transaction.BillableItem.Code + ".URLS", urls);
                            }

                            var snapCounter = 0;
                            foreach (var snapshot in snapshots)
                            {
                                snapCounter++;

                                AddKeyValue(dict, string.Format("{0}.COMPASSDIRECTION{1}", transaction.BillableItem.Code, snapCounter), FormatNull(snapshot.CompassDirection));
                                AddKeyValue(dict, string.Format("{0}.URL{1}", transaction.BillableItem.Code, snapCounter), FormatNull(snapshot.ImagePath));
                                AddKeyValue(dict, string.Format("{0}.IMAGE{1}", transaction.BillableItem.Code, snapCounter), FormatNull(snapshot.ImagePath));
                                AddKeyValue(dict, string.Format("{0}.UID{1}", transaction.BillableItem.Code, snapCounter), new string[] { FormatNull(snapshot.UID), snapshot.ImagePath });
                                AddKeyValue(dict, string.Format("{0}.ID{1}", transaction.BillableItem.Code, snapCounter), new string[] { FormatNull(snapshot.SnapshotID), snapshot.ImagePath });
                                AddKeyValue(dict, string.Format("{0}.LABEL{1}", transaction.BillableItem.Code, snapCounter), string.Format("Figure {0}", snapCounter));
                            }
                        }
                    }
                }
                else
                {
                    // The bare code key holds the value passed through Helpers.Translate with the
                    // language strings.
                    AddKeyValue(dict, transaction.BillableItemCode, Helpers.Translate(transaction.Value, strings));

                    var qc1 = transaction.BillableItemCode + ":QC";
                    AddKeyValue(dict, qc1, Helpers.Translate(transaction.QualityControl, strings));

                    // Unlike the reference builder, lab fields here require ShowOnReport, and
                    // :VALUE holds the raw, unformatted value.
                    if (transaction.BillableItem.IsLab && transaction.BillableItem.ShowOnReport)
                    {
                        // Limits are added as decimals and only when positive.
                        if (transaction.BillableItem.LimitOfDetection > 0)
                        {
                            AddKeyValue(dict, transaction.BillableItemCode + ":LOD", transaction.BillableItem.LimitOfDetection);
                        }

                        if (transaction.BillableItem.MethodQuantificationLimit > 0)
                        {
                            AddKeyValue(dict, transaction.BillableItemCode + ":LOQ", transaction.BillableItem.MethodQuantificationLimit);
                        }
                        if (transaction.BillableItem.MethodDetectionLimit > 0)
                        {
                            AddKeyValue(dict, transaction.BillableItemCode + ":RL", transaction.BillableItem.MethodDetectionLimit);
                        }

                        AddKeyValue(dict, transaction.BillableItemCode + ":VALUE", FormatNull(transaction.Value));
                        // For lab items shown on the report, this replaces the translated :QC set
                        // above with the untranslated value.
                        AddKeyValue(dict, transaction.BillableItemCode + ":QC", FormatNull(transaction.QualityControl));
                        AddKeyValue(dict, transaction.BillableItemCode + ":CODE", FormatNull(transaction.BillableItem.Code));
                        AddKeyValue(dict, transaction.BillableItemCode + ":DESC", FormatNull(transaction.BillableItem.Description));
                        AddKeyValue(dict, transaction.BillableItemCode + ":UOM", FormatNull(transaction.BillableItem.UnitOfMeasure));
                        AddKeyValue(dict, transaction.BillableItemCode + ":CERT", FormatNull(transaction.BillableItem.Certification));
                        AddKeyValue(dict, transaction.BillableItemCode + ":METHOD#", FormatNull(transaction.BillableItem.Method));
                        AddKeyValue(dict, transaction.BillableItemCode + ":METHOD", FormatNull(transaction.BillableItem.TestMethod));
                        AddKeyValue(dict, transaction.BillableItemCode + ":STANDARD", FormatNull(transaction.BillableItem.StandardMethod));
                        AddKeyValue(dict, transaction.BillableItemCode + ":RISK", FormatNull(transaction.BillableItem.Risk));
                    }
                }
            }

            // Invoice-wide keys are added after the transactions, so they overwrite any
            // transaction key with the same name.
            if (invoice != null)
            {
                AddKeyValue(dict, "TODAY", DateTime.Now.ToString("yyyy/MM/dd"));
                AddKeyValue(dict, "DATE", invoice.CreatedAt.Value.ToString("yyyy/MM/dd"));
                AddKeyValue(dict, "TIME", invoice.CreatedAt.Value.ToString("HH:mm:ss"));
                AddKeyValue(dict, "DOC#", FormatNull(invoice.InvoiceNumber));
                AddKeyValue(dict, "SUMMARY1", FormatNull(invoice.Summary1));
                AddKeyValue(dict, "SUMMARY2", FormatNull(invoice.Summary2));
                AddKeyValue(dict, "SUMMARY3", FormatNull(invoice.Summary3));
                AddKeyValue(dict, "SUMMARY4", FormatNull(invoice.Summary4));
                AddKeyValue(dict, "SUMMARY5", FormatNull(invoice.Summary5));

                if (invoice.Photo != null)
                {
                    AddKeyValue(dict, "COORDINATES", FormatNull(string.Format("{0},{1}", invoice.Photo.Latitude, invoice.Photo.Longitude)));
                }

                if (invoice.Photo != null)
                {
                    AddKeyValue(dict, "GEOLOCATION", FormatNull(invoice.Photo.LocationMarker));
                }

                if (invoice.Photo != null)
                {
                    AddKeyValue(dict, "CATEGORY", FormatNull(invoice.Photo.Category));
                }

                if (invoice.Photo != null)
                {
                    AddKeyValue(dict, "SEVERITY", FormatNull(invoice.Photo.Severity));
                }

                if (invoice.Photo != null)
                {
                    AddKeyValue(dict, "FOLDER", FormatNull(invoice.Photo.Folder));
                }

                if (invoice.Photo != null)
                {
                    AddKeyValue(dict, "CAUSE", FormatNull(invoice.Photo.Cause));
                }

                if (invoice.Photo != null)
                {
                    AddKeyValue(dict, "DESCRIPTION", FormatNull(invoice.Photo.Description));
                }

                if (invoice.Photo != null)
                {
                    AddKeyValue(dict, "ADDRESS", FormatNull(invoice.Photo.Address));
                }

                if (invoice.Client != null)
                {
                    AddKeyValue(dict, "CLIENT.COMPANYNAME", FormatNull(invoice.Client.CompanyName));
                }
            }

            return dict;
        }

        /// <summary>
        /// Maps each test code to BDL or BQL from its numeric value. A method-detection-limit hit
        /// overrides BQL. Only the first transaction per code is kept, and empty or non-numeric
        /// values are skipped.
        /// </summary>
        private static async Task<Dictionary<string, string>> GetBillableItemLimits(long invoiceID, string group)
        {
            DatabaseContext db = new DatabaseContext();
            // The group filter is always applied here, so an empty group does not widen the query
            // the way it does in the dictionary builders.
            var transactions = await db.Transactions.Where(t => t.Invoice.InvoiceID == invoiceID && !t.IsDeleted && t.Group == group).ToListAsync();

            Dictionary<string, string> Dictionary = new Dictionary<string, string>();
            foreach (Transaction transaction in transactions)
            {
                var tokenVariation = "";
                decimal value;

                if (transaction.Value != null && decimal.TryParse(transaction.Value, out value))
                {
                    // With LOD 1 and LOQ 3, a value of 0.5 gives BDL, 2 gives BQL and 3 gives no
                    // label. BQL is checked only when a LOD is set.
                    if (transaction.BillableItem.LimitOfDetection != 0)
                    {
                        if (value < transaction.BillableItem.LimitOfDetection)
                        {
                            if (transaction.BillableItem.LimitOfDetection != 0)
                            {
                                tokenVariation = "BDL";
                            }
                        }
                        else if (value < transaction.BillableItem.MethodQuantificationLimit && transaction.BillableItem.MethodQuantificationLimit != 0)
                        {
                            tokenVariation = "BQL";
                        }
                    }

                    // A method detection limit applies on its own. With an MDL of 4, the values
                    // 0.5, 2 and 3 above would all become BDL.
                    if (transaction.BillableItem.MethodDetectionLimit != 0 && value < transaction.BillableItem.MethodDetectionLimit)
                    {
                        tokenVariation = "BDL";
                    }
                }

                if (tokenVariation != "")
                {
                    if(!Dictionary.ContainsKey(transaction.BillableItemCode)){
                        Dictionary.Add(transaction.BillableItemCode, tokenVariation);
                    }
                }
            }

            return Dictionary;
        }

        /// <summary>
        /// Downloads the signature from signatureURL and places it at the template's SignatureRow
        /// and SignatureColumn. A null or empty URL leaves the sheet unchanged.
        /// </summary>
        private static OfficeOpenXml.ExcelWorksheet AddSignature(OfficeOpenXml.ExcelWorksheet ws, string signatureURL, ReportTemplate reportTemplate, int signatureRowOffset)
        {
            if (signatureURL != null && signatureURL != "")
            {
                WebClient webClient = new WebClient();
                System.IO.MemoryStream imageMemoryStream = new System.IO.MemoryStream(webClient.DownloadData(signatureURL));
                // The image bytes are fetched synchronously before being added to the sheet's
                // drawings under the name Signature.
                ExcelPicture image = ws.Drawings.AddPicture("Signature", System.Drawing.Image.FromStream(imageMemoryStream));

                // Template row and column are one-based, and SetPosition is zero-based. Math.Abs
                // maps an unset 0 to position 0 instead of -1.
                var width = Math.Abs(reportTemplate.SignatureColumn - 1);
                var height = Math.Abs(reportTemplate.SignatureRow - 1);

                // The offset passed in is overwritten, so the signature always sits at
                // SignatureRow, 5 pixels down.
                signatureRowOffset = 0;
                var offsetY = 5;

                // Arguments are row, row offset in pixels, column and column offset. SignatureRow
                // 40 and SignatureColumn 3 place the image at zero-based row 39 and column 2.
                image.SetPosition(height + signatureRowOffset, offsetY, width, 0);

                // SetSize with one argument scales by percent, so only 1 to 99 shrinks the image.
                // Other values leave it at its natural size.
                if(reportTemplate.SignatureSize > 0 && reportTemplate.SignatureSize < 100)
                {
                    image.SetSize(reportTemplate.SignatureSize);
                }                
            }

            return ws;
        }

        /// <summary>
        /// Downloads an image, crops it to the target pixel size, re-encodes it as JPEG and places
        /// it at the given column with a small pixel offset. A null bitmap from Helpers.URLToBitmap
        /// adds nothing.
        /// </summary>
        private static async Task AddImage(ExcelWorksheet oSheet, int rowIndex, int colIndex, string imageURL, int imageHeight, int imageWidth)
        {
            Bitmap imageBitmap = await Helpers.URLToBitmap(imageURL);

            if (imageBitmap != null)
            {
                // Cropping makes the bitmap match the computed cell size before it is encoded.
                imageBitmap = new Bitmap(Helpers.CropImage(imageBitmap, imageWidth, imageHeight));

                MemoryStream imageStream = new MemoryStream();
                imageBitmap.Save(imageStream, ImageFormat.Jpeg);

                if (imageBitmap != null)
                {
                    // Picture names come from clock ticks. Two pictures added within the same tick
                    // would share a name.
                    string stringName = DateTime.Now.Ticks.ToString();
                    // The image is read back from the JPEG stream, so the sheet stores the
                    // re-encoded version.
                    ExcelPicture image = oSheet.Drawings.AddPicture(stringName, System.Drawing.Image.FromStream(imageStream));

                    image.EditAs = OfficeOpenXml.Drawing.eEditAs.TwoCell;
                    // Absolute editing keeps the picture fixed in size when rows or columns are
                    // resized. The anchor moves one row up from the token row, matching the
                    // zero-based From.Row.
                    image.EditAs = OfficeOpenXml.Drawing.eEditAs.Absolute;
                    image.From.Column = colIndex;
                    image.From.Row = rowIndex - 1;
                    // SetSize with two arguments is in pixels, so the picture matches the computed
                    // cell size.
                    image.SetSize(imageWidth, imageHeight);

                    // Offsets of 1 px across and 2 px down keep the picture just inside the cell
                    // border.
                    image.From.ColumnOff = Pixel2MTU(1);
                    image.From.RowOff = Pixel2MTU(2);
                }
            }
        }

        private static int TextToNumber(this string text)
        {
            // Converts column letters to a one-based number in base 26. "D" gives 4, and "AB"
            // gives 1*26 + 2 = 28. Uppercase letters only, and an empty string throws.
            return text.Select(c => c - 'A' + 1).Aggregate((sum, next) => sum * 26 + next);
        }

        internal static int GetHeightInPixels(ExcelRange cell)
        {
            // Screen graphics supply the DPI, so the result depends on the display settings of the
            // machine running this.
            using (var g = Graphics.FromHwnd(IntPtr.Zero))
            {
                float dpiY = g.DpiY;
                // Row height is in points and converts at dpi/72. A 15 pt row at 96 dpi gives 20
                // px.
                return (int)(cell.Worksheet.Row(cell.Start.Row).Height * (1.0 / 72) * dpiY);
            }
        }

        internal static int GetWidthInPixels(ExcelRange cell)
        {
            // Column width is measured in characters. With a width of 10 and a font averaging 7 px
            // per digit, the result is 70 px.
            double _cellWidth = cell.Worksheet.Column(cell.Start.Column).Width;
            Font excelFont = new Font(cell.Style.Font.Name, cell.Style.Font.Size, FontStyle.Regular);
            // Estimates pixels per character from the average width of the ten digits in the
            // cell's font, then multiplies by the column width in characters.
            double _pixelScale = Math.Round(MeasureString("1234567890", excelFont) / 10);

            return (int)(_cellWidth * _pixelScale);
        }

        private static float MeasureString(string s, Font font)
        {
            using (var g = Graphics.FromHwnd(IntPtr.Zero))
            {
                // Anti-aliased rendering with GenericTypographic, which leaves out the extra
                // padding of the default format, so the width covers the glyphs alone.
                g.TextRenderingHint = TextRenderingHint.AntiAlias;
                return g.MeasureString(s, font, int.MaxValue, StringFormat.GenericTypographic).Width;
            }
        }

        /// <summary>
        /// Flattens the grouped token list from CreateTransactionDictionaryForReference into one
        /// dictionary, dropping the group tags.
        /// </summary>
        public static async Task<Dictionary<string, object>> CreateTransactionDictionaryLab(
            long invoiceID,
            Languages language,
            string group
        )
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();

            var results = await CreateTransactionDictionaryForReference(invoiceID, language, group);
            // Tokens arrive sorted by group name, so when two groups share a key the group that
            // sorts later wins. Within one group the later token wins.
            foreach (var r in results)
            {
                AddKeyValue(dict, r.Key, r.Value);
            }

            return dict;
        }

        /// <summary>
        /// Adds or overwrites, so the last value for a duplicate key wins.
        /// </summary>
        private static Dictionary<string, object> AddKeyValue(Dictionary<string, object> dictionary, string key, object value)
        {
            if (dictionary.ContainsKey(key))
            {
                dictionary[key] = value;
            }
            else
            {
                dictionary.Add(key, value);
            }

            return dictionary;
        }

        /// <summary>
        /// Appends without any duplicate check. Duplicates are settled later, when the list is
        /// flattened.
        /// </summary>
        private static void AddToken(List<Token> tokens, string group, string key, object value)
        {
            var token = new Token();
            token.Group = group;
            token.Key = key;
            token.Value = value;

            tokens.Add(token);
        }

        /// <summary>
        /// Returns the value from the first sample that has the key, in dictionary order.
        /// Test-header cells use this to read a code's description or unit from any sample.
        /// </summary>
        private static string GetFirstMatch(Dictionary<string, Dictionary<string, object>> dictionary, string key)
        {
            foreach (var subDictionary in dictionary)
            {
                if (subDictionary.Value.TryGetValue(key, out object value))
                {
                    // A stored null gives an empty string, the same as a missing key, so callers
                    // cannot tell the two apart.
                    return value?.ToString() ?? "";
                }
            }

            return "";
        }

        /// <summary>
        /// The sample's own value takes precedence over the General group's value.
        /// </summary>
        private static string GetFirstMatch(Dictionary<string, object> sampleDictionary, Dictionary<string, object> generalDictionary, string key)
        {
            if (sampleDictionary.TryGetValue(key, out var value1))
            {
                return value1?.ToString() ?? "";
            }

            // General is consulted only when the sample lacks the key altogether.
            if (generalDictionary.TryGetValue(key, out var value2))
            {
                return value2?.ToString() ?? "";
            }

            return "";
        }

        /// <summary>
        /// Turns null and DBNull into an empty string and anything else into its ToString, so
        /// decimals are formatted with the current culture.
        /// </summary>
        private static string FormatNull(object obj)
        {
            if (obj == DBNull.Value) { return ""; }
            if (obj == null) { return ""; }
            return obj.ToString();
        }

        private static int Pixel2MTU(int pixels)
        {
            // One pixel is 9525 EMUs, the drawing unit in Office Open XML at 96 dpi. 2 px gives
            // 19050.
            int mtus = pixels * 9525;
            return mtus;
        }

        /// <summary>
        /// Builds the General, System and per-sample dictionaries plus the distinct test codes in
        /// one pass. Blank sampleNumberCode returns empty results. Unlike the report loop,
        /// blacklist entries are trimmed here.
        /// </summary>
        public static async Task<TransactionDictionaryResult> BuildTransactionDictionaries(long invoiceID, long companyID, Languages language, string sampleNumberCode, string blacklistCodes)
        {
            var db = new DatabaseContext();
            var result = new TransactionDictionaryResult();

            // Blank covers null, empty and whitespace-only codes.
            if (string.IsNullOrWhiteSpace(sampleNumberCode))
            {
                return result;
            }

            result.GeneralDictionary = await CreateTransactionDictionaryLab(invoiceID, language, "General");
            // The System group is read the same way as General and stored separately.
            result.SystemDictionary = await CreateTransactionDictionaryLab(invoiceID, language, "System");

            List<string> sampleGroups = await db.Transactions
                .Where(t => t.Company.CompanyID == companyID && t.Invoice.InvoiceID == invoiceID && !t.IsDeleted && t.BillableItemCode == sampleNumberCode && t.Group != "SampleTemplate")
                .Select(s => s.Group).Distinct().ToListAsync();

            if (sampleGroups != null)
            {
                foreach (var group in sampleGroups)
                {
                    var dict = await CreateTransactionDictionaryLab(invoiceID, language, group);
                    result.SamplesDictionary.Add(group, dict);
                }
            }

            // FormatNull lets a null list mean no blacklist, and RemoveEmptyEntries drops the
            // blanks left by stray commas.
            var blacklist = FormatNull(blacklistCodes)
                .Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(code => code.Trim())
                .ToList();

            foreach (var sample in result.SamplesDictionary)
            {
                foreach (var d in sample.Value)
                {
                    var key = d.Key;
                    // Only lab transactions add a CODE:CODE key, so this picks out the test codes.
                    // A key "PH:CODE" yields "PH".
                    if (key.Contains(":CODE"))
                    {
                        var test = key.Replace(":CODE", "");
                        if (key.Contains(test) && !result.UniqueCodes.Contains(test) && !blacklist.Contains(test))
                        {
                            result.UniqueCodes.Add(test);
                        }
                    }
                }
            }

            return result;
        }
    }
}
