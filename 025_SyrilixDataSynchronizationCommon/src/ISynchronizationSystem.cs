using System.Collections.Generic;
using System.Data;
using System.IO;
using Syrilix.Common;
using Syrilix.Diagnostics;
using System;

namespace Syrilix.Data.Synchronization.Common
{
    /// <summary>
    /// The operations offered by the synchronization service, each addressed by connection name.
    /// </summary>
    public interface ISynchronizationSystem
    {
        void AbortSynchronization(string connectionName);

        void CreateConnection(string name);

        void DeleteConnection(string connectionName);

        void RenameConnection(string oldName, string newName);

        void DuplicateConnection(IConnectionDefinition connectionToDuplicate, string newConnectionName);

        void DeleteLogs(string connectionName);

        IEnumerable<IProviderDefinition> GetAvailableProviders();

        /// <summary>
        /// Normally returns null.
        /// </summary>
        IExecutionInformation GetExecutionState(string connectionName);

        bool HasHistory(string connectionName);

        IEnumerable<ISynchronizationResult> GetHistory(string connectionName);

        /// <summary>
        /// Results are grouped by connection name and limited by count.
        /// </summary>
        IDictionary<string, IEnumerable<ISynchronizationResult>> GetAllHistories(MaximumNumber count);

        IEnumerable<IInvalidConnectionDefinition> GetInvalidConnections();

        /// <summary>
        /// Super-verbose log written by GenericAgent and possibly plugins. Calling this method appends new log entries as they occur over time.
        /// </summary>
        IEnumerable<LogEntry> GetLog(string connectionName, DateTime? since = null);

        /// <summary>
        /// Returns a human readable name.
        /// </summary>
        string GetProductName();

        /// <summary>
        /// Returns a human readable name.
        /// </summary>
        string GetProductEdition();

        /// <summary>
        /// The meaning of the returned value is not given here.
        /// </summary>
        int GetBackendServerArchitecture();

        /// <summary>
        /// Local time.
        /// </summary>
        DateTime GetLicenseExpirationDate();

        string GetLicenseOrderNumber();

        IEnumerable<IConnectionDefinition> GetConnections();

        Version GetVersion();

        IConnectionDefinition GetConnection(string connectionName);

        /// <summary>
        /// Retrieves a maximum amount of records from the specified entity. The amount of columns is not restricted.
        /// </summary>
        DataTable LoadData(string connectionName, IDataEntityDefinition entity, int maxRecordCount);

        /// <summary>
        /// Asynchronous invocation. Call GetExecutionState to retrieve the synchronization state.
        /// </summary>
        void Synchronize(string connectionName);

        /// <summary>
        /// When ignoreDeletionProtection is set, the run proceeds even if the deletion protection
        /// threshold is exceeded.
        /// </summary>
        void Synchronize(string connectionName, bool ignoreDeletionProtection);

        /// <summary>
        /// Checks an entity in the context of the named connection.
        /// </summary>
        void ValidateEntity(string connectionName, IDataEntityDefinition entity);

        void UpdateConnection(IConnectionDefinition connectionDefinition);

        void ValidateMapping(IConnectionDefinition connection);

        /// <summary>
        /// Returns the messages found, each with a severity and a position.
        /// </summary>
        IEnumerable<IDynamicColumnValidation> ValidateDynamicColumn(string connectionName, EntitySide entitySide, IDynamicColumnDefinition dynamicColumn);

        void InstallLicense(byte[] license);

        bool IsLicenseInstalled();

        /// <summary>
        /// Returns a string result rather than throwing.
        /// </summary>
        string ValidateLicense();

        void AbortAllSynchronizations();
        
        Stream GetSupportFilesPackageContent(string connectionName);

        Stream GetGlobalSupportFilesPackageContent();

        /// <summary>
        /// Cannot set the log level to a lower restrictless value than globally set.
        /// </summary>
        void UpdateGlobalLogLevel(string logLevel);

        /// <summary>
        /// Returns the current connection log level if existing or the global log level if not.
        /// </summary>
        string GetGlobalLogLevel();

        /// <summary>
        /// Keyed by connection name and covers only connections that are currently running.
        /// </summary>
        IDictionary<string, IExecutionInformation> GetExecutingConnectionsStatus();

        IGlobalSettings GetGlobalSettings();

        void SaveGlobalSettings(IGlobalSettings globalSettings);
    }
}
