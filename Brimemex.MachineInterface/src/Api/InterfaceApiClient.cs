using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using Brimemex.Core.Entities;
using Brimemex.MachineInterface.Configuration;
using Newtonsoft.Json;
using InterfaceResultEntity = Brimemex.Core.Entities.Interface.InterfaceResult;

namespace Brimemex.MachineInterface.Api
{
    /// <summary>
    /// POSTs interface results, as the Core InterfaceResult entity, to the configured ResultUrl
    /// with the signed-in user's credentials. The body is { CompanyID, Mode, Results }; the answer
    /// is { Saved, Skipped }.
    /// </summary>
    public sealed class InterfaceApiClient : IDisposable
    {
        private readonly HttpClient _client;
        private readonly string _resultUrl;

        public InterfaceApiClient(string resultUrl)
        {
            _resultUrl = resultUrl;
            _client = new HttpClient(new HttpClientHandler { Credentials = new NetworkCredential(Session.UserName, Session.Password) });
        }

        /// <summary>The server's answer to one POST.</summary>
        public sealed class PostResponse
        {
            public int Saved { get; set; }
            public int Skipped { get; set; }
        }

        /// <summary>Throws with the server's message when the POST fails.</summary>
        public PostResponse PostResults(long companyID, ImportMode mode, IList<InterfaceResultEntity> records)
        {
            string body = JsonConvert.SerializeObject(new { CompanyID = companyID, Mode = mode.ToString(), Results = records });
            using (var content = new StringContent(body, Encoding.UTF8, "application/json"))
            {
                HttpResponseMessage response = _client.PostAsync(_resultUrl, content).GetAwaiter().GetResult();
                string text = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                if (!response.IsSuccessStatusCode)
                    throw new InvalidOperationException("POST " + _resultUrl + " failed: " + (int)response.StatusCode + " " + text);
                return JsonConvert.DeserializeObject<PostResponse>(text) ?? new PostResponse();
            }
        }

        public void Dispose()
        {
            _client.Dispose();
        }
    }
}
