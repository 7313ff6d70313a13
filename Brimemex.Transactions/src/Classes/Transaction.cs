/*
 * Tracks per-invoice status groups, queries status and client groupings from a REST API,
 * summarises purchase-order spend, renames transaction groups, renders reports, computes
 * turnaround days and builds a token reference workbook. Status flows from transactions whose
 * InputType starts with "STATUS-" into TransactionGroup rows through UpdateTransactionGroupStatus,
 * which both AddTransactionGroupStatus and ArchiveTransactionGroupStatus call once per matching
 * transaction. Database work opens a new DatabaseContext per call, and the REST calls build a new
 * RestClient each time. The shared state is the static Session, which supplies the current
 * company, user, client, invoice, settings and API credentials, so it must be populated before
 * most of these methods run. RenderReport and CreateTokenReport also drive WinForms: they write
 * progress into a Label, show message boxes and dialogs, and start external processes.
 */
using Brimemex.Core.API;
using Brimemex.Core.Entities;
using Newtonsoft.Json;
using RestSharp;
using RestSharp.Authenticators;
using RestSharp.Serializers.Json;
using System;
using System.Collections.Generic;
using System.Data;

using System.Diagnostics;
using System.Drawing;
using System.IO;

using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Net.NetworkInformation;
using System.Net.Security;

using System.Threading.Tasks;
using System.Windows.Forms;
using Brimemex.Core.Classes;
using DataTable = System.Data.DataTable;
using System.Data.Entity;
using Brimemex.Communication;




using Brimemex.Core.Forms;

using System.Runtime.CompilerServices;
using System.Diagnostics.Eventing.Reader;

namespace Brimemex.Transactions.Classes
{
    /// <summary>
    /// Holds no instance state. The nested classes are plain data shapes that are either
    /// deserialized from API JSON or serialized into request bodies.
    /// </summary>
    public static class Transaction
    {
        /// <summary>
        /// Shape of one item returned by the /transaction/groups endpoint. Json.NET binds the JSON
        /// keys to these property names, so renaming a property breaks that binding.
        /// </summary>
        public class TransactionGroup
        {
            public string? Description { get; set; }

            public string? Status { get; set; }

            /// <summary>
            /// Counted comes from the API response and is not computed anywhere in this class.
            /// </summary>
            public int Counted { get; set; }

        }

        /// <summary>
        /// Shape of one item returned by the /transaction/grouped-clients endpoint in
        /// GetTransactionGroupedClients.
        /// </summary>
        public class TransactionGroupedClient
        {
            public int Counted { get; set; }

            public string ClientNumber { get; set; } = "";

            public string CompanyName { get; set; } = "";

            /// <summary>
            /// If the JSON omits ClientID, the value stays at -1 rather than 0.
            /// </summary>
            public long ClientID { get; set; } = -1;

        }

        /// <summary>
        /// One map pin per invoice that has a photo. RenderReport serializes the list of these into
        /// Token.Content.
        /// </summary>
        public class MapMarker
        {
            public double Latitude { get; set; }

            public double Longitude { get; set; }

            public string Label { get; set; } = "";

            /// <summary>
            /// RenderReport always overwrites Color with a lowercased colour from the report
            /// template, so this default applies only to markers created elsewhere.
            /// </summary>
            public string Color { get; set; } = "Red";
        }

        /// <summary>
        /// View settings for a proximity map. Latitude and Longitude take the first marker's
        /// coordinates in RenderReport.
        /// </summary>
        public class ProximityMap
        {
            public double Latitude { get; set; }

            public double Longitude { get; set; }

            public List<MapMarker> Markers { get; set; }

            public Guid Id { get; set; }

            /// <summary>
            /// Both defaults here match the fallback values RenderReport uses when the template's
            /// Developer JSON gives none.
            /// </summary>
            public int Zoom { get; set; } = 19;

            public int CircleRadius { get; set; } = 5;
        }

        /// <summary>
        /// Body of the POST to the geospatial "token" endpoint. Identifier is the session key
        /// placed in the map link, and Content holds the markers as JSON.
        /// </summary>
        public class Token
        {
            public Guid ID { get; set; }

            public Guid ReferenceID { get; set; }

            public string Identifier { get; set; } = "";

            public string Content { get; set; } = "";

            public string Name { get; set; } = "";

            public string Description { get; set; } = "";
        }



        /// <summary>
        /// This is the centralized status mechanism
        /// </summary>
        /// <param name="transactionID"></param>
        /// <param name="description"></param>
        /// <param name="status"></param>
        /// <returns></returns>
        public static async Task UpdateTransactionGroupStatus(long companyID, long clientID, long invoiceID, long transactionID, string description, string status, string userName)
        {
            // Upserts one status row keyed by the transaction's invoice, the description and the
            // company. Four lookups by primary key come first, and if any of them is missing the
            // method returns without writing anything and without an error. The same timestamp
            // goes into the created and updated fields of a new row.
            DatabaseContext db = new DatabaseContext();
            Company? company = await db.Companies.FindAsync(companyID);
            Core.Entities.Client? client = await db.Clients.FindAsync(clientID);
            Core.Entities.Invoice? invoice = await db.Invoices.FindAsync(invoiceID);
            Brimemex.Core.Entities.Transaction? transaction = await db.Transactions.FindAsync(transactionID);
            DateTime UTCDateTime = DateTime.Now;

            // All four entities must exist. For example, a valid invoice with a deleted client
            // record writes nothing.
            if (company != null && client != null && invoice != null && transaction != null)
            {
                //Update the status group
                var transactionGroup = await db.TransactionGroups.FirstOrDefaultAsync(t => t.Invoice.InvoiceID == transaction.Invoice.InvoiceID && t.Description == description && t.Company.CompanyID == companyID);

                // An existing row only gets new LastUpdated fields and a new Status. Its Company,
                // Client and Transaction links stay as they were when it was first created.
                if (transactionGroup != null)
                {
                    transactionGroup.LastUpdatedAt = UTCDateTime;
                    transactionGroup.LastUpdatedBy = userName;
                    transactionGroup.Status = status;

                    await db.SaveChangesAsync();
                }
                else
                {
                    // A new row links all four loaded entities. Because they come from this same
                    // context, EF attaches them rather than inserting copies.
                    Brimemex.Core.Entities.TransactionGroup transactionGroupCreate = new Brimemex.Core.Entities.TransactionGroup();
                    transactionGroupCreate.Company = company;
                    transactionGroupCreate.Client = client;
                    transactionGroupCreate.Invoice = invoice;
                    transactionGroupCreate.Transaction = transaction;
                    transactionGroupCreate.CreatedAt = UTCDateTime;
                    transactionGroupCreate.CreatedBy = userName;
                    transactionGroupCreate.LastUpdatedAt = UTCDateTime;
                    transactionGroupCreate.LastUpdatedBy = userName;
                    transactionGroupCreate.Description = description;
                    transactionGroupCreate.Status = status;

                    // Add followed by SaveChangesAsync inserts the row. A second call with the
                    // same invoice and description then takes the update branch above.
                    db.TransactionGroups.Add(transactionGroupCreate);

                    await db.SaveChangesAsync();
                }
            }
        }

