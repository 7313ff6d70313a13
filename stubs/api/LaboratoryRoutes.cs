// Stands in for the web API's laboratory and document-view routes (Brimemex.Core.API.Laboratory and
// Brimemex.Core.API.Invoice): laboratory/calculate/{invoiceID} runs Brimemex.Transactions's calculation,
// laboratory/duplicate-simple and laboratory/duplicate copy a document with Brimemex.Transactions's document code,
// laboratory/sync-interface-results/{labNumber} runs Brimemex.Transactions's interface sync,
// laboratory/populate-lab-result-fact/{invoiceID} writes a lab report's results into rpt.LabResultFact,
// laboratory/create-interface-reports/{template}/{client}/{affiliate} makes lab reports of interface
// results (copy, sync, calculate, result facts), and
// invoice/view/{number}/{format}/{token} checks the token against the stored Salt/Hash and writes the
// document as a plain HTML file, answering its file:// address.
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Brimemex.Core.Entities;
using CreateReportOutcome = Brimemex.Core.API.Laboratory.CreateReportOutcome;
using TransactionsInvoice = Brimemex.Transactions.Classes.Invoice;
using TransactionsLaboratory = Brimemex.Transactions.Classes.Laboratory;

namespace Brimemex.Stubs.Api
{
    public static class LaboratoryRoutes
    {
        private class DuplicateSimpleBody
        {
            public long InvoiceID { get; set; }
            public long AffiliateID { get; set; }
            public DateTime TransactionDate { get; set; }
            public long CompanyID { get; set; }
            public long ClientID { get; set; }
        }

        private class DuplicateBody
        {
            public long InvoiceID { get; set; }
            public long AffiliateID { get; set; }
            public string Shift { get; set; }
            public DateTime CollectionDate { get; set; }
            public long CompanyID { get; set; }
            public string Type { get; set; }
            public string Version { get; set; }
        }

        public static void Register(ApiServer server)
        {
            server.Map("GET", "laboratory/calculate/{invoiceID}", Calculate);
            server.Map("POST", "laboratory/duplicate-simple", DuplicateSimple);
            server.Map("POST", "laboratory/duplicate", Duplicate);
            server.Map("GET", "laboratory/populate-lab-result-fact/{invoiceID}", PopulateLabResultFact);
            server.Map("POST", "laboratory/create-interface-reports/{templateInvoiceID}/{clientID}/{affiliateID}", CreateInterfaceReports);
            server.Map("GET", "laboratory/sync-interface-results/{labNumber}", SyncInterfaceResults);
            server.Map("GET", "invoice/view/{number}/{format}/{token}", View);
        }

        /// <summary>The document of the signed-in user's company, or null.</summary>
        private static Invoice OwnInvoice(DatabaseContext db, long invoiceID, ApiRequest request)
        {
            Invoice invoice = db.Invoices.Include(i => i.Company).FirstOrDefault(i => i.InvoiceID == invoiceID);
            return invoice != null && invoice.Company != null && invoice.Company.CompanyID == request.Account.CompanyID ? invoice : null;
        }

