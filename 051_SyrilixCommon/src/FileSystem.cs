/*
 * Gives file access confined to an absolute root folder: the public methods join the caller's
 * relative path onto the root before touching the disk, and found entries are turned back into
 * root-relative paths through MakeRelative. Exists reports false instead of throwing when the
 * root, the parent folder, a permission demand or a trial open fails. GetFilenames checks Exists
 * before it lists anything.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security;
using System.Security.Permissions;

namespace Syrilix.Common
{
    public class FileSystem : IFileSystem
    {
        private readonly string _rootPath;

        private static readonly PathUtility _pathUtility = PathUtility.FilePath;

        public FileSystem(string rootPath)
        {
            ErrorHandling.CheckForNull("rootPath", rootPath);

            // A relative root is refused so that the root never depends on the process's current
            // directory.
            if (!IsAbsolutePath(rootPath))
            {
                throw ErrorHandling.CreateException("Root path '{0}' needs to be absolute.", rootPath);
            }

            _rootPath = rootPath;
        }

        public Stream Create(string path)
        {
            path = _pathUtility.Combine(_rootPath, path);

            return File.Create(path);
        }

        public Stream Read(string path)
        {
            path = _pathUtility.Combine(_rootPath, path);

            return File.OpenRead(path);
        }

        public void Delete(string path)
        {
            path = _pathUtility.Combine(_rootPath, path);

            File.Delete(path);
        }

        public bool Exists(string path)
        {
            // The root is not joined in here; it is added only when parentInfo is built, and this
            // form is what the children's MakeRelative names are compared to below.
            path = _pathUtility.Combine(path);

            var directoryInfo = new DirectoryInfo(_rootPath);

            if (!directoryInfo.Exists)
            {
                return false;
            }

            // A failed permission demand on the root gives false rather than a SecurityException.
            if (!TryDemandReadPermission(_rootPath))
            {
                return false;
            }

            FileSystemInfo[] children;

            // Only the direct children of the path's parent are listed, so the lookup is one
            // directory read instead of a tree walk.
            var parentInfo = new DirectoryInfo(Path.GetDirectoryName(_pathUtility.Combine(_rootPath, path)));

            if (!parentInfo.Exists || !TryGetChildren(parentInfo, out children))
            {
                return false;
            }

            // Matching ignores case, and the children of the path's own parent folder are compared.
            var fileInfo = children.FirstOrDefault(x => MakeRelative(x.FullName).EqualsIgnoreCase(path));

            if (fileInfo == null)
            {
                return false;
            }

            if (!TryDemandReadPermission(fileInfo.FullName))
            {
                return false;
            }

            // A folder counts as existing once it is found and readable; a file must also open for
            // reading, so a locked or access-denied file gives false.
            return !(fileInfo is FileInfo) || TryOpenFile(fileInfo.FullName);
        }

        private static bool TryGetChildren(DirectoryInfo directoryInfo, out FileSystemInfo[] children)
        {
            // The out parameter must be set on the catch path too, so a failure returns false with
            // an empty array.
            children = new FileSystemInfo[0];

            try
            {
                children = directoryInfo.GetChildren();
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }

            return true;
        }

        public IEnumerable<string> GetFilenames(string folderPath)
        {
            if (!Exists(folderPath))
            {
                return new List<string>();
            }

            var folder = new DirectoryInfo(_pathUtility.Combine(_rootPath, folderPath));

            // GetFiles reads every subfolder at once, but Select is deferred, so each path is made
            // root-relative only as the caller enumerates.
            return folder.GetFiles("*", SearchOption.AllDirectories)
                         .Select(x => MakeRelative(x.FullName));
        }

        /// <summary>
        /// Code access security demand; the resulting SecurityException becomes false so that
        /// callers can treat the path as absent.
        /// </summary>
        private static bool TryDemandReadPermission(string path)
        {
            try
            {
                new FileIOPermission(FileIOPermissionAccess.Read, path).Demand();

                return true;
            }
            catch (SecurityException)
            {
                return false;
            }
        }

        /// <summary>
        /// Opens and closes the file at once just to prove read access; access denial and I/O
        /// failures are turned into false.
        /// </summary>
        private static bool TryOpenFile(string path)
        {
            try
            {
                using (File.OpenRead(path))
                {
                }

                return true;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
            catch (IOException)
            {
                return false;
            }
        }

        private string MakeRelative(string fullPath)
        {
            return _pathUtility.RemoveSubPathFromStart(_rootPath, fullPath);
        }

        private static bool IsAbsolutePath(string path)
        {
            // For example, "C:\data" has root "C:\" and passes, while "\data" is rooted but its
            // root is just the separator, so it is rejected.
            return !String.IsNullOrEmpty(path)

                && path.IndexOfAny(Path.GetInvalidPathChars().ToArray()) == -1
                && Path.IsPathRooted(path)
                && !Path.GetPathRoot(path).Equals(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal);
        }
    }
}
