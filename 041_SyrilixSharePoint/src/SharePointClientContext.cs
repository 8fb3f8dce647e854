/*
 * Wraps a CSOM ClientContext so that loads, updates and queries go through a QueryExecutor and
 * network calls go through a RetryingOperation. Both public constructors run the private one
 * first, which creates the retrying operation, and then build the executor around the context that
 * is already set. Load methods only register work, and ExecuteQuery hands the batch to the
 * executor, which receives the BeforeExecuteQuery event and the after-commit job list as
 * callbacks. DownloadFile picks download.aspx over HTTP or the CSOM binary stream by server
 * version and file size, and LoadTermSet calls the taxonomy SOAP service directly.
 */
using System;
using System.Collections.Generic;
using Microsoft.SharePoint.Client;
using Microsoft.SharePoint.Client.Taxonomy;
using System.Linq;
using System.Linq.Expressions;
using Syrilix.Diagnostics;
using Syrilix.Web;
using Syrilix.Common;

namespace Syrilix.SharePoint
{
    /// <summary>
    /// Generic, light-weight wrapper on the Microsoft.SharePoint.Client.ClientContext
    /// API; to make easier to mock it and make it more resilient.
    /// </summary>
    internal class SharePointClientContext
    {
        /// <summary>
        /// Wraps an existing context; unlike the URL constructor, it leaves the context's request
        /// executor factory and request timeout as the caller set them.
        /// </summary>
        internal SharePointClientContext(ClientContext context, IHttpWebRequestAuthentication authentication)
            : this()
        {
            _context = context;
            _authentication = authentication;
            _executor = CreateExecutor();
        }

        /// <summary>
        /// Creates its own context whose web requests are authenticated by the given
        /// authentication, and applies the given request timeout.
        /// </summary>
        internal SharePointClientContext(string url, IHttpWebRequestAuthentication authentication, int requestTimeout)
            : this()
        {
            _context = CreateContext(url, authentication);
            _context.RequestTimeout = requestTimeout;
            _authentication = authentication;
            _executor = CreateExecutor();
        }

        /// <summary>
        /// Actions queued by AddAfterCommitJob; ExecuteAfterCommitJobs runs them and then empties
        /// the list.
        /// </summary>
        private readonly IList<Action> _afterCommitJobs = new List<Action>();

        #region fields

        /// <summary>
        /// Gets the SharePoint ClientContext server library's version
        /// </summary>
        public Version ServerLibraryVersion
        {
            get
            {
                return _context.ServerLibraryVersion;
            }
        }

        /// <summary>
        /// Gets or sets how connection retry is enabled
        /// </summary>
        public bool ConnectionRetryEnabled
        {
            get
            {
                // True only when the retrying operation allows exactly MAXIMUM_RETRIES attempts;
                // the executor's own setting is not checked.
                return _retryingOperation.MaximumAttempts == MAXIMUM_RETRIES;
            }
            set
            {
                if (value)
                {
                    // The executor and the retrying operation are kept in step, so query execution
                    // and downloads retry alike.
                    _executor.MaximumRetryAttempts = MAXIMUM_RETRIES;
                    _retryingOperation.MaximumAttempts = MAXIMUM_RETRIES;
                }
                else
                {
                    // One attempt means no retry at all.
                    _executor.MaximumRetryAttempts = 1;
                    _retryingOperation.MaximumAttempts = 1;
                }
            }
        }

        /// <summary>
        /// Waits until overload recorded in response is resolved(until overload backoff completes)
        /// </summary>
        /// <param name="response">The server successful response to request</param>
        public void WaitUntilOverloadResolved(System.Net.WebResponse response)
        {
            _context.WaitUntilOverloadResolved(response);
        }

        private SharePointClientContext()
        {
            // Runs before the body of either public constructor, so _retryingOperation exists when
            // CreateExecutor and ConnectionRetryEnabled use it.
            _retryingOperation = new RetryingOperation();
            _retryingOperation.AddNetworkExceptions();
            _retryingOperation.WaitingPeriod = RETRY_WAITING_PERIOD;
        }

        private const int MAXIMUM_RETRIES = 3;
        private const int RETRY_WAITING_PERIOD = 5000; //5 seconds

        private ClientContext _context;
        private SharePointWeb _web;
        private readonly RetryingOperation _retryingOperation;
        private readonly QueryExecutor _executor;
        private readonly IHttpWebRequestAuthentication _authentication;

        public string Url
        {
            get
            {
                return _context.Url;
            }
        }

        public SharePointWeb Web
        {
            get
            {
                // Loaded lazily on first access, which sends a query to the server; later reads
                // return the cached SharePointWeb.
                if (_web == null)
                {
                    LoadWeb();
                }
                return _web;
            }
        }
        #endregion

