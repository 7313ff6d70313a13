// Stands in for the web API's statement routes (Brimemex.Core.API.Statement):
// statement/view/{clientID}/{type}/{companyID}/{affiliateID}/{yyyy-MM-dd} writes the client's statement
// (its payments, credit notes, journals and invoices: transaction types 4-7) as a PDF file with PDFsharp
// stored in blob storage through Core's own uploader, and answers its address as a PDFDocument; statement/calculate/… ages every client's balance
// of the affiliate into AgeAnalysis rows (what the Statement screen reads), and statement/progress/…
// with the same segments answers how far that run is.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data.Entity;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Brimemex.Core.Entities;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;
using PDFDocument = Brimemex.Core.API.Statement.PDFDocument;

namespace Brimemex.Stubs.Api
{
    /// <summary>
    /// View and Calculate share the same path through the data: Documents filters the company's
    /// visible, non-template invoices of types 4-7, Amount makes payments and credit notes
    /// negative, and Age sums those amounts into five 30-day buckets. View turns one client's
    /// documents into table rows, draws them with WritePdf and uploads the file through
    /// ServiceRoutes.Store. Calculate replaces the affiliate's AgeAnalysis rows in one save and, as
    /// it goes, writes its state into Runs under the segments after the action word. Progress reads
    /// Runs under that same key, so it sees only runs made in this process.
    /// </summary>
    public static class StatementRoutes
    {
        /// <summary>The statement's document types: Payment, Credit Note, Journal and Invoice.</summary>
        private static readonly long[] StatementTypes = { 4, 5, 6, 7 };

        /// <summary>The state of each calculation run, by its segments after "calculate" or "progress".</summary>
        private static readonly ConcurrentDictionary<string, string> Runs = new ConcurrentDictionary<string, string>();

        public static void Register(ApiServer server)
        {
            server.Map("GET", "statement/view/{clientID}/{type}/{companyID}/{affiliateID}/{date}", View);
            server.Map("GET", "statement/calculate/{company}/{affiliate}/{userID}/{userDisplayName}/{date}/{cutOffDays}", Calculate);
            server.Map("GET", "statement/progress/{company}/{affiliate}/{userID}/{userDisplayName}/{date}/{cutOffDays}", Progress);
        }

        /// <summary>A document's amount on the statement: payments and credit notes reduce the balance.</summary>
        private static decimal Amount(Invoice document)
        {
            long type = document.TransactionType.TransactionTypeID;
            return type == 4 || type == 5 ? -Math.Abs(document.Total) : document.Total;
        }

        /// <summary>The amounts aged at the date in 30-day steps: current, 30-60, 60-90, 90-120 and 120 plus.</summary>
        private static decimal[] Age(IEnumerable<Invoice> documents, DateTime asAt)
        {
            var buckets = new decimal[5];
            foreach (Invoice document in documents)
            {
                int days = (asAt.Date - document.TransactionDate.Date).Days;
                buckets[Math.Max(0, Math.Min(4, days / 30))] += Amount(document);
            }
            return buckets;
        }

        /// <summary>The statement documents of the company's clients, of one affiliate (or all, for 0), up to the end of the date.</summary>
        private static IQueryable<Invoice> Documents(DatabaseContext db, long companyID, long affiliateID, DateTime upTo)
        {
            DateTime end = upTo.Date.AddDays(1);
            return db.Invoices.Include(i => i.TransactionType).Include(i => i.Client)
                .Where(i => i.Company.CompanyID == companyID && (affiliateID == 0 || i.Affiliate.AffiliateID == affiliateID)
                    && i.Client != null && i.IsVisible && !i.IsTemplate && i.TransactionDate < end
                    && StatementTypes.Contains(i.TransactionType.TransactionTypeID));
        }

