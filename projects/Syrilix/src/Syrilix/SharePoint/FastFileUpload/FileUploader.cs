/*
 * Puts every file into one shared work list. The workers of each configured upload method serve
 * that list, and each worker gets its method's size range. Ranges are chained in configuration
 * order, so each range starts just above the previous one's MaxSize. Cancellation, or an error
 * that ends a worker, stops all the workers. Files still unclaimed are then failed, the successes
 * are added to the metrics, and the callback is called for each file in input order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Syrilix.Diagnostics;

namespace Syrilix.SharePoint.FastFileUpload
{
    /// <summary>
    /// Uploads files with several workers per upload method; each method takes the files above the previous
    /// method's size limit up to its own. Every file is reported once it is done, successful or not.
    /// </summary>
    internal class FileUploader
    {
        private readonly UploaderConfiguration[] _configurations;
        private readonly ISharePointConnectionProvider _connectionProvider;
        private readonly UploadState[] _files;
        private readonly CancellationToken _cancellationToken;
        private readonly Action<UploadState> _onUploaded;
        private readonly Metric _uploadedBytes = new Metric("Uploaded Bytes", "Bytes uploaded");
        private readonly Metric _uploadedFiles = new Metric("Files Uploaded", "Files uploaded");

        public FileUploader(IEnumerable<UploaderConfiguration> configurations, ISharePointConnectionProvider connectionProvider,
            IEnumerable<FileSystemElement> files, CancellationToken cancellationToken, Action<UploadState> onUploaded)
        {
            _configurations = configurations.ToArray();
            _connectionProvider = connectionProvider;
            _files = files.Select(x => UploadState.Create(x)).ToArray();
            _cancellationToken = cancellationToken;
            _onUploaded = onUploaded;
        }

        public IEnumerable<IMetric> Metrics => new IMetric[] { _uploadedBytes, _uploadedFiles };

        public Task<UploadState[]> Run()
        {
            return Task.Run(() => Upload());
        }

        private UploadState[] Upload()
        {
            var queue = new ProcessingList<UploadState>(_files);
            var tasks = new List<UploadTask>();
            long minSize = 0;
            foreach (var configuration in _configurations)
            {
                for (var i = 1; i <= configuration.ThreadCount; i++)
                    tasks.Add(new UploadTask(configuration.MethodName + " #" + i, minSize, configuration, _connectionProvider, queue));
                // The next method's lower bound is one above this MaxSize. long.MaxValue is kept
                // as it is because adding one would overflow. For example, with MaxSize 10485760
                // followed by long.MaxValue, the first range is 0 to 10485760, the second starts
                // at 10485761, and any later method gets a lower bound of long.MaxValue.
                minSize = configuration.MaxSize == long.MaxValue ? long.MaxValue : configuration.MaxSize + 1;
            }

            // The registration is disposed at the end of the block, so a cancellation that comes
            // after all workers have ended no longer calls Cancel.
            using (_cancellationToken.Register(() => tasks.ForEach(x => x.Cancel())))
            {
                tasks.ForEach(x => x.Start());
                // Workers are awaited one by one. A failure of one cancels all of them, and the
                // loop still waits for the rest to end.
                foreach (var task in tasks)
                {
                    try
                    {
                        task.Wait();
                    }
                    catch (AggregateException)
                    {
                        // One worker met an error that aborts the run: the others stop too.
                        tasks.ForEach(x => x.Cancel());
                    }
                }
            }

            // Only the first error in worker order is used; its inner exception becomes the error
            // of every file that is still free.
            var failed = tasks.Select(x => x.Error).FirstOrDefault(x => x != null);
            // Files still free were never finished by any worker. Either no range covered their
            // size, or the run stopped before they were done.
            foreach (var file in queue.FreeItems)
            {
                file.Fail(failed?.InnerException ?? new InvalidOperationException("No upload method takes files of " + file.Size + " bytes."));
            }

            foreach (var file in _files)
            {
                if (file.Success)
                {
                    _uploadedFiles.Value++;
                    _uploadedBytes.Value += file.Size;
                }
                _onUploaded(file);
            }

            Logger.Write(LoggingLevel.Information, $"Upload finished: {_uploadedFiles.Value} of {_files.Length} files uploaded.");
            return _files;
        }
    }
}