        /// <summary>
        /// For each non-deleted STATUS- transaction on the invoice, uses Group as the description
        /// and Value as the status. Two transactions with the same Group update the same row one
        /// after the other, so the one processed last wins. The query has no ordering, so the
        /// database decides which one that is.
        /// </summary>
        public static async Task AddTransactionGroupStatus(long companyID, long clientID, long invoiceID, string userName)
        {
            DatabaseContext dbContext = new DatabaseContext();

            //1) Transactions to find
            var statusTransaction = await dbContext.Transactions.Where(t => t.InputType.StartsWith("STATUS-")
                                                                                && t.Invoice.InvoiceID == invoiceID
                                                                                && t.Client.ClientID == clientID
                                                                                && t.Company.CompanyID == companyID
                                                                                && !t.IsDeleted).ToListAsync();


            //Assume all statuses are the same
            foreach (Brimemex.Core.Entities.Transaction transaction in statusTransaction)
            {
                var status = transaction.Value;
                var description = transaction.Group;

                // Each call opens its own context and is awaited in turn, so the upserts run one
                // at a time and not concurrently.
                await UpdateTransactionGroupStatus(companyID, clientID, invoiceID, transaction.TransactionID, description, status, userName);

            }
        }


        /// <summary>
        /// Sets every STATUS- group on the invoice to an archived status, using the same
        /// transaction query as AddTransactionGroupStatus.
        /// </summary>
        public static async Task ArchiveTransactionGroupStatus(long companyID, long clientID, long invoiceID, string userName)
        {
            DatabaseContext dbContext = new DatabaseContext();

            //1) Transactions to find
            var statusTransaction = await dbContext.Transactions.Where(t => t.InputType.StartsWith("STATUS-")
                                                                                && t.Invoice.InvoiceID == invoiceID
                                                                                && t.Client.ClientID == clientID
                                                                                && t.Company.CompanyID == companyID
                                                                                && !t.IsDeleted).ToListAsync();


            //2) Check if I should be enclosed the status in *|status|* for the Archival system to work!
            bool isArchiveSystemActive = Session.Setting?.WorksheetStatuses?.Contains("*|") == true ? true : false;

            // Archive mode is on when Session.Setting.WorksheetStatuses contains "*|". A null
            // Setting or null WorksheetStatuses counts as off. In archive mode the status is
            // stored as "*|Archived|*", the same marker form that GetTransactionGroupedClients
            // strips before calling the API.
            string status = "Archived";

            if (isArchiveSystemActive)
            {
                status = "*|Archived|*";
            }
            else
            {
                status = "Archived";
            }

            //Assume all statuses are the same
            foreach (Brimemex.Core.Entities.Transaction transaction in statusTransaction)
            {
                var description = transaction.Group;

                // Only the status changes. Each transaction's Group is kept as the description, so
                // existing rows are updated in place and missing ones are created already
                // archived.
                await UpdateTransactionGroupStatus(companyID, clientID, invoiceID, transaction.TransactionID, description, status, userName);
            }
        }


