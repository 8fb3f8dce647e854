/*
 * Creates the file or folder for a row added to the table, subject to an item limit.
 */
using Syrilix.Data;
using Syrilix.Diagnostics;

namespace Syrilix.FileSystem
{
    class InsertCommand : FileSystemCommand
    {
        private readonly int _maxItems;

        public InsertCommand(int maxItems, string rootDirectory) : base(rootDirectory)
        {
            _maxItems = maxItems;
        }

        /// <summary>
        /// A limit of zero or less disables the check; otherwise inserts stop once the directory
        /// listing already holds more than the limit, with a warning each time.
        /// </summary>
        private bool IsItemMaximumReached()
        {
            if (_maxItems > 0 && ((DataConnection)Connection).HasMoreThan(_maxItems))
            {
                Logger.Write(LoggingLevel.Warning, "The number of files is currently limited to {0} and there are already more items in '{1}'. Further inserts will be ignored", _maxItems, FullPath);
                return true;
            }
            return false;
        }

        protected override void HandleFile()
        {
            if (IsItemMaximumReached())
            {
                return;
            }

            // A file that appeared since the listing is overwritten only with force overwrite;
            // otherwise it is skipped so the external file stays.
            if (System.IO.File.Exists(FullPath))
            {
                if (CrudParameters.IsForceOverwriteEnabled())
                {
                    UpdateFile();
                    return;
                }

                SkipFile("The file '{0}' cannot be created since a file with the same name has already been created externally during the synchronization process.");
                return;
            }
            CreateFile();
        }

        protected override void HandleFolder()
        {
            if (IsItemMaximumReached())
            {
                return;
            }
            Syrilix.Diagnostics.Logger.Write(Syrilix.Diagnostics.LoggingLevel.Information, "Creating folder '{0}'.", FullPath);
            var fileSystemElement = FileSystemElement.CreateFolder(FullPath);
            // The newly created folder's element is handed to UpdateElement.
            UpdateElement(fileSystemElement);
        }
    }
}