        /// <summary>
        /// Each read returns a new ScopeBuilder over the same context.
        /// </summary>
        public ScopeBuilder ScopeBuilder
        {
            get { return new ScopeBuilder(_context); }
        }

        /// <summary>
        /// Download a specified binary file
        /// </summary>
        /// <param name="fileRef">
        /// Url of the file to download (can be absolute or site-relative)
        /// </param>
        /// <param name="fileSize">size of the file in bytes</param>
        public System.IO.Stream DownloadFile(string fileRef, long fileSize)
        {
            // May throw a WebException before any request is sent, when the HTTP route applies and
            // the file reference or the authentication rules it out.
            CheckFileDownloadConstraints(fileRef, fileSize);

            string serverRequestApplicationUrl, downloadAspxApplicationUrl;

            // The HTTP route through download.aspx is chosen from the server library version and
            // the file size; otherwise the CSOM binary stream further down is used.
            if (VersionDependentSharePointApi.DownloadFilesViaDownloadAspx(_context.ServerLibraryVersion, fileSize))
            {
                string sourceUrl = PathUtility.Url.Merge(_context.Url, fileRef);
                var webClient = new AuthenticatedWebClient(_authentication, _context.RequestTimeout);

                serverRequestApplicationUrl = string.Empty;
                // For example, server major version 16 gives '_layouts/15/download.aspx', while
                // major version 14 gives '_layouts/download.aspx'.
                if (_context.ServerVersion.Major >= 15)
                {
                    serverRequestApplicationUrl = "15/";
                }

                downloadAspxApplicationUrl = "_layouts/" + serverRequestApplicationUrl + "download.aspx";

                string downloadUrl = PathUtility.Url.Combine(new string[]
                                                            {
                                                                _context.Url,
                                                                downloadAspxApplicationUrl
                                                            });
                // The full merged file URL, not fileRef, goes URL-encoded into the SourceUrl query
                // parameter.
                downloadUrl = downloadUrl + @"?SourceUrl=" + System.Web.HttpUtility.UrlEncode(sourceUrl);

                string description = "Downloading file from '" + downloadUrl + "'";

                System.IO.Stream result = null;
                try
                {
                    _retryingOperation.Execute(description, () =>
                    {
                        result = webClient.DownloadFile(downloadUrl);
                    });
                    // A length of -1 from the download.aspx request leads to disposing that stream
                    // and downloading the file URL itself, again with retries.
                    if (result.Length == -1)
                    {
                        try
                        {
                            // Errors while disposing the discarded stream are ignored, so the
                            // second attempt still runs.
                            result.Dispose();
                        }
                        catch (Exception)
                        {

                        }
                        Logger.Write(LoggingLevel.Debug, "Download returned content-length of -1, trying again with original Url.");
                        description = "Downloading file from '" + sourceUrl + "'";
                        _retryingOperation.Execute(description, () =>
                        {
                            result = webClient.DownloadFile(sourceUrl);
                        });
                    }
                    return result;
                }
                catch (System.Net.WebException ex)
                {

                    // result may still hold the stream from the first attempt when the retry with
                    // the source URL fails, so it is released before rethrowing.
                    if (result != null)
                    {
                        try
                        {
                            result.Dispose();
                        }
                        catch (Exception)
                        {

                        }
                    }
                    // The original exception is kept as the inner exception, and the message names
                    // the merged file URL.
                    throw new System.Net.WebException("Could not download file from '" + sourceUrl + "': " + ex.Message, ex);
                }
            }

            string fileUrl = PathUtility.Url.Merge(_context.Url, fileRef);
            // In the CSOM route each attempt gets the file, queues its binary stream and Length,
            // and executes the query inside the retry, so a failed attempt starts over with a new
            // request.
            return _retryingOperation.Execute("Downloading file from '" + fileUrl + "'", () =>
            {
                var file = VersionDependentSharePointApi.GetFile(_context, fileRef);
                var result2 = file.OpenBinaryStream();
                _context.Load(file, x => x.Length);

                _executor.ExecuteQuery();
                // The stream is wrapped together with the loaded Length, so consumers get the size
                // the server reported.
                return new Syrilix.CloudConnector.Common.GreedyStream(new Syrilix.CloudConnector.Common.StreamWithLength(result2.Value, file.Length));
            });
        }


