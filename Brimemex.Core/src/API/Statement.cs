/*
 * Calls the Web API's statement endpoints with basic credentials, using a new HttpClient per call.
 * Create and View request the same view path but fail differently: Create shows error dialogs and
 * returns null, while View returns error text in place of a URL. Calculate and CheckProgress build
 * the same path shape from Session.Company's id and allow up to 60 minutes. They return the
 * deserialised reply text, or a description of the request when the status is a failure.
 */
using Brimemex.Core;
using Brimemex.Core.Entities;
using Brimemex.Core.Forms;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;
using System.Net.Http;
using System.Net;

namespace Brimemex.Core.API
{
    public class Statement
    {
        /// <summary>
        /// The view reply: an empty URL means failure, and Error then holds the reason.
        /// </summary>
        public class PDFDocument
        {
            public string Error { get; set; }
            public string URL { get; set; }
        }

        public static async Task<string> Create(long clientID, long companyID, long affiliateID, string type, DateTime statementStartDate, DateTime? statementEndDate) 
        {

            // The path segments are clientID, type, companyID, affiliateID, then the start date as
            // yyyy-MM-dd, e.g. /statement/view/12/A/3/5/ followed by the date.
            string requestString = string.Format(Session.WebAPIPath + @"/statement/view/{1}/{2}/{3}/{4}/{5}", Session.WebAPIPath, clientID, type, companyID, affiliateID, statementStartDate.ToString("yyyy-MM-dd"));

            NetworkCredential nc = new NetworkCredential(Session.UserName, Session.Password);
            HttpClientHandler httpClientHandler = new HttpClientHandler() { Credentials = nc };
            HttpClient httpClient = new HttpClient(httpClientHandler);
            HttpClient client = new HttpClient(httpClientHandler);

            client.DefaultRequestHeaders.Accept.Clear();
            client.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));

            HttpResponseMessage response = await client.GetAsync(requestString);

            if (response.IsSuccessStatusCode)
            {
                string responseJson = await response.Content.ReadAsStringAsync();
                var pd = Newtonsoft.Json.JsonConvert.DeserializeObject<PDFDocument>(responseJson);
                // Only an exactly empty URL counts as failure, so a null URL goes to the else
                // branch and is returned as null.
                if (pd.URL == "")
                {
                    // After the dialog, control falls through to return null.
                    ErrorMessage em = new ErrorMessage("Unable to create PDF", pd.Error);
                    em.ShowDialog();
                }
                else
                {
                    return pd.URL;
                }


            }
            else 
            {
                // The dialog shows the request description, not the server's reply body.
                ErrorMessage em = new ErrorMessage("Unable to create PDF", response.RequestMessage);
                em.ShowDialog();
            }
            // Both failure paths end here, so callers must check for null.
            return null;


        }

        public static async Task<string> View(long clientID, long companyID, long affiliateID, string type, DateTime statementStartDate)
        {

            string requestString = string.Format(Session.WebAPIPath + @"/statement/view/{1}/{2}/{3}/{4}/{5}", Session.WebAPIPath, clientID, type, companyID, affiliateID, statementStartDate.ToString("yyyy-MM-dd"));

            NetworkCredential nc = new NetworkCredential(Session.UserName, Session.Password);
            HttpClientHandler httpClientHandler = new HttpClientHandler() { Credentials = nc };
            HttpClient httpClient = new HttpClient(httpClientHandler);
            HttpClient client = new HttpClient(httpClientHandler);

            client.DefaultRequestHeaders.Accept.Clear();
            client.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));

            HttpResponseMessage response = await client.GetAsync(requestString);

            if (response.IsSuccessStatusCode)
            {
                string responseJson = await response.Content.ReadAsStringAsync();
                var pd = Newtonsoft.Json.JsonConvert.DeserializeObject<PDFDocument>(responseJson);
                if (pd.URL == "")
                {
                    // The error text is returned in place of a URL, so callers can only tell the
                    // two apart by content.
                    return pd.Error;
                }
                else
                {
                    return pd.URL;
                }


            }
            
            // HttpRequestMessage.ToString describes the outgoing request (method, URI and
            // headers), not the server's reply.
            return response.RequestMessage.ToString();


        }

        public static async Task<string> Calculate(long affiliateID, long userID, string userDisplayName, DateTime statementDate, int cutOffDays)
        {

            // userDisplayName goes into the path unescaped, and the company comes from
            // Session.Company, not from a parameter.
            string requestString = Session.WebAPIPath + "/statement/calculate/" + Session.Company.CompanyID + "/" + affiliateID + "/" + userID + "/" + userDisplayName + "/" + statementDate.ToString("yyyy-MM-dd") + "/" + cutOffDays;

            NetworkCredential nc = new NetworkCredential(Session.UserName, Session.Password);
            HttpClientHandler httpClientHandler = new HttpClientHandler() { Credentials = nc };
            HttpClient client = new HttpClient(httpClientHandler);

            // This raises HttpClient's default 100-second limit so a long calculation request is
            // not cancelled. Going past 60 minutes throws TaskCanceledException.
            client.Timeout = TimeSpan.FromMinutes(60);

            client.DefaultRequestHeaders.Accept.Clear();
            client.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));

            HttpResponseMessage response = await client.GetAsync(requestString);

            if (response.IsSuccessStatusCode)
            {
                // A successful reply is a JSON string and is returned as plain text.
                return JsonConvert.DeserializeObject<string>(await response.Content.ReadAsStringAsync());
            }

            return response.RequestMessage.ToString();
            
        }

        public static async Task<string> CheckProgress(long affiliateID, long userID, string userDisplayName, DateTime statementDate, int cutOffDays)
        {

            // The arguments follow the same order as Calculate, under the progress path.
            string requestString = Session.WebAPIPath + "/statement/progress/" + Session.Company.CompanyID + "/" + affiliateID + "/" + userID + "/" + userDisplayName + "/" + statementDate.ToString("yyyy-MM-dd") + "/" + cutOffDays;

            NetworkCredential nc = new NetworkCredential(Session.UserName, Session.Password);
            HttpClientHandler httpClientHandler = new HttpClientHandler() { Credentials = nc };
            HttpClient client = new HttpClient(httpClientHandler);

            client.Timeout = TimeSpan.FromMinutes(60);

            client.DefaultRequestHeaders.Accept.Clear();
            client.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));

            HttpResponseMessage response = await client.GetAsync(requestString);

            if (response.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<string>(await response.Content.ReadAsStringAsync());
            }

            // As in Calculate, a failure returns the request description instead of throwing.
            return response.RequestMessage.ToString();

        }
    }
}
