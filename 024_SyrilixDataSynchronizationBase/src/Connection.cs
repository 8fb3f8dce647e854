/*
 * Runs one synchronization between two data entities on a background thread and records the
 * outcome in a history of statistics. BeginSynchronize starts a worker that reads the left and
 * right entities into case-sensitive DataTables and enforces the license and provider item limits.
 * The worker then builds the column mapping, runs DataTableSynchronizer, commits each side and
 * writes back the metabase. Abort and the guarded property setters stop a running worker through
 * the shared thread field. Every run ends by raising Finished and passing its statistics to the
 * ExecutionTracker, provided a history item was created.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using Syrilix.Common;
using Syrilix.Data.Synchronization.Base.Properties;
using Syrilix.Data.Synchronization.Common;
using Syrilix.Diagnostics;
using Error = Syrilix.Data.Synchronization.Common.Error;

namespace Syrilix.Data.Synchronization.Base
{
    /// <summary>
    /// Wraps an IConnectionDefinition and forwards most members to it, adding execution state,
    /// history and license checks on top. Entity definition index 0 is always treated as the left
    /// side and index 1 as the right side.
    /// </summary>
    public class Connection : IConnectionDefinition
    {
        /// <summary>
        /// Row limit for one entity when a limit applies; bidirectional runs are checked against
        /// the literal 50 instead, which is twice this value.
        /// </summary>
        private const int RESTRICTED_SYNCHRONIZATION_ITEM_COUNT = 25;
        /// <summary>
        /// Per-instance cache from provider invariant name to display name, filled through
        /// RetrieveProviderName; an entry is reused for up to one hour.
        /// </summary>
        private readonly Cache<string, string> _providerNameCache = new Cache<string, string>(RetrieveProviderName, TimeSpan.FromHours(1));
        /// <summary>
        /// Static, so each constructed Connection replaces the license that every instance and the
        /// static RetrieveProviderName see.
        /// </summary>
        private static ILicense _license = null;
        private readonly SynchronizationHistory _history;
        private readonly IEntityFactory _entityFactory;
        /// <summary>
        /// Holds the run state (running, reading, writing, finished) that ReadExecutionInformation
        /// reports and that EnsureConnectionIsNotExecuting checks.
        /// </summary>
        private readonly ExecutionTracker _executionTracker = null;

        /// <summary>
        /// Replaced on every BeginSynchronize, so Abort only reaches the most recently started
        /// worker.
        /// </summary>
        private Thread _synchronizationThread = null;

        private readonly IConnectionDefinition _definition = null;

        /// <summary>
        /// Initialized with an empty delegate, so Finished can be raised without a null check even
        /// when no one subscribed.
        /// </summary>
        public event EventHandler<ConnectionFinishedEventArgs> Finished = delegate {};

        private readonly ThreadPriority _threadPriority;

        /// <summary>
        /// historyItems is wrapped in a SynchronizationHistory, and each run appends its own
        /// statistics to it. license must not be null, because its ProductEdition is read here.
        /// </summary>
        public Connection(IConnectionDefinition connectionDefinition, IList<ISynchronizationStatistics> historyItems, ILicense license, IEntityFactory entityFactory, ThreadPriority threadPriority = ThreadPriority.Normal)
        {
            // Changes the UI culture of the thread that constructs the object; the worker thread
            // started later is not affected by this line.
            Thread.CurrentThread.CurrentUICulture = new global::System.Globalization.CultureInfo("de-DE");
            _threadPriority = threadPriority;
            _definition = connectionDefinition;

            _history = new SynchronizationHistory(historyItems);
            _license = license;
            _entityFactory = entityFactory;
            _executionTracker = new ExecutionTracker(_license.ProductEdition, connectionDefinition.Name);
        }

        public IEnumerable<ISynchronizationStatistics> History => _history.Items;
        public TimeSpan BackupInterval => _definition.BackupInterval;
        public IDataEntityDefinition[] DataEntityDefinitions => _definition.DataEntityDefinitions;

        public DateTime FirstRun
        {
            get => _definition.FirstRun;
            set
            {
                // A running synchronization is aborted instead of rejecting the change, so setting
                // this during a run ends that run.
                EnsureConnectionIsNotExecuting();
                _definition.FirstRun = value;
            }
        }

        public int Interval
        {
            get => _definition.Interval;
            set
            {
                EnsureConnectionIsNotExecuting();
                _definition.Interval = value;
            }
        }

        public bool IsEnabled
        {
            get => _definition.IsEnabled;
            set
            {
                EnsureConnectionIsNotExecuting();
                _definition.IsEnabled = value;
            }
        }

        public IMappingDefinition MappingDefinition => _definition.MappingDefinition;
        public IConflictResolutionDefinition ConflictResolution
        {
            get => _definition.ConflictResolution;
            // Unlike FirstRun, Interval and IsEnabled, this setter and the ones below do not check
            // for a running synchronization.
            set => _definition.ConflictResolution = value;
        }

        public int MaximumConsecutiveErrors
        {
            get => _definition.MaximumConsecutiveErrors;
            set => _definition.MaximumConsecutiveErrors = value;
        }

        public string Name
        {
            get => _definition.Name;
            // Always throws; the name is also used as the worker thread name and the tracker
            // label, so it is only readable here.
            set => throw new NotSupportedException("The name cannot be changed directly. Instead, the rename-method has to be used.");
        }

        public string FileVersion 
        {
            get { return _definition.FileVersion; }
            set { _definition.FileVersion = value; } 
        }

        public INotificationSettingsDefinition NotificationSettingsDefinition 
        {
            get { return _definition.NotificationSettingsDefinition; }
            set { _definition.NotificationSettingsDefinition = value; } 
        }

        /// <summary>
        /// Uses the tracker's IsRunning flag rather than the thread state; Abort itself then checks
        /// whether the thread is still alive.
        /// </summary>
        private void EnsureConnectionIsNotExecuting()
        {
            if (_executionTracker.CreateExecutionInformation().IsRunning)
            {
                Abort();
            }
        }

        public void Abort()
        {
            // Returns quietly when no run was started or the last worker has already ended.
            if (_synchronizationThread == null || !_synchronizationThread.IsAlive)
            {
                return;
            }

            // The tracker is marked as aborted before the thread abort is raised. The
            // ThreadAbortException that follows in the worker is caught in RunSynchronization or
            // CommitChanges, and IsAbort turns it into IsAborted on the history item.
            _executionTracker.Abort();
            Logger.Write(LoggingLevel.Verbose, "Aborting connection '{0}'", Name);
            _synchronizationThread.Abort();
        }

        public IExecutionInformation ReadExecutionInformation()
        {
            return _executionTracker.CreateExecutionInformation();
        }

        /// <summary>
        /// Returns at once. The result is delivered later through the Finished event on the worker
        /// thread. The flag is boxed and passed to RunSynchronization as its thread start argument.
        /// </summary>
        public void BeginSynchronize(bool ignoreDeletionProtection)
        {
            _synchronizationThread = new Thread(RunSynchronization)
            {
                Name = Name,
                Priority = _threadPriority
            };
            _synchronizationThread.Start(ignoreDeletionProtection);
        }

        /// <summary>
        /// Worker body. Its outer catch is the only place that turns failures into a history error,
        /// and its finally is the only place that raises Finished.
        /// </summary>
        private void RunSynchronization(object ignoreDeletionProtectionObject)
        {
            var ignoreDeletionProtection = (bool)ignoreDeletionProtectionObject;
            Logger.ThreadContextIdentifier = Thread.CurrentThread.Name;

            SynchronizationStatistics historyItem = null;
            SynchronizationDetails synchronizationDetails = SynchronizationDetails.None;
            try
            {
                // The newest earlier run by StartTime. It must be read before CreateHistoryItem
                // adds the current run, or the new empty item would be picked instead.
                var lastHistoryItem = _history
                    .Items
                    .OrderBy(x => x.StartTime)
                    .LastOrDefault();
                // Deletion protection is bypassed only on a side whose previous run stopped at the
                // threshold. For example, if the last run had exceeded it on the right entity
                // only, the flag is false for the left and true for the right.
                var shouldIgnoreThresholdLeft = ignoreDeletionProtection && IsDeletionThresholdExceeded(lastHistoryItem, 0);
                var shouldIgnoreThresholdRight = ignoreDeletionProtection && IsDeletionThresholdExceeded(lastHistoryItem, 1);

                // The history item is created before the tracker starts, so an exception thrown
                // before this line leaves historyItem null. In that case no error is recorded,
                // Finished is not raised and the tracker is not finished.
                historyItem = CreateHistoryItem();
                _executionTracker.Start();
                InitializeLogging();

                using (var leftTable = new DataTable())
                using (var rightTable = new DataTable())
                {
                    // Case-sensitive tables, so values and keys that differ only in letter case
                    // are kept apart.
                    leftTable.CaseSensitive = true;
                    rightTable.CaseSensitive = true;

                    try
                    {
                        SynchronizeTables(leftTable, rightTable, historyItem, shouldIgnoreThresholdLeft, shouldIgnoreThresholdRight);
                    }
                    finally
                    {
                        // Built in a finally so the details describe whatever the tables hold,
                        // even when SynchronizeTables throws halfway.
                        synchronizationDetails = new SynchronizationDetails(leftTable, rightTable);
                    }
                }
            }
            catch (Exception ex)
            {
                // Only a thread abort that happens after the history item exists counts as an
                // abort; any other exception is logged as an error.
                if (IsAbort(historyItem, ex))
                {
                    historyItem.IsAborted = true;
                }
                else
                {
                    Logger.LogException(ex);
                    if (ex is AggregateException aggregateException)
                    {
                        // Flatten merges nested aggregates; InnerException is then the first inner
                        // exception, whose message is used below.
                        ex = aggregateException.Flatten().InnerException;
                    }

                    var message = string.Format(Messages.ExecutingConnectionErrorMessage, Name, ex.Message);
                    Logger.Write(LoggingLevel.Error, message);
                    if (historyItem != null)
                    {
                        // Replaces any AbortingError set earlier in ReadAndSynchronize with a
                        // SynchronizationException carrying the formatted message.
                        historyItem.AbortingError = new Error(new SynchronizationException(message, ex));
                    }
                }
            }
            finally
            {
                if (historyItem != null)
                {
                    // OnFinished is called before the tracker's Finish, so Finished handlers run
                    // while the tracker still reports the run as active.
                    historyItem.EndTime = DateTime.Now;
                    OnFinished(historyItem, synchronizationDetails);
                    _executionTracker.Finish(historyItem);
                }
            }
        }

        /// <summary>
        /// dataEntityIndex 0 is the left entity and 1 the right, matching the order in which
        /// CommitChanges adds entity statistics. If there is no previous run, no statistics, or too
        /// few entries, it returns false. For example, with a single entry and index 1 the result
        /// is false.
        /// </summary>
        private static bool IsDeletionThresholdExceeded(ISynchronizationStatistics lastHistoryItem, int dataEntityIndex)
        {
            var entityStatistics = lastHistoryItem?.EntityStatistics?.ToArray();

            return entityStatistics != null
                && entityStatistics.Length > dataEntityIndex
                && entityStatistics.ElementAt(dataEntityIndex).DeletionProtectionThresholdExceeded;
        }

        private void InitializeLogging()
        {
            Logger.Write(LoggingLevel.Information, "<<----- Starting execution of connection '{0}'.----->>", Name);
            LogTraceWarning();
            LogProductInformation();
        }

        private void LogProductInformation()
        {
            Logger.Write(LoggingLevel.Debug, "Product Edition: '{0}'", _license.ProductEdition);
            Logger.Write(LoggingLevel.Debug, "Product Version: '{0}'", global::System.Reflection.Assembly.GetExecutingAssembly().GetName().Version);
        }

        private static void LogTraceWarning()
        {
            // The Debug level is the one reported as 'Trace' in the warning text.
            if (Logger.MinLoggingLevel != LoggingLevel.Debug)
            {
                return;
            }

            Logger.Write(LoggingLevel.Warning, "The global logging level is set to 'Trace' which is not recommended for productive use, since it can result in heavy disk usage and performance drawbacks!");
        }

        private SynchronizationStatistics CreateHistoryItem()
        {
            var historyItem = new SynchronizationStatistics
            {
                StartTime = DateTime.Now,
                ProductVersion = global::System.Reflection.Assembly.GetExecutingAssembly().GetName().Version
            };
            // Added to the history at creation, so the run is visible in History while it is still
            // executing.
            _history.Add(historyItem);
            return historyItem;
        }

        /// <summary>
        /// Fixed order: configuration and metabase are built first, then both entities, then read
        /// and synchronize, then commit.
        /// </summary>
        private void SynchronizeTables(DataTable leftTable, DataTable rightTable, SynchronizationStatistics historyItem, bool ignoreDeletionProtectionLeft, bool ignoreDeletionProtectionRight)
        {
            var configuration = GetConfiguration();
            // CreateMetabase may return null when the metabase has no rows.
            var synchronizationTable = new SynchronizationTable(configuration, leftTable, rightTable, CreateMetabase());
            var leftDataEntity = CreateDataEntity(_definition.DataEntityDefinitions[0], ignoreDeletionProtectionLeft);
            var rightDataEntity = CreateDataEntity(_definition.DataEntityDefinitions[1], ignoreDeletionProtectionRight);
            
            ReadAndSynchronize(historyItem, synchronizationTable, leftDataEntity, rightDataEntity, configuration);
            CommitChanges(historyItem, leftDataEntity, rightDataEntity, synchronizationTable);
        }

        /// <summary>
        /// Overload without the deletion-protection flag; only ReadEntity, used by
        /// ValidateMappings, calls it.
        /// </summary>
        private IDataEntity CreateDataEntity(IDataEntityDefinition dataEntityDefinition)
        {
            return _entityFactory.Create(this._definition, dataEntityDefinition);
        }

        private IDataEntity CreateDataEntity(IDataEntityDefinition dataEntityDefinition, bool ignoreDeletionProtection)
        {
            return _entityFactory.Create(_definition, dataEntityDefinition, ignoreDeletionProtection);
        }

        private SynchronizationConfiguration GetConfiguration()
        {
            var leftEntity = _definition.DataEntityDefinitions[0];
            var rightEntity = _definition.DataEntityDefinitions[1];

            // Both operation sets and the direction come from the entity definitions at indexes 0
            // and 1. GetSynchronizationType throws for a combination of directions it does not
            // support.
            return new SynchronizationConfiguration
            {
                GlobalConflictResolution = ConflictResolutionFactory.CreateConflictResolution(_definition.ConflictResolution),
                MaxConsecutiveErrors = _definition.MaximumConsecutiveErrors,
                OperationsLeft = GetTableOperations(leftEntity),
                OperationsRight = GetTableOperations(rightEntity),
                SynchronizationType = GetSynchronizationType(leftEntity, rightEntity)
            };
        }

        /// <summary>
        /// Starts from TableOperations.All and removes each operation whose name appears in
        /// DisabledOperations. For example, a list containing "insert" and "delete" leaves All
        /// without Insert and Delete.
        /// </summary>
        private static TableOperations GetTableOperations(IDataEntityDefinition entity)
        {
            var tableOperation = TableOperations.All;
            var disabledOperations = entity.DisabledOperations; 
            tableOperation = ExcludeOperation(disabledOperations, "update", TableOperations.Update, tableOperation);
            tableOperation = ExcludeOperation(disabledOperations, "insert", TableOperations.Insert, tableOperation);
            tableOperation = ExcludeOperation(disabledOperations, "delete", TableOperations.Delete, tableOperation);

            return tableOperation;
        }

        private static TableOperations ExcludeOperation(IEnumerable<string> disabledOperations, string operationName, TableOperations operationValue, TableOperations operations)
        {
            // Contains uses default string equality, so only exact lowercase names such as
            // "update" match.
            if(disabledOperations.Contains(operationName))
                operations = operations.Remove(operationValue);
            return operations;
        }

        /// <summary>
        /// Only three pairs are accepted: right Source with left Destination, right Destination
        /// with left Source, or both Bidirectional. Any other pair throws, such as both sides
        /// Source or one Bidirectional and one Destination.
        /// </summary>
        private static SynchronizationType GetSynchronizationType(IDataEntityDefinition leftDataEntity, IDataEntityDefinition rightDataEntity)
        {
            if (rightDataEntity.Type == EntityDirection.Source && leftDataEntity.Type == EntityDirection.Destination)
            {
                return SynchronizationType.RightToLeft;
            }
            if (rightDataEntity.Type == EntityDirection.Destination && leftDataEntity.Type == EntityDirection.Source)
            {
                return SynchronizationType.LeftToRight;
            }
            if (rightDataEntity.Type == EntityDirection.Bidirectional && leftDataEntity.Type == EntityDirection.Bidirectional)
            {
                return SynchronizationType.Bidirectional;
            }

            throw ErrorHandling.CreateException(Messages.InvalidEntityDirectionErrorMessage, rightDataEntity.Name, rightDataEntity.Type, leftDataEntity.Name, leftDataEntity.Type);
        }

        private DataTable CreateMetabase()
        {
            var table = new DataTable("Metabase")
            {
                CaseSensitive = true
            };

            try
            {
                // Any read failure, whatever its type, is rethrown as CorruptedMetabaseException
                // and stops the run.
                _entityFactory.CreateMetabase(_definition).ReadAll(table);
            }
            catch (Exception ex)
            {
                throw new CorruptedMetabaseException("The metabase could not be read due to the following error: " + ex.Message, ex);
            }

            if (table.Rows.Count == 0)
            {
                // An empty metabase is passed on as null rather than as an empty table.
                table = null;
            }
            else
            {
                object lastRun = null;
                if (_history.LastSuccessfulRun != null)
                {
                    // The extended property holds the end time of the last successful run, or null
                    // when no run has succeeded yet.
                    lastRun = _history.LastSuccessfulRun.EndTime;
                }

                table.ExtendedProperties["CloudConnector.ChangeDetectionDefaultValue"] = lastRun;
            }

            return table;
        }

        /// <summary>
        /// Read, license check, mapping and synchronization run in this order, so the license check
        /// sees the tables after source trimming. Any failure is stored on the history item and
        /// rethrown.
        /// </summary>
        private void ReadAndSynchronize(SynchronizationStatistics historyItem, SynchronizationTable synchronizationTable, IDataEntity leftDataEntity, IDataEntity rightDataEntity, SynchronizationConfiguration configuration)
        {
            try
            {
                ReadTable(synchronizationTable.LeftTable, leftDataEntity);
                ReadTable(synchronizationTable.RightTable, rightDataEntity);

                CheckForLicenseItemCountRestrictions(synchronizationTable);

                var mapping = CreateMappings(synchronizationTable);
                AddMandatoryColumns(synchronizationTable, mapping, leftDataEntity, rightDataEntity);
                synchronizationTable.Mapping = mapping;

                ExecuteSynchronizer(configuration, synchronizationTable);
            }
            catch (Exception ex)
            {
                historyItem.AbortingError = new Error(ex);
                throw;
            }
        }

        private void ReadTable(DataTable table, IDataEntity dataEntity)
        {
            ReadDataEntity(dataEntity, table);
        }

        private void ReadDataEntity(IDataEntity dataEntity, DataTable table)
        {
            // FinishReading is called in the finally so the tracker always leaves the reading
            // state and reports the rows read so far.
            _executionTracker.StartReading(dataEntity);
            try
            {
                dataEntity.ReadAll(table);
            }
            finally
            {
                _executionTracker.FinishReading(table.Rows.Count);
            }

            // Runs after the read so that it can trim rows the source has just delivered.
            EnsureMaxItemsForUniDirectionalSource(table, dataEntity);
        }

        /// <summary>
        /// Trims only the source side of a one-way connection, and only when its provider is
        /// restricted. Bidirectional connections, target entities and tables of at most 25 rows
        /// return early.
        /// </summary>
        private void EnsureMaxItemsForUniDirectionalSource(DataTable table, IDataEntity entity)
        {
            if (_definition.IsBiDirectional())
            {
                return;
            }

            if (_definition.IsTargetEntity(entity.DisplayName))
            {
                return;
            }

            if (table.Rows.Count <= RESTRICTED_SYNCHRONIZATION_ITEM_COUNT)
            {
                return;
            }

            // Single throws unless exactly one definition has the entity's DisplayName.
            var entityDefinition = _definition.DataEntityDefinitions.Single(x => x.Name == entity.DisplayName);

            if (!IsProviderItemCountRestricted(entityDefinition.ProviderInvariantName))
            {
                return;
            }

            LogProviderSpecificMaxItemsExceededWarning(table, entityDefinition);
            // Removes rows from the end. For example, 30 rows lose the last 5, and the first 25 in
            // read order remain.
            while (table.Rows.Count > RESTRICTED_SYNCHRONIZATION_ITEM_COUNT)
            {
                var skippedRow = table.Rows[table.Rows.Count - 1];
                table.Rows.Remove(skippedRow);
            }

            // Commits the remaining rows so they start synchronization in the Unchanged state.
            table.AcceptChanges();
        }

        private void CheckForLicenseItemCountRestrictions(SynchronizationTable synchronizationTable)
        {
            var leftTable = synchronizationTable.LeftTable;
            var rightTable = synchronizationTable.RightTable;

            var leftEntityDefinition = _definition.DataEntityDefinitions[0];
            var rightEntityDefinition = _definition.DataEntityDefinitions[1];

            // Null tables skip the check rather than raising a limit error.
            if (leftTable == null || rightTable == null)
            {
                // This can happen if not read at all or if an exception has occured
                // in this case we don't want a false exception here
                return;
            }

            // Returns early only when neither the license nor either side's provider is
            // restricted.
            if (!_license.IsItemCountRestricted 
                && !IsProviderItemCountRestricted(leftEntityDefinition.ProviderInvariantName) 
                && !IsProviderItemCountRestricted(rightEntityDefinition.ProviderInvariantName))
            {
                return;
            }

            var leftItemCount = leftTable.Rows.Count;
            var rightItemCount = rightTable.Rows.Count;
            var totalItemCount = leftItemCount + rightItemCount;
            if (leftEntityDefinition.Type == EntityDirection.Bidirectional && rightEntityDefinition.Type == EntityDirection.Bidirectional)
            {
                // Both sides are added together. For example, 30 left plus 25 right rows gives 55
                // and fails, while 25 plus 25 passes.
                if (totalItemCount <= 50)
                {
                    // Bidirectional without deletions, therefore we check total item count.
                    return;
                }

                // A restricted license takes precedence over provider limits, so the license
                // message is the one reported.
                if (_license.IsItemCountRestricted)
                {
                    throw ErrorHandling.CreateException<ItemCountLimitationExceededException>(
                        Messages.BidirectionalItemLimitExceededErrorMessage,
                        _license.ProductEdition, 50, totalItemCount);
                }

                // Throws for the first side whose provider is restricted; the left side is checked
                // first.
                CheckProviderLimitation(leftEntityDefinition, 50, totalItemCount);
                CheckProviderLimitation(rightEntityDefinition, 50, totalItemCount);
                return;
            }

            // For one-way connections only the target table is counted here, because the source
            // was already trimmed in ReadDataEntity.
            var targetTable = _definition.GetTargetTable(leftTable, rightTable);

            if (targetTable.Rows.Count > RESTRICTED_SYNCHRONIZATION_ITEM_COUNT)
            {
                if (_license.IsItemCountRestricted)
                {
                    throw ErrorHandling.CreateException<ItemCountLimitationExceededException>(
                        Messages.UnidirectionalItemLimitExceededErrorMessage,
                        _license.ProductEdition, RESTRICTED_SYNCHRONIZATION_ITEM_COUNT, targetTable.Rows.Count,
                        targetTable.TableName);
                }

                var targetEntityDefinition = _definition.GetTargetEntity();
                // Without a license limit, this throws only when the target's provider is
                // restricted; a restriction that comes from the source provider alone lets the run
                // continue.
                if (IsProviderItemCountRestricted(targetEntityDefinition.ProviderInvariantName))
                {
                    throw ErrorHandling.CreateException<ItemCountLimitationExceededException>("The current product edition '{0}' limits the usage of provider '{1}' to maximum item count of {2}. Currently there are {3} items in entity '{4}'. Please make sure you have the proper license!", _license.ProductEdition, _providerNameCache.Get(targetEntityDefinition.ProviderInvariantName), RESTRICTED_SYNCHRONIZATION_ITEM_COUNT, targetTable.Rows.Count, targetTable.TableName);
                }
            }
        }

        private static string RetrieveProviderName(string providerInvariantName)
        {
            // Falls back to the invariant name itself when no provider with that name is listed.
            return ProviderRepository.Get(_license).FirstOrDefault(x => x.InvariantName == providerInvariantName)?.Description ?? providerInvariantName;
        }

        private void CheckProviderLimitation(IDataEntityDefinition entity, int totalItemLimit, int totalItemCount)
        {
            if (IsProviderItemCountRestricted(entity.ProviderInvariantName))
            {
                throw ErrorHandling.CreateException<ItemCountLimitationExceededException>("The current product edition '{0}' limits the usage of provider '{1}' to a total item count of {2} for a bidirectional synchronization. Currently there is a total of {3} items in both data entities. Please make sure you have the proper license!", _license.ProductEdition, _providerNameCache.Get(entity.ProviderInvariantName), totalItemLimit, totalItemCount);
            }
        }

        /// <summary>
        /// &amp;&amp; binds tighter than ||, so this reads as: no product name, or the first named
        /// product with an edition other than the one named here and a provider flagged
        /// enterprise-only, or the second named product with a provider that does not work with the
        /// feature checked by IsWorkingWithVida. A null ProductName always means restricted.
        /// </summary>
        private bool IsProviderItemCountRestricted(string providerInvariantName)
        {
            return _license.ProductName == null
                || 
                (
                    _license.ProductName.EqualsIgnoreCase("CloudConnector")
                    && !_license.ProductEdition.EqualsIgnoreCase("Enterprise")
                    && ProviderConfiguration.IsEnterpriseOnly(providerInvariantName, _license)
                    || 
                    _license.ProductName.EqualsIgnoreCase("FilePal")
                    && !ProviderConfiguration.IsWorkingWithVida(providerInvariantName)
                );
        }

        private MappingDefinition CreateMappings(SynchronizationTable synchronizationTable)
        {
            // A fresh mapping that starts from the connection's global conflict resolution. The
            // configured MappingDefinition property is only read from here on.
            var mapping = new MappingDefinition(ConflictResolutionFactory.CreateConflictResolution(_definition.ConflictResolution));
            
            mapping.IsAutoMappingEnabled = MappingDefinition.IsAutoMappingEnabled;
            if (this.DataEntityDefinitions[0].Type != EntityDirection.Bidirectional)
            {
                // When the left side is not bidirectional, one column may be mapped forward to
                // several columns.
                mapping.AllowMultipleForwardMapping = true;
            }

            if (MappingDefinition.IsAutoMappingEnabled)
            {
                // Runs before the configured entries are enumerated below.
                this.CreateAutomapping(synchronizationTable.LeftTable, synchronizationTable.RightTable);
            }

            AddMappingEntries(synchronizationTable, mapping, MappingDefinition.Mappings);

            // A run with no mapped columns is rejected; the message names the connection.
            if (mapping.IsEmpty)
            {
                throw ErrorHandling.CreateException(Messages.EmptyMappingErrorMessage, Name);
            }

            if(this.DataEntityDefinitions[0].Type != EntityDirection.Bidirectional)
            {
                // Read-only checks apply only to one-way connections, where the target is written.
                CheckForReadOnlyMappings(synchronizationTable, mapping);
            }
            
            // The dump is logged only after the mapping has passed all checks.
            MappingLogger.DumpToLog(mapping, synchronizationTable.LeftTable, synchronizationTable.RightTable);

            return mapping;
        }


        private void AddMappingEntries(SynchronizationTable synchronizationTable, MappingDefinition mapping, IEnumerable<IMappingEntry> mappingDefinition)
        {
            foreach (var mappingEntry in mappingDefinition)
            {
                // An entry without its own conflict resolution falls back to the mapping's
                // default.
                var conflictResolutionStrategy = ConflictResolutionFactory.CreateConflictResolution(mappingEntry.ConflictResolution) ?? mapping.DefaultConflictResolution;
                try
                {
                    var leftColumn = synchronizationTable.FindColumn(mappingEntry.LeftDataEntity, mappingEntry.LeftFieldName);
                    var rightColumn = synchronizationTable.FindColumn(mappingEntry.RightDataEntity, mappingEntry.RightFieldName);
                    // Pairs that are already mapped are skipped, so the first entry for a column
                    // pair wins. This is also how mandatory columns that are already mapped are
                    // left out.
                    if (mapping.MappingExists(leftColumn, rightColumn))
                    {
                        continue;
                    }
                    mapping.AddMapping(leftColumn, rightColumn, mappingEntry.IsExclusion, conflictResolutionStrategy);
                }
                catch (ArgumentOutOfRangeException ex)
                {
                    // A column that FindColumn cannot locate is reported as
                    // InvalidMappingException. The first such entry ends the loop, so the entries
                    // after it are not added.
                    throw ErrorHandling.CreateException<InvalidMappingException>(ex, ex.Message);
                }
            }
        }

        private void CheckForReadOnlyMappings(SynchronizationTable synchronizationTable, MappingDefinition mapping)
        {
            // Enumerating the mapping yields columns, and each one is checked together with its
            // mapped counterpart.
            foreach (DataColumn column in mapping)
            {
                var matchingColumn = mapping.GetMappedColumn(column);
                CheckIfIsDestinationReadOnlyMapping(column, synchronizationTable.GetTargetTable());
                CheckIfIsDestinationReadOnlyMapping(matchingColumn, synchronizationTable.GetTargetTable());
            }
        }

        private void CheckIfIsDestinationReadOnlyMapping(DataColumn column, DataTable targetTable)
        {
            // A read-only column fails only when it belongs to the target table; read-only source
            // columns are allowed.
            if ((column.ReadOnly && column.Table == targetTable))
            {
                throw ErrorHandling.CreateException(Messages.ReadOnlyColumnMappedErrorMessage, column.ColumnName, column.Table.TableName);
            }
        }

        /// <summary>
        /// Runs after CreateMappings, so the empty-mapping and read-only checks have already passed
        /// before mandatory columns are added.
        /// </summary>
        private void AddMandatoryColumns(SynchronizationTable synchronizationTable, MappingDefinition mapping, IDataEntity leftDataEntity, IDataEntity rightDataEntity)
        {
            var mappingEntries = CollectMandatoryMappings(leftDataEntity, rightDataEntity);
            try
            {
                AddMappingEntries(synchronizationTable, mapping, mappingEntries);
            }
            catch (InvalidMappingException)
            {
                // Ignore invalid mandatory columns
            }
        }

        /// <summary>
        /// Returns an empty sequence when either side reports no mandatory columns. Otherwise it
        /// returns one same-name pair per column name both sides report. For example, left [Id,
        /// Name] and right [Name, Mail] give a single Name-to-Name entry.
        /// </summary>
        private static IEnumerable<IMappingEntry> CollectMandatoryMappings(IDataEntity leftDataEntity, IDataEntity rightDataEntity)
        {
            if (leftDataEntity.MandatoryColumns == null)
            {
                return new IMappingEntry[0];
            }

            if (rightDataEntity.MandatoryColumns == null)
            {
                return new IMappingEntry[0];
            }

            var mandatoryColumns = leftDataEntity.MandatoryColumns.Intersect(rightDataEntity.MandatoryColumns);
            // Materialized once, so logging and the Select below enumerate the same list.
            var mandatoryColumnList = mandatoryColumns as IList<string> ?? mandatoryColumns.ToList();
            LogMandatoryColumns(mandatoryColumnList);
            return mandatoryColumnList
                .Select(columnName => new MappingEntry
                {
                    LeftDataEntity = leftDataEntity.DisplayName,
                    RightDataEntity = rightDataEntity.DisplayName,
                    LeftFieldName = columnName,
                    RightFieldName = columnName,
                    IsExclusion = false,
                    ConflictResolution = new ConflictResolutionDescription(ConflictResolutionMode.WinnerLoser) { FocusedEntity = string.Empty }
                });
        }

        private static void LogMandatoryColumns(IEnumerable<string> mandatoryColumns)
        {
            // Produces either the text "no columns" or a bracketed, comma-separated list such as
            // [Id,Name].
            var mandatoryColumnList = mandatoryColumns as IList<string> ?? mandatoryColumns.ToArray();
            var mandatoryColumnDescription = "no columns";
            if(mandatoryColumnList.Any())
                mandatoryColumnDescription = "[" + string.Join(",",mandatoryColumnList) + "]";
            Logger.Write(LoggingLevel.Verbose, "Retrieved {0} as mandatory columns from both data entities.", mandatoryColumnDescription);
        }

        private void ExecuteSynchronizer(SynchronizationConfiguration configuration, SynchronizationTable synchronizationTable)
        {
            // The tracker receives the left entity's direction type as the direction of the run.
            _executionTracker.Synchronize(_definition.DataEntityDefinitions[0].Type);

            var synchronizer = new DataTableSynchronizer(configuration, synchronizationTable);
            synchronizer.Synchronize();
        }

        /// <summary>
        /// Left is always committed before right, so the left statistics come first in
        /// EntityStatistics.
        /// </summary>
        private void CommitChanges(SynchronizationStatistics historyItem, IDataEntity leftDataEntity, IDataEntity rightDataEntity, SynchronizationTable synchronizationTable)
        {
            // Each returned table is either the original or a trimmed clone holding at most 25
            // rows.
            var effectiveLeftTable = EnsureMaxItems(leftDataEntity, synchronizationTable.LeftTable);
            var effectiveRightTable = EnsureMaxItems(rightDataEntity, synchronizationTable.RightTable);

            var metabaseEntity = _entityFactory.CreateMetabase(_definition);
            using (var autoBackup = new AutoBackup(this, historyItem, _definition.BackupInterval,
                                                   synchronizationTable, metabaseEntity))
            {
                try
                {
                    CommitDataEntity(leftDataEntity, effectiveLeftTable, historyItem);
                    // The first entity statistics belong to the left commit just made. If it hit
                    // the deletion threshold, the right side is not written and gets all-zero
                    // statistics instead, keeping two entries for the next run's threshold check.
                    // The finally below still runs.
                    if (historyItem.EntityStatistics.FirstOrDefault()?.DeletionProtectionThresholdExceeded ?? false)
                    {
                        historyItem.AddItem(new EntityStatistics(
                            rightDataEntity.DisplayName,
                            successfulCount: 0,
                            unchangedCount: 0,
                            abortCount: 0,
                            abortingError: null,
                            errors: new IRecordError[0]));
                        return;
                    }

                    CommitDataEntity(rightDataEntity, effectiveRightTable, historyItem);
                }
                catch (Exception ex)
                {
                    // An abort during commit marks the run as aborted and is not rethrown, so
                    // RunSynchronization's handler does not see it. Other exceptions propagate.
                    if (IsAbort(historyItem, ex))
                    {
                        historyItem.IsAborted = true;
                    }
                    else
                    {
                        throw;
                    }
                }
                finally
                {
                    // The backup is cancelled first. The merge then copies committed states from
                    // trimmed clones back into the synchronization tables before the metabase
                    // update reads them. When no trimming happened, the table is merged into
                    // itself.
                    autoBackup.Cancel();
                    synchronizationTable.LeftTable.Merge(effectiveLeftTable);
                    synchronizationTable.RightTable.Merge(effectiveRightTable);
                    PerformPostSynchronizationTasks(historyItem, synchronizationTable);
                }
            }
        }

        private static bool IsAbort(SynchronizationStatistics historyItem, Exception ex)
        {
            // Requires both a ThreadAbortException somewhere in the cause chain and an existing
            // history item.
            return ex.IsCausedBy<ThreadAbortException>() && historyItem != null;
        }

        /// <summary>
        /// Returns the table unchanged when no limit applies, when no row has a change, or when
        /// there are at most 25 rows. Otherwise it returns a clone holding the first 25 rows.
        /// </summary>
        private DataTable EnsureMaxItems(IDataEntity entity, DataTable table)
        {
            var entityDefinition = _definition.DataEntityDefinitions.Single(x => x.Name == entity.DisplayName);
            if (!_license.IsItemCountRestricted
                && !IsProviderItemCountRestricted(entityDefinition.ProviderInvariantName))
            {
                return table;
            }

            var changedRowsCount = table.GetChangedRowCount();
            if (changedRowsCount == 0)
            {
                // When nothing to do due to empty data entities, we don't want any restrictions.
                return table;
            }

            if (table.Rows.Count <= RESTRICTED_SYNCHRONIZATION_ITEM_COUNT)
            {
                return table;
            }
            
            if (_license.IsItemCountRestricted)
            {
                var message = string.Format(Messages.ItemLimitExceededWarningMessage, _license.ProductEdition, RESTRICTED_SYNCHRONIZATION_ITEM_COUNT, table.Rows.Count, table.TableName);
                Logger.Write(LoggingLevel.Warning, message);
            }
            else
            {
                LogProviderSpecificMaxItemsExceededWarning(table, entityDefinition);
            }

            // Clone copies the schema only. ImportRow keeps each row's values and state, so the
            // first 25 rows, in table order, keep their pending changes.
            var effectiveTable = table.Clone();
            foreach (DataRow row in table.Rows)
            {
                if (effectiveTable.Rows.Count < RESTRICTED_SYNCHRONIZATION_ITEM_COUNT)
                {
                    effectiveTable.ImportRow(row);
                }
                else
                {
                    // For example, 40 changed rows give a clone of 25 rows, and the remaining 15
                    // are marked skipped with this reason.
                    row.SetSkipped("due to license restrictions");
                }
            }

            // Accepting on the original table commits the skipped rows' pending changes so they
            // are not seen as changes later.
            table.AcceptChanges();
            return effectiveTable;
        }

        private void LogProviderSpecificMaxItemsExceededWarning(DataTable table, IDataEntityDefinition entityDefinition)
        {
            var message = $"The current product edition '{_license.ProductEdition}' limits the count of items for provider '{_providerNameCache.Get(entityDefinition.ProviderInvariantName)}' to a maximum of {RESTRICTED_SYNCHRONIZATION_ITEM_COUNT} while there are currently {table.Rows.Count} items in '{table.TableName}'! Only the first {RESTRICTED_SYNCHRONIZATION_ITEM_COUNT} items will be committed.";
            Logger.Write(LoggingLevel.Warning, message);
        }

        private void CommitDataEntity(IDataEntity dataEntity, DataTable table, SynchronizationStatistics history)
        {
            // Counts are taken before Write, while row states still show the pending changes.
            var added = table.GetChangedRowCount(DataRowState.Added);
            var modified = table.GetChangedRowCount(DataRowState.Modified);
            var deleted = table.GetChangedRowCount(DataRowState.Deleted);
            _executionTracker.StartWriting(dataEntity.DisplayName, added, modified, deleted);
            var tableStatistics = dataEntity.Write(table);
            // Row errors and rejections must be applied before AcceptChanges below, or failed rows
            // would be committed as successful.
            UpdateStatistics(table, tableStatistics);
            _executionTracker.FinishWriting(tableStatistics);
            table.AcceptChanges();
            // The order in which entities are added defines their index in EntityStatistics.
            history.AddItem(tableStatistics);
        }

        private static void UpdateStatistics(DataTable table, IEntityStatistics tableStatistics)
        {
            if (tableStatistics.AbortingError != null)
            {
                // An aborting error is copied to every row that still has a change.
                foreach (DataRow row in table.Rows)
                {
                    if (row.RowState != DataRowState.Unchanged)
                    {
                        row.RowError = tableStatistics.AbortingError.Message;
                    }
                }
            }

            foreach (var errorRow in tableStatistics.Errors)
            {
                var changedRow = table.FindRow(errorRow.RecordKey);
                // An existing relevant error, such as the aborting message set above, is kept
                // rather than overwritten.
                if (!changedRow.HasRelevantErrors())
                {
                    changedRow.RowError = errorRow.Error.Message;
                }
                // The failed row is rejected so its pending change is undone before the table is
                // accepted.
                changedRow.RejectSafely();
            }

            foreach (DataRow row in table.Rows)
            {
                if (row.RowState == DataRowState.Deleted && row.HasRelevantErrors())
                {
                    // Workaround to avoid 'Row has been removed from table and does not have any data.' during commit of changed tables
                    row.RejectSafely();
                }
            }
        }

        /// <summary>
        /// Order matters: the tracker switches state, the metabase is rebuilt from the merged
        /// tables and the history item, and the counts are normalized last.
        /// </summary>
        private void PerformPostSynchronizationTasks(SynchronizationStatistics historyItem, SynchronizationTable synchronizationTable)
        {
            _executionTracker.PostSync();
            UpdateMetabase(historyItem, synchronizationTable);
            UpdateHistoryItem(historyItem);
        }

        private void UpdateMetabase(SynchronizationStatistics historyItem, SynchronizationTable synchronizationTable)
        {
            var updater = new MetabaseUpdater(synchronizationTable);
            updater.Update(historyItem);
            // A new metabase entity writes the table MetabaseUpdater has just filled.
            _entityFactory.CreateMetabase(_definition).Write(synchronizationTable.MetabaseTable);
        }

        private void UpdateHistoryItem(SynchronizationStatistics historyItem)
        {
            // Only a negative unchanged count is corrected; zero or positive values are left as
            // they are.
            if (historyItem.UnchangedCount >= 0)
            {
                return;
            }

            // The deficit is moved into SuccessfulCount, which never goes below zero. For example,
            // successful 10 and unchanged -3 give 7 and 0, while successful 2 and unchanged -5
            // give 0 and 0.
            historyItem.SuccessfulCount += historyItem.UnchangedCount;
            historyItem.UnchangedCount = 0;
            if (historyItem.SuccessfulCount < 0)
            {
                historyItem.SuccessfulCount = 0;
            }
        }

        private void OnFinished(SynchronizationStatistics historyItem, SynchronizationDetails synchronizationDetails)
        {
            var args = new ConnectionFinishedEventArgs(historyItem, synchronizationDetails);
            // Raised on the worker thread, so handlers run off the caller's thread.
            Finished(this, args);
        }

        /// <summary>
        /// Runs on the calling thread with no tracker, history or metabase involved. It reads both
        /// entities and builds the mapping, throwing the same mapping errors a run would.
        /// </summary>
        public void ValidateMappings()
        {
            using (var leftTable = new DataTable())
            using (var rightTable = new DataTable())
            {
                ReadEntity(0, leftTable);
                ReadEntity(1, rightTable);
                // Uses the SynchronizationTable constructor without a metabase table.
                var synchronizationTable = new SynchronizationTable(GetConfiguration(), leftTable, rightTable);

                CreateMappings(synchronizationTable);
            }
        }

        private void ReadEntity(int entityIndex, DataTable table)
        {
            // Reads with the deletion-protection-agnostic overload and passes 1 as the second
            // argument to Read.
            CreateDataEntity(_definition.DataEntityDefinitions[entityIndex]).Read(table, 1);
        }
    }
}
