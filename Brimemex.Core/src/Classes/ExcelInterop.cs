/*
 * Builds Excel report workbooks for an invoice and the keyed values that fill them.
 * CreateOOXMLDocument picks an output folder and loads a workbook, either from an embedded
 * resource or from a company's stored template. It then passes the first worksheet and a
 * translation dictionary to one of two populate routines and saves a uniquely named copy,
 * returning either a local path or an https address. The three dictionary builders read the
 * invoice, its newest report, the creating user, its non-deleted transactions in DisplayOrder and
 * the matching active snapshots, and turn them into keys such as DOC#, CODE:QC or CODE.URL1.
 * CreateTransactionDictionaryForReference returns Token items tagged with a group and sorted by
 * it, CreateTransactionDictionaryLab copies those tokens into a flat dictionary, and
 * CreateTransactionDictionary builds its flat dictionary directly. Each method opens its own
 * DatabaseContext, and the folder choice goes through the class-level static baseFolder member.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Data.Entity;
using System.Threading.Tasks;
using System.Windows.Forms;
using OfficeOpenXml;  // EPPlus library for .XLSX
using Brimemex.Core.Entities;

namespace Brimemex.Core.Classes
{
    public static partial class ExcelInterop
    {
        /// <summary>
        /// Returns the saved workbook's location as a string, or a message starting with "Error:"
        /// on any failure. Callers must therefore test the returned text rather than catch
        /// exceptions. reportGUID chooses the template source, useExcelTokens chooses the populate
        /// routine, and isLocalPC chooses both the folder and whether a plain path or a URL comes
        /// back. signatureURL and signatureText are handed unchanged to the populate routine.
        /// </summary>
        public static async Task<string> CreateOOXMLDocument(long invoiceID, bool isLocalPC, bool isDebug, string reportGUID, string signatureURL, string signatureText, bool useExcelTokens)
        {
            // Everything runs inside one try block, so a missing invoice, company or template, a
            // file error or an EPPlus error all end in the catch below instead of propagating.
            try
            {
                var db = new DatabaseContext();
                // FindAsync yields null for an unknown ID, and the first member access on invoice
                // then throws, which the catch turns into an "Error:" result.
                var invoice = await db.Invoices.FindAsync(invoiceID);
                // Parses the invoice's InterfaceSession text as a long: "123" gives 123, while
                // null or "abc" gives null instead of throwing.
                long? interfaceSession = long.TryParse(invoice.InterfaceSession, out var sessionID) ? sessionID : (long?)null;
                ReportTemplate reportTemplate = null;
                Company company = null;


                // baseFolder is a static member of this static class, so this assignment, and the
                // c:\temp one below, stays in effect for later calls in the same process.
                if (Helpers.IsDevDB())
                {
                    baseFolder = baseFolderDev;
                }

                // Checked after the dev-database switch, so a local run always writes to c:\temp
                // even against the dev database.
                if (isLocalPC)
                {
                    // hard writing to local PC for now.
                    baseFolder = @"c:\temp";
                }

                string friendlyPrefix = "";
                // The prefix returned here starts every generated file name, both in the saved
                // file and in the returned path.
                friendlyPrefix = await Clients.CreateFriendlyFilePrefixAsync(invoice.InvoiceID);

                // The folder layout is base\AffiliateID\ClientID, for example c:\temp\12\345. The
                // invoice must therefore have both an Affiliate and a Client loaded, or this line
                // throws.
                string reportFolder = string.Format(@"{0}\{1}\{2}"
                        , baseFolder
                        , invoice.Affiliate.AffiliateID
                        , invoice.Client.ClientID);

                // create the folder if it does not exist already
                Directory.CreateDirectory(reportFolder);

                string filepath = "";

                // Without a template GUID, the workbook comes from an embedded resource named
                // after the invoice's ReportName, with the invoice's company and a template's
                // defaults. With a GUID, it comes from the company's stored template.
                if (reportGUID == null) {
                    // The resource branch uses the invoice's own Company and a fresh
                    // ReportTemplate, so the translation language below is whatever a new
                    // ReportTemplate holds by default.
                    company = invoice.Company;
                    reportTemplate = new ReportTemplate();
                    // The resource name comes straight from ReportName: a ReportName of Invoice
                    // looks up Brimemex.Core.Resources.Invoice.xlsx. The helper returns a file
                    // path that the package below opens.
                    filepath = Helpers.CreateFileFromResource(string.Format("Brimemex.Core.Resources.{0}.xlsx", invoice.ReportName));
                }
                else {
                    var _company = await db.Companies.FindAsync(invoice.Company.CompanyID);
                    company = _company;
                    // The template must match both the GUID and the company. If none does,
                    // FirstOrDefault gives null and reading reportTemplate.Language below throws
                    // into the catch.
                    reportTemplate = await db.ReportTemplates.FirstOrDefaultAsync(r => r.GUID == reportGUID && r.Company.CompanyID == company.CompanyID);
                    filepath = Helpers.CreateFileFromReportTemplateBLOB(reportTemplate);
                }


                // The translation dictionary is chosen by the template's language and the company,
                // with the same flag values that CreateTransactionDictionary uses.
                var pairs = Helpers.CreateDictionary((byte)reportTemplate.Language, company.CompanyID, false, true, false);

                FileInfo _template = new FileInfo(filepath);

                // Format "N" gives 32 hex digits with no hyphens. This keeps names unique inside
                // the per-client folder even when the same friendly prefix repeats.
                string guid = Guid.NewGuid().ToString("N");



                // The package is opened on the template file and saved to a new location. The
                // template file is left as the source, and the using block releases the package
                // after SaveAs.
                using (ExcelPackage excelPackage = new ExcelPackage(_template)) {
                    // With this switch set, index 1 below addresses the first worksheet of the
                    // template.
                    excelPackage.Compatibility.IsWorksheets1Based = true;
                    OfficeOpenXml.ExcelWorksheet _worksheet = excelPackage.Workbook.Worksheets[1];


                    // Both routines receive the same arguments. Only the way they locate cells to
                    // fill differs by name, so switching useExcelTokens changes nothing else here.
                    if (useExcelTokens) {
                        PopulateCellsFromInvoiceUsingTokens(excelPackage, _worksheet, reportTemplate, invoiceID, false, pairs, signatureURL, 0, signatureText);
                    } else { 
                        PopulateCellsFromInvoice(excelPackage, _worksheet, reportTemplate, invoiceID, false, pairs, signatureURL, 0, signatureText);
                    }
                    // This name must stay identical to the one rebuilt below, because that rebuilt
                    // string is what the caller receives as the location of this file.
                    FileInfo location = new FileInfo(reportFolder + "\\" + friendlyPrefix + "-" + guid + ".xlsx");
                    excelPackage.SaveAs(location);
                }


                var path = reportFolder + "\\" + friendlyPrefix + "-" + guid + ".xlsx";
                if (isLocalPC)
                {
                    return path;
                }
                else
                {
                    return "https://" + path.Replace(substitute, "").Replace(@"\", "/");
                }
            }
            catch (Exception exc)
            {
                // Every failure is logged under the EPPlus label, whatever its source. The message
                // text alone is logged, without the stack.
                await Helpers.LogAsync("EPPlus", exc.Message);
                // ToString includes the exception type, stack trace and inner exceptions. A
                // failure raised anywhere inside the EPPlus library is therefore labelled even
                // when its Message does not mention it.
                if (exc.ToString().Contains("EPPlus")) {
                    return "Error: EPPlus Exception. " + exc.Message;
                } else { 
                    return "Error: " + exc.Message;
                }
            }
        }


        /// <summary>
        /// Flattens the Token list from CreateTransactionDictionaryForReference into key/value
        /// pairs and drops the group each token carried. Tokens arrive sorted by group, so keys are
        /// offered to AddKeyValue in that order, and AddKeyValue alone decides what a repeated key
        /// does. A group of SampleTemplate in any letter case yields an empty dictionary.
        /// </summary>
        public static async Task<Dictionary<string, object>> CreateTransactionDictionaryLab(long invoiceID, Languages language, string group)
        {
            Dictionary<string, object> pairs = new Dictionary<string, object>();
            var reference = await CreateTransactionDictionaryForReference(invoiceID, language, group);
            foreach (var token in reference)
            {
                AddKeyValue(pairs, token.Key, token.Value);
            }
            return pairs;
        }

        /// <summary>
        /// Builds a flat key/value set for one invoice. An empty group takes all non-deleted
        /// transactions, and any other value takes only transactions whose Group equals it exactly.
        /// </summary>
        public static async Task<Dictionary<string, object>> CreateTransactionDictionary(long invoiceID, Languages language, string group = "")
        {
            var db = new DatabaseContext();
            var pairs = new Dictionary<string, object>();
            var invoice = await db.Invoices.FindAsync(invoiceID);
            // invoiceID must name an existing invoice. Otherwise FindAsync gives null and reading
            // Company here throws to the caller before any query runs.
            var translationTable = Helpers.CreateDictionary((byte)language, invoice.Company.CompanyID, false, true, false);

            List<Transaction> transactions = null;

            if (group != "")
            {
                transactions = await db.Transactions
                    .Where(t => t.Invoice.InvoiceID == invoiceID && t.IsDeleted == false && t.Group == group)
                    .OrderBy(o => o.DisplayOrder).ToListAsync();
            }
            else
            {
                transactions = await db.Transactions
                    .Where(t => t.Invoice.InvoiceID == invoiceID && t.IsDeleted == false)
                    .OrderBy(o => o.DisplayOrder).ToListAsync();
            }

            if (invoice != null)
            {
                // Only the newest non-deleted report by CreatedAt is read. Take(1) keeps the query
                // to one row, and REPORT holds that report's Path.
                var reports = await db.Reports
                    .Where(r => r.Invoice.InvoiceID == invoice.InvoiceID && r.IsDeleted == false)
                    .OrderByDescending(o => o.CreatedAt).Take(1).ToListAsync();
                if (reports.Count > 0)
                {
                    AddKeyValue(pairs, "REPORT", FormatNull(reports[0].Path));
                }
                if (invoice.CreatedBy != null)
                {
                    // The creating user is matched by comparing UserName with the CreatedBy text.
                    // When no user matches, the three USER keys are simply absent.
                    var user = await db.Users.FirstOrDefaultAsync(u => u.UserName == invoice.CreatedBy);
                    if (user != null)
                    {
                        AddKeyValue(pairs, "USER.DISPLAYNAME", FormatNull(user.DisplayName));
                        AddKeyValue(pairs, "USER.CREDENTIALS", FormatNull(user.Credentials));
                        AddKeyValue(pairs, "USER.SIGNATURE", FormatNull(user.Signature));
                    }
                }
            }

            foreach (var transaction in transactions)
            {
                // InputType is upper-cased before the comparison, so Photo, photo and PHOTO all
                // take the snapshot branch.
                if (ParseNull(transaction.InputType).ToUpper() == "PHOTO")
                {
                    // The photo comes from the transaction's invoice, not from the transaction.
                    // Every photo transaction of one invoice therefore searches the same photo's
                    // snapshots, separated only by billable item.
                    var photo = transaction.Invoice.Photo;

                    if (photo != null)
                    {
                        if (transaction.BillableItem != null)
                        {
                            var billableItemID = transaction.BillableItem.BillableItemID;

                            // snapshots is an unexecuted query. Count, First and each foreach
                            // below run it again against the database, and with no OrderBy,
                            // "first" and the numbering follow whatever order the database
                            // returns.
                            var snapshots = db.Snapshots.Where(s => s.Photo.PhotoID == photo.PhotoID && s.BillableItem.BillableItemID == billableItemID && s.IsActive && s.IsDeleted == false);
                            if (snapshots != null)
                            {
                                if (snapshots.Count() > 0)
                                {
                                    // The first snapshot supplies the un-numbered keys, so
                                    // CODE.URL is the same image as CODE.URL1 below.
                                    Snapshot s = snapshots.First();

                                    AddKeyValue(pairs, transaction.BillableItem.Code + ".COMPASSDIRECTION", FormatNull(s.CompassDirection));
                                    AddKeyValue(pairs, transaction.BillableItem.Code + ".URL", FormatNull(s.ImagePath));
                                    AddKeyValue(pairs, transaction.BillableItem.Code + ".IMAGE", FormatNull(s.ImagePath));
                                    // UID and ID carry a two-element string array: the formatted
                                    // value, then the raw ImagePath.
                                    AddKeyValue(pairs, transaction.BillableItem.Code + ".UID", new string[] { FormatNull(s.UID), s.ImagePath });
                                    AddKeyValue(pairs, transaction.BillableItem.Code + ".ID", new string[] { FormatNull((object)s.SnapshotID), s.ImagePath });

                                    // Joins every snapshot's image path with CRLF, and Trim drops
                                    // the trailing break. Two snapshots with paths a and b give
                                    // "a\r\nb".
                                    string urls = "";
                                    foreach (Snapshot ss in snapshots)
                                    {
                                        urls += FormatNull(ss.ImagePath) + "\r\n";
                                    }
                                    urls = urls.Trim();

                                    AddKeyValue(pairs, transaction.BillableItem.Code + ".URLS", urls);
                                }

                                // multi-image support
                                int i = 0;
                                // Numbering starts at 1. For item code P1 with two snapshots, this
                                // adds P1.URL1, P1.URL2, P1.LABEL1 = "Figure 1" and P1.LABEL2 =
                                // "Figure 2", and no snapshots adds nothing.
                                foreach (Snapshot s in snapshots)
                                {
                                    i++;
                                    AddKeyValue(pairs, transaction.BillableItem.Code + ".COMPASSDIRECTION" + string.Format("{0}", i), FormatNull(s.CompassDirection));
                                    AddKeyValue(pairs, transaction.BillableItem.Code + ".URL" + string.Format("{0}", i), FormatNull(s.ImagePath));
                                    AddKeyValue(pairs, transaction.BillableItem.Code + ".IMAGE" + string.Format("{0}", i), FormatNull(s.ImagePath));
                                    AddKeyValue(pairs, transaction.BillableItem.Code + ".UID" + string.Format("{0}", i), new string[] { FormatNull(s.UID), s.ImagePath });
                                    AddKeyValue(pairs, transaction.BillableItem.Code + ".ID" + string.Format("{0}", i), new string[] { FormatNull((object)s.SnapshotID), s.ImagePath });
                                    AddKeyValue(pairs, transaction.BillableItem.Code + ".LABEL" + string.Format("{0}", i), String.Format("Figure {0}", i));
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Non-photo transactions are keyed by the transaction's BillableItemCode. Both
                    // the value and the QC text pass through the translation table.
                    AddKeyValue(pairs, transaction.BillableItemCode, Helpers.Translate(transaction.Value, translationTable));
                    string qcKey = transaction.BillableItemCode + ":QC";
                    AddKeyValue(pairs, qcKey, Helpers.Translate(transaction.QualityControl, translationTable));

                    // Non-photo transactions are assumed to have a BillableItem, since it is read
                    // here without a null check. The extra keys appear only for items that are
                    // both lab items and shown on the report.
                    if (transaction.BillableItem.IsLab && transaction.BillableItem.ShowOnReport)
                    {
                        // Each limit key is written only for a value above zero, so a zero or
                        // negative limit leaves no :LOD, :LOQ or :RL key at all.
                        if (transaction.BillableItem.LimitOfDetection > (decimal)0)
                            AddKeyValue(pairs, transaction.BillableItemCode + ":LOD", transaction.BillableItem.LimitOfDetection);

                        if (transaction.BillableItem.MethodQuantificationLimit > (decimal)0)
                            AddKeyValue(pairs, transaction.BillableItemCode + ":LOQ", transaction.BillableItem.MethodQuantificationLimit);

                        if (transaction.BillableItem.MethodDetectionLimit > (decimal)0)
                            AddKeyValue(pairs, transaction.BillableItemCode + ":RL", transaction.BillableItem.MethodDetectionLimit);

                        // VALUE holds the raw value, while the bare code key above holds the
                        // translated one.
                        AddKeyValue(pairs, transaction.BillableItemCode + ":VALUE", FormatNull(transaction.Value));
                        string qc = FormatNull(transaction.QualityControl);

                        // The item's Format is applied only when the QC text parses as a decimal
                        // in the current culture. For example, QC 3.14159 with Format 0.00 becomes
                        // 3.14, and non-numeric QC text is kept as it is.
                        if (transaction.BillableItem.Format != null && transaction.BillableItem.Format != "")
                        {
                            decimal qcDecimal = 0;
                            if (Decimal.TryParse(qc, out qcDecimal))
                            {
                                qc = qcDecimal.ToString(transaction.BillableItem.Format);
                            }
                        }

                        // The same :QC key was already offered at the translated value above.
                        // Which of the two entries the dictionary keeps is decided by AddKeyValue.
                        AddKeyValue(pairs, transaction.BillableItemCode + ":QC", qc);
                        AddKeyValue(pairs, transaction.BillableItemCode + ":CODE", FormatNull(transaction.BillableItem.Code));
                        AddKeyValue(pairs, transaction.BillableItemCode + ":DESC", FormatNull(transaction.BillableItem.Description));
                        AddKeyValue(pairs, transaction.BillableItemCode + ":UOM", FormatNull(transaction.BillableItem.UnitOfMeasure));
                        AddKeyValue(pairs, transaction.BillableItemCode + ":CERT", FormatNull(transaction.BillableItem.Certification));
                        AddKeyValue(pairs, transaction.BillableItemCode + ":METHOD#", FormatNull(transaction.BillableItem.Method));
                        AddKeyValue(pairs, transaction.BillableItemCode + ":METHOD", FormatNull(transaction.BillableItem.TestMethod));
                        AddKeyValue(pairs, transaction.BillableItemCode + ":STANDARD", FormatNull(transaction.BillableItem.StandardMethod));
                        AddKeyValue(pairs, transaction.BillableItemCode + ":RISK", FormatNull(transaction.BillableItem.Risk));
                    }
                }
            }

            if (invoice != null)
            {
                // TODAY uses the local clock, and DATE and TIME use the invoice's CreatedAt, whose
                // .Value throws if it is null. In these custom formats, / is replaced by the
                // current culture's date separator.
                AddKeyValue(pairs, "TODAY", DateTime.Now.ToString("yyyy/MM/dd"));
                AddKeyValue(pairs, "DATE", invoice.CreatedAt.Value.ToString("yyyy/MM/dd"));
                AddKeyValue(pairs, "TIME", invoice.CreatedAt.Value.ToString("HH:mm:ss"));

                AddKeyValue(pairs, "DOC#", FormatNull(invoice.InvoiceNumber));
                AddKeyValue(pairs, "SUMMARY1", FormatNull(invoice.Summary1));
                AddKeyValue(pairs, "SUMMARY2", FormatNull(invoice.Summary2));
                AddKeyValue(pairs, "SUMMARY3", FormatNull(invoice.Summary3));
                AddKeyValue(pairs, "SUMMARY4", FormatNull(invoice.Summary4));
                AddKeyValue(pairs, "SUMMARY5", FormatNull(invoice.Summary5));

                // The photo keys exist only when the invoice has a photo. COORDINATES is
                // "latitude,longitude", for example 1.5,-2.25.
                if (invoice.Photo != null)
                    AddKeyValue(pairs, "COORDINATES", FormatNull(String.Format("{0},{1}", invoice.Photo.Latitude, invoice.Photo.Longitude)));
                if (invoice.Photo != null)
                    AddKeyValue(pairs, "GEOLOCATION", FormatNull(invoice.Photo.LocationMarker));
                if (invoice.Photo != null)
                    AddKeyValue(pairs, "CATEGORY", FormatNull(invoice.Photo.Category));
                if (invoice.Photo != null)
                    AddKeyValue(pairs, "SEVERITY", FormatNull(invoice.Photo.Severity));
                if (invoice.Photo != null)
                    AddKeyValue(pairs, "FOLDER", FormatNull(invoice.Photo.Folder));
                if (invoice.Photo != null)
                    AddKeyValue(pairs, "CAUSE", FormatNull(invoice.Photo.Cause));
                if (invoice.Photo != null)
                    AddKeyValue(pairs, "DESCRIPTION", FormatNull(invoice.Photo.Description));
                if (invoice.Photo != null)
                    AddKeyValue(pairs, "ADDRESS", FormatNull(invoice.Photo.Address));

                if (invoice.Client != null)
                    AddKeyValue(pairs, "CLIENT.COMPANYNAME", FormatNull(invoice.Client.CompanyName));
            }

            return pairs;
        }

        /// <summary>
        /// Builds the same invoice data as Token items carrying a group. Document-level values go
        /// under the group "Document", and transaction values go under each transaction's Group.
        /// Unlike the flat dictionary, it also produces :SPEC, :CHECK and :LIMITED, and it formats
        /// :VALUE with the item's Format. The result is sorted by group before it is returned.
        /// </summary>
        public static async Task<List<Token>> CreateTransactionDictionaryForReference(long invoiceID, Languages language, string group)
        {
            var tokens = new List<Token>();

            var db = new DatabaseContext();
            var pairs = new Dictionary<string, object>();
            var invoice = await db.Invoices.FindAsync(invoiceID);
            // As in CreateTransactionDictionary, an unknown invoiceID throws here. A null group
            // also throws on the ToUpper call two lines below.
            var translationTable = Helpers.CreateDictionary((byte)language, invoice.Company.CompanyID, false, true, false);

            List<Transaction> transactions = new List<Transaction>();

            // A SampleTemplate group in any letter case returns the empty list before any
            // transaction or report is read.
            if (group.ToUpper() == "SAMPLETEMPLATE") { return tokens; }

            if (invoice != null)
            {
                // The transaction filter matches CreateTransactionDictionary's. The transactions
                // list stays empty unless an invoice was found.
                if (group != "")
                {
                    transactions = await db.Transactions
                        .Where(t => t.Invoice.InvoiceID == invoiceID && t.IsDeleted == false && t.Group == group)
                        .OrderBy(o => o.DisplayOrder).ToListAsync();
                }
                else
                {
                    transactions = await db.Transactions
                        .Where(t => t.Invoice.InvoiceID == invoiceID && t.IsDeleted == false)
                        .OrderBy(o => o.DisplayOrder).ToListAsync();
                }

                var reports = await db.Reports
                    .Where(r => r.Invoice.InvoiceID == invoice.InvoiceID && r.IsDeleted == false)
                    .OrderByDescending(o => o.CreatedAt).Take(1).ToListAsync();
                if (reports.Count > 0)
                {
                    AddToken(tokens, "Document", "REPORT", FormatNull(reports[0].Path));
                }
                if (invoice.CreatedBy != null)
                {
                    var user = await db.Users.FirstOrDefaultAsync(u => u.UserName == invoice.CreatedBy);
                    if (user != null)
                    {
                        AddToken(tokens, "Document", "USER.DISPLAYNAME", FormatNull(user.DisplayName));
                        AddToken(tokens, "Document", "USER.CREDENTIALS", FormatNull(user.Credentials));
                        AddToken(tokens, "Document", "USER.SIGNATURE", FormatNull(user.Signature));
                    }
                }

                // Document tokens are added before transaction tokens, but the final sort by group
                // decides where they end up in the returned list.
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
                    AddToken(tokens, "Document", "COORDINATES", FormatNull(String.Format("{0},{1}", invoice.Photo.Latitude, invoice.Photo.Longitude)));
                if (invoice.Photo != null)
                    AddToken(tokens, "Document", "GEOLOCATION", FormatNull(invoice.Photo.LocationMarker));
                if (invoice.Photo != null)
                    AddToken(tokens, "Document", "CATEGORY", FormatNull(invoice.Photo.Category));
                if (invoice.Photo != null)
                    AddToken(tokens, "Document", "SEVERITY", FormatNull(invoice.Photo.Severity));
                if (invoice.Photo != null)
                    AddToken(tokens, "Document", "FOLDER", FormatNull(invoice.Photo.Folder));
                if (invoice.Photo != null)
                    AddToken(tokens, "Document", "CAUSE", FormatNull(invoice.Photo.Cause));
                if (invoice.Photo != null)
                    AddToken(tokens, "Document", "DESCRIPTION", FormatNull(invoice.Photo.Description));
                if (invoice.Photo != null)
                    AddToken(tokens, "Document", "ADDRESS", FormatNull(invoice.Photo.Address));

                if (invoice.Client != null)
                    AddToken(tokens, "Document", "CLIENT.COMPANYNAME", FormatNull(invoice.Client.CompanyName));
            }

            foreach (var transaction in transactions)
            {
                // Same snapshot queries, numbering and URLS joining as in
                // CreateTransactionDictionary. The only difference is that every token is tagged
                // with the transaction's Group.
                if (ParseNull(transaction.InputType).ToUpper() == "PHOTO")
                {
                    var photo = transaction.Invoice.Photo;

                    if (photo != null)
                    {
                        if (transaction.BillableItem != null)
                        {
                            var billableItemID = transaction.BillableItem.BillableItemID;

                            var snapshots = db.Snapshots.Where(s => s.Photo.PhotoID == photo.PhotoID && s.BillableItem.BillableItemID == billableItemID && s.IsActive && s.IsDeleted == false);
                            if (snapshots != null)
                            {
                                if (snapshots.Count() > 0)
                                {
                                    Snapshot s = snapshots.First();

                                    AddToken(tokens, transaction.Group, transaction.BillableItem.Code + ".COMPASSDIRECTION", FormatNull(s.CompassDirection));
                                    AddToken(tokens, transaction.Group, transaction.BillableItem.Code + ".URL", FormatNull(s.ImagePath));
                                    AddToken(tokens, transaction.Group, transaction.BillableItem.Code + ".IMAGE", FormatNull(s.ImagePath));
                                    AddToken(tokens, transaction.Group, transaction.BillableItem.Code + ".UID", new string[] { FormatNull(s.UID), s.ImagePath });
                                    AddToken(tokens, transaction.Group, transaction.BillableItem.Code + ".ID", new string[] { FormatNull((object)s.SnapshotID), s.ImagePath });

                                    string urls = "";
                                    foreach (Snapshot ss in snapshots)
                                    {
                                        urls += FormatNull(ss.ImagePath) + "\r\n";
                                    }
                                    urls = urls.Trim();

                                    AddToken(tokens, transaction.Group, transaction.BillableItem.Code + ".URLS", urls);
                                }

                                // multi-image support
                                int i = 0;
                                foreach (Snapshot s in snapshots)
                                {
                                    i++;
                                    AddToken(tokens, transaction.Group, transaction.BillableItem.Code + ".COMPASSDIRECTION" + string.Format("{0}", i), FormatNull(s.CompassDirection));
                                    AddToken(tokens, transaction.Group, transaction.BillableItem.Code + ".URL" + string.Format("{0}", i), FormatNull(s.ImagePath));
                                    AddToken(tokens, transaction.Group, transaction.BillableItem.Code + ".IMAGE" + string.Format("{0}", i), FormatNull(s.ImagePath));
                                    AddToken(tokens, transaction.Group, transaction.BillableItem.Code + ".UID" + string.Format("{0}", i), new string[] { FormatNull(s.UID), s.ImagePath });
                                    AddToken(tokens, transaction.Group, transaction.BillableItem.Code + ".ID" + string.Format("{0}", i), new string[] { FormatNull((object)s.SnapshotID), s.ImagePath });
                                    AddToken(tokens, transaction.Group, transaction.BillableItem.Code + ".LABEL" + string.Format("{0}", i), String.Format("Figure {0}", i));
                                }
                            }
                        }
                    }
                }
                else
                {
                    AddToken(tokens, transaction.Group, transaction.BillableItemCode, Helpers.Translate(transaction.Value, translationTable));
                    string qcKey = transaction.BillableItemCode + ":QC";
                    AddToken(tokens, transaction.Group, qcKey, Helpers.Translate(transaction.QualityControl, translationTable));

                    if (transaction.BillableItem.IsLab && transaction.BillableItem.ShowOnReport)
                    {
                        // _documentValueLimited starts as the raw, unformatted value. It changes
                        // only if the detection-limit phrase applies below, so :LIMITED never
                        // picks up the Format applied to :VALUE.
                        string _documentValue = FormatNull(transaction.Value);
                        string _documentValueLimited = _documentValue;

                        // These three limit tokens are tagged with the group argument, not the
                        // transaction's Group. With an empty argument they sort ahead of every
                        // named group in the final ordering.
                        if (transaction.BillableItem.LimitOfDetection > (decimal)0)
                            AddToken(tokens, group, transaction.BillableItemCode + ":LOD", transaction.BillableItem.LimitOfDetection);

                        if (transaction.BillableItem.MethodQuantificationLimit > (decimal)0)
                            AddToken(tokens, group, transaction.BillableItemCode + ":LOQ", transaction.BillableItem.MethodQuantificationLimit);

                        if (transaction.BillableItem.MethodDetectionLimit > (decimal)0)
                            AddToken(tokens, group, transaction.BillableItemCode + ":RL", transaction.BillableItem.MethodDetectionLimit);

                        // Unlike the translated :QC token added just above, this one holds the raw
                        // QC text with no translation or Format, so the list carries two :QC
                        // tokens for each lab item.
                        AddToken(tokens, transaction.Group, transaction.BillableItemCode + ":QC", FormatNull(transaction.QualityControl));
                        AddToken(tokens, transaction.Group, transaction.BillableItemCode + ":CODE", FormatNull(transaction.BillableItem.Code));
                        AddToken(tokens, transaction.Group, transaction.BillableItemCode + ":DESC", FormatNull(transaction.BillableItem.Description));
                        AddToken(tokens, transaction.Group, transaction.BillableItemCode + ":UOM", FormatNull(transaction.BillableItem.UnitOfMeasure));

                        AddToken(tokens, transaction.Group, transaction.BillableItemCode + ":CERT", FormatNull(transaction.BillableItem.Certification));

                        AddToken(tokens, transaction.Group, transaction.BillableItemCode + ":METHOD#", FormatNull(transaction.BillableItem.Method));
                        AddToken(tokens, transaction.Group, transaction.BillableItemCode + ":METHOD", FormatNull(transaction.BillableItem.TestMethod));

                        AddToken(tokens, transaction.Group, transaction.BillableItemCode + ":STANDARD", FormatNull(transaction.BillableItem.StandardMethod));

                        AddToken(tokens, transaction.Group, transaction.BillableItemCode + ":RISK", FormatNull(transaction.BillableItem.Risk));
                        AddToken(tokens, transaction.Group, transaction.BillableItemCode + ":SPEC", FormatNull(transaction.BillableItem.Specification));

                        bool isDecimal = false;
                        decimal valueDecimal = 0;
                        // Parsing uses the current culture. A value such as "<0.5" or "ND" leaves
                        // isDecimal false, which skips formatting, the limit phrase and the range
                        // check.
                        var isDecimalTest = decimal.TryParse(_documentValue, out valueDecimal);
                        if (isDecimalTest)
                        {
                            isDecimal = true;
                        }

                        // Formatting replaces :VALUE only for numeric values. For example, 0.1234
                        // with Format 0.00 becomes "0.12".
                        var format = FormatNull(transaction.BillableItem.Format);
                        if (format != "")
                        {
                            if (isDecimal)
                                _documentValue = valueDecimal.ToString(format);
                        }

                        // The detection limit is turned into text and parsed back in the
                        // comparison below, so that text must be readable by decimal.Parse in the
                        // current culture.
                        string limitedValue = FormatNull((object)transaction.BillableItem.MethodDetectionLimit);
                        string limitedPhrase = FormatNull(transaction.BillableItem.MethodDetectionLimitPhrase);
                        // The phrase applies only when one is set and the numeric value lies
                        // strictly below the detection limit. For example, with a limit of 0.5, a
                        // value of 0.2 makes :LIMITED the phrase while :VALUE stays 0.2, and a
                        // value of exactly 0.5 keeps the number.
                        if (limitedPhrase != "")
                        {
                            // if below the method detection limit then render the limit phrase
                            if (isDecimal && valueDecimal < decimal.Parse(limitedValue))
                            {
                                _documentValueLimited = limitedPhrase;
                            }
                        }

                        // complex logic to determine the value to render for LOW, OK, and HIGH limits.
                        // if the value is out of spec then we produce a line that shows the result is out of specification
                        if (transaction.BillableItem.IsLimitWarningEnabled)
                        {
                            // The range check needs a numeric value. Non-numeric results get no
                            // :CHECK token even when warnings are enabled.
                            if (isDecimal)
                            {
                                var lower = transaction.BillableItem.LowerLimitReference;
                                var upper = transaction.BillableItem.UpperLimitReference;
                                var lowerPhrase = FormatNull(transaction.BillableItem.LowerLimitReferencePhrase);
                                var upperPhrase = FormatNull(transaction.BillableItem.UpperLimitReferencePhrase);
                                var withinLimitPhrase = FormatNull(transaction.BillableItem.WithinLimitReferencePhrase);

                                // Any empty phrase falls back to the formatted value, so :CHECK
                                // always holds either a phrase or the number itself.
                                if (lowerPhrase == "")
                                    lowerPhrase = _documentValue;
                                if (upperPhrase == "")
                                    upperPhrase = _documentValue;
                                if (withinLimitPhrase == "")
                                    withinLimitPhrase = _documentValue;

                                // Both bounds are inclusive. With lower 5 and upper 10, values of
                                // 5 and 10 take the within phrase, 4.9 takes the lower phrase and
                                // 10.1 takes the upper phrase.
                                if (valueDecimal >= lower && valueDecimal <= upper)
                                {
                                    AddToken(tokens, transaction.Group, transaction.BillableItemCode + ":CHECK", withinLimitPhrase);
                                }
                                else if (valueDecimal < lower)
                                {
                                    AddToken(tokens, transaction.Group, transaction.BillableItemCode + ":CHECK", lowerPhrase);
                                }
                                else if (valueDecimal > upper)
                                {
                                    AddToken(tokens, transaction.Group, transaction.BillableItemCode + ":CHECK", upperPhrase);
                                }
                            }
                        }

                        // :VALUE carries the formatted number, while :LIMITED carries the
                        // unformatted value or the detection-limit phrase.
                        AddToken(tokens, transaction.Group, transaction.BillableItemCode + ":VALUE", _documentValue);
                        AddToken(tokens, transaction.Group, transaction.BillableItemCode + ":LIMITED", _documentValueLimited);
                    }
                }
            }

            // OrderBy is a stable sort. Tokens keep their insertion order inside each group, so
            // transactions remain in DisplayOrder, and groups follow the default string ordering.
            tokens = tokens.OrderBy(o => o.Group).ToList();

            return tokens;
        }

    }

}
