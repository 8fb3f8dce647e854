/*
 * Wraps a FileInfo as a file element: the size is the byte length, the root comes from the parent
 * folder, and deletion removes the single file. The path-only constructor builds its parent
 * Directory with size retrieval off.
 */
namespace Syrilix.FileSystem
{
    using System.IO;
    using System.Security.AccessControl;

    internal class File : FileSystemElementBase<FileInfo>
    {
        private readonly FileInfo _fileInfo;

        private readonly IFileSystemElement _parent;

        private string _extendedProperties;

        public File(FileInfo fileInfo, IFileSystemElement parent = null)
            : base(fileInfo, parent)
        {
            this._fileInfo = fileInfo;
            this._parent = parent;
        }

        public File(string path)
           : base(new FileInfo(path), new Directory(new FileInfo(path).DirectoryName, false))
        {
            this._fileInfo = new FileInfo(path);
            this._parent = new Directory(this._fileInfo.DirectoryName, false);
        }

        public override bool IsFolder
        {
            get { return false; }
        }

        public override long Size
        {
            get
            {
                // FileInfo.Length throws FileNotFoundException when the file does not exist.
                return this._fileInfo.Length;
            }
        }

        protected override string GetRootInternal()
        {
            // The root is taken from the parent element, so a File must have a parent before Root
            // is read.
            return this._parent.Root;
        }

        protected override void DeleteInternal()
        {
            this._fileInfo.Delete();
        }

        protected override FileSystemSecurity GetAccessControl()
        {
            return this._fileInfo.GetAccessControl();
        }
    }
}
