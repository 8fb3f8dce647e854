using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Syrilix.CloudConnector.Common;
using Syrilix.Common;
using Syrilix.Diagnostics;

namespace Syrilix.Data.Synchronization.Persistence
{   
    internal class AllInOneFileStorage<T> : IStorage<T> where T : class
    {
        private readonly string _fileName;
        private readonly ISerializer<IEnumerable<T>> _serializer;

        private IList<T> _items;

        public AllInOneFileStorage(ISerializer<IEnumerable<T>> serializer, string fileName)
        {
            ErrorHandling.CheckForNull(nameof(serializer), serializer);
            ErrorHandling.CheckForNull(nameof(fileName), fileName);

            if (string.IsNullOrEmpty(fileName))
            {
                throw new ArgumentOutOfRangeException(nameof(fileName), "The parameter can not be an empty string!");
            }

            var directory = Path.GetDirectoryName(fileName);

            if (string.IsNullOrEmpty(directory))
            {
                var message = $"The path '{fileName}' is invalid: Absolute file path is expected!";
                throw new ArgumentOutOfRangeException(nameof(fileName), message);
            }

            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }

            _serializer = serializer;
            _fileName = fileName;
        }

        // Safely accessible item list. If _items
        // is null (i. e. not initialized) it gets
        // initialized the first time it gets accessed.
        private IList<T> ItemList => _items ?? (_items = Load());

        public void Save(T element)
        {
            // Implementation is a little naive since
            // the read, write and conflict-handling of
            // the actual file is not threadsafe! For
            // this version we assume read- and write-
            // access to be isolated and therefore safe!

            ErrorHandling.CheckForNull(nameof(element), element);

            // Details are added to History
            if (!ItemList.Contains(element))
            {
                ItemList.Add(element);
            }

            // Force save
            Save();
        }

        public void Save()
        {
            // Implementation is a little naive since
            // the read, write and conflict-handling of
            // the actual file is not threadsafe! For
            // this version we assume read- and write-
            // access to be isolated and therefore safe!

            var directory = Path.GetDirectoryName(_fileName);

            if (directory == null)
            {
                throw new InvalidOperationException($"The file path '{_fileName}', which is specified to be a storage for elements of type '{typeof(T)}', is not valid!");
            }

            // If directory does not exist then we create it
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }

            // Serialize the element to a memory stream
            using (var writeStream = _serializer.Serialize(ItemList))
            {
                using (var fileStream = SafeFileIO.Create(_fileName))
                {
                    writeStream.Position = 0;
                    writeStream.CopyTo(fileStream);
                }
            }
        }

        public void Remove(T element)
        {
            ErrorHandling.CheckForNull(nameof(element), element);

            // Details are removed from History
            if (ItemList.Contains(element))
            {
                ItemList.Remove(element);
            }

            // Force save
            Save();
        }

        public void Clear()
        {
            ItemList.Clear();

            // Force save
            Save();
        }

        public void Reload(bool logSuccess)
        {
            _items = Load();
        }

        // Load all items from saved files
        private IList<T> Load()
        {
            // Check result
            if (!File.Exists(_fileName))
            {
                return new List<T>();
            }

            try
            {
                // Read file to memory stream for deserialization
                using (var stream = SafeFileIO.Read(_fileName))
                {
                    if (stream.Length == 0)
                    {
                        return new List<T>();
                    }

                    // Deserialize the history
                    return _serializer.Deserialize(stream).ToList();
                }
            }
            catch (FileNotFoundException)
            {
                return new List<T>();
            }
            catch (InvalidConnectionHistoryException ex)
            {
                Logger.Write(LoggingLevel.Warn, "Invalid history-file '{0}': {1} History-file will be deleted.",
                    _fileName,
                    ex.Message);

                File.Delete(_fileName);
            }
            catch (Exception ex)
            {
                // Invoke event for file error
                if (!HandleError(ex))
                {
                    throw;
                }
            }

            // return default
            return new List<T>();
        }

        private bool HandleError(Exception ex)
        {
            if (LoadingErrorOcurred == null)
            {
                return false;
            }

            // Build event-args for event-invocation
            var eventArgs = new FileErrorEventArgs(_fileName, ex) { Continue = false };

            // Invoke event for file error
            LoadingErrorOcurred(this, eventArgs);

            return eventArgs.Continue;
        }

        public event EventHandler<FileErrorEventArgs> LoadingErrorOcurred;

        public IEnumerable<T> Items => ItemList;
    }
}
