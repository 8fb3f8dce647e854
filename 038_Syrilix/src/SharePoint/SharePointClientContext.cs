/*
 * Wraps a SharePoint ClientContext with batched loading and updates, retries and file transfer.
 * Load and RegisterForUpdate only queue work on a QueryExecutor, and ExecuteQuery hands the batch
 * to it. The executor is given one callback that raises BeforeExecuteQuery and another that runs
 * and clears the after-commit jobs. Downloads use either the client object model or plain HTTP,
 * depending on server version and file size, and go through a RetryingOperation.
 * ConnectionRetryEnabled switches both attempt limits between three and one, and the web is loaded
 * on first access or through Connect.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Net;
using System.Text;
using System.Web;
using Syrilix.Common;
using Syrilix.Common.PathUtility;
using Syrilix.Diagnostics;
using Syrilix.Web;
using Microsoft.SharePoint.Client;

namespace Syrilix.SharePoint
{
	internal class SharePointClientContext
	{
		private const int MAXIMUM_RETRIES = 3;
		private const int RETRY_WAITING_PERIOD = 5000;

		private ClientContext _context;
        private SharePointWeb _web;
		private readonly RetryingOperation _retryingOperation;
		private readonly QueryExecutor _executor;
		private IHttpWebRequestAuthentication _authentication;

		public System.Version ServerLibraryVersion
		{
			get { return _context.ServerLibraryVersion; }
		}

		public bool ConnectionRetryEnabled
		{
			// Only the retrying operation's limit is checked; the executor's limit is set
			// alongside it but not read.
			get { return _retryingOperation.MaximumAttempts == MAXIMUM_RETRIES; }
			set
			{
				if(value)
				{
					_executor.MaximumRetryAttempts = MAXIMUM_RETRIES;
					_retryingOperation.MaximumAttempts = MAXIMUM_RETRIES;
				}
				else
				{
					// One attempt means no retry, for both query execution and downloads.
					_executor.MaximumRetryAttempts = 1;
					_retryingOperation.MaximumAttempts = 1;
				}
			}
		}

		public string Url
		{
			get { return _context.Url; }
		}

		public SharePointWeb Web
		{
			get
			{
				// The first read costs a round trip through LoadWeb; later reads return the cached
				// instance.
				if(_web == null)
				{
					LoadWeb();
				}

				return _web;
			}
		}

		/// <summary>
		/// Chains to the private constructor for retry setup. The executor is built last because it
		/// wraps _context, which must already be assigned.
		/// </summary>
		internal SharePointClientContext(ClientContext context, IHttpWebRequestAuthentication authentication)
			: this()
		{
			_context = context;
			_authentication = authentication;
			_executor = CreateExecutor();
		}

		internal SharePointClientContext(string url, IHttpWebRequestAuthentication authentication, int requestTimeout)
			: this()
		{
			_context = CreateContext(url, authentication);
			// The same timeout is reused for the HTTP download client, for the uploader and by
			// Clone.
			_context.RequestTimeout = requestTimeout;
			_authentication = authentication;
			_executor = CreateExecutor();
		}

		/// <summary>
		/// Filled by AddAfterCommitJob; ExecuteAfterCommitJobs runs these jobs and clears the list.
		/// </summary>
		private readonly IList<Action> _afterCommitJobs = new List<Action>();

		private SharePointClientContext()
		{
			_retryingOperation = new RetryingOperation();
			_retryingOperation.AddNetworkExceptions();
			// Sets the wait between attempts; the attempt limit is set later through
			// ConnectionRetryEnabled.
			_retryingOperation.WaitingPeriod = RETRY_WAITING_PERIOD;
		}

		public ScopeBuilder ScopeBuilder
		{
			get
			{
				return new ScopeBuilder(_context);
			}
		}

		public Stream DownloadFile(string fileRef, long fileSize)
		{
			// When HTTP transfer is chosen but cannot handle this file, this throws before any
			// request is made.
			this.CheckFileDownloadConstraints(fileRef, fileSize);

            // On the object-model path, the binary stream and the Length property are fetched in
            // one ExecuteQuery on the raw context, not through the executor.
            if (!VersionDependentSharePointApi.TransferFilesViaHttp(_context.ServerLibraryVersion, fileSize))
            {
                var fileUrl = Syrilix.Common.PathUtility.Url.Merge(this._context.Url, fileRef);

                return this._retryingOperation.Execute("Downloading file from '" + fileUrl + "'",
                    () =>
                    {
                        var sharePointFile = VersionDependentSharePointApi.GetFile(this._context, fileRef);
                        var content = sharePointFile.OpenBinaryStream();
                        this._context.Load(sharePointFile, x => x.Length);
                        this._context.ExecuteQuery();
                        return new StreamWithLength(content.Value, sharePointFile.Length);
                    });
            }

            // On the HTTP path, the layouts download.aspx page is tried first, with the file URL
            // encoded as SourceUrl; the 15/ folder is added when the server's major version is 15.
            var url = Syrilix.Common.PathUtility.Url.Merge(this._context.Url, fileRef);
            var webClient = new AuthenticatedWebClient(this._authentication, this._context.RequestTimeout);
            Stream result = null;

            var relativeVersion = string.Empty;
            if (this._context.ServerVersion.Major == 15)
            {
                relativeVersion = "15/";
            }

            var relativeUrl = "_layouts/" + relativeVersion + "download.aspx";
            var downloadUrl = Syrilix.Common.PathUtility.Url.Combine(new string[] {this._context.Url, relativeUrl});

            downloadUrl = downloadUrl + "?SourceUrl=" + HttpUtility.UrlEncode(url);

            var message = "Downloading file from '" + downloadUrl + "'";
            try
            {
                this._retryingOperation.Execute(message,
                    () =>
            {
                result = webClient.DownloadFile(downloadUrl);
            });
                // A length of -1 triggers one more download, this time straight from the file URL.
                if (result.Length == -1)
                {
                    Logger.Write(LoggingLevel.Info,"Download returned content-length of -1, trying again with original Url.");
                    message = "Downloading file from '" + url + "'";
                    this._retryingOperation.Execute(message,
                    () =>
                        {
                            result = webClient.DownloadFile(url);
                        });
                }
            }
            catch (WebException ex)
            {
                throw new WebException("Could not download file from '" + url + "': " + ex.Message, ex);
            }
            return result;
		}

        private void CheckFileDownloadConstraints(string fileRef, long fileSize)
        {
            if (!VersionDependentSharePointApi.TransferFilesViaHttp(this._context.ServerLibraryVersion, fileSize))
            {
                return;
            }

            var message = "Cannot download file '" + fileRef + "' via Http because ";
			// Over HTTP, a name containing # or % is refused, and so is an authentication whose
			// ToString equals Microsoft_Modern.
			if(fileRef.Contains("#") || fileRef.Contains("%"))
			{
				message = message + "the filename contains at least one of the characters # or %.";
                throw new WebException(message);
			}

			if(this._authentication.ToString().Equals("Microsoft_Modern", StringComparison.InvariantCultureIgnoreCase))
			{
				message = message + "the configured authentication is " + this._authentication + ".";
                throw new WebException(message);
			}
        }

		public void Dispose()
		{
			// Because the field is set to null after disposal, repeated calls return at once.
			if(_context == null)
			{
				return;
			}

			_context.Dispose();
			_context = null;
		}

		public void Load(ILoadable item)
		{
			_executor.RegisterForLoad(item);
		}

		public void Load(Action loadAction)
		{
			this.Load(new Loadable(loadAction));
		}

		public void LoadProperties<T>(T clientObject, params Expression<Func<T, object>>[] retrievals)
			where T: ClientObject
		{
			// The Load call on the raw context is wrapped in a Loadable, so the properties are
			// requested only when the executor runs it.
			this._executor.RegisterForLoad(new Loadable(() => _context.Load(clientObject, retrievals)));
		}

		public void Load(ClientObject clientObject)
		{
			_executor.RegisterForLoad(new SharePointClientObject(clientObject));
		}

		public void LoadSingleItem(ClientObject clientObject)
		{
			// Goes to the executor's LoadSingleItem instead of the queued batch.
			_executor.LoadSingleItem(new SharePointClientObject(clientObject));
		}

		public void ExecuteQuery()
		{
			_executor.ExecuteQuery();
		}

		public event EventHandler<EventArgs> BeforeExecuteQuery;

		public void Connect()
		{
			LoadWeb();
		}

		public void LoadAndExecute(ClientObject clientObject)
		{
			Load(clientObject);
			ExecuteQuery();
		}

		public string LoadTermSet(string sspId, string termSetId, string lcid)
		{
			// Calls the taxonomy SOAP service directly with a hand-built GetTermSets envelope,
			// outside the client object model and its executor.
			var executor = new AuthenticatedWebRequestExecutorFactory(_authentication)
				.CreateWebRequestExecutor(_context, _context.Url + "/_vti_bin/taxonomyclientservice.asmx");
			executor.RequestMethod = "POST";
			executor.RequestContentType = "text/xml; charset=utf-8;";
			executor.RequestHeaders.Add("SOAPAction", "\"http://schemas.microsoft.com/sharepoint/taxonomy/soap/GetTermSets\"");
			// Each id, the timestamp (UTC ticks of the moment two years before now) and the
			// version 0 are wrapped as escaped markup, so abc becomes
			// &lt;is&gt;&lt;i&gt;abc&lt;/i&gt;&lt;/is&gt;. The lcid is inserted raw.
			var requestData = "<?xml version=\"1.0\" encoding=\"utf-8\"?>"
				+ "<soap:Envelope xmlns:soap=\"http://www.w3.org/2003/05/soap-envelope\" xmlns:xsi="
				+ "\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"><soap:Body>"
				+ "<GetTermSets xmlns=\"http://schemas.microsoft.com/sharepoint/taxonomy/soap/\"><sharedServiceIds>"
				+ WrapValueAsRequiredByWebService(sspId)
				+ "</sharedServiceIds><termSetIds>"
				+ WrapValueAsRequiredByWebService(termSetId)
				+ "</termSetIds><lcid>"
				+ lcid
				+ "</lcid><clientTimeStamps>"
				+ WrapValueAsRequiredByWebService(DateTime.Now.AddYears(-2).ToUniversalTime().Ticks.ToString())
				+ "</clientTimeStamps><clientVersions>"
				+ WrapValueAsRequiredByWebService("0")
				+ "</clientVersions></GetTermSets></soap:Body></soap:Envelope>";

			var byteArray = Encoding.ASCII.GetBytes(requestData);
			// Write data
			executor.GetRequestStream().Write(byteArray, 0, byteArray.Length);
			executor.Execute();

			// HTML-decoding turns escaped markup in the response body back into literal XML text.
			using(var reader = new StreamReader(executor.GetResponseStream(), Encoding.UTF8))
			{
				// Get the response and return it.
				return HttpUtility.HtmlDecode(reader.ReadToEnd());
			}
		}

		public void AddAfterCommitJob(Action action)
		{
			// Nothing runs here; queued jobs wait for the executor's after-commit callback.
			_afterCommitJobs.Add(action);
		}

		internal HttpUploader CreateUploader()
		{
			return new HttpUploader(_authentication, _context.RequestTimeout);
		}

		internal void RegisterForUpdate(ListItem listItem)
		{
			_executor.RegisterForUpdate(new UpdateableListItem(listItem));
		}

		internal void RegisterForUpdate(IUpdateable updateable)
		{
			_executor.RegisterForUpdate(updateable);
		}

		/// <summary>
		/// Builds a new context for the same URL, authentication and timeout. Queued work, jobs and
		/// the cached web are not copied, and the clone is not connected.
		/// </summary>
		internal SharePointClientContext Clone()
		{
			return new SharePointClientContext(Url, _authentication, _context.RequestTimeout);
		}

		private QueryExecutor CreateExecutor()
		{
			return new QueryExecutor(new ClientContextWrapper(_context),
				() =>
					{
						// Does nothing when there are no subscribers; otherwise it is raised with
						// this context as the sender.
						if(BeforeExecuteQuery != null)
						{
							BeforeExecuteQuery(this, EventArgs.Empty);
						}
					}
				, ExecuteAfterCommitJobs);
		}

		private void ExecuteAfterCommitJobs()
		{
			try
			{
				// Loops over a snapshot, so a job may queue another job; that new job is cleared
				// without running. The finally clears the list even when a job throws, which drops
				// the jobs that had not run yet.
				foreach(var job in _afterCommitJobs.ToArray())
				{
					job.Invoke();
				}
			}
			finally
			{
				_afterCommitJobs.Clear();
			}
		}

		private static ClientContext CreateContext(string url, IHttpWebRequestAuthentication authentication)
		{
			var context = new ClientContext(url);
			// Every object-model request then goes through the authenticated executor factory.
			context.WebRequestExecutorFactory = new AuthenticatedWebRequestExecutorFactory(authentication);
			return context;
		}

		private void LoadWeb()
		{
            // _web is assigned before the query runs. If ExecuteQuery throws, _web is still
            // non-null, and later reads of Web return it without loading again.
            _web = new SharePointWeb(this, _context.Web);
            this.Load(this._web);
			ExecuteQuery();
		}

		private static string WrapValueAsRequiredByWebService(string value)
		{
			return "&lt;is&gt;&lt;i&gt;" + value + "&lt;/i&gt;&lt;/is&gt;";
		}

		/// <summary>
		/// Adapts a ListItem to IUpdateable. Update queues the item's update, the commit and
		/// recovery hooks do nothing, and a failed commit's exception is stored in CommitError.
		/// </summary>
		private class UpdateableListItem: IUpdateable
		{
			private readonly ListItem _listItem;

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
	}
}
