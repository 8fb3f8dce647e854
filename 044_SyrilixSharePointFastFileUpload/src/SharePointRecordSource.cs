/*
 * ExecutionSession runs one batch of record operations against a SharePoint library.
 * DeletionManager handles deletes, FileUploader handles inserts with content plus all updates, and
 * FolderMetadataUpdater handles inserts without content. Successful uploads also go to
 * MetadataUpdater when UpdateMetadata is set. Each outcome is matched back to its RecordOperation,
 * marked executed with its error if any, and reported through the callback. Elements that break
 * the URL-length, '~' or size rules are rejected before uploading starts. Performance counters run
 * alongside the work and are stopped after everything has finished.
 */
using Microsoft.SharePoint.Client;
using Syrilix.CloudConnector.Common;
using Syrilix.Common;
using Syrilix.Data.Sdr;
using Syrilix.Data.Sdr.Operations;
using Syrilix.Data.Sdr.Operations.Ado;
using Syrilix.Diagnostics;
using Syrilix.SharePoint;
using System.Collections.Generic;
using Syrilix.Data.Sdr.Extensions;
using System.IO;
using System.Linq;
using System;
using System.Data;
using System.Threading.Tasks;
using System.Threading;

namespace Syrilix.SharePoint.FastFileUpload
{
    internal class ExecutionSession
    {
        /// <summary>
        /// Bytes per megabyte (2^20), used for every MB conversion in this class.
        /// </summary>
        private const int MB = 1048576;

        private readonly SharePointRecordSourceConfiguration _configuration;
        private readonly RecordOperation[] _operations;
        private readonly Action<RecordOperation> _onOperationProcessed;
        private readonly CancellationToken _cancellationToken;

        private ExecutionSession(SharePointRecordSourceConfiguration configuration,
            IEnumerable<RecordOperation> operations, Action<RecordOperation> onOperationProcessed,
            CancellationToken cancellationToken)
        {
            _configuration = configuration;
            // Copied into an array once, because GetOperation searches it for every finished item.
            _operations = operations.ToArray();
            _onOperationProcessed = onOperationProcessed;
            _cancellationToken = cancellationToken;
        }

        public static async Task Start(SharePointRecordSourceConfiguration configuration,
            IEnumerable<RecordOperation> operations, Action<RecordOperation> onOperationProcessed,
            CancellationToken cancellationToken)
        {
            ExecutionSession s = new ExecutionSession(configuration, operations, onOperationProcessed, cancellationToken);
            await s.Start();
        }

