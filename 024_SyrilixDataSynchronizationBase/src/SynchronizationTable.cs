/*
 * Builds and maintains the metabase for a two-table synchronization: a DataTable that records, per
 * synchronized pair, a Guid row id, the left and right primary key values (LeftKey0…, RightKey0…),
 * copies of mapped and mandatory fields, and a SilentOperation flag. The metabase is set up
 * lazily: the first read of MetabaseTable, which enumeration and FindTable also do, runs
 * Initialize once. Initialize either rebuilds a metabase from key matches on a first sync or
 * extends an existing one, then hooks Guid key generation, aligns locales and merges metabase
 * column mappings into Mapping. Enumeration then hands left, right and metabase tables to
 * SynchronizationLinker.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml.Linq;
using Syrilix.CloudConnector.Common;
using Syrilix.Common;
using Syrilix.Common.Exceptions;
using Syrilix.Data.Synchronization.Base.Internal;
using Syrilix.Data.Synchronization.Common;
using Syrilix.Diagnostics;

namespace Syrilix.Data.Synchronization.Base
{
    /// <summary>
    /// Owns the metabase table; the left and right tables are only extended with columns and
    /// extended properties.
    /// </summary>
    internal class SynchronizationTable : IEnumerable<SynchronizationRow>, IDisposable
    {
        /// <summary>
        /// Column holding each metabase row's Guid; a column of the same name is added to the left
        /// and right tables so their rows can point at a metabase row.
        /// </summary>
        private const string METABASE_ID = "Metabase_ID";
        /// <summary>
        /// Prefix that separates right-side copies of fields from left-side copies, which keep the
        /// bare column name in the metabase.
        /// </summary>
        private const string RIGHT_METABASE_COLUMN_PREFIX = "right_";

        /// <summary>
        /// Extended property on a right_ metabase column naming the left column it was paired with,
        /// so a changed mapping can be detected on a later run.
        /// </summary>
        private const string SOURCE_COLUMNNAME_EXTENDED_PROPERTY_KEY = "SourceColumnName";

        private const string SILENT_OPERATION = "SilentOperation";

        private DataTable _metabaseTable;

        private bool _isInitialized;

        /// <summary>
        /// With a null metabaseTable the run counts as an initial synchronization, and Initialize
        /// will try to build the metabase from mapped keys.
        /// </summary>
        public SynchronizationTable(SynchronizationConfiguration configuration, DataTable leftTable, DataTable rightTable, DataTable metabaseTable, Mapping<IConflictResolutionStrategy> mapping)
        {
            Mapping = mapping;
            Configuration = configuration;
            LeftTable = leftTable;
            RightTable = rightTable;
            _metabaseTable = metabaseTable;
            IsInitialSynchronization = _metabaseTable == null;
        }

        public SynchronizationTable(SynchronizationConfiguration configuration, DataTable leftTable, DataTable rightTable)
            : this(configuration, leftTable, rightTable, null, new Mapping<IConflictResolutionStrategy>())
        {
        }

        public SynchronizationTable(SynchronizationConfiguration configuration, DataTable leftTable, DataTable rightTable, DataTable metabaseTable)
            : this(configuration, leftTable, rightTable, metabaseTable, new Mapping<IConflictResolutionStrategy>())
        {
        }

        public DataTable LeftTable { get; }

        public DataTable RightTable { get; }

        public Mapping<IConflictResolutionStrategy> Mapping { get; set; }

        public bool IsInitialSynchronization { get; }

        /// <summary>
        /// Reading this property runs Initialize on first access, so the metabase and Mapping only
        /// reach their final shape after it has been read.
        /// </summary>
        public DataTable MetabaseTable
        {
            get
            {
                Initialize();
                return _metabaseTable;
            }
        }

        public SynchronizationConfiguration Configuration { get; }

        public IEnumerator<SynchronizationRow> GetEnumerator()
        {
            return GetEnumerator(false);
        }

        /// <summary>
        /// Reads MetabaseTable rather than the field, so enumerating forces initialization before
        /// the linker sees the tables.
        /// </summary>
        public IEnumerator<SynchronizationRow> GetEnumerator(bool includeChangedRows)
        {
            return new SynchronizationLinker(Configuration.Converter, Configuration.Comparer, LeftTable, RightTable, MetabaseTable, Mapping, includeChangedRows);
        }

        public bool HasWritableMappedKey()
        {
            var source = GetSourceTable();
            return HasWritableMappedKey(source, Mapping);
        }

        /// <summary>
        /// True when some target row has no source row with the same key. The key is the
        /// target-side columns mapped to the source primary key; when there are none and that key
        /// is not writable, the target's own primary key is used instead.
        /// </summary>
        public bool HasTargetUnmatchedRows()
        {
            var sourceTable = GetSourceTable();
            var destinationTable = GetTargetTable();
            var mappedKey = GetMappedKey(sourceTable, Mapping);
            if (mappedKey.Length == 0 && !HasWritableMappedKey(sourceTable, Mapping))
                mappedKey = destinationTable.PrimaryKey;

            return TargetTableContainsUnmatchedColumns(sourceTable, destinationTable, mappedKey);
        }

        /// <summary>
        /// RightToLeft makes the right table the source; every other SynchronizationType uses the
        /// left table.
        /// </summary>
        public DataTable GetSourceTable()
        {
            return Configuration.SynchronizationType == SynchronizationType.RightToLeft ? RightTable : LeftTable;
        }

        public DataTable GetTargetTable()
        {
            return Configuration.SynchronizationType == SynchronizationType.RightToLeft ? LeftTable : RightTable;
        }

        /// <summary>
        /// Unhooks GenerateKey only from the metabase before disposing it; the left and right
        /// tables are not disposed here.
        /// </summary>
        public void Dispose()
        {
            GC.SuppressFinalize(this);
            if (_metabaseTable == null)
                return;
            _metabaseTable.TableNewRow -= GenerateKey;
            _metabaseTable.Dispose();
        }

        ~SynchronizationTable()
        {
            Dispose();
        }

        /// <summary>
        /// Matches table and column names case-insensitively; an empty column name and an unknown
        /// column both throw, so a null result never reaches the caller.
        /// </summary>
        public DataColumn FindColumn(string tableName, string columnName)
        {
            if (String.IsNullOrEmpty(columnName))
                throw ErrorHandling.CreateException(Properties.Messages.EmptyColumnNameInMappingErrorMessage, tableName);

            var column = FindTable(tableName).Columns
                                             .Cast<DataColumn>()
                                             .FirstOrDefault(x => x.ColumnName.EqualsIgnoreCase(columnName));

            if (column == null)
                throw ErrorHandling.CreateException<ArgumentOutOfRangeException>(Properties.Messages.ColumnNotFoundInTableErrorMessage, columnName, tableName);

            return column;
        }
        
        /// <summary>
        /// A column counts when it is mapped, part of its table's primary key, the table's change
        /// detection field, or one of the table's metabase mandatory fields.
        /// </summary>
        public bool IsColumnSignificant(DataColumn column)
        {
            return Mapping.IsMapped(column) ||
                   column.Table.PrimaryKey.Contains(column) ||
                   column.Table.GetChangeDetectionField() == column.ColumnName ||
                   column.Table.GetMetabaseMandatoryFields().Contains(column);
        }

        /// <summary>
        /// Runs once; _isInitialized is set only after every step succeeds, so an exception leaves
        /// the object to retry on the next MetabaseTable read. The order matters: key generation is
        /// hooked after the metabase exists, and AddMetabaseMappings runs last because it replaces
        /// Mapping, which the earlier steps still read without the metabase entries.
        /// </summary>
        private void Initialize()
        {
            if (_isInitialized)
                return;

            if (IsInitialSynchronization && HasWritableMappedKey())
            {
                try
                {
                    // If building from keys fails, the attempt is logged and the metabase is
                    // initialized empty so the run can continue.
                    BuildNewMetabaseFromMappedKey();
                }
                catch (Exception x)
                {
                    Logger.Write(LoggingLevel.Warning, "Metabase could not be created automatically: {0}", x.Message);
                    InitializeMetabase();
                }
            }
            else
                InitializeMetabase();
            InitializeKeyGeneration();
            HandleLocales();
            AddMetabaseMappings();
            _isInitialized = true;
        }

        /// <summary>
        /// Uses the MetabaseTable property, so a lookup that falls through to the metabase name
        /// also triggers initialization.
        /// </summary>
        private DataTable FindTable(string tableName)
        {
            var sourceTable = GetSourceTable();
            var destinationTable = GetTargetTable();

            if (sourceTable.TableName.EqualsIgnoreCase(tableName))
                return sourceTable;
            if (destinationTable.TableName.EqualsIgnoreCase(tableName))
                return destinationTable;
            if (MetabaseTable.TableName.EqualsIgnoreCase(tableName))
                return _metabaseTable;

            throw ErrorHandling.CreateException<ArgumentOutOfRangeException>(Properties.Messages.UnknownTableErrorMessage, tableName);
        }

        /// <summary>
        /// An empty key means nothing can be matched, so the answer is false rather than true.
        /// </summary>
        private bool TargetTableContainsUnmatchedColumns(DataTable sourceTable, DataTable destinationTable, DataColumn[] keyColumns)
        {
            if (keyColumns.Length == 0)
                return false;
            foreach (DataRow row in destinationTable.Rows)
            {
                var key = GetKeyValues(keyColumns, row);
                try
                {
                    // Rows.Find searches on the source table's primary key, so the key values must
                    // line up with that key's columns in order.
                    if (sourceTable.Rows.Find(key) == null)
                        return true;
                }
                catch (FormatException)
                {
                    // If a format exception occurs that probably means that a different type
                    // was used and the default MappingInvestigator could not handle this type mismatch.
                    // Probably a CONN-Script was involved in mapping. To be sure we do not 
                    // run into trouble by trying to automatically generate a metabase
                    // simply skip this step.
                    return false;
                }
                catch (ConversionFailedException)
                {
                    // A key value that cannot be converted is treated the same as a format error:
                    // no unmatched rows are reported.
                    return false;
                }
            }

            return false;
        }

        /// <summary>
        /// Values that do not implement IConvertible are wrapped in ExtendedConvertible together
        /// with the configured converter before they are used in a Find lookup.
        /// </summary>
        private object[] GetKeyValues(IList<DataColumn> keyColumns, DataRow row)
        {
            var key = new object[keyColumns.Count];
            for (var i = 0; i < keyColumns.Count; i++)
            {
                var dataItem = row[keyColumns[i]];
                if (!(dataItem is IConvertible))
                    dataItem = new ExtendedConvertible(dataItem, Configuration.Converter);
                key[i] = dataItem;
            }
            return key;
        }

        /// <summary>
        /// Writable means every source primary key column is mapped and none of the columns they
        /// map to is read-only.
        /// </summary>
        private bool HasWritableMappedKey(DataTable table, Mapping<IConflictResolutionStrategy> mapping)
        {
            if (!mapping.AreMapped(table.PrimaryKey))
                return false;

            return GetMappedKey(table, mapping).All(x => !x.ReadOnly);
        }

        /// <summary>
        /// Drops metabase columns from the result, since after AddMetabaseMappings the primary key
        /// columns are also mapped to LeftKey/RightKey columns.
        /// </summary>
        private DataColumn[] GetMappedKey(DataTable table, Mapping<IConflictResolutionStrategy> mapping)
        {
            return table.PrimaryKey.Where(mapping.IsMapped).SelectMany(mapping.GetMappedColumns).Where(x => x.Table != _metabaseTable).ToArray();
        }

        /// <summary>
        /// Runs before InitializeKeyGeneration, so NewRow does not fill Metabase_ID here and the
        /// loop sets it by hand.
        /// </summary>
        private void BuildNewMetabaseFromMappedKey()
        {
            Logger.Write(LoggingLevel.Info, "No metabase found, but there are writable key(s). Building initial metabase based on these key(s).");

            var key = GetMappedKey(LeftTable, Mapping);
            if (key.Length == 0 && !HasWritableMappedKey())
                key = RightTable.PrimaryKey;

            // A right table without a primary key gets the mapped key as its key; duplicates are
            // deleted first, because a primary key must be unique, and AcceptChanges then drops
            // the deleted rows.
            if (!RightTable.HasPrimaryKey())
            {
                RemoveDuplicateKeys(RightTable, key);
                RightTable.PrimaryKey = key;
                RightTable.AcceptChanges();
            }

            InitializeMetabase();
            if (_metabaseTable == null)
                throw new InvalidOperationException("Metabase could not be initialized!");
            // Each left row gets a metabase row holding its key values; the row is only added when
            // a right row with matching key values exists, so unmatched left rows leave no trace
            // in the metabase.
            foreach (DataRow row in LeftTable.Rows)
            {
                var metabaseRow = _metabaseTable.NewRow();
                metabaseRow[METABASE_ID] = Guid.NewGuid();
                for (var i = 0; i < LeftTable.PrimaryKey.Length; i++)
                    metabaseRow["LeftKey" + i] = row[LeftTable.PrimaryKey[i]];
                var rightRow = RightTable.FindRows(key, row.Id().ToArray()).FirstOrDefault();
                if (rightRow != null)
                {
                    for (var i = 0; i < RightTable.PrimaryKey.Length; i++)
                        metabaseRow["RightKey" + i] = rightRow[RightTable.PrimaryKey[i]];
                    _metabaseTable.Rows.Add(metabaseRow);
                }
            }

            // Committing makes the prebuilt pairs look unchanged, as if read from an existing
            // metabase.
            _metabaseTable.AcceptChanges();
        }

        /// <summary>
        /// Keeps the first row of each group sharing the same key values and queues the others.
        /// Deleting after the loop avoids changing the rows while they are enumerated. Example:
        /// three rows with key 5 give FindRows three matches, and matches 2 and 3 are queued.
        /// </summary>
        private static void RemoveDuplicateKeys(DataTable table, DataColumn[] key)
        {
            var rowsForRemoval = new List<DataRow>();
            foreach (DataRow row in table.Rows)
            {
                var values = row.Values(key);
                var foundRows = table.FindRows(key, values);
                //remove dublicated rows
                if (foundRows.Count > 1)
                {
                    for (int x = 1; x < foundRows.Count; x++)
                    {
                        rowsForRemoval.Add(foundRows.ElementAt(x));
                    }
                }
            }

            foreach (var row in rowsForRemoval)
            {
                row.Delete();
            }
        }

        /// <summary>
        /// Works for both a fresh and a loaded metabase: every CreateColumn call reuses an existing
        /// column of that name, adding it only when missing or converting it when its type changed.
        /// </summary>
        private void InitializeMetabase()
        {
            Logger.Write(LoggingLevel.Info, "Initializing Metabase.");

            if (_metabaseTable == null)
            {
                Logger.Write(LoggingLevel.Debug, "No metabase exists. Creating new one.");
                // A new metabase is case-sensitive and marks both data tables with InitialSync.
                _metabaseTable = new DataTable("Metabase") { CaseSensitive = true };
                SetInitialSyncMarkers();
            }

            HandleOldFileReferenceFields(_metabaseTable);

            var idColumn = new DataColumn(METABASE_ID, typeof(Guid));
            CreateColumn(_metabaseTable, idColumn);

            var silentOperationColumn = new DataColumn(SILENT_OPERATION, typeof(Boolean));
            CreateColumn(_metabaseTable, silentOperationColumn);

            // Deleted rows are skipped because their values cannot be written. Existing rows get a
            // Guid when theirs is empty, and every SilentOperation flag starts the run as false.
            foreach (DataRow row in _metabaseTable.Rows)
            {
                if (row.RowState != DataRowState.Deleted)
                {
                    if (IsEmpty(row[METABASE_ID]))
                        row[METABASE_ID] = Guid.NewGuid();
                    row[SILENT_OPERATION] = false;
                }
            }

            _metabaseTable.PrimaryKey = new[] { _metabaseTable.Columns[METABASE_ID] };

            // This column has no table; CreateColumn copies it into each data table, extended
            // properties included, so one instance serves as a template for both.
            var metabaseLeftIdColumn = new DataColumn(METABASE_ID, typeof(Guid));
            metabaseLeftIdColumn.ExtendedProperties.Add("DoesNotAffectRowState", true);
            metabaseLeftIdColumn.SetInternal();
            CreateColumn(LeftTable, metabaseLeftIdColumn);
            CreateColumn(RightTable, metabaseLeftIdColumn);

            CreateMetabaseKeyColumns(LeftTable, "LeftKey");
            CreateMetabaseKeyColumns(RightTable, "RightKey");
            AddMappedColumns();
            AddMandatoryUnmappedFields();
            SetOppositeDataEntityNames();
            // Committing the setup changes keeps column additions and value resets from showing as
            // row changes in the sync.
            _metabaseTable.ClearRowColumnsToBeSkippedOnReadBack();
            _metabaseTable.AcceptChanges();

            Logger.Write(LoggingLevel.Info, "-> Metabase successfully initalized.");
        }

        /// <summary>
        /// Copies every column flagged as a metabase mandatory field into the metabase under the
        /// given prefix, e.g. right_Status for a flagged right-table column Status.
        /// </summary>
        private void AddMetabaseMandatoryFlaggedColumns(DataTable table, string prefix)
        {
            var columns = table.Columns.Cast<DataColumn>()
                               .Where(x => x.HasFlag("CloudConnector.MetabaseMandatoryField"));

            foreach (var column in columns)
            {
                CreateColumn(_metabaseTable, column, prefix + column.ColumnName);
            }
        }

        /// <summary>
        /// Each mapped left column is stored under its own name and its right counterpart under
        /// right_ plus the right name. The right copy is seeded from the left copy's values when it
        /// is first created.
        /// </summary>
        private void AddMappedColumns()
        {
            foreach (DataColumn column in LeftTable.Columns)
            {
                if (!Mapping.IsMapped(column))
                    continue;
                CreateColumn(_metabaseTable, column, column.ColumnName);
                var leftMappedColumn = Mapping.GetMappedColumn(column);
                CreateColumn(_metabaseTable, leftMappedColumn, RIGHT_METABASE_COLUMN_PREFIX + leftMappedColumn.ColumnName, _metabaseTable.Columns[column.ColumnName]);
                HandleChangedMapping(column.ColumnName, RIGHT_METABASE_COLUMN_PREFIX + leftMappedColumn.ColumnName);
            }
        }

        /// <summary>
        /// On the first run the right_ column only records its left partner. When a later run pairs
        /// it with a different left column, both columns are reset to their type's default in every
        /// row, because the stored values belong to the old pairing.
        /// </summary>
        private void HandleChangedMapping(string columnName, string mappedColumnName)
        {
            if (String.IsNullOrEmpty(GetSourceColumnProperty(_metabaseTable.Columns[mappedColumnName])))
            {
                SetSourceColumnProperty(_metabaseTable.Columns[mappedColumnName], columnName);
                return;
            }
            if (GetSourceColumnProperty(_metabaseTable.Columns[mappedColumnName]).Equals(columnName))
                return;

            Logger.Write(LoggingLevel.Warning, "Resetting columns '{0}' and '{1}' in the metabase because their mapping changed.", columnName, mappedColumnName);

            SetSourceColumnProperty(_metabaseTable.Columns[mappedColumnName], columnName);
            foreach (DataRow row in _metabaseTable.Rows)
            {
                row[columnName] = _metabaseTable.Columns[columnName].DataType.GetDefaultValue();
                row[mappedColumnName] = _metabaseTable.Columns[mappedColumnName].DataType.GetDefaultValue();
            }
        }

        /// <summary>
        /// Stores each table's name on the other table unless a name is already set there.
        /// </summary>
        private void SetOppositeDataEntityNames()
        {
            if (LeftTable.ExtendedProperties.ContainsKey("OppositeDataEntityName") == false &&
                RightTable != null && !String.IsNullOrEmpty(RightTable.TableName))
                LeftTable.ExtendedProperties.Add("OppositeDataEntityName", RightTable.TableName);

            if (RightTable.ExtendedProperties.ContainsKey("OppositeDataEntityName") == false &&
                LeftTable != null && !String.IsNullOrEmpty(LeftTable.TableName))
                RightTable.ExtendedProperties.Add("OppositeDataEntityName", LeftTable.TableName);
        }

        private void SetInitialSyncMarkers()
        {
            if (LeftTable.ExtendedProperties.ContainsKey("InitialSync") == false)
                LeftTable.ExtendedProperties.Add("InitialSync", true);
            if (RightTable.ExtendedProperties.ContainsKey("InitialSync") == false)
                RightTable.ExtendedProperties.Add("InitialSync", true);
        }

        private void AddMandatoryUnmappedFields()
        {
            AddChangeDetectionField(LeftTable, String.Empty, "LeftKey");
            AddChangeDetectionField(RightTable, RIGHT_METABASE_COLUMN_PREFIX, "RightKey");
            AddConflictRoleField(LeftTable, String.Empty);
            AddConflictRoleField(RightTable, RIGHT_METABASE_COLUMN_PREFIX);
            AddMetabaseMandatoryFlaggedColumns(LeftTable, string.Empty);
            AddMetabaseMandatoryFlaggedColumns(RightTable, RIGHT_METABASE_COLUMN_PREFIX);
        }

        /// <summary>
        /// A metabase whose FileContent column is still a string is converted to IStreamSource.
        /// Empty or unparsable text and XML without a File attribute become an empty FileReference;
        /// otherwise the attribute value is used.
        /// </summary>
        private void HandleOldFileReferenceFields(DataTable table)
        {
            if (!table.Columns.Contains("FileContent"))
                return;
            var col = table.Columns["FileContent"];
            if (col.DataType != typeof(string))
                return;
            table.ChangeColumnType<string>(col, typeof(IStreamSource), x =>
                {
                    if (String.IsNullOrEmpty(x))
                        return new FileReference();
                    XElement element;
                    try
                    {
                        element = XElement.Parse(x);
                    }
                    catch (global::System.Xml.XmlException)
                    {
                        return new FileReference();
                    }
                    var fileAttribute = element.Attribute("File");
                    if (fileAttribute == null)
                        return new FileReference();
                    return new FileReference(fileAttribute.Value);
                });
        }

        private void CreateColumn(DataTable table, DataColumn column)
        {
            CreateColumn(table, column, column.ColumnName);
        }

        /// <summary>
        /// Passes the target's existing column of the source name as the value source, which
        /// GetOrCreateColumn only uses for new right_ columns.
        /// </summary>
        private void CreateColumn(DataTable table, DataColumn sourceColumn, string fieldName)
        {
            CreateColumn(table, sourceColumn, fieldName, table.Columns[sourceColumn.ColumnName]);
        }

        /// <summary>
        /// When an existing column's type differs from the source, all values are converted first,
        /// then the column is dropped and recreated with the new type, and the values are written
        /// back by row index. A value that cannot be converted aborts this with
        /// InvalidMetabaseException.
        /// </summary>
        private void CreateColumn(DataTable table, DataColumn sourceColumn, string fieldName, DataColumn dataSourceColumn)
        {
            var targetColumn = GetOrCreateColumn(table, sourceColumn, fieldName, dataSourceColumn);

            if (targetColumn.DataType == sourceColumn.DataType)
                return;

            // Template columns without a table, like the Metabase_ID one, are reported under the
            // metabase's name.
            var sourceTable = sourceColumn.Table ?? _metabaseTable;
            try
            {
                Logger.Write(LoggingLevel.Debug, "Data type of field '{0}' in table '{1}' was changed from '{2}' to '{3}'. Current metabase data will be converted.", sourceColumn.ColumnName, sourceTable.TableName, targetColumn.DataType, sourceColumn.DataType);
                var convertedValues = table.Rows.Cast<DataRow>()
                                           .Select(row => Configuration.Converter.Convert(targetColumn, sourceColumn, row[fieldName]))
                                           .ToList();
                table.Columns.Remove(fieldName);
                CopyColumn(table, sourceColumn, fieldName);
                for (var row = 0; row < convertedValues.Count; row++)
                {
                    table.Rows[row][fieldName] = convertedValues[row];
                    table.AcceptChanges();
                }
            }
            catch (ConversionFailedException x)
            {
                throw new InvalidMetabaseException(String.Format("The type of field '{0}' in table '{1}' was changed from '{2}' to '{3}'. Since there is no conversion method to convert the value '{4}', the metabase could not be adjusted accordingly. If you intend to set up a new connection, it is recommended to duplicate the existing connection.", sourceColumn.ColumnName, sourceTable.TableName, targetColumn.DataType, sourceColumn.DataType, x.SourceValue), x);
            }
        }

        /// <summary>
        /// An existing column is returned as it is. A newly created right_ column with a value
        /// source is filled from that source wherever the comparer finds the two values different.
        /// </summary>
        private DataColumn GetOrCreateColumn(DataTable table, DataColumn sourceColumn, string fieldName, DataColumn dataSourceColumn)
        {
            var col = table.Columns[fieldName];
            if (col != null)
                return col;
            col = CopyColumn(table, sourceColumn, fieldName);

            if (dataSourceColumn == null)
                return col;

            if (!HasMetabaseColumnPrefix(fieldName))
                return col;

            foreach (DataRow row in table.Rows)
            {
                if (!Configuration.Comparer.AreEqual(dataSourceColumn, row[dataSourceColumn], col, row[col]))
                    row[fieldName] = Configuration.Converter.Convert(dataSourceColumn, col, row[dataSourceColumn]);
            }
            return col;
        }

        /// <summary>
        /// Copies name, type, extended properties and AutoIncrement; other column settings are not
        /// copied.
        /// </summary>
        private static DataColumn CopyColumn(DataTable table, DataColumn sourceColumn, string fieldName)
        {
            if (table.TableName == "Metabase")
                Logger.Write(LoggingLevel.Audit, "Creating new column '{0}' of type '{1}' in Metabase", fieldName, sourceColumn.DataType, table.TableName);

            var newColumn = table.Columns.Add(fieldName, sourceColumn.DataType);

            foreach (var key in sourceColumn.ExtendedProperties.Keys)
                newColumn.ExtendedProperties.Add(key, sourceColumn.ExtendedProperties[key]);

            newColumn.AutoIncrement = sourceColumn.AutoIncrement;
            return newColumn;
        }

        private static void SetSourceColumnProperty(DataColumn newColumn, string sourceColumnName)
        {
            if (newColumn.ExtendedProperties.ContainsKey(SOURCE_COLUMNNAME_EXTENDED_PROPERTY_KEY))
                newColumn.ExtendedProperties[SOURCE_COLUMNNAME_EXTENDED_PROPERTY_KEY] = sourceColumnName;
            else
                newColumn.ExtendedProperties.Add(SOURCE_COLUMNNAME_EXTENDED_PROPERTY_KEY, sourceColumnName);
        }

        private static string GetSourceColumnProperty(DataColumn column)
        {
            if (!column.ExtendedProperties.ContainsKey(SOURCE_COLUMNNAME_EXTENDED_PROPERTY_KEY))
                return String.Empty;
            return (String) column.ExtendedProperties[SOURCE_COLUMNNAME_EXTENDED_PROPERTY_KEY];
        }

        private static bool HasMetabaseColumnPrefix(string fieldName)
        {
            return fieldName.StartsWith(RIGHT_METABASE_COLUMN_PREFIX);
        }
        
        /// <summary>
        /// Empty covers null, DBNull, anything whose text form is empty, and Guid.Empty.
        /// </summary>
        private static bool IsEmpty(object value)
        {
            return (value == null) ||
                   (value == DBNull.Value) ||
                   (String.IsNullOrEmpty(value.ToString()) || ((value is Guid) && ((Guid) value == Guid.Empty)));
        }

        /// <summary>
        /// Creates prefix0..prefixN-1 for an N-column key, then removes higher-numbered columns
        /// left by an earlier, longer key. Example: LeftKey0..LeftKey2 from a three-column key with
        /// a one-column key now: LeftKey1 and LeftKey2 are removed.
        /// </summary>
        private void CreateMetabaseKeyColumns(DataTable table, string keyNamePrefix)
        {
            for (var i = 0; i < table.PrimaryKey.Length; i++)
                CreateColumn(_metabaseTable, table.PrimaryKey[i], keyNamePrefix + i);
            // If the primary key had less columns than the previous one the metabase will be messed
            // if the primary keys before were not removed.
            int max;
            for (max = table.PrimaryKey.Length; _metabaseTable.Columns.Contains(keyNamePrefix + max); max++)
            {
                _metabaseTable.Columns.Remove(keyNamePrefix + max);
            }
        }

        /// <summary>
        /// A configured conflict role field must exist in the table, or an ArgumentException is
        /// thrown; no configured field means nothing is added.
        /// </summary>
        private void AddConflictRoleField(DataTable table, string columnNamePrefix)
        {
            var conflictRoleField = table.GetConflictRoleField();
            if (String.IsNullOrEmpty(conflictRoleField))
                return;
            if (!table.Columns.Contains(conflictRoleField))
                throw ErrorHandling.CreateException<ArgumentException>(Properties.Messages.UnknownConflictRoleFieldErrorMessage, conflictRoleField, table.TableName);
            string fieldName = columnNamePrefix + conflictRoleField;
            CreateColumn(_metabaseTable, table.Columns[conflictRoleField], fieldName);
        }

        /// <summary>
        /// Only a change detection column that is new to the metabase gets initial values, so
        /// values recorded on earlier runs are kept.
        /// </summary>
        private void AddChangeDetectionField(DataTable table, string columnNamePrefix, string primaryKeyName)
        {
            var changeDetectionField = table.GetChangeDetectionField();
            if (String.IsNullOrEmpty(changeDetectionField))
                return;
            if (!table.Columns.Contains(changeDetectionField))
                throw ErrorHandling.CreateException<ArgumentException>(Properties.Messages.UnknownChangesDetectionFieldErrorMessage, changeDetectionField, table.TableName);
                
            var fieldName = columnNamePrefix + changeDetectionField;
            var isNewColumn = !_metabaseTable.Columns.Contains(fieldName);
            CreateColumn(_metabaseTable, table.Columns[changeDetectionField], fieldName);
            if (isNewColumn)
                AssignInitialValue(table, fieldName, changeDetectionField, primaryKeyName);
        }

        /// <summary>
        /// Only DateTime fields are seeded. For each metabase row whose data row is found, the
        /// stored value is the last successful sync time when the row's timestamp is missing or
        /// later than that time. Example: sync 10:00, row changed 11:00 stores 10:00; changed 09:00
        /// is left as it was.
        /// </summary>
        private void AssignInitialValue(DataTable dataSourceTable, string metabaseColumnName, string dataSourceColumnName, string primaryKeyName)
        {
            if (dataSourceTable.Columns[dataSourceColumnName].DataType != typeof(DateTime))
                return;

            foreach (DataRow metabaseRow in _metabaseTable.Rows)
            {
                var primaryKey = GetPrimaryKeyForDataSource(metabaseRow, primaryKeyName);
                var row = dataSourceTable.Rows.Find(primaryKey);
                if (row != null)
                {
                    var changeTimeStamp = row[dataSourceColumnName] as DateTime?;
                    var syncTime = GetLastSuccessfulSync();
                    if (!changeTimeStamp.HasValue)
                        metabaseRow[metabaseColumnName] = syncTime;
                    else if (syncTime < changeTimeStamp.Value)
                        metabaseRow[metabaseColumnName] = syncTime;
                }
            }
        }

        /// <summary>
        /// Collects the values of every column whose name starts with the prefix, in column order.
        /// For LeftKey0 and LeftKey1 that is the left key in primary key order.
        /// </summary>
        private object[] GetPrimaryKeyForDataSource(DataRow metabaseRow, string primaryKeyName)
        {
            return metabaseRow.Table.Columns
                                 .Cast<DataColumn>()
                                 .Where(column => column.ColumnName.StartsWith(primaryKeyName))
                                 .Select(column => metabaseRow[column])
                                 .ToArray();
        }

        /// <summary>
        /// MaxValue stands in when no usable time is stored; the change timestamp is then stored
        /// only for rows that have none.
        /// </summary>
        private DateTime GetLastSuccessfulSync()
        {
            if (!_metabaseTable.ExtendedProperties.ContainsKey("CloudConnector.ChangeDetectionDefaultValue"))
                return DateTime.MaxValue;
            var value = _metabaseTable.ExtendedProperties["CloudConnector.ChangeDetectionDefaultValue"];
            if (!(value is DateTime))
                return DateTime.MaxValue;
            return (DateTime) value;
        }

        /// <summary>
        /// Metabase rows always get a Guid key on NewRow; a data table gets one only when one of
        /// its key columns carries isReplicationKey.
        /// </summary>
        private void InitializeKeyGeneration()
        {
            _metabaseTable.TableNewRow += GenerateKey;
            if (LeftTable.PrimaryKey.Any(c => c.ExtendedProperties.ContainsKey("isReplicationKey")))
                LeftTable.TableNewRow += GenerateKey;
            if (RightTable.PrimaryKey.Any(c => c.ExtendedProperties.ContainsKey("isReplicationKey")))
                RightTable.TableNewRow += GenerateKey;
        }

        /// <summary>
        /// Every primary key column of the new row gets its own Guid, in text form for string
        /// columns.
        /// </summary>
        private static void GenerateKey(object sender, DataTableNewRowEventArgs e)
        {
            foreach (var column in e.Row.Table.PrimaryKey)
            {
                object key = Guid.NewGuid();
                if (column.DataType == typeof(string))
                    key = key.ToString();
                e.Row[column] = key;
            }
        }

        /// <summary>
        /// The left table's locale wins: the metabase and the right table are switched to it when
        /// they differ.
        /// </summary>
        private void HandleLocales()
        {
            SaveLocale(LeftTable, _metabaseTable);
            SaveLocale(LeftTable, RightTable);
        }

        private static void SaveLocale(DataTable localeTable, DataTable targetTable)
        {
            Logger.Write(LoggingLevel.Info, "Checking tables '{0}' and '{1}' for localization", localeTable.TableName, targetTable.TableName);
            if (localeTable.Locale.Equals(targetTable.Locale))
            {
                Logger.Write(LoggingLevel.Info, "Tables '{0}' and '{1}' have same localization: '{2}'. No operation needed.", localeTable.TableName, targetTable.TableName, targetTable.Locale.Name);
                return;
            }

            Logger.Write(LoggingLevel.Info, "Different localizations found for tables '{0}':'{1}' and '{2}':'{3}'.", localeTable.TableName, localeTable.Locale.Name, targetTable.TableName, targetTable.Locale.Name);
            targetTable.SetLocale(targetTable.Locale);
            Logger.Write(LoggingLevel.Info, "Changing table '{0}' localization from '{1}' '{2}'", targetTable.TableName, targetTable.Locale.Name, localeTable.Locale.Name);
            targetTable.Locale = localeTable.Locale;
        }

        /// <summary>
        /// AllowOneToMany is needed because Metabase_ID maps to both data tables. The metabase
        /// pairs are placed ahead of the existing mapping, and the result replaces Mapping.
        /// </summary>
        private void AddMetabaseMappings()
        {
            var metabaseMapping = new MappingDefinition { AllowOneToMany = true };
            metabaseMapping.AddMapping(_metabaseTable.Columns[METABASE_ID], LeftTable.Columns[METABASE_ID]);
            metabaseMapping.AddMapping(_metabaseTable.Columns[METABASE_ID], RightTable.Columns[METABASE_ID]);
            for (var i = 0; i < LeftTable.PrimaryKey.Length; i++)
                metabaseMapping.AddMapping(_metabaseTable.Columns["LeftKey" + i], LeftTable.PrimaryKey[i]);
            for (var i = 0; i < RightTable.PrimaryKey.Length; i++)
                metabaseMapping.AddMapping(_metabaseTable.Columns["RightKey" + i], RightTable.PrimaryKey[i]);
            foreach (DataColumn column in LeftTable.Columns)
            {
                if (!Mapping.IsMapped(column))
                    continue;
                metabaseMapping.AddMapping(column, _metabaseTable.Columns[column.ColumnName]);
                var leftVersion = Mapping.GetMappedColumn(column);
                metabaseMapping.AddMapping(leftVersion, _metabaseTable.Columns[RIGHT_METABASE_COLUMN_PREFIX + leftVersion.ColumnName]);
            }

            Mapping = metabaseMapping + Mapping;
        }

        global::System.Collections.IEnumerator global::System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
