// Stands in for the web API's service routes: the connection hand-out (system/session,
// cryptography/decrypt), blob/upload (Azure Blob Storage through Core's own BLOB class),
// event/create (event log) and sms/send (recorded in the event log; no SMS leaves this machine).
// As the host's storage account does, it holds the containers the client uploads to (BlobEndpoint:
// Azurite here), with their files readable by address.
using System;
using System.Configuration;
using System.Net;
using System.Threading.Tasks;
using Brimemex.Core.Classes;
using Brimemex.Core.Entities;
using Microsoft.Azure.Storage;
using Microsoft.Azure.Storage.Blob;
using Microsoft.Azure.Storage.RetryPolicies;
using Newtonsoft.Json;

namespace Brimemex.Stubs.Api
{
    public static class ServiceRoutes
    {
        public class CrypticMessage
        {
            public string Message { get; set; }
            public string PassPhrase { get; set; }
        }

        public static void Register(ApiServer server)
        {
            server.Map("POST", "system/session", Session);
            server.Map("POST", "cryptography/decrypt", Decrypt);
            server.Map("POST", "blob/upload", BlobUpload);
            server.Map("POST", "event/create", CreateEvent);
            server.Map("GET", "sms/send/{recipient}/{campaign}/{message}", SendSms);
            CreateContainers("report", "attachment", "logos");
        }

        /// <summary>Stores a file the replacement made with Core's own uploader; answers its address or the uploader's "Error: …" text.</summary>
        internal static Task<string> Store(string container, string folder, string path) =>
            BLOB.UploadFromByteArrayAsync(new BLOB.FilePayload { Container = container, Folder = folder, FileName = path, Source = System.IO.File.ReadAllBytes(path) });

        private static void CreateContainers(params string[] names)
        {
            if (!CloudStorageAccount.TryParse(ConfigurationManager.AppSettings["BlobEndpoint"], out CloudStorageAccount account)) return;
            var options = new BlobRequestOptions { RetryPolicy = new NoRetry(), MaximumExecutionTime = TimeSpan.FromSeconds(5) };
            try
            {
                foreach (string name in names)
                {
                    account.CreateCloudBlobClient().GetContainerReference(name).CreateIfNotExists(BlobContainerPublicAccessType.Blob, options);
                }
            }
            catch (StorageException ex)
            {
                Console.Error.WriteLine("Blob storage: " + ex.Message);
            }
        }

        /// <summary>
        /// The Token header is a BCrypt hash of the caller's user id; the answer is the connection
        /// string encrypted with that token as pass phrase, as a JSON string.
        /// </summary>
        private static Task<ApiResult> Session(ApiRequest request)
        {
            string token = request.Headers["Token"];
            if (!HasSessionToken(request))
            {
                return Task.FromResult(ApiResult.Error(HttpStatusCode.Forbidden, "The session token does not belong to this user."));
            }
            return Task.FromResult(ApiResult.Ok(Cryptography.Encrypt(ServerDatabase.ConnectionString, token)));
        }

        /// <summary>Whether the Token header is a BCrypt hash of the signed-in user's id.</summary>
        internal static bool HasSessionToken(ApiRequest request)
        {
            string token = request.Headers["Token"];
            try
            {
                return !string.IsNullOrEmpty(token) && BCrypt.Net.BCrypt.Verify(request.Account.User.UserID.ToString(), token);
            }
            catch (BCrypt.Net.SaltParseException)
            {
                return false;
            }
        }

        private static Task<ApiResult> Decrypt(ApiRequest request)
        {
            CrypticMessage message = request.BodyAs<CrypticMessage>();
            if (message == null || string.IsNullOrEmpty(message.Message))
            {
                return Task.FromResult(ApiResult.Error(HttpStatusCode.BadRequest, "No message to decrypt."));
            }
            try
            {
                return Task.FromResult(ApiResult.Ok(Cryptography.Decrypt(message.Message, message.PassPhrase)));
            }
            catch (Exception ex) when (ex is FormatException || ex is System.Security.Cryptography.CryptographicException)
            {
                return Task.FromResult(ApiResult.Error(HttpStatusCode.BadRequest, "The message cannot be decrypted with this pass phrase."));
            }
        }

        /// <summary>
        /// Stores the file with Core's own uploader and answers what it answers: the address, or
        /// its "Error: …" text (BLOBUpload hands either on to its caller).
        /// </summary>
        private static async Task<ApiResult> BlobUpload(ApiRequest request)
        {
            BLOB.FilePayload payload = request.BodyAs<BLOB.FilePayload>();
            if (payload == null || payload.Source == null || string.IsNullOrWhiteSpace(payload.FileName))
            {
                return ApiResult.Error(HttpStatusCode.BadRequest, "A file name and content are required.");
            }
            return ApiResult.Ok(await BLOB.UploadFromByteArrayAsync(payload));
        }

        /// <summary>Stores Pushover's EventMessage as an EventLog and answers its id as a JSON string.</summary>
        private static async Task<ApiResult> CreateEvent(ApiRequest request)
        {
            EventMessage message = request.BodyAs<EventMessage>();
            if (message == null)
            {
                return ApiResult.Error(HttpStatusCode.BadRequest, "No event.");
            }
            using (DatabaseContext db = ServerDatabase.Open())
            {
                var log = new EventLog
                {
                    Tag = message.Tag ?? "",
                    Description = message.Description ?? "",
                    CreatedAt = message.CreatedAt == default(DateTime) ? DateTime.Now : message.CreatedAt,
                    CreatedBy = string.IsNullOrEmpty(message.CreatedBy) ? request.Account.User.UserID.ToString() : message.CreatedBy,
                    Company = db.Companies.Find(request.Account.CompanyID),
                };
                db.EventLogs.Add(log);
                db.SaveChanges();
                return ApiResult.Ok(log.EventLogID.ToString());
            }
        }

        /// <summary>
        /// Records the message in the event log (tag "SMS") and answers, as a JSON string, a
        /// gateway-style report (a JSON array whose first item has status.type, as UserList reads it).
        /// </summary>
        private static async Task<ApiResult> SendSms(ApiRequest request)
        {
            // SMS.Send form-encodes only the message (spaces as '+'); recipient and campaign go as they are.
            string recipient = request.Segment(2), campaign = request.Segment(3);
            string message = WebUtility.UrlDecode(request.RawSegments[4]);
            using (DatabaseContext db = ServerDatabase.Open())
            {
                var log = new EventLog
                {
                    Tag = "SMS",
                    Description = JsonConvert.SerializeObject(new { Recipient = recipient, Campaign = campaign, Message = message }),
                    CreatedAt = DateTime.Now,
                    CreatedBy = request.Account.User.UserID.ToString(),
                    Company = db.Companies.Find(request.Account.CompanyID),
                };
                db.EventLogs.Add(log);
                db.SaveChanges();
                string report = JsonConvert.SerializeObject(new[]
                {
                    new { recipientNumber = recipient, campaign, status = new { type = "RECORDED", id = log.EventLogID } },
                });
                return ApiResult.Ok(report);
            }
        }
    }
}
