/*
 * Maps slash-separated paths onto Box items and performs reads, uploads, timestamp edits and
 * deletes through the Box SDK client, waiting on each call with WaitFor. A path is resolved one
 * segment at a time from the root folder: each parent's children are listed page by page and names
 * are matched case-insensitively. Items that are listed or loaded are stored in a path-keyed
 * cache, so later lookups of paths already seen skip the network. When the SDK re-authenticates,
 * the new tokens go to the save callback so they can be persisted.
 */
using Box.V2;
using Box.V2.Auth;
using Box.V2.Config;
using Box.V2.Managers;
using Box.V2.Models;
using Box.V2.Utility;
using Syrilix.CloudConnector.Common;
using Syrilix.Common;
using Syrilix.Data.Synchronization.Common;
using Syrilix.Diagnostics;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Syrilix.FileSystem
{
	public class BoxClient : IDisposable
	{
		private static readonly TimeSpan CACHE_EXPIRATION = TimeSpan.MaxValue;
		private readonly ChildRetrieval _childRetrieval;
		private const int MAX_CACHED_ITEMS = 5000;
		private const string ROOT_FOLDER_ID = "0";
		private const int PAGE_SIZE = 1000;
		private const int MB = 1048576;
		/// <summary>
		/// 20971520 bytes is 20 × 1048576, i.e. 20 MiB. Streams shorter than this are uploaded in
		/// one request, and the rest go through a chunked upload session.
		/// </summary>
		private const int MAX_DIRECT_UPLOAD_SIZE = 20971520;
		private readonly PathUtility _pathUtility = PathUtility.Url;
		/// <summary>
		/// Fields requested for each item. GetPath builds paths from path_collection, and
		/// BoxReference reads size as its Length.
		/// </summary>
		private static readonly string[] DEFAULT_FIELDS = { "name", "created_at", "modified_at", "content_created_at", "content_modified_at", "size", "extension", "path_collection" };
		private readonly Box.V2.BoxClient _client;
		private readonly Cache<string, BoxItem> _itemCache;
		private readonly OAuthData _oAuthData;
		private readonly Action<OAuthData> _saveOAuthData;

		public BoxClient(OAuthData oAuthData, Action<OAuthData> saveOAuthData, ChildRetrieval childRetrieval)
		{
			_childRetrieval = childRetrieval;
			_oAuthData = oAuthData;
			_saveOAuthData = saveOAuthData;
			_client = CreateClient(oAuthData);
			// The handler passes refreshed tokens on to the save callback, and Dispose removes it
			// again.
			_client.Auth.SessionAuthenticated += AuthOnSessionAuthenticated;
			// Load is the cache's loader, so a cache lookup for an unknown path is resolved
			// through TryLoad.
			_itemCache = new Cache<string, BoxItem>(Load, CACHE_EXPIRATION, MAX_CACHED_ITEMS);
		}

		private static Box.V2.BoxClient CreateClient(OAuthData oAuthData)
		{
			IBoxConfig config = new BoxConfigBuilder(oAuthData.ClientId, oAuthData.ClientSecret).Build();
			OAuthSession session = new OAuthSession(oAuthData.AccessToken, oAuthData.RefreshToken, 0, "bearer");
			return new Box.V2.BoxClient(config, session);
		}

		/// <summary>
		/// A cached path returns at once and the root is fetched by its id. Otherwise the parent is
		/// resolved first and the leaf is searched among its children. For "a/b/c.txt" this
		/// resolves "a", then "a/b", then looks for "c.txt" there. A missing segment at any level
		/// gives false with item null.
		/// </summary>
		public bool TryLoad(string path, out BoxItem item)
		{
			path = _pathUtility.Format(path);
			if (_itemCache.Contains(path))
			{
				item = _itemCache.Get(path);
				return true;
			}
			Logger.Write(LoggingLevel.Info, "Loading file or folder '" + path + "'");
			if (_pathUtility.IsRootOrEmpty(path))
			{
				item = LoadFolder(ROOT_FOLDER_ID);
				return true;
			}
			if (TryLoad(_pathUtility.RemoveLastSegment(path), out BoxItem parent).IsFalse())
			{
				item = null;
				return false;
			}
			string childName = _pathUtility.GetLeafName(path);
			BoxItem child = FindChildItem(parent.Id, childName);
			if (child == null)
			{
				item = null;
				return false;
			}
			item = child;
			return true;
		}

		public IEnumerable<IElement> GetChildren(BoxItem parent)
		{
			List<IElement> list = new List<IElement>();
			// The offsets step by PAGE_SIZE. For 2500 children they are 0, 1000 and 2000, and the
			// 500-item last page ends the loop. Exactly 1000 children need one more request, which
			// returns an empty page.
			for (int offset = 0;; offset += PAGE_SIZE)
			{
				BoxCollection<BoxItem> items = _client.FoldersManager.GetFolderItemsAsync(parent.Id, PAGE_SIZE, offset, DEFAULT_FIELDS).WaitFor();
				foreach (BoxItem item in items.Entries)
				{
					// Each child is cached by its path, so a later TryLoad for these paths does
					// not list the folder again.
					_itemCache.Set(item.GetPath(), item);
				}
				list.AddRange(items.Entries.Select(x => (IElement)new BoxElement(this, x, x.GetItemType() == BoxType.Folder, _childRetrieval)));

				if (items.Entries.Count < PAGE_SIZE) return list;
			}
		}

		public Stream Download(BoxItem file)
		{
			return _client.FilesManager.DownloadAsync(file.Id).WaitFor();
		}

		/// <summary>
		/// Only files are changed, through the content-created date. For any other item type the
		/// call does nothing.
		/// </summary>
		public void SetCreated(BoxItem item, DateTime value)
		{
			if (item.GetItemType() == BoxType.File)
			{
				BoxFileRequest request = new BoxFileRequest
				{
					Id = item.Id,
					ContentCreatedAt = value
				};
				BoxFile response = _client.FilesManager.UpdateInformationAsync(request).WaitFor();
			}
		}

		/// <summary>
		/// Same rule as SetCreated, applied to the content-modified date.
		/// </summary>
		public void SetModified(BoxItem item, DateTime value)
		{
			if (item.GetItemType() == BoxType.File)
			{
				BoxFileRequest request = new BoxFileRequest
				{
					Id = item.Id,
					ContentModifiedAt = value
				};
				BoxFile response = _client.FilesManager.UpdateInformationAsync(request).WaitFor();
			}
		}

		/// <summary>
		/// The delete call is chosen by item type, and an item of any other type is not deleted.
		/// </summary>
		public void Delete(BoxItem item)
		{
			if (item.GetItemType() == BoxType.File)
			{
				_client.FilesManager.DeleteAsync(item.Id).WaitFor();
			}
			if (item.GetItemType() == BoxType.Folder)
			{
				_client.FoldersManager.DeleteAsync(item.Id).WaitFor();
			}
		}

		public BoxItem UpdateFile(BoxItem file, Stream stream)
		{
			BoxItem newFile;
			// The comparison is strict, so a stream of exactly 20971520 bytes goes through the
			// session. Reading Length needs a stream that reports its length.
			if (stream.Length < MAX_DIRECT_UPLOAD_SIZE)
			{
				newFile = _client.FilesManager.UploadNewVersionAsync(file.Name, file.Id, stream).WaitFor();
			}
			else
			{
				Progress<BoxProgress> progress =
					new Progress<BoxProgress>(val => Logger.Write(LoggingLevel.Verbose, $"Uploaded {val.progress}% of {file.GetPath()}'"));
				newFile = _client.FilesManager.UploadNewVersionUsingSessionAsync(stream, file.Id, progress: progress).WaitFor();
			}
			// The new version is cached under its path, so the next lookup sees the updated item.
			_itemCache.Set(newFile.GetPath(), newFile);
			Logger.Write(LoggingLevel.Information, "File '" + newFile.GetPath() + "' updated");
			return newFile;
		}

		public BoxItem CreateFile(string path, Stream stream)
		{
			// EnsureFolder creates any missing parent folders before the file is uploaded into the
			// last one.
			BoxItem folder = EnsureFolder(_pathUtility.RemoveLastSegment(path));
			string fileName = _pathUtility.GetLeafName(path);
			BoxFileRequest request = new BoxFileRequest
			{
				Name = fileName,
				Parent = new BoxFolderRequest
				{
					Id = folder.Id
				}
			};
			BoxItem newFile;
			if (stream.Length < MAX_DIRECT_UPLOAD_SIZE)
			{
				newFile = _client.FilesManager.UploadAsync(request, stream).WaitFor();
			}
			else
			{
				Progress<BoxProgress> progress =
					new Progress<BoxProgress>(val => Logger.Write(LoggingLevel.Verbose, $"Uploaded {val.progress}% of '{path}'"));
				newFile = _client.FilesManager.UploadUsingSessionAsync(stream, fileName, folder.Id, progress: progress).WaitFor();
			}
			_itemCache.Set(newFile.GetPath(), newFile);
			Logger.Write(LoggingLevel.Information, "File '" + newFile.GetPath() + "' created");
			return newFile;
		}

		public BoxItem CreateDirectory(string path)
		{
			return EnsureFolder(path);
		}

		/// <summary>
		/// Used as the cache's loader. It turns a failed resolution into FileNotFoundException
		/// instead of a null result.
		/// </summary>
		private BoxItem Load(string path)
		{
			if (TryLoad(path, out BoxItem item).IsFalse())
			{
				throw new FileNotFoundException("Could not find file or folder '" + path + "'!");
			}
			return item;
		}

		/// <summary>
		/// Works like TryLoad but creates what is missing. Parents are ensured first, so for
		/// "a/b/c" with only "a" present, "b" is created and then "c" inside it. An existing child
		/// with that name, matched ignoring case, is returned as is.
		/// </summary>
		private BoxItem EnsureFolder(string path)
		{
			path = _pathUtility.Format(path);
			if (_itemCache.Contains(path))
			{
				return _itemCache.Get(path);
			}
			if (_pathUtility.IsRootOrEmpty(path))
			{
				return LoadFolder(ROOT_FOLDER_ID);
			}
			string parentPath = _pathUtility.RemoveLastSegment(path);
			string name = _pathUtility.GetLeafName(path);
			BoxItem parent = EnsureFolder(parentPath);
			BoxItem item = FindChildItem(parent.Id, name);
			if (item != null)
			{
				return item;
			}
			BoxFolderRequest request = new BoxFolderRequest
			{
				Name = name,
				Parent = new BoxRequestEntity { Id = parent.Id }
			};
			item = _client.FoldersManager.CreateAsync(request).WaitFor();
			return item;
		}

		/// <summary>
		/// Every entry seen is cached. The method returns the first entry whose name matches
		/// ignoring case under the current culture. It stops at the first page with a match, or
		/// returns null at the first page shorter than PAGE_SIZE.
		/// </summary>
		private BoxItem FindChildItem(string parentId, string childName)
		{
			for (int offset = 0;; offset += PAGE_SIZE)
			{
				BoxCollection<BoxItem> items = _client.FoldersManager.GetFolderItemsAsync(parentId, PAGE_SIZE, offset, DEFAULT_FIELDS).WaitFor();
				foreach (BoxItem item in items.Entries)
				{
					_itemCache.Set(item.GetPath(), item);
				}
				BoxItem childByName = items
					.Entries
					.Find(x => x.Name.Equals(childName, StringComparison.CurrentCultureIgnoreCase));
				if (childByName != null) return childByName;
				if (items.Entries.Count < PAGE_SIZE) return null;
			}
		}

		private BoxItem LoadFolder(string id)
		{
			BoxFolder folder = _client.FoldersManager.GetInformationAsync(id, DEFAULT_FIELDS).WaitFor();
			_itemCache.Set(folder.GetPath(), folder);
			return folder;
		}

		private void AuthOnSessionAuthenticated(object sender, SessionAuthenticatedEventArgs e)
		{
			// The client id and secret are kept, and only the access and refresh tokens are taken
			// from the new session.
			OAuthData newData = new OAuthData(_oAuthData.ClientId, _oAuthData.ClientSecret, e.Session.AccessToken, e.Session.RefreshToken);
			_saveOAuthData(newData);
		}

		public void Dispose()
		{
			_client.Auth.SessionAuthenticated -= AuthOnSessionAuthenticated;
		}

	}
}
