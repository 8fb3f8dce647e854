/*
 * Data adapter that fills tables from record reads and pushes row changes as record operations.
 * Before each row's command runs, the row's values are copied into the command parameters and the
 * row itself into a "Row" parameter. After the update, the connection flushes whatever operations
 * are still batched.
 */
using Syrilix.CloudConnector.Common;
using Syrilix.Data.ProviderBase;
using System;
using System.Data;
using System.Linq;
using Syrilix.Data.Sdr.Extensions;

namespace Syrilix.Data.Sdr.Operations.Ado
{
	public class RecordDataAdapter : BaseDataAdapter
	{
		public RecordDataAdapter(int maxItems, string name)
			: base(maxItems, name)
		{
			// The adapter does not accept rows itself; the connection accepts each row once its
			// operation succeeds and every returned value was written back.
			AcceptChangesDuringUpdate = false;
		}

		protected override void BeforeFill(DataTable table, int maxRecords, IDbCommand command)
		{
			var readCommand = (RecordReadCommand)command;
			// ADO.NET passes 0 for no record limit, which the read command receives as -1; any
			// other limit is passed through unchanged.
			readCommand.MaxRecords = maxRecords == 0 ? -1 : maxRecords;
		}

		public override int ElementsProcessed
		{
			get
			{
				var connection = (RecordDataConnection)SelectCommand.Connection;
				return connection.ElementsProcessed;
			}
		}

		protected override DataTable FillSchemaInternal(DataTable dataTable, SchemaType schemaType, IDataReader dataReader)
		{
			var reader = (RecordDataReader)dataReader;
			var schema = reader.Schema;
			if (schema.Culture != null)
				dataTable.Locale = schema.Culture;

			foreach (var field in schema.Fields)
			{
				CreateColumn(dataTable, field);
			}
			// If the source names no key field, one is auto-detected before the primary key is
			// set.
			if (!schema.KeyFields.Any())
				schema.AutoDetectKeyField();

			dataTable.PrimaryKey = dataTable.Columns.Cast<DataColumn>().Where(x => schema.KeyFields.Contains(x.ColumnName)).ToArray();

			dataTable.SetDataSourcePrimaryKey(dataTable.PrimaryKey.Select(x => x.ColumnName));

			return dataTable;
		}

		private static void CreateColumn(DataTable dataTable, IField field)
		{
			var column = dataTable.Columns.Add();
			column.ColumnName = field.Name;
			column.AllowDBNull = field.IsNullable;
			column.DataType = field.DataType;
			column.MaxLength = field.MaxLength;
			column.DefaultValue = field.DefaultValue;
			column.ReadOnly = field.IsReadOnly;
			column.Caption = field.DisplayName;

			// DateTime columns are marked as local time.
			if (field.DataType == typeof(DateTime))
				column.DateTimeMode = DataSetDateTime.Local;
		}

		protected override void BeforeRowUpdate(IDbCommand command, DataRow row)
		{
			var parameters = command.Parameters;

			if (!parameters.Contains("Row"))
			{
				var parameter = new DataParameter { ParameterName = "Row" };
				parameters.Add(parameter);
			}

			using (row.AccessDeleted())
			{
				foreach (DataParameter parameter in parameters)
				{
					if (parameter.ParameterName == "Row")
						continue;

					// A parameter whose source column is missing from the table, or holds DBNull,
					// gets null.
					parameter.Value = row.Table.Columns.Contains(parameter.SourceColumn) && row[parameter.SourceColumn] != DBNull.Value ? row[parameter.SourceColumn] : null;
				}

				((DataParameter)parameters["Row"]).Value = row;
			}
		}

		protected override void AfterUpdate()
		{
			var connection = (RecordDataConnection)SelectCommand.Connection;
			connection.Finish();
			base.AfterUpdate();
		}
	}
}
