/*
 * Queues SharePoint list and file operations as batch items and commits them to one document
 * library through a single CSOM ClientContext, so many changes travel in one request. Public Add
 * methods append items through the AddToBatch overloads; the batch commits when it reaches the
 * configured size, when Flush is called, or at once for direct and chunked uploads. ProcessBatch
 * sends items marked for retry through a RetryingOperation, then the rest, and then lets each item
 * report success or failure to its callbacks. A throttled response makes one thread wait out the
 * overload under a shared critical section and then re-run the batch.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using Syrilix.CloudConnector.Common;
using Syrilix.Common;
using Syrilix.Diagnostics;
using Syrilix.Web;
using Microsoft.SharePoint.Client;
using File = Microsoft.SharePoint.Client.File;

namespace Syrilix.SharePoint.FastFileUpload
{
    internal class SharePointConnection : ISharePointConnection
    {
        /// <summary>
        /// Static, so it is shared by every connection in the process; it marks whether the current
        /// overload has already been waited out, letting one thread do the waiting for all.
        /// </summary>
        private static bool _overloadHandled;
        /// <summary>
        /// Pending operations that are not yet executed; ProcessBatch always empties it, whether
        /// the commit succeeds or fails.
        /// </summary>
        private readonly IList<BatchItem> _batch = new List<BatchItem>();
        private readonly ClientContext _clientContext;
        private readonly Action _onOverload;
        private readonly Action<long> _onCsomRequestFinished;
        private readonly DominatorCriticalSection _overloadCriticalSection;
        private readonly CancellationToken _cancellationToken;

        private readonly SharePointConnectionConfiguration _configuration;
        private readonly List _list;

        private readonly PathUtility _pathUtility = PathUtility.Url;
        private readonly RetryingOperation _retryingOperation = new RetryingOperation();
        private BaseSharePointList _sharePointList;

        public SharePointConnection(
            SharePointConnectionConfiguration configuration,
            Action onOverload,
            Action<long> onCsomRequestFinished,
            DominatorCriticalSection overloadCriticalSection,
            CancellationToken cancellationToken)
        {
            _configuration = configuration;
            _clientContext = GetClientContext(configuration.Url, configuration.Authentication);
            _clientContext.RequestTimeout = configuration.RequestTimeout;
            _onOverload = onOverload;
            _onCsomRequestFinished = onCsomRequestFinished;
            _overloadCriticalSection = overloadCriticalSection;
            _cancellationToken = cancellationToken;

            _retryingOperation.MaximumAttempts = configuration.RetryCount;
            _retryingOperation.WaitingPeriod = configuration.RetryWaitingPeriod;

            _retryingOperation.AddNetworkExceptions();
            // Besides network errors, only server timeouts reported as
            // ClientServiceTimeoutException are retried; other server errors fail the batch on the
            // first attempt.
            _retryingOperation.AddException<ServerException>(x => x.ServerErrorTypeName == "Microsoft.SharePoint.Client.ClientServiceTimeoutException");

            // Runs a request at construction time, so a wrong library id or bad credentials fail
            // here rather than on the first upload.
            _list = LoadList(_clientContext, _configuration.DocumentLibraryId);
        }

        /// <summary>
        /// Items still waiting in the batch are not committed here; Flush must be called first for
        /// them to run.
        /// </summary>
        public void Dispose()
        {
            _clientContext.Dispose();
        }

        public void AddFolder(string path, Action<int> onSuccess, Action<Exception> onError)
        {
            // Folder creation is retried on transient errors; the new item's Id reaches onSuccess
            // only after the batch is committed.
            AddToBatch(
                () => CreateListItem(_list, path, FileSystemObjectType.Folder),
                onSuccess,
                onError,
                true);
        }

        public void Flush()
        {
            if (_batch.Any())
            {
                ProcessBatch();
            }
        }

        public void AddFile(string filePath, Stream fileStream, Action<int> onSuccess, Action<Exception> onError)
        {
            Logger.Write(LoggingLevel.Verbose, Thread.CurrentThread.Name + ": Adding file '" + filePath + "' to upload batch.");

            var creationInformation = new FileCollectionAddParameters { Overwrite = true };
            // Overwrite is true, so an existing file at the same path is replaced; onSuccess gets
            // the Id of the file's list item.
            AddToBatch(
                () => CreateFile(filePath, creationInformation, fileStream).ListItemAllFields,
                onSuccess,
                onError);
        }

        /// <summary>
        /// Sends the content straight to the server outside the batch, then queues a lookup of the
        /// new file's list item and commits at once, so onSuccess runs before this method returns.
        /// </summary>
        public void UploadFile(string filePath, Stream fileStream, Action<int> onSuccess, Action<Exception> onError)
        {
            var serverRelativeUrl = GetServerRelativeUrl(filePath, _list.RootFolder.Name);
            Logger.Write(LoggingLevel.Verbose, Thread.CurrentThread.Name + ": Uploading file to '" + serverRelativeUrl + "' by 'SaveBinaryDirect'.");

            try
            {
                global::Microsoft.SharePoint.Client.File.SaveBinaryDirect(_clientContext, serverRelativeUrl, fileStream, true);
            }
            catch (Exception x)
            {
                // If the binary upload fails, no lookup is queued, and items already waiting in
                // the batch are left for a later commit.
                onError(x);
                return;
            }

            AddToBatch(() =>
            {
                var file = _clientContext.Web.GetFileByServerRelativePath(ResourcePath.FromDecodedUrl(serverRelativeUrl));
                var listItem = file.ListItemAllFields;
                _clientContext.Load(listItem);

                return listItem;
            }, onSuccess, onError);

            // This commit also sends any items queued earlier by other calls, not only the lookup
            // for this file.
            ProcessBatch();
        }

        /// <summary>
        /// Takes the configured URL without its first segment and appends the library root folder
        /// name and the file path to build the path given to SaveBinaryDirect and AddUsingPath.
        /// </summary>
        private string GetServerRelativeUrl(string filePath, string rootFolder)
        {
            var baseUrl = _pathUtility.RemoveFirstSegment(_configuration.Url);

            return _pathUtility.Combine(baseUrl, rootFolder, filePath);
        }

        /// <summary>
        /// Builds a CAML query that matches items whose FileRef equals the server-relative path;
        /// the query is only queued, and the items load when the batch is executed.
        /// </summary>
        private ListItemCollection GetItems(string filePath, List list)
        {
            var targetFilePath = GetServerRelativeUrl(filePath, list.RootFolder.Name);

            var query = string.Format(
                "<View Scope=\"RecursiveAll\">\r\n" +
                    "                        <Query>\r\n" +
                    "                        <Where>\r\n" +
                    "                            <Eq>\r\n" +
                    "                                <FieldRef Name=\"FileRef\" />\r\n" +
                    "                                <Value Type=\"Text\"><![CDATA[{0}]]></Value>\r\n" +
                    "                            </Eq>\r\n" +
                    "                        </Where>\r\n" +
                    "                        </Query>\r\n" +
                    "                    </View>",
                targetFilePath);
            var camlQuery = new CamlQuery { ViewXml = query };
            var items = list.GetItems(camlQuery);

            return items;
        }

        /// <summary>
        /// The empty file is only queued on the client context by CreateEmptyFile, so it is created
        /// by the next request, which the first chunk operation triggers.
        /// </summary>
        public IChunkedUpload StartChunkedUpload(string filePath)
        {
            var file = CreateEmptyFile(filePath);

            return new ChunkedUpload(
                operationCsom =>
                {
                    Exception error = null;
                    // Turns the callback-style batch error into an exception thrown to the
                    // ChunkedUpload, because the batch is committed synchronously on the next
                    // line.
                    AddToBatch(operationCsom, () => { }, ex => { error = ex; });

                    ProcessBatch();
                    if (error != null)
                    {
                        throw error;
                    }
                },
                file);
        }

        /// <summary>
        /// Queues the delete by item id with retry; a missing id surfaces as a server error from
        /// the batch rather than here.
        /// </summary>
        public void AddDeletion(int id, Action onSuccess, Action<Exception> onError)
        {
            AddToBatch(() =>
            {
                var item = _list.GetItemById(id);
                item.DeleteObject();
            }, onSuccess, onError, true);
        }

        public void AddFolderMetadataUpdate(string folderPath, Action<UploadState> onUpdateProcessed)
        {
            // The state holds a placeholder element with an empty stream and size 0; it is
            // completed with the folder's item Id on success, or failed with the exception.
            var state = UploadState.Create(new FileSystemElement(folderPath, () => new MemoryStream(), 0), -1);
            AddToBatch<ListItemCollection>(() => GetItems(folderPath, _list), x =>
            {
                // Zero results give the exception below with the returned count; more than one
                // result makes SingleOrDefault itself throw.
                var items = x.SingleOrDefault();
                if (items == null)
                {
                    throw ErrorHandling.CreateException($"{Thread.CurrentThread.Name}: Expected 1 list-item for path '{folderPath}', but {x.Count} were returned.");
                }

                state.Succeed(items.Id);
                onUpdateProcessed(state);
            }, ex =>
            {
                state.Fail(ex);
                onUpdateProcessed(state);
            }, true);
        }

        /// <summary>
        /// fieldValues must hold an "ID" entry boxed as int, because the cast below is an unboxing
        /// conversion and fails for other numeric types.
        /// </summary>
        public void AddUpdate(IDictionary<string, object> fieldValues, Action<IDictionary<string, object>> onSuccess, Action<Exception> onError)
        {
            // Loaded before queuing, so the field definitions are available while the update
            // operation builds its changes.
            var fields = GetSharePointList().Fields;
            AddToBatch<ListItem>(() =>
            {
                var item = _list.GetItemById((int) fieldValues["ID"]);
                var listItem = new SharePointListItemChangeTracker(item);
                foreach (var fieldName in fieldValues.Keys)
                {
                    // ID, FilePath and FileContent are keys for locating the item and carrying
                    // content, not list fields, so they are not written.
                    if (fieldName == "ID")
                    {
                        continue;
                    }

                    if (fieldName == "FilePath")
                    {
                        continue;
                    }

                    if (fieldName == "FileContent")
                    {
                        continue;
                    }

                    var field = fields.FirstOrDefault(x => x.InternalName == fieldName);
                    if (field == null)
                    {
                        // Thrown while the batch is being assembled, which aborts the commit, and
                        // ProcessBatch then fails every item in the batch that was not already
                        // processed.
                        throw ErrorHandling.CreateException($"{Thread.CurrentThread.Name}: The field '{fieldName}' could not be found!");
                    }

                    // Read-only fields are skipped silently instead of failing the whole update.
                    if (field.IsReadOnly)
                    {
                        continue;
                    }

                    var fieldValue = fieldValues[fieldName];
                    field.SetValue(listItem, fieldValue);
                }

                // onSuccess later gets the field values of the item loaded after the request, not
                // the dictionary that was passed in.
                listItem.Update();
                return item;
            }, x => onSuccess(x.FieldValues), onError, true);
        }

        /// <summary>
        /// Every request of this context goes through an executor factory that applies the
        /// configured authentication.
        /// </summary>
        private static ClientContext GetClientContext(string url, IAuthentication authentication)
        {
            var clientContext = new ClientContext(url)
            {
                WebRequestExecutorFactory = new AuthenticatedWebRequestExecutorFactory(new AuthenticationHandler(authentication))
            };

            return clientContext;
        }

        private static List LoadList(ClientContext context, Guid listId)
        {
            var list = context.Web.Lists.GetById(listId);
            // Root folder, its server-relative URL, content types and title are loaded in one
            // round trip; later path building reads RootFolder.Name and ServerRelativeUrl from
            // here.
            context.Load(list, x => x.RootFolder);
            context.Load(list, x => x.RootFolder.ServerRelativeUrl);
            context.Load(list, x => x.ContentTypes);
            context.Load(list, x => x.Title);
            context.ExecuteQuery();

            return list;
        }

        private BaseSharePointList GetSharePointList()
        {
            // Created lazily on first use and then cached for the lifetime of the connection.
            return _sharePointList ?? (_sharePointList = new BaseSharePointList(_list, new AuthenticationHandler(_configuration.Authentication)));
        }

        private File CreateFile(string filePath, FileCollectionAddParameters newFile)
        {
            return CreateFile(filePath, newFile, new MemoryStream());
        }

        /// <summary>
        /// AddUsingPath and the Load are only queued on the client context; UniqueId,
        /// ServerRelativePath and ListItemAllFields are filled in after the next executed request.
        /// </summary>
        private File CreateFile(string filePath, FileCollectionAddParameters newFile, Stream fileStream)
        {
            var targetFilePath = GetServerRelativeUrl(filePath, _list.RootFolder.Name);
            var resourcePath = ResourcePath.FromDecodedUrl(targetFilePath);
            var file = _list.RootFolder.Files.AddUsingPath(resourcePath, newFile, fileStream);
            file.Context.Load(file,
                f => f.UniqueId,
                f1 => f1.ServerRelativePath,
                f2 => f2.ListItemAllFields);

            return file;
        }

        private File CreateEmptyFile(string filePath)
        {
            var newFile = new FileCollectionAddParameters { Overwrite = true};

            return CreateFile(filePath, newFile);
        }

        /// <summary>
        /// Splits the path into parent folder and leaf name, so "a/b/c" is created as "c" inside
        /// folder "a/b" under the library's URL.
        /// </summary>
        private static ListItem CreateListItem(List list, string path, FileSystemObjectType type)
        {
            var pathUtility = PathUtility.Url;
            var webAndListUrl = pathUtility.Merge(list.Context.Url, list.RootFolder.ServerRelativeUrl);
            var directoryName = pathUtility.RemoveLastSegment(path);
            var actualPath = pathUtility.Combine(webAndListUrl, directoryName);
            var elementName = pathUtility.GetLeafName(path);

            var itemInfo = new ListItemCreationInformationUsingPath
            {
                FolderPath = ResourcePath.FromDecodedUrl(actualPath),
                UnderlyingObjectType = type,
                LeafName = ResourcePath.FromDecodedUrl(elementName.SubstringOrAll(0, 100)),
            };

            var item = list.AddItemUsingPath(itemInfo);
            item["FileLeafRef"] = elementName;
            item.Update();

            return item;
        }

        /// <summary>
        /// Wraps the queued operation in a server-side exception handling scope with empty catch
        /// and finally blocks, and hands the scope to the batch item.
        /// </summary>
        private static ExceptionHandlingScope ExecuteInScope(ClientRuntimeContext clientContext, Action action)
        {
            Exception error = null;
            var scope = new ExceptionHandlingScope(clientContext);

            using (scope.StartScope())
            {
                using (scope.StartTry())
                {
                    try
                    {
                        action();
                    }
                    catch (Exception x)
                    {
                        // A client-side exception is held until the scope blocks are closed, so
                        // the scope stays well formed before the error is rethrown to the caller.
                        error = x;
                    }
                }

                using (scope.StartCatch())
                {
                }

                using (scope.StartFinally())
                {
                }
            }

            if (error != null)
            {
                throw error;
            }

            return scope;
        }

        /// <summary>
        /// A batch is committed as soon as it reaches WritingBatchSize; with a size of 3, the third
        /// call commits all three. A size of 0 or less never matches, so such batches run only
        /// through Flush or an upload.
        /// </summary>
        private void AddToBatch(Action operation, Action onSuccess, Action<Exception> onError, bool useRetryingOperation = false)
        {
            _batch.Add(new BatchItem(x => ExecuteInScope(x, operation), onSuccess, onError, useRetryingOperation));

            if (_batch.Count == _configuration.WritingBatchSize)
            {
                ProcessBatch();
            }
        }

        private void AddToBatch(Func<ListItem> operation, Action<int> onSuccess, Action<Exception> onError, bool useRetryingOperation = false)
        {
            AddToBatch<ListItem>(operation, x => onSuccess(x.Id), onError, useRetryingOperation);
        }

        /// <summary>
        /// The operation runs only when the batch item is added to the client context, and it
        /// stores its result in the captured item that onSuccess reads after execution.
        /// </summary>
        private void AddToBatch<T>(Func<T> operation, Action<T> onSuccess, Action<Exception> onError, bool useRetryingOperation = false)
            where T : ClientObject
        {
            T item = null;
            AddToBatch(
                () =>
                {
                    item = operation();
                    _clientContext.Load(item);
                },
                () => onSuccess(item),
                onError,
                useRetryingOperation);
        }

        /// <summary>
        /// Items marked for retry go first through the RetryingOperation, which checks cancellation
        /// before each attempt; a cancelled attempt sends nothing, and the items are still
        /// evaluated afterwards.
        /// </summary>
        private void ProcessBatch()
        {
            Logger.Write(LoggingLevel.Verbose, $"{Thread.CurrentThread.Name}: Committing batch of {_batch.Count} items.");

            try
            {
                var itemsWithRetry = _batch.Where(x => x.UseRetry).ToArray();
                var itemsWithoutRetry = _batch.Except(itemsWithRetry).ToArray();

                if (itemsWithRetry.Any())
                {
                    _retryingOperation.Execute(Thread.CurrentThread.Name + ": Executing CSOM-request", () =>
                    {
                        if (_cancellationToken.IsCancellationRequested)
                        {
                            return;
                        }

                        CommitBatch(itemsWithRetry);
                    });
                }

                // The _batch check is needed because the ProcessBatch started from
                // HandleServerOverload may already have committed and cleared this batch.
                if (itemsWithoutRetry.Any() && _batch.Any())
                {
                    CommitBatch(itemsWithoutRetry);
                }

                foreach (var batchItem in _batch)
                {
                    batchItem.EvaluateResult();
                }
            }
            catch (Exception e)
            {
                // One failure fails every item that has not yet been evaluated, using the same
                // exception, while items already evaluated keep their result.
                foreach (var batchItem in _batch.Where(x => !x.Processed))
                {
                    batchItem.Fail(e);
                }
            }
            finally
            {
                // Clearing in finally keeps a later call from adding the same items to the context
                // a second time.
                _batch.Clear();
            }
        }

        /// <summary>
        /// Each item queues its operation on the shared client context before the single request is
        /// executed.
        /// </summary>
        private void CommitBatch(IEnumerable<BatchItem> batch)
        {
            foreach (var batchItem in batch)
            {
                batchItem.AddToClientContext(_clientContext);
            }

            try
            {
                // Normal requests take the sub-entry of the critical section, while
                // HandleServerOverload takes the full entry so that it can hold the other requests
                // back during an overload.
                using (_overloadCriticalSection.EnterSub())
                {
                    ExecuteQuery();
                }
            }
            catch (WebException webException)
            {
                // Only a throttled response is handled here; any other WebException propagates to
                // ProcessBatch and fails the batch.
                if (webException.Response.IsThrottled())
                {
                    HandleServerOverload(webException.Response);
                }
                else
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Only the first thread that gets in while the flag is false calls _onOverload and waits
        /// for the server; threads that follow skip the wait and just resubmit their batch.
        /// </summary>
        private void HandleServerOverload(WebResponse response)
        {
            _overloadHandled = false;
            using (_overloadCriticalSection.Enter())
            {
                if (!_overloadHandled)
                {
                    Logger.Write(LoggingLevel.Information, $"Thread {Thread.CurrentThread.Name} ({Thread.CurrentThread.ManagedThreadId}): Solving server overload.");
                    _onOverload();
                    _clientContext.WaitUntilOverloadResolved(response);
                    _overloadHandled = true;
                    Logger.Write(LoggingLevel.Information, $"Thread {Thread.CurrentThread.Name} ({Thread.CurrentThread.ManagedThreadId}): Overload has been solved.");
                }
            }

            // Runs the whole current batch again after the wait, which includes adding its
            // operations to the client context once more.
            ProcessBatch();
        }

        /// <summary>
        /// Measures each request and passes the elapsed milliseconds to _onCsomRequestFinished; a
        /// request that throws reports nothing.
        /// </summary>
        private void ExecuteQuery()
        {
            var stopper = Stopwatch.StartNew();
            Logger.Write(LoggingLevel.Information, Thread.CurrentThread.Name + ": Executing CSOM-request...");
            _clientContext.ExecuteQuery();
            _onCsomRequestFinished(stopper.ElapsedMilliseconds);
            Logger.Write(LoggingLevel.Verbose, $"{Thread.CurrentThread.Name}: Executing CSOM-request finished in {stopper.ElapsedMilliseconds}ms");
        }
    }

    /// <summary>
    /// Holds the settings that SharePointConnection reads in its constructor; changing them later
    /// does not affect a connection that already exists.
    /// </summary>
    public class SharePointConnectionConfiguration
    {
        public SharePointConnectionConfiguration(string url, IAuthentication authentication, Guid documentLibraryId, int writingBatchSize, int requestTimeout, int retryCount, int retryWaitingPeriod)
        {
            Url = url;
            Authentication = authentication;
            DocumentLibraryId = documentLibraryId;
            WritingBatchSize = writingBatchSize;
            RequestTimeout = requestTimeout;
            RetryCount = retryCount;
            RetryWaitingPeriod = retryWaitingPeriod;
        }

        public string Url { get; set; }

        public IAuthentication Authentication { get; set; }

        public Guid DocumentLibraryId { get; set; }

        /// <summary>
        /// The number of queued operations that triggers an automatic commit.
        /// </summary>
        public int WritingBatchSize { get; set; }

        /// <summary>
        /// Assigned directly to ClientContext.RequestTimeout, which is in milliseconds.
        /// </summary>
        public int RequestTimeout { get; set; }

        /// <summary>
        /// Used as the RetryingOperation's MaximumAttempts for batch items marked for retry.
        /// </summary>
        public int RetryCount { get; set; }

        public int RetryWaitingPeriod { get; set; }
    }
}
