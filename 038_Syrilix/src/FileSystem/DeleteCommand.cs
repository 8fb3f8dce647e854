/*
 * Deletes the file or folder behind a row removed from the table.
 */
using Syrilix.Data;
using Syrilix.Diagnostics;
using System.IO;

namespace Syrilix.FileSystem
{
    class DeleteCommand : FileSystemCommand
    {
        public DeleteCommand(string rootDirectory) : base(rootDirectory)
        {
        }

        /// <summary>
        /// A file already gone counts as done; one changed outside the sync is skipped unless force
        /// overwrite is on, while folders are deleted without that check.
        /// </summary>
        protected override void HandleFile()
        {
            if (!File.Exists(FullPath))
            {
                return;
            }

            if (!CrudParameters.IsForceOverwriteEnabled() && HasFileBeenChangedExternally)
            {
                SkipFileBecauseFileChangedExternally();
                return;
            }

            DeleteFile();
        }

        protected override void HandleFolder()
        {
            Logger.Write(Syrilix.Diagnostics.LoggingLevel.Information, "Deleting folder \"{0}\".", FullPath);
            FileSystemElement.DeleteFolder(FullPath);
        }
    }
}
