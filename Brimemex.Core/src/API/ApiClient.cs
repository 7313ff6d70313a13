using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Brimemex.Core.Entities;
using Newtonsoft.Json;
using RestSharp;
using RestSharp.Authenticators;

namespace Brimemex.Core.API
{
    /// <summary>
    /// A failed API call. Keeps the HTTP status code and the raw body so callers
    /// can branch on the status, or show the real reason.
    /// </summary>
    public class ApiException : Exception
    {
        /// <summary>
        /// Holds the raw status, so callers such as Recon.SaveConfig can map Conflict to their own
        /// exception.
        /// </summary>
        public HttpStatusCode StatusCode { get; private set; }
        public string Content { get; private set; }

        public ApiException(HttpStatusCode statusCode, string content)
            : base(string.Format("API call failed ({0} {1}): {2}", (int)statusCode, statusCode, Summarise(content)))
        {
            StatusCode = statusCode;
            Content = content;
        }

        private static string Summarise(string content)
        {
            if (string.IsNullOrWhiteSpace(content))
            {
                return "(no response body)";
            }
            content = content.Trim();
            // The message keeps at most 300 characters of the trimmed body, plus an ellipsis;
            // Content keeps the full body.
            return content.Length > 300 ? content.Substring(0, 300) + "..." : content;
        }
    }

    /// <summary>
    /// Shared plumbing for the strongly typed endpoints: basic auth against the
    /// API base path, JSON request bodies, and an ApiException on any failed call.
    /// </summary>
    public static class ApiClient
    {
        /// <summary>GET resource and deserialise the response into T.</summary>
        public static async Task<T> GetAsync<T>(string resource)
        {
            RestResponse response = await ExecuteAsync(resource, Method.Get, null);
            return Deserialize<T>(response);
        }

        /// <summary>POST JSON (body optional) to resource and deserialise the response into T.</summary>
        public static async Task<T> PostAsync<T>(string resource, object body = null)
        {
            RestResponse response = await ExecuteAsync(resource, Method.Post, body);
            return Deserialize<T>(response);
        }

        /// <summary>
        /// POST JSON (body optional) to resource without reading the response body.
        /// Throws ApiException on failure.
        /// </summary>
        public static Task PostAsync(string resource, object body = null)
        {
            return ExecuteAsync(resource, Method.Post, body);
        }

        private static async Task<RestResponse> ExecuteAsync(string resource, Method method, object body)
        {
            // A new RestClient is created for each call, and the credentials are read from Session
            // at send time.
            RestClient client = new RestClient(Session.WebAPIPath);
            RestRequest request = new RestRequest(resource, method)
            {
                Authenticator = new HttpBasicAuthenticator(Session.UserName, Session.Password)
            };

            if (body != null)
            {
                request.AddStringBody(JsonConvert.SerializeObject(body), DataFormat.Json);
            }

            RestResponse response = await client.ExecuteAsync(request);

            // IsSuccessful is false for network errors too; StatusCode is then 0 and Content is
            // usually null.
            if (!response.IsSuccessful)
            {
                throw new ApiException(response.StatusCode, response.Content);
            }

            return response;
        }

        private static T Deserialize<T>(RestResponse response)
        {
            // An empty body, such as a 204 or a blank 200, yields default(T), so reference results
            // can be null.
            if (string.IsNullOrWhiteSpace(response.Content))
            {
                return default(T);
            }
            return JsonConvert.DeserializeObject<T>(response.Content);
        }
    }
}
