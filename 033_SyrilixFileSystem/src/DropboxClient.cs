/*
 * Wraps the Dropbox SDK client to download files, upload streams in chunks, list folders, create
 * and delete items, and look up metadata by path, returning results as DropboxItem objects. Each
 * Files call goes through RefreshAccessTokenWrapper, which refreshes the token and retries once
 * when Dropbox reports an expired access token. The SDK client is built in the constructor by
 * EnsureAuthenticatedDropBoxClient and refreshed in place later. Absolute URI paths are cut down
 * to their local path by RemoveHost, and async SDK calls are blocked on with WaitFor.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using Dropbox.Api;
using Dropbox.Api.Files;
using Syrilix.CloudConnector.Common;
using Syrilix.Common;
using Syrilix.Data.Synchronization.Common;

namespace Syrilix.FileSystem
{
	public class DropboxClient
	{
		/// <summary>
		/// 10 MiB per chunk; upload offsets are computed by multiplying this size by the number of
		/// chunks already sent.
		/// </summary>
		private const int _chunkSize = 10 * 1024 * 1024;
		private static bool _loggingInitialized;

		// The original data we use to log in again when the access token expires
		private readonly OAuthData _dropBoxCredentials;

		// The Dropbox instance we use to interfact with Dropbox
		private Dropbox.Api.DropboxClient _client;

		public DropboxClient(OAuthData credentials)
		{
			_dropBoxCredentials = credentials;
			EnsureAuthenticatedDropBoxClient();
		}

		public Stream Download(string path)
		{
			path = RemoveHost(path);

			var result = RefreshAccessTokenWrapper(() => _client.Files.DownloadAsync(path).WaitFor());
			var stream = result.GetContentAsStreamAsync().WaitFor();

			return stream;
		}

		/// <summary>
		/// Example: a 25 MiB stream starts the session with 10 MiB, appends at offset 10 MiB, then
		/// appends 5 MiB at offset 20 MiB, and finishes at 2 × 10 MiB + 5 MiB = 25 MiB. The upload
		/// is committed with overwrite mode.
		/// </summary>
		public DropboxItem ChunkedUpload(string path, Stream stream)
		{
			var uploadSessionCursor = default(UploadSessionCursor);

			var buffer = new byte[_chunkSize];

			var sessionId = default(string);
			var numChunks = default(int);
			var bytesRead = default(int);

			int length;

			while ((length = stream.Read(buffer, 0, buffer.Length)) > 0)
			{
				bytesRead = length;

				// The memory stream wraps the shared buffer rather than a copy, so each upload
				// call must finish before the next Read refills the buffer.
				using (var memStream = new MemoryStream(buffer, 0, length))
				{
					if (numChunks == 0)
					{
						var result = RefreshAccessTokenWrapper(() => _client.Files.UploadSessionStartAsync(body: memStream).WaitFor());
						sessionId = result.SessionId;
					}
					else
					{
						var offset = (ulong) _chunkSize * (ulong) numChunks;
						uploadSessionCursor = new UploadSessionCursor(sessionId, offset);

						RefreshAccessTokenWrapper(() => { _client.Files.UploadSessionAppendV2Async(uploadSessionCursor, body: memStream).WaitFor(); return true; });
					}

					numChunks++;
				}
			}

			// An empty stream still needs a session so that an empty file can be committed.
			if (numChunks == 0)
			{
				var result = RefreshAccessTokenWrapper(() => _client.Files.UploadSessionStartAsync(body: new MemoryStream()).WaitFor());
				sessionId = result.SessionId;
				numChunks = 1;
			}

			// With the empty-stream case, numChunks is 1 and bytesRead is 0, which gives offset 0.
			var uploadOffset = (ulong) _chunkSize * (ulong) (numChunks - 1) + (ulong) bytesRead;
			uploadSessionCursor = new UploadSessionCursor(sessionId, offset: uploadOffset);

			var updatedFile = RefreshAccessTokenWrapper(() => _client.Files.UploadSessionFinishAsync(uploadSessionCursor, new CommitInfo(path, WriteMode.Overwrite.Instance), new MemoryStream()).WaitFor());

			return new DropboxItem(updatedFile);
		}

		public DropboxItem CreateDirectory(string path)
		{
			path = RemoveHost(path);

			try
			{
				RefreshAccessTokenWrapper(() => _client.Files.CreateFolderV2Async(path).WaitFor());
			}
			catch (Exception exception)
			{
				throw ErrorHandling.CreateException($"Could not create directory '{path}'.", exception);
			}

			// The folder is read back to obtain its created and modified times; Load throws if
			// that lookup fails.
			var loaded = Load(path);
			var da = DropboxItem.CreateDirectory(path, loaded.Created, loaded.Modified);

			return da;
		}

		public IEnumerable<DropboxItem> GetChildren(string path)
		{
			var result = RefreshAccessTokenWrapper(() => _client.Files.ListFolderAsync(RemoveHost(path)).WaitFor());
			var entries = new List<Metadata>(result.Entries);

			// Results are paged, so the cursor is followed until Dropbox reports no more entries.
			while (result.HasMore)
			{
				var cursor = result.Cursor;
				result = RefreshAccessTokenWrapper(() => _client.Files.ListFolderContinueAsync(cursor).WaitFor());
				entries.AddRange(result.Entries);
			}

			// Drops any entry whose lower-cased path equals the requested path, ignoring case.
			return entries
			             .Where(child => !child.PathLower.Equals(path, StringComparison.CurrentCultureIgnoreCase))
			             .Select(child => child.IsFolder ? new DropboxItem(child.AsFolder) : new DropboxItem(child.AsFile))
			             .ToList();
		}

		public void DeleteDirectory(string path) => RefreshAccessTokenWrapper(() => _client.Files.DeleteV2Async(RemoveHost(path)).WaitFor());

		public void DeleteFile(string path) => RefreshAccessTokenWrapper(() => _client.Files.DeleteV2Async(RemoveHost(path)).WaitFor());

		public bool TryLoad(string path, out DropboxItem dropboxItem)
		{
			path = RemoveHost(path);

			// The root has no metadata to fetch, so a folder item with an empty path is built
			// instead.
			if (string.IsNullOrEmpty(path) || path == "/")
			{
				dropboxItem = new DropboxItem("", 0L, true);
				return true;
			}

			try
			{
				var Result = RefreshAccessTokenWrapper(() => _client.Files.GetMetadataAsync(path, true).WaitFor());
				dropboxItem = Result.IsFolder ? new DropboxItem(Result.AsFolder) : new DropboxItem(Result.AsFile);
			}
			catch (Exception)
			{
				dropboxItem = null;
				return false;
			}

			return true;
		}

		/// <summary>
		/// Retries only once, and only for an expired access token; a second failure propagates,
		/// and other auth errors are rethrown. The whole action runs again.
		/// </summary>
		private TResult RefreshAccessTokenWrapper<TResult>(Func<TResult> action)
		{
			TResult result;

			try
			{
				result = action();
			}
			catch (AuthException ex)
			{
				if (ex.ErrorResponse.IsExpiredAccessToken)
				{
					EnsureAuthenticatedDropBoxClient(true);
					result = action();
				}
				else
				{
					throw;
				}
			}

			return result;
		}

		/// <summary>
		/// With justRefreshToken set, only the existing client's token is refreshed; otherwise a
		/// new client is built with a 20-minute HTTP timeout and its token is refreshed straight
		/// away.
		/// </summary>
		private void EnsureAuthenticatedDropBoxClient(bool justRefreshToken = false)
		{
			if (justRefreshToken)
			{
				_client.RefreshAccessToken().WaitFor();
			}
			else
			{
				var httpClient = new HttpClient {Timeout = TimeSpan.FromMinutes(20.0d)};
				var dropboxClientConfig = new DropboxClientConfig("CloudConnector")
				{
					HttpClient = httpClient
				};

				_client = new Dropbox.Api.DropboxClient(_dropBoxCredentials.AccessToken,
				                                        _dropBoxCredentials.RefreshToken,
				                                        _dropBoxCredentials.ClientId,
				                                        _dropBoxCredentials.ClientSecret,
				                                        dropboxClientConfig);

				_client.RefreshAccessToken().WaitFor();
			}
		}

		private DropboxItem Load(string path)
		{
			if (!TryLoad(path, out var dropboxItem))
			{
				var Message = $"Could not find '{path}'!";
				throw ErrorHandling.CreateException(Message);
			}

			return dropboxItem;
		}

		private static string RemoveHost(string path)
		{
			var url = new Uri(path, UriKind.RelativeOrAbsolute);
			return url.IsAbsoluteUri ? url.LocalPath : path;
		}
	}
}