        private async Task Start()
        {
            /* process creations / updates / deletions */
            IEnumerable<Record> newFilesAndFolders = FilterOperations(_operations, x => x.Operation != Operation.Delete);
            IEnumerable<Record> filesAndFoldersToDelete = FilterOperations(_operations, x => x.Operation == Operation.Delete);
            // Inserts are converted once into an array, so the two filters below share the same
            // element instances.
            FileSystemElement[] allWritingOperations = FilterOperations(_operations, x => x.Operation == Operation.Insert).Select(CreateFileOrFolder).ToArray();
            IEnumerable<FileSystemElement> filesAndFoldersToUploadBecauseOfCreation = allWritingOperations.Where(x => x.HasContent);
            // Every update joins the upload list, whether it has content or not.
            IEnumerable<FileSystemElement> foldersToUpdateBecauseOfWriting = FilterOperations(_operations, x => x.Operation == Operation.Update).Select(CreateFileOrFolder);
            IEnumerable<FileSystemElement> foldersAlreadyHandled = allWritingOperations.Where(x => !x.HasContent);
            FileSystemElement[] filesAndFoldersToUpload = filesAndFoldersToUploadBecauseOfCreation.Concat(foldersToUpdateBecauseOfWriting).ToArray();

            // The list is loaded once. Its Id configures the connections and its context feeds the
            // path checks.
            List list = new ListManager(_configuration.SiteUrl, _configuration.Authentication, _configuration.RequestTimeout).LoadList(_configuration.ListName);

            // Rejected elements are reported right away and never reach the uploader. Deletions
            // and inserts without content skip these checks.
            filesAndFoldersToUpload = FilterRestrictedFiles(list, filesAndFoldersToUpload);

            SharePointConnectionProvider connectionProvider =
                new SharePointConnectionProvider(new SharePointConnectionConfiguration(
                    _configuration.SiteUrl, _configuration.Authentication, list.Id, _configuration.WritingBatchSize,
                    _configuration.RequestTimeout, _configuration.RetryCount, _configuration.RetryPeriod));

            DeletionManager manager = new DeletionManager(connectionProvider);

            // The metadata updater receives every non-delete record up front and reports each
            // finished item through FinishFile.
            using (MetadataUpdater metadataUpdater = 
                new MetadataUpdater(connectionProvider, newFilesAndFolders,
                    x => FinishFile(x, _onOperationProcessed), _cancellationToken))
            {
                // A successful upload goes to the metadata updater, which finishes it later. A
                // failure, or any upload when UpdateMetadata is off, is finished immediately.
                // Folder results from FolderMetadataUpdater come through here as well.
                Action<UploadState> onUploaded = uploadState =>
                {
                    if(uploadState.Success && _configuration.UpdateMetadata)
                    {
                        metadataUpdater.Add(uploadState);
                        return;
                    }

                    FinishFile(uploadState, _onOperationProcessed);
                };

                FileUploader uploader = new FileUploader(CreateConfiguration(), connectionProvider, filesAndFoldersToUpload, _cancellationToken, onUploaded);

                using (FolderMetadataUpdater folderUpdater = new FolderMetadataUpdater(foldersAlreadyHandled, connectionProvider,
                    onUploaded, _cancellationToken))
                {
                    // The counters get their own token source, so they stop when the work ends
                    // rather than when the session token is cancelled.
                    CancellationTokenSource counterUpdateCancellation = new CancellationTokenSource();

                    // Started before uploads and deletions, so they cover the whole run. A missing
                    // metric throws here, before those start.
                    Task counterUpdate = StartPerformanceCounters(_configuration, connectionProvider, uploader, metadataUpdater, counterUpdateCancellation.Token);
                    
                    Task<UploadState[]> uploads = uploader.Run();

                    // Uploads and deletions run concurrently. The folder updater has been running
                    // since its constructor.
                    await Task.WhenAll(uploads, manager.Delete(filesAndFoldersToDelete, x => FinishFile(x, _onOperationProcessed), _cancellationToken));

                    // Folder results can still call metadataUpdater.Add through onUploaded, so the
                    // folder updater must finish before the metadata updater does.
                    folderUpdater.Finish();
                    metadataUpdater.Finish();

                    // The counters are stopped only after all work is done, and Wait blocks until
                    // their task has ended.
                    counterUpdateCancellation.Cancel();
                    counterUpdate.Wait();
                }
            }
        }