        private void CheckFileDownloadConstraints(string fileRef, long fileSize)
        {
            // The checks apply only when the version-dependent UploadFilesViaHttp test returns
            // true for this server version and size; otherwise nothing is checked.
            if (!VersionDependentSharePointApi.UploadFilesViaHttp(_context.ServerLibraryVersion, fileSize))
                return;

            string message = "Cannot download file '" + fileRef + "' via Http because ";

            //The Url of the file must not contain # or %, otherwise that file cannot be downloaded via Http.
            if (fileRef.Contains("#") || fileRef.Contains("%"))
            {
                message += "the filename contains at least one of the characters # or %.";
                throw new System.Net.WebException(message);
            }

            // Rejects the download when the authentication's string form equals
            // 'Microsoft_Modern', ignoring case.
            if (_authentication.ToString().Equals("Microsoft_Modern", StringComparison.InvariantCultureIgnoreCase))
            {
                message += string.Format("the configured authentication is {0}.", _authentication);
                throw new System.Net.WebException(message);
            }
        }

        /// <summary>
        /// Frees all resources
        /// </summary>
        public void Dispose()
        {
            // Calling Dispose again after the context has been cleared returns without doing
            // anything.
            if (_context == null) return;

            _context.Dispose();
            _context = null;
        }

        public void Load(ILoadable item)
        {
            _executor.RegisterForLoad(item);
        }

        /// <summary>
        /// Loads the selected properties of the ClientObject.
        /// </summary>
        /// <typeparam name="T">The type of the object to load.</typeparam>
        /// <param name="clientObject">The object to load.</param>
        /// <param name="retrievals">The properties you want to load.</param>
        public void LoadProperties<T>(T clientObject, params Expression<Func<T, object>>[] retrievals)
                 where T : ClientObject
        {
            // The CSOM Load call is wrapped in a Loadable, so it runs when the executor processes
            // its registrations rather than at this call.
            _executor.RegisterForLoad(new Loadable(() =>
            {
                _context.Load(clientObject, retrievals);
            }));
        }

        public void LoadQuery<T>(IQueryable<T> clientObjects)
            where T : ClientObject
        {
            _executor.RegisterForLoad(new Loadable(() =>
            {
                _context.LoadQuery(clientObjects);
            }));
        }

        /// <summary>
        /// call this before you access ClientContext, will retrieve all registered left over queries and executes ctx.ExecuteQuery()
        /// </summary>
        public void ExecuteQuery()
        {
            _executor.ExecuteQuery();
        }

        /// <summary>
        /// Raised through the callback built in CreateExecutor; QueryExecutor decides when that
        /// callback runs.
        /// </summary>
        public event EventHandler<EventArgs> BeforeExecuteQuery;

        /// <summary>
        /// Connect to SharePoint, etc.
        /// </summary>
        public void Connect()
        {
            LoadWeb();
        }

        /// <summary>
        /// Adapts a ListItem to IUpdateable for the executor. Update queues the CSOM update, a
        /// failure reported by the executor is stored in CommitError, and commit and Recover do
        /// nothing.
        /// </summary>
        class UpdateableListItem : IUpdateable
        {
            readonly ListItem _listItem;

            public UpdateableListItem(ListItem listItem)
            {
                _listItem = listItem;
            }

            public void Update()
            {
                _listItem.Update();
            }

            void IUpdateable.OnUpdateCommitted()
            {

            }

            public void Recover()
            {

            }

            public Exception CommitError { get; private set; }

            void IUpdateable.OnUpdateFailed(Exception ex)
            {
                CommitError = ex;
            }
        }

        public void Load(ClientObject clientObject)
        {
            _executor.RegisterForLoad(new SharePointClientObject(clientObject));
        }

        /// <summary>
        /// Goes to the executor's LoadSingleItem instead of the load registration that Load uses.
        /// </summary>
        public void LoadSingleItem(ClientObject clientObject)
        {
            _executor.LoadSingleItem(new SharePointClientObject(clientObject));
        }

        /// <summary>
        /// Registers the object and then immediately runs the executor's query.
        /// </summary>
        public void LoadAndExecute(ClientObject clientObject)
        {
            Load(clientObject);
            ExecuteQuery();
        }

