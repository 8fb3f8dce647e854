/*
 * Converts between ADO.NET tables and rows and the record model. Rows become records, records are
 * written into rows or tables, table columns become a Schema, and a Schema becomes columns. Row
 * copies match fields to columns by name. Both schema directions map the same column properties
 * (type, default, max length, read-only, nullability), and key fields become the table's primary
 * key.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Syrilix.Common;

namespace Syrilix.Data.Sdr.Operations.Ado
{
    internal static class Extensions
    {
        /// <summary>
        /// Copies the row content to a record.
        /// </summary>
        /// <param name="row">The source row.</param>
        public static Record CreateRecord(this DataRow row)
        {
            ErrorHandling.CheckForNull("row", row);
            var result = new Record();

            foreach (DataColumn column in row.Table.Columns)
            {
                try
                {
                    // DBNull values are copied as they are, not turned into null, and any failure
                    // is rethrown with the column name added.
                    result.Add(column.ColumnName, row[column.ColumnName]);
                }
                catch (Exception ex)
                {
                    throw ErrorHandling.CreateException(ex, "Error for column '{0}' while converting table-row: {1}", column.ColumnName, ex.Message);
                }
            }

            return result;
        }

        /// <summary>
        /// Copies the record content to a datatable.
        /// </summary>
        /// <param name="record">The record to be copied.</param>
        /// <param name="table">The target data table.</param>
        public static void CopyTo(this Record record, DataTable table)
        {
            ErrorHandling.CheckForNull("table", table);
            var row = table.NewRow();
            record.CopyTo(row);
            table.Rows.Add(row);
        }

        /// <summary>
        /// Copies the record content to a datatable row.
        /// </summary>
        /// <param name="record">The record to be copied.</param>
        /// <param name="row">The target data row.</param>
        public static void CopyTo(this Record record, DataRow row)
        {
            ErrorHandling.CheckForNull("row", row);
            ErrorHandling.CheckForNull("record", record);

            foreach (var key in record.FieldNames)
            {
                // For now, we skip fields/columns which are not existing
                try
                {
                    // Fields with no matching column, and fields whose column is read-only, are
                    // skipped silently instead of raising an error.
                    if (!row.Table.Columns.Contains(key)) continue;
                    if (row.Table.Columns[key].ReadOnly) continue;

                    // A null for a value-type column is stored as DBNull.Value; a null for a
                    // reference-type column is assigned directly.
                    if (record[key] == null && row.Table.Columns[key].DataType.IsValueType)
                    {
                        row[key] = DBNull.Value;
                    }
                    else
                    {
                        row[key] = record[key];
                    }
                }
                catch(Exception ex)
                {
                    throw ErrorHandling.CreateException(ex, "Error for column '{0}' while copying to table-row: {1}", key, ex.Message);
                }
            }
        }

        public static Schema ConvertSchema(this DataTable table)
        {
            ErrorHandling.CheckForNull("table", table);
            var schema = new Schema
            {
                Culture = table.Locale
            };

            foreach (DataColumn column in table.Columns)
            {
                try
                {
                    // Each column becomes a field carrying its type, default, length, read-only
                    // flag and nullability, and a failing column is reported by name.
                    var field = new Field(column.ColumnName, column.DataType, column.DefaultValue, (Limit)column.MaxLength, column.ReadOnly, column.AllowDBNull);
                    schema.AddField(field);
                }
                catch (Exception ex)
                {
                    throw ErrorHandling.CreateException(ex, "Error for column '{0}' while converting table-schema: {1}", column.ColumnName, ex.Message);
                }
            }

            return schema;
        }
        
        public static void AddField(this DataTable table, IField field)
        {
            // The column is added by name first and configured afterwards; a second column with
            // the same name makes Add throw.
            var column = table.Columns.Add(field.Name);
            column.AllowDBNull = field.IsNullable;
            column.DataType = field.DataType;
            column.ReadOnly = field.IsReadOnly;
            column.DefaultValue = field.DefaultValue;
            column.MaxLength = (int)field.MaxLength;
        }

        public static DataTable ToTable(this Schema schema)
        {
            var dataTable = new DataTable();
            schema.CopyTo(dataTable);
            return dataTable;
        }
        
        public static void CopyTo(this Schema schema, DataTable table)
        {
            // Clear removes rows only, so any existing columns stay and the schema's fields are
            // added next to them.
            table.Clear();

            foreach (var field in schema.Fields)
            {
                table.AddField(field);
            }

            // Key fields are matched to column names case-insensitively under the current culture,
            // and key names without a matching column are ignored.
            table.PrimaryKey = table.Columns.Cast<DataColumn>().Where(x => schema.KeyFields.Contains(x.ColumnName, StringComparer.CurrentCultureIgnoreCase)).ToArray();

            // A null culture leaves the table's existing Locale in place.
            if (schema.Culture != null)
            {
                table.Locale = schema.Culture;
            }
        }

        public static void CopyTo(this IEnumerable<Record> records, DataTable table)
        {
            foreach (var record in records)
            {
                // Each record fills a fresh row that is then appended, and fields without a column
                // are dropped by the row-level CopyTo.
                var row = table.NewRow();
                record.CopyTo(row);
                table.Rows.Add(row);
            }
        }
        
        public static DataTable ToTable(this RecordSet recordSet)
        {
            ErrorHandling.CheckForNull("table", recordSet);
            // The table is built from the schema first, so the records' values land in columns
            // with the schema's types and primary key.
            DataTable result = recordSet.Schema.ToTable();
            ((IEnumerable<Record>)recordSet).CopyTo(result);
            return result;
        }
    }
}
