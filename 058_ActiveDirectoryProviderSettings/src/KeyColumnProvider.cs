/*
 * Collects a statement's key columns. Each ColumnInfo that statement.MJ returns for the metadata
 * and that reports GetIsKey becomes a SqlGeneralColumn, with the column name passed for both
 * constructor arguments, in the order returned. No key columns gives an empty collection.
 */
using EvdeFen.Sql;


namespace ActiveDirectoryProvider.Settings
{
    internal class KeyColumnProvider : KeyProviderBase
    {
        public virtual SqlCollection<SqlColumn> GetKeyColumns(IDataMetadata metadata, EvdeFenStatement statement)
        {
            SqlCollection<SqlColumn> keyColumns = new SqlCollection<SqlColumn>();
            ColumnInfo[] columns = statement.MJ(metadata);
            foreach (ColumnInfo column in columns)
            {
                string columnName = column.GetColumnName();
                if (column.GetIsKey())
                {
                    keyColumns.Add((SqlColumn)new SqlGeneralColumn(columnName, columnName));
                }
            }
            return keyColumns;
        }
    }
}
