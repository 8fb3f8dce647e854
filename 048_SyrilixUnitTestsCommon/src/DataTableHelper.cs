/*
 * Builds DataTables for tests, copies one table's schema and rows into another, and asserts that
 * two tables agree in schema, key and cell values. CreateTable makes nullable, writable,
 * non-unique columns through CreateColumn and fills rows through AddRow, which matches values to
 * columns by position. Copy keeps each column's nullability, read-only and unique flags and leaves
 * the copied rows accepted. AssertMatchingTables compares columns by name but compares key columns
 * and rows by index, so row order counts.
 */
using Syrilix.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Syrilix.UnitTests.Common
{
    public class DataTableHelper
    {
        /// <summary>
        /// Columns follow the enumeration order of columnsInfo, and each object[] in rowsInfo must
        /// list its values in that same order.
        /// </summary>
        public static DataTable CreateTable(Dictionary<string, Type> columnsInfo, IEnumerable<object[]> rowsInfo, IEnumerable<string> primaryKeyColumnNames)
        {
            var table = new DataTable();

            var columns = new List<DataColumn>();
            foreach (var columnInfo in columnsInfo)
            {
                columns.Add(CreateColumn(columnInfo.Key, columnInfo.Value));
            }
            table.Columns.AddRange(columns.ToArray());

            // Key columns keep table column order, not the order of primaryKeyColumnNames; names
            // that match no column are ignored, and an empty list leaves the table without a key.
            var primaryKeyColumns = columns.Where(x => primaryKeyColumnNames.Contains(x.ColumnName)).ToArray();
            table.PrimaryKey = primaryKeyColumns;

            // Rows are added after the key is set, so two rows with equal key values make
            // DataTable throw a ConstraintException.
            foreach (var rowInfo in rowsInfo)
            {
                AddRow(table, rowInfo);
            }

            return table;
        }

        /// <summary>
        /// Expects `to` to hold no column whose name is used in `from`, since
        /// DataColumnCollection.Add rejects duplicate names.
        /// </summary>
        public static void Copy(DataTable from, DataTable to)
        {
            var primaryKeyColumns = new List<DataColumn>();
            var readOnlyColumns = new List<DataColumn>();

            foreach (DataColumn column in from.Columns)
            {
                var newColumn = new DataColumn(column.ColumnName, column.DataType)
                {
                    AllowDBNull = column.AllowDBNull,
                    ReadOnly = column.ReadOnly,
                    Unique = column.Unique
                };

                to.Columns.Add(newColumn);

                //to be able to fill the table, we must make all readonly columns
                // temporarily read-write
                if (newColumn.ReadOnly == true)
                {
                    newColumn.ReadOnly = false;
                    readOnlyColumns.Add(newColumn);
                }

                // Key membership is tested by name, so the new key follows from's column order,
                // not the order of from.PrimaryKey.
                if (from.PrimaryKey.Any(x => x.ColumnName == column.ColumnName))
                {
                    primaryKeyColumns.Add(newColumn);
                }
            }

            to.PrimaryKey = primaryKeyColumns.ToArray();

            foreach (DataRow row in from.Rows)
            {
                var newRow = to.NewRow();

                foreach (DataColumn column in from.Columns)
                {
                    var columnName = column.ColumnName;
                    newRow[columnName] = row[columnName];
                }

                to.Rows.Add(newRow);
            }

            //make the temporarily readwrite columns readonly again
            foreach (var readOlnyColumn in readOnlyColumns)
            {
                readOlnyColumn.ReadOnly = true;
            }

            // Marks the copied rows Unchanged, so `to` reports no pending changes, as a freshly
            // loaded table would.
            to.AcceptChanges();
        }

        private static DataColumn CreateColumn(string name, Type type)
        {
            return new DataColumn(name, type)
            {
                AllowDBNull = true,
                ReadOnly = false,
                Unique = false
            };
        }

        /// <summary>
        /// Values are matched to columns by index: data[0] goes to the first column, and an array
        /// one short of the column count throws before any row is created.
        /// </summary>
        private static void AddRow(DataTable table, params object[] data)
        {
            ErrorHandling.CheckForNull(nameof(data), data);
            if (data.Length != table.Columns.Count)
            {
                throw ErrorHandling.CreateException("Data count does not match columns ");
            }

            var row = table.NewRow();

            for (int i = 0; i < data.Length; i++)
            {
                var columnName = table.Columns[i].ColumnName;
                var value = data[i];
                row[columnName] = value;
            }

            table.Rows.Add(row);
        }

        public static void AssertMatchingTables(DataTable expectedTable, DataTable actualTable)
        {
            // Counts are checked before any indexing, so the later indexes into actualTable.Rows
            // and actualTable.PrimaryKey stay in range.
            Assert.AreEqual(expectedTable.Columns.Count, actualTable.Columns.Count);
            Assert.AreEqual(expectedTable.Rows.Count, actualTable.Rows.Count);
            Assert.AreEqual(expectedTable.PrimaryKey.Length, actualTable.PrimaryKey.Length);

            foreach (DataColumn expectedColumn in expectedTable.Columns)
            {
                var actualColumn = actualTable.Columns[expectedColumn.ColumnName];
                Assert.AreEqual(expectedColumn.DataType, actualColumn.DataType);
                Assert.AreEqual(expectedColumn.AllowDBNull, actualColumn.AllowDBNull);
                Assert.AreEqual(expectedColumn.ReadOnly, actualColumn.ReadOnly);
                Assert.AreEqual(expectedColumn.Unique, actualColumn.Unique);
            }
            for (int i = 0; i < expectedTable.PrimaryKey.Length; i++)
            {
                var expectedColumn = expectedTable.PrimaryKey[i];
                var actualColumn = actualTable.PrimaryKey[i];
                Assert.AreEqual(expectedColumn.ColumnName, actualColumn.ColumnName);
            }

            for (int rowIndex = 0; rowIndex < expectedTable.Rows.Count; rowIndex++)
            {
                var expectedRow = expectedTable.Rows[rowIndex];
                var actualRow = actualTable.Rows[rowIndex];

                foreach (var expectedColumn in expectedTable.Columns)
                {
                    var columnName = (expectedColumn as DataColumn).ColumnName;
                    // Values go through Assert.AreEqual on object, so a boxed int 1 and a boxed
                    // long 1 differ, while DBNull.Value matches DBNull.Value.
                    Assert.AreEqual(expectedRow[columnName], actualRow[columnName]);
                }
            }
        }
    }
}
