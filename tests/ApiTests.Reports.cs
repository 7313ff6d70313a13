using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Brimemex.Core.API;
using Brimemex.Core.Entities;
using Brimemex.Stubs.Api;
using Newtonsoft.Json;
using Xunit;

namespace Brimemex.Tests
{
    /// <summary>The statement and report routes of the web API replacement, through the client's own calls.</summary>
    public partial class ApiTests
    {
        /// <summary>A PDF of blank pages in the data directory; its file:// address.</summary>
        private static string BlankPdf(string name, int pages)
        {
            // The file goes into the DataDirectory so that its address can be stored in a path
            // column and opened again by the merge or report code.
            string path = Path.Combine((string)AppDomain.CurrentDomain.GetData("DataDirectory"), name);
            using (var pdf = new PdfSharp.Pdf.PdfDocument())
            {
                // One empty page is added per count, so the page total of a merge can be checked
                // by simple addition.
                for (int i = 0; i < pages; i++) pdf.AddPage();
                pdf.Save(path);
            }
            return new Uri(path).AbsoluteUri;
        }

        [Fact]
        public void Statement_calculate_ages_the_affiliates_clients_and_view_writes_the_statement() => Run(async () =>
        {
            // Boland Stud (client 3) owes the seed's invoice of 977.50 (over 120 days old) and paid 500.00 ten days ago.
            Execute("INSERT INTO Invoices (TransactionDate, InvoiceNumber, InvoiceCreatedAt, Total, IsVisible, IsTemplate, Affiliate_AffiliateID, Client_ClientID, Company_CompanyID, TransactionType_TransactionTypeID) " +
                "VALUES (@p0, 'PAY-1', @p0, 500, 1, 0, 1, 3, 1, 4)", DateTime.Today.AddDays(-10));
            // Calculate and View read the company from Session, so it is loaded from the database
            // first.
            using (var db = new DatabaseContext()) Session.Company = db.Companies.Find(1L);

            // CheckProgress with the same arguments answers with the same finished message that
            // Calculate returned.
            string done = await Statement.Calculate(1, 1, "Admin User", DateTime.Today, 30);
            Assert.Equal("Done: 1 clients aged at " + DateTime.Today.ToString("yyyy-MM-dd") + ", 1 statements required", done);
            Assert.Equal(done, await Statement.CheckProgress(1, 1, "Admin User", DateTime.Today, 30));
            using (var db = new DatabaseContext())
            {
                AgeAnalysis aged = db.AgeAnalysiss.Include("Batch").Single(a => a.Affiliate.AffiliateID == 1);
                Assert.Equal(3L, aged.Client.ClientID);
                // Worked ageing: 977.50 sits in the 120-plus bucket and the 500 payment is -500 in
                // current, so the total is 977.50 - 500 = 477.50. BalanceCarried is asserted as
                // 977.5.
                Assert.Equal(new[] { 977.5m, -500m, 477.5m, 977.5m }, new[] { aged.OneTwentyPlus, aged.CurrentAmount, aged.TotalAmount, aged.BalanceCarried });
                Assert.True(aged.IsStatementRequired && aged.Batch.IsStatement);
            }

            // This views the statement of client 3 from 30 days back. The PDF text must show the
            // balance brought forward along with the 977.50 and 477.50 figures.
            string url = await Statement.View(3, 1, 1, "PDF", DateTime.Today.AddDays(-30));
            using (var pdf = UglyToad.PdfPig.PdfDocument.Open(await new HttpClient().GetByteArrayAsync(url)))
            {
                string text = string.Join(" ", pdf.GetPages().Select(p => p.Text));
                Assert.Contains("Boland Stud", text);
                Assert.Contains("Balance brought forward", text);
                Assert.Contains("977.50", text);
                Assert.Contains("477.50", text);
            }
            // An unknown client gets a plain message instead of an address. Asking under company 2
            // gives text starting with "Method: GET" rather than a statement.
            Assert.Equal("No client 999.", await Statement.View(999, 1, 1, "PDF", DateTime.Today));
            Assert.StartsWith("Method: GET", await Statement.View(3, 2, 1, "PDF", DateTime.Today));
        });

        /// <summary>The page count of the stored PDF at the address.</summary>
        private static async Task<int> Pages(string url) =>
            PdfSharp.Pdf.IO.PdfReader.Open(new MemoryStream(await new HttpClient().GetByteArrayAsync(url)), PdfSharp.Pdf.IO.PdfDocumentOpenMode.Import).PageCount;

