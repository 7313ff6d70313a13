/*
 * Sends SMS messages by two routes. Send goes through the session's Web API with a GET whose path
 * carries recipient, campaign and URL-encoded message; on a non-success status it shows a modal
 * error dialog and returns fixed text. SendZoom runs synchronously: it posts an Sms object as JSON
 * straight to an external SMS gateway, authenticates with custom headers, and returns the raw
 * reply text.
 */
using Brimemex.Core;
using Brimemex.Core.Entities;
using Brimemex.Core.Forms;
using Newtonsoft.Json;
using System;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Net.Http;
using System.IO;

namespace Brimemex.Core.API
{
    public class SMS
    {
        public static async Task<string> Send(string recipient, string campaign, string message)
        {
            // HttpUtility.UrlEncode turns spaces into '+' and escapes slashes, e.g. "Hi there"
            // becomes "Hi+there", so the message stays in one path segment.
            message = System.Web.HttpUtility.UrlEncode(message);
            string requestString = string.Format(Session.WebAPIPath + "/sms/send/" + recipient + "/" + campaign + "/" + message);

            NetworkCredential nc = new NetworkCredential(Session.UserName, Session.Password);
            HttpClientHandler httpClientHandler = new HttpClientHandler() { Credentials = nc };
            HttpClient httpClient = new HttpClient(httpClientHandler);
            HttpClient client = new HttpClient(httpClientHandler);

            client.DefaultRequestHeaders.Accept.Clear();
            client.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));

            HttpResponseMessage response = await client.GetAsync(requestString);

            if (response.IsSuccessStatusCode)
            {
                // A successful reply is a JSON string and is returned as plain text.
                return JsonConvert.DeserializeObject<string>(await response.Content.ReadAsStringAsync());
            }
            else
            {
                // The dialog shows the request description, not the reply body. Control then falls
                // through to the fixed return text below, so callers get a string either way.
                ErrorMessage em = new ErrorMessage("Error sending SMS", response.RequestMessage);
                em.ShowDialog();
            }

            return "Error sending SMS";

        }
        public static string SendZoom(string recipient, string campaign, string message)
        {

            // dateToSend and dataField are left null and are serialised as JSON nulls.
            var sms = new Sms();
            sms.recipientNumber = recipient;
            sms.campaign = campaign;
            sms.message = message;

            string url1 = "https://zoomconnect.com/app";
            string url2 = "/api/rest/v1/sms/send.json";

            // set these headers on any request you make.
            var httpWebRequest = (HttpWebRequest)WebRequest.Create(new Uri(url1 + url2));
            httpWebRequest.Headers.Add("email", "sms-sender@example.com");
            httpWebRequest.Headers.Add("token", "YOUR_ZOOMCONNECT_TOKEN");
            httpWebRequest.Accept = "application/json";
            httpWebRequest.ContentType = "application/json";
            httpWebRequest.Method = "POST";

            // The JSON keys are the Sms field names as declared, e.g. recipientNumber.
            string requestdata = JsonConvert.SerializeObject(sms, Formatting.None);
            // UTF-8 encoding keeps any non-ASCII character in the message intact when sending.
            byte[] requestbytes = new UTF8Encoding(false).GetBytes(requestdata);

            // The body is written and the stream closed before GetResponse, which completes the
            // request. GetResponse throws WebException on an error status.
            Stream requestStream = httpWebRequest.GetRequestStream();
            requestStream.Write(requestbytes, 0, requestbytes.Length);
            requestStream.Close();

            HttpWebResponse response = (HttpWebResponse)httpWebRequest.GetResponse();
            StreamReader streamReader = new StreamReader(response.GetResponseStream());
            // The reply text is returned without parsing.
            return streamReader.ReadToEnd();

        }
        /// <summary>
        /// The public fields are serialised by name as the gateway's request body.
        /// </summary>
        public class Sms
        {
            public string recipientNumber;
            public string message;
            public string dateToSend;
            public string dataField;
            public string campaign;
        }
    }
}
