using System;
using System.IO;

using Syrilix.Common;
using Syrilix.Data.ProviderBase;
using Syrilix.Diagnostics;

namespace Syrilix.FileSystem
{
    /// <summary>
    /// Base class for all FileSystem commands.
    /// </summary>
    internal abstract class FileSystemCommand : BaseDataCommand
    {
        /// <summary>
        /// The default path utility.
        /// </summary>
        protected static readonly PathUtility PathUtility = PathUtility.FilePath;

        /// <summary>
        /// Initializes a new instance of the <see cref="FileSystemCommand"/> class.
        /// </summary>
        /// <param name="rootDirectory">The root directory.</param>
        protected FileSystemCommand(string rootDirectory)
        {
            RootDirectory = rootDirectory;
        }

        /// <summary>
        /// Gets the root directory.
        /// </summary>
        /// <validity>Not null.</validity>
        protected string RootDirectory { get; }

        /// <summary>
        /// Gets the crud parameters.
        /// </summary>
        /// <validity>Not null.</validity>
        internal CrudParameters CrudParameters => (CrudParameters)Parameters["CrudParameters"].Value;

        /// <summary>
        /// Gets the full path that is constructed from <see cref="CrudParameters.FilePath" /> and <see cref="RootDirectory" />.
        /// </summary>
        /// <validity>Not null, not empty, no trailing slash, no leading slash.</validity>
        protected string FullPath
        {
            get
            {
                var relativePath = CrudParameters.FilePath;
                var combinedPath = PathUtility.Combine(new[] { RootDirectory, relativePath });
                if (!string.IsNullOrEmpty(RootDirectory) && !IsWithinDirectory(combinedPath, RootDirectory))
                {
                    throw new InvalidOperationException(
                        $"The file path '{relativePath}' resolves to a location outside of the root directory '{RootDirectory}'.");
                }

                return combinedPath;
            }
        }

        private static bool IsWithinDirectory(string path, string directory)
        {
            var fullDirectory = Path.GetFullPath(directory).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            var fullPath = Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            return string.Equals(fullPath, fullDirectory, StringComparison.OrdinalIgnoreCase)
                || fullPath.StartsWith(fullDirectory + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Gets value indicating whether the file has been changed externally.
        /// </summary>
        protected bool HasFileBeenChangedExternally
        {
            get
            {
                // '...ModifiedLastTime.Date != ...PerformedActions.Date' does not work as
                // microseconds are not stored at the needed accuracy.
                var dataRowLastModified = this.CrudParameters.GetOriginalLastChanged();
                return dataRowLastModified != DateTime.MinValue && dataRowLastModified != File.GetLastWriteTime(this.FullPath);
            }
        }

        /// <summary>
        /// Skips the current file.
        /// </summary>
        /// <param name="warningMessage">The warning message.</param>
        protected void SkipFile(string warningMessage)
        {
            Logger.Write(LoggingLevel.Warning, warningMessage + " File will be skipped.", this.FullPath);
            this.CrudParameters.SetSkipped("because the file was changed externally during synchronization");
        }

        /// <summary>
        /// Executes the command. If command is a folder operation, call <see cref="HandleFolder"/>. Otherwise, i.e. if command is a file operation, call <see cref="HandleFile"/>.
        /// </summary>
        /// <returns>Always 1.</returns>
        public sealed override int ExecuteNonQuery()
        {
            if (this.CrudParameters.IsFolder)
            {
                this.HandleFolder();
                return 1;
            }

            this.HandleFile();
            return 1;
        }

        /// <summary>
        /// Called when a folder needs to be handled.
        /// </summary>
        protected abstract void HandleFolder();

        /// <summary>
        /// Called when a file needs to be handled.
        /// </summary>
        protected abstract void HandleFile();

        /// <summary>
        /// Updates the <paramref name="file"/> with properties from <see cref="CrudParameters"/>.
        /// </summary>
        /// <param name="file">File to update.</param>
        protected void UpdateElement(IFileSystemElement @file)
        {
            if (this.CrudParameters.Created.HasValue)
            {
                file.Created = this.CrudParameters.Created.Value;
            }

            if (this.CrudParameters.LastChanged.HasValue)
            {
                file.Modified = this.CrudParameters.LastChanged.Value;
            }

            this.CrudParameters.Created = file.Created;
            this.CrudParameters.LastChanged = file.Modified;
        }

        /// <summary>
        /// Creates a file, based on <see cref="CrudParameters"/>.
        /// </summary>
        protected void CreateFile()
        {
            using (var content = (this.CrudParameters.FileContent ?? new NoFile()).Open())
            {
                Logger.Write(LoggingLevel.Information, "Creating file '{0}'.", this.FullPath);
                var createdFile = FileSystemElement.CreateFile(this.FullPath, content);
                createdFile.Modified = DateTime.Now;

                this.UpdateElement(createdFile);

                this.CrudParameters.LastChanged = createdFile.Modified;

                Logger.Write(LoggingLevel.Verbose, "File '{0}' created.", this.FullPath);
            }
        }

        /// <summary>
        /// Deletes a file, based on <see cref="CrudParameters"/>.
        /// </summary>
        protected void DeleteFile()
        {
            Logger.Write(LoggingLevel.Information, "Deleting file \"{0}\".", this.FullPath);
            FileSystemElement.DeleteFile(this.FullPath);
        }

        /// <summary>
        /// Updates a file, based on <see cref="CrudParameters"/>.
        /// </summary>
        protected void UpdateFile()
        {
            if (this.CrudParameters.FileContent == null)
            {
                // A row without content keeps the file's content; only its dates are updated.
                this.UpdateElement(new File(this.FullPath));
                return;
            }

            using (var content = this.CrudParameters.FileContent.Open())
            {
                var updateFile = FileSystemElement.UpdateFile(this.FullPath, content);
                this.UpdateElement(updateFile);
            }
        }

        /// <summary>
        /// Skips the current file with a warning that it was changed externally.
        /// </summary>
        protected void SkipFileBecauseFileChangedExternally()
        {
            this.SkipFile("The file '{0}' has been changed externally during the synchronization process!");
        }

        /// <summary>
        /// Skips the current file with a warning that it was deleted externally.
        /// </summary>
        protected void SkipBecauseFileWasDeletedExternally()
        {
            this.SkipFile("The file '{0}' has been deleted externally during the synchronization process!");
        }
    }
}
