/*
 * Applies an update row to the file system. Folders only get their dates updated. Files are first
 * checked for a rename, then for external deletion or change. A file is overwritten only when it
 * is unchanged or when force overwrite is enabled.
 */
using System.IO;
using Syrilix.Common;

namespace Syrilix.FileSystem
{
    public class UpdateCommand : FileSystemCommand
    {
        public UpdateCommand(FileSystem fileSystem)
            : base(fileSystem)
        { }

        protected override void HandleFolder()
        {
            UpdateDates();
        }

        protected override void HandleFile()
        {
            if (HandleFileRenamed())
            {
                UpdateDates();
                return;
            }

            // The target is gone: it is recreated only under force overwrite; otherwise the row is
            // skipped.
            if (!Element.Exists)
            {
                if (CrudParameters.IsForceOverwriteEnabled())
                    CreateFile();
                else
                    SkipBecauseFileWasDeletedExternally();
                return;
            }

            // An external change blocks the update unless force overwrite is set.
            if (HasFileBeenChangedExternally && !CrudParameters.IsForceOverwriteEnabled())
                SkipFileBecauseFileChangedExternally();
            else
                UpdateFile();
        }

        /// <summary>
        /// When the old and new paths differ, the old file's content is copied into Element and
        /// only then is the old file deleted, so a failed write leaves the original in place.
        /// </summary>
        private bool HandleFileRenamed()
        {
            PathUtility pathUtility = new PathUtility(false, false, true, '/', '\\');
            if (pathUtility.AreEqual(CrudParameters.FilePath, CrudParameters.OldFilePath))
                return false;

            IElement oldElement = GetFile(CrudParameters.OldFilePath);
            using (Stream stream = oldElement.CreateStreamSource().Open())
            {
                Element.Write(stream);
            }
            oldElement.Delete();
            return true;
        }
    }
}
