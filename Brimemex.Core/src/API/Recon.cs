using System.Collections.Generic;
using System.Threading.Tasks;
using System.Net;
using Brimemex.Core.API.Contracts;
using Brimemex.Core.Classes;

namespace Brimemex.Core.API
{
    /// <summary>
    /// Typed helpers for the bank-statement reconciler's backend surface.
    /// </summary>
    public static class Recon
    {
        /// <summary>
        /// This name identifies the stored document and is also what the concurrency exception
        /// reports.
        /// </summary>
        const string ConfigDocumentName = "BankStatementRecon";

        /// <summary>
        /// The reconciler config doc.
        /// </summary>
        public static Task<JsonDocument> GetConfig()
        {
            return ApiClient.GetAsync<JsonDocument>("recon/config");
        }

        /// <summary>
        /// Save the config through the generic optimistic-concurrency endpoint.
        /// Returns the stored row. Throws
        /// <see cref="JsonDocumentConcurrencyException"/> when expectedVersion no
        /// longer matches, so a second engineer's save fails rather than overwrites.
        /// </summary>
        public static async Task<JsonDocument> SaveConfig(string json, int? expectedVersion)
        {
            try
            {
                return await ApiClient.PostAsync<JsonDocument>(
                    "jsondocument/save",
                    new SaveJsonDocumentRequest
                    {
                        Name = ConfigDocumentName,
                        Json = json,
                        ExpectedVersion = expectedVersion
                    });
            }
            catch (ApiException ex) when (ex.StatusCode == HttpStatusCode.Conflict)
            {
                // A null expectedVersion is reported as 0 in the exception.
                throw new JsonDocumentConcurrencyException(ConfigDocumentName, expectedVersion ?? 0);
            }
        }

        /// <summary>
        /// Test data for the reconciler between <paramref name="minDate"/> and
        /// <paramref name="maxDateExclusive"/>.
        /// </summary>
        public static Task<ReconTestData> GetTestData(System.DateTime minDate, System.DateTime maxDateExclusive)
        {
            // Dates are formatted as yyyyMMdd and the time is dropped; for example, 2024-03-01
            // 14:00 becomes 20240301. The end date is exclusive.
            return ApiClient.GetAsync<ReconTestData>(
                string.Format("recon/test-data/{0:yyyyMMdd}/{1:yyyyMMdd}", minDate, maxDateExclusive));
        }

        /// <summary>
        /// Create a real Payment row + its allocation against a claim, the recon
        /// tool's "Create a payment and allocate" path. Throws ApiException on failure.
        /// </summary>
        public static Task<ImportPaymentResult> ImportPayment(
            long affiliateID, long clientID, string description, decimal amount, System.DateTime date)
        {
            // The result is default(ImportPaymentResult) when the body is empty, so callers may
            // receive null even when the call succeeds.
            return ApiClient.PostAsync<ImportPaymentResult>(
                "recon/import-payment",
                new ImportPaymentRequest
                {
                    AffiliateID = affiliateID,
                    ClientID = clientID,
                    Description = description,
                    Amount = amount,
                    Date = date
                });
        }

        /// <summary>
        /// A client's payments with their identity columns, for the bank recon tool's
        /// auto-searcher. Throws ApiException on failure.
        /// </summary>
        public static Task<List<ReconPayment>> GetClientPayments(long clientID)
        {
            // An empty body yields null here, not an empty list, unlike the Menu helpers.
            return ApiClient.GetAsync<List<ReconPayment>>(
                string.Format("recon/client-payments/{0}", clientID));
        }
    }
}
