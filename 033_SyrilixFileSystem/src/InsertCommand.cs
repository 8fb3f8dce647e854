/*
 * Creates the file or folder for an added row. It does nothing once the connection holds more than
 * the item limit. A file that already exists is overwritten only when force overwrite is enabled;
 * otherwise the row is marked skipped.
 */
using Syrilix.Diagnostics;

namespace Syrilix.FileSystem
{
    public class InsertCommand : FileSystemCommand
    {
        private readonly int _maxItems;

        public InsertCommand(int maxItems, FileSystem fileSystem) : base(fileSystem)
        {
            _maxItems = maxItems;
        }

        private bool IsItemMaximumReached()
        {
            // A limit of zero or less disables the check. With a limit of 100, inserts stop once
            // HasMoreThan(100) is true.
            if (_maxItems <= 0 || ((DataConnection)Connection).HasMoreThan(_maxItems) == false)
            {
                return false;
            }

            Logger.Write(LoggingLevel.Warning, "The number of files is currently limited to {0} and there are already more items in '{1}'. Further inserts will be ignored", _maxItems, Element.RelativePath);
            return true;
        }

        protected override void HandleFile()
        {
            if (IsItemMaximumReached())
            {
                return;
            }

            if (Element.Exists)
            {
                if (CrudParameters.IsForceOverwriteEnabled())
                {
                    UpdateFile();
                }
                else
                {
                    SkipFile("The file '{0}' cannot be created since a file with the same name has already been created externally during the synchronization process.");
                }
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
            Logger.Write(LoggingLevel.Info, "Creating folder '{0}'.", Element.RelativePath);
            // Folders also get the row's dates, and the actual dates are written back to the row.
            Element.Create();
            UpdateDates();
        }
    }
}
