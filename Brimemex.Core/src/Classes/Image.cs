using Google.Maps;
using Microsoft.Azure.Storage.Blob;
using Microsoft.Azure.Storage;
using Brimemex.Core.Entities;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Net.Http;
using RestSharp;
using Newtonsoft.Json;
using RestSharp.Authenticators;
using BCrypt.Net;
using System.Windows.Forms;

namespace Brimemex.Core.Classes

{
    public class Image
    {

        /// <summary>
        /// Returns the web service's string result on success, and null for a disallowed extension
        /// or a failed request.
        /// </summary>
        public static async Task<string> UploadLogo(string localPath)
        {
            string[] permittedExtensions = { ".jpg", ".jpeg", ".png" };
            // The path is lowered before the extension is taken, so ".PNG" and ".png" both pass
            // the check below.
            string strExtension = Path.GetExtension(localPath.ToLower());

            // The file extension needs to be in the list of permitted extensions

            if (permittedExtensions.Contains(strExtension))
            {
                string strLocalPath = Path.GetTempPath();
                string strRandomFileName = Guid.NewGuid().ToString("N");
                string strFileName = Path.GetFileNameWithoutExtension(localPath.ToLower());
                // The uploaded name is a random GUID in the temp folder plus the original
                // extension, so two logos with the same local name cannot collide.
                string strNewPath = strLocalPath + strRandomFileName + strExtension;
                // Logos are grouped per company by using the company ID as the folder inside the
                // container.
                string strFolder = Session.Company.CompanyID.ToString();

                var o = new BLOB.FilePayload
                {
                    Container = "logos", // logo container
                    FileName = strNewPath,
                    Folder = strFolder, // folder in the container
                    Source = File.ReadAllBytes(localPath) // image as byte array
                };

                // Hash the UserID to use as the token

                string strKey = BCrypt.Net.BCrypt.HashPassword(Session.User.UserID.ToString());

                // Set up the WebAPI post to upload the logo and get back the result

                var client = new RestClient(Session.WebAPIPath);
                // A fresh BCrypt salt is used on every call, so this token differs each time even
                // for the same user.
                client.AddDefaultHeader("Token", strKey);
                var request = new RestRequest("/image/logo", Method.Post)
                {
                    Authenticator = new HttpBasicAuthenticator(Session.UserName, Session.Password)
                };

                request.AddHeader("Content-Type", "application/json");
                request.AddJsonBody(o);

                var response = await client.ExecuteAsync(request);

                // Only a successful body is read as JSON, so a failed request returns null.
                if (response.IsSuccessful)
                {
                    var response1 = JsonConvert.DeserializeObject<string>(response.Content);
                    return response1;
                }

            }

            return null;
        }

    } 

}
