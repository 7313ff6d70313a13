/*
 * These tests cover capturing single items and profiles onto documents and the detail screen's
 * profile post. They also cover making a lab report from a template through the WinForms launcher
 * and counting transaction group statuses. The rest cover duplicating a template, filling the lab
 * result fact table, and turning interface machine results into lab reports. Calls go through the
 * client helpers, through RestSharp posts built as the screens build them, or through a control
 * created on the test thread. Company scoping recurs throughout: asking as company 2 about company
 * 1's data answers Forbidden, and unknown ids answer NotFound.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading.Tasks;
using Brimemex.Core.API;
using Brimemex.Core.API.Contracts;
using Brimemex.Core.Entities;
using Brimemex.Stubs.Api;
using Brimemex.Transactions.Controls;
using Newtonsoft.Json;
using RestSharp;
using Xunit;
using GroupStatus = Brimemex.Transactions.Classes.Transaction;

namespace Brimemex.Tests
{
    /// <summary>The transaction and laboratory document routes of the web API replacement, through the client's own calls.</summary>
    public partial class ApiTests
    {
        /// <summary>A profile (item 6) of the seed's EC and pH tests, in that order.</summary>
        private void AddWaterProfile()
        {
            // Item 6 is a profile with no price of its own. Its children are item 2, then item 1,
            // in DisplayOrder, which the tests expect to come out as EC, then PH.
            Execute("INSERT INTO BillableItems (BillableItemID, Code, Description, Amount, IsProfile, [Group], ShowOnReport, Company_CompanyID) VALUES (6, 'WATER', 'Water profile', 0, 1, 'Chemistry', 1, 1)");
            Execute("INSERT INTO ProfileItems (ChildItemReferenceID, DisplayOrder, Quantity, BillableItem_BillableItemID) VALUES (2, 1, 1, 6), (1, 2, 1, 6)");
        }

        [Fact]
        public void Capture_adds_an_item_or_a_profiles_items_to_the_own_document_and_totals_it() => Run(async () =>
        {
            AddWaterProfile();
            // This adds item 1 at quantity 2 with a custom description to invoice 2. The line
            // totals 240, and 276 including tax, since 240 × 1.15 = 276.
            AddCapturedItemResult item = await TransactionCapture.AddCapturedItem(2, 1, 1, 2m, "pH at 25 °C");
            CapturedLine line = Assert.Single(item.Lines);
            Assert.Equal(("PH", "pH at 25 °C", 240m, 276m), (line.BillableItemCode, line.Description, line.Total, line.TotalIncTax));
            // A profile expands into its child items in profile order. No line is added for the
            // profile itself.
            AddCapturedItemResult profile = await TransactionCapture.AddCapturedItem(2, 1, 6, 1m, "");
            Assert.True(profile.IsProfile);
            Assert.Equal(new[] { "EC", "PH" }, profile.Lines.Select(l => l.BillableItemCode));
            using (var db = new DatabaseContext())
            {
                // There are four lines: one from the seed, the captured item and the two expanded
                // items. The stored subtotal is 850 + 240 + 240 = 1330, so it reflects both adds.
                Assert.Equal(4, db.Transactions.Count(t => t.Invoice.InvoiceID == 2));
                Assert.Equal(850m + 240m + 240m, db.Invoices.Find(2L).Subtotal);
            }

            // Company 2 asking about company 1's invoice 2 is Forbidden, while the unknown invoice
            // 999 is NotFound.
            Assert.Equal(HttpStatusCode.Forbidden, (await Assert.ThrowsAsync<ApiException>(() => TransactionCapture.AddCapturedItem(2, 2, 1, 1m, ""))).StatusCode);
            Assert.Equal(HttpStatusCode.NotFound, (await Assert.ThrowsAsync<ApiException>(() => TransactionCapture.AddCapturedItem(999, 1, 1, 1m, ""))).StatusCode);
        });

        [Fact]
        public void Detail_screen_adds_a_profile_in_the_selected_group() => Run(async () =>
        {
            AddWaterProfile();
            // The expanded items must land in group "SAMPLE 2" of invoice 1. The credentials for
            // the post come from Session.
            var parameters = new TransactionParameters { BillableItemID = 6, InvoiceID = 1, TransactionTypeID = 15, CompanyID = 1, AffiliateID = 1, ClientID = 2, DisplayName = "Admin", Group = "SAMPLE 2" };
            // As TransactionDetail.AddBillableItem posts it.
            Func<Task<RestResponse>> post = () =>
            {
                // The request is built and authenticated with basic auth from Session.UserName and
                // Session.Password, the way the screen sends it.
                var request = new RestRequest("/transaction/add-profile", Method.Post)
                {
                    RequestFormat = DataFormat.Json,
                    Authenticator = new RestSharp.Authenticators.HttpBasicAuthenticator(Session.UserName, Session.Password)
                };
                request.AddJsonBody(parameters);
                return new RestClient(Session.WebAPIPath).ExecuteAsync(request);
            };
            RestResponse response = await post();
            Assert.True(response.IsSuccessful, response.Content);
            using (var db = new DatabaseContext())
            {
                // The profile's items are stored under the requested group, in DisplayOrder, as EC
                // then PH.
                Assert.Equal(new[] { "EC", "PH" }, db.Transactions.Where(t => t.Invoice.InvoiceID == 1 && t.Group == "SAMPLE 2").OrderBy(t => t.DisplayOrder).Select(t => t.BillableItemCode));
            }

            // Item 1 is not a profile, so add-profile answers NotFound. The next change keeps item
            // 1 but switches to company 2, and the answer becomes Forbidden, so the company check
            // decides before the item check.
            parameters.BillableItemID = 1;
            Assert.Equal(HttpStatusCode.NotFound, (await post()).StatusCode);
            parameters.CompanyID = 2;
            Assert.Equal(HttpStatusCode.Forbidden, (await post()).StatusCode);
        });

        [Fact]
        public void New_document_from_a_template_becomes_the_clients_numbered_lab_report()
        {
            // This test does not go through Run, so the form is created and shown on the test
            // thread. Session is given the company and setting that the launcher reads.
            using (var db = new DatabaseContext())
            {
                Session.Company = db.Companies.Find(1L);
                Session.Setting = db.Settings.First();
            }
            Session.Developer = null;
            // The lab number is read before the launch, so the new report's number is expected to
            // be this value plus one.
            long labNumber = Session.Setting.LabNumber;
            Session.ControlParameter = "TEMPLATE:1,2,1";
            using (var form = new System.Windows.Forms.Form())
            {
                var launcher = new NewTransaction();
                form.Controls.Add(launcher);
                form.Show();
                // The menu's TEMPLATE: parameter hands these ids to LaunchTemplate.
                launcher.SuppressAutoLoad();
                // The last text, "Dam inlet", is expected back in Custom3 of the copy, and client
                // 2 as its client.
                Pump(launcher.LaunchTemplate(1, 2, 1, 0, null, null, "KAROO", "Dam inlet"));
                // The editor it opens loads the copy; let it finish before the form goes.
                Pump(Task.Delay(5000));
            }
            using (var db = new DatabaseContext())
            {
                Core.Entities.Invoice copy = db.Invoices.Find(Session.Invoice.InvoiceID);
                Assert.False(copy.IsTemplate);
                Assert.Equal(2L, copy.Client.ClientID);
                Assert.Equal("Dam inlet", copy.Custom3);
                // Worked number: if LabNumber was 41, the copy is numbered LAB, then the two-digit
                // year, a hyphen and 00042, since D5 pads to five digits.
                Assert.Equal("LAB" + DateTime.Now.ToString("yy") + "-" + (labNumber + 1).ToString("D5"), copy.InvoiceNumber);
                // One number is taken for the new report.
                Assert.Equal((labNumber + 1, labNumber + 1), (copy.InvoiceNumberNumeric, db.Settings.First().LabNumber));
                // The copy carries the three lines of template 1.
                Assert.Equal(3, db.Transactions.Count(t => t.Invoice.InvoiceID == copy.InvoiceID));
            }
        }

        [Fact]
        public void Group_statuses_are_counted_and_their_clients_listed_for_the_own_company() => Run(async () =>
        {
            // Sample 1 has two live Received rows, on invoices 1 and 2 for clients 2 and 3, plus
            // one archived row. Sample 2 has one Received row. The last row is deleted and must
            // not be counted.
            Execute("INSERT INTO TransactionGroups (Description, Status, IsDeleted, Client_ClientID, Company_CompanyID, Invoice_InvoiceID) VALUES " +
                    "('Sample 1', 'Received', 0, 2, 1, 1), ('Sample 1', 'Received', 0, 3, 1, 2), ('Sample 1', '*|Archived|*', 0, 2, 1, 1), " +
                    "('Sample 2', 'Received', 0, 2, 1, 1), ('Sample 1', 'Received', 1, 2, 1, 1)");
            Company before = Session.Company;
            using (var db = new DatabaseContext()) Session.Company = db.Companies.Find(1L);

            var groups = await GroupStatus.GetTransactionGroupStatus(null);
            // Each description and status pair is counted once per row. The deleted row is left
            // out, so Sample 1 Received counts 2, not 3.
            Assert.Equal(new[] { "Sample 1 *|Archived|* 1", "Sample 1 Received 2", "Sample 2 Received 1" }, groups.Select(g => g.Description + " " + g.Status + " " + g.Counted));
            // Filtering on a description returns only that description's statuses, here the two of
            // Sample 1.
            Assert.Equal(2, (await GroupStatus.GetTransactionGroupStatus("Sample 1")).Count);
            var received = await GroupStatus.GetTransactionGroupedClients("Sample 1", "Received");
            // Clients of Sample 1 Received each count 1. Each appears with its number and company
            // name.
            Assert.Equal(new[] { "C0003 Boland Stud 1", "C0002 Karoo Water Board 1" }, received.Select(c => c.ClientNumber + " " + c.CompanyName + " " + c.Counted));
            Assert.Equal(2L, (await GroupStatus.GetTransactionGroupedClients("Sample 1", "*|Archived|*")).Single().ClientID);

            // A company with no groups gets null rather than an empty list. The saved company is
            // put back afterwards so the change does not outlast the test.
            Session.Company = new Company { CompanyID = 2 };
            Assert.Null(await GroupStatus.GetTransactionGroupStatus(null));
            Session.Company = before;
        });

        [Fact]
        public void Duplicate_copies_the_template_with_shift_and_version_and_PopulateLabResultFact_reads_its_results() => Run(async () =>
        {
            // Duplicate copies template 1 for client 2 with the given shift, date and version. On
            // success it answers with the new id as text, and otherwise with text starting "Error:
            // ".
            string answer = await Core.API.Laboratory.Duplicate(1, 1, "Night", new DateTime(2024, 3, 2, 6, 0, 0), 1, "LAB", "ORIGINAL");
            Assert.True(long.TryParse(answer, out long copyID), answer);
            // PH is set to a plain number on the copy and EC to a below-limit text. The remaining
            // line keeps its template value.
            Execute("UPDATE Transactions SET Value = CASE BillableItemCode WHEN 'PH' THEN '7.2' WHEN 'EC' THEN '<0.5' ELSE Value END WHERE Invoice_InvoiceID = @p0", copyID);
            // One fact row is written per line, and the answer is that count as text.
            Assert.Equal("3", await Core.API.Laboratory.PopulateLabResultFact(copyID));
            using (var db = new DatabaseContext())
            {
                Core.Entities.Invoice copy = db.Invoices.Find(copyID);
                Assert.Equal(("Night", "ORIGINAL", 2L, new DateTime(2024, 3, 2, 6, 0, 0), false), (copy.Shift, copy.Version, copy.Client.ClientID, copy.TransactionDate, copy.IsTemplate));
                Assert.StartsWith("LAB", copy.InvoiceNumber);
                var facts = db.Database.SqlQuery<Fact>("SELECT TestCode, ResultText, ResultNumeric, IsBelowLod, LabNumber FROM [rpt.LabResultFact] WHERE LabReportID = @p0 ORDER BY TransactionID",
                    new SQLiteParameter("@p0", copyID)).ToList();
                // Worked parse: "7.2" gets a numeric value of 7.2. "<0.5" gets no numeric value
                // and IsBelowLod set. "Not detected" stays text only.
                Assert.Equal(new[] { "PH 7.2 7.2 False", "EC <0.5  True", "ECOLI Not detected  False" },
                    facts.Select(f => f.TestCode + " " + f.ResultText + " " + f.ResultNumeric + " " + f.IsBelowLod));
                Assert.All(facts, f => Assert.Equal(copy.InvoiceNumber, f.LabNumber));
            }

            Assert.StartsWith("Error: Forbidden", await Core.API.Laboratory.Duplicate(1, 1, "Night", DateTime.Now, 2, "LAB", "ORIGINAL"));
            Assert.StartsWith("Error: NotFound", await Core.API.Laboratory.PopulateLabResultFact(999));
        });

        /// <summary>
        /// Fact is the row shape for SqlQuery, which maps the selected columns to these properties
        /// by name.
        /// </summary>
        private class Fact
        {
            public string TestCode { get; set; }
            public string ResultText { get; set; }
            public decimal? ResultNumeric { get; set; }
            public bool IsBelowLod { get; set; }
            public string LabNumber { get; set; }
        }

        [Fact]
        public void Interface_results_become_lab_reports_made_from_the_template() => Run(async () =>
        {
            // The company's Developer JSON switches interface sync on, keyed by LabNumber.
            Execute("UPDATE Settings SET Developer = '{\"InterfaceSync\":\"LabNumber\"}' WHERE Company_CompanyID = 1");
            // The template's lines get InterfaceCode equal to their item code, so the results'
            // Code values match them.
            Execute("UPDATE Transactions SET InterfaceCode = BillableItemCode WHERE Invoice_InvoiceID = 1");
            // There are two results for 250301-S1001 and none for S1003. S1002 is inserted next as
            // an existing document with that number.
            Execute("INSERT INTO InterfaceResults (Machine, LabNumber, Code, Value, Unit, SampleNumber, SessionName, Note, CreatedAt, CreatedBy, Company_CompanyID) VALUES " +
                    "('ICP', '250301-S1001', 'PH', '7.4', '', 'S1', 'Dam inlet', 'KAROO', '2025-03-01 09:00:00', 'interface', 1), " +
                    "('ICP', '250301-S1001', 'EC', '55', 'mS/m', 'S1', 'Dam inlet', 'KAROO', '2025-03-01 09:05:00', 'interface', 1)");
            Execute("INSERT INTO Invoices (TransactionDate, InvoiceNumber, InvoiceCreatedAt, IsTemplate, IsVisible, Company_CompanyID, TransactionType_TransactionTypeID) " +
                    "VALUES ('2025-03-01 00:00:00', '250301-S1002', '2025-03-01 00:00:00', 0, 1, 1, 15)");

            // The expected outcomes are: S1001 created from its two results, S1002 skipped since a
            // document already has that number, and S1003 failed with no results to read.
            var response = await Core.API.Laboratory.CreateInterfaceReports(1, 2, 1, new[] { "250301-S1001", "250301-S1002", "250301-S1003" });
            Assert.True(response.Key, response.Value);
            var outcomes = JsonConvert.DeserializeObject<List<Core.API.Laboratory.CreateReportOutcome>>(response.Value);
            Assert.Equal(new[] { "created", "skipped", "failed" }, outcomes.Select(o => o.Outcome));
            Assert.Equal(2, outcomes[0].TestsRead);
            using (var db = new DatabaseContext())
            {
                Core.Entities.Invoice report = db.Invoices.Single(i => i.InvoiceNumber == "250301-S1001");
                // The report is made for client 2, dated at its earliest result time of 09:00, and
                // is not a template.
                Assert.Equal((2L, new DateTime(2025, 3, 1, 9, 0, 0), false), (report.Client.ClientID, report.TransactionDate, report.IsTemplate));
                // Numeric results are written with five decimals. The line with no result keeps
                // its template text.
                Assert.Equal(new[] { "7.40000", "55.00000", "Not detected" },
                    db.Transactions.Where(t => t.Invoice.InvoiceID == report.InvoiceID).OrderBy(t => t.DisplayOrder).Select(t => t.Value));
                // Every interface result is flagged as processed afterwards.
                Assert.True(db.InterfaceResults.All(r => r.IsProcessed));
                // The facts take the result Note as Site and the SessionName as SamplePoint, one
                // row for each of the three lines.
                Assert.Equal(3, db.Database.SqlQuery<int>("SELECT COUNT(*) FROM [rpt.LabResultFact] WHERE LabReportID = @p0 AND Site = 'KAROO' AND SamplePoint = 'Dam inlet'",
                    new SQLiteParameter("@p0", report.InvoiceID)).Single());
            }

            // Company 2 asking for company 1's results gets a Value starting "Error: NotFound".
            Assert.StartsWith("Error: NotFound", (await Core.API.Laboratory.CreateInterfaceReports(2, 2, 1, new[] { "250301-S1001" })).Value);
        });
    }
}
