/*
 * Resolves relative paths against a normalized root and looks each one up with the client. A path
 * that is found becomes an existing element, and one of the wrong kind throws. A missing path
 * becomes a placeholder built from the path, marked as a folder only when GetDirectory was called
 * and as not existing, so its first write creates it.
 */
using Syrilix.Common;

namespace Syrilix.FileSystem
{
    /// <summary>
    /// A folder on Google Drive; relative paths are resolved below the root path ("" is the drive's
    /// root). A missing path yields an element that is created on its first write.
    /// </summary>
    public class GoogleDriveFileSystem : FileSystem
    {
        private readonly GoogleDriveClient _client;
        private readonly string _rootPath;
        private readonly ChildRetrieval _childRetrieval;

        public GoogleDriveFileSystem(GoogleDriveClient client, string rootPath, ChildRetrieval childRetrieval, bool includeFolders, bool recursive)
            : base(rootPath, includeFolders, recursive)
        {
            _client = client;
            // Normalizes the root to one leading slash and no trailing slash: "Docs\Work\" becomes
            // "/Docs/Work", and null or "" becomes "/".
            _rootPath = "/" + (rootPath ?? string.Empty).Replace('\\', '/').Trim('/');
            _childRetrieval = childRetrieval;
        }

        /// <summary>
        /// Matches GoogleDriveElement, which reads its created time but ignores values written to
        /// it.
        /// </summary>
        public override FieldAvailability GetCreatedAvailability() => FieldAvailability.ReadOnly;

        public override IElement GetFile(string relativePath)
        {
            var fullPath = Combine(relativePath);
            if (!_client.TryLoad(fullPath, out var item))
            {
                // Placeholder for a missing file: it has no children and a write uploads it.
                return new GoogleDriveElement(_client, _rootPath, new GoogleDriveItem(fullPath, 0, false, null, null), false, _childRetrieval);
            }

            if (item.IsDirectory)
            {
                // An existing folder at a file path is an error rather than an empty element.
                throw ErrorHandling.CreateException($"Could not read file '{fullPath}', since it is a directory!");
            }

            return new GoogleDriveElement(_client, _rootPath, item, true, _childRetrieval);
        }

        public override IElement GetDirectory(string relativePath)
        {
            var fullPath = Combine(relativePath);
            if (!_client.TryLoad(fullPath, out var item))
            {
                return new GoogleDriveElement(_client, _rootPath, new GoogleDriveItem(fullPath, 0, true, null, null), false, _childRetrieval);
            }

            if (!item.IsDirectory)
            {
                // An existing file at a folder path is likewise an error.
                throw ErrorHandling.CreateException($"Could not read directory '{fullPath}', since it is a file!");
            }

            return new GoogleDriveElement(_client, _rootPath, item, true, _childRetrieval);
        }

        private string Combine(string relativePath)
        {
            relativePath = (relativePath ?? string.Empty).Replace('\\', '/').Trim('/');
            // TrimEnd keeps the drive root from doubling its slash: "/" with "a/b" gives "/a/b",
            // and "/Docs" with "\x.txt" gives "/Docs/x.txt".
            return relativePath.Length == 0 ? _rootPath : _rootPath.TrimEnd('/') + "/" + relativePath;
        }
    }
}
