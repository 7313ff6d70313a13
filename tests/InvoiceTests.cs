/*
 * Tests Brimemex.Core.Classes.Invoice.AssignPattern, which builds an invoice number from a pattern
 * and stores it on the invoice. SaveInvoice creates a fresh database on each call. It holds one
 * company whose setting carries an invoice pattern and a lab pattern, and one invoice with
 * sequence 42 of the given type code, optionally under an affiliate.
 */
using System;
using System.Threading.Tasks;
using Brimemex.Core.Entities;
using Xunit;
using Invoice = Brimemex.Core.Entities.Invoice;

namespace Brimemex.Tests
{
    [Collection("Database")]
    public class InvoiceTests
    {
        /// <summary>
        /// An invoice of the given type numbered 42 on 2024-03-01 in a company whose setting names
        /// the invoice and lab patterns; returns it.
        /// </summary>
        private static Invoice SaveInvoice(string typeCode, Affiliate affiliate)
        {
            // Each call repoints DataDirectory to a new database, so a second call in the same
            // test leaves the first invoice behind in the old file.
            DatabaseTests.CreateDatabase();
            using (var db = new DatabaseContext())
            {
                var company = new Company { DisplayName = "Test Lab" };
                db.Settings.Add(new Setting { Company = company, InvoiceNumberPattern = "'INV'SEQ'-'yy", InvoiceNumberPadding = 5, LabNumberPattern = "'LAB'SEQ", LabNumberPadding = 4 });
                var invoice = new Invoice
                {
                    Company = company, Affiliate = affiliate, InvoiceNumberNumeric = 42, TransactionDate = new DateTime(2024, 3, 1),
                    InvoiceCreatedAt = DateTime.Now, TransactionType = new TransactionType { Code = typeCode }
                };
                db.Invoices.Add(invoice);
                db.SaveChanges();
                // The context is disposed on return, so AssignPattern receives a detached invoice.
                return invoice;
            }
        }

        [Fact]
        public async Task AssignPattern_numbers_from_the_company_pattern_and_saves_it()
        {
            var invoice = SaveInvoice("INV", null);

            // Quoted text is copied as is, SEQ becomes 42 padded to five digits, and yy becomes
            // the transaction date's two-digit year: INV, 00042, a hyphen and 24.
            Assert.Equal("INV00042-24", await Brimemex.Core.Classes.Invoice.AssignPattern(invoice, null));
            // Reading the invoice through a new context proves the number was saved, not only
            // returned.
            using (var db = new DatabaseContext())
                Assert.Equal("INV00042-24", (await db.Invoices.FindAsync(invoice.InvoiceID)).InvoiceNumber);
        }

        [Fact]
        public async Task AssignPattern_takes_the_affiliate_lab_pattern_and_a_manual_pattern_over_it()
        {
            // A LAB invoice without an affiliate uses the company's lab pattern: LAB followed by
            // 42 padded to four digits, giving LAB0042.
            Assert.Equal("LAB0042", await Brimemex.Core.Classes.Invoice.AssignPattern(SaveInvoice("LAB", null), null));

            // With the affiliate's lab naming enabled, AFF becomes the prefix PTA and SEQ is
            // padded to three digits.
            var affiliate = new Affiliate { Name = "Pretoria", InvoicePrefix = "PTA", IsLabNamingConventionEnabled = true, LabNumberPattern = "AFF'-'SEQ", LabNumberPadding = 3 };
            var invoice = SaveInvoice("LAB", affiliate);

            Assert.Equal("PTA-042", await Brimemex.Core.Classes.Invoice.AssignPattern(invoice, null));
            // A manual pattern replaces the affiliate's pattern, but the padding of three still
            // applies, giving M then 042.
            Assert.Equal("M042", await Brimemex.Core.Classes.Invoice.AssignPattern(invoice, "'M'SEQ"));
        }
    }
}
