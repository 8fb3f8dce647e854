/*
 * Immutable metadata of a Dropbox entry: path, size, directory flag and optional created and
 * modified dates. It is built either from API metadata or from a bare path.
 */
using System;

namespace Syrilix.FileSystem
{
    public class DropboxItem
    {
        /// <summary>
        /// File metadata supplies the server-modified time for both Created and Modified, and its
        /// size is converted to long.
        /// </summary>
        public DropboxItem(Dropbox.Api.Files.FileMetadata fileMetadata) : this(fileMetadata.PathDisplay, Convert.ToInt64(fileMetadata.Size), fileMetadata.IsFolder, fileMetadata.ServerModified, fileMetadata.ServerModified)
        {
        }

        /// <summary>
        /// Generic metadata gives size 0 and no dates.
        /// </summary>
        public DropboxItem(Dropbox.Api.Files.Metadata folderMetadata) : this(folderMetadata.PathDisplay, 0, folderMetadata.IsFolder)
        {
        }

        public DropboxItem(string path, long size, bool isDirectory) : this(path, size, isDirectory, null, null)
        {
        }

        public DropboxItem(string path, long size, bool isDirectory, DateTime? created, DateTime? lastModified)
        {
            Path = path;

            Size = size;

            IsDirectory = isDirectory;

            Created = created;

            Modified = lastModified;
        }

        public string Path { get; }

        public long Size { get; }

        public bool IsDirectory { get; }

        public DateTime? Modified { get; }

        public DateTime? Created { get; }

        /// <summary>
        /// Path-only factories always use size 0.
        /// </summary>
        public static DropboxItem CreateFile(string path)
        {
            return new DropboxItem(path, 0, false);
        }

        public static DropboxItem CreateDirectory(string path, DateTime? created, DateTime? lastModified)
        {
            return new DropboxItem(path, 0, true, created, lastModified);
        }

        public static DropboxItem CreateDirectory(string path)
        {
            return new DropboxItem(path, 0, true);
        }
    }
}