        /// <summary>
        /// Each check below overwrites error, so only the last failing rule is reported. For
        /// example, a 20000 MB file with '~' in its path gets only the size message under the
        /// default 10000 MB limit.
        /// </summary>
        private FileSystemElement[] FilterRestrictedFiles(List list, FileSystemElement[] filesAndFolders)
        {
            PathUtility pathUtility = PathUtility.Url;

            // The library's path is built from the root folder's server-relative URL and the
            // context URL, minus its first segment. Each element's path is appended to it for the
            // length check.
            string libraryPath = pathUtility.Combine(list.RootFolder.ServerRelativeUrl, list.Context.Url).Then(pathUtility.RemoveFirstSegment);

            List<FileSystemElement> remainingElements = new List<FileSystemElement>();

            foreach (FileSystemElement x in filesAndFolders)
            {
                string itemKind = x.HasContent ? "file" : "folder";
                string fullPath = pathUtility.Combine(libraryPath, x.Path);

                string error = string.Empty;

                // The limit depends on the server library version.
                int maxUrlLength = VersionDependentSharePointApi.GetMaxUrlLength(list.Context.ServerLibraryVersion);
                if (fullPath.Length > maxUrlLength)
                {
                    error = $"the full path '{fullPath}' exceeds " +
                        $"the maximum length of {string.Format($"{maxUrlLength} characters defined ")}" +
                        $"by SharePoint! Please either rename the {itemKind} or use a library that is located at a shorter URL.";
                }

                // A '~' leaf takes precedence. The else branch reports a '~' found elsewhere among
                // the path segments.
                if (pathUtility.GetLeafName(x.Path) == "~")
                {
                    error = $"its name is '~', which SharePoint does not allow for {itemKind}-paths! " +
                        $"Please rename the {itemKind} or remove it from the synchronization.";
                }
                else if (pathUtility.GetPathSegments(x.Path).Contains("~"))
                {
                    error = $"its path contains a folder named '~', which SharePoint does not allow for folder-paths! " +
                        $"Please rename the folder or remove it from the synchronization.";
                }

                // Only elements with content are size-checked. The default 10000 MB allows up to
                // 10,485,760,000 bytes.
                if (x.HasContent && x.Size > _configuration.MaxFileSizeInMB * MB)
                {
                    error = $"The file '{x.Path}' of size {Math.Round(x.Size / (double)MB)} MB exceeds the currently " +
                            $"configured maximum size of {_configuration.MaxFileSizeInMB} MB and therefore has been skipped. " +
                            $"It is possible to increase this maximum value by specifying the connection string setting 'MaxFileSize' (value in MB), " +
                            $"as long as the SharePoint-server is configured to support this.";
                }

                if (!string.IsNullOrEmpty(error))
                {
                    // Rejected elements are matched to their operation by FilePath alone.
                    RecordOperation operation = GetOperation(x.Path);
                    operation.SetExecuted(ErrorHandling.CreateException($"The {itemKind} '{x.Path}' can not be uploaded since {error}"));
                    _onOperationProcessed(operation);
                }
                else
                {
                    remainingElements.Add(x);
                }
            }

            return remainingElements.ToArray();
        }

        /// <summary>
        /// Registers every metric from the uploader, the metadata updater and the connection
        /// provider, then adds derived ones. These are an average CSOM duration (total duration
        /// over request count), a ping to the site host, and per-minute rates of uploaded bytes and
        /// files. Values are refreshed every second. The returned task runs until the token is
        /// cancelled.
        /// </summary>
        private static Task StartPerformanceCounters(SharePointRecordSourceConfiguration configuration, SharePointConnectionProvider connectionProvider, FileUploader uploader, MetadataUpdater metadataUpdater,
            CancellationToken cancellationToken)
        {
            // The counter instance is named after the calling thread.
            PerformanceCounterUpdater performanceCounterUpdater = new PerformanceCounterUpdater("SharePoint File Upload", 
                "Performance counters for the Syrilix CloudConnector SharePoint file upload", 
                Thread.CurrentThread.Name, TimeSpan.FromSeconds(1));

            uploader.Metrics.ForAll(x => performanceCounterUpdater.AddMetric(x));
            metadataUpdater.Metrics.ForAll(x => performanceCounterUpdater.AddMetric(x));
            connectionProvider.Metrics.ForAll(x => performanceCounterUpdater.AddMetric(x));

            performanceCounterUpdater.AddMetric(new AverageMetric("Avg. CSOM duration", "Average duration of CSOM requests",
                FindMetric(connectionProvider.Metrics, "CSOM requests"),
                FindMetric(connectionProvider.Metrics, "CSOM request duration")));

            performanceCounterUpdater.AddMetric(new PingMetric(new Uri(configuration.SiteUrl).Host));

            performanceCounterUpdater.AddMetric(
                new PerMinuteMetric("Uploaded bytes per minute", "Bytes uploaded in one minute", 
                FindMetric(uploader.Metrics, "Uploaded Bytes")));

            performanceCounterUpdater.AddMetric(
                new PerMinuteMetric("Uploaded files per minute", "Files uploaded in one minute",
                FindMetric(uploader.Metrics, "Files Uploaded")));

            return performanceCounterUpdater.Start(cancellationToken);
        }

        /// <summary>
        /// Throws instead of returning null, so a renamed base metric stops the session before any
        /// uploads start.
        /// </summary>
        private static IMetric FindMetric(IEnumerable<IMetric> metrics, string metricName)
        {
            IMetric metric = metrics.FirstOrDefault(x => x.Name == metricName);
            if (metric == null)
            {
                throw ErrorHandling.CreateException($"The metric '{metricName}' does not exist!");
            }

            return metric;
        }

