/*
 * Applies an update from a changed row to a folder or file under the root directory. A file goes
 * through a sequence of checks in order. First comes content that is a reference already pointing
 * at the target or at the old path. Then comes a file gone from disk, then an external change,
 * with force-overwrite deciding whether to write anyway.
 */
namespace Syrilix.FileSystem
{
    using System.Data.Common;
    using System.IO;

    using Syrilix.Common;
    using Syrilix.Data.Constants;

    internal class UpdateCommand : FileSystemCommand
    {
        public UpdateCommand(string rootDirectory)
          : base(rootDirectory)
        {
        }

        protected override void HandleFolder()
        {
            var connection = (DataConnection)this.Connection;
            var directory = new Directory(this.FullPath, connection.IncludeDirectorySize);

            this.UpdateElement(directory);
        }

        protected override void HandleFile()
        {
            if (this.HandleSameFile())
            {
                return;
            }

            if (!System.IO.File.Exists(this.FullPath))
            {
                if (this.CrudParameters.IsForceOverwriteEnabled())
                {
                    this.CreateFile();
                    return;
                }

                this.SkipBecauseFileWasDeletedExternally();
                return;
            }

            if (this.HasFileBeenChangedExternally && !this.CrudParameters.IsForceOverwriteEnabled())
            {
                this.SkipFileBecauseFileChangedExternally();
                return;
            }

            this.UpdateFile();
        }

        private bool HandleSameFile()
        {
            // Only FileReference content can mean the bytes are already on disk; stream or other
            // content goes on to the normal update.
            if (!(this.CrudParameters.FileContent is FileReference fileReference))
            {
                return false;
            }

            if (PathUtility.AreEqual(fileReference.FileName, this.FullPath))
            {
                return true;
            }

            // Example: OldFilePath /a.txt with content referring to root\a.txt and FullPath
            // root\b.txt moves the file to b.txt and repoints the reference, a rename without
            // copying.
            var oldFilePath = PathUtility.Combine(this.RootDirectory, this.CrudParameters.OldFilePath);
            if (PathUtility.AreEqual(fileReference.FileName, oldFilePath))
            {
                System.IO.File.Move(oldFilePath, this.FullPath);
                fileReference.FileName = this.FullPath;
                return true;
            }

            return false;
        }
    }
}
