/*
 * These tests drive the client's bank-statement reconciliation calls against the test API. They
 * cover a JSON config stored per company with version checks on save, importing a bank payment as
 * a negatively totalled document, and the client, payment and invoiced-total lists for a date
 * range. Each test runs inside Run, and Execute plants extra rows on top of the shared seed before
 * the calls are made.
 */
extern alias app;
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
using Newtonsoft.Json;
using Xunit;

namespace Brimemex.Tests
{
    public partial class ApiTests
    {
        [Fact]
        public void Recon_config_is_the_companys_own_and_a_stale_save_is_refused() => Run(async () =>
        {
            // A config row with the same name but for company 2 is planted first. GetConfig then
            // returning null proves that the lookup is scoped to the signed-in company 1, not made
            // by name alone.
            Execute("INSERT INTO [cfg.JsonDocuments] (CompanyID, Name, Json) VALUES (2, 'BankStatementRecon', '{\"other\":1}')");
            Assert.Null(await Recon.GetConfig());

            // Saving with a null version creates the document at version 1. Saving again with the
            // version just loaded raises it to 2.
            Assert.Equal(1, (await Recon.SaveConfig("{\"bank\":\"FNB\"}", null)).Version);
            var loaded = await Recon.GetConfig();
            Assert.Equal("{\"bank\":\"FNB\"}", loaded.Json);
            Assert.Equal(2, (await Recon.SaveConfig("{\"bank\":\"ABSA\"}", loaded.Version)).Version);
            // The loaded version is 1, but the stored one is now 2. Reusing 1 must throw the
            // concurrency exception, and the stale JSON must never replace the saved one.
            await Assert.ThrowsAsync<Core.Classes.JsonDocumentConcurrencyException>(() => Recon.SaveConfig("{\"bank\":\"Stale\"}", loaded.Version));

            using (var db = new DatabaseContext())
            {
                Assert.Equal("{\"bank\":\"ABSA\"}", db.Database.SqlQuery<string>("SELECT Json FROM [cfg.JsonDocuments] WHERE CompanyID = 1 AND Name = 'BankStatementRecon'").Single());
                // Company 2's row still holds its own JSON, so a save only ever touches the
                // signed-in company's document.
                Assert.Equal("{\"other\":1}", db.Database.SqlQuery<string>("SELECT Json FROM [cfg.JsonDocuments] WHERE CompanyID = 2").Single());
            }
        });

        [Fact]
        public void Recon_imports_a_payment_and_lists_it_with_the_clients_and_invoiced_totals() => Run(async () =>
        {
            // ImportPayment needs a billable item of company 1 flagged IsPayment. The seed has
            // none, so one with code PAY is added here.
            Execute("INSERT INTO BillableItems (Code, Description, Language, Amount, IsPayment, IsTaxApplicable, Company_CompanyID) VALUES ('PAY', 'Payment received', 1, 0, 1, 0, 1)");
            // This imports 500 for client 2 under affiliate 1. The returned document carries the
            // amount negated, a total of -500, while its payment record keeps the positive 500
            // received and the given date.
            var imported = await Recon.ImportPayment(1, 2, "EFT Karoo Water", 500m, new DateTime(2024, 3, 10));
            Assert.Equal(-500m, imported.Total);
            Assert.False(string.IsNullOrEmpty(imported.InvoiceNumber));
            using (var db = new DatabaseContext())
            {
                Transaction line = db.Transactions.Single(t => t.Invoice.InvoiceID == imported.InvoiceID);
                Assert.Equal("PAY", line.Invoice.TransactionType.Code);
                Assert.Equal(500m, line.Payment.TotalReceived);
                Assert.Equal(new DateTime(2024, 3, 10), line.Payment.PaymentDate);
            }

            ReconPayment payment = (await Recon.GetClientPayments(2)).Single();
            Assert.Equal(new DateTime(2024, 3, 10), payment.TransactionDate);
            Assert.Equal(-500m, payment.Total);

            // The range ends on the payment's date, yet ExistingPayments comes back empty. A range
            // that starts on that date does find the payment, which pins where the date boundary
            // falls.
            var data = await Recon.GetTestData(new DateTime(2024, 2, 1), new DateTime(2024, 3, 10));
            Assert.Equal(new[] { "Highveld Farms", "Karoo Water Board", "Boland Stud" }, data.Clients.Select(c => c.CompanyName));
            Assert.Empty(data.ExistingPayments);
            // 977.5 is the seed invoice of client 3, reported as that client's invoiced total
            // within the range.
            Assert.Equal(977.5m, data.InvoicedAmounts.Single(a => a.ClientID == 3).Total);
            Assert.Single((await Recon.GetTestData(new DateTime(2024, 3, 10), new DateTime(2024, 3, 11))).ExistingPayments);

            // An unknown client makes both the payment lookup and the import throw ApiException
            // with status 404.
            Assert.Equal(HttpStatusCode.NotFound, (await Assert.ThrowsAsync<ApiException>(() => Recon.GetClientPayments(99))).StatusCode);
            Assert.Equal(HttpStatusCode.NotFound, (await Assert.ThrowsAsync<ApiException>(() => Recon.ImportPayment(1, 99, "x", 1m, DateTime.Today))).StatusCode);
        });
    }
}
