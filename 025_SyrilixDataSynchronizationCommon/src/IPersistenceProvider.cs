using Syrilix.Diagnostics;
using System;
using System.Collections.Generic;
using System.IO;

namespace Syrilix.Data.Synchronization.Common
{
    /// <summary>
    /// Stores connections, run histories and logs.
    /// </summary>
    public interface IPersistenceProvider
    {
        /// <summary>
        /// Connections that failed to load are listed here instead of in Connections.
        /// </summary>
        IEnumerable<IInvalidConnectionDefinition> InvalidConnections { get; }

        IEnumerable<IConnectionDefinition> Connections { get; }

        /// <summary>
        /// Returns all synchronization statistics that are saved for the given connection, including the most recent run.
        /// </summary>
        IList<ISynchronizationStatistics> GetHistory(string connectionName);

        /// <summary>
        /// Returns increasingly verbose log entries of the platform-level logger starting with the given date, or the beginning if no date is given.
        /// </summary>
        IEnumerable<LogEntry> GetLogExcerpt(string connectionName, DateTime? since = null);

        void DeleteLogs(IConnectionDefinition connectionDefinition);

        void SaveConnection(IConnectionDefinition connectionDefinition);

        /// <summary>
        /// Both the old and the new name are plain strings.
        /// </summary>
        void RenameConnection(string oldName, string newName);

        void DeleteConnection(IConnectionDefinition connection);

        /// <summary>
        /// Saves history and status. The status is extracted from the last history item, if not null.
        /// </summary>
        void SaveHistory(IEnumerable<ISynchronizationStatistics> history);

        /// <summary>
        /// Reloads the stored data. logSuccess controls whether a successful reload is logged.
        /// </summary>
        void Reload(bool logSuccess = true);
        
        /// <summary>
        /// Builds a support package for one connection. The other overload covers all of them.
        /// </summary>
        Stream GetSupportFilesPackageContent(IEnumerable<IConnectionDefinition> connections, string connectionName, ILicense license);

        Stream GetSupportFilesPackageContent(IEnumerable<IConnectionDefinition> connections, ILicense license);
    }
}
