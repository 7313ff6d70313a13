/*
 * Builds Excel reports from a stored report template with EPPlus and returns either a local temp
 * file path or the result of a blob upload. CreateOOXMLDocument loads the template's first
 * worksheet and strips its named ranges. It fills tokens through one of three population routines,
 * and for row-repeater templates it inserts one copy of each data row per invoice whose
 * conditional logic evaluates to true, filling the columns from that invoice's transactions.
 * CreateOOXMLDocumentSample fills the first worksheet once, copies the second worksheet once per
 * transaction group, fills each copy, and then deletes the original second sheet. Both methods
 * save to a temp file named from the first invoice's friendly prefix plus a new GUID, while
 * RemoveWorksheet deletes one sheet from an existing workbook and saves the rest under a new temp
 * name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Brimemex.Core.Entities;
using System.Data.Entity;
using System.Threading.Tasks;
using Microsoft.Azure.Storage;
using Microsoft.Azure.Storage.Blob;
using System.Text.RegularExpressions;
using System.IO;
using System.Data;
using DynamicExpresso;
using OfficeOpenXml;
using OfficeOpenXml.Drawing;
using OfficeOpenXml.Style;
namespace Brimemex.Core.Classes
{
public static partial class ExcelInterop
{

    #region Add Data
    /// <summary>
    /// Always appends a new Token, even when one with the same group and key is already in the
    /// list, so duplicates are kept and any deduplication is up to the caller.
    /// </summary>
    public static void AddToken(List<Token> tokens, string group, string key, object value)
    {
        tokens.Add(new Token
        {
            Group = group,
            Key = key,
            Value = value
        });
    }

    /// <summary>
    /// Inserts or overwrites, so a second call with the same key replaces the earlier value and the
    /// last write wins. The same dictionary instance is changed and then returned, which lets calls
    /// be chained.
    /// </summary>
    public static Dictionary<string, object> AddKeyValue(Dictionary<string, object> dictionary, string key, object value)
    {
        if (dictionary.ContainsKey(key))
        {
            dictionary[key] = value;
        } else
        {
            dictionary.Add(key, value);
        }

        return dictionary;
    }
    #endregion
    #region ConvertExcelToOOXML_Full
    /// <summary>
    /// Produces the full report for a list of invoices. The first invoice drives the file name, the
    /// blob folder and the token fill of the template, while every invoice in the list can add
    /// repeated rows. Returns the local path when isLocalPC is true and the upload result
    /// otherwise; exceptions are not thrown to the caller but returned as a string starting with
    /// "Error:".
    /// </summary>
    public static async Task<string> CreateOOXMLDocument(List<long> invoiceIDs, bool isLocalPC, bool isDebug, string reportTemplateGUID, long companyID, string signatureURL, string signatureText, bool useExcelTokens)
    {
        try
        {
            // Upper bound on how many template columns are scanned for tokens in the token row, so
            // a token placed beyond column 100 is ignored.
            int maxColumns = 100;

            // An empty list skips all work and falls through to the "No documents selected"
            // message at the end.
            if (invoiceIDs.Count > 0)
            {
                DatabaseContext db = new DatabaseContext();
                // The first ID in the list picks the invoice used for the header fill, the file
                // prefix and the blob folder.
                long firstInvoiceID = invoiceIDs[0];
                Entities.Invoice firstInvoice = await db.Invoices.FindAsync(firstInvoiceID);
                string outputFile = "";
                string friendlyPrefix = await Clients.CreateFriendlyFilePrefixAsync(firstInvoice.InvoiceID);
                string blobFolder = await Clients.CreateBLOBFolderName(firstInvoice.InvoiceID);

                // The template must match both the GUID and the given company. When there is no
                // match, reportTemplate is null, the property access on the next line throws, and
                // the outer catch returns that as an error string.
                ReportTemplate reportTemplate = await db.ReportTemplates.FirstOrDefaultAsync(r => r.GUID == reportTemplateGUID && r.Company.CompanyID == companyID);

                var isUseTokensInExcel = reportTemplate.IsExcelTokensUsed;

                FileInfo fi;

                // EPPlus opens the file whose path Helpers.CreateFileFromReportTemplateBLOB
                // returns. This method never calls Save, so its changes reach disk only through
                // the SaveAs to a separate temp file below.
                fi = new FileInfo(Helpers.CreateFileFromReportTemplateBLOB(reportTemplate));
                // The "N" format gives 32 hex digits without hyphens, which keeps each output file
                // name unique per call.
                var guid = Guid.NewGuid().ToString("N");


                using (ExcelPackage p = new ExcelPackage(fi))
                {
                    // Makes worksheet indexes start at 1, so Worksheets[1] is the first sheet.
                    // Every later index in this file depends on this setting.
                    p.Compatibility.IsWorksheets1Based = true;

                    ExcelWorksheet ws = p.Workbook.Worksheets[1]; // The template file should always be single page and never multiple pages

                    // Remove named ranges
                    var list = new List<string>();


                    // Names are collected in a first pass and removed in a second pass, so the
                    // Names collection is not changed while it is being enumerated.
                    foreach (var name in ws.Names)
                    {
                        if (name != null)
                        {
                            // Avoid sheetname removed warning
                            list.Add(name.Name);
                        }

                    }

                    foreach (var l in list)
                    {
                        ws.Names.Remove(l);
                    }



                    // Translation dictionary for the template's language, passed to the population
                    // routines and, inside the repeater loop, rebuilt for each invoice before
                    // Helpers.Translate uses it on text cells.
                    Dictionary<string, string> dictionary = Helpers.CreateDictionary(reportTemplate.Language, companyID,false, true,false);

                    // Chooses how the template's tokens are filled. Because of ToUpper, any casing
                    // of the description selects CreateBoQExcel; otherwise IsExcelTokensUsed
                    // selects the token-based V2 routine, and every other template falls back to
                    // PopulateCellsFromInvoice. Only the first invoice is filled here, with the
                    // invoice count passed along.
                    if (reportTemplate.Description.ToUpper() == "JI CERTIFICATE")
                    {
                        ws = await CreateBoQExcel(p, ws, reportTemplate, firstInvoiceID, false, dictionary, signatureURL, invoiceIDs.Count, signatureText);
                    } else if (isUseTokensInExcel)
                    {

             

                        // The empty last argument is the group name; the sample report below
                        // passes each group's name in this position instead.
                        ws = await PopulateCellsFromInvoiceUsingTokensV2(p, ws, reportTemplate, firstInvoiceID, false, dictionary, signatureURL, invoiceIDs.Count, signatureText,"");
                    }
                    else
                    {
                        ws = PopulateCellsFromInvoice(p, ws, reportTemplate, firstInvoiceID, false, dictionary, signatureURL, invoiceIDs.Count, signatureText);
                    }

                    // A row-repeater template has a token row whose cells name the field shown in
                    // each column, and a data row that is copied once for each invoice whose logic
                    // matches.
                    if (reportTemplate.IsRowRepeater)
                    {
                        int conditionalLogicColumn = -1;
                        Dictionary<string, int> columnDictionary = new Dictionary<string, int>();
                        // The template has a row that contains tokens that will be used to build the columns
                        if (reportTemplate.TokenRow > 0)
                        {



                            // Builds a map from token text to column number, keeping only the
                            // leftmost column when a token appears twice. Example: token row cells
                            // A="DOC#", B="AQ-PROV.VALUE:QC", C="ConditionalLogic" give DOC#→1,
                            // AQ-PROV.VALUE:QC→2, ConditionalLogic→3, and conditionalLogicColumn
                            // becomes 3.
                            for (int i = 1; i <= maxColumns; i++)
                            {


                                if (ws.Cells[reportTemplate.TokenRow, i].Value != null)
                                {
                                    var field = ws.Cells[reportTemplate.TokenRow, i].Value.ToString().Trim();
                                    if (field != "")
                                    {
                                        if (!columnDictionary.ContainsKey(field))
                                        {
                                            columnDictionary.Add(field, i);
                                            // The conditional logic column is matched in any
                                            // casing. It also stays in columnDictionary, so it is
                                            // visited like any other field column when rows are
                                            // written.
                                            if (field.ToUpper() == "CONDITIONALLOGIC")
                                            {
                                                conditionalLogicColumn = i;
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // The second step is to lookup the rows. Rows can either have a conditional field (blank = always on) or will be calculated based on the field contents of that row.
                        Dictionary<int, string> rowsDictionary = new Dictionary<int, string>();


                        if (reportTemplate.DataRow > 0)
                        {

                            // With no conditional column, only the data row is a candidate, and
                            // its logic is the literal "true", which is passed to the evaluator
                            // like any other expression.
                            if (conditionalLogicColumn == -1)
                            {
                                rowsDictionary.Add(reportTemplate.DataRow, "true");
                            } else
                            {
                                // Scans from the data row down to row 99. Only rows with non-blank
                                // text in the logic column are added, each keyed by its row number
                                // with that text as its expression.
                                for (int i = reportTemplate.DataRow; i < 100; i++)
                                {
                                    if (ws.Cells[i, conditionalLogicColumn].Value != null)
                                    {
                                        var field = ws.Cells[i, conditionalLogicColumn].Value.ToString().Trim();
                                        if (field != "")
                                        {
                                            rowsDictionary.Add(i, field);

                                        }

                                    }


                                }
                            }
                        }

                        // Counts the rows inserted so far. Template rows are taken top-down, so
                        // row.Key + rowOffset is either the shifted template row or the last copy
                        // inserted under it, and each new row goes one below that. Example: with
                        // template rows 10 and 12 and two invoices true for both, the copies land
                        // at 11 and 12, row 12 moves to 14, and its copies land at 15 and 16.
                        int rowOffset = 0;
                        // For each candidate template row, every invoice is evaluated in list
                        // order, so the copies under one template row follow the order of
                        // invoiceIDs.
                        foreach (KeyValuePair<int, string> row in rowsDictionary)
                        {
                            int invoiceCounter = 0;

                            foreach (var invoiceID in invoiceIDs)
                            {
                                invoiceCounter++;

                                // The translation dictionary is rebuilt for every invoice and
                                // template row pair before the Helpers.Translate calls further
                                // down.
                                dictionary = Helpers.CreateDictionary(reportTemplate.Language, companyID,false, true,false);
                                var transactionDictionary = new Dictionary<string, object>();
                                var qualityControlDictionary = new Dictionary<string, object>();
                                // Loads the invoice's non-deleted transactions in display order.
                                // This one list feeds both the logic dictionaries and the cell
                                // values written below.
                                var transactions = await db.Transactions.Where(item => item.Invoice.InvoiceID == invoiceID && item.IsDeleted == false).OrderBy(item => item.DisplayOrder).ToListAsync();

                                if (transactions != null)
                                {
                                    foreach (var transaction in transactions)
                                    {
                                        decimal temp;
                                        if (transaction != null)
                                        {



                                            var billableItemCode = transaction.BillableItemCode;

                                            var description = ParseNull(transaction.Description);

                                            // The QC text is trimmed and then given a single
                                            // trailing space. Only the first transaction for each
                                            // billable item code is stored.
                                            var qc = ParseNull(transaction.QualityControl).Trim() + " ";

                                            if (!qualityControlDictionary.ContainsKey(billableItemCode))
                                            {
                                                qualityControlDictionary.Add(billableItemCode, qc);

                                            }


                                            var value = ParseNull(transaction.Value).Trim();

                                            // Values containing '+' or '-', or starting with "0",
                                            // are kept as strings, so "-5" and "0.25" stay text.
                                            // Other values that parse as decimal are stored as
                                            // numbers, and anything else is stored as text. As
                                            // with QC, the first transaction per code wins.
                                            if (value.Contains('+') || value.Contains('-') || value.IndexOf("0") == 0)
                                            {
                                                if (!transactionDictionary.ContainsKey(billableItemCode))
                                                {
                                                    transactionDictionary.Add(billableItemCode, value);
                                                }

                                            }
                                            else if (decimal.TryParse(value, out temp))
                                            {
                                                if (!transactionDictionary.ContainsKey(billableItemCode))
                                                {
                                                    transactionDictionary.Add(billableItemCode, temp);
                                                }

                                            }
                                            else
                                            {
                                                if (!transactionDictionary.ContainsKey(billableItemCode))
                                                {
                                                    transactionDictionary.Add(billableItemCode, value);
                                                }

                                            }

                                        }
                                    }
                                }


                                var isRowRepeated = false;
                                var logic = row.Value;
                                if (logic != null)
                                {
                                    // Evaluates the row's logic text against the transaction
                                    // values and QC texts collected above. The row is repeated
                                    // only when the result's text, upper-cased, equals "TRUE"; a
                                    // null result leaves it out.
                                    object result = DynamicExpresso.Evaluate(null, logic, transactionDictionary, qualityControlDictionary, null, null);

                                    if (result != null)
                                    {
                                        isRowRepeated = false;
                                        if (result.ToString().ToUpper() == "TRUE")
                                        {
                                            isRowRepeated = true;
                                        }
                                    }
                                }
                                if (isRowRepeated)
                                {

                                    // Position of the new row: one below the template row, or one
                                    // below the last copy already inserted for it, as traced at
                                    // rowOffset.
                                    int sectionRow = row.Key + rowOffset + 1;


                                    try
                                    { // Try to prevent the odd error I get
                                       

                                        // Inserts one empty row and copies styles from the row
                                        // named in the third argument. A failure here is only
                                        // logged, and the cell writes and the rowOffset increment
                                        // still run.
                                        ws.InsertRow(sectionRow, 1, row.Key + rowOffset);
                               
                                    }
                                    catch (Exception ex)
                                    {
                                        Helpers.Log("OOXML Error", ex.ToString());
                                    }




                                    foreach (KeyValuePair<string, int> item in columnDictionary)
                                    {
                                        var storedField = item.Key; // Token name is something like AQ-PROV.VALUE:QC
                                        int column = item.Value;
                                        // Parses tokens of the form SCHEMA.FIELD:QC. A suffix
                                        // after ':' equal to QC in any casing switches the value
                                        // to the QC text, and only the part after '.' is kept as
                                        // the field name. Example: "AQ-PROV.VALUE:QC" gives
                                        // storedField "VALUE" with showQC true, while "DOC#" stays
                                        // "DOC#".
                                        var splitQualityControl = storedField.Split(':');
                                        bool showQC = false;
                                        string imageReturn = "";

                                        if (splitQualityControl.Length == 2)
                                        {
                                            storedField = splitQualityControl[0];
                                            if (splitQualityControl[1].ToUpper() == "QC")
                                            {
                                                showQC = true;

                                            }

                                        }
                                        var splitSchema = storedField.Split('.');
                                        if (splitSchema.Length == 2)
                                        {
                                            storedField = splitSchema[1];

                                        }

                          

                                        // These fixed, case-sensitive field names take data from
                                        // the invoice, its Photo or its reports instead of its
                                        // transactions. Each branch reloads the invoice with its
                                        // own query and writes nothing when the invoice, Photo or
                                        // report is missing.
                                        if (storedField == "UID")
                                        {

                                            Entities.Invoice singleInvoice = await db.Invoices.FirstOrDefaultAsync(i => i.InvoiceID == invoiceID);

                                            if (singleInvoice != null)
                                            {

                                                if (singleInvoice.Photo != null)
                                                {
                                                    ws.Cells[sectionRow, column].Value = FormatNull(singleInvoice.Photo.UID);
                                                    // The hyperlink is built from the image path; new
                                                    // Uri throws on a null or malformed path, which ends
                                                    // the whole call in the outer catch.
                                                    ws.Cells[sectionRow, column].Hyperlink = new Uri(singleInvoice.Photo.ImagePath);
                                                }
                                            }

                                        }
                                        else if (storedField == "REPORT")
                                        {


                                            Entities.Invoice singleInvoice = await db.Invoices.FirstOrDefaultAsync(i => i.InvoiceID == invoiceID);

                                            if (singleInvoice != null)
                                            {
                                                // Takes only the newest non-deleted report by
                                                // CreatedAt. Its description becomes the cell text,
                                                // linked to the report's path.
                                                List<Report> reports = await db.Reports.Where(r => r.Invoice.InvoiceID == singleInvoice.InvoiceID && !r.IsDeleted).OrderByDescending(o => o.CreatedAt).Take(1).ToListAsync();
                                                if (reports.Count > 0)
                                                {



                                                    ws.Cells[sectionRow, column].Value = FormatNull(reports[0].Description);
                                                    ws.Cells[sectionRow, column].Hyperlink = new Uri(reports[0].Path);
                                                }
                                            }


                                        }
                                        else if (storedField == "DOC#")
                                        {

                                            Entities.Invoice singleInvoice = await db.Invoices.FirstOrDefaultAsync(i => i.InvoiceID == invoiceID);

                                            if (singleInvoice != null)
                                            {

                                                ws.Cells[sectionRow, column].Value = FormatNull(singleInvoice.InvoiceNumber);

                                            }

                                        }
                                        else if (storedField == "GEOLOCATION")
                                        {
                                            Entities.Invoice singleInvoice = await db.Invoices.FirstOrDefaultAsync(i => i.InvoiceID == invoiceID);
                                            if (singleInvoice != null)
                                            {
                                                if (singleInvoice.Photo != null)
                                                {
                                                    ws.Cells[sectionRow, column].Value = FormatNull(singleInvoice.Photo.LocationMarker);
                                                }
                                            }



                                        }
                                        else if (storedField == "CATEGORY")
                                        {
                                            Entities.Invoice singleInvoice = await db.Invoices.FirstOrDefaultAsync(i => i.InvoiceID == invoiceID);
                                            if (singleInvoice != null)
                                            {
                                                if (singleInvoice.Photo != null)
                                                {
                                                    ws.Cells[sectionRow, column].Value = FormatNull(singleInvoice.Photo.Category);
                                                }
                                            }

                                        }
                                        else if (storedField == "CAUSE")
                                        {

                                            Entities.Invoice singleInvoice = await db.Invoices.FirstOrDefaultAsync(i => i.InvoiceID == invoiceID);
                                            if (singleInvoice != null)
                                            {
                                                if (singleInvoice.Photo != null)
                                                {
                                                    ws.Cells[sectionRow, column].Value = FormatNull(singleInvoice.Photo.Cause);
                                                }
                                            }

                                        }
                                        else if (storedField == "DESCRIPTION")
                                        {

                                            Entities.Invoice singleInvoice = await db.Invoices.FirstOrDefaultAsync(i => i.InvoiceID == invoiceID);
                                            if (singleInvoice != null)
                                            {
                                                if (singleInvoice.Photo != null)
                                                {
                                                    ws.Cells[sectionRow, column].Value = FormatNull(singleInvoice.Photo.Description);
                                                }
                                            }

                                        }
                                        else
                                        { // Everything else is dictionary driven
                                            // Every transaction of the invoice is visited, and
                                            // each match overwrites the cell. When several
                                            // transactions match, the last one in display order
                                            // stays, unlike the logic dictionaries, where the
                                            // first one wins.
                                            foreach (var transaction in transactions)
                                            {

                                                if (storedField == "CODE")
                                                {
                                                    ws.Cells[sectionRow, column].Value = FormatNull(transaction.BillableItemCode);

                                                }
                                                else if (storedField == "DESCRIPTION")
                                                {
                                                    ws.Cells[sectionRow, column].Value = FormatNull(transaction.Description);
                                                }
                                                else if (transaction.BillableItemCode == storedField)
                                                {
                                                    decimal tempDecimal;

                                                    var transactionValue = "";
                                                    if (showQC)
                                                    {
                                                        transactionValue = FormatNull(transaction.QualityControl);
                                                    }
                                                    else
                                                    {
                                                        transactionValue = FormatNull(transaction.Value);
                                                    }


                                                    // Same rules as for the logic dictionary. Signed or
                                                    // leading-zero text is translated and written as
                                                    // text, while plain numbers are written as decimals
                                                    // so Excel treats them as numbers. Example: "0.5" is
                                                    // written as translated text and "12.5" as the
                                                    // number 12.5. Empty values fall through every
                                                    // branch and write nothing.
                                                    if (transactionValue.Contains('+') || transactionValue.Contains('-') || transactionValue.IndexOf("0") == 0)
                                                    {
                                                        if (transactionValue != "")
                                                        {
                                                            string tempStringValue = Helpers.Translate(transactionValue, dictionary);

                                                            ws.Cells[sectionRow, column].Value = tempStringValue; ;
                                                        }
                                                    }
                                                    else if (decimal.TryParse(transactionValue, out tempDecimal))
                                                    {

                                                        ws.Cells[sectionRow, column].Value = tempDecimal;
                                                    }
                                                    else
                                                    {
                                                        if (transactionValue != "")
                                                        {
                                                            // For photo inputs, the cell comes from the snapshot
                                                            // of this invoice's photo for this billable item,
                                                            // and imageReturn selects which snapshot field is
                                                            // written. The UID and ID cases also link to the
                                                            // image.
                                                            if (ParseNull(transaction.InputType).ToUpper() == "PHOTO")
                                                            {
                                                                Photo photo = transaction.Invoice.Photo;
                                                                long billableItemID = transaction.BillableItem.BillableItemID;

                                                                // A synchronous query inside the async method; a
                                                                // missing photo or snapshot writes nothing.
                                                                Snapshot snapshot = photo == null ? null : db.Snapshots.FirstOrDefault(s => s.Photo.PhotoID == photo.PhotoID && s.BillableItem.BillableItemID == billableItemID);
                                                                if (snapshot != null)
                                                                {
                                                                    if (imageReturn.ToUpper() == "UID")
                                                                    {
                                                                        ws.Cells[sectionRow, column].Value = FormatNull(snapshot.UID);
                                                                        ws.Cells[sectionRow, column].Hyperlink = new Uri(snapshot.ImagePath);
                                                                    }
                                                                    else if (imageReturn.ToUpper() == "COMPASSDIRECTION")
                                                                    {
                                                                        ws.Cells[sectionRow, column].Value = FormatNull(snapshot.CompassDirection);
                                                                    }
                                                                    else if (imageReturn.ToUpper() == "ID")
                                                                    {
                                                                        ws.Cells[sectionRow, column].Value = FormatNull(snapshot.SnapshotID);
                                                                        ws.Cells[sectionRow, column].Hyperlink = new Uri(snapshot.ImagePath);
                                                                    }

                                                                }
                                                            }
                                                            else
                                                            {
                                                                string transactionValueFormatted = Helpers.Translate(transactionValue, dictionary);
                                                                ws.Cells[sectionRow, column].Value = transactionValueFormatted;

                                                            }
                                                        }
                                                    }

                                                }
                                            }

                                        }

                                    }


                                    // Incremented only when a row was inserted, so an invoice
                                    // whose logic is false leaves the later row positions
                                    // unchanged.
                                    rowOffset++;
                                }

                            }



                        }

                    }

 

                    var tempFolder = Path.GetTempPath();
                    // Example: with a friendly prefix "ABC", the file is the temp folder plus
                    // "ABC-" plus the 32-digit GUID plus ".xlsx".
                    outputFile = tempFolder + friendlyPrefix + "-" + guid + ".xlsx";
                    FileInfo excelFile = new FileInfo(outputFile);
                    p.SaveAs(excelFile);


                    // On a local PC the temp path itself is returned and the file stays there.
                    // Otherwise the saved bytes are uploaded to the "report" container under the
                    // invoice's blob folder, and the upload's return value goes back to the
                    // caller.
                    if (isLocalPC)
                    {
                        return outputFile;
                    }
                    else
                    {
                        var bytes = File.ReadAllBytes(outputFile);
                        return await BLOB.UploadFromByteArrayAsync(new BLOB.FilePayload { Container = "report", FileName = outputFile, Folder = blobFolder, Source = bytes, ReportType = ReportType.Group_LabReport });

                    }

                }
            }

            return "Error: No documents selected";

        }
        catch (Exception errorX)
        {
            // EPPlus errors are detected by the library name appearing anywhere in the exception
            // text, including the stack trace, and only the message is returned for them. Every
            // other error returns the full exception text.
            if (errorX.ToString().Contains("EPPlus"))
            {
                return "Error: EPPlus Exception. " + errorX.Message;
            }
            else
            {
                return "Error: " + errorX.ToString();
            }


        }
    }

    #endregion
    #region ConvertExcelToOOXML_Sample
    /// <summary>
    /// Returns null when the template does not use Excel tokens, when the list is empty, or on any
    /// exception, which is logged. Returns an empty string when the template has no sample number
    /// code, and otherwise the temp path or the upload result, as in the full report.
    /// </summary>
    public static async Task<string> CreateOOXMLDocumentSample(List<long> invoiceIDs, bool isLocalPC, bool isDebug, string reportTemplateGUID, long companyID, string signatureURL, string signatureText, bool useExcelTokens)
    {
        // Function that generates sample report templates (if the template has a sample number code). It creates a page per group (ie Sample ID)

        try
        {
            if (invoiceIDs.Count > 0)
            {
                DatabaseContext db = new DatabaseContext();
                long firstInvoiceID = invoiceIDs[0];
                Entities.Invoice firstInvoice = await db.Invoices.FindAsync(firstInvoiceID);
                string outputFile = "";

                string friendlyPrefix = await Clients.CreateFriendlyFilePrefixAsync(firstInvoice.InvoiceID);
                string blobFolder = await Clients.CreateBLOBFolderName(firstInvoice.InvoiceID);




                ReportTemplate reportTemplate = await db.ReportTemplates.FirstOrDefaultAsync(r => r.GUID == reportTemplateGUID && r.Company.CompanyID == companyID);


                if (!reportTemplate.IsExcelTokensUsed)
                {
                    // Sample reports need a token-based template; any other template returns
                    // before the template file is created.
                    return null;
                }

                // Same value as firstInvoiceID: both are the first entry of the list.
                long invoiceID = invoiceIDs.First();

                // Templates without a sample number code produce no workbook, and outputFile is
                // still the empty string at this point.
                if (FormatNull(reportTemplate.SampleNumberCode) == "")
                {

                    return outputFile;
                }


                // Groups are the distinct group names of the first invoice's non-deleted FFN or
                // SAMPID transactions for this company, leaving out the SampleTemplate group. Each
                // group becomes one worksheet named after it, and an empty result leaves only the
                // first sheet.
                List<string> groups = await db.Transactions.Where(t => t.Company.CompanyID == companyID && t.Invoice.InvoiceID == invoiceID && t.IsDeleted == false && (t.BillableItemCode == "FFN" || t.BillableItemCode == "SAMPID") && t.Group != "SampleTemplate").Select(s => s.Group).Distinct().ToListAsync();

                if (groups == null)
                {
                    return outputFile;
                }

                FileInfo fi;
                fi = new FileInfo(Helpers.CreateFileFromReportTemplateBLOB(reportTemplate));
                var guid = Guid.NewGuid().ToString("N");



                using (ExcelPackage p = new ExcelPackage(fi))
                {
                    p.Compatibility.IsWorksheets1Based = true;
                    // The second worksheet is copied per group/SampleID

                    Dictionary<string, string> dictionary = Helpers.CreateDictionary(reportTemplate.Language, companyID,false, true,false);

                    // Worksheet 1 is filled once from the first invoice with no group name, after
                    // its named ranges are stripped in the same way as in the full report.
                    ExcelWorksheet tempWs = p.Workbook.Worksheets[1];

                    // Remove named ranges
                    var namesList = new List<string>();

                    foreach (var name in tempWs.Names)
                    {
                        if (name != null)
                        {
                            // Avoid sheetname removed warning
                            namesList.Add(name.Name);
                        }

                    }

                    foreach (var name in namesList)
                    {
                        tempWs.Names.Remove(name);
                        Helpers.Log("OOXML", "Sheet name removed '" + name + "'");
                    }


                    tempWs = await PopulateCellsFromInvoiceUsingTokensV2(p, tempWs, reportTemplate, firstInvoiceID, false, dictionary, signatureURL, invoiceIDs.Count, signatureText,"");
                    // Saves into the template file that was opened above; this is repeated after
                    // each group sheet is filled.
                    p.Save();


                    foreach (var group in groups)
                    {
                        // Read by index on each pass. The copies are added after the existing
                        // sheets, so index 2 keeps pointing at the pattern sheet.
                        ExcelWorksheet wsTemplate = p.Workbook.Worksheets[2];
                        // Creates a new sheet named after the group, copied from the pattern
                        // sheet, whose named ranges are then stripped as on sheet 1.
                        ExcelWorksheet newws = p.Workbook.Worksheets.Copy(wsTemplate.Name, group);
                        
                        List<string> tempNamesList = new List<string>();

                        foreach (var name in newws.Names)
                        {
                            if (name != null)
                            {
                                // Avoid sheetname removed warning
                                tempNamesList.Add(name.Name);
                            }

                        }

                        foreach (var name in tempNamesList)
                        {
                            newws.Names.Remove(name);
                            Helpers.Log("OOXML", "Sheet name removed '" + name + "'");
                        }


                        // Same fill as the first sheet, except that the group name is passed as
                        // the last argument.
                        newws = await PopulateCellsFromInvoiceUsingTokensV2(p, newws, reportTemplate, firstInvoiceID, false, dictionary, signatureURL, invoiceIDs.Count, signatureText, group);
                        p.Save();

                    }
                    // Removes the pattern sheet once all the copies exist, so the saved workbook
                    // holds the first sheet followed by one sheet per group.
                    p.Workbook.Worksheets.Delete(2);
                    var tempFolder = Path.GetTempPath();
                    outputFile = tempFolder + friendlyPrefix + "-" + guid + ".xlsx";
                    FileInfo excelFile = new FileInfo(outputFile);
                    // SaveAs writes to a new temp path, separate from the template file that
                    // p.Save updated.
                    p.SaveAs(excelFile);

                    // As in the full report: the local path is returned on a PC, and the upload
                    // result otherwise.
                    if (isLocalPC)
                    {
                        return outputFile;
                    }
                    else
                    {
                        var bytes = File.ReadAllBytes(outputFile);
                        return await BLOB.UploadFromByteArrayAsync(new BLOB.FilePayload { Container = "report", FileName = outputFile, Folder = blobFolder, Source = bytes, ReportType = ReportType.Group_LabReport });

                    }
                }
            }

            return null;
        }
        catch (Exception error)
        {
            Helpers.Log("CreateOOXMLDocumentSample", error.ToString());
            return null;
        }


    }
    #endregion
    /// <summary>
    /// Opens the workbook at fullPath, deletes the sheet at the 1-based sheetNumber, and saves the
    /// result as DataOnly-&lt;guid&gt;.xlsx in the temp folder, returning that path. The source
    /// file is not written to, and there is no exception handling here, so errors reach the caller.
    /// </summary>
    public static string RemoveWorksheet(string fullPath, int sheetNumber)
    {

                FileInfo fi = new FileInfo(fullPath);
                var guid = Guid.NewGuid().ToString("N");



                var tempFolder = Path.GetTempPath();
                string outputFile = tempFolder + "DataOnly-" + guid + ".xlsx";


        using (ExcelPackage p = new ExcelPackage(fi))
                {

                    // Must be set before Delete, so that sheetNumber 1 means the first sheet.
                    p.Compatibility.IsWorksheets1Based = true;

                    // Remove the sheet
                    p.Workbook.Worksheets.Delete(sheetNumber);

                    FileInfo excelFile = new FileInfo(outputFile);
                    p.SaveAs(excelFile);

                }
                return outputFile;

 

    }
}
}
