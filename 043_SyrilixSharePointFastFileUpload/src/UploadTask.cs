/*
 * Runs one worker on its own thread. The worker claims files of a size range from a shared
 * ProcessingList and uploads them through the uploader chosen by the configuration. Each pass
 * filters the free files by size, locks one through the locking context and adds it to a batch.
 * The batch is committed when it is full, when no eligible file is left, or at once for uploaders
 * that cannot batch. CommitBatch sorts each result into finished, requeued or task-aborting. The
 * task ends when cancelled, when no eligible file remains, or when an aborting error is thrown,
 * which faults the task.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Syrilix.Common;
using Syrilix.Diagnostics;
using Syrilix.SharePoint.FastFileUpload.Uploader;
using Microsoft.SharePoint.Client;
using Exception = System.Exception;

namespace Syrilix.SharePoint.FastFileUpload
{
    using IUploader = Syrilix.SharePoint.FastFileUpload.Uploader.IUploader;

    internal class UploadTask
    {
        private const int MAX_RETRIES = 3;
        private const long KB = 1024;
        /// <summary>
        /// In a SharePointScopeException, this server error code stops the whole task instead of
        /// just failing the file.
        /// </summary>
        private const int QUOTA_EXCEEDED_ERROR_CODE = -2147023080;
        private readonly Random _random;
        private readonly string _name;
        private readonly ISharePointConnectionProvider _sharePointConnectionProvider;
        private readonly ProcessingList<UploadState> _queue;
        private readonly long _minSize;
        private readonly UploaderConfiguration _configuration;
        private readonly Task _task;
        private readonly ExceptionFilter _retryableExceptions = new ExceptionFilter();
        private readonly ExceptionFilter _abortingExceptions = new ExceptionFilter();
        private readonly CancellationTokenSource _tokenSource = new CancellationTokenSource();

        public UploadTask(string name, long minSize, UploaderConfiguration configuration, ISharePointConnectionProvider sharePointConnectionProvider, ProcessingList<UploadState> queue)
        {
            _name = name;
            _sharePointConnectionProvider = sharePointConnectionProvider;
            _queue = queue;
            _minSize = minSize;
            _configuration = configuration;
            // The generator is seeded from the name, so tasks with different names usually pick
            // different starting files and compete less for the same locks.
            _random = new Random(_name.GetHashCode());
            // The task is created cold, so nothing runs until Start is called. It gets a thread of
            // its own, because Run names its thread and a pool thread's name can only be set once.
            _task = new Task(Run, TaskCreationOptions.LongRunning);

            // The order of the checks in CommitBatch matters. The retryable filter is tested
            // first, so an error matching both filters is requeued rather than aborting the task.
            _abortingExceptions.AddException<SharePointScopeException>(x => x.ServerErrorCode == QUOTA_EXCEEDED_ERROR_CODE);
            _retryableExceptions.AddNetworkExceptions();
            _retryableExceptions.AddException<ObjectDisposedException>();
        }

        /// <summary>
        /// This is false both before Start and after the task has ended.
        /// </summary>
        public bool IsActive => _task.Status == TaskStatus.Running
            || _task.Status == TaskStatus.WaitingToRun
            || _task.Status == TaskStatus.WaitingForChildrenToComplete;

        /// <summary>
        /// This is set only when Run rethrows, which leaves the task Faulted.
        /// </summary>
        public AggregateException Error => _task.Exception;

        public string UploadMethod => _configuration.MethodName;

        public void Cancel()
        {
            _tokenSource.Cancel();
        }

        public void Start()
        {
            _task.Start();
        }

        public void Wait()
        {
            _task.Wait();
        }

        private void Run()
        {
            try
            {
                Thread.CurrentThread.Name = _name;
                using (var uploader = UploaderFactory.Create(_configuration.MethodName, _configuration.ChunkSize,
                    _sharePointConnectionProvider, _tokenSource.Token))
                using (var lockingContext = _queue.CreateLockingContext())
                {
                    var uploaded = new List<UploadState>();
                    while (!_tokenSource.IsCancellationRequested)
                    {
                        // calculate max file size we may want to upload
                        var maxRemainingSize = _configuration.MaxSize - uploaded.Sum(x => x.Size);

                        var freeFiles = _queue.FreeItems
                            .Where(x => x.Size >= _minSize)
                            .Where(x => x.Size <= maxRemainingSize)
                            .ToArray();

                        // After a commit the loop starts over, because requeued files may be free
                        // again. The task ends only when nothing is eligible and the batch is
                        // empty.
                        if (uploaded.Count >= _sharePointConnectionProvider.WritingBatchSize ||
                            !freeFiles.Any())
                        {
                            if (uploaded.Any())
                            {
                                var count = uploaded.Count;
                                Logger.Write(LoggingLevel.Verbose, $"{_name}: Upload batch of {count} file(s)");
                                CommitBatch(uploaded, uploader, lockingContext);
                                continue;
                            }

                            Logger.Write(LoggingLevel.Verbose,
                                $"No files remaining between {_minSize / KB} KB and {_configuration.MaxSize / KB} KB. {_name} will be terminated.");
                            return;
                        }

                        // Next(Length - 1) gives a start offset from 0 to Length - 2, and Next(0)
                        // gives 0. The first lockable file at or after that offset is taken. Files
                        // before the offset are not tried on this pass.
                        var file = freeFiles.Skip(_random.Next(freeFiles.Length - 1)).FirstOrDefault(x => lockingContext.TryLock(x));
                        if (file == null)
                        {
                            // another thread has locked the item in the mean time
                            continue;
                        }
                        uploaded.Add(file);

                        // Non-batching uploaders get the file at once, so their batch never holds
                        // more than one file, which SingleFileUploader requires.
                        if (!uploader.SupportsBatching)
                        {
                            var fileName = uploaded.First().Path;
                            Logger.Write(LoggingLevel.Verbose, _name + ": Uploading file '" + fileName + "'.");
                            CommitBatch(uploaded, uploader, lockingContext);
                        }
                    }
                    // Cancellation is the only way to leave the loop without a return.
                    if (_tokenSource.IsCancellationRequested)
                    {
                        Logger.Write(LoggingLevel.Verbose, _name + " has been cancelled.");
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and rethrown so that the task faults and Error exposes
                // it to the caller.
                Logger.Write(LoggingLevel.Critical, _name + " terminated with an error: '" + ex.Message + "'");
                Logger.LogException(LoggingLevel.Verbose, ex);
                throw;
            }
        }

        private void CommitBatch(ICollection<UploadState> batch, IUploader uploader, ILockingContext<UploadState> lockingContext)
        {
            uploader.Upload(batch);
            if (_tokenSource.IsCancellationRequested)
            {
                // do not handle results of a file upload after the upload task has been cancelled
                return;
            }
            // Each file is finished, freed or left as it is. A file with neither success nor an
            // error is neither freed nor finished here.
            foreach (var uploadState in batch.ToArray())
            {
                if (uploadState.Success)
                {
                    Logger.Write(LoggingLevel.Verbose,
                        $"Marking '{uploadState}' as successfully processed.");
                    lockingContext.Finish(uploadState);
                }
                else
                {
                    // For example, with MAX_RETRIES 3, an ErrorCount of 4 finishes the file with
                    // an error instead of requeuing it.
                    if (uploadState.ErrorCount > MAX_RETRIES)
                    {
                        Logger.Write(LoggingLevel.Critical,
                            $"Upload of file '{uploadState.Path}' failed after {MAX_RETRIES} retries: {uploadState.Error.Message}");
                        FinishWithError(lockingContext, uploadState);
                    }
                    else if (uploadState.Error != null)
                    {
                        if (_retryableExceptions.IsMatch(uploadState.Error))
                        {
                            Logger.Write(LoggingLevel.Warning,
                                $"Upload of file '{uploadState.Path}' failed and will be requeued ({uploadState.ErrorCount}): {uploadState.Error.Message}");
                            Logger.Write(LoggingLevel.Verbose, $"Requeueing '{uploadState}' for retry.");
                            // Free puts the file back among FreeItems, where any task whose size
                            // range fits may claim it again.
                            lockingContext.Free(uploadState);
                        }
                        else
                        {
                            if (_abortingExceptions.IsMatch(uploadState.Error))
                            {
                                Logger.Write(LoggingLevel.Error,
                                    "Upload of file '" + uploadState.Path + "' failed: " + uploadState.Error.Message +
                                    ". The error is critical. Uploads will be aborted!");
                                // Throwing skips the remaining files and the Clear. The exception
                                // leaves Run and faults the task.
                                throw uploadState.Error;
                            }

                            Logger.Write(LoggingLevel.Critical,
                                "Upload of file '" + uploadState.Path + "' failed: " + uploadState.Error.Message);
                            FinishWithError(lockingContext, uploadState);
                        }
                    }
                }
            }
            // Clearing lets Run start a new batch. The committed files' sizes then no longer count
            // against MaxSize.
            batch.Clear();
        }

        /// <summary>
        /// Failed files are finished rather than freed, so no task picks them up again.
        /// </summary>
        private static void FinishWithError(ILockingContext<UploadState> lockingContext, UploadState uploadState)
        {
            Logger.Write(LoggingLevel.Verbose, $"Marking '{uploadState}' as processed with error.");
            lockingContext.Finish(uploadState);
        }
    }
}
