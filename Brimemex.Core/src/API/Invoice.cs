using Brimemex.Core.Entities;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;
using System.Net.Http;
using System.Net;

namespace Brimemex.Core.API
{
    public class Invoice
    {
        /// <summary>
        /// Renders the invoice on the server in the given format (HTML, PRINT …) and returns the
        /// document's address. The token is the invoice's saved Salt, which the server checks
        /// against the stored Hash. Null on any failed status.
        /// </summary>
        public static async Task<string> View(string invoiceNumber, string format, string token)
        {
            string requestString = string.Format("{0}/invoice/view/{1}/{2}/{3}", Session.WebAPIPath, Uri.EscapeDataString(invoiceNumber), format, token);

            NetworkCredential nc = new NetworkCredential(Session.UserName, Session.Password);
            HttpClient client = new HttpClient(new HttpClientHandler() { Credentials = nc });

            client.DefaultRequestHeaders.Accept.Clear();
            client.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));

            HttpResponseMessage response = await client.GetAsync(requestString);

            if (response.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<string>(await response.Content.ReadAsStringAsync());
            }

            return null;
        }
    }
}
