/*
 * Wraps one Azure Blob Storage container and exposes it as paths that can be probed, listed,
 * downloaded, uploaded and deleted. The constructor connects with the account fields, checks that
 * the container exists and keeps a BlobContainerClient in _containerClient. Every other method
 * uses that field to get a BlobClient for a path. TryLoad turns a blob's properties into an
 * AzureBlobStorageItem and treats an empty path or "/" as the root directory. Upload reads the
 * blob back through Load, so the item it returns carries the stored size and timestamps.
 * GetChildren lists one hierarchy level, using "/" as the folder delimiter.
 */
using Azure;
using Azure.Storage.Blobs;
using Azure.Storage.Blobs.Models;
using Azure.Storage.Blobs.Specialized;
using Syrilix.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace Syrilix.FileSystem
{
    public class AzureBlobStorageClient
    {
        /// <summary>
        /// Retry count for normal connections; the access check passes 0 instead, so a bad
        /// configuration fails on the first attempt.
        /// </summary>
        private const int DEFAULT_MAX_RETRY_COUNT = 5;
        private readonly BlobContainerClient _containerClient;

        public AzureBlobStorageClient(string defaultEndPointsProtocol, string accountName, string accountKey, string endpointSuffix, string container)
        {
            // An empty or whitespace container name is rejected before any network call is made.
            if (string.IsNullOrWhiteSpace(container))
                throw ErrorHandling.CreateException("Please add the container parameter to the connection string: 'Container=myContainer'.");

            // Probes the account and the container with retries switched off; a failure surfaces
            // here as an exception built by ErrorHandling.
            CheckAccess(defaultEndPointsProtocol, accountName, accountKey, endpointSuffix, container);

            _containerClient = GetContainerClient(defaultEndPointsProtocol, accountName, accountKey, endpointSuffix, container);
            BlobServiceClient blobServiceClient = new BlobServiceClient($"DefaultEndPointsProtocol={defaultEndPointsProtocol};AccountName={accountName};AccountKey={accountKey};EndpointSuffix={endpointSuffix}");
            // The last assignment wins: the field ends up holding this client, which is built with
            // default BlobClientOptions.
            _containerClient = blobServiceClient.GetBlobContainerClient(container);
        }

        private static void CheckAccess(string defaultEndPointsProtocol, string accountName, string accountKey, string endpointSuffix, string container)
        {
            var containerClient = GetContainerClient(defaultEndPointsProtocol, accountName, accountKey, endpointSuffix, container, maxRetries: 0);
        }

        private static BlobContainerClient GetContainerClient(string defaultEndPointsProtocol, string accountName, string accountKey, string endpointSuffix, string container, int maxRetries = DEFAULT_MAX_RETRY_COUNT)
        {
            // Pins the client to a fixed service version and applies the caller's retry count.
            var blobServiceClientOptions = new BlobClientOptions(version: BlobClientOptions.ServiceVersion.V2020_08_04);

            blobServiceClientOptions.Retry.MaxRetries = maxRetries;

            BlobServiceClient blobServiceClient;
            try
            {
                blobServiceClient = new BlobServiceClient($"DefaultEndPointsProtocol={defaultEndPointsProtocol};AccountName={accountName};AccountKey={accountKey};EndpointSuffix={endpointSuffix}", blobServiceClientOptions);
                // The result is discarded; the call only matters because it throws when the
                // endpoint cannot be reached or the key is rejected.
                blobServiceClient.GetProperties();
            }
            catch (Exception exception)
            {
                throw ErrorHandling.CreateException($"Could not connect to Azure Blob Storage. Please check your configuration. Error: {exception.Message}");
            }

            var blobContainerClient = blobServiceClient.GetBlobContainerClient(container);
            if (!blobContainerClient.Exists())
                throw ErrorHandling.CreateException($"Container '{container}' does not exist for account '{accountName}.");

            return blobContainerClient;
        }

        /// <summary>
        /// Returns true with blob metadata when a blob exists at the path. A missing blob gives
        /// false, except for an empty path or "/", which yields a directory item with an empty path
        /// and size 0 for the container root. A folder prefix that is not itself a blob, such as
        /// "docs/", also gives false. Each call costs one Exists request, plus a GetProperties
        /// request when the blob is found.
        /// </summary>
        public bool TryLoad(string path, out AzureBlobStorageItem blobStorageItem)
        {
            var blobClient = _containerClient.GetBlobClient(path);
            var exists = blobClient.Exists();
            if (!exists)
            {
                if (string.IsNullOrEmpty(path) || path == "/")
                {
                    blobStorageItem = new AzureBlobStorageItem("", 0, true);
                    return true;
                }

                blobStorageItem = null;
                return false;
            }

            var itemMetadata = blobClient.GetProperties().Value;
            blobStorageItem = CreateItem(path, itemMetadata);
            return true;
        }

        private static AzureBlobStorageItem CreateItem(string path, BlobProperties itemMetadata)
        {
            // DateTimeOffset.DateTime drops the offset and keeps the clock time as the service
            // reported it.
            return new AzureBlobStorageItem(path, itemMetadata.ContentLength, false, itemMetadata.CreatedOn.DateTime, itemMetadata.LastModified.DateTime);
        }

        /// <summary>
        /// Listing results carry nullable properties: a missing length becomes 0 and missing dates
        /// stay null.
        /// </summary>
        private static AzureBlobStorageItem CreateItem(string path, BlobItemProperties blobProperties)
        {
            return new AzureBlobStorageItem(path, blobProperties.ContentLength ?? 0, false, blobProperties.CreatedOn?.DateTime, blobProperties.LastModified?.DateTime);
        }

        /// <summary>
        /// Returns the open response stream, which the caller must dispose; a missing blob raises
        /// the SDK's RequestFailedException unwrapped.
        /// </summary>
        public async Task<Stream> Download(string path)
        {
            var blobClient = _containerClient.GetBlobClient(path);
            var download = await blobClient.DownloadAsync();
            return download.Value.Content;
        }

        public async Task DeleteFile(string path)
        {
            var blobClient = _containerClient.GetBlobClient(path);
            await blobClient.DeleteAsync();
        }

        /// <summary>
        /// exists is passed as UploadAsync's overwrite flag, so writing over an existing blob
        /// succeeds only when the caller says it exists; otherwise the service rejects the upload
        /// and the error is rewrapped with the path.
        /// </summary>
        public async Task<AzureBlobStorageItem> Upload(string path, Stream stream, bool exists)
        {
            var blobClient = _containerClient.GetBlobClient(path);
            try
            {
                await blobClient.UploadAsync(stream, exists);
            }
            catch (Exception ex)
            {
                throw ErrorHandling.CreateException($"Could not upload blob to '{path}'!", ex.Message, ex);
            }

            // Reads the blob back, so the result reflects the stored length and the service
            // timestamps rather than the stream.
            var listItem = Load(path);
            return AzureBlobStorageItem.CreateFile(path, listItem.Size, listItem.Created, listItem.Modified);
        }

        /// <summary>
        /// Throwing form of TryLoad for callers that need the blob to exist; an empty path or "/"
        /// still succeeds as the root.
        /// </summary>
        private AzureBlobStorageItem Load(string path)
        {
            if (!TryLoad(path, out var item))
                throw ErrorHandling.CreateException($"Could not find '{path}'!");
            else
                return item;
        }

        public void DeleteDirectory(string path)
        {
        }

        /// <summary>
        /// Lists only the direct children of path. Blobs deeper than one level collapse into a
        /// prefix entry, which becomes a directory item whose Path keeps its trailing slash.
        /// Example: prefix "a/" over the blobs "a/x.txt" and "a/b/y.txt" gives the file "a/x.txt"
        /// and the directory "a/b/". The prefix is matched literally, so "a" without a slash also
        /// matches "ab.txt". All pages are read eagerly into the list.
        /// </summary>
        public IEnumerable<AzureBlobStorageItem> GetChildren(string path)
        {
            var listResults = new List<AzureBlobStorageItem>();
            try
            {
                var resultSegment = _containerClient.GetBlobsByHierarchy(prefix: path, delimiter: "/").AsPages();
                foreach (Azure.Page<BlobHierarchyItem> blobPage in resultSegment)
                {
                    foreach (var blobHierarchyItem in blobPage.Values)
                    {
                        if (blobHierarchyItem.IsPrefix || blobHierarchyItem.Blob == null)
                        {
                            listResults.Add(new AzureBlobStorageItem(blobHierarchyItem.Prefix, 0, true));
                            continue;
                        }

                        listResults.Add(CreateItem(blobHierarchyItem.Blob.Name, blobHierarchyItem.Blob.Properties));
                    }
                }

            }
            catch (RequestFailedException requestFailedException)
            {
                // Only service errors are wrapped; other exceptions pass through unchanged.
                throw ErrorHandling.CreateException("Could not iterate through blob hierarchy.", requestFailedException.Message, requestFailedException);
            }

            return listResults;
        }
    }
}
