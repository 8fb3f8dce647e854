using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Syrilix.Data.Synchronization.Base
{
    /// <summary>
    /// Links the rows of the left and right table through the metabase of a data set holding the
    /// metabase (first table), the left and the right table and the relations "MetabaseToLeft" and
    /// "MetabaseToRight". Each metabase row gives one <see cref="LinkedRows"/> with the rows it points
    /// to; the left and right rows that no metabase row points to follow, each on its own, or as a pair
    /// when the primary keys are mapped onto each other and their values are equal.
    /// </summary>
    internal class TableLinker
    {
        private const string LEFT_RELATION = "MetabaseToLeft";
        private const string RIGHT_RELATION = "MetabaseToRight";

        private readonly DataSet _dataSet;
        private readonly bool _includeChangedRows;
        private readonly bool _isMappingExistingForPrimaryKey;

        public TableLinker(DataSet dataSet, bool includeChangedRows, bool isMappingExistingForPrimaryKey)
        {
            _dataSet = dataSet;
            _includeChangedRows = includeChangedRows;
            _isMappingExistingForPrimaryKey = isMappingExistingForPrimaryKey;
        }

        /// <summary>
        /// The links are computed from the rows as they are now, so rows added while the caller
        /// enumerates are not visited.
        /// </summary>
        public IEnumerator<LinkedRows> GetEnumerator()
        {
            return CreateLinks().GetEnumerator();
        }

        /// <summary>
        /// Takes the relations and the tables out of the data set, so the tables can be used on their own again.
        /// </summary>
        public void FinalizeAndDispose()
        {
            _dataSet.Relations.Clear();
            foreach (var table in _dataSet.Tables.Cast<DataTable>().ToList())
            {
                _dataSet.Tables.Remove(table);
            }
            _dataSet.Dispose();
        }

        private List<LinkedRows> CreateLinks()
        {
            var leftRelation = _dataSet.Relations[LEFT_RELATION];
            var rightRelation = _dataSet.Relations[RIGHT_RELATION];
            var metabase = leftRelation.ParentTable;
            var leftTable = leftRelation.ChildTable;
            var rightTable = rightRelation.ChildTable;

            var result = new List<LinkedRows>();
            var linkedRows = new HashSet<DataRow>();

            foreach (var metabaseRow in GetRows(metabase))
            {
                var rows = new List<DataRow> { metabaseRow };
                AddChild(rows, linkedRows, metabaseRow, leftRelation);
                AddChild(rows, linkedRows, metabaseRow, rightRelation);
                result.Add(new LinkedRows(rows));
            }

            var unlinkedRightRows = GetRows(rightTable).Where(x => !linkedRows.Contains(x)).ToList();
            var rightRowsByKey = new Dictionary<string, DataRow>();
            if (_isMappingExistingForPrimaryKey && rightTable.PrimaryKey.Length > 0)
            {
                foreach (var rightRow in unlinkedRightRows)
                {
                    var key = GetKey(rightRow);
                    if (!rightRowsByKey.ContainsKey(key))
                    {
                        rightRowsByKey.Add(key, rightRow);
                    }
                }
            }

            foreach (var leftRow in GetRows(leftTable).Where(x => !linkedRows.Contains(x)))
            {
                var rows = new List<DataRow> { leftRow };
                if (leftTable.PrimaryKey.Length > 0 && rightRowsByKey.TryGetValue(GetKey(leftRow), out var rightRow))
                {
                    rows.Add(rightRow);
                    rightRowsByKey.Remove(GetKey(leftRow));
                    linkedRows.Add(rightRow);
                }
                result.Add(new LinkedRows(rows));
            }

            foreach (var rightRow in unlinkedRightRows.Where(x => !linkedRows.Contains(x)))
            {
                result.Add(new LinkedRows(new[] { rightRow }));
            }

            return result;
        }

        private void AddChild(ICollection<DataRow> rows, ISet<DataRow> linkedRows, DataRow metabaseRow, DataRelation relation)
        {
            // A metabase row that lacks a key part points to no row.
            if (relation.ParentColumns.Length == 0 || relation.ParentColumns.Any(x => metabaseRow.IsNull(x)))
            {
                return;
            }

            var child = metabaseRow.GetChildRows(relation).FirstOrDefault(IsIncluded);
            if (child != null && linkedRows.Add(child))
            {
                rows.Add(child);
            }
        }

        private IEnumerable<DataRow> GetRows(DataTable table)
        {
            return table.Rows.Cast<DataRow>().Where(IsIncluded).ToList();
        }

        /// <summary>
        /// Deleted rows are never linked; rows added during this run only when changed rows are included.
        /// </summary>
        private bool IsIncluded(DataRow row)
        {
            if (row.RowState == DataRowState.Deleted || row.RowState == DataRowState.Detached)
            {
                return false;
            }
            return _includeChangedRows || row.RowState != DataRowState.Added;
        }

        private static string GetKey(DataRow row)
        {
            return string.Join("\u001f", row.Table.PrimaryKey.Select(column => global::System.Convert.ToString(row[column], global::System.Globalization.CultureInfo.InvariantCulture)));
        }
    }
}
