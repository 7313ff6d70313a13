/*
 * Sends push notifications through the PushoverClient library. Send first checks the body length.
 * A body over 1000 characters is posted in full as an EventMessage to the web API's event/create
 * endpoint, using the Session's path and basic-auth credentials, and only a shortened body is
 * pushed. SendAdminAsync and SendAdmin push straight to the fixed user key, one awaited and one
 * blocking. Every sender returns the push result's Status as text.
 */
using Brimemex.Core.Entities;
using Newtonsoft.Json;
using PushoverClient;
using RestSharp;
using RestSharp.Authenticators;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Brimemex.Core.Classes
{
    public class Pushover
    {
        /// <summary>
        /// Send message to client device.  If the length of the message is > 1000, store it as an event message and send a portion
        /// of the message to pushover.
        /// </summary>
        public static async Task<string> Send(string recipient, string heading, string body)
        {
            var appKey = "YOUR_PUSHOVER_APP_KEY";
            var maxLength = 1000;

            // With a 1500-character body and an OK reply, the pushed body becomes the returned ID,
            // two line breaks, then the first 900 characters (maxLength - 100). For any other
            // status, only the response's StatusDescription is pushed.
            if (body.Length > maxLength)
            {
                var eventMessage = new EventMessage
                {
                    Tag = "Error",
                    Description = body,
                    CreatedAt = DateTime.Now,
                    CreatedBy = Session.User.UserID.ToString(),
                };

                var client = new RestClient(Session.WebAPIPath);
                var request = new RestRequest("event/create", Method.Post);
                request.Authenticator = new HttpBasicAuthenticator(Session.UserName, Session.Password);
                request.AddHeader("Content-Type", "application/json");
                request.AddJsonBody(eventMessage);

                var response = await client.ExecuteAsync(request);
                var postID = JsonConvert.DeserializeObject<string>(response.Content);

                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                    body = postID + "\r\n\r\n" + body.Substring(0, maxLength - 100);
                else
                    body = response.StatusDescription;
            }

            var client1 = new global::PushoverClient.Pushover(appKey);

            // An empty recipient is replaced by the fixed user key, so a caller passing "" reaches
            // that key.
            if (recipient == "")
                recipient = "YOUR_PUSHOVER_USER_KEY";

            var result = await client1.PushAsync(heading, body, recipient);

            return result.Status.ToString();
        }

        public static async Task<string> SendAdminAsync(string heading, string body)
        {
            var appKey = "YOUR_PUSHOVER_APP_KEY";
            var client1 = new global::PushoverClient.Pushover(appKey);
            var result = await client1.PushAsync(heading, body, "YOUR_PUSHOVER_USER_KEY");

            return result.Status.ToString();
        }

        public static string SendAdmin(string heading, string body)
        {
            var appKey = "YOUR_PUSHOVER_APP_KEY";
            var client1 = new global::PushoverClient.Pushover(appKey);
            var result = client1.Push(heading, body, "YOUR_PUSHOVER_USER_KEY");

            return result.Status.ToString();
        }
        /// <summary>
        /// Yields only whole chunks. For example, a 2500-character string with chunkSize 1000 gives
        /// two chunks, covering characters 0 to 1999.
        /// </summary>
        private static IEnumerable<string> Split(string str, int chunkSize)
        {
            return Enumerable.Range(0, str.Length / chunkSize)
                .Select(i => str.Substring(i * chunkSize, chunkSize));
        }
    }

    /// <summary>
    /// The JSON body sent to event/create, with CreatedBy holding the signed-in user's UserID as
    /// text.
    /// </summary>
    public class EventMessage
    {
        public string Tag { get; set; }
        public string Description { get; set; }
        public DateTime CreatedAt { get; set; }
        public string CreatedBy { get; set; }
    }
}
