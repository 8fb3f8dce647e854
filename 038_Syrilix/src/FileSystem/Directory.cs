/*
 * Wraps a DirectoryInfo as a folder element for the file system provider. Building one from a path
 * or a DirectoryInfo creates the parent chain recursively, one Directory per ancestor up to the
 * drive root, where Parent is null. Children are listed once and cached, and a listing failure is
 * recorded in AccessError instead of being thrown.
 */
namespace Syrilix.FileSystem
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Security.AccessControl;

    using Syrilix.Common;

    internal class Directory : FileSystemElementBase<DirectoryInfo>
    {
        private readonly bool _retrieveSize;

        private readonly DirectoryInfo _directoryInfo;

        private IEnumerable<FileSystemInfo> _files;

        private string _extendedProperties;

        private IEnumerable<IFileSystemElement> _children;

        public Directory(string path, bool retrieveSize)
            : this(new DirectoryInfo(path), retrieveSize)
        {
        }

        public Directory(DirectoryInfo directoryInfo, bool retrieveSize)
            : this(directoryInfo, retrieveSize, directoryInfo.Parent != null ? new Directory(directoryInfo.Parent.FullName, retrieveSize) : null)
        {
        }

        public Directory(DirectoryInfo directoryInfo, bool retrieveSize, IFileSystemElement parent)
            : base(directoryInfo, parent)
        {
            this._directoryInfo = directoryInfo;
            this._retrieveSize = retrieveSize;
        }

        public override long Size
        {
            get
            {
                if (!this._retrieveSize)
                {
                    return 0;
                }

                // When enabled, the size is the sum of the Size of all children returned for the *
                // pattern; otherwise 0 is reported without touching the disk.
                return this.GetChildren(IncludedElements.All, "*").Sum(x => x.Size);
            }
        }

        public override bool IsFolder
        {
            get { return true; }
        }

        protected override string GetRootInternal()
        {
            return this._directoryInfo.Root.FullName;
        }

        protected override void DeleteInternal()
        {
            // Passing true deletes the folder together with everything in it.
            this._directoryInfo.Delete(true);
        }

        protected override FileSystemSecurity GetAccessControl()
        {
            return this._directoryInfo.GetAccessControl();
        }

        protected override bool RetrieveSize
        {
            get { return this._retrieveSize; }
        }

        protected override IEnumerable<FileSystemInfo> GetChildren()
        {
            if (this._files != null)
            {
                return this._files;
            }

            try
            {
                // The result is cached in _files, so later calls do not see entries added or
                // removed afterwards.
                this._files = this._directoryInfo.GetFileSystemInfos();
            }
            catch (Exception exception)
            {
                // Any failure, such as denied access, is stored and an empty array is cached, so
                // the folder reads as empty and the listing is not retried.
                this.AccessError = new ChildrenAccessException(exception);
                this._files      = new FileSystemInfo[0];
            }

            return this._files;
        }
    }
}
