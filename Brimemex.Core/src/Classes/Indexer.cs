/*
 * Calls the Web API index routes with the session's basic-auth credentials. POST /index/clients
 * indexes all clients, GET on the same route returns a count, and POST /index/client/{id} indexes
 * a single client. Each method passes the raw response body to Json.NET, which turns it into the
 * method's return type.
 */
using Google.Maps;
using Microsoft.Azure.Storage.Blob;
using Microsoft.Azure.Storage;
using Brimemex.Core.Entities;
using System;
using System.Threading.Tasks;
using System.Net.Http;
using RestSharp;
using Newtonsoft.Json;
using RestSharp.Authenticators;
using BCrypt.Net;
using System.Windows.Forms;

namespace Brimemex.Core.Classes

{
    public class Indexer
    {
        public static async Task<int> IndexClients()
        {

            var client = new RestClient(Session.WebAPIPath);

            var request = new RestRequest("/index/clients", Method.Post)
            { Authenticator = new HttpBasicAuthenticator(Session.UserName, Session.Password) };

            var response = await client.ExecuteAsync(request);

            // The body is read as a JSON integer, so a non-numeric body makes DeserializeObject
            // throw.
            return JsonConvert.DeserializeObject<int>(response.Content);

        }

        public static async Task<string> CountIndexedClients()
        {
            var client = new RestClient(Session.WebAPIPath);

            var request = new RestRequest("/index/clients", Method.Get)
            { Authenticator = new HttpBasicAuthenticator(Session.UserName, Session.Password) };

            var response = await client.ExecuteAsync(request);

            // Unlike IndexClients, this route's result is read as a JSON string, not a number.
            return JsonConvert.DeserializeObject<string>(response.Content);
        }

        public static async Task<bool> IndexClient(long clientID)
        {

            var client = new RestClient(Session.WebAPIPath);

            // The client ID goes into the path, so client 42 posts to /index/client/42.
            var request = new RestRequest($"/index/client/{clientID}", Method.Post)
            { Authenticator = new HttpBasicAuthenticator(Session.UserName, Session.Password) };

            var response = await client.ExecuteAsync(request);

            // The body is read as a JSON boolean.
            return JsonConvert.DeserializeObject<bool>(response.Content);
        }

    }

}
