/*
 * Represents one local file or folder. Its kind is fixed at construction, so every member branches
 * on the folder flag to pick a Directory or File call instead of probing the disk. Listing a
 * folder builds a new element for each entry, sharing the same root and child retrieval setting.
 * For a missing path, the timestamp getters return null and the setters do nothing. Writing
 * creates a folder, or creates any missing parent folders and then overwrites the file from a
 * stream.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Principal;
using Syrilix.CloudConnector.Common;

namespace Syrilix.FileSystem
{
    /// <summary>
    /// A file or folder on a local drive, read and written through System.IO.
    /// </summary>
    public class LocalElement : ElementBase
    {
        /// <summary>
        /// Kept so that children built in GetChildren get the same setting that was passed to the
        /// base.
        /// </summary>
        private readonly ChildRetrieval _childRetrieval;
        /// <summary>
        /// Set by the caller, not read from disk, so an element can name a path that does not exist
        /// yet and WriteInternal can create it later.
        /// </summary>
        private readonly bool _isFolder;

        public LocalElement(string rootPath, string absolutePath, bool isFolder, ChildRetrieval childRetrieval)
            : base(rootPath, absolutePath, Path.DirectorySeparatorChar, childRetrieval)
        {
            _isFolder = isFolder;
            _childRetrieval = childRetrieval;
        }

        public override bool IsFolder => _isFolder;

        /// <summary>
        /// Checks only the matching kind, so a folder element at a path that holds a file reports
        /// false.
        /// </summary>
        public override bool Exists => _isFolder ? Directory.Exists(AbsolutePath) : File.Exists(AbsolutePath);

        protected override IEnumerable<IElement> GetChildren(bool includeHidden)
        {
            if (!_isFolder)
            {
                return new IElement[0];
            }

            // ToList runs the listing at once, so a missing folder throws here rather than later.
            // Ordinal sorting is case-sensitive and stable across cultures: "B.txt" comes before
            // "a.txt" because uppercase letters have lower code points. Each child's kind comes
            // from whether its info is a DirectoryInfo.
            return new DirectoryInfo(AbsolutePath)
                .GetFileSystemInfos()
                .Where(x => includeHidden || (x.Attributes & FileAttributes.Hidden) == 0)
                .OrderBy(x => x.Name, StringComparer.Ordinal)
                .Select(x => (IElement)new LocalElement(Root, x.FullName, x is DirectoryInfo, _childRetrieval))
                .ToList();
        }

        /// <summary>
        /// The size is read once, when the stream source is created.
        /// </summary>
        public override IStreamSource CreateStreamSource() => new FileReference(AbsolutePath, _isFolder, GetSize());

        /// <summary>
        /// Returns 0 for folders and for files that do not exist.
        /// </summary>
        protected override long GetSize() => !_isFolder && File.Exists(AbsolutePath) ? new FileInfo(AbsolutePath).Length : 0L;

        /// <summary>
        /// Because a missing path is ignored, times must be set after the element has been written,
        /// or they are silently lost.
        /// </summary>
        protected override void SetCreated(DateTime? value)
        {
            if (value == null || !Exists)
            {
                return;
            }

            if (_isFolder)
                Directory.SetCreationTime(AbsolutePath, value.Value);
            else
                File.SetCreationTime(AbsolutePath, value.Value);
        }

        protected override DateTime? GetCreated()
        {
            if (!Exists)
            {
                return null;
            }

            return _isFolder ? Directory.GetCreationTime(AbsolutePath) : File.GetCreationTime(AbsolutePath);
        }

        protected override void SetModified(DateTime? value)
        {
            if (value == null || !Exists)
            {
                return;
            }

            if (_isFolder)
                Directory.SetLastWriteTime(AbsolutePath, value.Value);
            else
                File.SetLastWriteTime(AbsolutePath, value.Value);
        }

        protected override DateTime? GetModified()
        {
            if (!Exists)
            {
                return null;
            }

            return _isFolder ? Directory.GetLastWriteTime(AbsolutePath) : File.GetLastWriteTime(AbsolutePath);
        }

        protected override DateTime? GetLastAccessTime()
        {
            if (!Exists)
            {
                return null;
            }

            return _isFolder ? Directory.GetLastAccessTime(AbsolutePath) : File.GetLastAccessTime(AbsolutePath);
        }

        protected override string GetOwner()
        {
            try
            {
                var security = _isFolder ? (System.Security.AccessControl.FileSystemSecurity)Directory.GetAccessControl(AbsolutePath) : File.GetAccessControl(AbsolutePath);
                // Reports the owner as an account name, or an empty string when there is none.
                return security.GetOwner(typeof(NTAccount))?.Value ?? string.Empty;
            }
            catch (Exception exception) when (exception is PlatformNotSupportedException || exception is NotImplementedException || exception is IdentityNotMappedException || exception is UnauthorizedAccessException)
            {
                // Platforms without Windows access control lists have no owner to report.
                return string.Empty;
            }
        }

        /// <summary>
        /// File.GetAttributes also works for folders, giving flag names such as "Hidden,
        /// Directory".
        /// </summary>
        protected override string GetAttributes() => Exists ? File.GetAttributes(AbsolutePath).ToString() : string.Empty;

        protected override void DeleteInternal()
        {
            // The recursive delete also removes everything inside the folder.
            if (_isFolder)
                Directory.Delete(AbsolutePath, true);
            else
                File.Delete(AbsolutePath);
        }

        protected override void WriteInternal(Stream stream)
        {
            if (_isFolder)
            {
                Directory.CreateDirectory(AbsolutePath);
                return;
            }

            // GetDirectoryName gives null for a root path, so only a real parent is created.
            var directory = Path.GetDirectoryName(AbsolutePath);
            if (!string.IsNullOrEmpty(directory))
            {
                Directory.CreateDirectory(directory);
            }

            // FileMode.Create truncates an existing file. The source stream is copied from its
            // current position and is not disposed here.
            using (var file = new FileStream(AbsolutePath, FileMode.Create, FileAccess.Write))
            {
                stream.CopyTo(file);
            }
        }
    }
}
