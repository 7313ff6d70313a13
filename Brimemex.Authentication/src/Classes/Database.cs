/*
 * Fetches a database connection string from the web API in two steps. GetConnectionSession posts
 * to the session endpoint with a bcrypt hash of the current user's ID as a Token header. It then
 * hands the returned encrypted text, with that same hash as passphrase, to DecryptConnection,
 * which posts it to the decrypt endpoint. Both requests use basic authentication built from the
 * Session user name and password.
 */
using BCrypt.Net;
using Brimemex.Core.Entities;
using Newtonsoft.Json;
using RestSharp;
using RestSharp.Authenticators;
using System;
using System.Data.Entity;
using System.Data.SqlClient;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace Brimemex.Authentication.Classes
{
    public class Database
    {
        public class CrypticMessage
        {
            public string Message { get; set; } = "";
            public string PassPhrase { get; set; } = "";
        }

        public async static Task<string> GetConnectionSession(bool isVPN)
        {
            // HashPassword adds a random salt, so each call gives a different token; this one
            // value must serve as both the header and the passphrase below.
            string hashedToken = BCrypt.Net.BCrypt.HashPassword(Session.User.UserID.ToString());

            //Fetch the actual connection from the server
            string resourcePath = ("system/session");

            RestClient client = new(Session.WebAPIPath);
            client.AddDefaultHeader("Token", hashedToken);

            RestRequest request = new(resourcePath, Method.Post)
            {
                Authenticator = new HttpBasicAuthenticator(Session.UserName, Session.Password)
            };

            var response = await client.ExecuteAsync<string>(request);
            if (response.IsSuccessful)
            {
                // The reply may arrive wrapped in double quotes, which are trimmed before it is
                // sent for decryption.
                var webResponse = response.Data;

                //Decript the received connection via the server
                string connection = await DecryptConnection(new CrypticMessage
                {
                    Message = webResponse.Trim('"'),
                    PassPhrase = hashedToken
                });

                // A failed or empty decrypt reply is reported to callers as the same "Error"
                // string as a failed session request.
                if (connection == null)
                    return "Error";

                // For VPN use, the server host name inside the connection string is swapped for a
                // direct address.
                if (isVPN)
                    connection = connection.Replace(@"dbhost.example\sql", "10.8.0.1");

                return connection;
            }
            else
                return "Error";
        }

        public async static Task<string> DecryptConnection(CrypticMessage crypticMessage)
        {
            string resourcePath = ("cryptography/decrypt");

            RestClient client = new(Session.WebAPIPath);

            RestRequest request = new(resourcePath, Method.Post)
            {
                Authenticator = new HttpBasicAuthenticator(Session.UserName, Session.Password)
            };

            request.AddJsonBody(crypticMessage);

            var response = await client.ExecuteAsync<string>(request);

            // This may be null, which is the case GetConnectionSession checks for.
            return response.Data;
        }
    }
}