        public string LoadTermSet(string sspId, string termSetId, string lcid)
        {
            // Bypasses CSOM: a raw POST to taxonomyclientservice.asmx under the site URL, sent
            // with the same authentication as the context.
            WebRequestExecutor webRequest = new AuthenticatedWebRequestExecutorFactory(_authentication).CreateWebRequestExecutor(_context, _context.Url + "/_vti_bin/taxonomyclientservice.asmx");
            webRequest.RequestMethod = "POST";
            webRequest.RequestContentType = "text/xml; charset=utf-8;";

            webRequest.RequestHeaders.Add("SOAPAction", "\"http://schemas.microsoft.com/sharepoint/taxonomy/soap/GetTermSets\"");

            // The SOAP body carries one shared service id, one term set id and the locale id, plus
            // a client timestamp of now minus two years as UTC ticks and a client version of '0'.
            // Every value except lcid is wrapped by WrapValueAsRequiredByWebService.
            string message = @"<?xml version=""1.0"" encoding=""utf-8""?>" +
                @"<soap:Envelope xmlns:soap=""http://www.w3.org/2003/05/soap-envelope"" xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"" xmlns:xsd=""http://www.w3.org/2001/XMLSchema"">" +
                @"<soap:Body>" +
                    @"<GetTermSets xmlns=""http://schemas.microsoft.com/sharepoint/taxonomy/soap/"">" +
                      @"<sharedServiceIds>" + WrapValueAsRequiredByWebService(sspId) + @"</sharedServiceIds>" +
                      @"<termSetIds>" + WrapValueAsRequiredByWebService(termSetId) + @"</termSetIds>" +
                      @"<lcid>" + lcid + @"</lcid>" +
                      @"<clientTimeStamps>" + WrapValueAsRequiredByWebService(DateTime.Now.AddYears(-2).ToUniversalTime().Ticks.ToString()) + @"</clientTimeStamps>" +
                      @"<clientVersions>" + WrapValueAsRequiredByWebService("0") + @"</clientVersions>" +
                    @"</GetTermSets>" +
                  @"</soap:Body>" +
                @"</soap:Envelope>";

            webRequest.GetRequestStream().Write(System.Text.Encoding.ASCII.GetBytes(message), 0, message.Length);

            webRequest.Execute();

            using (var reader = new System.IO.StreamReader(webRequest.GetResponseStream(), System.Text.Encoding.UTF8))
            {
                string result = reader.ReadToEnd();
                // The response is read as UTF-8 and HTML-decoded, so entity-escaped content in the
                // reply comes back unescaped in the returned string.
                result = System.Web.HttpUtility.HtmlDecode(result);
                return result;
            }
        }

        private static string WrapValueAsRequiredByWebService(string value)
        {
            // The markup is pre-escaped because it goes inside the SOAP XML as text; for example
            // "abc" becomes &lt;is&gt;&lt;i&gt;abc&lt;/i&gt;&lt;/is&gt;.
            return @"&lt;is&gt;&lt;i&gt;" + value + @"&lt;/i&gt;&lt;/is&gt;";
        }

        public void AddAfterCommitJob(Action action)
        {
            _afterCommitJobs.Add(action);
        }

        /// <summary>
        /// The first callback copies the event delegate to a local before the null check, so a
        /// handler removed in between cannot cause a call on null.
        /// </summary>
        private QueryExecutor CreateExecutor()
        {
            return new QueryExecutor(
                new ClientContextWrapper(_context),
                () =>
                {
                    var handler = BeforeExecuteQuery;
                    if (handler != null)
                    {
                        handler(this, EventArgs.Empty);
                    }
                },
                ExecuteAfterCommitJobs);
        }

        private void ExecuteAfterCommitJobs()
        {
            try
            {
                // Runs over a snapshot, so jobs added while running do not break the enumeration;
                // those new jobs are then cleared with the rest and never run.
                foreach (var action in _afterCommitJobs.ToArray())
                {
                    action();
                }
            }
            finally
            {
                // Clearing in finally means a job that throws also drops the jobs after it, and
                // the exception still propagates to the caller.
                _afterCommitJobs.Clear();
            }
        }

        private static ClientContext CreateContext(string url, IHttpWebRequestAuthentication authentication)
        {
            var result = new ClientContext(url);
            result.WebRequestExecutorFactory = new AuthenticatedWebRequestExecutorFactory(authentication);
            return result;
        }

        private void LoadWeb()
        {
            // Replaces any cached web, registers it for load and executes, so Connect and the
            // first read of Web each cause a server round trip.
            _web = new SharePointWeb(this, _context.Web);
            Load(_web);
            ExecuteQuery();
        }

        public void Load(Action loadAction)
        {
            Load(new Loadable(loadAction));
        }

        internal HttpUploader CreateUploader()
        {
            // Uploaders share the context's authentication and request timeout but not its query
            // executor.
            return new HttpUploader(_authentication, _context.RequestTimeout);
        }

        internal void RegisterForUpdate(ListItem listItem)
        {
            // ListItem updates are wrapped so the executor can record a commit failure on the
            // item.
            _executor.RegisterForUpdate(new UpdateableListItem(listItem));
        }

        internal void RegisterForUpdate(IUpdateable updateable)
        {
            _executor.RegisterForUpdate(updateable);
        }

        internal SharePointClientContext Clone()
        {
            // Creates an independent context for the same URL, authentication and timeout, with
            // its own executor, retry settings and after-commit jobs. It is not connected until
            // its Web is first read or Connect is called.
            return new SharePointClientContext(Url, _authentication, _context.RequestTimeout);
        }

        public TaxonomySession TaxonomySession
        {
            // Each read asks CSOM for the taxonomy session of the current context.
            get { return TaxonomySession.GetTaxonomySession(_context); }
        }
    }
}