        /// <summary>
        /// Writes the client's statement from the date: the balance brought forward, each document since,
        /// the closing balance and its ageing today. Answers {URL: file address}, or {Error, URL: ""}.
        /// </summary>
        private static async Task<ApiResult> View(ApiRequest request)
        {
            long.TryParse(request.Segment(2), out long clientID);
            long.TryParse(request.Segment(4), out long companyID);
            long.TryParse(request.Segment(5), out long affiliateID);
            if (!DateTime.TryParseExact(request.Segment(6), "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime from))
                return ApiResult.Ok(new PDFDocument { Error = "The date must be yyyy-MM-dd.", URL = "" });
            if (companyID != request.Account.CompanyID)
                return ApiResult.Error(HttpStatusCode.Forbidden, "The statements of another company are not yours to see.");

            using (DatabaseContext db = ServerDatabase.Open())
            {
                Client client = db.Clients.FirstOrDefault(c => c.ClientID == clientID && c.Company.CompanyID == companyID);
                if (client == null)
                    return ApiResult.Ok(new PDFDocument { Error = "No client " + clientID + ".", URL = "" });
                Company company = db.Companies.Find(companyID);
                Affiliate affiliate = db.Affiliates.Find(affiliateID);
                List<Invoice> documents = Documents(db, companyID, affiliateID, DateTime.Today)
                    .Where(i => i.Client.ClientID == clientID).ToList()
                    .OrderBy(i => i.TransactionDate).ThenBy(i => i.InvoiceID).ToList();

                decimal balance = documents.Where(i => i.TransactionDate < from).Sum(Amount);
                var rows = new List<string[]>
                {
                    new[] { "Date", "Number", "Description", "Debit", "Credit", "Balance" },
                    new[] { from.ToString("yyyy-MM-dd"), "", "Balance brought forward", "", "", Money(balance) },
                };
                foreach (Invoice document in documents.Where(i => i.TransactionDate >= from))
                {
                    decimal amount = Amount(document);
                    balance += amount;
                    rows.Add(new[] { document.TransactionDate.ToString("yyyy-MM-dd"), document.InvoiceNumber ?? "",
                        document.TransactionType.Description + (string.IsNullOrEmpty(document.Description) ? "" : ": " + document.Description),
                        amount > 0 ? Money(amount) : "", amount < 0 ? Money(-amount) : "", Money(balance) });
                }
                decimal[] aged = Age(documents, DateTime.Today);

                string path = Path.Combine(Path.GetTempPath(), "statement-" + clientID + "-" + affiliateID + "-" + from.ToString("yyyyMMdd") + ".pdf");
                WritePdf(path, "Statement", new[]
                {
                    company?.DisplayName ?? "", affiliate?.Name ?? "",
                    client.CompanyName + " (" + client.ClientNumber + ")",
                    "Statement at " + DateTime.Today.ToString("yyyy-MM-dd") + ", from " + from.ToString("yyyy-MM-dd"),
                }, rows, new[]
                {
                    new[] { "120+ days", "90-120 days", "60-90 days", "30-60 days", "Current", "Total due" },
                    new[] { Money(aged[4]), Money(aged[3]), Money(aged[2]), Money(aged[1]), Money(aged[0]), Money(balance) },
                });
                string url = await ServiceRoutes.Store("report", await Brimemex.Core.Classes.Clients.CreateBLOBFolderNameFromClient(clientID), path);
                return ApiResult.Ok(url.StartsWith("Error: ") ? new PDFDocument { Error = url, URL = "" } : new PDFDocument { Error = "", URL = url });
            }
        }

        /// <summary>
        /// Ages each client's balance of the affiliate at the date into a new AgeAnalysis row (the
        /// affiliate's earlier rows are replaced), one statement Batch per run; answers a summary.
        /// </summary>
        private static async Task<ApiResult> Calculate(ApiRequest request)
        {
            string run = string.Join("/", request.Segments.Skip(2));
            if (!long.TryParse(request.Segment(2), out long companyID) || !long.TryParse(request.Segment(3), out long affiliateID)
                || !long.TryParse(request.Segment(4), out long userID) || !int.TryParse(request.Segment(7), out int cutOffDays)
                || !DateTime.TryParseExact(request.Segment(6), "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime statementDate))
                return ApiResult.Error(HttpStatusCode.BadRequest, "Expected statement/calculate/{company}/{affiliate}/{userID}/{userDisplayName}/{yyyy-MM-dd}/{cutOffDays}.");
            if (companyID != request.Account.CompanyID)
                return ApiResult.Error(HttpStatusCode.Forbidden, "The statements of another company are not yours to calculate.");
            string userDisplayName = request.Segment(5);

            using (DatabaseContext db = ServerDatabase.Open())
            {
                Affiliate affiliate = db.Affiliates.FirstOrDefault(a => a.AffiliateID == affiliateID && a.Company.CompanyID == companyID);
                if (affiliate == null) return ApiResult.Error(HttpStatusCode.NotFound, "No affiliate " + affiliateID + ".");
                Company company = db.Companies.Find(companyID);
                decimal threshold = db.Settings.Where(s => s.Company.CompanyID == companyID).Select(s => s.StatementThreshold).FirstOrDefault();
                DateTime cutOff = statementDate.Date.AddDays(-cutOffDays);

                Runs[run] = "Loading the documents";
                List<IGrouping<long, Invoice>> clients = Documents(db, companyID, affiliateID, statementDate).ToList()
                    .GroupBy(i => i.Client.ClientID).OrderBy(g => g.First().Client.ClientNumber).ToList();
                List<long> covered = clients.SelectMany(g => g).Where(i => i.TransactionDate >= cutOff).Select(i => i.InvoiceID).ToList();
                var lines = db.Transactions.Where(t => covered.Contains(t.Invoice.InvoiceID) && !t.IsDeleted)
                    .Select(t => new { t.TransactionID, t.Invoice.InvoiceID }).ToList().ToLookup(t => t.InvoiceID, t => t.TransactionID);

                ServerDatabase.Execute(db, "DELETE FROM AgeAnalysis WHERE Company_CompanyID = @p0 AND Affiliate_AffiliateID = @p1", companyID, affiliateID);
                var batch = new Batch
                {
                    IsStatement = true, Description = "Statements " + statementDate.ToString("yyyy-MM-dd"), Company = company, Affiliate = affiliate,
                    CreatedBy = userDisplayName, BatchReference = run,
                };
                db.Batches.Add(batch);
                int required = 0;
                for (int n = 0; n < clients.Count; n++)
                {
                    Runs[run] = "Calculating client " + (n + 1) + " of " + clients.Count;
                    List<Invoice> documents = clients[n].ToList();
                    decimal[] aged = Age(documents, statementDate);
                    List<long> statementLines = documents.Where(i => i.TransactionDate >= cutOff).SelectMany(i => lines[i.InvoiceID]).ToList();
                    List<Invoice> payments = documents.Where(i => i.TransactionType.TransactionTypeID == 4).ToList();
                    var analysis = new AgeAnalysis
                    {
                        Client = documents[0].Client, Affiliate = affiliate, Company = company, Batch = batch,
                        CurrentAmount = aged[0], ThirtyToSixty = aged[1], SixtyToNinety = aged[2], NinetyToOneTwenty = aged[3], OneTwentyPlus = aged[4],
                        DisplayCurrentAmount = aged[0], DisplayThirtyToSixty = aged[1], DisplaySixtyToNinety = aged[2], DisplayNinetyToOneTwenty = aged[3], DisplayOneTwentyPlus = aged[4],
                        TotalAmount = aged.Sum(),
                        BalanceCarried = documents.Where(i => i.TransactionDate < cutOff).Sum(Amount),
                        FirstStatementTransactionID = statementLines.DefaultIfEmpty().Min(),
                        LastStatementTransactionID = statementLines.DefaultIfEmpty().Max(),
                        LastPaymentDate = payments.Select(i => i.TransactionDate).DefaultIfEmpty().Max(),
                        LastTransactionDate = documents.Max(i => i.TransactionDate),
                        Language = documents[0].Client.Language,
                        StatementDate = statementDate,
                        DateUpdated = DateTime.Now,
                        CreatedBy = userDisplayName,
                        CreatedByUserID = userID,
                    };
                    analysis.IsStatementRequired = analysis.TotalAmount > threshold;
                    if (analysis.IsStatementRequired) required++;
                    db.AgeAnalysiss.Add(analysis);
                }
                await db.SaveChangesAsync();
                string summary = "Done: " + clients.Count + " clients aged at " + statementDate.ToString("yyyy-MM-dd") + ", " + required + " statements required";
                Runs[run] = summary;
                return ApiResult.Ok(summary);
            }
        }

        /// <summary>How far the calculation run with the same segments is, as a JSON string.</summary>
        private static Task<ApiResult> Progress(ApiRequest request)
        {
            if (!long.TryParse(request.Segment(2), out long companyID) || companyID != request.Account.CompanyID)
                return Task.FromResult(ApiResult.Error(HttpStatusCode.Forbidden, "The statements of another company are not yours to see."));
            return Task.FromResult(ApiResult.Ok(Runs.TryGetValue(string.Join("/", request.Segments.Skip(2)), out string state) ? state : "Not started"));
        }

        private static string Money(decimal value) => value.ToString("#,##0.00", CultureInfo.InvariantCulture);

        /// <summary>An A4 PDF: title and heading lines, then a table of six columns whose first row names them (the last three right-aligned), then the ageing table.</summary>
        internal static void WritePdf(string path, string title, string[] heading, List<string[]> rows, string[][] ageing)
        {
            if (GlobalFontSettings.FontResolver == null) GlobalFontSettings.FontResolver = new Spire.Xls.Workbook.PlainFontResolver();
            var font = new XFont("Plain", 9);
            double[] left = { 40, 105, 175, 330, 400, 470 };
            double[] width = { 60, 65, 150, 65, 65, 85 };
            using (var pdf = new PdfDocument())
            {
                PdfPage page = pdf.AddPage();
                XGraphics gfx = XGraphics.FromPdfPage(page);
                gfx.DrawString(title, new XFont("Plain", 16), XBrushes.Black, 40, 50);
                double y = 70;
                foreach (string line in heading)
                {
                    gfx.DrawString(line, font, XBrushes.Black, 40, y);
                    y += 14;
                }
                Action<string[]> row = cells =>
                {
                    if (y > page.Height.Point - 50)
                    {
                        gfx.Dispose();
                        page = pdf.AddPage();
                        gfx = XGraphics.FromPdfPage(page);
                        y = 50;
                    }
                    for (int c = 0; c < cells.Length; c++)
                        gfx.DrawString(cells[c], font, XBrushes.Black, new XRect(left[c], y, width[c], 12), c >= 3 ? XStringFormats.TopRight : XStringFormats.TopLeft);
                    y += 14;
                };
                y += 10;
                rows.ForEach(row);
                y += 14;
                left = new double[] { 40, 125, 210, 295, 380, 470 };
                width = new double[] { 80, 80, 80, 80, 80, 85 };
                foreach (string[] cells in ageing) row(cells);
                gfx.Dispose();
                pdf.Save(path);
            }
        }
    }
}