        [Fact]
        public void Merge_saves_the_reports_and_the_photo_reports_as_one_PDF() => Run(async () =>
        {
            // Reports 51 and 52 belong to client 3 of company 1 and point at the one-page and
            // two-page files. Report 53 reuses the two-page file, but under company 2.
            Execute("INSERT INTO Reports (ReportID, Path, Client_ClientID, Company_CompanyID) VALUES (51, @p0, 3, 1), (52, @p1, 3, 1), (53, @p1, 3, 2)",
                BlankPdf("one.pdf", 1), BlankPdf("two.pdf", 2));
            Execute("INSERT INTO Photos (PhotoID, ReportPath, Company_CompanyID) VALUES (61, @p0, 1)", BlankPdf("photo.pdf", 1));

            // Merge answers with a JSON-encoded string, hence the deserialize. Asking for "52,51"
            // gives 2 + 1 = 3 pages.
            string merged = JsonConvert.DeserializeObject<string>(await PDF.Merge("52,51", 3));
            Assert.Contains("/attachment/", merged);
            Assert.Equal(3, await Pages(merged));
            // The same photo listed twice is merged twice, giving 1 + 1 = 2 pages. This answer is
            // used as a plain address with no JSON decoding.
            string photos = await PDF.MergePhotoReports("61,61");
            Assert.Equal(2, await Pages(photos));

            // Including report 53 of the other company, or the unknown photo 62, makes the whole
            // call return the fixed failure message and no merged file.
            Assert.Equal("Unable to merge PDF documents", await PDF.Merge("51,53", 3));
            Assert.Equal("Unable to merge PDF documents", await PDF.MergePhotoReports("62"));
        });

        /// <summary>A Word document of one paragraph per text in the data directory; its file:// address.</summary>
        private static string Docx(string name, params string[] paragraphs)
        {
            string path = Path.Combine((string)AppDomain.CurrentDomain.GetData("DataDirectory"), name);
            using (var document = DocumentFormat.OpenXml.Packaging.WordprocessingDocument.Create(path, DocumentFormat.OpenXml.WordprocessingDocumentType.Document))
            {
                var body = new DocumentFormat.OpenXml.Wordprocessing.Body();
                foreach (string text in paragraphs)
                    body.AppendChild(new DocumentFormat.OpenXml.Wordprocessing.Paragraph(new DocumentFormat.OpenXml.Wordprocessing.Run(new DocumentFormat.OpenXml.Wordprocessing.Text(text))));
                document.AddMainDocumentPart().Document = new DocumentFormat.OpenXml.Wordprocessing.Document(body);
            }
            return new Uri(path).AbsoluteUri;
        }

        [Fact]
        public void Word_report_fills_header_segment_and_footer() => Run(async () =>
        {
            // A small blank PNG is written into the data directory to serve as the proximity map
            // image.
            string map = Path.Combine((string)AppDomain.CurrentDomain.GetData("DataDirectory"), "map.png");
            using (var bitmap = new System.Drawing.Bitmap(40, 20)) bitmap.Save(map, System.Drawing.Imaging.ImageFormat.Png);
            // Header, repeated segment and footer are separate Word files. Their double-brace
            // placeholders are filled for each form.
            var template = new ReportTemplate
            {
                Extension = Extensions.Word,
                HeaderSegment = Docx("header.docx", "Report of {{TODAY}}"),
                WordSegment = Docx("segment.docx", "Form {{REPORT.COUNTER}}: {{DOC#}} semen {{SEMEN}}", "{{PROXIMITYMAP.IMAGE}}"),
                FooterSegment = Docx("footer.docx", "End of {{DOC#}}"),
            };

            // Form 2 is rendered on its own, with the map passed by its file address. The result
            // must be an http address to the stored document.
            string url = await Core.Classes.WordInterop.CreateWordReportFromForm(new List<long> { 2 }, null, template, new Uri(map).AbsoluteUri);
            Assert.StartsWith("http:", url);
            using (var document = DocumentFormat.OpenXml.Packaging.WordprocessingDocument.Open(new MemoryStream(await new HttpClient().GetByteArrayAsync(url)), false))
            {
                // The expected paragraphs show how each placeholder is filled. TODAY becomes the
                // current date as yyyy/MM/dd and REPORT.COUNTER is 1 for the first form. DOC#
                // becomes the document number and SEMEN is empty. The image placeholder leaves an
                // empty paragraph with a single image part behind it.
                Assert.Equal(new[] { "Report of " + DateTime.Now.ToString("yyyy/MM/dd"), "Form 1: INV24-00001 semen ", "", "End of INV24-00001" },
                    document.MainDocumentPart.Document.Body.Elements<DocumentFormat.OpenXml.Wordprocessing.Paragraph>().Select(p => p.InnerText));
                Assert.Single(document.MainDocumentPart.ImageParts);
            }

            // With the segment pointing at a file that does not exist, the call returns text
            // starting with "ERROR: " rather than throwing.
            template.WordSegment = new Uri(Path.Combine((string)AppDomain.CurrentDomain.GetData("DataDirectory"), "missing.docx")).AbsoluteUri;
            Assert.StartsWith("ERROR: ", await Core.Classes.WordInterop.CreateWordReportFromForm(new List<long> { 2 }, null, template, ""));
        });
    }
}
