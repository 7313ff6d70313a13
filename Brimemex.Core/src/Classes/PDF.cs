/*
 * Merges remote PDF reports into one in-memory PDF with iText and can upload the result as an
 * attachment blob. The ID-based methods turn report or photo records into PDF URLs, and
 * MergeFromURLs downloads each URL in order and appends all of its pages. SaveMemoryStream or
 * SaveMemoryStreamForCompany then copies the merged bytes into a blob under a client or company
 * folder and returns the blob path. Each method opens its own DatabaseContext, so calls share no
 * state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using iText.Kernel.Pdf;
using iText.Kernel.Utils;
using Brimemex.Core.Entities;

namespace Brimemex.Core.Classes
{
    public class PDF
    {
        /// <summary>
        /// Pages are appended in the order of inputURLs, so a URL listed twice appears twice. Any
        /// download, parsing or merging failure is logged and becomes a null return instead of an
        /// exception.
        /// </summary>
        public static MemoryStream MergeFromURLs(List<string> inputURLs)
        {
            try
            {
                var output = new MemoryStream();
                // The writer targets the MemoryStream directly, so the merged PDF exists only in
                // memory and is complete only after outputDocument is closed.
                var outputDocument = new PdfDocument(new PdfWriter(output));
                var merger = new PdfMerger(outputDocument);


                foreach (var url in inputURLs)
                {
                    // Downloads run one at a time, and each response stream is disposed once its
                    // pages are copied.
                    using (var stream = WebRequest.Create(url).GetResponse().GetResponseStream())
                    {
                        //Create source pdf document
                        var sourceDocument = new PdfDocument(new PdfReader(stream));

                        // Copy pages from source to output document
                        merger.Merge(sourceDocument, 1, sourceDocument.GetNumberOfPages());

                        // Close source document
                        sourceDocument.Close();
                        Helpers.Log("Parsed stream from URL", url);
                    }
                }

                //Close the output document
                outputDocument.Close();

                return output;
            }
            catch (Exception ex)
            {
                Helpers.Log("Error", ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// ids is a comma-separated list. For "12, x,15" the entries are trimmed, "x" fails to
        /// parse and is skipped, and 12 and 15 are looked up in that order. A report is kept only
        /// if it exists and its Path contains ".pdf" (case-sensitive); others drop out without
        /// error.
        /// </summary>
        public static async Task<MemoryStream> MergeFromIDs(string ids)
        {
            var db = new DatabaseContext();
            var reportIDs = ids.Split(',');
            var urls = new List<string>();

            foreach (var reportID in reportIDs)
            {
                Helpers.Log("ReportID", reportID);

                long reportIDInt = 0;
                if (long.TryParse(reportID.Trim(), out reportIDInt))
                {
                    var report = await db.Reports.FindAsync(reportIDInt);
                    if (report != null && report.Path != null && report.Path.Contains(".pdf"))
                    {
                        var url = report.Path;
                        urls.Add(url);
                        Helpers.Log("URL", url);
                    }
                }
            }

            return MergeFromURLs(urls);
        }

        public static async Task<string> MergeSaveFromIDs(string ids, long clientID)
        {
            var db = new DatabaseContext();
            var reportIDs = ids.Split(',');
            var urls = new List<string>();

            foreach (var reportID in reportIDs)
            {
                Helpers.Log("ReportID", reportID);

                long reportIDInt = 0;
                if (long.TryParse(reportID.Trim(), out reportIDInt))
                {
                    var report = await db.Reports.FindAsync(reportIDInt);
                    if (report != null && report.Path != null && report.Path.Contains(".pdf"))
                    {
                        var url = report.Path;
                        urls.Add(url);
                        Helpers.Log("URL", url);
                    }
                }
            }

            // Uses the same lookup as MergeFromIDs, then stores the merged PDF under the client's
            // folder and returns the blob path.
            return await SaveMemoryStream(MergeFromURLs(urls), clientID);
        }

        /// <summary>
        /// Takes each photo's ReportPath instead of a report record and stores the merge under the
        /// company's folder. IDs with no photo or no PDF path are skipped.
        /// </summary>
        public static async Task<string> MergeSaveFromPhotoIDs(List<long> ids, long companyID)
        {
            var db = new DatabaseContext();
            var urls = new List<string>();

            foreach (var photoID in ids)
            {
                var photo = await db.Photos.FindAsync(photoID);
                if (photo != null && photo.ReportPath != null && photo.ReportPath.Contains(".pdf"))
                {
                    var url = photo.ReportPath;
                    urls.Add(url);
                }
            }

            return await SaveMemoryStreamForCompany(MergeFromURLs(urls), companyID);
        }

        /// <summary>
        /// stream must be non-null, because ToArray is called on it first. The blob name is
        /// "attachment-" plus a 32-hex-digit GUID without hyphens, so each save gets a fresh name.
        /// </summary>
        public static async Task<string> SaveMemoryStream(MemoryStream stream, long clientID)
        {
            var output = stream.ToArray();
            var guid = Guid.NewGuid().ToString("N");
            var tempOutputFile = "attachment-" + guid + ".pdf";

            var folder = await Clients.CreateBLOBFolderNameFromClient(clientID);

            var path = await BLOB.UploadFromByteArrayAsync(new BLOB.FilePayload
            {
                Container = "attachment",
                FileName = tempOutputFile,
                Folder = folder,
                Source = output,
                ReportType = ReportType.Attachment
            });

            return path;
        }

        /// <summary>
        /// Performs the same upload as SaveMemoryStream, but the folder comes from the company ID.
        /// The log entries before and after the upload show whether it completed.
        /// </summary>
        public static async Task<string> SaveMemoryStreamForCompany(MemoryStream stream, long companyID)
        {
            var output = stream.ToArray();
            var guid = Guid.NewGuid().ToString("N");
            var tempOutputFile = "attachment-" + guid + ".pdf";

            var folder = await Clients.CreateBLOBFolderNameFromCompany(companyID);

            var payload = new BLOB.FilePayload
            {
                Container = "attachment",
                FileName = tempOutputFile,
                Folder = folder,
                Source = output,
                ReportType = ReportType.Attachment
            };

            Helpers.Log("SaveMemoryStreamForCompany", "begin");
            var path = await BLOB.UploadFromByteArrayAsync(payload);
            Helpers.Log("SaveMemoryStreamForCompany", "end");
            Helpers.Log("SaveMemoryStreamForCompany", path);

            return path;
        }
    }
}