        /// <summary>
        /// API call to get the transaction group status
        /// </summary>
        /// <param name="description"></param>
        /// <param name="filter"></param>
        /// <returns></returns>
        public static async Task<List<TransactionGroup>?> GetTransactionGroupStatus(string? description, string? filter = null)
        {
            // Builds the path from the session company. For example, company 5 with description
            // "Lab" gives "/transaction/groups/5/Lab/", and a null description gives
            // "/transaction/groups/5/".
            string path = $"/transaction/groups/{Session.Company.CompanyID}/";

            if (description != null)
            {
                path = $"/transaction/groups/{Session.Company.CompanyID}/{description}/";
            }

            // Basic authentication uses the session user name and password, sent through the
            // client options.
            var restClient = new RestClient(new RestClientOptions(Session.WebAPIPath)
            {
                Authenticator = new HttpBasicAuthenticator(Session.UserName, Session.Password)
            });

            var request = new RestRequest(path, Method.Get);

            // When given, the filter is sent as the "filter" query parameter. With no filter, no
            // query string is added.
            if (filter != null)
            {
                request.AddQueryParameter("filter", filter);
            }

            // Any exception during the request or deserialization returns null, and so does a null
            // or non-JSON body, because Json.NET throws on those. Callers must treat null as a
            // failure rather than as an empty list.
            try
            {
                var response = await restClient.ExecuteAsync(request);

                var transactionGroups = JsonConvert.DeserializeObject<List<TransactionGroup>>(response.Content);

                return transactionGroups;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Removes archive markers before building the URL. For example, "*|Archived|*" becomes
        /// "Archived", giving "/transaction/grouped-clients/5/Lab/Archived/".
        /// </summary>
        public static async Task<List<TransactionGroupedClient>?> GetTransactionGroupedClients(string description, string status, string? filter = null)
        {
            status = status.Replace("*|", "").Replace("|*", "");

            string path = $"/transaction/grouped-clients/{Session.Company.CompanyID}/{description}/{status}/";

            // Here the authenticator is set on the request instead of on the client options. Both
            // ways send basic credentials from Session.
            var restClient = new RestClient(Session.WebAPIPath);

            var request = new RestRequest(path, Method.Get)
            {
                Authenticator = new HttpBasicAuthenticator(Session.UserName, Session.Password)
            };

            if (filter != null)
            {
                request.AddQueryParameter("filter", filter);
            }

            // This method has no try/catch, so network or JSON errors reach the caller as
            // exceptions, unlike GetTransactionGroupStatus.
            var response = await restClient.ExecuteAsync(request);

            var data = JsonConvert.DeserializeObject<List<TransactionGroupedClient>>(response.Content);

            return data;

        }

        /// <summary>
        /// Returns each distinct Description in first-seen order. A null Description is added once
        /// like any other value. List.Contains makes this quadratic, which only matters for very
        /// long lists.
        /// </summary>
        public static List<string> GetUniqueTransactionGroupDescriptions(List<TransactionGroup> transactionGroups)
        {
            List<string> groupings = new List<string>();

            foreach (TransactionGroup group in transactionGroups)
            {
                if (!groupings.Contains(group.Description))
                {
                    groupings.Add(group.Description);
                }
            }

            return groupings;
        }

        /// <summary>
        /// Returns five display strings in a fixed order, or an empty list when the invoice is
        /// missing or has no purchase order. The per-contract limits are filled in only when the
        /// invoice's purchase order equals the client's, and otherwise stay 0.
        /// </summary>
        public static async Task<List<string>> GetPurchaseOrderSummary(long invoiceID)
        {
            DatabaseContext dbContext = new DatabaseContext();

            List<long> transactionTypeIDs = new List<long>();
            decimal totalPOPerContract = 0;
            decimal monthlyTotalPOPerContract = 0;

            List<string> data = new List<string>();

            var invoice = await dbContext.Invoices.FindAsync(invoiceID);

            if (invoice != null)
            {
                //Update the Client PO as well
                var client = await dbContext.Clients.FindAsync(invoice.Client.ClientID);

                if (client != null)
                {
                    if (invoice.PurchaseOrder == client.PurchaseOrder)
                    {
                        // For example, a client POValue of 12000 gives a contract total of 13800,
                        // and with a POTerm of 12 the monthly limit is 1150.
                        totalPOPerContract = client.POValue * 1.15M;

                        // A zero term is treated as one month so that the division below cannot
                        // divide by zero. The change is only in memory, because this method never
                        // calls SaveChangesAsync.
                        if (client.POTerm == 0)
                        {
                            client.POTerm = 1;
                        }

                        monthlyTotalPOPerContract = totalPOPerContract / client.POTerm;
                    }
                }


                if (invoice.PurchaseOrder != null)
                {
                    // Only invoices with transaction type id 7 that share this purchase-order
                    // number are summed, newest first. The current invoice is counted too if it
                    // has that type.
                    transactionTypeIDs = new List<long> { 7 };

                    List<Core.Entities.Invoice> invoices = await dbContext.Invoices.Where(i => i.PurchaseOrder == invoice.PurchaseOrder && transactionTypeIDs.Contains(i.TransactionType.TransactionTypeID)).OrderByDescending(o => o.InvoiceID).ToListAsync();


                    decimal sum = 0;
                    int count = 0;

                    // For example, matching totals of 1000, 2000 and 500 give a sum of 3500 and a
                    // count of 3.
                    foreach (var i in invoices)
                    {
                        sum = sum + i.Total;
                        count = count + 1;
                    }

                    //How much money can be spent for this month
                    decimal balanceCurrentMonth = Math.Round(monthlyTotalPOPerContract - invoice.Total, 2);

                    // The entries, in order, are: term, invoice total with the monthly balance, PO
                    // spend with the PO balance, invoice count, and tiered price list. Callers
                    // read them by position. For example, a monthly limit of 1150 and an invoice
                    // total of 400 show "Balance 750.00".
                    data.Add($"{client.POTerm} Months");
                    data.Add($"{invoice.Total} (Balance {balanceCurrentMonth}) (Total {Math.Round(monthlyTotalPOPerContract, 2)}) VAT Incl.");

                    //How much of the PO is actually available
                    decimal balanceCurrentPurchaseOrder = Math.Round(totalPOPerContract - sum, 2);

                    // For example, a contract total of 13800 minus a sum of 3500 shows "Balance
                    // 10300.00".
                    data.Add($"{sum} (Balance {balanceCurrentPurchaseOrder}) VAT Incl.");
                    data.Add($"{count}");
                    data.Add($"{client.TieredPriceList}");
                }
            }

            return data;
        }

        /// <summary>
        /// Allow the caller to rename all the transactions in the group
        /// </summary>
        /// <param name="invoiceID"></param>
        /// <param name="groupName"></param>
        /// <param name="newGroupName"></param>
        /// <returns></returns>
        public static async Task CloneTransactionGroup(long invoiceID, string? groupName, string newGroupName)
        {
            // Renames in place: every non-deleted transaction of the invoice in the session
            // company whose Group equals groupName gets newGroupName. No new rows are created.
            DatabaseContext dbContext = new DatabaseContext();

            List<Brimemex.Core.Entities.Transaction>? transactions = await dbContext.Transactions.Where(t => t.Company.CompanyID == Session.Company.CompanyID && t.Invoice.InvoiceID == invoiceID && t.IsDeleted == false && t.Group == groupName).OrderBy(o => o.DisplayOrder).ToListAsync();

            if (transactions != null)
            {
                foreach (Brimemex.Core.Entities.Transaction transaction in transactions)
                {
                    // Only Group and the Updated fields change. Values, display order and links
                    // are unchanged.
                    transaction.Group = newGroupName;
                    transaction.UpdatedBy = Session.User.CreatedBy;
                    transaction.UpdatedAt = DateTime.Now;
                }
            }

            // One SaveChangesAsync call writes all the renames together. When nothing matched, it
            // saves nothing.
            await dbContext.SaveChangesAsync();
        }


        /// <summary>
        /// Looks up the active template for a form name within the session company and returns its
        /// GUID, or null when none matches. If several active templates share the name, the
        /// database picks which one comes first.
        /// </summary>
        public static async Task<string?> GetReportGUID(string FormName)
        {
            DatabaseContext db = new DatabaseContext();

            var reportTemplate = await db.ReportTemplates.FirstOrDefaultAsync(r => r.FormName == FormName && r.IsActive == true && r.Company.CompanyID == Session.Company.CompanyID);

            if (reportTemplate != null)
            {
                return reportTemplate.GUID;
            }

            return null;
        }

        public static async Task<string?> RenderReport(string templateGuid, Label label, List<long> invoiceIDs, bool createPDF, bool launch)
        {
            // Renders a report for the given invoices according to the template found by GUID. The
            // possible flows are: an external folder parser, an HTML Word merge with a proximity
            // map, a horizontal tests report, one combined token-row report, or one document per
            // invoice. The return value is a file path or URL, an "ERROR:" message, "" when no
            // active template matches, or null. This method sets label.Text and opens dialogs, and
            // WinForms does not allow that from another thread, so callers await it on the UI
            // thread.
            bool isDebug = false;

            Reporting.MultiLineExcelReport multiLineExcelReport = new Reporting.MultiLineExcelReport();

            multiLineExcelReport.Invoices = null;
            // Signing starts off and is switched on below only from the template, when a PDF is
            // requested or several samples share a page.
            multiLineExcelReport.IsToBeSigned = false; //ADOBE blocks any document that is ETAG enabled
            multiLineExcelReport.InvoiceIDs = invoiceIDs;
            multiLineExcelReport.IsToBeConvertedToPDF = createPDF;
            multiLineExcelReport.ReportGUI = templateGuid;

            string path = "";

            DatabaseContext db = new DatabaseContext();

            string webViewFilename = "";

            string result = "";

            // The template is matched by GUID and active flag alone, with no company filter.
            var reportTemplate = await db.ReportTemplates.FirstOrDefaultAsync(r => r.GUID == templateGuid && r.IsActive == true);

            if (reportTemplate != null)
            {
                //All new templates
                var systemCode = "";

                if (reportTemplate.SystemCode != null)
                {
                    systemCode = reportTemplate.SystemCode.ToString();

                    if (systemCode.ToUpper().Contains("FOLDER_"))
                    {
                        string reportName = systemCode.Replace("FOLDER_", "");
                        // For example, SystemCode "FOLDER_Monthly" gives reportName "Monthly" and
                        // uses the Monthly folder under the fixed templates path.
                        string folderPath = $@"C:\Brimemex\Reports\Templates\{reportName}";

                        // A missing folder is created empty and the method returns a message, so
                        // the next call with the same template finds the folder.
                        if (!Directory.Exists(folderPath))
                        {
                            Directory.CreateDirectory(folderPath);
                            return "No Folder Template Found";
                        }
                        else
                        {
                            string uniqueIdentifierIgnore = "SAMPID";
                            string ignoreCodes = "DOCNO,SAMPID,SAMPMATRIX,LABID,SAMPDESC,SAMPLOC,SAMPTYPE,SAMPPOINT,SAMPCON,REMARK,DATES,DATER,DATEV";

                            // Only the first invoice id is used here. An empty invoiceIDs list
                            // throws InvalidOperationException at this point, outside any catch.
                            var transactionDictionaryResult = await Brimemex.Core.Classes.OpenXMLExcel.BuildTransactionDictionaries(invoiceIDs.First(), Session.Company.CompanyID, Languages.English, uniqueIdentifierIgnore, ignoreCodes);

                            // 1) Build one flat key-value dictionary
                            //    (General first, then System, so “General” keys win over the System ones)
                            Dictionary<string, object> merged =
                                transactionDictionaryResult.GeneralDictionary
                                    .Concat(transactionDictionaryResult.SystemDictionary)
                                    .GroupBy(kvp => kvp.Key)  // in case of duplicates, take the first one
                                    .ToDictionary(g => g.Key, g => g.First().Value);

                            // 2) Find & remove empty ones
                            List<string> emptyStringKeys = merged
                                .Where(kvp =>
                                    kvp.Value == null
                                    || (kvp.Value is string s && string.IsNullOrWhiteSpace(s))
                                )
                                .Select(kvp => kvp.Key)
                                .ToList();

                            // The keys were collected into a separate list first because removing
                            // entries while enumerating a Dictionary throws.
                            foreach (var key in emptyStringKeys)
                                merged.Remove(key);

                            // meta.json in the template folder is overwritten on every run. It
                            // holds the merged general and system values with empty entries
                            // removed.
                            string meta = JsonConvert.SerializeObject(merged, Formatting.Indented);
                            System.IO.File.WriteAllText(Path.Combine(folderPath, "meta.json"), meta);


                            // Gets one filtered dictionary per sample, in the order
                            // SamplesDictionary enumerates them.
                            List<Dictionary<string, object>> sampleTokens = new List<Dictionary<string, object>>();

                            foreach (KeyValuePair<string, Dictionary<string, object>> sampleEntry in transactionDictionaryResult.SamplesDictionary)
                            {

                                // create a shallow clone so we don’t mutate the original
                                var filteredTokens = new Dictionary<string, object>(sampleEntry.Value);

                                // find all keys whose VALUE is null OR empty/whitespace *string*
                                var emptySampleKeys = filteredTokens
                                    .Where(kvp =>
                                        kvp.Value == null
                                        || (kvp.Value is string s && string.IsNullOrWhiteSpace(s))
                                    )
                                    .Select(kvp => kvp.Key)
                                    .ToList();

                                // remove them
                                foreach (var key in emptySampleKeys)
                                    filteredTokens.Remove(key);

                                // Empty values are dropped per sample, so the sample objects in
                                // tokens.json can have different key sets.
                                sampleTokens.Add(filteredTokens);


                            }

                            // tokens.json sits next to meta.json and is also overwritten on every
                            // run.
                            string metas = JsonConvert.SerializeObject(sampleTokens, Formatting.Indented);
                            System.IO.File.WriteAllText(Path.Combine(folderPath, "tokens.json"), metas);



                            // Builds tests.json: one object per sample with SAMPLE_NUMBER and a
                            // Tests array of its visible tests.
                            List<Dictionary<string, object>> outputRoot = new();

                            foreach (KeyValuePair<string, Dictionary<string, object>> sampleEntry in transactionDictionaryResult.SamplesDictionary)
                            {
                                string sample = sampleEntry.Key;
                                Dictionary<string, object> tokens = sampleEntry.Value;

                                // collect the test prefixes of all keys containing ":VALUE"
                                var testList = tokens.Keys
                                     .Where(k => k != null && k.Contains(":VALUE"))
                                     .Select(k => k.Substring(0, k.IndexOf(":VALUE", StringComparison.Ordinal)))
                                     .Distinct()
                                     .ToList();

                                // build the “Tests” array
                                List<Dictionary<string, object>> testsArray = new();
                                // For example, keys "PH:VALUE", "PH:SHOW", "PH:DESC", "PH:CODE"
                                // and "PH:UOM" give prefix "PH". The test is included only when
                                // SHOW reads exactly "True", which a boolean true produces through
                                // DictGetString. A missing SHOW key hides the test.
                                foreach (var prefix in testList)
                                {
                                    if (DictGetString(tokens, prefix + ":SHOW") == "True")
                                    {
                                        // A missing DESC, CODE, UOM or VALUE key becomes ""
                                        // instead of failing, because DictGetString returns "" for
                                        // missing keys.
                                        var testEntry = new Dictionary<string, object>
                                        {
                                            ["TEST_NAME"] = DictGetString(tokens, prefix + ":DESC"),
                                            ["TEST_CODE"] = DictGetString(tokens, prefix + ":CODE"),
                                            ["TEST_UNIT"] = DictGetString(tokens, prefix + ":UOM"),
                                            ["RESULT"] = DictGetString(tokens, prefix + ":VALUE")
                                        };
                                        testsArray.Add(testEntry);
                                    }
                                }

                                // wrap up for this sample
                                outputRoot.Add(new Dictionary<string, object>
                                {
                                    ["SAMPLE_NUMBER"] = sample,
                                    ["Tests"] = testsArray
                                });
                            }

                            // serialize
                            string jsonOutput = JsonConvert.SerializeObject(outputRoot, Formatting.Indented);

                            // write to single file
                            File.WriteAllText(Path.Combine(folderPath, "tests.json"), jsonOutput);


                            // If the parser executable is not at this fixed path, none of the
                            // branches below run. Execution falls through to the normal template
                            // settings and extension branches.
                            var exe = @"C:\Brimemex\Reports\Bin\BrimemexExcelFormParser.exe";

                            if (File.Exists(exe))
                            {
                                // Quotes are removed from the name so it stays one quoted
                                // argument. For example, "Monthly" becomes --template "Monthly".
                                var psi = new ProcessStartInfo
                                {
                                    FileName = exe,
                                    Arguments = $"--template \"{reportName.Replace("\"", "")}\"",
                                    UseShellExecute = false,   // no shell. required to redirect and to capture output
                                    RedirectStandardOutput = true,
                                    RedirectStandardError = true,
                                    CreateNoWindow = true      // no console since the exe is a console subsystem app
                                };

                                // Any failure to start the process, read its output or parse its
                                // result file is returned as an "ERROR: " string instead of being
                                // thrown.
                                try
                                {
                                    using (var proc = Process.Start(psi))
                                    {
                                        // read stdout/stderr fully, stderr alongside so neither pipe fills
                                        var stderrTask = proc.StandardError.ReadToEndAsync();
                                        var stdout = proc.StandardOutput.ReadToEnd();
                                        // Waiting on Result here blocks until stderr closes, which
                                        // happens only after stdout has been fully read on the
                                        // line above.
                                        var stderr = stderrTask.Result;

                                        // Both pipes are drained before waiting for exit, so
                                        // ExitCode is valid on the next line.
                                        proc.WaitForExit();

                                        // A non-zero exit code returns the stderr text inside the
                                        // error string, and the parser's output file is not read.
                                        if (proc.ExitCode != 0)
                                        {
                                            return $"ERROR: Parser exited with code {proc.ExitCode}. {stderr}";
                                        }

                                        // The parser creates Output/output.json inside the template folder
                                        var outputJsonPath = Path.Combine(folderPath, "Output", "output.json");
                                        if (!File.Exists(outputJsonPath))
                                        {
                                            return $"ERROR: Parser did not produce {outputJsonPath}";
                                        }

                                        // Read the report path from the parser output
                                        dynamic dynamicRoot = JsonConvert.DeserializeObject(File.ReadAllText(outputJsonPath));
                                        // The parser writes a JSON file whose ReportPath property
                                        // names the generated report. That path must exist on disk
                                        // to count as success.
                                        string reportPath = dynamicRoot?.ReportPath?.ToString();

                                        if (string.IsNullOrWhiteSpace(reportPath) || !File.Exists(reportPath))
                                            return $"ERROR: Parser output ReportPath is missing or invalid: '{reportPath}'";

                                        // On success the local report path is returned, and none
                                        // of the template or extension handling below runs.
                                        return reportPath;

                                    }
                                }
                                catch (Exception ex)
                                {
                                    return $"ERROR: {ex.Message}";
                                }
                            }
                        }
                    }
                }
                // Reached for templates that are not folder templates, or when the parser
                // executable is missing. The token flag is copied from the template.
                multiLineExcelReport.IsExcelTokens = reportTemplate.IsExcelTokensUsed;

                // Signing follows the template only when a PDF is requested or several samples
                // share a page. Otherwise it stays false.
                if (createPDF == true)
                {
                    multiLineExcelReport.IsToBeSigned = reportTemplate.IsAddSignature; //ADOBE blocks any document that is ETAG enabled
                }


                if (reportTemplate.IsMultipleSamplesPerPage)
                {
                    multiLineExcelReport.IsToBeSigned = reportTemplate.IsAddSignature; //ADOBE blocks any document that is ETAG enabled
                }
            }


            //Allow us to create individual launch an multiple individual documents apart from having all the InvoiceIDs in one document
            if (reportTemplate == null) return "";

            // Copied before branching on the extension. The per-invoice loop below also checks
            // this flag directly in its debug path.
            multiLineExcelReport.IsIndividualReports = reportTemplate.IsIndividualReports;

            // For example, an HTML template shows "Creating HTML Document..." in the caller's
            // label.
            label.Text = $"Creating {reportTemplate.Extension} Document...";

            if (isDebug == true)
            {
                label.Text = label.Text + "Debug flag is set!";
            }

            if (reportTemplate != null)
            {
                var web = "";

                // HTML templates produce a Word merge and post a proximity-map token, then show
                // both links in a dialog.
                if (reportTemplate.Extension == Extensions.HTML)
                {
                    // path is cleared, passed to the Word merge, and then reused to hold the map
                    // link.
                    path = "";

                    // 1) Build the markers list
                    var markers = new List<MapMarker>();

                    // Markers are built only when the template enables the proximity map.
                    // Otherwise an empty marker list is posted.
                    if (reportTemplate.IsProximityMapEnabled)
                    {
                        int counter = 0;
                        double viewLatitude = 0;
                        double viewLongitude = 0;


                        // The counter goes up for every invoice, including those without a photo.
                        // For example, invoices A (photo), B (no photo) and C (photo) give markers
                        // labelled "1" and "3".
                        foreach (long invoiceID in invoiceIDs)
                        {
                            //Displaying a number
                            counter++;


                            // find the invoice (hence the glorious exception if not)
                            Core.Entities.Invoice invoice = await db.Invoices.FindAsync(invoiceID);


                            // Only invoices with a Photo get a marker, placed at that photo's
                            // coordinates.
                            if (invoice.Photo != null)
                            {
                                // The default colour comes from the template in lower case.
                                // FormatNull turns a missing setting into "".
                                string color = FormatNull(reportTemplate.ProximityMapDefaultMarkerColor).ToLower();
                                string code = FormatNull(reportTemplate.ProximityMapFormTokenTrigger);

                                // The first non-deleted transaction on the invoice with the
                                // template's trigger code decides whether the trigger colour
                                // applies.
                                Brimemex.Core.Entities.Transaction transaction = await db.Transactions.FirstOrDefaultAsync(t => t.Invoice.InvoiceID == invoice.InvoiceID && t.BillableItemCode == code && t.IsDeleted == false);

                                if (transaction != null)
                                {
                                    // The match ignores case. For example, trigger phrase "yes"
                                    // and transaction value "YES" switch the marker to the trigger
                                    // colour.
                                    if (transaction.Value.ToUpper() == FormatNull(reportTemplate.ProximityMapTriggerPhrase).ToUpper())
                                    {
                                        color = FormatNull(reportTemplate.ProximityMapTriggerMarkerColor).ToLower();
                                    }
                                }

                                double lat = invoice.Photo.Latitude;
                                double lng = invoice.Photo.Longitude;

                                // 0,0 marks "not set yet", so the first photographed invoice
                                // becomes the map centre. A photo at exactly 0,0 would let the
                                // next photo take over.
                                if (viewLatitude == 0 && viewLongitude == 0)
                                {
                                    viewLatitude = lat;
                                    viewLongitude = lng;
                                }

                                // The label is the running counter as text, so pins match the
                                // invoice's position in invoiceIDs.
                                var marker = new MapMarker
                                {
                                    Label = $"{counter}",
                                    Color = color,
                                    Latitude = lat,
                                    Longitude = lng
                                };

                                markers.Add(marker);
                            }
                        }

                        // Values to be used
                        int zoom = 19;
                        // Defaults used unless the template's Developer JSON gives other values.
                        int radius = 5;

                        // Developer holds JSON from the template. Its ProximityMapZoomLevel and
                        // ProximityMapCircleRadius properties are read dynamically when present.
                        if (reportTemplate.Developer != null)
                        {
                            dynamic json = JsonConvert.DeserializeObject(reportTemplate.Developer);

                            if (json.ProximityMapZoomLevel != null)
                            {
                                if (Int32.TryParse(json.ProximityMapZoomLevel.ToString(), out zoom))
                                {
                                    zoom = json.ProximityMapZoomLevel;
                                }
                            }


                            if (json.ProximityMapCircleRadius != null)
                            {
                                if (Int32.TryParse(json.ProximityMapCircleRadius.ToString(), out radius))
                                {
                                    radius = json.ProximityMapCircleRadius;
                                }
                            }
                        }

                        // Wrap it up in the Content object
                        var content = new ProximityMap
                        {
                            Id = Guid.Empty,
                            Latitude = viewLatitude,
                            Longitude = viewLongitude,
                            Markers = markers,
                            Zoom = zoom,
                            CircleRadius = radius
                        };
                    }

                    //Proceed with the worddoc merge and map creation
                    webViewFilename = await WordInterop.CreateWordReportFromForm(invoiceIDs, label, reportTemplate, path);


                    // 3) POST it to the API
                    Token token = new Token();
                    // Empty IDs are sent, and a fresh GUID in "N" format (32 hex digits, no
                    // hyphens) serves as the session key in the map link.
                    token.ID = Guid.Empty;
                    token.ReferenceID = Guid.Empty;
                    token.Name = "Proximity Map";
                    token.Identifier = Guid.NewGuid().ToString("N");

                    // The geospatial base URL comes from the GeospatialAPIPath app setting, with a
                    // built-in fallback when the setting is absent.
                    var _apiBaseUrl = System.Configuration.ConfigurationManager.AppSettings["GeospatialAPIPath"] ?? "https://geospatial-service.example/v1";



                    // Base of the link shown to the user. The map link becomes this base plus
                    // "/map?session=" and the token identifier.
                    web = "https://lims.example";

                    // A separate client from the Session API, with its own fixed basic
                    // credentials.
                    var _client = new RestClient(new RestClientOptions(_apiBaseUrl)
                    {
                        Authenticator = new HttpBasicAuthenticator("GEOSPATIAL_USERNAME", "GEOSPATIAL_PASSWORD")
                    });

                    // Content is filled with the markers JSON before the token is attached as the
                    // body.
                    var request = new RestRequest("token", Method.Post);
                    string markersJson = JsonConvert.SerializeObject(markers);
                    token.Content = markersJson;
                    request.AddBody(token);

                    // run it
                    try
                    {
                        // A transport-level error shows a message box, but the link is still built
                        // and shown afterwards. An exception shows a box and leaves path empty.
                        var response = await _client.ExecuteAsync(request);

                        if (response.ResponseStatus == ResponseStatus.Error)
                        {
                            MessageBox.Show("Error: " + response.Content);
                        }

                        path = $"{web}/map?session={token.Identifier}";
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show("Error: " + ex.Message);
                    }

                    // The label is reset before the modal dialog opens.
                    label.Text = $"Ready";

                    // The dialog text lists the Word download location and the map link.
                    // ShowDialog blocks until the user closes it, and then the Word file name is
                    // returned.
                    var data = $"Your report is ready\r\nDownload at:\r\n{webViewFilename}\r\n";
                    data += $"Proximity Map:\r\n{path}";

                    Notepad notepad = new Notepad();
                    notepad.SetNotes(data);
                    notepad.ShowDialog();

                    return webViewFilename;
                }
                else if (reportTemplate.Extension == Extensions.DOCX)
                {
                    // DOCX templates may delegate to a horizontal tests report. Otherwise they
                    // build one combined report when TokenRow is positive, or one document per
                    // invoice.
                    string script = "";
                    dynamic Dev = null;
                    if (reportTemplate.Developer != null)
                    {
                        Dev = JsonConvert.DeserializeObject(reportTemplate.Developer);
                        if (Dev != null)
                        {
                            if (Dev.ReportType != null)
                            {
                                script = Dev.ReportType.ToString();
                            }

                            // ReportType "HORIZONTALTESTS", in any case, hands off entirely to the
                            // horizontal report with the user's credentials and signature (null
                            // becomes ""), and its result is returned as is.
                            if (Dev.ReportType != null)
                            {
                                script = Dev.ReportType.ToString();
                                if (script.ToUpper() == "HORIZONTALTESTS")
                                {
                                    string parameters1 = FormatNull(Session.User.Credentials);
                                    string parameters2 = FormatNull(Session.User.Signature);

                                    return await Core.Classes.OpenXMLExcel.HorizontalTestReport(invoiceIDs, Session.Company.CompanyID, reportTemplate.GUID, parameters1, parameters2);
                                }
                            }
                        }
                    }


                    // A positive TokenRow builds one report covering all invoices. Zero or below
                    // goes to the per-invoice loop.
                    if (reportTemplate.TokenRow > 0)
                    {
                        // Reverse changes the caller's list in place, so after this method returns
                        // the caller sees invoiceIDs in reverse order.
                        invoiceIDs.Reverse(); //Add to the top of the stack for overload reports to work from the top
                        if (isDebug == true)
                        {
                            result = await ExcelInterop.CreateOOXMLDocument(invoiceIDs, true, true, templateGuid, Session.Company.CompanyID, null, null, reportTemplate.IsExcelTokensUsed);
                        }
                        else
                        {
                            // The shared report settings object goes to the multi-report builder
                            // with all invoice ids at once.
                            result = await Laboratory.CreateExcelMultiReport(multiLineExcelReport);
                        }

                        // A null result shows a generic message. A result containing "ERROR" in
                        // any case is shown in a message box, and the method then ends at the
                        // final return null.
                        if (result != null)
                        {
                            if (!result.ToUpper().Contains("ERROR"))
                            {
                                // With launch on and an http result, the file is downloaded into a
                                // temp subfolder named from the current minute (yyyyMMddHHmm) and
                                // then opened. Runs in the same minute share that folder.
                                if (launch == true & result.StartsWith("http"))
                                {
                                    var ext = Path.GetExtension(result);
                                    var invalidChars = Path.GetInvalidFileNameChars();
                                    string documentName = $"Report_{DateTime.Now.Ticks}";
                                    foreach (var c in invalidChars) documentName = documentName.Replace(c, '_');
                                    var res = "Brimemex_Reports_" + DateTime.Now.ToString("yyyyMMddHHmm");

                                    var tempFolderParent = Path.Combine(Path.GetTempPath(), res);
                                    Directory.CreateDirectory(tempFolderParent);
                                    WebClient wc = new WebClient();
                                    path = tempFolderParent + "\\" + documentName + ext;

                                    wc.DownloadFile(result, path);
                                    Process.Start(path);
                                }
                                // The URL is returned, not the local download path, even when a
                                // download happened.
                                return result;
                            }
                            else
                            {
                                MessageBox.Show(result);
                            }
                        }
                        else
                        {
                            MessageBox.Show("Unable to create Excel report.");
                        }
                    }
                    else
                    {
                        //Allow for injection into an existing document without tokens
                        Company company = await db.Companies.FindAsync(Session.Company.CompanyID);
                        // The per-invoice path loads the company once and reuses it for every
                        // Report row saved below.
                        var count = invoiceIDs.Count();

                        int documentCounter = 0;


                        // The temp folder is created before the loop, even if no document is
                        // downloaded into it.
                        var res = "Brimemex_Reports_" + DateTime.Now.ToString("yyyyMMddHHmm");

                        var tempFolderParent = Path.Combine(Path.GetTempPath(), res);
                        Directory.CreateDirectory(tempFolderParent);

                        foreach (long invoiceID in invoiceIDs)
                        {
                            documentCounter++;
                            // For example, the third of five invoices shows "Creating Excel
                            // Document 3 of 5...".
                            label.Text = $"Creating Excel Document {documentCounter} of {count}...";


                            Core.Entities.Invoice invoice = await db.Invoices.FindAsync(invoiceID);

                            List<long> destinationInvoiceIDs = new List<long>();
                            destinationInvoiceIDs.Add(invoiceID);
                            // The same report settings object is reused, with InvoiceIDs replaced
                            // by the current single id on each pass.
                            multiLineExcelReport.InvoiceIDs = destinationInvoiceIDs;

                            // The debug branch picks a builder in this order: individual reports,
                            // then several samples per page, then SystemCode "v2", then the
                            // default builder.
                            if (isDebug == true)
                            {
                                label.Text = label.Text + "DEBUG flag is set!";

                                if (reportTemplate.IsIndividualReports == true)
                                {
                                    result = await ExcelInterop.CreateOOXMLDocumentSample(destinationInvoiceIDs, true, true, templateGuid, Session.Company.CompanyID, null, "Debugger", reportTemplate.IsExcelTokensUsed);
                                }
                                else if (reportTemplate.IsMultipleSamplesPerPage == true)
                                {
                                    var sessionUserSignature = "https://storage.example/logos/signature.png";
                                    if (Session.User?.Signature != null)
                                    {
                                        sessionUserSignature = Session.User?.Signature;
                                    }

                                    var sessionUserInstructor = "Instructor";
                                    if (Session.User?.Credentials != null)
                                    {
                                        sessionUserInstructor = Session.User?.Credentials;
                                    }

                                    // The signature and instructor values fall back to fixed
                                    // defaults when the session user has none.
                                    result = await ExcelInterop.CreateOOXMLDocumentMultiSample(destinationInvoiceIDs, true, true, templateGuid, Session.Company.CompanyID, sessionUserSignature, sessionUserInstructor, reportTemplate.IsExcelTokensUsed);
                                }
                                else if (reportTemplate.SystemCode == "v2")
                                {
                                    result = await ExcelInterop.CreateOOXMLDocumentV2(destinationInvoiceIDs, true, true, templateGuid, Session.Company.CompanyID, null, "Debugger", reportTemplate.IsExcelTokensUsed);
                                }
                                else
                                {
                                    result = await ExcelInterop.CreateOOXMLDocument(destinationInvoiceIDs, true, true, templateGuid, Session.Company.CompanyID, null, "Debugger", reportTemplate.IsExcelTokensUsed);
                                }
                            }
                            else
                            {
                                // The normal path builds one single-invoice report per pass.
                                result = await Laboratory.CreateExcelMultiReport(multiLineExcelReport);
                            }

                            if (result != null)
                            {
                                if (!result.ToUpper().Contains("ERROR"))
                                {
                                    //Save a copy in our database so it can be transmitted back using an attachment
                                    label.Text = "Adding Excel source document";

                                    // Each successful invoice gets a Report row that points at the
                                    // result, which may be a URL or a path, and is recorded as a
                                    // system report by the session user.
                                    Report report = new Report();
                                    report.Company = company;
                                    report.Invoice = invoice;
                                    report.CreatedAt = DateTime.Now;
                                    report.CreatedBy = Session.User.UserName;
                                    report.Description = reportTemplate.Description ?? "";
                                    report.Extension = reportTemplate.Extension;
                                    report.Language = reportTemplate.Language;
                                    report.ReportType = ReportType.SystemReport;
                                    report.Path = result;
                                    db.Reports.Add(report);

                                    // Saving on every pass keeps the rows for earlier invoices
                                    // even if a later invoice fails.
                                    await db.SaveChangesAsync();

                                    if (result != null)
                                    {
                                        // A URL result is downloaded into the shared temp folder
                                        // as the invoice number plus ticks, with invalid file-name
                                        // characters replaced by "_". For example, "INV/12"
                                        // becomes "INV_12_" followed by the ticks.
                                        if (result.StartsWith("http"))
                                        {
                                            var ext = Path.GetExtension(result);
                                            var invalidChars = Path.GetInvalidFileNameChars();
                                            string documentName = $"{invoice.InvoiceNumber}_{DateTime.Now.Ticks}";
                                            foreach (var c in invalidChars) documentName = documentName.Replace(c, '_');

                                            WebClient wc = new WebClient();
                                            path = tempFolderParent + "\\" + documentName + ext;

                                            wc.DownloadFile(result, path);

                                            // Outcomes by case: launch on with a single invoice
                                            // opens the file and ends the loop; launch off with a
                                            // single invoice returns the local path; launch off
                                            // with several invoices keeps downloading. Launch on
                                            // with several invoices also keeps looping and opens
                                            // the folder afterwards.
                                            if (launch == true & invoiceIDs.Count == 1)
                                            {
                                                Process.Start(path);
                                                continue;
                                            }
                                            else if (launch == false & invoiceIDs.Count == 1)
                                            {
                                                return path;
                                            }
                                            else if (launch == false & invoiceIDs.Count > 1)
                                            {
                                                continue;
                                            }
                                        }
                                        else
                                        {
                                            // A non-URL result is used directly. It is opened or
                                            // returned only when exactly one invoice was
                                            // requested.
                                            if (launch == true & invoiceIDs.Count == 1)
                                            {
                                                Process.Start(result);
                                            }
                                            else if (launch == false & invoiceIDs.Count == 1)
                                            {
                                                return result;
                                            }
                                        }
                                    }
                                }
                            }
                        }


                        //Too many paths are causing the return value not to be valid
                        label.Text = "";

                        // With several invoices and launch on, the folder holding every download
                        // is opened in one go.
                        if (launch == true && count > 1)
                        {
                            Process.Start(tempFolderParent);
                        }

                        // Multi-invoice runs and single-invoice runs with launch on end here with
                        // null, so callers get no path back.
                        return null;
                    }
                }
            }

            // Reached when the extension is neither HTML nor DOCX, or after a token-row report
            // failed.
            return null;
        }


