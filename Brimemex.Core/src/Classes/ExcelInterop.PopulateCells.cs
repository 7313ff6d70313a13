/*
 * Fills EPPlus worksheets from an invoice's non-deleted transactions, which each data-reading
 * method loads through its own new DatabaseContext. PopulateCellsFromInvoice writes each
 * transaction to the cell address stored on it. CreateBoQExcel writes one fixed-layout row per
 * transaction. The token methods scan the sheet's used range and replace "{{...}}" or "*|...|*"
 * markers, either by matching billable item codes or by looking keys up in the map from
 * CreateTransactionDictionary. PopulateCellsFromInvoiceUsingTokensV2 also uses
 * GetBillableItemLimits to swap numbers below configured limits for "BDL" or "BQL". Apart from
 * CreateBoQExcel, each populate method finishes by writing signature text lines under the
 * template's credentials row and passing the sheet to AddSignature.
 */
using Brimemex.Core.Entities;
using OfficeOpenXml;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;

namespace Brimemex.Core.Classes
{
    public static partial class ExcelInterop
    {
        /// <summary>
        /// Returns a map from BillableItemCode to "BDL" or "BQL" for the invoice's non-deleted
        /// transactions in the given group whose value parses as a decimal and falls under a
        /// non-zero limit on its billable item. Example: with LimitOfDetection 0.5,
        /// MethodQuantificationLimit 2 and MethodDetectionLimit 0, the value "1.2" is not below 0.5
        /// but is below 2, giving "BQL". The value "0.3" gives "BDL", and "abc" or "5" gives no
        /// entry.
        /// </summary>
        public static async Task<Dictionary<string, string>> GetBillableItemLimits(long invoiceID, string group)
        {
            DatabaseContext _context = new DatabaseContext();

            // Group is compared for equality, so an empty group argument selects only transactions
            // whose Group is the empty string, not every group.
            var transactions = await _context.Transactions.Where(t => t.Invoice.InvoiceID == invoiceID && !t.IsDeleted && t.Group == group).ToListAsync();
            Dictionary<string , string> transactionLimits = new Dictionary<string, string>();

            foreach(var transaction in transactions)
            {
                // An empty label means "no limit applies"; only non-empty labels are added to the
                // map.
                string limit = "";
                if (transaction.Value != null)
                {
                    decimal valDecimal;

                    // Values that are not decimals, such as free text, are never labelled.
                    if (decimal.TryParse(transaction.Value, out valDecimal))
                    {
                        // A zero limit counts as unset. The quantification check is reached only
                        // when LimitOfDetection is non-zero and the value is not below it.
                        if (transaction.BillableItem.LimitOfDetection != 0)
                        {
                            if (valDecimal < transaction.BillableItem.LimitOfDetection)
                            {
                                if (transaction.BillableItem.LimitOfDetection != 0)
                                {
                                    limit = "BDL";
                                }
                            }
                            else if (valDecimal < transaction.BillableItem.MethodQuantificationLimit && transaction.BillableItem.MethodQuantificationLimit != 0)
                            {
                                limit = "BQL";
                            }
                        }
                        // This check runs after the block above and on its own, so a value under a
                        // non-zero MethodDetectionLimit ends as "BDL" even if it was already
                        // labelled "BQL".
                        if(transaction.BillableItem.MethodDetectionLimit != 0)
                        {
                            if (valDecimal < transaction.BillableItem.MethodDetectionLimit)
                            {
                                limit = "BDL";
                            }
                        }
                    }
                }
                // When several transactions share a code, the first one that produced a label wins
                // and later ones are ignored. The query has no ordering, so "first" follows the
                // order the database returns rows in.
                if(limit != "" && !transactionLimits.ContainsKey(transaction.BillableItemCode))
                {
                    transactionLimits.Add(transaction.BillableItemCode, limit);
                }
            }

            return transactionLimits;
        }

