/*
 * Represents a Dropbox folder in the element tree. It creates the folder on write, deletes it on
 * delete, and lists its entries as child elements through the shared DropboxClient. Subfolders
 * become new DropboxDirectory instances with the same client, root and child settings, and files
 * become DropboxFile instances.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Syrilix.FileSystem
{
	public class DropboxDirectory : DropboxElementBase
	{
		private readonly DropboxClient _client;
		private readonly ChildRetrieval _childRetrieval;
		private readonly string _rootPath;
		private DropboxItem _dropboxItem;

		public DropboxDirectory(DropboxClient client, string rootPath, DropboxItem dropboxItem, ChildRetrieval childRetrieval)
			: base(client, rootPath, dropboxItem, childRetrieval)
		{
			_client = client;
			_rootPath = rootPath;
			_dropboxItem = dropboxItem;
			_childRetrieval = childRetrieval;
		}

		public DropboxDirectory(DropboxClient client, string rootPath, string fullPath, ChildRetrieval childRetrieval)
			: base(client, rootPath, fullPath, false, childRetrieval)
		{
			_client = client;
			_dropboxItem = DropboxItem.CreateDirectory(fullPath);
			_childRetrieval = childRetrieval;
		}

		public override bool IsFolder => true;

		protected override void DeleteInternal()
		{
			_client.DeleteDirectory(_dropboxItem.Path);
			SetExists(false);
		}

		/// <summary>
		/// The stream is ignored. An existing folder is left as it is; otherwise the folder is
		/// created and its metadata is reloaded into _dropboxItem before the base item is updated.
		/// </summary>
		protected override void WriteInternal(Stream stream)
		{
			if (Exists)
			{
				return;
			}

			_dropboxItem = _client.CreateDirectory(_dropboxItem.Path);
			SetExists(true);

			_client.TryLoad(_dropboxItem.Path, out _dropboxItem);
			UpdateItem(_dropboxItem);
		}

		protected override IEnumerable<IElement> GetChildren(bool includeHidden)
		{
			var children = _client.GetChildren(_dropboxItem.Path);
			return children.Select(CreateElement);
		}

		private DropboxElementBase CreateElement(DropboxItem dropboxItem)
		{
			return dropboxItem.IsDirectory
					   ? (DropboxElementBase) new DropboxDirectory(_client, _rootPath, dropboxItem, _childRetrieval)
					   : new DropboxFile(_client, _rootPath, dropboxItem);
		}
	}
}