        // — tiny helper
        private static string FormatNull(object obj)
        {
            // Treats null and a database null the same, so template settings read through this
            // never cause a null reference in the ToLower or ToUpper calls that follow.
            if (obj == null || obj == DBNull.Value)
                return "";
            return obj.ToString();
        }

        /// <summary>
        /// Writes turnaround days into Summary4 and "Done" or "Busy" into Summary5. The start is
        /// the earliest trigger-code transaction whose value is not "0", and the end is a matching
        /// end-code transaction. With no start, the invoice is left unchanged.
        /// </summary>
        public static async Task CalculateTAT(long invoiceID)
        {
            // adjust your own trigger/end markers here:
            const string tatTriggerCode = "FFM";             // dispatch transaction
            const string tatTriggerValue = "0";
            const string tatEndCode = "REPS";            // end transaction
            const string tatEndValues = "Signed,Rejected";  // comma-separated list

            DatabaseContext db = new DatabaseContext();
            var invoice = await db.Invoices.FindAsync(invoiceID);

            // A missing invoice returns before any transaction query runs.
            if (invoice == null)
                return;

            // 1) Find the earliest dispatch transaction
            var start = await db.Transactions

                .Where(t =>
                    t.Invoice.InvoiceID == invoiceID &&
                    t.BillableItemCode == tatTriggerCode &&
                    t.Value != tatTriggerValue
                )
                .OrderBy(t => t.CreatedAt)
                .Take(1)
                .FirstOrDefaultAsync();

            // 2) Find a rejection/signature transaction
            var end = await db.Transactions
                .FirstOrDefaultAsync(t =>
                    t.Invoice.InvoiceID == invoiceID &&
                    t.BillableItemCode == tatEndCode &&
                    tatEndValues.Contains(t.Value)
                );

            // When both are found, the elapsed time is measured between the two transactions'
            // CreatedAt values.
            if (start != null && end != null)
            {
                // project finished → compute days
                var span = end.CreatedAt - start.CreatedAt;
                // TimeSpan.Days drops any partial day. For example, day 1 at 09:00 to day 4 at
                // 08:00 is 2 days 23 hours, which stores "2".
                int days = span.Days;

                invoice.Summary4 = days.ToString();    // total days
                invoice.Summary5 = "Done";             // project complete
            }
            else if (start != null && end == null)
            {
                // project still in progress → compute as of today
                var span = DateTime.Now - start.CreatedAt;
                // While no end transaction exists, days are counted up to the local current time
                // and grow on each call.
                int days = span.Days;

                invoice.Summary4 = days.ToString();    // days so far
                invoice.Summary5 = "Busy";             // still running
            }

            // Always called, which does nothing when neither branch changed the invoice.
            await db.SaveChangesAsync();
        }

