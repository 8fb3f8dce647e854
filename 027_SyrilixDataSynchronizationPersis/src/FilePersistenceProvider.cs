/*
 * Persists synchronization service data under one data directory: connection definitions, which
 * are loaded through a per-element XML storage as soon as the provider is built, plus
 * per-connection history, log and metabase files. Every per-connection file is addressed as
 * <data>/<folder>/<connection name><extension>, so renaming and deleting a connection means
 * walking each folder by that name. A connection file that fails to load with
 * InvalidConnectionDefinitionException is logged and collected as an invalid connection, and
 * loading carries on. A static lock serializes history reads and saves, reloads, connection saves
 * and renames. Support packages are built as an in-memory zip holding usage counts, the license,
 * sanitized logs, masked connection XML, history and synchronization details.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Syrilix.CloudConnector.Common;
using Syrilix.Data.Synchronization.Common;
using Error = Syrilix.Common.Error;
using Syrilix.Diagnostics;
using Newtonsoft.Json;
using Syrilix.Common;
using System.IO.Compression;
using LogEntry = Syrilix.Data.Synchronization.Common.LogEntry;

namespace Syrilix.Data.Synchronization.Persistence
{
    /// <summary>Synchronization service persistency</summary>
    public class FilePersistenceProvider : IPersistenceProvider
    {
        private static int WAIT_FILE = 1000;
        /// <summary>
        /// Caps how many of the newest log entries GetLogExcerpt returns when no start time is
        /// given.
        /// </summary>
        private const int MAX_LOG_ITEMS = 1000;

        /// <summary>
        /// Static, so the lock is shared by every instance in the process, even instances that use
        /// different data directories.
        /// </summary>
        private static readonly object _lock = new object();
        private const string DATA_DIRECTORY_NOT_FOUND_MESSAGE = "The specified data directory '{0}' could not be found!";
        private readonly string _dataDirectory;
        /// <summary>
        /// Called by SaveConnection with the stored definition (or a fresh empty one) and the
        /// incoming one, before the stored state is overwritten.
        /// </summary>
        private readonly Action<IConnectionDefinition, IConnectionDefinition> _trackConnectionChanged;
        /// <summary>
        /// Assigned in LoadConnections. Enumerating it yields the loaded definitions that
        /// GetConnectionByName searches.
        /// </summary>
        private StorageList<ConnectionDefinition> _connectionStorage;

        /// <summary>
        /// Wildcard patterns for log files in the Logs folder that every support package includes.
        /// Per-connection patterns are added to a copy of this list, never to the list itself.
        /// </summary>
        private readonly List<string> _logsForSupportPackage = new List<string> {
            "system.log",
            "scheduler*.log",
            "server*.log",
            "MMC*.log",
            "Frontend*.log",
            "DALTANIA-ValidationOnly-DALTANIA*.log",
            "NotificationService*.log"
        };
        /// <summary>
        /// Filled by OnConnectionLoadError while connections load, and cleared by Reload so it only
        /// reflects the latest load.
        /// </summary>
        private readonly IList<IInvalidConnectionDefinition> _invalidConnections = new List<IInvalidConnectionDefinition>();

        /// <summary>Creates an instance of this class using the specified data directory</summary>
        /// <param name="dataDirectory">Specifies where the service data should be persisted</param>
        /// <param name="trackConnectionChanged">Value to track connection changed</param>
        public FilePersistenceProvider(string dataDirectory, Action<IConnectionDefinition, IConnectionDefinition> trackConnectionChanged = null)
        {
            // Null input is rejected here; the next check rejects an empty string separately with
            // ArgumentOutOfRangeException.
            ErrorHandling.CheckForNull(nameof(dataDirectory), dataDirectory);

            _trackConnectionChanged = trackConnectionChanged ?? DefaultTrackingAction;

            if (string.IsNullOrEmpty(dataDirectory))
                throw new ArgumentOutOfRangeException(nameof(dataDirectory));

            // The directory must already exist; it is never created.
            if (!Directory.Exists(dataDirectory))
                throw new DirectoryNotFoundException(string.Format(DATA_DIRECTORY_NOT_FOUND_MESSAGE, dataDirectory));

            _dataDirectory = dataDirectory;

            // Runs at construction, so building a provider reads every connection file.
            LoadConnections();
        }

        private void LoadConnections()
        {
            // nameof(Connections) resolves to "Connections", so the folder name is tied to the
            // property name; renaming the property would move the folder.
            var connectionsDirectory = Path.Combine(_dataDirectory, nameof(Connections));
            _connectionStorage = new StorageList<ConnectionDefinition>(new OneFilePerElementStorage<ConnectionDefinition>(
                new XmlConnectionSerializer(), connectionsDirectory, new ConnectionFileNameFormatter(),
                OnConnectionLoadError));
        }

        /// <summary>
        /// Only InvalidConnectionDefinitionException is handled here; for any other exception
        /// e.Continue is left as the storage set it.
        /// </summary>
        private void OnConnectionLoadError(object sender, FileErrorEventArgs e)
        {
            if (e.Exception is InvalidConnectionDefinitionException)
            {
                Logger.Write(LoggingLevel.Error, "Connection file '{0}' could not be loaded. {1}", e.FileName, e.Exception.Message);
                // The invalid entry is keyed by the bare file name, e.g. "Orders.xml" becomes
                // "Orders".
                var fileName = Path.GetFileNameWithoutExtension(e.FileName);
                _invalidConnections.Add(new InvalidConnection(fileName, new Error(e.Exception)));
                // Tells the storage to skip this file and keep loading the rest.
                e.Continue = true;
            }
        }

        #region IPersistenceProvider Members

        /// <summary>List of connection definitions which has been errors during the deserialization phase.</summary>        
        public IEnumerable<IInvalidConnectionDefinition>  InvalidConnections
        {
            // Returns the live list, so entries added by a later Reload show up to existing
            // callers.
            get => _invalidConnections;
        }

            /// <summary>List of connection definitions</summary>
            public IEnumerable<IConnectionDefinition> Connections { get => _connectionStorage; }

        /// <summary>Synchronization service history</summary>
        /// <param name="connectionName">Command connection</param>
        public IList<ISynchronizationStatistics> GetHistory(string connectionName)
        {
            lock (_lock)
            {
                // Reads <data>/History/<name>.xml into a writable list, which can later be passed
                // back to SaveHistory.
                return LoadList<ISynchronizationStatistics>("History", ".xml", new XmlHistorySerializer(), connectionName, false);
            }
        }

        /// <summary>Synchronization service history</summary>
        /// <param name="history">The list of Synchronization Statistics</param>
        public void SaveHistory(IEnumerable<ISynchronizationStatistics> history)
        {
            lock (_lock)
            {
                // Only a StorageList as returned by GetHistory can be saved; any other enumerable
                // is silently ignored.
                if (!(history is StorageList<ISynchronizationStatistics> list))
                    return;

                list.Save();
            }
        }

        /// <summary>Synchronization service log excerpt</summary>
        /// <param name="connectionName">The Command connection</param>
        /// <param name="since">From this filter is returned</param>
        public IEnumerable<LogEntry> GetLogExcerpt(string connectionName, DateTime? since = null)
        {
            if (since != null)
            {
                // With a start time, every entry stamped at or after it is returned, with no count
                // limit.
                return new List<LogEntry>(LoadList<LogEntry>("Logs", ".log", new LogFileSerializer(), connectionName, true).Where(logEntry => logEntry.Timestamp >= since));
            }

            // Reverse, take, reverse keeps the last MAX_LOG_ITEMS entries in their original order,
            // e.g. 1500 entries yield entries 501 to 1500.
            return new List<LogEntry>(LoadList<LogEntry>("Logs", ".log", new LogFileSerializer(), connectionName, true).Reverse().Take(MAX_LOG_ITEMS).Reverse());
        }

        /// <summary>Delete Synchronization service log</summary>
        /// <param name="connection">The Command connection</param>
        public void DeleteLogs(IConnectionDefinition connection)
        {
            // A missing file is skipped and any delete failure is ignored.
            DeleteFile("Logs", ".log", connection, true);
        }

        /// <summary>Reloads object in memory.</summary>
        public void Reload(bool logSuccess)
        {
            lock (_lock)
            {
                // Cleared first because the load error handler adds entries again while the
                // storage reloads.
                _invalidConnections.Clear();
                _connectionStorage.Reload(logSuccess);
            }
        }

        public Stream GetSupportFilesPackageContent(IEnumerable<IConnectionDefinition> connections, string connectionName, ILicense license)
        {
            var connectionsList = connections.ToList();
            // The one name must match one of the given connections, ignoring case, or the package
            // build throws.
            return GetSupportFilesPackageContent(connectionsList, new List<string> { connectionName }, license);
        }

        public Stream GetSupportFilesPackageContent(IEnumerable<IConnectionDefinition> connections, ILicense license)
        {
            var connectionsList = connections.ToList();
            return GetSupportFilesPackageContent(connectionsList, connectionsList.Select(x => x.Name).ToList(), license);
        }

        private Stream GetSupportFilesPackageContent(List<IConnectionDefinition> connections, List<string> connectionNames, ILicense license)
        {
            string nLogDir = Path.Combine(_dataDirectory, "Logs");
            var historyDir = Path.Combine(_dataDirectory, "History");

            var nlogPrivateDataFilter = new NlogPrivateDataFilter();
            // Private values named in nlog.config are used to sanitize the general logs in the
            // first pass below.
            var nlogPrivateData = nlogPrivateDataFilter.GetNlogPrivateData(nLogDir + @"\nlog.config");

            var connectionSensitiveData = new List<string>();
            // A copy, so the per-connection patterns added below do not pile up in the field
            // across calls.
            var logsSupportPackage = _logsForSupportPackage.ToList();

            var memoryStream = new MemoryStream();
            // leaveOpen is true, so disposing the archive writes the zip directory but leaves
            // memoryStream open to be returned.
            using (var zip = new ZipArchive(memoryStream, ZipArchiveMode.Create, true))
            {
                // Insert usage file
                zip.AddFile("Usage.xml", GetUsageData(connections));

                // Insert license
                zip.AddFile("License.xml", new MemoryStream(license.AsBinary()));

                // Insert Logs
                zip.AddSanitizedFiles(nLogDir, nlogPrivateData, "nlog.config");

                foreach (var connectionName in connectionNames)
                {
                    // Matched against the list the caller passed in, ignoring case, and then
                    // looked up again in storage by exact name for serialization.
                    var connectionDefinition = connections.FirstOrDefault(x => x.Name.EqualsIgnoreCase(connectionName));
                    if (connectionDefinition == null)
                    {
                        throw ErrorHandling.CreateException($"The connection '{connectionName}' could not be found!");
                    }

                    var connection = GetConnectionByName(connectionDefinition.Name);
                    var connectionSerializer = new XmlConnectionSerializer();
                    // The connection XML goes into the package with its sensitive values masked.
                    var connectionData = connectionSerializer.SerializeAndMaskSensitiveInformation(connection, true);

                    zip.AddFile($"Connection {connectionDefinition.Name}.xml", connectionData);

                    // Insert History
                    zip.AddFiles(historyDir, $"{connectionDefinition.Name}.xml");

                    // Connection-string secrets from all connections are gathered and applied
                    // together in the single sanitizing pass after the loop.
                    connectionSensitiveData.AddRange(GetSensitiveValues(connectionDefinition));
                    // The log pattern uses the name as passed in, not the stored definition's
                    // casing.
                    logsSupportPackage.Add($"{connectionName}*.log");

                    AddSynchronizationDetailsFile(connectionDefinition.Name, zip);
                }

                // Second pass over the Logs folder: the base patterns plus each connection's
                // patterns, masking the collected connection secrets.
                zip.AddSanitizedFiles(nLogDir, connectionSensitiveData, logsSupportPackage.ToArray());
            }

            // The stream is rewound, so it is positioned at the start of the archive when
            // returned.
            memoryStream.Position = 0;
            return memoryStream;
        }

        /// <summary>Add the synchronization detail file in the package</summary>
        private static void AddSynchronizationDetailsFile(string connectionName, ZipArchive zip)
        {
            var persistence = new SynchronizationDetailsPersistence(connectionName);
            var details = persistence.Read();
            // A reference comparison with the None sentinel, which bypasses any overloaded
            // equality. When no details exist, no JSON file is added.
            if ((object)details == (object)SynchronizationDetails.None)
                return;

            var detailsStr = JsonConvert.SerializeObject(details);
            zip.AddFile($"{connectionName}.json", detailsStr.ToStream());
        }

        private static Stream GetUsageData(IEnumerable<IConnectionDefinition> connections)
        {
            var providerCounts = new Dictionary<string, int>();
            foreach (var connection in connections)
            {
                // Connections whose names start with "Sample - " (case-sensitive) are left out of
                // the usage counts.
                if (connection.Name.StartsWith("Sample - "))
                    continue;

                // Both sides are counted, so a connection using the same provider on each side
                // adds 2 to that provider.
                AddProviderCount(providerCounts, connection.GetDataEntity(EntitySide.Left));
                AddProviderCount(providerCounts, connection.GetDataEntity(EntitySide.Right));
            }

            // Produces <usage><providers><provider name=".." count=".."/>…</providers></usage>,
            // with one provider element per dictionary key.
            var usage = new XDocument(new XElement("usage", new XElement("providers", CreateProviderCountNodes(providerCounts))));

            var usageStream = new MemoryStream();
            usage.Save(usageStream);
            usageStream.Position = 0; // Ensure stream is read from the start
            return usageStream;
        }

        private static object[] CreateProviderCountNodes(Dictionary<string, int> providerCounts)
        {
            var xmlNodes = new List<object>();
            foreach (var pair in providerCounts)
            {
                xmlNodes.Add(new XElement("provider", new XAttribute("name", pair.Key), new XAttribute("count", pair.Value)));
            }
            return xmlNodes.ToArray();
        }

        private static void AddProviderCount(IDictionary<string, int> providerCounts, IDataEntityDefinition dataEntity)
        {
            // An ODBC entity with a blank connection string and a blank select statement is
            // treated as unset and not counted.
            if (dataEntity.ProviderInvariantName == "System.Data.Odbc" && string.IsNullOrWhiteSpace(dataEntity.ConnectionString) && string.IsNullOrWhiteSpace(dataEntity.SelectStatement))
            {
                return;
            }

            var providerName = dataEntity.ProviderInvariantName;
            if (!providerCounts.ContainsKey(providerName))
            {
                providerCounts.Add(providerName, 0);
            }

            providerCounts[providerName]++;
        }

        ///<summary>Enumerates sensitive info to container list</summary>
        private static IEnumerable<string> GetSensitiveValues(IConnectionDefinition connectionDefinition)
        {
            var sensitiveInfos = new List<string>();
            foreach (var entity in connectionDefinition.DataEntityDefinitions)
            {
                // Each entity's connection string is parsed and its sensitive values collected;
                // duplicates are removed on return.
                var provider = ConnectionStringParser.Parse(entity.ConnectionString);
                sensitiveInfos.AddRange(provider.GetSensitiveValues());
            }
            return sensitiveInfos.Distinct();
        }

        /// <summary>Save synchronization service connection</summary>
        public void SaveConnection(IConnectionDefinition originalConnection)
        {
            ErrorHandling.CheckForNull(nameof(originalConnection), originalConnection);
            // This fresh definition is used when no stored connection has exactly the same name,
            // so saving creates a new entry.
            var connectionDefinition = new ConnectionDefinition();
            lock (_lock)
            {
                var existingConnection = GetConnectionByName(originalConnection.Name);
                if (existingConnection != null)
                    connectionDefinition = existingConnection;

                // Must run before CopyTo so the callback still sees the stored state as it was
                // before the change.
                _trackConnectionChanged(connectionDefinition, originalConnection);

                // Copies into the stored instance rather than replacing it, so the object held by
                // the storage stays the same.
                originalConnection.CopyTo(connectionDefinition);

                _connectionStorage.Save(connectionDefinition);
            }
        }

        /// <summary>Renames all files that is connected to the connection</summary>
        /// <param name="oldName">Old connection name</param>
        /// <param name="newName">New connection name</param>
        public void RenameConnection(string oldName, string newName)
        {
            lock (_lock)
            {
                UpdateConnectionName(oldName, newName);
            }
        }

        /// <summary>Delete synchronization service connection</summary>
        public void DeleteConnection(IConnectionDefinition connection)
        {
            // Runs without the lock. Only failure to delete the connection file is rethrown;
            // history, log and metabase failures are ignored.
            DeleteFile("History", ".xml", connection, true);
            DeleteFile("Logs", ".log", connection, true);
            DeleteFile(nameof(Connections), ".xml", connection, false);
            DeleteFile("Metabase", ".metabase", connection, true);

            var connectionDefinition = GetConnectionByName(connection.Name);
            // The in-memory entry is removed only after every file delete has been attempted and
            // the connection file delete did not throw.
            _connectionStorage.Remove(connectionDefinition);
        }

        #endregion

        private IList<T> LoadList<T>(string directoryName, string extension, ISerializer<IEnumerable<T>> serializer, string connectionName, bool readOnly) where T : class
        {
            var fileName = GetFileName(directoryName, extension, connectionName);
            var storage = new AllInOneFileStorage<T>(serializer, fileName);
            // Each call wraps the single file in a new list; readOnly controls whether the list
            // can be written back.
            return new StorageList<T>(storage) {ReadOnly = readOnly};
        }

        private string GetFileName(string directoryName, string extension, string fileName)
        {
            var directory = Path.Combine(_dataDirectory, directoryName);
            // E.g. ("Logs", ".log", "Orders") gives <data>/Logs/Orders.log.
            return Path.Combine(directory, fileName + extension);
        }

        private ConnectionDefinition GetConnectionByName(string name)
        {
            foreach (var connectionDefinition in _connectionStorage)
            {
                // Exact, case-sensitive comparison, unlike the case-insensitive match used when
                // building support packages.
                if (connectionDefinition.Name == name)
                {
                    return connectionDefinition;
                }
            }
            return null;
        }

        private void UpdateConnectionName(string oldName, string newName)
        {
            if (oldName == newName)
                return;

            // Each file is moved only when the old file exists and the new one does not, so an
            // existing target file stays and the old file is left in place.
            RenameFile("History", ".xml", oldName, newName);
            RenameFile("Logs", ".log", oldName, newName);
            RenameFile(nameof(Connections), ".xml", oldName, newName);
            RenameFile("Metabase", ".metabase", oldName, newName);

            // Reloaded so the storage picks up the renamed connection file.
            _connectionStorage.Reload(true); // Reloads to ensure our storage has correct fileNames.
        }

        private void RenameFile(string folder, string extension, string oldName, string newName)
        {
            if (oldName == newName)
                return;

            var oldFileName = GetFileName(folder, extension, oldName);
            var newFileName = GetFileName(folder, extension, newName);

            if (File.Exists(oldFileName) && !File.Exists(newFileName))
            {
                File.Move(oldFileName, newFileName);
            }
        }

        private void DeleteFile(string folder, string extension, IConnectionDefinition connection, bool ignoreFailure)
        {
            try
            {
                var fileName = GetFileName(folder, extension, connection.Name);
                if (File.Exists(fileName))
                {
                    File.Delete(fileName);
                }

            }
            catch (Exception)
            {
                // Only the connection-file delete passes false; every other caller ignores
                // failures.
                if (!ignoreFailure)
                    throw;
            }
        }

        /// <summary>
        /// Used when no callback is supplied, so _trackConnectionChanged is never null.
        /// </summary>
        private static void DefaultTrackingAction(IConnectionDefinition oldConnectionDefinition, IConnectionDefinition newConnectionDefinition)
        {
            // Do nothing
        }
    }
}
