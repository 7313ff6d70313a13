/*
 * Asks the Web API to merge stored reports, sending the session's credentials as basic auth. A new
 * HttpClient is made on each call and the ids string is put into the path as given. No exception
 * is thrown on a non-success status: the fixed text "Unable to merge PDF documents" is returned in
 * place of the result, so callers must compare against it.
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
    public class PDF
    {
        public static async Task<string> Merge(string ids, long clientID)
        {

            // The path ends in ids then clientID, e.g. ids "4,9" and client 12 give
            // /report/merge-save/4,9/12.
            string requestString = string.Format("{0}/report/merge-save/{1}/{2}", Session.WebAPIPath, ids, clientID);

            NetworkCredential nc = new NetworkCredential(Session.UserName, Session.Password);
            HttpClientHandler httpClientHandler = new HttpClientHandler() { Credentials = nc };
            HttpClient client = new HttpClient(httpClientHandler);

            client.DefaultRequestHeaders.Accept.Clear();
            client.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));

            HttpResponseMessage response = await client.GetAsync(requestString);

            if (response.IsSuccessStatusCode)
            {
                string responseJson = await response.Content.ReadAsStringAsync();
                // The raw body is returned, including any JSON quotes.
                return responseJson;
            }

            return "Unable to merge PDF documents";


        }

        public static async Task<string> MergePhotoReports(string ids)
        {

            string requestString = Session.WebAPIPath + "/report/merge-save-photo/" + ids;

            NetworkCredential nc = new NetworkCredential(Session.UserName, Session.Password);
            HttpClientHandler httpClientHandler = new HttpClientHandler() { Credentials = nc };
            HttpClient client = new HttpClient(httpClientHandler);

            client.DefaultRequestHeaders.Accept.Clear();
            client.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));

            HttpResponseMessage response = await client.GetAsync(requestString);

            if (response.IsSuccessStatusCode)
            {
                string responseJson = await response.Content.ReadAsStringAsync();
                // Every double quote is removed, so a JSON string reply "\"x\"" becomes x.
                return responseJson.Replace("\"", "");
            }

            return "Unable to merge PDF documents";


        }
    }
}