        /// <summary>Recalculates every live line of the document (Brimemex.Transactions's Laboratory.Calculations); answers "OK" or an error.</summary>
        private static async Task<ApiResult> Calculate(ApiRequest request)
        {
            if (!long.TryParse(request.Segment(2), out long invoiceID))
                return ApiResult.Error(HttpStatusCode.BadRequest, "The document must be a number.");
            using (var db = new DatabaseContext())
            {
                if (OwnInvoice(db, invoiceID, request) == null)
                    return ApiResult.Error(HttpStatusCode.NotFound, "No document " + invoiceID + ".");
            }
            try
            {
                var result = await TransactionsLaboratory.Calculations(invoiceID, null);
                if (result == null) return ApiResult.Ok("OK: templates are not calculated");
                // Only lab reports and forms have formulas; the editor recalculates every kind of document.
                return ApiResult.Ok(result.IsCalculationSuccessful ? "OK" : "OK: only lab reports and forms are calculated");
            }
            catch (Exception ex)
            {
                return ApiResult.Error(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>Imports the lab number's interface weighings and results into its document (Brimemex.Transactions's Laboratory.SyncInterfaceResults); answers the document ID, or -1.</summary>
        private static async Task<ApiResult> SyncInterfaceResults(ApiRequest request)
        {
            try
            {
                long invoiceID = await TransactionsLaboratory.SyncInterfaceResults(request.Segment(2) ?? "", request.Account.CompanyID);
                return ApiResult.Ok(invoiceID.ToString());
            }
            catch (Exception ex)
            {
                return ApiResult.Error(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// Copies the document's live lines onto a new, unnumbered document of the same kind for the
        /// affiliate and client (its callers number it); answers the new InvoiceID.
        /// </summary>
        private static async Task<ApiResult> DuplicateSimple(ApiRequest request)
        {
            DuplicateSimpleBody body = request.BodyAs<DuplicateSimpleBody>();
            if (body == null) return ApiResult.Error(HttpStatusCode.BadRequest, "No body.");
            if (body.CompanyID != request.Account.CompanyID)
                return ApiResult.Error(HttpStatusCode.Forbidden, "The documents of another company are not yours to copy.");
            long transactionTypeID;
            Invoice source;
            using (var db = new DatabaseContext())
            {
                source = OwnInvoice(db, body.InvoiceID, request);
                if (source == null) return ApiResult.Error(HttpStatusCode.NotFound, "No document " + body.InvoiceID + ".");
                if (db.Clients.Find(body.ClientID) == null) return ApiResult.Error(HttpStatusCode.BadRequest, "No client " + body.ClientID + ".");
                transactionTypeID = source.TransactionType.TransactionTypeID;
            }
            long copyID = await CopyDocument(source, transactionTypeID, body.TransactionDate, body.CompanyID, body.AffiliateID, body.ClientID, request, null, false);
            return ApiResult.Ok(copyID.ToString());
        }

        /// <summary>
        /// Copies the template onto a new document of the given type code for the template's client and the
        /// affiliate, dated the collection date, with the shift and version; answers the new InvoiceID.
        /// </summary>
        private static async Task<ApiResult> Duplicate(ApiRequest request)
        {
            DuplicateBody body = request.BodyAs<DuplicateBody>();
            if (body == null) return ApiResult.Error(HttpStatusCode.BadRequest, "No body.");
            if (body.CompanyID != request.Account.CompanyID)
                return ApiResult.Error(HttpStatusCode.Forbidden, "The documents of another company are not yours to copy.");
            Invoice source;
            long transactionTypeID, clientID;
            using (var db = new DatabaseContext())
            {
                source = OwnInvoice(db, body.InvoiceID, request);
                if (source == null) return ApiResult.Error(HttpStatusCode.NotFound, "No document " + body.InvoiceID + ".");
                TransactionType type = db.TransactionTypes.FirstOrDefault(t => t.Code == body.Type);
                if (type == null) return ApiResult.Error(HttpStatusCode.BadRequest, "No document type " + body.Type + ".");
                transactionTypeID = type.TransactionTypeID;
                clientID = source.Client?.ClientID ?? 0;
            }
            long copyID = await CopyDocument(source, transactionTypeID, body.CollectionDate, body.CompanyID, body.AffiliateID, clientID, request, copy =>
            {
                copy.Shift = body.Shift ?? "";
                copy.Version = body.Version ?? "";
            });
            return ApiResult.Ok(copyID.ToString());
        }

        /// <summary>
        /// Copies the document's live lines onto a new document of the type for the affiliate (0: none) and
        /// client (Brimemex.Transactions's CreateNewInvoice, AssignPattern, CalculateInvoiceTotals, UpdateInvoiceMetaData);
        /// adjust may set fields, and a number it sets is kept; numbered unless assignNumber is false.
        /// Answers the new InvoiceID.
        /// </summary>
        private static async Task<long> CopyDocument(Invoice source, long transactionTypeID, DateTime transactionDate, long companyID, long affiliateID,
            long clientID, ApiRequest request, Action<Invoice> adjust, bool assignNumber = true)
        {
            long sourceID = source.InvoiceID;
            Invoice created = await TransactionsInvoice.CreateNewInvoice(source.Description, false, null, transactionDate, DateTime.Now,
                companyID, affiliateID == 0 ? (long?)null : affiliateID, transactionTypeID, clientID, request.Account.User.UserName, assignNumber);

            using (var db = new DatabaseContext())
            {
                Invoice copy = db.Invoices.Include(i => i.Company).First(i => i.InvoiceID == created.InvoiceID);
                copy.ReportName = source.ReportName;
                copy.TaxDescription = source.TaxDescription;
                copy.IsTaxApplicable = source.IsTaxApplicable;
                copy.TaxRate = source.TaxRate;
                string number = copy.InvoiceNumber;
                adjust?.Invoke(copy);

                List<Transaction> lines = db.Transactions.Include(t => t.Company)
                    .Where(t => t.Invoice.InvoiceID == sourceID && !t.IsDeleted).OrderBy(t => t.DisplayOrder).ToList();
                foreach (Transaction line in lines)
                {
                    var values = db.Entry(line).CurrentValues.Clone();
                    Transaction t = (Transaction)values.ToObject();
                    t.TransactionID = 0;
                    t.CreatedAt = DateTime.Now;
                    t.CreatedBy = request.Account.User.UserName;
                    t.Invoice = copy;
                    t.Client = copy.Client;
                    t.Affiliate = copy.Affiliate;
                    t.Company = copy.Company;
                    t.TransactionType = line.TransactionType;
                    t.BillableItem = line.BillableItem;
                    t.Batch = null;
                    t.Payment = null;
                    db.Transactions.Add(t);
                }

                await db.SaveChangesAsync();
                // CreateNewInvoice numbered the document before its report name, shift and version were
                // copied; the pattern is applied again with them, unless adjust set a number.
                if (!string.IsNullOrEmpty(number) && copy.InvoiceNumber == number)
                {
                    copy.InvoiceNumber = await Core.Classes.Invoice.AssignPattern(copy, null);
                    await db.SaveChangesAsync();
                }
            }
            await TransactionsInvoice.CalculateInvoiceTotals(created, true);
            await TransactionsInvoice.UpdateInvoiceMetaData(created.InvoiceID);
            return created.InvoiceID;
        }

        /// <summary>Rewrites the document's rows of rpt.LabResultFact from its lines (WriteLabResultFacts); answers how many were written.</summary>
        private static Task<ApiResult> PopulateLabResultFact(ApiRequest request)
        {
            if (!long.TryParse(request.Segment(2), out long invoiceID))
                return Task.FromResult(ApiResult.Error(HttpStatusCode.BadRequest, "The document must be a number."));
            using (var db = new DatabaseContext())
            {
                Invoice invoice = OwnInvoice(db, invoiceID, request);
                if (invoice == null) return Task.FromResult(ApiResult.Error(HttpStatusCode.NotFound, "No document " + invoiceID + "."));
                return Task.FromResult(ApiResult.Ok(WriteLabResultFacts(db, invoice).ToString()));
            }
        }

        /// <summary>
        /// Replaces the document's rows of rpt.LabResultFact with one row per live reported line that has a
        /// value: the lab number is the document number, tested at its date, site and sample point those of
        /// the lab number's first interface result (Note, SessionName); "&lt;" and "&gt;" values are below LOD and above LOQ.
        /// </summary>
        private static int WriteLabResultFacts(DatabaseContext db, Invoice invoice)
        {
            long invoiceID = invoice.InvoiceID, companyID = invoice.Company.CompanyID;
            string labNumber = invoice.InvoiceNumber ?? "";
            var first = db.InterfaceResults.Where(r => r.Company.CompanyID == companyID && r.LabNumber == labNumber && !r.IsDeleted)
                .OrderBy(r => r.CreatedAt).FirstOrDefault();
            List<Transaction> lines = db.Transactions
                .Where(t => t.Invoice.InvoiceID == invoiceID && !t.IsDeleted && t.ShowOnReport && t.Value != null && t.Value != "")
                .OrderBy(t => t.DisplayOrder).ToList();

            ServerDatabase.Execute(db, "DELETE FROM [rpt.LabResultFact] WHERE LabReportID = @p0", invoiceID);
            foreach (Transaction t in lines)
            {
                string value = t.Value.Trim();
                object numeric = decimal.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out decimal parsed) ? (object)parsed : null;
                ServerDatabase.Execute(db,
                    "INSERT INTO [rpt.LabResultFact] (LabReportID, TransactionID, LabNumber, SampleNumber, Site, SamplePoint, TestedAt, ReportedAt, ClientID, CompanyID, " +
                    "TestCode, TestDescription, [Group], ResultNumeric, ResultText, IsBelowLod, IsAboveLoq, IsRetest, SourceUpdatedAt, SyncedUtc) " +
                    "VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12, @p13, @p14, @p15, @p16, @p17, @p18, @p19)",
                    invoiceID, t.TransactionID, labNumber, t.SampleNumber ?? "", first?.Note ?? "", first?.SessionName ?? "", invoice.TransactionDate,
                    invoice.FinalReleaseDate ?? invoice.CompletedAt, invoice.Client?.ClientID, companyID,
                    t.BillableItemCode ?? "", t.Description ?? "", t.Group ?? "", numeric, value, value.StartsWith("<"), value.StartsWith(">"), t.IsRetest,
                    t.UpdatedAt, DateTime.UtcNow);
            }
            return lines.Count;
        }

        /// <summary>
        /// For each lab number without a lab report of the template's type: copies the template for the client
        /// and affiliate, numbered with the lab number and dated its first interface result, imports its
        /// interface results (Brimemex.Transactions's SyncInterfaceResults), calculates it and writes its result facts.
        /// Answers one CreateReportOutcome per lab number ("created", "skipped" or "failed" with the error).
        /// </summary>
        private static async Task<ApiResult> CreateInterfaceReports(ApiRequest request)
        {
            if (!long.TryParse(request.Segment(2), out long templateID) || !long.TryParse(request.Segment(3), out long clientID)
                || !long.TryParse(request.Segment(4), out long affiliateID))
                return ApiResult.Error(HttpStatusCode.BadRequest, "The template, client and affiliate must be numbers.");
            List<string> labNumbers = request.BodyAs<List<string>>() ?? new List<string>();
            long companyID = request.Account.CompanyID;
            Invoice template;
            long transactionTypeID;
            using (var db = new DatabaseContext())
            {
                template = OwnInvoice(db, templateID, request);
                if (template == null || !template.IsTemplate) return ApiResult.Error(HttpStatusCode.NotFound, "No laboratory template " + templateID + ".");
                if (db.Clients.Find(clientID) == null) return ApiResult.Error(HttpStatusCode.BadRequest, "No client " + clientID + ".");
                transactionTypeID = template.TransactionType.TransactionTypeID;
            }

            var outcomes = new List<CreateReportOutcome>();
            foreach (string lab in labNumbers)
            {
                var outcome = new CreateReportOutcome { LabNumber = lab };
                outcomes.Add(outcome);
                try
                {
                    DateTime firstResult;
                    int pending;
                    using (var db = new DatabaseContext())
                    {
                        if (db.Invoices.Any(i => i.InvoiceNumber == lab && i.Company.CompanyID == companyID && i.TransactionType.TransactionTypeID == transactionTypeID
                            && !i.IsTemplate && i.IsVisible))
                        {
                            outcome.Outcome = "skipped";
                            continue;
                        }
                        var results = db.InterfaceResults.Where(r => r.Company.CompanyID == companyID && r.LabNumber == lab && !r.IsDeleted).ToList();
                        if (results.Count == 0)
                        {
                            outcome.Outcome = "failed";
                            outcome.Error = "No interface results for " + lab + ".";
                            continue;
                        }
                        firstResult = results.Min(r => r.CreatedAt);
                        pending = results.Count(r => !r.IsProcessed);
                    }

                    long invoiceID = await CopyDocument(template, transactionTypeID, firstResult, companyID, affiliateID, clientID, request, copy => copy.InvoiceNumber = lab);
                    await TransactionsLaboratory.SyncInterfaceResults(lab, companyID);
                    await TransactionsLaboratory.Calculations(invoiceID, null);
                    using (var db = new DatabaseContext())
                    {
                        outcome.TestsRead = pending - db.InterfaceResults.Count(r => r.Company.CompanyID == companyID && r.LabNumber == lab && !r.IsDeleted && !r.IsProcessed);
                        outcome.Calculations = db.Transactions.Count(t => t.Invoice.InvoiceID == invoiceID && !t.IsDeleted && t.Calculation != null && t.Calculation != "");
                        WriteLabResultFacts(db, OwnInvoice(db, invoiceID, request));
                    }
                    outcome.Outcome = "created";
                }
                catch (Exception ex)
                {
                    outcome.Outcome = "failed";
                    outcome.Error = ex.GetBaseException().Message;
                }
            }
            return ApiResult.Ok(outcomes);
        }

        /// <summary>
        /// Checks the token: it must be the stored Salt, and the stored Hash must be
        /// CalculateMD5Hash(number lower-cased and trimmed, Salt). Writes the document's live lines as a
        /// PDF (format PDF) or a plain HTML file and answers its file:// address.
        /// </summary>
        private static Task<ApiResult> View(ApiRequest request)
        {
            string number = (request.Segment(2) ?? "").ToLower().Trim();
            string format = (request.Segment(3) ?? "HTML").ToUpper();
            string token = request.Segment(4) ?? "";
            using (var db = new DatabaseContext())
            {
                long companyID = request.Account.CompanyID;
                Invoice invoice = db.Invoices.Where(i => i.Company.CompanyID == companyID).ToList()
                    .FirstOrDefault(i => (i.InvoiceNumber ?? "").ToLower().Trim() == number);
                if (invoice == null)
                    return Task.FromResult(ApiResult.Error(HttpStatusCode.NotFound, "No document " + number + "."));
                if (string.IsNullOrEmpty(invoice.Salt) || invoice.Salt != token
                    || !string.Equals(invoice.Hash, Core.Classes.Helpers.CalculateMD5Hash(number, token), StringComparison.OrdinalIgnoreCase))
                    return Task.FromResult(ApiResult.Error(HttpStatusCode.Forbidden, "The token does not match the document."));

                long invoiceID = invoice.InvoiceID;
                List<Transaction> lines = db.Transactions.Where(t => t.Invoice.InvoiceID == invoiceID && !t.IsDeleted)
                    .OrderBy(t => t.DisplayOrder).ToList();
                string dataDirectory = AppDomain.CurrentDomain.GetData("DataDirectory") as string;
                if (string.IsNullOrEmpty(dataDirectory)) dataDirectory = AppDomain.CurrentDomain.BaseDirectory;
                string folder = Path.Combine(dataDirectory, "documents");
                Directory.CreateDirectory(folder);
                string path = Path.Combine(folder, invoiceID + "-" + format.ToLower() + (format == "PDF" ? ".pdf" : ".html"));
                if (format == "PDF")
                {
                    StatementRoutes.WritePdf(path, invoice.TransactionType.Description + " " + invoice.InvoiceNumber,
                        new[] { invoice.Description ?? "", invoice.TransactionDate.ToString("yyyy-MM-dd"), invoice.Client?.CompanyName ?? "" },
                        new[] { new[] { "Code", "Description", "Value", "Unit", "Quantity", "Total" } }.Concat(lines.Select(t =>
                            new[] { t.BillableItemCode ?? "", t.Description ?? "", t.Value ?? "", t.UnitOfMeasure ?? "", t.Quantity.ToString(), t.TotalIncTax.ToString() })).ToList(),
                        new[] { new[] { "Subtotal " + invoice.Subtotal, "Tax " + invoice.Tax, "Total " + invoice.Total } });
                    return Task.FromResult(ApiResult.Ok(new Uri(path).AbsoluteUri));
                }
                Func<string, string> enc = WebUtility.HtmlEncode;
                var html = new StringBuilder();
                html.Append("<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>").Append(enc(invoice.InvoiceNumber)).Append("</title></head><body>");
                html.Append("<h1>").Append(enc(invoice.InvoiceNumber)).Append("</h1>");
                html.Append("<p>").Append(enc(invoice.Description ?? "")).Append("<br>").Append(invoice.TransactionDate.ToString("yyyy-MM-dd")).Append("<br>")
                    .Append(enc(invoice.Client?.CompanyName ?? "")).Append("</p>");
                html.Append("<table border=\"1\"><tr><th>Code</th><th>Description</th><th>Value</th><th>Unit</th><th>Quantity</th><th>Total</th></tr>");
                foreach (Transaction t in lines)
                {
                    html.Append("<tr><td>").Append(enc(t.BillableItemCode ?? "")).Append("</td><td>").Append(enc(t.Description ?? ""))
                        .Append("</td><td>").Append(enc(t.Value ?? "")).Append("</td><td>").Append(enc(t.UnitOfMeasure ?? ""))
                        .Append("</td><td>").Append(t.Quantity).Append("</td><td>").Append(t.TotalIncTax).Append("</td></tr>");
                }
                html.Append("</table><p>Subtotal ").Append(invoice.Subtotal).Append(" Tax ").Append(invoice.Tax).Append(" Total ").Append(invoice.Total).Append("</p>");
                if (format == "PRINT") html.Append("<script>window.print();</script>");
                html.Append("</body></html>");

                File.WriteAllText(path, html.ToString(), Encoding.UTF8);
                return Task.FromResult(ApiResult.Ok(new Uri(path).AbsoluteUri));
            }
        }
    }
}
