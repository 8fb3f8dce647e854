/*
 * Converts between ADO.NET tables and record data in both directions: rows become records and
 * back, DataTable columns become schema fields and back, and a record set becomes a filled table.
 * Converting rows, copying records into rows and converting schemas wrap each per-column failure
 * in an exception that names the column.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Syrilix.Common;
using Syrilix.Data.Sdr;

namespace Syrilix.Data.Sdr.Operations.Ado
{
	public static class Extensions
	{
		public static Sdr.Record CreateRecord(this DataRow row)
		{
			ErrorHandling.CheckForNull("row", row);

			var data = new Sdr.Record();
			foreach (DataColumn column in row.Table.Columns)
			{
				try
				{
					data.Add(column.ColumnName, row[column.ColumnName]);
				}
				catch (Exception exception)
				{
					throw ErrorHandling.CreateException(exception, "Error for column '{0}' while converting table-row: {1}", column.ColumnName, exception.Message);
				}
			}
			return data;
		}

		public static void CopyTo(this Sdr.Record record, DataTable table)
		{
			ErrorHandling.CheckForNull("table", table);

			var row = table.NewRow();
			record.CopyTo(row);
			table.Rows.Add(row);
		}


		public static void CopyTo(this Sdr.Record record, DataRow row)
		{
			ErrorHandling.CheckForNull("row", row);
			ErrorHandling.CheckForNull("record", record);

			foreach (var fieldName in record.FieldNames)
			{
				try
				{
					// Fields without a matching column, and read-only columns, are skipped without
					// error, so a record may carry extra fields.
					if (!row.Table.Columns.Contains(fieldName))
						continue;
					if (row.Table.Columns[fieldName].ReadOnly)
						continue;

					// A null value for a value-type column is written as DBNull; any other value
					// is assigned as it is.
					if (record[fieldName] == null && row.Table.Columns[fieldName].DataType.IsValueType)
					{
						row[fieldName] = DBNull.Value;
						continue;
					}

					row[fieldName] = record[fieldName];
				}
				catch (Exception exception)
				{
					throw ErrorHandling.CreateException(exception, "Error for column '{0}' while copying to table-row: {1}", fieldName, exception.Message);
				}
			}
		}

		public static Schema ConvertSchema(this DataTable table)
		{
			ErrorHandling.CheckForNull("table", table);

			// The table's Locale is carried over as the schema culture, and Schema.CopyTo restores
			// it onto a table.
			var result = new Schema { Culture = table.Locale };
			foreach (DataColumn column in table.Columns)
			{
				try
				{
					var field = new Field(column.ColumnName, column.DataType, column.DefaultValue, column.MaxLength, column.ReadOnly, column.AllowDBNull);
					result.AddField(field);
				}
				catch (Exception exception)
				{
					throw ErrorHandling.CreateException(exception, "Error for column '{0}' while converting table-schema: {1}", column.ColumnName, exception.Message);
				}
			}

			return result;
		}

		public static void AddField(this DataTable table, IField field)
		{
			var column = table.Columns.Add(field.Name);
			column.AllowDBNull = field.IsNullable;
			column.DataType = field.DataType;
			column.ReadOnly = field.IsReadOnly;
			column.DefaultValue = field.DefaultValue;
			column.MaxLength = field.MaxLength;
		}

		public static DataTable ToTable(this Schema schema)
		{
			var table = new DataTable();
			schema.CopyTo(table);
			return table;
		}

		public static void CopyTo(this Schema schema, DataTable table)
		{
			table.Clear();

			foreach (var field in schema.Fields)
			{
				table.AddField(field);
			}

			// Key columns are matched by name ignoring case, so a key field "id" marks column "ID"
			// as primary key; key fields with no column are ignored.
			table.PrimaryKey = table.Columns.Cast<DataColumn>().Where(x => schema.KeyFields.Contains(x.ColumnName, StringComparer.CurrentCultureIgnoreCase)).ToArray();

			// A null culture leaves the table's existing Locale unchanged.
			if (schema.Culture != null)
				table.Locale = schema.Culture;
		}

		public static void CopyTo(this IEnumerable<Sdr.Record> records, DataTable table)
		{
			// Each record becomes one new row, which is added only after its values are copied.
			foreach (var data in records)
			{
				var row = table.NewRow();
				data.CopyTo(row);
				table.Rows.Add(row);
			}
		}

		public static DataTable ToTable(this RecordSet recordSet)
		{
			ErrorHandling.CheckForNull("table", recordSet);

			// The schema is applied first so that each record's fields find their columns when the
			// rows are copied in.
			var table = recordSet.Schema.ToTable();
			recordSet.CopyTo(table);

			return table;
		}
	}
}
