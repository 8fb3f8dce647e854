/*
 * Maps relative paths below a root folder to local elements. The only check is that the path is
 * not of the other kind: a directory request fails if a file sits there, and a file request fails
 * if a folder sits there. A path that does not exist still yields an element.
 */
using System.IO;
using Syrilix.Common;

namespace Syrilix.FileSystem
{
    /// <summary>
    /// A folder on a local or mounted drive. Relative paths are resolved below the root path.
    /// </summary>
    public class LocalFileSystem : FileSystem
    {
        private readonly string _rootPath;
        private readonly ChildRetrieval _childRetrieval;

        public LocalFileSystem(string rootPath, ChildRetrieval childRetrieval, bool includeFolders, bool recursive)
            : base(rootPath, includeFolders, recursive)
        {
            _rootPath = rootPath;
            _childRetrieval = childRetrieval;
        }

        public override IElement GetDirectory(string relativePath)
        {
            var fullPath = GetFullPath(relativePath);
            if (File.Exists(fullPath))
            {
                throw ErrorHandling.CreateException($"Could not read directory '{fullPath}', since it is a file!");
            }

            return new LocalElement(_rootPath, fullPath, true, _childRetrieval);
        }

        public override IElement GetFile(string relativePath)
        {
            var fullPath = GetFullPath(relativePath);
            if (Directory.Exists(fullPath))
            {
                throw ErrorHandling.CreateException($"Could not read file '{fullPath}', since it is a directory!");
            }

            return new LocalElement(_rootPath, fullPath, false, _childRetrieval);
        }

        /// <summary>
        /// A null or empty path gives the root itself. Leading separators are stripped because
        /// Path.Combine returns a rooted second argument on its own. Without trimming,
        /// "/docs/a.txt" would drop the root; after trimming it becomes root plus "docs/a.txt".
        /// </summary>
        private string GetFullPath(string relativePath)
        {
            if (string.IsNullOrEmpty(relativePath))
            {
                return _rootPath;
            }

            return Path.Combine(_rootPath, relativePath.TrimStart('\\', '/'));
        }
    }
}
