/*
 * Dropbox file system rooted at the empty path, which resolves paths to file or directory elements
 * through TryLoad. Created and modified times are reported as read-only.
 */
namespace Syrilix.FileSystem
{
	public class DropboxFileSystem : FileSystem
	{
		private readonly ChildRetrieval _childRetrieval;
		private readonly DropboxClient _client;

		public DropboxFileSystem(DropboxClient client, ChildRetrieval childRetrieval, bool includeFolders, bool recursive)
			: base("", includeFolders, recursive)
		{
			_client = client;
			_childRetrieval = childRetrieval;
		}

		public override FieldAvailability GetCreatedAvailability() => FieldAvailability.ReadOnly;

		public override FieldAvailability GetLastChangedAvailability() => FieldAvailability.ReadOnly;

		public override IElement GetFile(string relativePath)
		{
			// A path that does not exist yet still yields a file element bound to that path, so it
			// can be written later. An existing directory at the path is an error.
			if (!_client.TryLoad(relativePath, out var dropboxItem))
			{
				return new DropboxFile(_client, "", relativePath);
			}

			if (dropboxItem.IsDirectory)
			{
				var ex = Syrilix.Common.ErrorHandling.CreateException($"Could not read file '{relativePath}', since it is a directory!");
				throw ex;
			}

			return new DropboxFile(_client, "", dropboxItem);
		}

		public override IElement GetDirectory(string relativePath)
		{
			// Mirrors GetFile: a missing path gives an unloaded directory element, and an existing
			// file is rejected.
			if (!_client.TryLoad(relativePath, out var dropboxItem))
			{
				return new DropboxDirectory(_client, "", relativePath, _childRetrieval);
			}

			if (!dropboxItem.IsDirectory)
			{
				var ex = Syrilix.Common.ErrorHandling.CreateException($"Could not read directory '{relativePath}', since it is a file!");
				throw ex;
			}

			return new DropboxDirectory(_client, "", dropboxItem, _childRetrieval);
		}
	}
}
