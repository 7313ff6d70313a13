/*
 * Sends an authenticated POST to /index/clients/{dbName} on the session's Web API and returns the
 * response body parsed as an integer.
 */
using Brimemex.Core;
using Brimemex.Core.Entities;
using Brimemex.Core.Forms;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;

namespace Brimemex.Core.API
{
    public class Client
    {
        public static async Task<int> Post(string dbName)
        {
            var cts = new System.Threading.CancellationTokenSource();

            try
            {
                RestSharp.RestClient client = new RestSharp.RestClient(Session.WebAPIPath);
                // dbName is appended to the path as is, and the request has no body.
                RestSharp.RestRequest request = new RestSharp.RestRequest("/index/clients/" + dbName, RestSharp.Method.Post)
                {
                    Authenticator = new RestSharp.Authenticators.HttpBasicAuthenticator(Session.UserName, Session.Password)
                };

                RestSharp.RestResponse response = await client.ExecuteAsync(request);

                // The body is read as a JSON integer whatever the status code is, so a body that
                // is not an integer makes JsonConvert throw.
                return JsonConvert.DeserializeObject<int>(response.Content);

            }
            catch (TaskCanceledException)
            {
                throw;
            }
            finally
            {
                cts.Dispose();
            }
        }
    }
}
