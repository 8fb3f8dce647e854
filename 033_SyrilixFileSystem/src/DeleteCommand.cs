/*
 * Deletes the element for one row. A file that no longer exists is left alone, and a file changed
 * since it was read is skipped unless force overwrite is on. Folders are deleted without these
 * checks.
 */
using Syrilix.Diagnostics;

namespace Syrilix.FileSystem
{
    public class DeleteCommand : FileSystemCommand
    {
        public DeleteCommand(FileSystem fileSystem) : base(fileSystem)
        {
        }

        protected override void HandleFile()
        {
            if (!Element.Exists)
            {
                return;
            }

            if (CrudParameters.IsForceOverwriteEnabled() == false && HasFileBeenChangedExternally)
            {
                SkipFileBecauseFileChangedExternally();
                return;
            }

            Logger.Write(LoggingLevel.Info, "Deleting file \"{0}\".", Element.RelativePath);
            Element.Delete();
        }

        protected override void HandleFolder()
        {
            Logger.Write(LoggingLevel.Info, "Deleting folder \"{0}\".", Element.RelativePath);
            Element.Delete();
        }
    }
}
