/*
 * Uploads a base64-encoded payload as a block blob into a storage container named after the
 * company's GUID, creating the container on first use. Returns false without contacting storage
 * when the connection string fails to parse, otherwise true after the upload. The blob name is a
 * fresh GUID plus the given extension and is not returned.
 */
using Brimemex.Core.Entities;
using Microsoft.Azure.Storage;
using Microsoft.Azure.Storage.Blob;
using System;
using System.Threading.Tasks;

namespace Brimemex.Library.Classes
{
    internal class BLOB
    {
        /// <summary>
        /// Read once during static initialisation from the "BlobEndpoint" app setting, with a
        /// literal connection string used when that setting is absent.
        /// </summary>
        private static string STORAGE_CONNECTION_STRING = System.Configuration.ConfigurationManager.AppSettings["BlobEndpoint"] ?? "DefaultEndpointsProtocol=https;AccountName=<storage-account-name>;AccountKey=<storage-account-key>;EndpointSuffix=core.windows.net";
        public static async Task<bool> Create(string base64, Company company, string extension, string contentType)
        {
            CloudStorageAccount storageAccount;

            if (CloudStorageAccount.TryParse(STORAGE_CONNECTION_STRING, out storageAccount))
            {

                string PhotoID = Guid.NewGuid().ToString();
                CloudBlobClient cloudBlobClient = storageAccount.CreateCloudBlobClient();
                CloudBlobContainer cloudBlobContainer =
               cloudBlobClient.GetContainerReference(company.GUID);
                await cloudBlobContainer.CreateIfNotExistsAsync();
                BlobContainerPermissions permissions = new BlobContainerPermissions
                {
                    PublicAccess = BlobContainerPublicAccessType.Blob
                };
                // Blob-level public access is applied on every call; it allows anonymous reads of
                // single blobs but not container listing.
                await cloudBlobContainer.SetPermissionsAsync(permissions);
                CloudBlockBlob cloudBlockBlob =
                cloudBlobContainer.GetBlockBlobReference(PhotoID + "." + extension);

                cloudBlockBlob.Properties.ContentType = contentType;

                // Malformed base64 throws FormatException here, after the container already
                // exists.
                byte[] myByte = Convert.FromBase64String(base64);

                await cloudBlockBlob.UploadFromByteArrayAsync(myByte, 0, myByte.Length);

                await cloudBlockBlob.SetPropertiesAsync();

                return true;
            }

            return false;
        }
    }
}
