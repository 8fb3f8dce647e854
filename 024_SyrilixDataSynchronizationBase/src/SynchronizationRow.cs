/*
 * Holds one logical record across the synchronization roles: one DataTable and at most one DataRow
 * per TableRole. Callers register tables and rows with AddRole or SetRow, or let Create make a
 * detached row for a registered table. Columns groups each mapped metabase column with every
 * column transitively mapped to it. CommitChanges then inserts detached rows into their tables
 * after filling required values. The same two role dictionaries also serve the skip, fault,
 * conflict-field and reject queries, so a role with a table but no row counts as absent in most of
 * them.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Syrilix.Common;
using Syrilix.Data.Synchronization.Common;
using Syrilix.Diagnostics;

namespace Syrilix.Data.Synchronization.Base
{
    internal class SynchronizationRow
    {
        private readonly IDataColumnComparer _comparer;

        private readonly IDataColumnConverter _converter;

        private readonly Mapping<IConflictResolutionStrategy> _mapping;

        private readonly IDictionary<TableRole, DataRow> _rows =
            new Dictionary<TableRole, DataRow>();

        private readonly IDictionary<TableRole, DataTable> _tables =
            new Dictionary<TableRole, DataTable>();

        /// <summary>
        /// Rejects null arguments and an empty mapping, because Columns builds its groups from the
        /// mapping alone.
        /// </summary>
        public SynchronizationRow(
            IDataColumnConverter converter, IDataColumnComparer comparer, Mapping<IConflictResolutionStrategy> mapping)
        {
            ErrorHandling.CheckForNull("converter", converter);
            ErrorHandling.CheckForNull("comparer", comparer);
            ErrorHandling.CheckForNull("mapping", mapping);

            if (mapping.IsEmpty)
            {
                throw new global::System.ArgumentOutOfRangeException(
                    nameof(mapping),
                    "The mapping definition does not contain any mappings! Define at least one mapping to create a synchronization row!");
            }

            _mapping = mapping;
            _comparer = comparer;
            _converter = converter;
        }

        /// <summary>
        /// Needs a Metabase table to be registered, or the dictionary lookup throws. Each read
        /// builds new SynchronizationColumn objects and subscribes to their error events, so errors
        /// from any of them add to ColumnUpdateErrors.
        /// </summary>
        public IEnumerable<SynchronizationColumn> Columns
        {
            get
            {
                var result = new List<SynchronizationColumn>();

                foreach (DataColumn column in _tables[TableRole.Metabase].Columns)
                {
                    // Columns prefixed "right_" are skipped as group starting points, though
                    // recursion can still pull them in through another column's mapping.
                    if (!_mapping.IsMapped(column)
                        || column.ColumnName.StartsWith("right_"))
                    {
                        continue;
                    }

                    var mappedColumns = CollectMappedColumns(column);
                    var synchronizationColumn = new SynchronizationColumn(_converter, _comparer);
                    synchronizationColumn.ColumnUpdateErrorOccurred += (sender, args) => { ColumnUpdateErrors++; };

                    foreach (DataColumn mappedColumn in mappedColumns)
                    {
                        // GetRole throws if a mapped column belongs to a table that no role
                        // registered. A role registered without a row passes null as its row.
                        var role = GetRole(mappedColumn.Table);
                        synchronizationColumn.AddColumn(role, _rows[role], mappedColumn);
                        var resolution = _mapping.GetAdditionalInfo(mappedColumn);

                        // When several columns in a group carry a resolution strategy, the last
                        // non-null one in collection order wins.
                        if (resolution != null)
                        {
                            synchronizationColumn.ConflictResolution = resolution;
                        }
                    }

                    result.Add(synchronizationColumn);
                }

                return result;
            }
        }

        /// <summary>
        /// Counts ColumnUpdateErrorOccurred events raised by columns handed out through Columns;
        /// nothing here resets it.
        /// </summary>
        public int ColumnUpdateErrors { get; private set; }

        public bool IsSkipped => _rows.Values.Where(x => x != null).Any(x => x.IsSkipped());

        /// <summary>
        /// Replaces any earlier table and row for the role. Passing a null row registers only the
        /// table, which Create needs.
        /// </summary>
        public void AddRole(TableRole roleId, DataTable table, DataRow row)
        {
            if (!_rows.ContainsKey(roleId))
            {
                _rows.Add(roleId, null);
            }

            if (!_tables.ContainsKey(roleId))
            {
                _tables.Add(roleId, null);
            }

            _tables[roleId] = table;
            _rows[roleId] = row;
        }

        /// <summary>
        /// Same as AddRole, but the table is taken from row.Table, so row must not be null.
        /// </summary>
        public void SetRow(TableRole tableRole, DataRow row)
        {
            if (!_rows.ContainsKey(tableRole))
            {
                _rows.Add(tableRole, null);
            }

            if (!_tables.ContainsKey(tableRole))
            {
                _tables.Add(tableRole, null);
            }

            _tables[tableRole] = row.Table;
            _rows[tableRole] = row;
        }

        public void AddRole(TableRole roleId, DataTable table)
        {
            AddRole(roleId, table, null);
        }

        public DataRow GetRow(TableRole role)
        {
            if (!_rows.ContainsKey(role) || _rows[role] == null)
            {
                throw new global::System.InvalidOperationException(string.Format("There is no row for role '{0}'!", role));
            }

            return _rows[role];
        }

        /// <summary>
        /// Returns an empty string rather than throwing when the role has no table.
        /// </summary>
        public string GetTableName(TableRole role)
        {
            if (!_tables.TryGetValue(role, out var table))
            {
                return string.Empty;
            }

            return table.TableName;
        }

        /// <summary>
        /// A role registered with a table but no row does not exist here.
        /// </summary>
        public bool RoleExists(TableRole role)
        {
            return _rows.ContainsKey(role) && _rows[role] != null;
        }

        /// <summary>
        /// Produces one group per role that has a row, e.g. Left and Right rows with key 7 give "(
        /// Left : 7) - ( Right : 7)". Each key value is followed by ", ", and that separator is cut
        /// off before the group closes.
        /// </summary>
        public override string ToString()
        {
            var stringBuilder = new StringBuilder();

            foreach (var tableRole in _rows.Keys)
            {
                var row = _rows[tableRole];

                if (row == null)
                {
                    continue;
                }

                stringBuilder.AppendFormat("( {0} : ", tableRole);

                foreach (DataColumn column in row.Table.PrimaryKey)
                {
                    stringBuilder.AppendFormat("{0}, ", row[column]);
                }

                stringBuilder.Remove(stringBuilder.Length - 2, 2);
                stringBuilder.Append(") - ");
            }

            // Removes the trailing " - " left after the last group.
            if (stringBuilder.Length >= 3)
            {
                stringBuilder.Remove(stringBuilder.Length - 3, 3);
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// For a table named Customers with key 7 this yields "Customers : 7". GetRow throws first
        /// if the role has no row.
        /// </summary>
        public string GetHumanReadableRowIdentifier(TableRole role)
        {
            ErrorHandling.CheckForNull("role", role);

            var row = GetRow(role);

            ErrorHandling.CheckForNull("row", row);

            var tableName = GetTableName(role);

            ErrorHandling.CheckForNull("tableName", tableName);

            var identifier = new StringBuilder();
            identifier.AppendFormat("{0} : ", tableName);

            foreach (DataColumn column in row.Table.PrimaryKey)
            {
                identifier.AppendFormat("{0}, ", row[column]);
            }

            identifier.Remove(identifier.Length - 2, 2);

            return identifier.ToString();
        }

        /// <summary>
        /// When only the metabase row differs from its accepted state, it is flagged as a silent
        /// operation. Then each detached row gets default values and is added to its table.
        /// </summary>
        internal void CommitChanges()
        {
            if (!HasChanged(TableRole.Left)
                && !HasChanged(TableRole.Right)
                && HasChanged(TableRole.Metabase))
            {
                SetSilentOperation(GetRow(TableRole.Metabase), true);
            }

            // Roles without a row are skipped; the remaining rows are still committed.
            foreach (var row in _rows.Values)
            {
                if (row == null)
                {
                    continue;
                }

                // Detached rows come from Create and have never been attached to their table, so
                // adding them here performs the insert.
                if (row.RowState == DataRowState.Detached)
                {
                    try
                    {
                        row.BeginEdit();
                        SetDefaultValues(row);
                        row.EndEdit();
                        row.Table.Rows.Add(row);
                    }
                    catch (DataException dataExcpetion)
                    {
                        var keyInformation = string.Empty;
                        if (row.Id() != null
                            && !string.IsNullOrEmpty(row.Id().ToString()))
                        {
                            keyInformation = string.Format("with key '{0}' ", row.Id());
                        }

                        throw new SynchronizationException(
                            string.Format(
                                "Row {0}could not be added to the table {1} due to the following error: '{2}'.",
                                keyInformation,
                                row.Table.TableName,
                                dataExcpetion.Message), dataExcpetion);
                    }
                }
            }
        }

        /// <summary>
        /// Every state other than Unchanged counts as a change, including Added, Modified and
        /// Deleted.
        /// </summary>
        private bool HasChanged(TableRole role)
        {
            if (!RoleExists(role))
            {
                return false;
            }

            return !(GetRow(role).RowState == DataRowState.Unchanged);
        }

        /// <summary>
        /// The role's table must already be registered, or the _tables lookup throws. The new row
        /// stays detached until CommitChanges adds it.
        /// </summary>
        internal void Create(TableRole role)
        {
            if (role == TableRole.Unspecified)
            {
                throw new global::System.InvalidOperationException("The role 'Unspecified' is not valid!");
            }

            if (_rows.ContainsKey(role) && _rows[role] != null)
            {
                throw new global::System.InvalidOperationException(string.Format(
                    Properties.Messages.DuplicateRoleRowErrorMessage,
                    role));
            }

            var newRow = _tables[role].NewRow();
            var idInformationFragment = string.Empty;
            var id = newRow.Id().ToString();

            if (!string.IsNullOrEmpty(id))
            {
                idInformationFragment = string.Format(Properties.Messages.KeyInformationFragment, id);
            }

            Logger.Write(
                LoggingLevel.Info,
                "Marking new row {0}in table '{1}' with insertion request.",
                new object[] { idInformationFragment, newRow.Table.TableName });

            if (!_rows.ContainsKey(role))
            {
                _rows.Add(role, newRow);
            }

            _rows[role] = newRow;
        }

        /// <summary>
        /// When silent, AcceptChanges runs before Delete. An Added row therefore becomes Unchanged
        /// and is marked Deleted instead of simply detaching, and pending edits are accepted. The
        /// role entry is dropped, but its table stays registered.
        /// </summary>
        internal void Delete(TableRole role, bool silent = false)
        {
            if (role == TableRole.Unspecified)
            {
                throw new global::System.InvalidOperationException("The role 'Unspecified' is not valid!");
            }

            if (!_rows.ContainsKey(role) || _rows[role] == null)
            {
                throw new global::System.InvalidOperationException(
                    string.Format(
                        "The synchronization column does not contain a row for the role '{0}'!",
                        role));
            }

            var row = _rows[role];
            SetSilentOperation(row, silent);

            if (silent)
            {
                row.AcceptChanges();
            }

            row.Delete();
            _rows.Remove(role);
        }

        /// <summary>
        /// Tables without a SilentOperation column are left untouched.
        /// </summary>
        private static void SetSilentOperation(DataRow row, bool silent)
        {
            if (row.Table.Columns.Contains("SilentOperation"))
            {
                row["SilentOperation"] = silent;
            }
        }

        /// <summary>
        /// Treats DBNull, null, the empty string and Guid.Empty as missing values that
        /// SetDefaultValues may fill.
        /// </summary>
        private static bool IsNeitherNullNOrEmptyObject(object value)
        {
            return value != global::System.DBNull.Value
                   && value != null
                   && value as string != string.Empty
                   && !(value is global::System.Guid && (global::System.Guid)value == global::System.Guid.Empty);
        }

        /// <summary>
        /// Only columns without a value are touched. The last primary-key column, when it is a
        /// string or Guid, gets a generated key. Other non-nullable columns get their DefaultValue,
        /// or an empty string for string columns; anything else is left as it is.
        /// </summary>
        private static void SetDefaultValues(DataRow row)
        {
            var table = row.Table;

            foreach (DataColumn column in table.Columns)
            {
                if (IsNeitherNullNOrEmptyObject(row[column]))
                {
                    // Column has a value, skip
                    continue;
                }

                // If the column has no value, check for primary key constraint
                var last = table.PrimaryKey.LastOrDefault();
                var isFirst = last == column;

                if (isFirst)
                {
                    if (column.DataType == typeof(string) || column.DataType == typeof(global::System.Guid))
                    {
                        // Fill primary key column with guid
                        var guid = global::System.Guid.NewGuid();
                        var value = guid.ToString();

                        // A MaxLength of -1 means unlimited, so a GUID string, which is 36
                        // characters long, is kept unless the column declares a shorter limit.
                        if (value.Length > column.MaxLength && column.MaxLength != -1)
                        {
                            // The guid is too long to fit in the column.
                            // Replace it with a timestamp, which also offers a high degree of uniqueness
                            var date = new global::System.DateTime(2014, 1, 1);
                            var now = global::System.DateTime.Now;
                            var timeSpan = now - date;
                            var stamp = (long)timeSpan.TotalMilliseconds;
                            value = stamp.ToString("X"); // gets the hex value of the long stamp
                            // Waiting a millisecond keeps the next generated stamp from repeating
                            // this one.
                            global::System.Threading.Thread.Sleep(1);
                        }

                        // Say MaxLength is 1 and the table already holds rows keyed "0" and "1":
                        // the hex stamp is too long, so the loop tries "0", then "1", and settles
                        // on "2".
                        if (value.Length > column.MaxLength && column.MaxLength > 0)
                        {
                            // Timestamp was too long, fall back to just numbers.
                            for (var i = 0; i < global::System.Int32.MaxValue; i++)
                            {
                                value = i.ToString();

                                // Compares the candidate string with each existing value in this
                                // column to avoid a duplicate key.
                                var any = table.Rows.Cast<DataRow>().Any(x => value.Equals(x[column]));

                                if (!any)
                                {
                                    break;
                                }
                            }
                        }

                        row[column] = value;
                    }
                }
                else if (!column.AllowDBNull)
                {
                    if (column.DefaultValue != null
                        && column.DefaultValue != global::System.DBNull.Value)
                    {
                        row[column] = column.DefaultValue;
                    }
                    else if (column.DataType == typeof(string))
                    {
                        row[column] = string.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// Collects all columns related to the given source column and returns them in a collection
        /// of distinct columns.
        /// </summary>
        /// <param name="sourceColumn">The column to start with.</param>
        /// <returns>A collection of columns related to the given column, without duplicates.</returns>
        private IEnumerable<DataColumn> CollectMappedColumns(DataColumn sourceColumn)
        {
            var columns = new List<DataColumn>();
            CollectMappedColumns(columns, sourceColumn);
            return columns;
        }

        /// <summary>
        /// Recursively collects all columns related to the given current column and adds
        /// them to the specified collection of columns.
        /// </summary>
        /// <param name="columns">An already initialized column collection.</param>
        /// <param name="currentColumn">The column to add related columns from.</param>
        private void CollectMappedColumns(ICollection<DataColumn> columns, DataColumn currentColumn)
        {
            // Unmapped columns are neither added nor followed. The Contains check stops the
            // recursion on cyclic mappings, such as A mapped to B and B mapped back to A.
            if (!_mapping.IsMapped(currentColumn))
            {
                return;
            }

            if (columns.Contains(currentColumn))
            {
                return;
            }

            columns.Add(currentColumn);

            foreach (var mappedColumns in _mapping.GetMappedColumns(currentColumn))
            {
                CollectMappedColumns(columns, mappedColumns);
            }
        }

        /// <summary>
        /// Matches by table reference. It throws if no role owns the table, and returns the first
        /// matching role if several share it.
        /// </summary>
        private TableRole GetRole(DataTable dataTable)
        {
            return _tables.First(x => x.Value == dataTable).Key;
        }

        /// <summary>
        /// Applies the same reason to every role that has a row.
        /// </summary>
        public void MarkAsSkipped(string reason)
        {
            foreach (var dataRow in _rows.Values.Where(x => x != null))
            {
                DataRowSkipMark.SetSkipped(dataRow, reason);
            }
        }

        /// <summary>
        /// If rejecting leaves the row detached, as with a row from Create that was never
        /// committed, the role entry is dropped so RoleExists reports false.
        /// </summary>
        internal void RejectChanges(TableRole role)
        {
            if (!RoleExists(role))
            {
                return;
            }

            _rows[role].RejectChangesIfNecessary();

            if (_rows[role].RowState == DataRowState.Detached)
            {
                _rows.Remove(role);
            }
        }

        /// <summary>
        /// A skipped row is never reported as a fault, even when it carries errors.
        /// </summary>
        public bool FaultExists()
        {
            return ExistsAndHasFault(TableRole.Metabase) || ExistsAndHasFault(TableRole.Left)
                   || ExistsAndHasFault(TableRole.Right);
        }

        private bool ExistsAndHasFault(TableRole role)
        {
            if (!RoleExists(role))
            {
                return false;
            }

            var row = GetRow(role);
            return row.HasRelevantErrors() && !row.IsSkipped();
        }

        /// <summary>
        /// Returns an empty string when the role has no registered table.
        /// </summary>
        public string GetConflictRoleFieldName(TableRole role)
        {
            if (_tables.ContainsKey(role))
            {
                return _tables[role].GetConflictRoleField();
            }

            return string.Empty;
        }

        /// <summary>
        /// A role with no entry cannot be prohibited from changing.
        /// </summary>
        public bool IsChangeProhibited(TableRole role)
        {
            if (!_rows.ContainsKey(role))
            {
                return false;
            }

            return _rows[role].IsChangeProhibited();
        }

        /// <summary>
        /// Throws when no row is skipped, so callers should check IsSkipped first. Otherwise it
        /// returns the reason of the first skipped row found.
        /// </summary>
        public string GetSkipReason()
        {
            var row = _rows.Values.FirstOrDefault(x => x != null && x.IsSkipped());

            if (row == null)
            {
                throw ErrorHandling.CreateException(
                    "The synchronization row is not skipped and therefore has no skip-reason!");
            }

            return row.GetSkippedReason();
        }
    }
}
