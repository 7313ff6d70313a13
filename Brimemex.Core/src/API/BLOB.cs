using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Brimemex.Core.Entities;
using Newtonsoft.Json;
using FilePayload = Brimemex.Core.Classes.BLOB.FilePayload;

namespace Brimemex.Core.API
{
    public class BLOB
    {
        /// <summary>
        /// Uploads the file through the web API, which stores it in the company's blob storage.
        /// Returns the file's address, or a text starting with "Error: " when the upload failed.
        /// </summary>
        public static async Task<string> BLOBUpload(FilePayload filePayload)
        {
            NetworkCredential nc = new NetworkCredential(Session.UserName, Session.Password);
            HttpClient client = new HttpClient(new HttpClientHandler() { Credentials = nc });
            var content = new StringContent(JsonConvert.SerializeObject(filePayload), Encoding.UTF8, "application/json");

            HttpResponseMessage response = await client.PostAsync(Session.WebAPIPath + "/blob/upload", content);
            string body = await response.Content.ReadAsStringAsync();
            if (!response.IsSuccessStatusCode)
                return "Error: " + response.StatusCode;
            return JsonConvert.DeserializeObject<string>(body);
        }
    }
}
