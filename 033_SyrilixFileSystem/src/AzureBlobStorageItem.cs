/*
 * Immutable description of a blob or folder: path, size, directory flag and optional service
 * timestamps. CreateDirectory and the short CreateFile give size 0 and no dates; the longer
 * CreateFile keeps the values read from the service.
 */
using System;

namespace Syrilix.FileSystem
{
    public class AzureBlobStorageItem
    {
        public DateTime? Modified { get; }
        public DateTime? Created { get; }

        /// <summary>
        /// The short form leaves both dates null.
        /// </summary>
        public AzureBlobStorageItem(string path, long size, bool isDirectory) : this(path, size, isDirectory, null, null) { }

        public AzureBlobStorageItem(string path, long size, bool isDirectory, DateTime? created, DateTime? lastModified)
        {
            Path = path;
            Size = size;
            IsDirectory = isDirectory;
            Created = created;
            Modified = lastModified;
        }

        public long Size { get; }
        public bool IsDirectory { get; }
        public string Path { get; }

        public static AzureBlobStorageItem CreateFile(string path)
        {
            return new AzureBlobStorageItem(path, 0, false);
        }

        public static AzureBlobStorageItem CreateFile(string path, long size, DateTime? created, DateTime? lastModified)
        {
            return new AzureBlobStorageItem(path, size, false, created, lastModified);
        }

        public static AzureBlobStorageItem CreateDirectory(string path)
        {
            return new AzureBlobStorageItem(path, 0, true);
        }
    }
}
