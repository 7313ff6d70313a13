/*
 * Builds an .xlsx report for one or more invoices from a stored Excel report template, then either
 * uploads it to blob storage or returns its local path. The first worksheet is filled from the
 * first invoice by one of several population routines, chosen by the template's description, token
 * flag and system code. For row-repeater templates, header tokens in TokenRow are mapped to column
 * numbers. A new row is then inserted for every invoice under each data row whose conditional
 * expression passes, or one row per sample group. Afterwards the workbook is recalculated,
 * leftover tokens are blanked and the file is saved; failures come back as strings starting with
 * "Error:".
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Drawing.Imaging;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Linq;
using DynamicExpresso;
using OfficeOpenXml;
using Brimemex.Core.Entities;
using static System.Net.Mime.MediaTypeNames;
using OfficeOpenXml.ConditionalFormatting;
using System.Web;
using Brimemex.Core.Forms;

namespace Brimemex.Core.Classes
{
    public static partial class ExcelInterop
    {
        /// <summary>
        /// Returns the blob upload's result, the local temp path, or an "Error: ..." string, so
        /// callers must inspect the returned text because no exception leaves this method. The
        /// template is found only when reportTemplateGUID and companyID match the same record.
        /// Whether tokens are used is decided by the template's own IsExcelTokensUsed flag.
        /// </summary>
        public static async Task<String> CreateOOXMLDocumentV2(List<long> invoiceIDs, Boolean isLocalPC, Boolean isDebug, string reportTemplateGUID, long companyID, string signatureURL, string signatureText, Boolean useExcelTokens)
        {
            // Every failure in the block is caught by the handler at the end, whether it comes
            // from the database, the template, EPPlus or the upload. Each one is turned into a
            // returned error string, and when isDebug is set it is first shown in a message box.
            try
            {
                // Upper bound on the columns scanned in TokenRow when mapping header tokens. A
                // token placed in column 201 or beyond is never mapped, so no data is ever written
                // under it.
                int maxColumns = 200;
                //maxColumns Excel Range
                //Original 16,384

                if (invoiceIDs.Count > 0)
                {
                    //db
                    DatabaseContext db = new DatabaseContext();

                    //variables

                    //data from Invoice
                    long firstInvoiceID = invoiceIDs[0];
                    // The first invoice supplies the file name prefix, the blob folder and the
                    // data for the non-repeating part of the sheet. The other invoice IDs are used
                    // only by the row repeater below, while the population routines receive just
                    // their count.
                    Entities.Invoice firstInvoice = await db.Invoices.FindAsync(firstInvoiceID);
                    // Assigned just before saving; it holds the temp path that is then uploaded or
                    // returned.
                    string fullFilePath = "";

                    // Both the prefix and the folder are derived from the first invoice, so a
                    // report covering several invoices is named and stored under that invoice
                    // alone.
                    string friendlyPrefix = await Clients.CreateFriendlyFilePrefixAsync(firstInvoice.InvoiceID);
                    // The folder name is computed here, before the workbook is opened, and is only
                    // used when the file is uploaded.
                    string blobFolder = await Clients.CreateBLOBFolderName(firstInvoice.InvoiceID);

                    //Get Report Template information
                    ReportTemplate reportTemplate = await db.ReportTemplates.FirstOrDefaultAsync(r => r.GUID == reportTemplateGUID && r.Company.CompanyID == companyID);
                    // Only this flag from the template record decides between the token routines
                    // and the plain PopulateCellsFromInvoice route.
                    Boolean isExcelTokensUsed = reportTemplate.IsExcelTokensUsed;

                    //Template File Information
                    FileInfo templateFile = new FileInfo(Helpers.CreateFileFromReportTemplateBLOB(reportTemplate));

                    //Target File information
                    string guid = Guid.NewGuid().ToString("N");

                    //developer options, with check for not null
                    int developerLineNumber = -1;
                    // Developer holds optional JSON text. A FormatRow property is copied into
                    // developerLineNumber only when its text parses as an integer; in every other
                    // case, including a null column or missing property, the value stays -1.
                    if (reportTemplate.Developer != null)
                    {
                        // Deserialised as dynamic, so a missing FormatRow property reads as null
                        // instead of failing the whole report.
                        dynamic developer = JsonConvert.DeserializeObject(reportTemplate.Developer);
                        if (developer != null && developer.FormatRow != null && int.TryParse(developer.FormatRow.ToString(), out developerLineNumber))
                        {
                            developerLineNumber = developer.FormatRow;
                        }
                    }

                    //open template and assign cells
                    // The package is opened on the temporary template copy and disposed when the
                    // block ends, after the save and upload.
                    using (ExcelPackage p = new ExcelPackage(templateFile))
                    {
                        //set compatibility
                        p.Compatibility.IsWorksheets1Based = true;

                        // Open the first sheet from the workbook (and suppose it is the one to write to)
                        ExcelWorksheet ws = p.Workbook.Worksheets[1];

                        //Named Range Cleanup
                        List<string> sheetNames = new List<string>();

                        // The names are first copied into a list and removed in a second loop, so
                        // the Names collection is not changed while it is being enumerated. Every
                        // sheet-scoped named range on the first worksheet is removed before any
                        // data is written.
                        foreach (var name in ws.Names)
                        {
                            if (name != null)
                            {
                                sheetNames.Add(name.Name);
                            }
                        }

                        foreach (var name in sheetNames)
                        {
                            //Remove the named ranges
                            ws.Names.Remove(name);
                            // Each removal is logged under the OOXML category, which helps to
                            // trace templates whose ranges disappear.
                            Helpers.Log("OOXML", $"Sheet name removed '{name}'");
                        }

                        // This is the translation dictionary for the template's language.
                        // Helpers.Translate uses it to replace stored values before they are
                        // written. The repeater loop recreates it with the same arguments for each
                        // invoice.
                        Dictionary<string, string> dictionary = Helpers.CreateDictionary((byte)reportTemplate.Language, companyID, false, true);

                        //JI Certificate
                        if (reportTemplate.Description.ToUpper() == "JI CERTIFICATE")
                        {
                            // A description of JI CERTIFICATE, compared without regard to case,
                            // overrides every other route, including the token flag and the system
                            // code.
                            Helpers.Log("OOXML", "JI Certificate Process Started");

                            // Each population routine receives the package and the current sheet
                            // and returns the worksheet to carry on with. That is why ws is
                            // reassigned from the result every time.
                            ws = await CreateBoQExcel(p, ws, reportTemplate, firstInvoiceID, false, dictionary, signatureURL, invoiceIDs.Count, signatureText);
                        }
                        else
                        {
                            if (isExcelTokensUsed)
                            {
                                // With tokens enabled, only the system codes v2 and v5 trigger
                                // population. Any other code leaves the header part of the sheet
                                // unfilled, although the row repeater below still runs.
                                Helpers.Log("OOXML", $"Using Excel Tokens with Report Template '{reportTemplate.Description}' and First Invoice ID {firstInvoiceID}");

                                //Populate cells of first worksheet (need to be expanded into the other worksheets)
                                if (reportTemplate.SystemCode == "v2")
                                {
                                    // Both token versions receive the same arguments, including an
                                    // empty final string.
                                    ws = await PopulateCellsFromInvoiceUsingTokensV2(p, ws, reportTemplate, firstInvoiceID, false, dictionary, signatureURL, invoiceIDs.Count, signatureText, "");
                                }
                                else if (reportTemplate.SystemCode == "v5")
                                {
                                    ws = await PopulateCellsFromInvoiceUsingTokensV5(p, ws, reportTemplate, firstInvoiceID, false, dictionary, signatureURL, invoiceIDs.Count, signatureText, "");
                                }
                            }
                            else
                            {
                                // The plain route is called synchronously, unlike the two token
                                // routines.
                                Helpers.Log("OOXML", $"Not Using Excel Tokens");

                                ws = PopulateCellsFromInvoice(p, ws, reportTemplate, firstInvoiceID, false, dictionary, signatureURL, invoiceIDs.Count, signatureText);
                            }
                        }

                        //Transposed Table
                        if (reportTemplate.IsRowRepeater)
                        {
                            //The ConditionalLogic section is a column that specifies the conditional logic to determine if a row can render
                            //perform column resolution
                            int conditionalLogicColumnNumber = -1;
                            //Excel cell range is limited to 16,384, so it's a value between 1 and 16,384
                            Dictionary<string, int> columnDictionary = new Dictionary<string, int>();

                            // Row-repeater templates hold column tokens in TokenRow. Each
                            // non-blank header in columns 1 to maxColumns is mapped to its column
                            // number, and a repeated header keeps its first column. If TokenRow is
                            // zero or less, no columns are mapped and the inserted rows stay
                            // empty.
                            if (reportTemplate.TokenRow > 0)
                            {
                                for (int i = 1; i <= maxColumns; i++)
                                {
                                    // A cell with no value is skipped before its text is read, so
                                    // a gap between header tokens does not stop the scan.
                                    if (ws.Cells[reportTemplate.TokenRow, i].Value != null)
                                    {
                                        //Parse header value
                                        string headerValue = ws.Cells[reportTemplate.TokenRow, i].Value.ToString();
                                        //If the column isn't blank and the key doesn't already exist, add the key and value
                                        if (headerValue.Trim() != "" && !columnDictionary.ContainsKey(headerValue))
                                        {
                                            // Keys keep the raw header text, including any
                                            // (format), :field or prefix part. The writing loop
                                            // below parses those parts again for every rendered
                                            // row.
                                            columnDictionary.Add(headerValue, i);
                                            // A header reading CONDITIONALLOGIC, in any case,
                                            // marks the column that holds the per-row render
                                            // expressions. The header itself is also kept in
                                            // columnDictionary.
                                            if (headerValue.ToUpper() == "CONDITIONALLOGIC")
                                            {
                                                conditionalLogicColumnNumber = i;
                                                Helpers.Log("OOXML", $"Conditional Logic column set at {conditionalLogicColumnNumber}");
                                            }
                                        }
                                    }
                                }
                            }

                            //Create "Check Dictionary" to validate if a row should be rendered or not
                            Dictionary<int, string> checkRows = new Dictionary<int, string>();

                            // checkRows maps each data row number to its render expression.
                            // Without a ConditionalLogic column, DataRow alone is used with the
                            // expression "true". With one, every row from DataRow to 99 whose cell
                            // in that column is non-blank becomes an entry, and entries are added
                            // in ascending row order. If DataRow is zero or less, nothing is
                            // rendered.
                            if (reportTemplate.DataRow > 0)
                            {
                                if (conditionalLogicColumnNumber == -1)
                                {
                                    checkRows.Add(reportTemplate.DataRow, "true");
                                }
                                else
                                {
                                    for (int r = reportTemplate.DataRow; r < 100; r++)
                                    {
                                        if (ws.Cells[r, conditionalLogicColumnNumber].Value != null)
                                        {
                                            // The trimmed cell text is the expression itself; it
                                            // is evaluated once per invoice against that invoice's
                                            // transactions.
                                            string cellValue = ws.Cells[r, conditionalLogicColumnNumber].Value.ToString().Trim();
                                            if (cellValue != "")
                                            {
                                                checkRows.Add(r, cellValue);
                                            }
                                        }
                                    }
                                }
                            }

                            //Cleanup and Set Data
                            //left loop for each row, right loop for all tokens
                            int rowOffset = 0;
                            // The outer loop walks the check rows and the inner loop walks the
                            // invoices, so every invoice is handled under the first check row
                            // before the second check row starts. rowOffset counts the rows
                            // inserted so far across all iterations, because each insert pushes
                            // the later template rows down.
                            foreach (KeyValuePair<int, string> entry in checkRows)
                            {
                                int invoiceCounter = 0;

                                foreach (long invoiceID in invoiceIDs)
                                {
                                    invoiceCounter++;
                                    // The dictionary is rebuilt for each invoice with the same
                                    // arguments as before, so each invoice starts from the same
                                    // translation dictionary.
                                    dictionary = Helpers.CreateDictionary((byte)reportTemplate.Language, companyID, false, true);
                                    //variables
                                    Dictionary<string, object> transactionDictionary = new Dictionary<string, object>();
                                    // Quality-control text per billable code. It is passed to the
                                    // expression evaluator together with the values.
                                    Dictionary<string, object> qualityControlDictionary = new Dictionary<string, object>();
                                    // Input type per billable code, used later to recognise date
                                    // and time items when a column has a format.
                                    Dictionary<string, object> typeDictionary = new Dictionary<string, object>();

                                    //Used for DynamicExpresso
                                    Dictionary<string, Dictionary<string, object>> samplesDict = new Dictionary<string, Dictionary<string, object>>();

                                    //Sample Number
                                    //there are two different configurations
                                    //1. this works for reports that have a duplicate template
                                    //  Add rows for specific company report template (count = number of rows per sample)
                                    //  input data in excel data cells
                                    //  add a row below containing: priority, prev, region, date, samplenum
                                    //2. for pages like chain of custody that have a header
                                    //  Address
                                    //  Samples (Multiple Rows)
                                    //  
                                    //  Samples setup
                                    //  Sample Number(Multiple Rows)
                                    //Added Optional Code Value
                                    if (FormatNull(reportTemplate.SampleNumberCode) != "")
                                    {
                                        // Sample mode applies when the template has a
                                        // SampleNumberCode. The sample groups are the distinct
                                        // Group values of this company's undeleted FFN or SAMPID
                                        // transactions on the invoice, excluding the
                                        // SampleTemplate group. No conditional expression is
                                        // evaluated here, and the branch runs once for each pair
                                        // of check row and invoice.
                                        var sampleNumbers = await db.Transactions.Where(t =>
                                            t.Company.CompanyID == companyID &&
                                            t.Invoice.InvoiceID == invoiceID &&
                                            t.IsDeleted == false &&
                                            (t.BillableItemCode == "FFN" || t.BillableItemCode == "SAMPID") &&
                                            t.Group != "SampleTemplate"
                                            ).Select(s => s.Group).Distinct().ToListAsync();

                                        if (sampleNumbers != null)
                                        {
                                            Dictionary<string, object> sampleDict;
                                            foreach (string group in sampleNumbers)
                                            {
                                                sampleDict = new Dictionary<string, object>();

                                                // All undeleted transactions of the group are
                                                // loaded. For each billable code, the first one with
                                                // a non-blank value is kept, so later duplicates of
                                                // that code are ignored.
                                                List<Transaction> transactionSamples = await db.Transactions.Where(t =>
                                                    t.Company.CompanyID == companyID &&
                                                    t.Invoice.InvoiceID == invoiceID &&
                                                    t.IsDeleted == false &&
                                                    t.Group == group).ToListAsync();

                                                if (transactionSamples != null)
                                                {
                                                    foreach (Transaction ts in transactionSamples)
                                                    {
                                                        if (FormatNull(ts.Value) != "")
                                                        {
                                                            string transactionCode = ts.BillableItemCode;
                                                            string transactionValue = ts.Value;
                                                            if (!sampleDict.ContainsKey(transactionCode))
                                                            {
                                                                sampleDict.Add(transactionCode, transactionValue);
                                                            }
                                                        }
                                                    }
                                                    // A group is added even when none of its values is
                                                    // non-blank, and it still produces an inserted row
                                                    // with no cells set.
                                                    samplesDict.Add(group, sampleDict);
                                                }
                                            }

                                            // Rows are inserted at DataRow + rowTracker with
                                            // styles copied from TokenRow, so one invoice's
                                            // samples appear in group order from DataRow downward.
                                            // rowTracker restarts at zero for each invoice, so a
                                            // later invoice's rows are inserted at DataRow, above
                                            // the rows already written.
                                            int rowTracker = 0;
                                            foreach (KeyValuePair<string, Dictionary<string, object>> entrySample in samplesDict)
                                            {
                                                int newRow = reportTemplate.DataRow + rowTracker;
                                                ws.InsertRow(newRow, 1, reportTemplate.TokenRow);

                                                //get values
                                                string sampleNumKey = entrySample.Key;
                                                sampleDict = entrySample.Value;
                                                // Limits are keyed by billable code and looked up
                                                // once per sample group, before that group's values
                                                // are written.
                                                Dictionary<string, string> limits = await GetBillableItemLimits(firstInvoiceID, sampleNumKey);

                                                foreach (KeyValuePair<string, object> entryTransaction in sampleDict)
                                                {
                                                    string transactionKey = entryTransaction.Key;
                                                    string transactionValue = entryTransaction.Value.ToString();

                                                    // Each kept code is compared with the raw header
                                                    // text. In sample mode, a header carrying a
                                                    // (format), :field or prefix part never matches any
                                                    // code.
                                                    foreach (KeyValuePair<string, int> entryColumn in columnDictionary)
                                                    {
                                                        string key = entryColumn.Key;
                                                        int columnNumber = entryColumn.Value;
                                                        if (key == transactionKey)
                                                        {
                                                            decimal output = 0;
                                                            if (decimal.TryParse(transactionValue, out output))
                                                            {
                                                                // For a value that parses as a decimal, a code with
                                                                // a limit entry gets the limit text instead of the
                                                                // number. For example, "12.50" with no limit is
                                                                // written as the decimal 12.50, while "ND" fails the
                                                                // parse and is written as text.
                                                                if (limits.ContainsKey(key))
                                                                {
                                                                    ws.Cells[newRow, columnNumber].Value = limits[key];
                                                                }
                                                                else
                                                                {
                                                                    ws.Cells[newRow, columnNumber].Value = output;
                                                                }
                                                            }
                                                            else
                                                            {
                                                                ws.Cells[newRow, columnNumber].Value = FormatNull(transactionValue);
                                                            }
                                                        }
                                                    }
                                                }

                                                rowTracker++;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        //Build the dictionaries
                                        List<Transaction> transactions = await db.Transactions.Where(item => item.Invoice.InvoiceID == invoiceID && item.IsDeleted == false).OrderBy(item => item.DisplayOrder).ToListAsync();
                                        // Outside sample mode, the invoice's undeleted
                                        // transactions are read in DisplayOrder. For each billable
                                        // code, only the first transaction in that order fills the
                                        // type, QC and value dictionaries.
                                        if (transactions != null)
                                        {
                                            foreach (Transaction transaction in transactions)
                                            {
                                                decimal outputNum = 0;
                                                if (transaction != null)
                                                {
                                                    string code = transaction.BillableItemCode;
                                                    string description = ParseNull(transaction.Description);
                                                    string qc = ParseNull(transaction.QualityControl);
                                                    string iT = ParseNull(transaction.InputType);

                                                    //Type Dictionary
                                                    if (!typeDictionary.ContainsKey(code))
                                                    {
                                                        // Input types are stored per code for the date check
                                                        // in the writing loop below.
                                                        typeDictionary.Add(code, iT);
                                                    }

                                                    //QC Dictionary
                                                    string qcText = qc.Trim() + " ";
                                                    // QC text is trimmed and given one trailing space
                                                    // before it is stored, so an empty QC becomes a
                                                    // single space.
                                                    if (!qualityControlDictionary.ContainsKey(code))
                                                    {
                                                        qualityControlDictionary.Add(code, qcText);
                                                    }

                                                    //Transaction Dictionary
                                                    string transactionValueText = ParseNull(transaction.Value).Trim();

                                                    //if -then don't parse value number
                                                    if (transactionValueText.Contains('+') || transactionValueText.Contains('-') || (transactionValueText.Length > 2 && transactionValueText.IndexOf("0") == 0))
                                                    {
                                                        // Values that contain + or -, or that are longer
                                                        // than two characters and start with 0, are stored
                                                        // as text so they keep their exact form. For
                                                        // example, "007", "-5" and "1-2" stay strings,
                                                        // "12.5" becomes the decimal 12.5, and "07" becomes
                                                        // 7.
                                                        if (!transactionDictionary.ContainsKey(code))
                                                        {
                                                            transactionDictionary.Add(code, transactionValueText);
                                                        }
                                                    }
                                                    else if (decimal.TryParse(transactionValueText, out outputNum))
                                                    {
                                                        if (!transactionDictionary.ContainsKey(code))
                                                        {
                                                            // Numeric values are stored as decimals, so the
                                                            // conditional expression sees them as numbers, not
                                                            // strings.
                                                            transactionDictionary.Add(code, outputNum);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        if (!transactionDictionary.ContainsKey(code))
                                                        {
                                                            // Any other text is stored with its line breaks
                                                            // turned into spaces.
                                                            transactionDictionary.Add(code, transactionValueText.Replace("\n", " ").Replace("\r\n", " "));
                                                        }
                                                    }
                                                }
                                            }
                                        }

                                        // This starts as false, so a null expression, a null
                                        // result or any result other than TRUE skips the invoice
                                        // for this check row.
                                        bool conditionalRender = false;

                                        //DynamicExpresso
                                        string output = entry.Value;
                                        if (output != null)
                                        {
                                            // The expression from the ConditionalLogic cell, or
                                            // the literal "true", is evaluated against the
                                            // code-to-value and code-to-QC dictionaries just built
                                            // for this invoice.
                                            object dynamicOutput = DynamicExpresso.Evaluate(null, output, transactionDictionary, qualityControlDictionary);
                                            if (dynamicOutput != null)
                                            {
                                                conditionalRender = false;
                                                // The result is compared by its text without regard
                                                // to case, so a boolean true and the string "true"
                                                // both render the row.
                                                if (dynamicOutput.ToString().ToUpper() == "TRUE")
                                                {
                                                    conditionalRender = true;
                                                }
                                            }
                                        }

                                        //Determines if the row repeater logic has passed
                                        //if expression is true, then add the row and populate data
                                        if (conditionalRender)
                                        {
                                            //Create Row
                                            int currentRow = entry.Key + rowOffset + 1;
                                            // The new row goes one below the check row's current
                                            // position, which is entry.Key + rowOffset + 1.
                                            // Example: with check rows 10 and 12, two invoices
                                            // rendered under row 10 insert rows 11 and 12 and push
                                            // template row 12 to 14. rowOffset is then 2, so the
                                            // next insert for row 12 lands at 15, directly below
                                            // it.
                                            try
                                            {
                                                int dataRow = reportTemplate.DataRow;
                                                // The new row copies its styles from DataRow, and
                                                // its height is set to match. A failed insert is
                                                // only logged; the cells are still written at
                                                // currentRow.
                                                ws.InsertRow(currentRow, 1, dataRow);

                                                //match the height of the template's data row
                                                ws.Row(currentRow).Height = ws.Row(dataRow).Height;
                                            }
                                            catch (Exception ex)
                                            {
                                                Helpers.Log("OOXML Error", ex.ToString());
                                            }

                                            //data
                                            Dictionary<string, string> invoiceDictionary = await Invoice.CreateInvoiceDictionary(invoiceID);
                                            // The invoice dictionary serves DOCUMENT headers, and
                                            // the invoice record supplies the photo, client and
                                            // number fields. Both are loaded again for every
                                            // rendered row.
                                            Entities.Invoice invoice = await db.Invoices.FirstOrDefaultAsync(i => i.InvoiceID == invoiceID);

                                            //columns
                                            foreach (KeyValuePair<string, int> kvp in columnDictionary)
                                            {
                                                // A header such as AGE(0.00) is split into the key
                                                // AGE and the format 0.00, using only the first (
                                                // and the first ). A format starting with ~ goes to
                                                // FormatString, and any other non-empty format is
                                                // used as a .NET number or date format string.
                                                string format = "";
                                                string key = kvp.Key;
                                                if (key.Contains("(") && key.Contains(")"))
                                                {
                                                    int startIndex = key.IndexOf("(");
                                                    int endIndex = key.IndexOf(")");

                                                    format = key.Substring(startIndex + 1, endIndex - startIndex - 1);
                                                    key = key.Substring(0, startIndex);
                                                }

                                                // completeKey keeps the header without its format
                                                // part but with any prefix and :field. It is used
                                                // for DOCUMENT lookups and for matching the code in
                                                // IMAGE and UID columns.
                                                string completeKey = key;
                                                int columnNumber = kvp.Value;
                                                string headerValue = key;

                                                // The header is parsed in this order: the format in
                                                // parentheses, then a :field suffix, then a prefix
                                                // before a dot. Example: ROOF.SIZE:QC gives field QC
                                                // with isQC set, then headerValue ROOF and key SIZE.
                                                // With more than one colon or dot, that split is
                                                // ignored and the key stays whole.
                                                string[] keyArray = key.Split(':');
                                                bool isQC = false;
                                                bool isName = false;
                                                string field = "";
                                                if (keyArray.Length == 2)
                                                {
                                                    key = keyArray[0];
                                                    field = keyArray[1];

                                                    if (keyArray[1].ToUpper() == "QC")
                                                    {
                                                        isQC = true;
                                                    }

                                                    // NAME and QC are matched without regard to case.
                                                    // Any other field text stays in field for the PHOTO
                                                    // snapshot choices below.
                                                    if (keyArray[1].ToUpper() == "NAME")
                                                    {
                                                        isName = true;
                                                    }
                                                }

                                                string[] keyArray2 = key.Split('.');
                                                if (keyArray2.Length == 2)
                                                {
                                                    headerValue = keyArray2[0];
                                                    key = keyArray2[1];
                                                }

                                                // Fixed keys take precedence over billable codes. A
                                                // transaction whose code equals one of these names
                                                // is never written through the transaction loop. UID
                                                // writes the invoice photo's UID as a hyperlink to
                                                // that photo's image path.
                                                if (key == "UID")
                                                {
                                                    if (invoice != null && invoice.Photo != null)
                                                    {
                                                        ws.Cells[currentRow, columnNumber].Value = FormatNull(invoice.Photo.UID);
                                                        ws.Cells[currentRow, columnNumber].Hyperlink = new Uri(invoice.Photo.ImagePath);
                                                    }
                                                }
                                                else if (key == "REPORT")
                                                {
                                                    if (invoice != null)
                                                    {
                                                        // Only the newest undeleted report of the invoice,
                                                        // by CreatedAt, is used; its description is written
                                                        // and linked to its path.
                                                        List<Report> reports = await db.Reports.Where(r => r.Invoice.InvoiceID == invoice.InvoiceID && r.IsDeleted == false).OrderByDescending(o => o.CreatedAt).Take(1).ToListAsync();
                                                        if (reports.Count > 0)
                                                        {
                                                            ws.Cells[currentRow, columnNumber].Value = FormatNull(reports[0].Description);
                                                            ws.Cells[currentRow, columnNumber].Hyperlink = new Uri(reports[0].Path);
                                                        }
                                                    }
                                                }
                                                else if (key == "DOC#")
                                                {
                                                    // DOC# writes the invoice number itself, not a value
                                                    // from the invoice dictionary.
                                                    if (invoice != null)
                                                    {
                                                        ws.Cells[currentRow, columnNumber].Value = FormatNull(invoice.InvoiceNumber);
                                                    }
                                                }
                                                else if (key == "GEOLOCATION")
                                                {
                                                    if (invoice != null && invoice.Photo != null)
                                                    {
                                                        ws.Cells[currentRow, columnNumber].Value = FormatNull(invoice.Photo.LocationMarker);
                                                    }
                                                }
                                                else if (key == "CATEGORY")
                                                {
                                                    if (invoice != null && invoice.Photo != null)
                                                    {
                                                        ws.Cells[currentRow, columnNumber].Value = FormatNull(invoice.Photo.Category);
                                                    }
                                                }
                                                else if (key == "FOLDER")
                                                {
                                                    if (invoice != null && invoice.Photo != null)
                                                    {
                                                        ws.Cells[currentRow, columnNumber].Value = FormatNull(invoice.Photo.Folder);
                                                    }
                                                }
                                                else if (key == "CAUSE")
                                                {
                                                    if (invoice != null && invoice.Photo != null)
                                                    {
                                                        ws.Cells[currentRow, columnNumber].Value = FormatNull(invoice.Photo.Cause);
                                                    }
                                                }
                                                else if (key == "DESCRIPTION")
                                                {
                                                    if (invoice != null && invoice.Photo != null)
                                                    {
                                                        ws.Cells[currentRow, columnNumber].Value = FormatNull(invoice.Photo.Description);
                                                    }
                                                }
                                                else if (key == "ASSIGNEDTO")
                                                {
                                                    if (invoice != null && invoice.Photo != null)
                                                    {
                                                        // The cell is written only when the photo has an
                                                        // assigned affiliate. Otherwise it keeps its token,
                                                        // which the cleanup pass blanks if it has the {{ }}
                                                        // or *| |* form.
                                                        if (invoice.Photo.AssignedAffiliate != null)
                                                        {
                                                            ws.Cells[currentRow, columnNumber].Value = FormatNull(invoice.Photo.AssignedAffiliate.Name);
                                                        }
                                                    }
                                                }
                                                else if (key == "CLIENT#")
                                                {
                                                    // The CLIENT#, COMPANYNAME and REGISTRATION# fields
                                                    // come from the invoice's client and are skipped
                                                    // when the invoice has no client.
                                                    if (invoice != null && invoice.Client != null)
                                                    {
                                                        ws.Cells[currentRow, columnNumber].Value = FormatNull(invoice.Client.ClientNumber);
                                                    }
                                                }
                                                else if (key == "COMPANYNAME")
                                                {
                                                    if (invoice != null && invoice.Client != null)
                                                    {
                                                        ws.Cells[currentRow, columnNumber].Value = FormatNull(invoice.Client.CompanyName);
                                                    }
                                                }
                                                else if (key == "REGISTRATION#")
                                                {
                                                    if (invoice != null && invoice.Client != null)
                                                    {
                                                        ws.Cells[currentRow, columnNumber].Value = FormatNull(invoice.Client.RegistrationNumber);
                                                    }
                                                }
                                                else if (headerValue == "DOCUMENT")
                                                {
                                                    // DOCUMENT headers look up the full completeKey, for
                                                    // example DOCUMENT.X, not the split key. A missing
                                                    // entry leaves the cell untouched.
                                                    if (invoiceDictionary.ContainsKey(completeKey))
                                                    {
                                                        ws.Cells[currentRow, columnNumber].Value = FormatNull(invoiceDictionary[completeKey]);
                                                    }
                                                }
                                                else
                                                {
                                                    // Every other key is checked against each
                                                    // transaction of the invoice in DisplayOrder, not
                                                    // only the first one per code. When several
                                                    // transactions share the matching code, each one
                                                    // overwrites the cell, so the last one wins; CODE
                                                    // likewise ends up holding the last transaction's
                                                    // code.
                                                    foreach (Transaction transaction in transactions) //doesn't return if there identical columns in mapping (i.e. MultiFamilyAge and MultiFamilyAgeP
                                                    {
                                                        if (key == "CODE")
                                                        {
                                                            ws.Cells[currentRow, columnNumber].Value = FormatNull(transaction.BillableItemCode);
                                                        }
                                                        else if (key == "DESCRIPTION")
                                                        {
                                                            ws.Cells[currentRow, columnNumber].Value = FormatNull(transaction.Description);
                                                        }
                                                        else if (transaction.BillableItemCode == key)
                                                        {
                                                            decimal output2 = 0;
                                                            string setValue = "";
                                                            //if the qualitycontrol row is set to QC, get that, otherwise get the value
                                                            if (isQC)
                                                            {
                                                                // A :QC field writes the quality-control text, and
                                                                // :NAME writes the description, blanked when the
                                                                // value is No, False, empty or 0. Anything else
                                                                // writes the value.
                                                                setValue = FormatNull(transaction.QualityControl);
                                                            }
                                                            else if (isName)
                                                            {
                                                                setValue = FormatNull(transaction.Description);

                                                                //if value is No, false or empty in the value field, then the description should be empty
                                                                if (transaction.Value == "No" || transaction.Value == "False" || transaction.Value == "" || transaction.Value == "0")
                                                                {
                                                                    setValue = "";
                                                                }
                                                            }
                                                            else
                                                            {
                                                                setValue = FormatNull(transaction.Value);
                                                            }

                                                            //A value with a leading zero like: 03 would be coerced into a number when using ws.Cells[currentRow, columnNumber].Value = output2
                                                            //Leading zeroes selected from a ComboBox, that are numeric strings, should render exactly as-is
                                                            //transactions with - or + are date formats and should be rendered exactly as is
                                                            if (setValue.Contains('+') || setValue.Contains('-') || (setValue.Length > 2 && setValue.IndexOf("0") == 0))
                                                            {
                                                                //formatNull removed due to empty excel cells when data is set
                                                                if (setValue != "")
                                                                {
                                                                    // Text-like values keep their form but still pass
                                                                    // through translation, and a ~ format is then
                                                                    // applied by FormatString. An empty value is not
                                                                    // written, so the cell keeps its token.
                                                                    string translated = Helpers.Translate(setValue, dictionary);

                                                                    if (format.StartsWith("~"))
                                                                    {
                                                                        string formatted = FormatString(translated, format);
                                                                        ws.Cells[currentRow, columnNumber].Value = formatted;
                                                                    }
                                                                    else
                                                                    {
                                                                        ws.Cells[currentRow, columnNumber].Value = translated;
                                                                    }
                                                                }
                                                            }
                                                            else if (decimal.TryParse(setValue, out output2))
                                                            {
                                                                // Numbers with a ~ format go through FormatString on
                                                                // the number's text. With any other format,
                                                                // decimal.ToString(format) writes text, and with no
                                                                // format the decimal itself is written so Excel
                                                                // treats it as numeric. Example: 3.5 with format
                                                                // 0.00 becomes the text 3.50.
                                                                if (format.StartsWith("~"))
                                                                {
                                                                    string formatted = FormatString(output2.ToString(), format);
                                                                    ws.Cells[currentRow, columnNumber].Value = formatted;
                                                                }
                                                                else if (format != "")
                                                                {
                                                                    ws.Cells[currentRow, columnNumber].Value = output2.ToString(format);
                                                                }
                                                                else
                                                                {
                                                                    ws.Cells[currentRow, columnNumber].Value = output2;
                                                                }
                                                            }
                                                            else
                                                            {
                                                                if (setValue != "")
                                                                {
                                                                    // PHOTO items do not write their value. For a :UID,
                                                                    // :COMPASSDIRECTION or :ID field, they write from
                                                                    // the first snapshot found for the invoice photo and
                                                                    // this billable item, and UID and ID are also linked
                                                                    // to the image.
                                                                    if (ParseNull(transaction.InputType).ToUpper() == "PHOTO")
                                                                    {
                                                                        Photo parentPhoto = transaction.Invoice.Photo;
                                                                        long billableItemID = transaction.BillableItem.BillableItemID;
                                                                        // With no invoice photo the query is skipped and
                                                                        // nothing is written for this column.
                                                                        Snapshot snap = parentPhoto == null ? null : db.Snapshots.FirstOrDefault(s => s.Photo.PhotoID == parentPhoto.PhotoID && s.BillableItem.BillableItemID == billableItemID);

                                                                        if (snap != null)
                                                                        {
                                                                            if (field.ToUpper() == "UID")
                                                                            {
                                                                                ws.Cells[currentRow, columnNumber].Value = FormatNull(snap.UID);
                                                                                ws.Cells[currentRow, columnNumber].Hyperlink = new Uri(snap.ImagePath);
                                                                            }
                                                                            else if (field.ToUpper() == "COMPASSDIRECTION")
                                                                            {
                                                                                ws.Cells[currentRow, columnNumber].Value = FormatNull(snap.CompassDirection);
                                                                            }
                                                                            else if (field.ToUpper() == "ID")
                                                                            {
                                                                                ws.Cells[currentRow, columnNumber].Value = FormatNull(snap.SnapshotID);
                                                                                ws.Cells[currentRow, columnNumber].Hyperlink = new Uri(snap.ImagePath);
                                                                            }
                                                                        }
                                                                    }
                                                                    else
                                                                    {
                                                                        // Other text is translated first, and the choice of
                                                                        // format then decides how it is written.
                                                                        string translated = Helpers.Translate(setValue, dictionary);
                                                                        if (format.StartsWith("~"))
                                                                        {
                                                                            string formatted = FormatString(translated, format);
                                                                            ws.Cells[currentRow, columnNumber].Value = formatted;
                                                                        }
                                                                        //checks if the datatype is date
                                                                        else if (typeDictionary.ContainsKey(transaction.BillableItemCode))
                                                                        {
                                                                            string type = typeDictionary[transaction.BillableItemCode].ToString();
                                                                            // For a DATE, TODAY, TIME or NOW input type with a
                                                                            // format, a value that parses as a date is
                                                                            // reformatted. It is written as an integer when the
                                                                            // result is all digits and as text otherwise. A
                                                                            // value that does not parse leaves the cell
                                                                            // unchanged. Example: the format yyyy gives digits
                                                                            // only, so a number is written.
                                                                            if (type.ToUpper() == "DATE" || type.ToUpper() == "TODAY" || type.ToUpper() == "TIME" || type.ToUpper() == "NOW")
                                                                            {
                                                                                //apply date format
                                                                                if (format != "")
                                                                                {
                                                                                    DateTime date = DateTime.MinValue;
                                                                                    if (DateTime.TryParse(translated, out date))
                                                                                    {
                                                                                        string dateString = date.ToString(format);

                                                                                        int outputInt = 0;
                                                                                        if (int.TryParse(dateString, out outputInt))
                                                                                        {
                                                                                            ws.Cells[currentRow, columnNumber].Value = outputInt;
                                                                                        }
                                                                                        else
                                                                                        {
                                                                                            ws.Cells[currentRow, columnNumber].Value = dateString;
                                                                                        }
                                                                                    }
                                                                                }
                                                                                //format not specified, add as string
                                                                                else
                                                                                {
                                                                                    // Date-type values with no format are written as the
                                                                                    // translated text, without parsing.
                                                                                    ws.Cells[currentRow, columnNumber].Value = translated;
                                                                                }
                                                                            }
                                                                            else
                                                                            {
                                                                                ws.Cells[currentRow, columnNumber].Value = translated;
                                                                            }
                                                                        }
                                                                        else
                                                                        {
                                                                            ws.Cells[currentRow, columnNumber].Value = translated;
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }

                                                        //Photo row, getting image file path from the original photo file that was uploaded
                                                        if (ParseNull(transaction.InputType).ToUpper() == "PHOTO")
                                                        {
                                                            // After the value logic, each PHOTO transaction is
                                                            // also checked for image columns. The header prefix,
                                                            // for example ROOF in ROOF.IMAGE, must equal the
                                                            // billable item's code.
                                                            if (key.Contains("IMAGE"))
                                                            {
                                                                string[] keyKeyArray = completeKey.Split('.');
                                                                string keyValue = keyKeyArray[0];

                                                                Photo parentPhoto = transaction.Invoice.Photo;

                                                                if (parentPhoto != null)
                                                                {
                                                                    if (FormatNull(transaction.BillableItem.Code) == keyValue)
                                                                    {
                                                                        long billableItemID = transaction.BillableItem.BillableItemID;
                                                                        IQueryable<Snapshot> snaps = db.Snapshots.Where(s => s.Photo.PhotoID == parentPhoto.PhotoID && s.BillableItem.BillableItemID == billableItemID && s.IsActive == true && s.IsDeleted == false);
                                                                        // Only active, undeleted snapshots count, and only
                                                                        // the first of them is used.
                                                                        if (snaps != null && snaps.Count() > 0)
                                                                        {
                                                                            //Only one image should be returned per inputType PHOTO, so FirstOrDefault() is used
                                                                            string snapLocation = snaps.FirstOrDefault().ImagePath;
                                                                            // Only image paths containing http are embedded. The
                                                                            // picture is sized from the row height and the
                                                                            // column width, one pixel smaller in each direction,
                                                                            // and the token text in the cell is then cleared.
                                                                            if (snapLocation.Contains("http"))
                                                                            {
                                                                                var cell = ws.Cells[currentRow, columnNumber];

                                                                                int imageHeightPixels = ExcelHeightPointsToPixels(ws.Row(currentRow).Height);
                                                                                int imageWidthPixels = ExcelWidthInchesToPixels(ws.Column(columnNumber).Width);
                                                                                await AddImage(ws, currentRow, columnNumber - 1, snapLocation, imageHeightPixels - 1, imageWidthPixels - 1);

                                                                                //clear the token of the image column after inserting the image
                                                                                ws.Cells[currentRow, columnNumber].Value = "";
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                            //UID
                                                            else if (key.Contains("UID"))
                                                            {
                                                                // A key that is exactly UID is handled by the
                                                                // invoice-photo branch above, so this branch only
                                                                // sees keys that contain UID within longer text. It
                                                                // writes the UID of the snapshot's photo, linked to
                                                                // the snapshot's image path.
                                                                string[] keyKeyArray = completeKey.Split('.');
                                                                string keyValue = keyKeyArray[0];

                                                                Photo parentPhoto = transaction.Invoice.Photo;

                                                                if (parentPhoto != null)
                                                                {
                                                                    if (FormatNull(transaction.BillableItem.Code) == keyValue)
                                                                    {
                                                                        long billableItemID = transaction.BillableItem.BillableItemID;
                                                                        IQueryable<Snapshot> snaps = db.Snapshots.Where(s => s.Photo.PhotoID == parentPhoto.PhotoID && s.BillableItem.BillableItemID == billableItemID && s.IsActive == true && s.IsDeleted == false);
                                                                        if (snaps != null && snaps.Count() > 0)
                                                                        {
                                                                            //Only one image should be returned per inputType PHOTO, so FirstOrDefault() is used
                                                                            string snapLocation = snaps.FirstOrDefault().ImagePath;
                                                                            string snapUID = snaps.FirstOrDefault().Photo.UID;
                                                                            if (snapLocation.Contains("http"))
                                                                            {
                                                                                var cell = ws.Cells[currentRow, columnNumber];

                                                                                ws.Cells[currentRow, columnNumber].Value = FormatNull(snapUID);
                                                                                ws.Cells[currentRow, columnNumber].Hyperlink = new Uri(snapLocation);
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }

                                                    }
                                                }
                                            }
                                            // This is incremented only for rendered rows, which
                                            // keeps the positions of later check rows in step with
                                            // the rows inserted. Rows inserted in sample mode do
                                            // not add to it.
                                            rowOffset++;
                                        }
                                    }
                                }
                            }
                        }

                        //recalculate before deleting data rows, in case of equations that link to hard-coded cells
                        //chose workbook calculation instead of just sheet since some reports have charts on separate sheets with equations that should recalculated
                        ws.Workbook.Calculate();

                        //clean up data after done processing
                        if (FormatNull(reportTemplate.DeleteRowsCheckCells) == "XP")
                        {
                            // When DeleteRowsCheckCells is XP, row 12 is hidden by setting its
                            // height to zero; no row is deleted.
                            ws.Row(12).Height = 0.0d;
                        }

                        //remove template tokens that weren't replaced with data
                        var start = ws.Dimension.Start;
                        // Every cell in the used range is checked through its displayed Text. A
                        // cell reading like {{...}} or *|...|* is blanked, so tokens that received
                        // no data leave no marker in the output.
                        var end = ws.Dimension.End;
                        for (int row = start.Row; row <= end.Row; row++)
                        {
                            for (int col = start.Column; col <= end.Column; col++)
                            {
                                string text = ws.Cells[row, col].Text;
                                if (text != null)
                                {
                                    // Both ends must match, so text that only starts with {{ is
                                    // kept.
                                    if (text.StartsWith("{{") && text.EndsWith("}}"))
                                    {
                                        ws.Cells[row, col].Value = "";
                                    }

                                    if (text.StartsWith("*|") && text.EndsWith("|*"))
                                    {
                                        ws.Cells[row, col].Value = "";
                                    }
                                }
                            }
                        }

                        //Save your file
                        string tempFolder = Path.GetTempPath();
                        // The file name is the temp folder plus the friendly prefix plus a GUID.
                        // Format N gives 32 hex digits without hyphens, so repeated runs for the
                        // same invoice do not overwrite one another.
                        fullFilePath = $"{tempFolder}{friendlyPrefix}-{guid}.xlsx";
                        FileInfo newFile = new FileInfo(fullFilePath);
                        // SaveAs writes to the new path, and the package stays open until the
                        // using block ends.
                        p.SaveAs(newFile);

                        // Outside a local PC, the saved bytes are uploaded to the report container
                        // under the first invoice's folder, and the upload call's result string is
                        // returned.
                        if (!isLocalPC)
                        {
                            //save to blob
                            return await BLOB.UploadFromByteArrayAsync(new BLOB.FilePayload()
                            {
                                Container = "report",
                                FileName = fullFilePath,
                                Folder = blobFolder,
                                Source = File.ReadAllBytes(fullFilePath),
                                ReportType = ReportType.Group_LabReport
                            });
                        }
                        else
                        {
                            // On a local PC the path is returned. With isDebug set, a blocking
                            // message box is shown first and the file is then opened with its
                            // associated program.
                            if (isDebug)
                            {
                                System.Windows.Forms.MessageBox.Show("The debug flag has been set. Opening local file...");
                                System.Diagnostics.Process.Start(fullFilePath);
                            }
                            return fullFilePath;
                        }
                    }
                }
                else
                {
                    // An empty invoice list returns this message without opening the database or
                    // the template.
                    return "Error: No documents selected";
                }
            }
            catch (Exception e)
            {
                if (isDebug)
                {
                    System.Windows.Forms.MessageBox.Show(e.ToString());
                }
                // Every caught failure is reported with the EPPlus label, whatever its source.
                // Only the message is returned, not the stack trace.
                return "Error: EPPlus Exception. " + e.Message;
            }
        }
    }
}
