/*
 * Keeps a list of elements in memory and mirrors it to a directory, with one serialized file per
 * element. The IFileNameFormatter gives each file its name, supplies the search mask, and writes
 * each loaded file's name back into its element. The list is loaded in the constructor and
 * replaced by Reload; Save and Remove update the list and then write or delete the matching file.
 * Files that fail to load are reported through LoadingErrorOcurred, whose handlers decide whether
 * loading skips the file or stops with the exception.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Syrilix.CloudConnector.Common;
using Syrilix.Common;
using Syrilix.Diagnostics;

namespace Syrilix.Data.Synchronization.Persistence
{   
    internal class OneFilePerElementStorage<T> : IStorage<T> where T : class
    {
        private readonly string _directory;
        private readonly IFileNameFormatter<T> _fileNameFormatter;
        private readonly ISerializer<T> _serializer;

        private IList<T> _items;

        public OneFilePerElementStorage(ISerializer<T> serializer, string directory, IFileNameFormatter<T> fileNameFormatter)
            : this(serializer, directory, fileNameFormatter, null)
        {
        }

        public OneFilePerElementStorage(ISerializer<T> serializer, string directory, IFileNameFormatter<T> fileNameFormatter, EventHandler<FileErrorEventArgs> errorHandler)
        {
            // Check input parameters
            if (serializer == null)
            {
                throw new ArgumentNullException(nameof(serializer));
            }

            if (directory == null)
            {
                throw new ArgumentNullException(nameof(directory));
            }

            if (fileNameFormatter == null)
            {
                throw new ArgumentNullException(nameof(fileNameFormatter));
            }

            if (string.IsNullOrEmpty(directory))
            {
                throw new ArgumentOutOfRangeException(nameof(directory), "Parameter can not be empty!");
            }
            
            if (errorHandler != null)
            {
                // The handler is attached before the initial Load below, so it already sees errors
                // raised while the constructor reads the directory.
                LoadingErrorOcurred += errorHandler;
            }

            _serializer = serializer;
            _directory = directory;
            _fileNameFormatter = fileNameFormatter;

            if (!Directory.Exists(_directory))
            {
                Directory.CreateDirectory(_directory);
            }

            // Loading happens here with logging on. A file error that no handler continues past
            // makes the constructor itself throw.
            _items = Load(true);
        }

        /// <summary>
        /// There is no lazy loading here: the list is always the one set by the constructor or by
        /// Reload.
        /// </summary>
        private IList<T> ItemList => _items;

        public IEnumerable<T> Items => ItemList;

        public void Save(T element)
        {
            if (element == null)
            {
                throw new ArgumentNullException(nameof(element));
            }

            // If directory does not exist then we create it
            if (!Directory.Exists(_directory))
            {
                Directory.CreateDirectory(_directory);
            }

            // We also add the element to the element list if it is
            // a new one. If it already exists it is visible in the
            // get but we will function as a mechanism to serialize
            // it.
            if (!ItemList.Contains(element))
            {
                ItemList.Add(element);
            }

            // Get file name
            var fileName = _fileNameFormatter.GetFileName(element);
            // The path comes from the element's current name through the formatter. For a
            // ConnectionDefinition named "Orders" this writes Orders.xml in the directory,
            // replacing any earlier file of that name.
            var filePath = Path.Combine(_directory, fileName);

            // Serialize the element to a memory stream
            using (var writeStream = _serializer.Serialize(element))
            {
                using (var fileStream = SafeFileIO.Create(filePath))
                {
                    // Rewinds the serialized stream so the copy starts at its beginning, wherever
                    // the serializer left the position.
                    writeStream.Position = 0;
                    writeStream.CopyTo(fileStream);
                }
            }
        }

        public void Save()
        {
            // Enumerating while calling Save(item) is safe: each item is already in the list, so
            // Save never adds to it during the loop.
            foreach (var item in Items)
            {
                Save(item);
            }
        }

        public void Remove(T element)
        {
            ErrorHandling.CheckForNull(nameof(element), element);
            
            // Remove the element from our internal list
            if (ItemList.Contains(element))
            {
                ItemList.Remove(element);
            }

            // Get file name
            var fileName = _fileNameFormatter.GetFileName(element);
            // The path is built from the element's name at removal time, by the same rule Save
            // uses.
            var filePath = Path.Combine(_directory, fileName);

            if (File.Exists(filePath))
            {
                File.Delete(filePath);
            }
        }

        public void Clear()
        {
            // Iterates a copy because Remove deletes from ItemList, and changing a List<T> while
            // enumerating it would throw InvalidOperationException.
            var copy = new List<T>(ItemList);

            foreach (var element in copy)
            {
                Remove(element);
            }
        }

        public void Reload(bool logSuccess)
        {
            // Replaces the whole list, so element references taken from the previous list are no
            // longer part of Items.
            _items = Load(logSuccess);
        }

        public event EventHandler<FileErrorEventArgs> LoadingErrorOcurred;

        private IList<T> Load(bool logSuccess = true)
        {
            LogSuccessMessage(logSuccess, "Loading files from directory '" + _directory + "'");

            var returnList = new List<T>();

            // Check result
            var directoryInfo = new DirectoryInfo(_directory);
            if (!directoryInfo.Exists)
            {
                LogSuccessMessage(logSuccess, "Directory '" + _directory + "' is not existing. Creating directory.");
                // An absent directory yields an empty list without reading anything.
                return returnList;
            }

            // Get matching files
            var files = directoryInfo.GetFiles(_fileNameFormatter.Mask);

            LogSuccessMessage(logSuccess, string.Format("{0} files found with pattern '{1}' in directory '{2}'", files.Length, _fileNameFormatter.Mask, _directory));

            // Loop through all files
            foreach (var file in files)
            {
                // Skip files without a name
                if (string.IsNullOrEmpty(Path.GetFileNameWithoutExtension(file.FullName)))
                {
                    // Skips files whose name is only the extension, such as ".xml", which would
                    // otherwise give an element an empty name.
                    continue;
                }

                // Each file is read, deserialized and then named after its file, so an element's
                // name matches the file it came from. Any failure in these steps goes to
                // HandleError.
                try
                {
                    LogSuccessMessage(logSuccess, "Reading file '" + file.FullName + "'...");

                    // Read file to memory stream for deserialization
                    using (var stream = SafeFileIO.Read(file.FullName))
                    {
                        // Deserialize the element
                        var element = _serializer.Deserialize(stream);

                        // Assign filename
                        _fileNameFormatter.SetFileName(element, file.FullName);

                        // Add loaded element to list
                        returnList.Add(element);
                    }
                    LogSuccessMessage(logSuccess, "-> File '" + file.FullName + "' sucessfully read.");
                }
                catch (Exception ex)
                {
                    // Invoke event for file error
                    if (!HandleError(ex, file.FullName))
                    {
                        // When no handler is attached or none sets Continue, the exception ends
                        // the whole load, and the elements read so far are not returned.
                        throw;
                    }
                }
            }

            return returnList;
        }

        private void LogSuccessMessage(bool logSuccess, string message)
        {
            if (logSuccess)
            {
                // Messages go out at Debug level only when the caller asked for logging, so
                // Reload(false) loads silently; errors still reach HandleError.
                Logger.Write(LoggingLevel.Debug, message);
            }
        }

        private bool HandleError(Exception ex, string fileName)
        {
            if (LoadingErrorOcurred == null)
            {
                // With no subscribers the error counts as unhandled, so Load rethrows it.
                return false;
            }

            // Build event-args for event-invocation
            var eventArgs = new FileErrorEventArgs(fileName, ex) { Continue = false };

            // Invoke event for file error
            LoadingErrorOcurred(this, eventArgs);

            // Continue starts as false. A handler must set it to true for Load to skip the failing
            // file and go on.
            return eventArgs.Continue;
        }
    }
}
