/*
 * Base for commands that apply one synchronized row to the file system: ExecuteNonQuery sends
 * folder rows to HandleFolder and file rows to HandleFile, and reports one affected row in both
 * cases. Row data comes from the CrudParameters object stored in the command's "CrudParameters"
 * parameter. The matching file or directory is looked up lazily and cached until the row's path
 * changes. Helpers shared by subclasses write content, copy dates between row and element in both
 * directions, and detect or skip files changed or deleted outside the sync.
 */
using System;
using Syrilix.Common;
using Syrilix.Data.ProviderBase;
using Syrilix.CloudConnector.Common;
using Syrilix.Diagnostics;

namespace Syrilix.FileSystem
{
    public abstract class FileSystemCommand : BaseDataCommand
    {
        private readonly FileSystem _fileSystem;
        /// <summary>
        /// Cache of the last looked-up element; it is checked against the current row's FilePath on
        /// every access so a stale element is not reused.
        /// </summary>
        private IElement _element;

        protected abstract void HandleFolder();
        protected abstract void HandleFile();
        private static readonly PathUtility PATH_UTILITY = PathUtility.FilePath;

        protected FileSystemCommand(FileSystem fileSystem)
        {
            _fileSystem = fileSystem;
        }

        protected IElement Element
        {
            get
            {
                if (_element != null && PATH_UTILITY.AreEqual(_element.RelativePath, CrudParameters.FilePath))
                {
                    return _element;
                }
                if (CrudParameters.IsFolder)
                {
                    _element = _fileSystem.GetDirectory(CrudParameters.FilePath);
                }
                else
                {
                    _element = GetFile(CrudParameters.FilePath);
                }

                return _element;
            }
        }

        protected IElement GetFile(string relativePath)
        {
            return _fileSystem.GetFile(relativePath);
        }

        internal CrudParameters CrudParameters => (CrudParameters)Parameters["CrudParameters"].Value;

        /// <summary>
        /// False when the row has no original LastChanged, because GetOriginalLastChanged then
        /// returns MinValue. Otherwise it is true whenever that value differs from the element's
        /// current modified time, for example an original of 10:00 against an element modified at
        /// 10:05.
        /// </summary>
        protected bool HasFileBeenChangedExternally => CrudParameters.GetOriginalLastChanged() != DateTime.MinValue &&
                                                       CrudParameters.GetOriginalLastChanged() != Element.Modified;

        protected void SkipFile(string warningMessage)
        {
            // The message's {0} placeholder is paired with the element's absolute path.
            Logger.Write(LoggingLevel.Warning, warningMessage + " File will be skipped.", Element.AbsolutePath);
            CrudParameters.SetSkipped("because the file was changed externally during synchronization");
        }

        public sealed override int ExecuteNonQuery()
        {
            if (CrudParameters.IsFolder)
            {
                HandleFolder();
                return 1;
            }

            HandleFile();
            return 1;
        }

        protected void CreateFile()
        {
            // A row without content falls back to NoFile, whose stream is written in its place.
            IStreamSource streamSource = CrudParameters.FileContent ?? new NoFile();
            using (var fileContentStream = streamSource.Open())
            {
                Logger.Write(LoggingLevel.Info, "Creating file '{0}'.", Element.AbsolutePath);
                Element.Write(fileContentStream);
                // Modified is set to now first; UpdateDates then replaces it with the row's
                // LastChanged when that has a value.
                Element.Modified = DateTime.Now;
                UpdateDates();
                Logger.Write(LoggingLevel.Debug, "File '{0}' created.", Element.AbsolutePath);
            }
        }

        protected void UpdateFile()
        {
            // Content is rewritten unless the row has no content or its content is a FileReference that
            // points at this same absolute path, so a file is never read from itself while being written.
            if (FileContentChanged())
            {
                using (var fileContentStream = CrudParameters.FileContent.Open())
                {
                    Element.Write(fileContentStream);
                }
            }
            else
            {
                Logger.Write(LoggingLevel.Trace, "Content of file '" + Element.AbsolutePath + "' is kept unchanged.");
            }
            UpdateDates();
        }

        protected void UpdateDates()
        {
            if (CrudParameters.Created.HasValue)
            {
                Element.Created = CrudParameters.Created.Value;
            }

            if (CrudParameters.LastChanged.HasValue)
            {
                Element.Modified = CrudParameters.LastChanged.Value;
            }
            // the values might have changed while sync
            CrudParameters.Created = Element.Created;
            CrudParameters.LastChanged = Element.Modified;
        }

        protected void SkipFileBecauseFileChangedExternally() => SkipFile(
            "The file '{0}' has been changed externally during the synchronization process!");

        protected void SkipBecauseFileWasDeletedExternally() => SkipFile("The file '{0}' has been deleted externally during the synchronization process!");

        /// <summary>
        /// False when FileContent is null, so UpdateFile keeps the existing content.
        /// </summary>
        private bool FileContentChanged() 
        {
            // For example, a FileReference whose FileName equals Element.AbsolutePath gives false,
            // while any other non-null stream source gives true.
            var fileReference = CrudParameters.FileContent as FileReference;
            return CrudParameters.FileContent != null &&
                   (fileReference == null || fileReference.FileName != Element.AbsolutePath);
        }
    }
}
