/*
 * Uploads in-memory file bytes to Azure Blob Storage and sorts file names into categories by
 * extension. Both upload methods read the BlobEndpoint connection string and the BlobBaseURL
 * setting. They store the bytes as a block blob named from the folder and the lower-cased file
 * name, and return a URL built from the base URL, container, folder and name. Neither method
 * throws: any failure comes back as a string starting with "Error: ", so callers must check that
 * prefix before using the result as a URL. GetExtension maps a file name to an Entities.Extensions
 * value without touching storage.
 */
using System;
using System.Configuration;
using Microsoft.Azure.Storage;
using Microsoft.Azure.Storage.Blob;
using sys = System;

namespace Brimemex.Core.Classes
{
    /// <summary>
    /// Find Document Types: http://www.filext.com/file-extension/TIFF
    /// </summary>
    public class BLOB
    {
        /// <summary>
        /// Describes one upload; Source holds the whole file in memory.
        /// </summary>
        public class FilePayload
        {
            public string FileName { get; set; }
            public string Container { get; set; }
            public string Folder { get; set; }
            public byte[] Source { get; set; }
            public Brimemex.Core.Entities.ReportType ReportType { get; set; }
        }

        /// <summary>
        /// Async counterpart of UploadFromByteArray, with the same blob naming, returned URL and
        /// error strings, but it awaits the upload instead of blocking.
        /// </summary>
        public static async sys.Threading.Tasks.Task<string> UploadFromByteArrayAsync(FilePayload filePayload)
        {
            try
            {
                // Drops any directory part and lower-cases the name, so "C:\tmp\Report.PDF"
                // becomes "report.pdf" in both the blob name and the returned URL.
                var fileName = sys.IO.Path.GetFileName(filePayload.FileName).ToLower();
                string blobEndpoint = ConfigurationManager.AppSettings["BlobEndpoint"];
                // Falls back to a default host when BlobBaseURL is unset. The container is
                // appended here, so with Container "docs" and Folder "scans" the returned URL ends
                // in "/docs/scans/report.pdf".
                string baseURL = (ConfigurationManager.AppSettings["BlobBaseURL"] ?? "https://storage.example") + "/" + filePayload.Container;
                         
                CloudStorageAccount storageAccount;
                // TryParse fails on a missing or malformed BlobEndpoint, which returns the
                // settings error message below instead of raising an exception.
                if (CloudStorageAccount.TryParse(blobEndpoint, out storageAccount))
                {
                    CloudBlobClient cloudBlobClient = storageAccount.CreateCloudBlobClient();
                    CloudBlobContainer container = cloudBlobClient.GetContainerReference(filePayload.Container);
                    CloudBlockBlob cloudBlob = container.GetBlockBlobReference(string.Format(@"{0}\{1}", filePayload.Folder, fileName));

                    // Wraps the caller's array read-only; the stream is disposed once the upload
                    // has finished.
                    using (var stream = new sys.IO.MemoryStream(filePayload.Source, writable: false))
                    {
                        await cloudBlob.UploadFromStreamAsync(stream);
                    }

                    return baseURL + "/" + filePayload.Folder + "/" + fileName;
                }

                return "Error: The Azure Application Setting is missing to access the Storage Account";
            }
            catch (Exception ex)
            {
                // Any failure is reported as text instead of propagating, including a null
                // FileName (ToLower throws) or a null Source (the MemoryStream constructor
                // throws).
                return "Error: " + ex.Message;
            }
        }

        /// <summary>
        /// Blocking version; the calling thread waits for the whole upload to finish.
        /// </summary>
        public static string UploadFromByteArray(FilePayload filePayload)
        {
            try
            {
                var fileName = sys.IO.Path.GetFileName(filePayload.FileName).ToLower();
                string blobEndpoint = ConfigurationManager.AppSettings["BlobEndpoint"];
                string baseURL = (ConfigurationManager.AppSettings["BlobBaseURL"] ?? "https://storage.example") + "/" + filePayload.Container;

                CloudStorageAccount storageAccount;
                if (CloudStorageAccount.TryParse(blobEndpoint, out storageAccount))
                {
                    CloudBlobClient cloudBlobClient = storageAccount.CreateCloudBlobClient();
                    CloudBlobContainer container = cloudBlobClient.GetContainerReference(filePayload.Container);
                    CloudBlockBlob cloudBlob = container.GetBlockBlobReference(string.Format(@"{0}\{1}", filePayload.Folder, fileName));

                    using (var stream = new sys.IO.MemoryStream(filePayload.Source, writable: false))
                    {
                        cloudBlob.UploadFromStream(stream);
                    }

                    return baseURL + "/" + filePayload.Folder + "/" + fileName;
                }

                return "Error: The Azure Application Setting is missing to access the Storage Account";
            }
            catch (Exception ex)
            {
                return "Error: " + ex.Message;
            }
        }

        /// <summary>
        /// Appending ";" to the extension makes each check match a whole list entry, so ".xl" finds
        /// no match even though ".xlsx;" starts with it. Example: "Scan.PDF" lower-cases to ".pdf",
        /// and ".pdf;" is found in the PDF list, giving Extensions.PDF. ".txt" matches no list and
        /// gives Unknown.
        /// </summary>
        public static Entities.Extensions GetExtension(string fileName)
        {
            Entities.Extensions fileType = Entities.Extensions.HTML;
            // Lower-casing first makes every check case-insensitive; a null fileName throws here.
            var extension = sys.IO.Path.GetExtension(fileName.ToLower());
            if (".bmp;.jpg;.jpeg;.gif;.png;.tiff;.tif;".Contains(extension + ";"))
            {
                fileType = Entities.Extensions.Image;
            }
            else if (".pdf;".Contains(extension + ";"))
            {
                fileType = Entities.Extensions.PDF;
            }
            else if (".xlsx;.xls;".Contains(extension + ";"))
            {
                fileType = Entities.Extensions.Excel;
            }
            else if (".docx;.doc;".Contains(extension + ";"))
            {
                fileType = Entities.Extensions.Word;
            }
            else if (".html;.htm;".Contains(extension + ";"))
            {
                fileType = Entities.Extensions.HTML;
            }
            else
            {
                fileType = Entities.Extensions.Unknown;
            }

            return fileType;
        }
    }
}
