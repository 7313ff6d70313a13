/*
 * Contracts for payment reconciliation and import. ReconTestData bundles clients, existing
 * payments and invoiced amounts, each linked by ClientID. ImportPaymentRequest and
 * ImportPaymentResult carry one payment import and the invoice details returned for it.
 */
using System;
using System.Collections.Generic;

namespace Brimemex.Core.API.Contracts
{
    public class ReconTestData
    {
        public List<ReconClient> Clients { get; set; }
        public List<ReconPayment> ExistingPayments { get; set; }
        public List<ReconInvoicedAmount> InvoicedAmounts { get; set; }
    }

    public class ReconClient
    {
        public long ClientID { get; set; }
        public string CompanyName { get; set; }
    }

    public class ReconPayment
    {
        public long ClientID { get; set; }
        public DateTime TransactionDate { get; set; }
        public decimal Total { get; set; }
    }

    public class ReconInvoicedAmount
    {
        public long ClientID { get; set; }
        public decimal Total { get; set; }
    }

    /// <summary>
    /// Names both an affiliate and a client, along with the payment's amount, date and description.
    /// </summary>
    public class ImportPaymentRequest
    {
        public long AffiliateID { get; set; }
        public long ClientID { get; set; }
        public string Description { get; set; }
        public decimal Amount { get; set; }
        public DateTime Date { get; set; }
    }

    public class ImportPaymentResult
    {
        public long InvoiceID { get; set; }
        public string InvoiceNumber { get; set; }
        public decimal Total { get; set; }
        /// <summary>
        /// CreatedAt is nullable, so a result may come back without a creation time.
        /// </summary>
        public DateTime? CreatedAt { get; set; }
        public string Description { get; set; }
    }
}