        /// <summary>
        /// Builds a four-sheet workbook: general tokens, sample tokens with ":" in their key,
        /// system tokens, and a three-row starter template. It saves the workbook to the temp
        /// folder and opens it.
        /// </summary>
        public static async Task CreateTokenReport(long invoiceID, Label label)
        {
            string path = "";
            DataSet ds = new DataSet();

            /* — plain‑text data — */
            List<string> lines = new List<string>();
            List<string> linesSample = new List<string>();
            List<string> lines2 = new List<string>();

            List<string> templateRows = new List<string>();
            List<DataTable> dataTables = new List<DataTable>();
            // Each list is tab-separated text with its header row first. Tabs inside descriptions
            // and values are replaced below so that every row keeps its column count.
            lines.Add("Description\tToken\tValue");
            linesSample.Add("Description\tToken\tValue");
            lines2.Add("Token\tValue");

            string templateRow1 = "";//Counter
            string templateRow2 = "";//Header
            string templateRow3 = "";//Values
            DatabaseContext db = new DatabaseContext();
            // Token values come from the transaction dictionary for this invoice in English. The
            // transaction list is only used to look up descriptions by code.
            var entries = await ExcelInterop.CreateTransactionDictionary(invoiceID, Languages.English, "");
            var transactions = await db.Transactions.Where(t => t.Invoice.InvoiceID == invoiceID && t.Company.CompanyID == Session.Company.CompanyID && t.IsDeleted == false).ToListAsync();

            // ──────────────────────────────────────────────
            // Progress setup
            // ──────────────────────────────────────────────
            int counter = 0;
            int total = entries.Count;
            // Section markers are skipped, but they still advance the counter, so the starter
            // template's numbers can have gaps.
            string[] ignoredCodes = new[] { "SECTIONSTART", "SECTIONEND" };
            foreach (var entry in entries)
            {
                counter = counter + 1;

                if (label != null)
                {
                    label.Text = $"General: Processing {counter} of {total}...";
                }

                // The description comes from the first transaction whose code matches the key's
                // part before ":", and is "" when there is none.
                string description = TransactionDescription(entry.Key, transactions);

                bool contains = ignoredCodes.Contains(entry.Key);

                if (!contains)
                {
                    description = description.Replace("\t", " ");
                    // Keys with ":" go to the Sample sheet only and never into the starter
                    // template.
                    if (entry.Key.Contains(":"))
                    {
                        linesSample.Add(description + "\t" + AddBrackets(entry.Key) + "\t" + entry.Value.ToString().Replace("\t", ", "));
                    }
                    else
                    {

                        lines.Add(description + "\t" + AddBrackets(entry.Key) + "\t" + entry.Value.ToString().Replace("\t", ", "));

                        //Build the template
                        templateRow1 = templateRow1 + string.Format("{0}\t", counter);
                        templateRow2 = templateRow2 + description + "\t";
                        templateRow3 = templateRow3 + entry.Key + "\t";
                    }
                }
            }

            // Trailing tabs are trimmed so that each template row does not end with an empty
            // column.
            templateRows.Add(templateRow1.TrimEnd('\t'));
            templateRows.Add(templateRow2.TrimEnd('\t'));
            templateRows.Add(templateRow3.TrimEnd('\t'));

            // The system tokens use Session.Client and Session.Invoice, not the invoiceID
            // argument, so the Available sheet reflects the session's invoice.
            Dictionary<string, object> systemTransactions = await Laboratory.CreateSystemTransactions(Session.Client.ClientID, Session.Invoice.InvoiceID);

            // ── Second part ──
            counter = 0;
            // The counter is reset so the label progress starts again at 1 for the system pass.
            total = systemTransactions.Count;

            foreach (var entry in systemTransactions)
            {
                counter = counter + 1;

                if (label != null)
                {
                    label.Text = $"System: Processing {counter} of {total}...";
                }

                // A null value becomes an empty cell instead of throwing in ToString.
                string value = "";
                if (entry.Value != null)
                {
                    value = entry.Value.ToString();
                }

                lines2.Add(AddBrackets(entry.Key) + "\t" + value.ToString().Replace("\t", ", "));
            }


            // Any failure while building the tables, exporting or opening the file shows a message
            // box and is not rethrown.
            try
            {
                // — turn each into a DataTable and point your output at Excel —
                DataTable dt1 = ExcelInterop.CreateDTFromCSV(lines, "General");
                DataTable dtsample = ExcelInterop.CreateDTFromCSV(linesSample, "Sample");
                DataTable dt2 = ExcelInterop.CreateDTFromCSV(lines2, "Available");
                DataTable dt3 = ExcelInterop.CreateDTFromCSV(templateRows, "Starter Template");

                dataTables.Add(dt1); //Tokens
                dataTables.Add(dtsample); // Sample Tokens
                dataTables.Add(dt2); //System tokens available

                // The sheets are added in the order General, Sample, Available, Starter Template.
                dataTables.Add(dt3); //Starter template 

                foreach (var tb in dataTables)
                {
                    ds.Tables.Add(tb);
                }

                // — export to Excel —
                string tempPath = System.IO.Path.GetTempPath();
                // GetTempPath ends with a directory separator, so plain concatenation gives a
                // valid path. For example, the file name is ReferenceTokenReport_ followed by the
                // yyyyMMdd_HHmmss timestamp and .xlsx.
                path = string.Format("{0}ReferenceTokenReport_{1:yyyyMMdd_HHmmss}.xlsx", tempPath, DateTime.Now);

                ExcelInterop.ExportDocument(path ?? "", ds);
                // UseShellExecute set to true opens the workbook with the program registered for
                // .xlsx files.
                Process.Start(new ProcessStartInfo
                {
                    FileName = path,
                    UseShellExecute = true
                });
            }
            catch (Exception ex)
            {
                MessageBox.Show("Failed to open directory or file: " + ex.Message);
            }



        }


        public static string AddBrackets(string value)
        {
            // Produces template token syntax. For example, "PH" becomes "{{PH}}".
            return "{{" + value + "}}";
        }

        public static string TransactionDescription(string code, List<Brimemex.Core.Entities.Transaction> transactions)
        {
            // Only the part before the first ":" is compared. For example, "PH:VALUE" looks up
            // code "PH".
            if (code.Contains(':')) code = code.Split(':')[0];

            var first = transactions.FirstOrDefault(t => t.BillableItemCode == code);
            return first != null ? first.Description : "";
        }

        // returns "" when the key is missing or the value is null/empty
        internal static string DictGetString(Dictionary<string, object> d, string key)
        {
            // A null dictionary or a missing key returns "" without throwing.
            if (d == null || !d.TryGetValue(key, out var raw))
                return "";

            if (raw == null)
                return "";

            // avoid "System.Collections.Generic.List`1[System.String]" for list values
            if (raw is string s) return s ?? "";
            // Non-string values go through ToString. For example, a boolean true becomes "True",
            // which is the value the SHOW check in RenderReport compares against.
            return raw.ToString() ?? "";
        }

    }
}
