/*
 * Holds the mutable settings that DataConnection.ConfigureConnection fills from the connection
 * string. ExecutionSession reads them to load the list, configure connections, retries and
 * timeouts, and size the uploader configurations. Properties ending in InMB are megabytes,
 * converted at 1048576 bytes each.
 */
using Syrilix.Web;

namespace Syrilix.SharePoint.FastFileUpload
{
    public class SharePointRecordSourceConfiguration
    {
        public string SiteUrl { get; set; }

        public string ListName { get; set; }

        public string ViewName { get; set; }

        public string Folder { get; set; }

        public IAuthentication Authentication { get; set; }

        public int ReadingBatchSize { get; set; }

        public int WritingBatchSize { get; set; }

        public double SmallFilesMaxSizeInMB { get; set; }

        public double MediumFilesMaxSizeInMB { get; set; }

        public int SmallFilesThreadCount { get; set; }

        public int MediumFilesThreadCount { get; set; }

        public int LargeFilesThreadCount { get; set; }

        public int RetryCount { get; set; }

        public int RetryPeriod { get; set; }

        public int RequestTimeout { get; set; }

        public double ChunkSizeInMB { get; set; }

        public double MaxFileSizeInMB { get; set; }

        public bool UpdateMetadata { get; set; }
    }
}
