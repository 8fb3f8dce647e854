/*
 * Wraps a data entity so that reading it also returns rows that are stored in a metabase entity
 * and flagged read-only there, when the entity itself no longer returns them. Writing and the
 * other members pass straight through. Metabase columns for the right entity carry a "right_"
 * prefix, which is used when matching keys, reading flags and copying values. Added rows are
 * accepted so they look unchanged.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Syrilix.CloudConnector.Common;
using Syrilix.Data.Synchronization.Common;

namespace Syrilix.Data.Synchronization.Base
{
    public class WriteOnlyRowEntity : IDataEntity, IProgressIndicator
    {
        private readonly IDataEntity _entity;
        private readonly IDataEntity _metabaseEntity;
        private readonly string _columnNamePrefix;

        public WriteOnlyRowEntity(IDataEntity entity, IDataEntity metabaseEntity,
            bool isLeftEntity)
        {
            _entity = entity;
            _metabaseEntity = metabaseEntity;
            // The left entity's metabase columns use the entity's own names, and the right
            // entity's use names prefixed with "right_".
            _columnNamePrefix = isLeftEntity ? "" : "right_";
        }

        public string DisplayName => _entity.DisplayName;
        public EntityDirection Direction => _entity.Direction;
        public string ConnectionString => _entity.ConnectionString;
        public IEnumerable<string> MandatoryColumns => _entity.MandatoryColumns;
        public int ElementsProcessed => _entity.ElementsProcessed;

        public IEntityStatistics Write(DataTable table)
        {
            return _entity.Write(table);
        }

        public void TestConnection()
        {
            _entity.TestConnection();
        }

        public void Read(DataTable table, int count)
        {
            _entity.Read(table, count);

            // When the entity alone already filled the requested count, the metabase is not read.
            if (HasRequestedCountBeenReached(table, count))
                return;

            var metabaseTable = new DataTable();
            _metabaseEntity.ReadAll(metabaseTable);
            foreach (var row in GetReadOnlyRowsFromMetabase(metabaseTable, table))
            {
                table.Rows.Add(row);

                // A count of -1 means no limit. For example, count 10 with 8 entity rows adds at
                // most 2 metabase rows.
                if (count != -1 && table.Rows.Count >= count)
                    break;
            }

            table.AcceptChanges();
        }

        private static bool HasRequestedCountBeenReached(DataTable table, int count)
        {
            return count != -1 && table.Rows.Count >= count;
        }

        private IEnumerable<DataRow> GetReadOnlyRowsFromMetabase(DataTable metabaseTable, DataTable entityTable)
        {
            // The filter runs lazily inside Read's loop, so rows added earlier in that loop also
            // count as present, and a repeated metabase key is added only once.
            return GetMetabaseReadOnlyRows(metabaseTable, entityTable)
                .Where(x => !ContainsRow(entityTable, x))
                .Select(x => CreateRow(entityTable, x));
        }

        private DataRow CreateRow(DataTable table, DataRow metabaseRow)
        {
            var row = table.NewRow();
            foreach (DataColumn column in table.Columns)
            {
                // Only columns present in the metabase under the prefixed name are copied; the
                // rest keep their defaults.
                if (metabaseRow.Table.Columns.Contains(_columnNamePrefix + column.ColumnName))
                    row[column.ColumnName] = metabaseRow[_columnNamePrefix + column.ColumnName];
            }

            return row;
        }

        private static string[] GetReadOnlyRowIndicatorColumnNames(DataTable entityTable)
        {
            // Indicator columns are taken from the entity table's schema, and their prefixed names
            // are looked up in the metabase.
            return entityTable.Columns.Cast<DataColumn>()
                .Where(x => x.IsReadOnlyRowIndicator())
                .Select(x => x.ColumnName)
                .ToArray();
        }

        private bool ContainsRow(DataTable entityTable, DataRow metabaseRow)
        {
            return entityTable.Rows.Cast<DataRow>().Any(dataRow =>
                PrimaryKeysMatch(entityTable.PrimaryKey, metabaseRow, dataRow));
        }

        private bool PrimaryKeysMatch(IEnumerable<DataColumn> primaryKeys, DataRow metabaseRow, DataRow dataRow)
        {
            // Every key column must match. With no primary key, All returns true, so any existing
            // row counts as a match.
            return primaryKeys.All(dataColumn =>
                metabaseRow[_columnNamePrefix + dataColumn.ColumnName].Equals(dataRow[dataColumn]));
        }

        private IEnumerable<DataRow> GetMetabaseReadOnlyRows(DataTable metabaseTable,
            DataTable entityTable)
        {
            var readOnlyRowIndicators =
                GetReadOnlyRowIndicatorColumnNames(entityTable);
            // A metabase row is read-only when any indicator cell is true, and the cast requires
            // those cells to hold booleans.
            return metabaseTable.Rows.Cast<DataRow>().Select(row => new
                {
                    row,
                    isReadOnly = readOnlyRowIndicators.Any(readOnlyRowIndicator =>
                        (bool) row[_columnNamePrefix + readOnlyRowIndicator])
                })
                .Where(c => c.isReadOnly)
                .Select(c => c.row)
                .ToList();
        }
    }
}
