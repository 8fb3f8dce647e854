/*
 * Resolves relative paths against a root inside the blob container and returns directory or file
 * elements for them. Each lookup combines root and relative path and asks the client whether a
 * blob exists there. It then either wraps the loaded item or builds an element from the path
 * alone; that element starts as not existing. Created and modified dates are reported read-only
 * because the element setters ignore them.
 */
namespace Syrilix.FileSystem
{
    public class AzureBlobStorageFileSystem : FileSystem
    {
        private readonly AzureBlobStorageClient _client;
        private readonly string _rootPath;
        private readonly ChildRetrieval _childRetrieval;
        private readonly Common.PathUtility _pathUtility = new Common.PathUtility(false, false, false, true, '/');

        public AzureBlobStorageFileSystem(AzureBlobStorageClient client, string rootPath, ChildRetrieval childRetrieval, bool includeFolders, bool recursive)
            : base(rootPath, includeFolders, recursive)
        {
            _client = client;
            _rootPath = rootPath;
            _childRetrieval = childRetrieval;
        }

        public override FieldAvailability GetCreatedAvailability()
        {
            return FieldAvailability.ReadOnly;
        }

        public override FieldAvailability GetLastChangedAvailability()
        {
            return FieldAvailability.ReadOnly;
        }

        public override IElement GetDirectory(string relativePath)
        {
            var fullPath = _pathUtility.Combine(_rootPath, relativePath);
            // Folders are not blobs, so this branch gives a directory only for an empty or "/"
            // path; a path that names a blob throws.
            if (_client.TryLoad(fullPath, out var blobStorageItem))
            {
                if (!blobStorageItem.IsDirectory)
                    throw Common.ErrorHandling.CreateException($"Could not read directory '{fullPath}', since it is a file!");
                return new AzureBlobStorageDirectory(_client, _rootPath, blobStorageItem, _childRetrieval);
            }

            // Not found: the element reports Exists false, but its children can still be listed by
            // prefix.
            return new AzureBlobStorageDirectory(_client, _rootPath, fullPath, _childRetrieval);
        }

        public override IElement GetFile(string relativePath)
        {
            var fullPath = _pathUtility.Combine(_rootPath, relativePath);
            if (_client.TryLoad(fullPath, out var blobStorageItem))
            {
                if (blobStorageItem.IsDirectory)
                    throw Common.ErrorHandling.CreateException($"Could not read file '{fullPath}', since it is a directory!");
                return new AzureBlobStorageFile(_client, _rootPath, blobStorageItem);
            }

            // Not found: a file element that does not exist yet; writing to it uploads without
            // overwrite.
            return new AzureBlobStorageFile(_client, _rootPath, fullPath);
        }
    }
}