        /// <summary>
        /// Turns null into an empty string so callers can Trim, IndexOf or compare the result
        /// without a null check.
        /// </summary>
        public static string ParseNull(object value)
        {
            if (value != null)
            {
                return value.ToString();
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// [DEPRECATED - Invoice won't have direct cell mapping on new json-based method]
        /// Populates the cell's of an excel worksheet based on transactions of a particular invoice
        /// </summary>
        /// <param name="p"></param>
        /// <param name="ws"></param>
        /// <param name="reportTemplate"></param>
        /// <param name="invoiceID"></param>
        /// <param name="isDebug"></param>
        /// <param name="dictionary"></param>
        /// <param name="signatureURL"></param>
        /// <param name="signatureRowOffset"></param>
        /// <param name="signatureText"></param>
        /// <returns></returns>
        public static ExcelWorksheet PopulateCellsFromInvoice(ExcelPackage p, ExcelWorksheet ws, ReportTemplate reportTemplate, long invoiceID, bool isDebug
            , Dictionary<string, string> dictionary, string signatureURL, int signatureRowOffset, string signatureText)
        {

            DatabaseContext db = new DatabaseContext();

            // Transactions are applied in DisplayOrder, so when two map to the same cell, the
            // later one overwrites the earlier.
            foreach (Transaction transaction in db.Transactions.Where(t => t.Invoice.InvoiceID == invoiceID && t.IsDeleted == false).OrderBy(t => t.DisplayOrder).ToList())
            {
                // ExcelCell holds either a plain address such as "B5" or a sheet-prefixed one such
                // as "2:B5", which selects worksheet 2 and cell B5.
                string cellID = ParseNull(transaction.ExcelCell).Trim();
                
                if (cellID != "")
                {
                    //Get Worksheet to populate depending on whether sheetid is prefixed
                    if (cellID.Contains(':'))
                    {
                        // The sheet is switched only for exactly one colon with an integer prefix.
                        // Otherwise the whole text, colon included, is used as the address on the
                        // worksheet selected last.
                        string[] cells = cellID.Split(':');

                        // int.TryParse always overwrites sheetWorking, so this initial value never
                        // reaches the worksheet lookup.
                        int sheetWorking = 1;

                        if (cells.Length == 2 && int.TryParse(cells[0].Trim(), out sheetWorking))
                        {
                            ws = p.Workbook.Worksheets[sheetWorking];
                            cellID = cells[1].Trim();
                        }
                    }
                    else
                    {
                        // ws carries over between iterations and after the loop, so the last
                        // worksheet selected here is also where the credentials and signature are
                        // written.
                        ws = p.Workbook.Worksheets[1];
                    }
                    //Populate the cell depending on whether specifically a number or string. Prevents message on opening excel.
                    if (cellID != "")
                    {
                        decimal outNumber; //Converted number

                        // The formatted value is written back onto the tracked entity so the
                        // checks below see no null; nothing in this method saves the context.
                        transaction.Value = FormatNull(transaction.Value); //Don't send null to excel

                        // Values beginning with "0" are written as text so leading zeros survive,
                        // e.g. "007". This also catches "0.5", which then stays text rather than a
                        // number.
                        if (transaction.Value.IndexOf("0") == 0)
                        {
                            ws.Cells[cellID].Value = transaction.Value;
                        }
                        else
                        {
                            // Reformatting applies only when InputType is exactly one of these
                            // words, compared case-sensitively.
                            string[] todayArray = new[] { "Date", "Today" }; //These types will be the time of completion as opposed to date submitted
                            string[] nowArray = new[] { "Time", "Now" }; //These types will be the time of completion as opposed to time submitted

                            if (todayArray.Contains(FormatNull(transaction.InputType)))
                            {
                                DateTime tryToday;

                                if (DateTime.TryParse(transaction.Value, out tryToday))
                                {
                                    // The date is stored as yyyy/MM/dd text, not as an Excel date
                                    // value; an unparseable value blanks the cell.
                                    ws.Cells[cellID].Value = tryToday.ToString("yyyy/MM/dd");
                                }
                                else
                                {
                                    ws.Cells[cellID].Value = "";
                                }
                            }
                            else if (nowArray.Contains(FormatNull(transaction.InputType)))
                            {
                                DateTime tryNow;

                                if (DateTime.TryParse(transaction.Value, out tryNow))
                                {
                                    // "HH" is the 24-hour hour and "tt" appends the AM/PM
                                    // designator, so both appear together in the text.
                                    ws.Cells[cellID].Value = tryNow.ToString("HH:mm tt");
                                }
                                else
                                {
                                    ws.Cells[cellID].Value = "";
                                }
                            }
                            //Convert to decimal or simply insert string
                            else if (decimal.TryParse(transaction.Value, out outNumber))
                            {
                                // Parsed numbers are stored as decimals so Excel keeps the cell
                                // numeric instead of flagging a number stored as text.
                                ws.Cells[cellID].Value = outNumber;
                            }
                            else if (transaction.Value != "")
                            {
                                // Remaining non-empty text is passed through Helpers.Translate
                                // with the caller's dictionary before it is written.
                                string translatedValue = Helpers.Translate(transaction.Value, dictionary);

                                ws.Cells[cellID].Value = translatedValue;
                            }
                            else
                            {
                                ws.Cells[cellID].Value = "";
                            }
                        }
                        //Just for debug
                        if (isDebug)
                        {
                            // In debug mode the real value is overwritten with the cell's own
                            // address, so the template mapping can be checked by eye.
                            ws.Cells[cellID].Value = cellID;
                        }
                    }
                }
                //QC Cell
                if (transaction.ExcelCellQC != null)
                {
                    // The QC address follows the same sheet-prefix rules as ExcelCell and can
                    // switch ws again. QualityControl gets no leading-zero or date handling, and
                    // an empty QualityControl leaves the cell untouched.
                    string cellIDQC = transaction.ExcelCellQC.ToString().Trim();

                    if (cellIDQC != "")
                    {
                        //Get Worksheet to populate depending on whether sheetid is prefixed
                        if (cellIDQC.Contains(':'))
                        {
                            string[] cells = cellIDQC.Split(':');

                            int sheetWorking = 1;

                            if (cells.Length == 2 && int.TryParse(cells[0].Trim(), out sheetWorking))
                            {
                                ws = p.Workbook.Worksheets[sheetWorking];
                                cellIDQC = cells[1].Trim();
                            }
                        }
                        else
                        {
                            ws = p.Workbook.Worksheets[1];
                        }
                        //Populate the cell depending on whether specifically a number or string. Prevents message on opening excel.
                        decimal outNumber; //Converted number

                        // A null QualityControl fails the parse and, since it is not equal to "",
                        // is passed on to Helpers.Translate.
                        if (decimal.TryParse(transaction.QualityControl, out outNumber))
                        {
                            ws.Cells[cellIDQC].Value = outNumber;
                        }
                        else if (transaction.QualityControl != "")
                        {
                            string translatedValue = Helpers.Translate(transaction.QualityControl, dictionary);

                            ws.Cells[cellIDQC].Value = translatedValue;
                        }

                        //Just for debug
                        if (isDebug)
                        {
                            ws.Cells[cellIDQC].Value = cellIDQC;
                        }
                    }
                }
            }

            //Credentials
            if (signatureText != null)
            {
                // Each newline-separated line goes one row lower, starting just below
                // CredentialsRow. For example, CredentialsRow 40 with "Name\nTitle" fills rows 41
                // and 42 of CredentialsColumn. A "\r" from CRLF text stays at the end of each
                // line.
                string[] values = signatureText.Split('\n');
                int offset = 0;

                foreach (string value in values)
                {
                    offset++;
                    ws.Cells[reportTemplate.CredentialsRow + offset, reportTemplate.CredentialsColumn].Value = value;
                }
            }

            // The signature goes onto whichever worksheet ws was left on by the loop.
            ws = AddSignature(ws, signatureURL, reportTemplate, signatureRowOffset);

            return ws;
        }

        /// <summary>
        /// Writes one row per non-deleted transaction, in DisplayOrder, to the first worksheet in
        /// columns A to I, replacing whatever worksheet was passed in. The same invoice is looked
        /// up on every iteration. When it has a Photo, that photo's Description replaces the
        /// transaction description on every row, in both B and I.
        /// </summary>
        public static async Task<ExcelWorksheet> CreateBoQExcel(ExcelPackage p, ExcelWorksheet ws, ReportTemplate reportTemplate, long invoiceID, bool isDebug
            , Dictionary<string, string> dictionary, string signatureURL, int signatureRowOffset, string signatureText)
        {

            DatabaseContext db = new DatabaseContext();

            var getTransactions = db.Transactions.Where(t => t.Invoice.InvoiceID == invoiceID && t.IsDeleted == false).OrderBy(t => t.DisplayOrder).ToList();

            ws = p.Workbook.Worksheets[1];

            // row is incremented before each write, so the first transaction lands on row 2 and
            // row 1 is left for headings.
            int row = 1;
            foreach (Transaction transaction in getTransactions)
            {
                row++;

                string[] rowSplit = transaction.Description.Split('\r');

                string description = transaction.Description;
                // LegacyInvoiceNumber goes through FormatNull before it is written to column H.
                string jiNumber = FormatNull(transaction.LegacyInvoiceNumber);

                Entities.Invoice invoice = await db.Invoices.FindAsync(invoiceID);
                if(invoice != null)
                {
                    if(invoice.Photo != null)
                    {
                        description = FormatNull(invoice.Photo.Description);
                    }
                }



                ws.Cells[string.Format("A{0}", row)].Value = transaction.BillableItemCode;
                ws.Cells[string.Format("B{0}", row)].Value = description;
                ws.Cells[string.Format("C{0}", row)].Value = transaction.UnitOfMeasure;
                ws.Cells[string.Format("D{0}", row)].Value = transaction.Quantity;
                ws.Cells[string.Format("E{0}", row)].Value = transaction.UnitPrice;
                ws.Cells[string.Format("F{0}", row)].Value = transaction.Total;
                ws.Cells[string.Format("G{0}", row)].Value = transaction.TotalIncTax;
                ws.Cells[string.Format("H{0}", row)].Value = jiNumber;
                ws.Cells[string.Format("I{0}", row)].Value = description;

            }

            return ws;
        }

        /// <summary>
        /// [DEPRECATED - Invoice now uses base excel, going to BoQ excel]
        /// Generates an Excel file based on a reportTemplate and populates it based on their cell mappings using an invoiceID
        /// </summary>
        /// <param name="p"></param>
        /// <param name="ws"></param>
        /// <param name="reportTemplate"></param>
        /// <param name="invoiceID"></param>
        /// <param name="isDebug"></param>
        /// <param name="dictionary"></param>
        /// <param name="signatureURL"></param>
        /// <param name="signatureRowOffset"></param>
        /// <param name="signatureText"></param>
        /// <returns></returns>
        public static ExcelWorksheet PopulateCellsFromInvoiceUsingTokens(ExcelPackage p, ExcelWorksheet ws, ReportTemplate reportTemplate, long invoiceID, bool isDebug
            , Dictionary<string, string> dictionary, string signatureURL, int signatureRowOffset, string signatureText)
        {

            DatabaseContext db = new DatabaseContext();

            var getTransactions = db.Transactions.Where(t => t.Invoice.InvoiceID == invoiceID && t.IsDeleted == false).OrderBy(t => t.DisplayOrder).ToList();

            // Every cell of the used range is visited, so tokens can sit anywhere the template has
            // content.
            var dimensions = ws.Dimension;
            var start = dimensions.Start;
            var end = dimensions.End;

            for (int row = start.Row; row <= end.Row; row++)
            {
                for (int col = start.Column; col <= end.Column; col++)
                {

                    // Text is the displayed string, so the token check sees what the template
                    // shows rather than a raw value.
                    var cellValue = ws.Cells[row, col].Text;

                    // A cell is a token only when its trimmed text begins with "{{" or "*|".
                    // Example: "{{ab12:qc}}" becomes "AB12:QC", which means code AB12 with the QC
                    // flag; "{{PH1:UID}}" means code PH1 with method "UID".
                    if (cellValue.ToString().Trim().IndexOf("{{") == 0 || cellValue.ToString().Trim().IndexOf("*|") == 0)
                    {
                        // Upper-casing the token here and the code below makes the match
                        // case-insensitive.
                        var cellValueToken = cellValue.ToString().ToUpper().Replace("{{", "").Replace("}}", "");

                        cellValueToken = cellValueToken.Replace("*|", "").Replace("|*", "");

                        bool cellValueFound = false;
                        string getMethod = "";

                        bool isQC = false;

                        // The split is on ':' and is honoured only for exactly two parts. A "QC"
                        // suffix selects QualityControl; any other suffix is kept as the snapshot
                        // field for photo items.
                        var splitBySemicolon = cellValueToken.Split(':');

                        if (splitBySemicolon.Length == 2)
                        {
                            cellValueToken = splitBySemicolon[0].Trim();

                            if(splitBySemicolon[1].Trim().ToUpper() == "QC")
                            {
                                isQC = true;
                            }
                            else
                            {
                                getMethod = splitBySemicolon[1].Trim();
                            }
                        }

                        // Every transaction with a matching code writes to the cell, so the last
                        // match in DisplayOrder determines the final value.
                        foreach (var transaction in getTransactions)
                        {
                            if (transaction.BillableItemCode.ToUpper() == cellValueToken)
                            {

                                decimal outNumber; //Converted number

                                // A value starting with "0" is written unconverted to keep leading
                                // zeros. For a QC token, QualityControl is written unconverted
                                // instead.
                                if (ParseNull(transaction.Value).IndexOf("0") == 0)
                                {
                                    if (!isQC)
                                    {
                                        ws.Cells[row, col].Value = transaction.Value;
                                        cellValueFound = true;
                                    }
                                    else
                                    {
                                        ws.Cells[row, col].Value = transaction.QualityControl;
                                        cellValueFound = true;
                                    }
                                }
                                else
                                {
                                    if (!isQC)
                                    {
                                        if (decimal.TryParse(transaction.Value, out outNumber))
                                        {
                                            ws.Cells[row, col].Value = outNumber;
                                            cellValueFound = true;
                                        }
                                        else if (!string.IsNullOrEmpty(transaction.Value))
                                        {
                                            // For PHOTO items, the cell gets the UID,
                                            // CompassDirection or SnapshotID of the snapshot taken
                                            // of the invoice's photo for this billable item. An
                                            // unknown method, or no photo or snapshot, leaves
                                            // cellValueFound false.
                                            if (ParseNull(transaction.InputType).ToUpper() == "PHOTO")
                                            {
                                                Photo photo = transaction.Invoice.Photo;
                                                long billableItemID = transaction.BillableItem.BillableItemID;

                                                // This runs one query per photo token cell and is
                                                // skipped when the invoice has no photo.
                                                Snapshot snapshot = photo == null ? null : db.Snapshots.FirstOrDefault(s => s.Photo.PhotoID == photo.PhotoID && s.BillableItem.BillableItemID == billableItemID);

                                                if (snapshot != null)
                                                {
                                                    if (getMethod.ToUpper() == "UID")
                                                    {
                                                        ws.Cells[row, col].Value = FormatNull(snapshot.UID);
                                                        cellValueFound = true;
                                                    }
                                                    else if (getMethod.ToUpper() == "COMPASSDIRECTION")
                                                    {
                                                        ws.Cells[row, col].Value = FormatNull(snapshot.CompassDirection);
                                                        cellValueFound = true;
                                                    }
                                                    else if (getMethod.ToUpper() == "ID")
                                                    {
                                                        ws.Cells[row, col].Value = FormatNull(snapshot.SnapshotID);
                                                        cellValueFound = true;
                                                    }
                                                }

                                            }
                                            else
                                            {
                                                string translatedValue = Helpers.Translate(transaction.Value, dictionary);

                                                ws.Cells[row, col].Value = translatedValue;
                                                cellValueFound = true;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        decimal outNumberQc; //Converted number

                                        if (decimal.TryParse(transaction.QualityControl, out outNumberQc))
                                        {
                                            ws.Cells[row, col].Value = outNumberQc;
                                            cellValueFound = true;
                                        }
                                        else if (transaction.QualityControl != "")
                                        {
                                            string translatedValue = Helpers.Translate(transaction.QualityControl, dictionary);

                                            ws.Cells[row, col].Value = translatedValue;
                                            cellValueFound = true;
                                        }
                                    }
                                }
                            }
                        }

                        // Tokens with no matching code, or whose match produced nothing, are
                        // blanked so the raw token text does not reach the output.
                        if (!cellValueFound)
                        {
                            ws.Cells[row, col].Value = "";
                        }
                    }
                }
            }

            //Credentials
            if (signatureText != null)
            {
                string[] values = signatureText.Split('\n');
                int offset = 0;

                foreach (string value in values)
                {
                    offset++;
                    // A line is written only when both target coordinates are at least 1. A zero
                    // or negative CredentialsColumn, or a row sum below 1, skips that line.
                    if (reportTemplate.CredentialsRow + offset > 0 && reportTemplate.CredentialsColumn > 0){ 
                        ws.Cells[reportTemplate.CredentialsRow + offset, reportTemplate.CredentialsColumn].Value = value;
                    }
                }
            }

            // The signature is added to the same worksheet that was scanned.
            ws = AddSignature(ws, signatureURL, reportTemplate, signatureRowOffset);

            return ws;
        }

        /// <summary>
        /// Generates an Excel file based on a reportTemplate and populates it based on their cell mappings using an invoiceID and tokenising using their Transaction Dictionaries
        /// </summary>
        /// <param name="p"></param>
        /// <param name="ws"></param>
        /// <param name="reportTemplate"></param>
        /// <param name="invoiceID"></param>
        /// <param name="isDebug"></param>
        /// <param name="dictionary"></param>
        /// <param name="signatureURL"></param>
        /// <param name="signatureRowOffset"></param>
        /// <param name="signatureText"></param>
        /// <returns></returns>
        public static async Task<ExcelWorksheet> PopulateCellsFromInvoiceUsingTokensV2(ExcelPackage p, ExcelWorksheet ws, ReportTemplate reportTemplate, long invoiceID, bool isDebug
            , Dictionary<string, string> dictionary, string signatureURL, int signatureRowOffset, string signatureText, string group = "")
        {

            DatabaseContext db = new DatabaseContext();

            Entities.Invoice invoice = await db.Invoices.FindAsync(invoiceID);

            // The limit labels are keyed by BillableItemCode and use the same group filter as the
            // transaction dictionary below.
            Dictionary<string, string> limitDictionary = await GetBillableItemLimits(invoiceID, group);

            List<Transaction> getTransactions = await db.Transactions.Where(t => t.Invoice.InvoiceID == invoiceID && !t.IsDeleted).OrderBy(o => o.DisplayOrder).ToListAsync();


            var dimensions = ws.Dimension;
            var start = dimensions.Start;
            var end = dimensions.End;

            // Keys of this map are the token names used in the sheet. Values may be arrays,
            // number-like strings or text, and each kind is handled separately below.
            var transactionDictionary = await CreateTransactionDictionary(invoiceID, reportTemplate.Language, group);

            List<string> getAllTokens = new List<string>();
            foreach(var transact in transactionDictionary)
            {
                getAllTokens.Add($"Transaction: {transact.Key} = {transact.Value}");
            }

            for (int row = start.Row; row <= end.Row; row++)
            {
                for (int col = start.Column; col <= end.Column; col++)
                {

                    var cellValue = ws.Cells[row, col].Text;

                    // Same token test as the other scanners, but case is kept, so the token must
                    // match a dictionary key exactly.
                    if (cellValue.ToString().Trim().IndexOf("{{") == 0 || cellValue.ToString().Trim().IndexOf("*|") == 0)
                    {
                        var cellValueToken = cellValue.ToString().Replace("{{", "").Replace("}}", "");
                        string getOverrideURL = "";

                        cellValueToken = cellValueToken.Replace("*|", "").Replace("|*", "");

                        // A "[" marks an image placement override. "{{Site.Image[B-E]}}" gives the
                        // lookup key "Site.Image" and keeps "Site.Image[B-E]" for the column
                        // range.
                        var setSplit = cellValueToken.Split('[');

                        if (setSplit.Length > 1)
                        {
                            getOverrideURL = cellValueToken;
                            cellValueToken = setSplit[0];

                        }

                        if (transactionDictionary.ContainsKey(cellValueToken))
                        {
                            getAllTokens.Add(cellValueToken + " = " + transactionDictionary[cellValueToken]);
                        }

                        if (transactionDictionary.ContainsKey(cellValueToken))
                        {
                            // An array with exactly two elements writes the first as text and
                            // makes the second the cell's hyperlink; other lengths leave the token
                            // text in place. The Uri constructor throws if the second element is
                            // not an absolute URI.
                            if (transactionDictionary[cellValueToken].GetType().IsArray)
                            {
                                string[] getArrayValues = ((IEnumerable)transactionDictionary[cellValueToken]).Cast<object>().Select(x => x.ToString()).ToArray();

                                if(getArrayValues.Length == 2)
                                {
                                    ws.Cells[row, col].Value = getArrayValues[0];
                                    ws.Cells[row, col].Hyperlink = new System.Uri(getArrayValues[1]);
                                }
                            }
                            else
                            {
                                decimal outNumber; //Converted number

                                // A number-like value stays text when it starts with "0" and has
                                // no decimal point, or contains "+". So "0123" and "+44" stay
                                // text, while "0.5" becomes a number.
                                if (decimal.TryParse(transactionDictionary[cellValueToken].ToString(), out outNumber))
                                {
                                    if((transactionDictionary[cellValueToken].ToString().StartsWith("0") && !transactionDictionary[cellValueToken].ToString().Contains(".")) || transactionDictionary[cellValueToken].ToString().Contains("+"))
                                    {
                                        ws.Cells[row, col].Value = transactionDictionary[cellValueToken].ToString();
                                    }
                                    else if(limitDictionary.ContainsKey(cellValueToken))
                                    {
                                        // The limit map is keyed by billable item code, so a "BDL"
                                        // or "BQL" label replaces the number only when the token
                                        // itself equals a code.
                                        ws.Cells[row, col].Value = limitDictionary[cellValueToken];
                                    }
                                    else
                                    {
                                        ws.Cells[row, col].Value = outNumber;
                                    }
                                }
                                else if (cellValueToken.ToUpper().Contains(".URLS"))
                                {
                                    // Keys containing ".URLS" are written unchanged, with no
                                    // translation.
                                    string getURLHTML = transactionDictionary[cellValueToken].ToString();

                                    ws.Cells[row, col].Value = getURLHTML;
                                }
                                else if (cellValueToken.ToUpper().Contains(".IMAGE"))
                                {
                                    string imageURL = transactionDictionary[cellValueToken].ToString();

                                    // Only values containing "http" are placed as images;
                                    // otherwise the token text stays in the cell.
                                    if (imageURL.Contains("http"))
                                    {
                                        //Override is present
                                        if (getOverrideURL.Contains("[") && getOverrideURL.Contains("-") && getOverrideURL.Contains("]"))
                                        {
                                            // The letters on each side of the dash name the column
                                            // range. The widths of those columns in this row are
                                            // summed for the image width, and the height is taken
                                            // from the token's own cell.
                                            string[] getLocations = getOverrideURL.Split('[');

                                            getLocations = getLocations[1].Split('-');

                                            var rx = new System.Text.RegularExpressions.Regex("[^a-zA-Z]");

                                            string startColumnLetters = rx.Replace(getLocations[0], "").ToUpper();
                                            string endColumnLetters = rx.Replace(getLocations[1], "").ToUpper();

                                            int startColumn = TextToNumber(startColumnLetters);
                                            int endColumn = TextToNumber(endColumnLetters);
                                            int combWidth = 0;

                                            for(int i = startColumn; i <= endColumn; i++)
                                            {
                                                combWidth = combWidth + GetWidthInPixels(ws.Cells[row, i]);

                                            }

                                            // One pixel is added per column boundary. B to E with
                                            // four 64-pixel columns gives 256 + 3 = 259.
                                            combWidth = combWidth + (endColumn - startColumn);

                                            int outHeight = GetHeightInPixels(ws.Cells[row, col]);
                                            

                                            await AddImage(ws, row, col - 1, imageURL, outHeight, combWidth);

                                            // The token is cleared after the image is placed so
                                            // only the picture remains.
                                            ws.Cells[row, col].Value = "";
                                        }
                                        else
                                        {


                                            var excelCell = ws.Cells[row, col];

                                            int outHeight = GetHeightInPixels(excelCell);
                                            int outWidth = GetWidthInPixels(excelCell);

                                            await AddImage(ws, row, col - 1, imageURL, outHeight, outWidth);

                                            ws.Cells[row, col].Value = "";
                                        }
                                    }

                                }
                                else
                                {
                                    // Text values are translated and then substituted inside the
                                    // cell's current value. Text after the token survives:
                                    // "{{Name}} m" with Name translating to "Lot 4" becomes "Lot 4
                                    // m".
                                    string translatedValue = Helpers.Translate(transactionDictionary[cellValueToken].ToString(), dictionary);

                                    string currentValue = ws.Cells[row, col].Value.ToString();
                                    
                                    //Allows - data - to prepended to the value in the worksheets
                                    if(currentValue.Contains("{{"))
                                    {
                                        // Replace needs the exact "{{token}}" spelling. The check
                                        // above already needed an exact key, so any cell reaching
                                        // here contains it.
                                        ws.Cells[row, col].Value = currentValue.Replace("{{" + cellValueToken + "}}", translatedValue);
                                    }
                                    else if (currentValue.Contains("*|"))
                                    {
                                        ws.Cells[row, col].Value = currentValue.Replace("*|" + cellValueToken + "|*", translatedValue);
                                    }
                                    
                                }
                            }
                        }
                    }
                }
            }

            getAllTokens = getAllTokens.Distinct().ToList();

            //Credentials
            if (signatureText != null)
            {
                string[] values = signatureText.Split('\n');
                int offset = 0;

                foreach (string value in values)
                {
                    offset++;
                    if (reportTemplate.CredentialsRow + offset > 0 && reportTemplate.CredentialsColumn > 0)
                    {
                        ws.Cells[reportTemplate.CredentialsRow + offset, reportTemplate.CredentialsColumn].Value = value;
                    }
                }
            }
            
            ws = AddSignature(ws, signatureURL, reportTemplate, signatureRowOffset);

            return ws;
        }

        /// <summary>
        /// Generates an Excel file based on a reportTemplate and populates it based on their cell mappings using an invoiceID and tokenising using their Transaction Dictionaries
        /// </summary>
        /// <param name="p"></param>
        /// <param name="ws"></param>
        /// <param name="reportTemplate"></param>
        /// <param name="invoiceID"></param>
        /// <param name="isDebug"></param>
        /// <param name="dictionary"></param>
        /// <param name="signatureURL"></param>
        /// <param name="signatureRowOffset"></param>
        /// <param name="signatureText"></param>
        /// <returns></returns>
        public static async Task<ExcelWorksheet> PopulateCellsFromInvoiceUsingTokensV5(ExcelPackage p, ExcelWorksheet ws, ReportTemplate reportTemplate, long invoiceID, bool isDebug
            , Dictionary<string, string> dictionary, string signatureURL, int signatureRowOffset, string signatureText, string group)
        {

            // Unlike PopulateCellsFromInvoiceUsingTokensV2, this method accepts several "{{...}}"
            // tokens anywhere in a cell. It substitutes raw value strings with no translation,
            // number conversion, limit labels or "*|" markers.
            DatabaseContext db = new DatabaseContext();

            Entities.Invoice invoice = await db.Invoices.FindAsync(invoiceID);

            List<Transaction> getTransactions = await db.Transactions.Where(t => t.Invoice.InvoiceID == invoiceID && !t.IsDeleted).OrderBy(o => o.DisplayOrder).ToListAsync();

            var dimensions = ws.Dimension;
            var start = dimensions.Start;
            var end = dimensions.End;

            // The map of token name to value drives both the text substitution and image placement
            // for ".IMAGE" keys.
            var transactionDictionary = await CreateTransactionDictionary(invoiceID, reportTemplate.Language, group);

            List<string> getAllTokens = new List<string>();
            foreach (var transact in transactionDictionary)
            {
                getAllTokens.Add($"Transaction: {transact.Key} = {transact.Value}");
            }

            getAllTokens = getAllTokens.Distinct().ToList();


            for (int row = start.Row; row <= end.Row; row++)
            {
                for (int col = start.Column; col <= end.Column; col++)
                {
                    var cellValue = ws.Cells[row, col].Text;
                    // Only cells holding both "{{" and "}}" are examined; every dictionary key is
                    // then tried against the cell.
                    if (cellValue.Contains("{{") && cellValue.Contains("}}"))
                    {
                        foreach (var transact in transactionDictionary.Keys)
                        {
                            // The check matches on a key prefix; the Replace below only
                            // substitutes the exact "{{key}}" form.
                            if (cellValue.Contains("{{" + transact) && cellValue.Contains("}}"))
                            {
                                string value = transactionDictionary[transact].ToString();

                                if (transact.ToUpper().Contains(".IMAGE"))
                                {
                                    string imageURL = transactionDictionary[transact].ToString();
                                    if (imageURL.Contains("http"))
                                    {
                                        // The braces are stripped from the whole cell text, so
                                        // override parsing expects the cell to hold just the image
                                        // token.
                                        string cellValueToken = cellValue.Replace("{{", "").Replace("}}", "");
                                        //Override is present
                                        if (cellValueToken.Contains("[") && cellValueToken.Contains("-") && cellValueToken.Contains("]"))
                                        {
                                            string[] getLocations = cellValueToken.Split('[');
                                            // The override is applied only when the text before
                                            // "[" equals this key; otherwise the cell is left
                                            // unchanged.
                                            if (getLocations[0] == transact)
                                            {
                                                string[] getLocationsSplit = getLocations[1].Split('-');

                                                var rx = new System.Text.RegularExpressions.Regex("[^a-zA-Z]");

                                                string startColumnLetters = rx.Replace(getLocationsSplit[0], "").ToUpper();
                                                string endColumnLetters = rx.Replace(getLocationsSplit[1], "").ToUpper();

                                                int startColumn = TextToNumber(startColumnLetters);
                                                int endColumn = TextToNumber(endColumnLetters);
                                                int combWidth = 0;

                                                for (int i = startColumn; i <= endColumn; i++)
                                                {
                                                    combWidth = combWidth + GetWidthInPixels(ws.Cells[row, i]);

                                                }

                                                combWidth = combWidth + (endColumn - startColumn);

                                                int outHeight = GetHeightInPixels(ws.Cells[row, col]);


                                                await AddImage(ws, row, col - 1, imageURL, outHeight, combWidth);

                                                ws.Cells[row, col].Value = "";
                                            }
                                        }
                                        else
                                        {
                                            var excelCell = ws.Cells[row, col];

                                            int outHeight = GetHeightInPixels(excelCell);
                                            int outWidth = GetWidthInPixels(excelCell);

                                            await AddImage(ws, row, col - 1, imageURL, outHeight, outWidth);

                                            ws.Cells[row, col].Value = "";
                                        }
                                    }
                                }
                                else
                                {
                                    // Both the cell and the local cellValue are updated, so later
                                    // keys are replaced in the already-substituted text. "{{A}} /
                                    // {{B}}" with A=1 and B=2 ends as the text "1 / 2".
                                    ws.Cells[row, col].Value = cellValue.Replace("{{" + transact + "}}", value);
                                    cellValue = cellValue.Replace("{{" + transact + "}}", value);
                                }
                            }
                        }

                    }
                }
            }

            //Credentials
            if (signatureText != null)
            {
                // Signature lines go below CredentialsRow, one per line, and are skipped when
                // either coordinate would be below 1.
                string[] values = signatureText.Split('\n');
                int offset = 0;

                foreach (string value in values)
                {
                    offset++;
                    if (reportTemplate.CredentialsRow + offset > 0 && reportTemplate.CredentialsColumn > 0)
                    {
                        ws.Cells[reportTemplate.CredentialsRow + offset, reportTemplate.CredentialsColumn].Value = value;
                    }
                }
            }

            // The signature is added last, after all tokens and credentials are written.
            ws = AddSignature(ws, signatureURL, reportTemplate, signatureRowOffset);

            return ws;
        }
    }
}
