/*
 * Replaces placeholder tokens in an EPPlus worksheet template with values drawn from an invoice,
 * and adds pictures named by tokens as well as a signature. Each token method first builds a
 * dictionary of token values for the invoice through a helper. It then walks the worksheet's cells
 * and writes each match back into the same sheet, which it also returns. One pass substitutes
 * whole-cell tokens in place, left to right or right to left; another clones a template row once
 * per sample code and fills the copies; others fill tokens embedded in text or list every token
 * below a marker cell. All share one numeric rule: a value that parses as a decimal is stored as a
 * number unless it starts with 0 and has no decimal point, so a code like 007 keeps its zeros.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Entity;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Brimemex.Core.Entities;
using OfficeOpenXml;

namespace Brimemex.Core.Classes
{
    public static partial class ExcelInterop
    {
        /// <summary>
        /// Tokens are changed to values. {{XXX}}
        /// </summary>
        public static async Task<ExcelWorksheet> PopulateCellsFromInvoiceUsingTokensV3(ExcelPackage p, ExcelWorksheet ws,
            ReportTemplate reportTemplate, long invoiceID, Boolean isDebug, Dictionary<String, String> dictionary,
            String group, int? sampleCol, int? rowStart, int? rowEnd, Boolean removeUnusedTokens)
        {
            // Fills every whole-cell token in the scanned range. A cell qualifies when its trimmed
            // text starts with {{ or *|. The markers are stripped and the rest of the text is the
            // lookup key, so a token must fill its cell alone. A matched key writes a hyperlink, a
            // number, text or an image, and any qualifying cell left unfilled is blanked. When
            // sampleCol is given, rowStart and rowEnd must be given too, because their .Value is
            // read without a check.
            var db = new DatabaseContext();
            var selectedInvoice = await db.Invoices.FindAsync(invoiceID);


            // Per-token limit values for this invoice and group; a limit replaces a numeric
            // transaction value with the same key.
            var limitDictionary = await GetBillableItemLimits(invoiceID, group);
            var transactions = await db.Transactions.Where(t => t.Invoice.InvoiceID == invoiceID &&
                                                                t.IsDeleted == false).OrderBy(o => o.DisplayOrder)
                .ToListAsync();

            // ws.Dimension is the used range of the sheet; EPPlus returns null for an empty sheet,
            // so these reads need at least one filled cell.
            var origin = ws.Dimension.Start;
            var end = ws.Dimension.End;

            // Values are read through ToString(), except array values, which are handled as
            // text-and-link pairs below.
            var transactionDictionary =
                await CreateTransactionDictionary(invoiceID, reportTemplate.Language, group); //Pass in group here

            // By default the whole used range of the sheet is scanned.
            var colStart = origin.Column;
            var colEnd = end.Column;
            var rowInitial = origin.Row;
            var rowLength = end.Row;
            // With sampleCol the scan narrows to that single column from rowStart to rowEnd, both
            // inclusive; for example, sampleCol 4, rowStart 10 and rowEnd 12 visit D10, D11 and
            // D12 only.
            if (sampleCol != null)
            {
                colStart = sampleCol.Value;
                colEnd = sampleCol.Value;
                rowInitial = rowStart.Value;
                rowLength = rowEnd.Value;
            }

            for (var row = rowInitial; row <= rowLength; row++)
            {
                for (var col = colStart; col <= colEnd; col++)
                {
                    var v = ws.Cells[row, col].Text;
                    if (v.ToString().Trim().IndexOf("{{") == 0 || v.ToString().Trim().IndexOf("*|") == 0)
                    {
                        // Both marker styles are removed here and below, so {{NAME}} and *|NAME|*
                        // both give the key NAME.
                        var token = v.ToString().Replace("{{", "").Replace("}}", "");
                        var imageReplace = "";
                        token = token.ToString().Replace("*|", "").Replace("|*", "");
                        // A key with a bracket suffix names an image range: for LOGO.IMAGE[A1-C1]
                        // the lookup key is LOGO.IMAGE, and the full text is kept in imageReplace
                        // for sizing.
                        var tokenSplit = token.Split('[');
                        if (tokenSplit.Length > 1)
                        {
                            imageReplace = token;
                            token = tokenSplit[0];
                        }

                        var replaced = false;
                        if (transactionDictionary.ContainsKey(token))
                        {
                            // An array value of exactly two items becomes display text plus a
                            // hyperlink. The second item goes to System.Uri, which throws on a
                            // relative or malformed address. Arrays of any other length leave the
                            // cell to be blanked.
                            if (transactionDictionary[token].GetType().IsArray)
                            {
                                var items = ((IEnumerable)transactionDictionary[token]).Cast<object>()
                                    .Select(x => x.ToString()).ToArray();
                                if (items.Length == 2)
                                {
                                    ws.Cells[row, col].Value = items[0];
                                    ws.Cells[row, col].Hyperlink = new Uri((string)items[1]);
                                    replaced = true;
                                }
                            }
                            else
                            {
                                decimal a;
                                if (decimal.TryParse(transactionDictionary[token].ToString(), out a))
                                {
                                    // A numeric value that starts with 0 and has no decimal point
                                    // is written as text, so 00123 keeps its zeros; 0 itself also
                                    // stays text, while 0.5 and 123 become numbers.
                                    if (transactionDictionary[token].ToString().StartsWith("0") &&
                                        !transactionDictionary[token].ToString().Contains("."))
                                    {
                                        ws.Cells[row, col].Value = transactionDictionary[token].ToString();
                                        replaced = true;
                                    }
                                    else
                                    {
                                        // Other numeric values become decimals, unless the limit
                                        // dictionary holds the same key, in which case its value
                                        // is written instead.
                                        replaced = true;
                                        if (limitDictionary.ContainsKey(token))
                                        {
                                            ws.Cells[row, col].Value = limitDictionary[token];
                                        }
                                        else
                                        {
                                            ws.Cells[row, col].Value = a;
                                        }
                                    }
                                }
                                else if (token.ToUpper().Contains(".URLS"))
                                {
                                    // A non-numeric value whose key contains .URLS, matched
                                    // without regard to case, is copied as plain text without a
                                    // hyperlink.
                                    ws.Cells[row, col].Value = transactionDictionary[token].ToString();
                                    replaced = true;
                                }
                                else if (token.ToUpper().Contains(".IMAGE"))
                                {
                                    // An image is drawn only when the value contains http;
                                    // otherwise replaced stays false and the cell is blanked
                                    // below.
                                    var imgSrc = transactionDictionary[token].ToString();
                                    if (imgSrc.Contains("http"))
                                    {
                                        // With a bracketed range the picture spans several
                                        // columns. For LOGO.IMAGE[A1-C1], splitting on [ gives
                                        // A1-C1], splitting on - gives A1 and C1], and keeping
                                        // letters gives A and C, so the widths of columns 1 to 3
                                        // are summed.
                                        if (imageReplace.Contains("[") && imageReplace.Contains("-") &&
                                            imageReplace.Contains("]"))
                                        {
                                            var spl = imageReplace.Split('[');
                                            spl = spl[1].Split('-');
                                            var rgx = new Regex("[^a-zA-Z]");
                                            var left = rgx.Replace(spl[0], "").ToUpper();
                                            var right = rgx.Replace(spl[1], "").ToUpper();
                                            var firstColumn = left.TextToNumber();
                                            var lastColumn = right.TextToNumber();
                                            var width = 0;
                                            for (var i = firstColumn; i <= lastColumn; i++)
                                            {
                                                width += ExcelWidthInchesToPixels(ws.Column(i).Width);
                                            }

                                            // Height comes from the token's row alone. The column
                                            // passed to AddImage is one less than the token cell's
                                            // column, and the token text is cleared once the
                                            // picture is added.
                                            var height = ExcelHeightPointsToPixels(ws.Row(row).Height);
                                            await AddImage(ws, row, col - 1, imgSrc, height, width);

                                            ws.Cells[row, col].Value = "";
                                            replaced = true;
                                        }
                                        else
                                        {
                                            // Without a range, the picture is sized to the token
                                            // cell's own column width and row height.
                                            var height = ExcelHeightPointsToPixels(ws.Row(row).Height);
                                            var width = ExcelWidthInchesToPixels(ws.Column(col).Width);
                                            await AddImage(ws, row, col - 1, imgSrc, height, width);
                                            ws.Cells[row, col].Value = "";
                                            replaced = true;
                                        }
                                    }
                                }
                                else
                                {
                                    // Any other non-numeric value is written as text.
                                    ws.Cells[row, col].Value = transactionDictionary[token].ToString();
                                    replaced = true;
                                }
                            }
                        }

                        // Cells whose key has no match, whose array is not a pair, or whose image
                        // value lacks http end up empty here.
                        if (!replaced)
                        {
                            ws.Cells[row, col].Value = "";
                        }
                    }
                }
            }
            // This cleanup covers the full used range, not the sampleCol range, and writes a dash
            // into any cell still starting with {{ or *|. After the first pass, that reaches cells
            // outside a narrowed scan and written values that themselves start with a marker.
            if (removeUnusedTokens)
            {
                for (var row = origin.Row; row <= end.Row; row++)
                {
                    for (var col = origin.Column; col <= end.Column; col++)
                    {
                        var v = ws.Cells[row, col].Text;
                        if (v.ToString().Trim().IndexOf("{{") == 0 || v.ToString().Trim().IndexOf("*|") == 0)
                        {
                            ws.Cells[row, col].Value = "-";
                        }
                    }
                }
            }
            // The worksheet passed in is changed in place and returned.
            return ws;
        }


        /// <summary>
        /// Tokens are changed to values. {{XXX}}
        /// </summary>
        public static async Task<ExcelWorksheet> PopulateCellsFromInvoiceUsingTokensV3Reversed(ExcelPackage p,
            ExcelWorksheet ws, ReportTemplate reportTemplate, long invoiceID, Boolean isDebug,
            Dictionary<String, String> dictionary, String group, int? sampleCol, int? rowStart, int? rowEnd,
            Boolean removeUnusedTokens)
        {
            // Performs the same substitution as the V3 method, with two differences. Columns are
            // walked from right to left, and only {{ tokens qualify in the main pass, although the
            // cleanup pass still dashes *| cells. When sampleCol is given, rowStart and rowEnd
            // must be given too.
            var db = new DatabaseContext();
            var selectedInvoice = await db.Invoices.FindAsync(invoiceID);


            var limitDictionary = await GetBillableItemLimits(invoiceID, group);
            var transactions = await db.Transactions.Where(t => t.Invoice.InvoiceID == invoiceID &&
                                                                t.IsDeleted == false).OrderBy(o => o.DisplayOrder)
                .ToListAsync();

            var origin = ws.Dimension.Start;
            var end = ws.Dimension.End;

            var transactionDictionary =
                await CreateTransactionDictionary(invoiceID, reportTemplate.Language, group); //Pass in group here

            // colStart is the higher column and colEnd the lower, matching the descending loop
            // below.
            var colStart = end.Column;
            var colEnd = origin.Column;
            var rowInitial = origin.Row;
            var rowLength = end.Row;
            if (sampleCol != null)
            {
                colStart = sampleCol.Value;
                // With sampleCol, every column from sampleCol down to column 1 is scanned, not
                // sampleCol alone; for example, sampleCol 3 visits C, B and then A in each row.
                colEnd = 1;
                rowInitial = rowStart.Value;
                rowLength = rowEnd.Value;
            }

            for (var row = rowInitial; row <= rowLength; row++)
            {
                // The column counts down from sampleCol to column 1, so cells to the left are
                // filled in right-to-left order. When sampleCol is null, the loop counts down
                // from the sheet's last column to its first column.
                for (var col = colStart; colEnd <= col;col--)
                {
                    var v = ws.Cells[row, col].Text;
                    // Unlike V3, a cell starting with *| is not treated as a token in this pass.
                    if (v.ToString().Trim().IndexOf("{{") == 0)
                    {
                        var token = v.ToString().Replace("{{", "").Replace("}}", "");
                        var imageReplace = "";
                        // The bracket suffix handling, numeric rule, limit lookup, hyperlink pairs
                        // and image sizing below match the V3 method case by case.
                        var tokenSplit = token.Split('[');
                        if (tokenSplit.Length > 1)
                        {
                            imageReplace = token;
                            token = tokenSplit[0];
                        }

                        var replaced = false;
                        if (transactionDictionary.ContainsKey(token))
                        {
                            if (transactionDictionary[token].GetType().IsArray)
                            {
                                var items = ((IEnumerable)transactionDictionary[token]).Cast<object>()
                                    .Select(x => x.ToString()).ToArray();
                                if (items.Length == 2)
                                {
                                    ws.Cells[row, col].Value = items[0];
                                    ws.Cells[row, col].Hyperlink = new Uri((string)items[1]);
                                    replaced = true;
                                }
                            }
                            else
                            {
                                decimal a;
                                if (decimal.TryParse(transactionDictionary[token].ToString(), out a))
                                {
                                    if (transactionDictionary[token].ToString().StartsWith("0") &&
                                        !transactionDictionary[token].ToString().Contains("."))
                                    {
                                        ws.Cells[row, col].Value = transactionDictionary[token].ToString();
                                        replaced = true;
                                    }
                                    else
                                    {
                                        replaced = true;
                                        if (limitDictionary.ContainsKey(token))
                                        {
                                            ws.Cells[row, col].Value = limitDictionary[token];
                                        }
                                        else
                                        {
                                            ws.Cells[row, col].Value = a;
                                        }
                                    }
                                }
                                else if (token.ToUpper().Contains(".URLS"))
                                {
                                    ws.Cells[row, col].Value = transactionDictionary[token].ToString();
                                    replaced = true;
                                }
                                else if (token.ToUpper().Contains(".IMAGE"))
                                {
                                    var imgSrc = transactionDictionary[token].ToString();
                                    if (imgSrc.Contains("http"))
                                    {
                                        // For a range such as [B2-D2], the widths of columns B
                                        // through D are summed; the range letters do not depend on
                                        // the scan direction.
                                        if (imageReplace.Contains("[") && imageReplace.Contains("-") &&
                                            imageReplace.Contains("]"))
                                        {
                                            var spl = imageReplace.Split('[');
                                            spl = spl[1].Split('-');
                                            var rgx = new Regex("[^a-zA-Z]");
                                            var left = rgx.Replace(spl[0], "").ToUpper();
                                            var right = rgx.Replace(spl[1], "").ToUpper();
                                            var firstColumn = left.TextToNumber();
                                            var lastColumn = right.TextToNumber();
                                            var width = 0;
                                            for (var i = firstColumn; i <= lastColumn; i++)
                                            {
                                                width += ExcelWidthInchesToPixels(ws.Column(i).Width);
                                            }

                                            var height = ExcelHeightPointsToPixels(ws.Row(row).Height);
                                            await AddImage(ws, row, col - 1, imgSrc, height, width);

                                            ws.Cells[row, col].Value = "";
                                            replaced = true;
                                        }
                                        else
                                        {
                                            var height = ExcelHeightPointsToPixels(ws.Row(row).Height);
                                            var width = ExcelWidthInchesToPixels(ws.Column(col).Width);
                                            await AddImage(ws, row, col - 1, imgSrc, height, width);
                                            ws.Cells[row, col].Value = "";
                                            replaced = true;
                                        }
                                    }
                                }
                                else
                                {
                                    ws.Cells[row, col].Value = transactionDictionary[token].ToString();
                                    replaced = true;
                                }
                            }
                        }

                        if (!replaced)
                        {
                            ws.Cells[row, col].Value = "";
                        }
                    }
                }
            }
            // As in V3, this pass scans left to right over the whole used range and turns leftover
            // {{ or *| cells into dashes.
            if (removeUnusedTokens)
            {
                for (var row = origin.Row; row <= end.Row; row++)
                {
                    for (var col = origin.Column; col <= end.Column; col++)
                    {
                        var v = ws.Cells[row, col].Text;
                        if (v.ToString().Trim().IndexOf("{{") == 0 || v.ToString().Trim().IndexOf("*|") == 0)
                        {
                            ws.Cells[row, col].Value = "-";
                        }
                    }
                }
            }
            return ws;
        }


        /// <summary>
        /// Expands one template row into one row per sample code. Codes come from dictionary keys
        /// containing :CODE. For each code, a copy row is inserted directly beneath the template
        /// row, and each {{TEST:...}} token and shared token found in the template row is written
        /// into the copy. The template row keeps its tokens, so it is matched again on every
        /// iteration.
        /// </summary>
        public static async Task<ExcelWorksheet> PopulateCellsFromInvoiceUsingTokensV4(ExcelPackage p, ExcelWorksheet ws,
            ReportTemplate reportTemplate, long invoiceID, Boolean isDebug, Dictionary<String, String> dictionary,
            String group, int? sampleCol, int? rowStart, int? rowEnd, Boolean removeUnusedTokens)
        {
            var db = new DatabaseContext();
            var selectedInvoice = await db.Invoices.FindAsync(invoiceID);


            var limitDictionary = await GetBillableItemLimits(invoiceID, group);
            var transactions = await db.Transactions.Where(t => t.Invoice.InvoiceID == invoiceID &&
                                                                t.IsDeleted == false).OrderBy(o => o.DisplayOrder)
                .ToListAsync();

            var origin = ws.Dimension.Start;
            var end = ws.Dimension.End;

            var transactionDictionary =
                await CreateTransactionDictionaryLab(invoiceID, reportTemplate.Language, group);
            var colStart = origin.Column;
            var colEnd = end.Column;
            var rowInitial = origin.Row;
            var rowLength = end.Row;

            //Prepare token list
            var tokenDictionary = transactionDictionary.Keys.Where(k => k.Contains(":CODE"))
                .Select(k => k.Replace(":CODE", "")).ToList();
            // transactionList keeps only shared keys. Every key that contains any code as a
            // substring is dropped, so with code S1 the keys S1:CODE and S1:DESC go, and so would
            // any other key containing S1.
            var transactionList = transactionDictionary.Keys.ToList();

            foreach (var code in tokenDictionary)
            {
                transactionList.RemoveAll(k => k.Contains(code));
            }

            // With sampleCol, the template row is rowStart and the column range stays the whole
            // used width; rowStart.Value throws if rowStart is null.
            if (sampleCol != null)
            {
                rowInitial = rowStart.Value;
                rowLength = rowEnd.Value;
            }
            
            //First we need to duplicate all rows once for every sample group
            foreach (var token in tokenDictionary)
            {
                // The template row must hold a cell whose text is exactly {{SAMPLE:NUMBER}}; if it
                // does not, that code adds nothing.
                var cell = ws.Cells[rowInitial,colStart,rowInitial,colEnd]
                    .FirstOrDefault(c => c.Text == "{{SAMPLE:NUMBER}}");
                if (cell != null)
                {

                    // Each copy is inserted right below the template and takes its styles, pushing
                    // earlier copies down. The copies therefore end up in reverse order of the
                    // codes: codes S1 then S2 leave S2 in the row after the template and S1 below
                    // it.
                    var newRow = cell.Start.Row + 1;
                    ws.InsertRow(newRow, 1, cell.Start.Row);
                    // In the copy, the column of {{SAMPLE:NUMBER}} receives the group argument
                    // rather than the code.
                    ws.Cells[newRow, cell.Start.Column].Value = group;
                    //Insert the sample text here
                    ws = ReplaceCellValue(ws, cell.Start.Row, newRow, colStart, colEnd,"{{TEST:CODE}}", token);
                    
                    // For each suffix, a token such as {{TEST:DESC}} is filled from the key
                    // code:DESC, for example S1:DESC; suffixes with no key for that code are
                    // skipped.
                    foreach (var s in new [] { "DESC","UOM","LIMITED","MQL","VALUE","RL","QC","CERT","SPEC","CHECK","RISK","METHOD","METHOD#","STANDARD"})
                    {
                        var s1 = "{{TEST:"+ s +"}}";
                        var s2 = token+":"+s;
                        if (transactionDictionary.ContainsKey(s2))
                        {
                            ws = ReplaceCellValue(ws, cell.Start.Row, newRow, colStart, colEnd, s1, transactionDictionary[s2].ToString());
                        }
                    }
                    
                    // Shared keys are written into the copy under the same rules, looked up in the
                    // template as {{key}}.
                    foreach (var t in transactionList)
                    {
                        var s1 = "{{"+( t )+"}}";
                        if (transactionDictionary.ContainsKey(t))
                        {
                            ws = ReplaceCellValue(ws, cell.Start.Row, newRow, colStart, colEnd, s1, transactionDictionary[t].ToString());
                        }
                    }
                   
                }
            }
            return ws;
        }         
        /// <summary>
        /// Replaces tokens that may sit inside longer text, one cell per key. For each key in the
        /// invoice dictionary built with an empty group, the first cell in the used range whose
        /// text contains {{key}} has that substring replaced within its value; a second cell with
        /// the same token is left as it is. Because each replacement reads the cell's current
        /// value, several different tokens in one cell are all filled, for example Invoice {{A}} of
        /// {{B}} after both keys.
        /// </summary>
        public static async Task<ExcelWorksheet> PopulateCellsFromInvoiceUsingTokensWithoutTransactionsV4(ExcelPackage p, ExcelWorksheet ws,
            ReportTemplate reportTemplate, long invoiceID, Boolean isDebug, Dictionary<String, String> dictionary)
        {
            var db = new DatabaseContext();
            var selectedInvoice = await db.Invoices.FindAsync(invoiceID);

            var transactions = await db.Transactions.Where(t => t.Invoice.InvoiceID == invoiceID &&
                                                                t.IsDeleted == false).OrderBy(o => o.DisplayOrder)
                .ToListAsync();

            var origin = ws.Dimension.Start;
            var end = ws.Dimension.End;

            var transactionDictionary =
                await CreateTransactionDictionary(invoiceID, reportTemplate.Language, "");
            var colStart = origin.Column;
            var colEnd = end.Column;
            var rowInitial = origin.Row;
            var rowLength = end.Row;

            //Prepare token list
            foreach (var token in transactionDictionary.Keys.ToList())
            {
               var t = "{{" + token +"}}";
                    var cell = ws.Cells[rowInitial,colStart,rowLength,colEnd]
                        .FirstOrDefault(c => c.Text.Contains(t));
                if (cell != null)
                {
                    var row = cell.Start.Row;
                    var col = cell.Start.Column;
                    if (row > 0 && col > 0)
                    {
                        // The search matches on the displayed Text, but the replacement works on
                        // the stored Value after it passes through FormatNull.
                        var cellValue = FormatNull(ws.Cells[row, col].Value);
                        ws.Cells[row, col].Value = cellValue.Replace(t, transactionDictionary[token].ToString());
                    }
                }
            }

            return ws;
        }       
        /// <summary>
        /// Writes a reference table of every token below a cell whose text is exactly {{TOKENS}}.
        /// Each token gets one row, with its group, key and value in three adjacent columns
        /// starting at the marker's column. Without that marker the sheet is returned unchanged.
        /// </summary>
        public static async Task<ExcelWorksheet> AddTokenReference(ExcelPackage p, ExcelWorksheet ws,
            ReportTemplate reportTemplate, long invoiceID, Boolean isDebug, Dictionary<String, String> dictionary)
        {
            var db = new DatabaseContext();
            var selectedInvoice = await db.Invoices.FindAsync(invoiceID);

            var transactions = await db.Transactions.Where(t => t.Invoice.InvoiceID == invoiceID &&
                                                                t.IsDeleted == false).OrderBy(o => o.DisplayOrder)
                .ToListAsync();

            var origin = ws.Dimension.Start;
            var end = ws.Dimension.End;

            var transactionDictionary =
                await CreateTransactionDictionaryForReference(invoiceID, reportTemplate.Language, "");
            // The heading entry is added last. Since each row is inserted directly under the
            // marker, the last entry ends up on top: the heading row sits right below {{TOKENS}},
            // and the tokens follow in reverse of their list order.
            transactionDictionary.Add(new Token(){Key = "Token", Value = "Value", Group = "Scope"});
            var colStart = origin.Column;
            var colEnd = end.Column;
            var rowInitial = origin.Row;
            var rowLength = end.Row;

            //Prepare token list
            var cell = ws.Cells[rowInitial,colStart,rowLength,colEnd]
                .FirstOrDefault(c => c.Text == "{{TOKENS}}");
            foreach (var token in transactionDictionary)
            {
                if (cell != null)
                {

                    var newRow = cell.Start.Row + 1;
                    // The new row copies the marker row's styles, and the marker cell itself stays
                    // in place.
                    ws.InsertRow(newRow, 1, cell.Start.Row);
                    ws.Cells[newRow, cell.Start.Column].Value = token.Group;
                    ws.Cells[newRow, cell.Start.Column + 1].Value = token.Key;
                    decimal a;
                    // The same numeric rule as the populate methods applies: 0012 stays text and
                    // 12.5 becomes a decimal. The heading's Value text is not numeric, so it stays
                    // text.
                    if (decimal.TryParse(token.Value.ToString(), out a))
                    {
                        if (token.Value.ToString().StartsWith("0") &&
                            !token.Value.ToString().Contains("."))
                        {
                            ws.Cells[newRow, cell.Start.Column + 2].Value = token.Value.ToString();
                        }
                        else
                        {
                            ws.Cells[newRow, cell.Start.Column + 2].Value = a;
                        }
                    }
                    else 
                    {
                        ws.Cells[newRow, cell.Start.Column + 2].Value = token.Value.ToString();
                    }

                    
                }
            }

            return ws;
        }

        /// <summary>
        /// Fills one token from a template row into another row. It finds the first cell between
        /// fromCol and toCol on checkRow whose text contains the token, reads that template cell's
        /// value, and writes to the same column of destinationRow. A numeric value, other than one
        /// starting with 0 without a decimal point, replaces the whole cell with a decimal and
        /// drops any text around the token; otherwise only the token is replaced within the
        /// template text. Since the template is read on every call, a later token in the same cell
        /// overwrites the earlier result.
        /// </summary>
        private static ExcelWorksheet ReplaceCellValue(ExcelWorksheet ws,int checkRow,int destinationRow, int fromCol, int toCol, String token, String value)
        {
            var cell = ws.Cells[checkRow,fromCol,checkRow,toCol]
                .FirstOrDefault(c => c.Text.Contains(token));
            if (cell != null)
            {
                decimal a;
                var cellValue = "";
                // A template cell with no value gives empty text to replace in.
                if (ws.Cells[checkRow,cell.Start.Column].Value != null)
                {
                    cellValue = ws.Cells[checkRow, cell.Start.Column].Value.ToString();
                }
                if (decimal.TryParse(value, out a))
                {
                    if (value.StartsWith("0") &&
                        !value.Contains("."))
                    {
                        ws.Cells[destinationRow, cell.Start.Column].Value = cellValue.Replace(token, value);
                    }
                    else
                    {
                        ws.Cells[destinationRow, cell.Start.Column].Value = a;
                    }
                }
                else 
                {
                    ws.Cells[destinationRow, cell.Start.Column].Value = cellValue.Replace(token, value);
                }
            }

            return ws;
        }
        
        /// <summary>
        /// Turns column letters into a 1-based column number. Each uppercase letter maps to 1
        /// through 26 (A is 65 minus 64), and the letters accumulate in base 26, so C gives 3 and
        /// AB gives 1*26+2 = 28. It expects uppercase letters only, and an empty string makes
        /// Aggregate throw.
        /// </summary>
        private static int TextToNumber(this String text)
        {
            return text.Select(c => c - 64).Aggregate((sum, next) => (sum * 26) + next);
        }

        /// <summary>
        /// Downloads a signature picture from signatureURL and places it on the sheet; a null or
        /// empty URL leaves the sheet unchanged. The template's SignatureRow and SignatureColumn
        /// are turned into the zero-based indexes that EPPlus SetPosition takes, with a 5-pixel row
        /// offset. SignatureSize, as a percentage, is applied only when it is between 1 and 99.
        /// </summary>
        public static ExcelWorksheet AddSignature(ExcelWorksheet ws,string signatureURL, ReportTemplate reportTemplate, int signatureRowOffset)
        {
            if (signatureURL != null && signatureURL != "")
            {
                var signatureWeb = new WebClient();
                // The whole image is downloaded synchronously into memory before System.Drawing
                // decodes it.
                var signatureStream = new MemoryStream(signatureWeb.DownloadData(signatureURL));
                var pic = ws.Drawings.AddPicture("Signature", System.Drawing.Image.FromStream(signatureStream));
                // Math.Abs keeps a setting of 0 from going negative: 0 gives index 1, the same as
                // a setting of 2.
                var c = Math.Abs(reportTemplate.SignatureColumn - 1);
                var r = Math.Abs(reportTemplate.SignatureRow - 1);
                // The signatureRowOffset argument is reset to 0, so the position comes from the
                // template alone.
                signatureRowOffset = 0;
                var co = 5;
                // SetPosition takes row, row offset in pixels, column and column offset in pixels;
                // for example, SignatureRow 10 and SignatureColumn 3 place the picture at row
                // index 9 plus 5 pixels, column index 2.
                pic.SetPosition(r+signatureRowOffset, co, c, 0);
                if (reportTemplate.SignatureSize > 0 && reportTemplate.SignatureSize < 100)
                {
                    pic.SetSize(reportTemplate.SignatureSize);
                }
            }

            return ws;
        }
    }
}
