using Brimemex.Core.Entities;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using System.Net.Http;
using System.Net;

namespace Brimemex.Core.API
{
    /// <summary>
    /// Laboratory work done on the server. Every call answers with text; a failed status or a
    /// network fault comes back as text starting with "Error: " rather than an exception.
    /// </summary>
    public class Laboratory
    {
        /// <summary>One lab number's result in the CreateInterfaceReports response (a JSON list of these).</summary>
        public class CreateReportOutcome
        {
            public string LabNumber { get; set; }
            /// <summary>"created", "skipped", anything else is a failure.</summary>
            public string Outcome { get; set; }
            public string Error { get; set; }
            public int TestsRead { get; set; }
            public int Calculations { get; set; }
        }

        public static async Task<string> Calculate(long invoiceID) => (await Send("laboratory/calculate/" + invoiceID, null)).Value;

        public static async Task<string> PopulateLabResultFact(long invoiceID) => (await Send("laboratory/populate-lab-result-fact/" + invoiceID, null)).Value;

        public static async Task<string> SyncInterfaceResults(string labNumber) => (await Send("laboratory/sync-interface-results/" + Uri.EscapeDataString(labNumber), null)).Value;

        /// <summary>Copies the invoice for the affiliate; returns the new InvoiceID as text, or an error text.</summary>
        public static async Task<string> Duplicate(long invoiceID, long affiliateID, string shift, DateTime collectionDate, long companyID, string type, string version)
            => (await Send("laboratory/duplicate", new { invoiceID, affiliateID, shift, collectionDate, companyID, type, version })).Value;

        /// <summary>Copies the invoice for the affiliate and client; returns the new InvoiceID as text, or an error text.</summary>
        public static async Task<string> DuplicateSimple(long invoiceID, long affiliateID, DateTime transactionDate, long companyID, long clientID)
            => (await Send("laboratory/duplicate-simple", new { invoiceID, affiliateID, transactionDate, companyID, clientID })).Value;

        /// <summary>Creates a lab report from the template for each lab number. Key: the call succeeded; Value: the JSON list of CreateReportOutcome, or the error text.</summary>
        public static Task<KeyValuePair<bool, string>> CreateInterfaceReports(long templateInvoiceID, long clientID, long affiliateID, IList<string> labNumbers)
            => Send(string.Format("laboratory/create-interface-reports/{0}/{1}/{2}", templateInvoiceID, clientID, affiliateID), labNumbers);

        /// <summary>GET the route, or POST the body as JSON when there is one. A JSON string answer is unwrapped.</summary>
        private static async Task<KeyValuePair<bool, string>> Send(string route, object body)
        {
            NetworkCredential nc = new NetworkCredential(Session.UserName, Session.Password);
            HttpClient client = new HttpClient(new HttpClientHandler() { Credentials = nc });
            // Calculations run on the server and can take long; the default 100 seconds would cancel them.
            client.Timeout = TimeSpan.FromMinutes(60);
            try
            {
                HttpResponseMessage response = body == null
                    ? await client.GetAsync(Session.WebAPIPath + "/" + route)
                    : await client.PostAsync(Session.WebAPIPath + "/" + route, new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json"));
                string text = await response.Content.ReadAsStringAsync();
                if (!response.IsSuccessStatusCode)
                    return new KeyValuePair<bool, string>(false, "Error: " + response.StatusCode + " " + text);
                return new KeyValuePair<bool, string>(true, text.StartsWith("\"") ? JsonConvert.DeserializeObject<string>(text) : text);
            }
            catch (Exception ex)
            {
                return new KeyValuePair<bool, string>(false, "Error: " + ex.Message);
            }
        }
    }
}