        private static IEnumerable<Record> FilterOperations(IEnumerable<RecordOperation> operations, Func<RecordOperation, bool> filter)
        {
            // Materialized, so each filter is evaluated once per call.
            return operations.Where(filter).Select(x => x.Record).ToArray();
        }

        /// <summary>
        /// Looks up the operation by the ID field first and falls back to FilePath. If neither
        /// matches, it throws.
        /// </summary>
        private RecordOperation GetOperation(UploadState uploadingState)
        {
            RecordOperation operation = GetOperation("ID", uploadingState.Id);

            if (operation == null)
            {
                operation = GetOperation("FilePath", uploadingState.Path);
            }

            if (operation == null)
            {
                throw ErrorHandling.CreateException($"Could not find record-operation for path '{uploadingState.Path}' or id {uploadingState.Id}!");
            }

            return operation;
        }

        private RecordOperation GetOperation(string fieldName, object value)
        {
            // A record without the field yields null and never matches. Matching uses
            // object.Equals, so the field's value must have the same type as the searched value.
            return _operations.FirstOrDefault(x => x.Record.GetFieldValue(fieldName, (object)null)?.Equals(value) == true);
        }

        private RecordOperation GetOperation(string path)
        {
            return GetOperation("FilePath", (object)path);
        }

        /// <summary>
        /// Three cases are handled. A missing FileContent or IsFolder=true gives an empty stream
        /// with size 0. A zero-length source gives a one-space stream with size 1. Anything else
        /// opens the source each time the factory is invoked, using its length. A missing FilePath
        /// gives an empty path.
        /// </summary>
        private static FileSystemElement CreateFileOrFolder(Record record)
        {
            IStreamSource fileReference = record.GetFieldValue("FileContent", (IStreamSource)null);
            string path = record.GetFieldValue("FilePath", string.Empty);
            bool isFolder = record.GetFieldValue("IsFolder", false);

            /* folder */
            if (fileReference == null || isFolder)
            {
                return new FileSystemElement(path, () => new MemoryStream(), 0);
            }

            /* empty file */
            if (fileReference.Length == 0)
            {
                return new FileSystemElement(path, GetStreamContaingAWhitespace, 1);
            }

            return new FileSystemElement(path, () => fileReference.Open(), fileReference.Length);
        }

        /// <summary>
        /// StreamWriter defaults to UTF-8 without a byte-order mark, so the stream holds exactly
        /// one byte and matches the size of 1. The writer is not disposed because that would close
        /// the stream.
        /// </summary>
        private static MemoryStream GetStreamContaingAWhitespace()
        {
            MemoryStream stream = new MemoryStream();

            StreamWriter writer = new StreamWriter(stream);
            writer.Write(" ");
            writer.Flush();

            // Rewound so the reader starts at the space.
            stream.Position = 0;

            return stream;
        }

        /// <summary>
        /// Three uploader configurations, each with a thread count, a maximum size and a chunk size
        /// (0 for the first two). With defaults these are 209,715,200 bytes, 262,144,000 bytes, and
        /// unbounded with 249,561,088-byte chunks.
        /// </summary>
        private IEnumerable<UploaderConfiguration> CreateConfiguration()
        {
            return new UploaderConfiguration[]
            {
                new UploaderConfiguration("ContentStream", _configuration.SmallFilesThreadCount, MegabyteToByte(_configuration.SmallFilesMaxSizeInMB), 0),
                new UploaderConfiguration("BinaryDirect", _configuration.MediumFilesThreadCount, MegabyteToByte(_configuration.MediumFilesMaxSizeInMB), 0),
                new UploaderConfiguration("ChunkUploader", _configuration.LargeFilesThreadCount, long.MaxValue, MegabyteToByte(_configuration.ChunkSizeInMB))
            };
        }

        private static long MegabyteToByte(double sizeInMb)
        {
            // Rounded to whole bytes. For example, 0.5 MB becomes 524288.
            return (long)Math.Round(sizeInMb * MB);
        }

        private void FinishFile(UploadState uploadState, Action<RecordOperation> onOperationProcessed)
        {
            RecordOperation operation = GetOperation(uploadState);
            // A null error marks the operation as succeeded.
            operation.SetExecuted(uploadState.Success ? null : uploadState.Error);
            onOperationProcessed(operation);
        }
    }
}
