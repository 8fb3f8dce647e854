/*
 * Combines several DataTables into one new table. Its first column holds each source row's single
 * primary-key value as a string, followed by the union of the non-key columns. Tables are
 * processed in order: AddColumns extends the schema with the current table's new columns before
 * AddRows copies its rows by column name.
 */
using System;
using System.Data;
using System.Linq;

namespace Syrilix.Data
{
  public class DataTableMerger
  {
    private const string MERGED_PRIMARY_KEY_COLUMN_NAME = "L2CC_ID";

    public virtual DataTable Merge(System.Collections.Generic.IEnumerable<DataTable> tables)
    {
      // An array is used as given; any other sequence is materialized once.
      var dataTables = tables as DataTable[] ?? (tables != null ? tables.ToArray() : null);
      if (dataTables == null)
      {
        throw new ArgumentNullException("tables");
      }

      if (dataTables.Length == 0)
      {
        return new DataTable();
      }

      if (dataTables.Length == 1)
      {
        // A single table is returned as the same instance, not as a merged copy.
        return dataTables.First();
      }

      if (dataTables.Any(x => x.PrimaryKey.Length > 1))
      {
        throw new NotSupportedException("Merging data tables with multiple primary key columns is currently not supported.");
      }

      var resultTable = new DataTable();
      resultTable.Columns.Add(new DataColumn(MERGED_PRIMARY_KEY_COLUMN_NAME, typeof(string)));

      foreach (DataTable currentTable in dataTables)
      {
        AddColumns(dataTables, resultTable, currentTable);
        AddRows(resultTable, currentTable);
      }

      return resultTable;
    }

    private static void AddColumns(DataTable[] allTables, DataTable mergedDataTable, DataTable currentTable)
    {
      foreach (DataColumn currentColumn in currentTable.Columns)
      {
        if (mergedDataTable.Columns.Contains(currentColumn.ColumnName))
        {
          continue;
        }

        if (IsPrimaryKeyColumn(currentTable, currentColumn))
        {
          continue;
        }

        DataColumn newColumn = currentColumn.Clone();

        // Columns missing from some table are made nullable, non-unique and defaulting to DBNull.
        // Rows from tables without the column leave it empty, and rows already added get that
        // default when the column appears.
        if (!allTables.All(x => x.Columns.Contains(currentColumn.ColumnName)))
        {
          newColumn.Unique = false;
          newColumn.AllowDBNull = true;
          newColumn.DefaultValue = DBNull.Value;
        }

        mergedDataTable.Columns.Add(newColumn);
      }
    }

    private static void AddRows(DataTable mergedDataTable, DataTable currentTable)
    {
      foreach (DataRow currentRow in currentTable.Rows)
      {
        DataRow newRow = mergedDataTable.NewRow();

        foreach (DataColumn currentColumn in currentRow.Table.Columns)
        {
          // A table without a primary key matches no column here, so its rows leave the merged key
          // column unset.
          if (IsPrimaryKeyColumn(currentTable, currentColumn))
          {
            newRow[MERGED_PRIMARY_KEY_COLUMN_NAME] = currentRow[currentColumn.ColumnName];
          }
          else
          {
            newRow[currentColumn.ColumnName] = currentRow[currentColumn.ColumnName];
          }
        }

        mergedDataTable.Rows.Add(newRow);
      }
    }

    /// <summary>
    /// Compares by reference against the table's only key column; with no key, FirstOrDefault gives
    /// null and no column matches.
    /// </summary>
    private static bool IsPrimaryKeyColumn(DataTable table, DataColumn column)
    {
      if (table.PrimaryKey.Length > 1)
      {
        throw new NotSupportedException("Merging data tables with multiple primary key columns currently not supported.");
      }

      DataColumn primaryKeyColumn = table.PrimaryKey.FirstOrDefault();
      return primaryKeyColumn == column;
    }
  }
}
