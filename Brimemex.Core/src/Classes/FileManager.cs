/*
 * Moves files to and from a remote server. Upload sends a local file by FTP under a random name
 * and records its public URL as a Photo row for the session's company and user. DownloadAndOpen
 * copies a URL into the temp folder and returns the local path. Upload reads the current Session,
 * so a company and user must be set on it before it is called.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Data.Entity;
using System.Net;
using System.Threading.Tasks;
using Brimemex.Core.Entities;

namespace Brimemex.Core.Classes
    {
    public class FileManager
        {
        public FileManager()
            {

            }

        /// <summary>
        /// A failed FTP transfer throws from UploadFile, so success is set only after the transfer
        /// returns. The Photo number is the tick count taken before the upload.
        /// </summary>
        public static async Task<string> Upload(string localPath, long companyID)
            {
            var success = false;

            long TimeInTicks = DateTime.Now.Ticks;
            string uploadFileName = "";
            string url = "";

            using (WebClient client = new WebClient())
                {
                string user = "FTP_USER_PLACEHOLDER";
                string pass = "FTP_PASSWORD_PLACEHOLDER";
                string server = "files.example";

                // The "N" format gives 32 hex digits with no hyphens; the server file has no
                // extension.
                uploadFileName = Guid.NewGuid().ToString("N");

                client.Credentials = new NetworkCredential(user, pass);

                client.UploadFile($"ftp://{server}/{uploadFileName}", "STOR", localPath);

                success = true;
                }


            if (success)
                {

                DatabaseContext db = new DatabaseContext();

                Company company = await db.Companies.FindAsync(Session.Company.CompanyID);

                Photo newPhoto = new Photo();
                newPhoto.Number = TimeInTicks.ToString();
                newPhoto.Company = company;
                newPhoto.CreatedBy = Session.User.UserName;
                newPhoto.CreatedByUserID = Session.User.UserID;
                url = "https://files.example/uploads/photos/" + uploadFileName;
                newPhoto.ImagePath = url;

                db.Photos.Add(newPhoto);
                await db.SaveChangesAsync();

                return url;
                }

            return "";
            }

        public static string DownloadAndOpen(string url)
            {

            string name = System.IO.Path.GetFileNameWithoutExtension(url);
            string ext = System.IO.Path.GetExtension(url);
            string tempPath = System.IO.Path.GetTempPath();
            // The local copy keeps the URL's file name and extension with the tick count between
            // them, e.g. report.xlsx becomes report-<ticks>.xlsx in the temp folder.
            string download4Searchfile = string.Format("{0}{1}-{2}{3}", tempPath, name, DateTime.Now.Ticks, ext);
            using (WebClient client = new WebClient())
                {
                client.DownloadFile(url, download4Searchfile);
                }
            System.Threading.Thread.Sleep(TimeSpan.FromSeconds(1));


            return download4Searchfile;
            }
        }
    }
