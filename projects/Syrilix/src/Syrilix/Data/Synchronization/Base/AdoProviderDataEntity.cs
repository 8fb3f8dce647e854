/*
 * Reads and writes one table of an external database through an ADO.NET provider looked up by its
 * invariant name. Read opens a connection, runs the select statement, fills the schema and rows of
 * the given table through a table filler and accepts the changes, so that later edits show up as
 * row states. Write turns those row states into inserts, updates and deletes sent by the
 * provider's data adapter, unless the deletion protection stops the whole write first. It then
 * reports counts and per-row errors in the statistics. Plugins found by reflection get an event
 * before connecting and around each step, and may swap the connection or name the change detection
 * field.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using Syrilix.Common;
using Syrilix.Data.Synchronization.Common;
using Syrilix.Diagnostics;
using Error = Syrilix.Data.Synchronization.Common.Error;

namespace Syrilix.Data.Synchronization.Base
{
    /// <summary>
    /// A data entity read and written through an ADO.NET provider: the rows of the select statement
    /// are read into a table, and the changes of a table are written back with the provider's data
    /// adapter and command builder (or the fallback commands), in one transaction where the provider
    /// has them. Rows that fail are reported as record errors; the plugins get to see every step.
    /// </summary>
    internal class AdoProviderDataEntity : IDataEntity
    {
        private readonly string _providerInvariantName;
        private readonly string _selectStatement;
        private readonly IAdoProviderFactory _providerFactory;
        private readonly string _changeDetectionField;
        private readonly string _conflictRoleField;
        private readonly int _maxErrors;
        private readonly int _deletionProtectionThreshold;
        private readonly bool _ignoreDeletionProtection;
        private readonly string _connectionFileVersion;
        private readonly IAdoProviderPlugin _plugins;
        /// <summary>
        /// Set only while Read fills a table, so ElementsProcessed can report progress during that
        /// time.
        /// </summary>
        private ITableFiller _currentFiller;

        public AdoProviderDataEntity(string displayName, EntityDirection direction, string providerInvariantName, string connectionString,
            string selectStatement, IAdoProviderFactory providerFactory, string changeDetectionField, string conflictRoleField,
            int maxErrors, int deletionProtectionThreshold, bool ignoreDeletionProtection, string connectionFileVersion)
        {
            DisplayName = displayName;
            Direction = direction;
            _providerInvariantName = providerInvariantName;
            ConnectionString = connectionString;
            _selectStatement = selectStatement;
            _providerFactory = providerFactory;
            _changeDetectionField = changeDetectionField;
            _conflictRoleField = conflictRoleField;
            _maxErrors = maxErrors;
            _deletionProtectionThreshold = deletionProtectionThreshold;
            _ignoreDeletionProtection = ignoreDeletionProtection;
            _connectionFileVersion = connectionFileVersion;
            // Plugins are created once per entity, when it is constructed, and the same instances
            // see every event of both Read and Write.
            _plugins = new AdoPluginCollection(CreatePlugins());
        }

        /// <summary>
        /// Every plugin of this namespace that can be created without arguments, in the order of their
        /// type names; the collection itself is left out.
        /// </summary>
        private static IEnumerable<IAdoProviderPlugin> CreatePlugins()
        {
            Type[] types;
            try
            {
                // GetTypes throws when some types of the assembly can't be loaded; the exception
                // still carries the loaded ones, with null in place of the rest, so those are
                // used.
                types = typeof(IAdoProviderPlugin).Assembly.GetTypes();
            }
            catch (global::System.Reflection.ReflectionTypeLoadException ex)
            {
                types = ex.Types.Where(x => x != null).ToArray();
            }

            // The collection is left out because it wraps this very list. Ordinal ordering by full
            // name fixes the order in which plugins receive events, whatever order GetTypes
            // returns, and ToList creates each plugin once instead of on every enumeration.
            return types
                .Where(x => x.Namespace == typeof(IAdoProviderPlugin).Namespace)
                .Where(x => !x.IsAbstract && typeof(IAdoProviderPlugin).IsAssignableFrom(x) && x != typeof(AdoPluginCollection) && x.GetConstructor(Type.EmptyTypes) != null)
                .OrderBy(x => x.FullName, StringComparer.Ordinal)
                .Select(x => (IAdoProviderPlugin)Activator.CreateInstance(x))
                .ToList();
        }

        public string DisplayName { get; }

        public EntityDirection Direction { get; }

        public string ConnectionString { get; }

        /// <summary>
        /// This entity requires no column; a new empty array is returned on each call.
        /// </summary>
        public IEnumerable<string> MandatoryColumns => new string[0];

        /// <summary>
        /// Answers -1 whenever no read is running.
        /// </summary>
        public int ElementsProcessed => _currentFiller?.ElementsProcessed ?? -1;

        public void Read(DataTable table, int count)
        {
            ErrorHandling.CheckForNull(nameof(table), table);
            // A table without a name takes the display name.
            if (string.IsNullOrEmpty(table.TableName))
            {
                table.TableName = DisplayName;
            }

            var provider = _providerFactory.GetProvider(_providerInvariantName);
            using (var connection = OpenConnection(provider))
            using (var command = CreateSelectCommand(connection))
            using (var filler = new TableFillerFactory(new AdapterFactory(_maxErrors)).Create(provider, command))
            {
                // Published before filling, so ElementsProcessed follows this filler; the finally
                // block clears it even when filling throws.
                _currentFiller = filler;
                try
                {
                    var result = Raise(AdoEventType.BeforeFillSchema, connection, command, table, null);
                    filler.FillSchema(table);
                    // A configured change detection field wins; otherwise the one a plugin returns
                    // for BeforeFillSchema is used, else an empty string.
                    table.SetChangeDetectionField(string.IsNullOrEmpty(_changeDetectionField) ? result.ChangeDetectionField ?? string.Empty : _changeDetectionField);
                    table.SetConflictRoleField(_conflictRoleField ?? string.Empty);

                    result = Raise(AdoEventType.BeforeRead, connection, command, table, null);
                    // A plugin may still name the field at BeforeRead. That name is taken only
                    // when none is configured, and it replaces what BeforeFillSchema gave.
                    if (string.IsNullOrEmpty(_changeDetectionField) && !string.IsNullOrEmpty(result.ChangeDetectionField))
                    {
                        table.SetChangeDetectionField(result.ChangeDetectionField);
                    }
                    filler.Fill(table, count);
                    Raise(AdoEventType.AfterRead, connection, command, table, null);
                    Raise(AdoEventType.BeforeConversion, connection, command, table, null);
                }
                finally
                {
                    _currentFiller = null;
                }
            }

            // Marks every row Unchanged, so Write later sees only the edits made after this read
            // as Added, Modified or Deleted.
            table.AcceptChanges();
            Logger.Write(LoggingLevel.Verbose, "Read {0} rows from data entity '{1}'.", table.Rows.Count, DisplayName);
        }

        public IEntityStatistics Write(DataTable table)
        {
            ErrorHandling.CheckForNull(nameof(table), table);
            var statistics = new TableWriteStatistics(DisplayName, DateTime.Now);
            // The rows are split by state once, before anything is written; the three lists keep
            // the rows as they stood at this point, and the counts below are taken from them.
            var rows = table.Rows.Cast<DataRow>().ToList();
            var added = rows.Where(x => x.RowState == DataRowState.Added).ToList();
            var modified = rows.Where(x => x.RowState == DataRowState.Modified).ToList();
            var deleted = rows.Where(x => x.RowState == DataRowState.Deleted).ToList();

            // Nothing to write, so no connection is opened and only the times are set.
            if (!added.Any() && !modified.Any() && !deleted.Any())
            {
                statistics.EndTime = DateTime.Now;
                return statistics;
            }

            // Existing items are all rows except the added ones, deleted rows included. Example:
            // 200 rows with 10 added and 30 deleted give 30 of 190, about 15.8%, which exceeds a
            // threshold of 10 but not one of 20.
            if (IsDeletionProtectionThresholdExceeded(rows.Count - added.Count, deleted.Count))
            {
                // Aborting here writes nothing at all, not even the inserts and updates.
                var message = string.Format("{0} of {1} items would be deleted in data entity '{2}', more than the deletion protection threshold of {3}% allows. No changes were written to it. Synchronize while ignoring the deletion protection to write them.",
                    deleted.Count, rows.Count - added.Count, DisplayName, _deletionProtectionThreshold);
                Logger.Write(LoggingLevel.Warning, message);
                statistics.DeletionProtectionThresholdExceeded = true;
                statistics.AbortingError = new Error(new DataEntityWriteException(message));
                statistics.IsAborted = true;
                statistics.EndTime = DateTime.Now;
                return statistics;
            }

            var provider = _providerFactory.GetProvider(_providerInvariantName);
            try
            {
                using (var connection = OpenConnection(provider))
                using (var command = CreateSelectCommand(connection))
                using (var adapter = new AdapterFactory(_maxErrors).CreateAdapter(provider, command))
                using (var commandBuilder = provider.CreateCommandBuilder())
                {
                    // A provider may return no command builder; the fallback builder receives the
                    // adapter wrapper in either case.
                    if (commandBuilder != null)
                    {
                        commandBuilder.DataAdapter = adapter;
                    }
                    var builder = new FallbackCommandBuilder(_selectStatement, new ProviderAdapter(provider), new CommandBuilderAdapter(commandBuilder), table);
                    // The select command is assigned to this transaction as well, and so is each
                    // command that PrepareCommand prepares.
                    var transaction = new AdoTransaction(connection);
                    transaction.AssignCommand(command);
                    // A command is requested only for a state that has rows; PrepareCommand passes
                    // null through when the builder gives no command.
                    if (added.Any()) adapter.InsertCommand = PrepareCommand(builder.GetInsertCommand(), connection, transaction);
                    if (modified.Any()) adapter.UpdateCommand = PrepareCommand(builder.GetUpdateCommand(), connection, transaction);
                    if (deleted.Any()) adapter.DeleteCommand = PrepareCommand(builder.GetDeleteCommand(), connection, transaction);
                    // A row that fails gets a row error instead of stopping Update, so the other
                    // rows are still written; those errors are collected below.
                    adapter.ContinueUpdateOnError = true;

                    Raise(AdoEventType.BeforeWrite, connection, command, table, adapter);
                    try
                    {
                        // Unchanged rows are left out, and the adapter chooses the insert, update
                        // or delete command for each row from its state.
                        adapter.Update(rows.Where(x => x.RowState != DataRowState.Unchanged).ToArray());
                        // Committed even when some rows failed, since with ContinueUpdateOnError
                        // those failures don't throw.
                        transaction.Commit();
                    }
                    catch (Exception ex)
                    {
                        // Any exception from Update or Commit rolls back; plugins see the error
                        // with AfterWrite, and the rethrow reaches the outer handler.
                        transaction.Rollback();
                        Raise(AdoEventType.AfterWrite, connection, command, table, adapter, ex);
                        throw;
                    }
                    Raise(AdoEventType.AfterWrite, connection, command, table, adapter);
                }

                // Only rows without errors count as written.
                statistics.RecordsAdded = added.Count(x => !x.HasErrors);
                statistics.RecordsChanged = modified.Count(x => !x.HasErrors);
                statistics.RecordsDeleted = deleted.Count(x => !x.HasErrors);
                // Each failed row becomes a record error, keyed by its primary key values and
                // carrying its RowError text.
                foreach (var row in added.Concat(modified).Concat(deleted).Where(x => x.HasErrors))
                {
                    ((IList<IRecordError>)statistics.Errors).Add(new RecordError(GetKey(row), new Error(new DataEntityWriteException(row.RowError))));
                }
            }
            catch (Exception ex)
            {
                // Any failure, from connecting to committing, marks the write as aborted; the
                // counts above are set only when the whole block completes.
                Logger.LogException(ex);
                statistics.AbortingError = new Error(ex);
                statistics.IsAborted = true;
            }

            statistics.EndTime = DateTime.Now;
            Logger.Write(LoggingLevel.Verbose, "Wrote data entity '{0}': {1} added, {2} changed, {3} deleted, {4} errors.",
                DisplayName, statistics.RecordsAdded, statistics.RecordsChanged, statistics.RecordsDeleted, statistics.Errors.Count());
            return statistics;
        }

        public void TestConnection()
        {
            var provider = _providerFactory.GetProvider(_providerInvariantName);
            // Opening and then disposing a connection is the whole test; a failure surfaces as the
            // exception from the provider or from a plugin.
            using (OpenConnection(provider))
            {
            }
        }

        /// <summary>
        /// A threshold of 0 or less switches the protection off; otherwise it is the largest share, in
        /// percent, of the existing items that one run may delete.
        /// </summary>
        private bool IsDeletionProtectionThresholdExceeded(int existingCount, int deletedCount)
        {
            // With no deletion or no existing item, the protection is never tripped, which also
            // keeps the division below from running on zero.
            if (_ignoreDeletionProtection || _deletionProtectionThreshold <= 0 || deletedCount == 0 || existingCount == 0)
            {
                return false;
            }
            // Compared in floating point: 1 of 3 is 33.33%, above a threshold of 33, where integer
            // division would give 33 and pass.
            return deletedCount * 100.0 / existingCount > _deletionProtectionThreshold;
        }

        private DbConnection OpenConnection(DbProviderFactory provider)
        {
            var connection = provider.CreateConnection();
            if (connection == null)
            {
                // Thrown when the provider can't create a connection object, before any plugin is
                // asked.
                throw new InvalidProviderException(string.Format(Properties.Messages.ProviderMethodReturnedNull, provider, "CreateConnection()"));
            }
            // The connection string is set before the plugins see the connection, so a plugin can
            // read or change it before Open.
            connection.ConnectionString = ConnectionString;
            var pluginEvent = CreateEvent(AdoEventType.BeforeConnect, connection, null, null, null, null);
            _plugins.HandleEvent(pluginEvent);
            // A plugin may replace the connection; if the event's connection is null, the one
            // created here is opened instead.
            connection = pluginEvent.Connection ?? connection;
            connection.Open();
            return connection;
        }

        private DbCommand CreateSelectCommand(DbConnection connection)
        {
            var command = connection.CreateCommand();
            command.CommandText = _selectStatement;
            return command;
        }

        private static DbCommand PrepareCommand(DbCommand command, DbConnection connection, AdoTransaction transaction)
        {
            // Null in, null out, so the adapter property stays null when the builder has no
            // command for that state.
            if (command == null)
            {
                return null;
            }
            command.Connection = connection;
            transaction.AssignCommand(command);
            return command;
        }

        private AdoPluginResult Raise(AdoEventType type, DbConnection connection, DbCommand command, DataTable table, DbDataAdapter adapter, Exception error = null)
        {
            // Returns the collection's result, which Read uses to learn a change detection field
            // named by a plugin.
            return _plugins.HandleEvent(CreateEvent(type, connection, command, table, adapter, error));
        }

        private AdoPluginEvent CreateEvent(AdoEventType type, DbConnection connection, DbCommand command, DataTable table, DbDataAdapter adapter, Exception error)
        {
            return new AdoPluginEvent
            {
                Type = type,
                ProviderId = _providerInvariantName,
                ProviderName = DisplayName,
                Connection = connection,
                ConnectionString = ConnectionString,
                ConnectionFileVersion = _connectionFileVersion,
                SelectCommand = command,
                Table = table,
                Adapter = adapter,
                Error = error
            };
        }

        /// <summary>
        /// The key values joined with ';', as <c>FindRow</c> reads them; a deleted row gives its original values.
        /// </summary>
        private static string GetKey(DataRow row)
        {
            // A deleted row has no current values, so its original ones are read; other rows use
            // their default version. Example: key values Id 5 and Region EU give 5;EU.
            var version = row.RowState == DataRowState.Deleted ? DataRowVersion.Original : DataRowVersion.Default;
            return string.Join(";", row.Table.PrimaryKey.Select(column => global::System.Convert.ToString(row[column, version], global::System.Globalization.CultureInfo.InvariantCulture)));
        }
    }
}
