/*
 * Adds OData specifics to the record data adapter. Before a non-insert command runs on a
 * write-only table that has a Metadata.ETag column, it reads the current record by primary key and
 * copies that record's ETag into the command's Metadata.ETag parameter. When the schema is filled,
 * that column is flagged as mandatory.
 */
using System;
using System.Data;
using System.Linq;
using Syrilix.Data;
using Syrilix.Data.Sdr;
using Syrilix.Data.Sdr.Extensions;
using Syrilix.Data.Sdr.Operations;
using Syrilix.Data.Sdr.Operations.Ado;
using Syrilix.Data.Synchronization.Common;

namespace Syrilix.OData
{
	public class DataAdapter : RecordDataAdapter
	{
		public DataAdapter(int maxItems, string name)
			: base(maxItems, name)
		{
		}

		private const string METABASE_MANDATORY_PROPERTY = "CloudConnector.MetabaseMandatoryField";

		protected override void BeforeRowUpdate(IDbCommand command, DataRow row)
		{
			base.BeforeRowUpdate(command, row);

			// An insert has no stored record whose ETag could be fetched.
			if (command is RecordInsertCommand)
			{
				return;
			}

			using (row.AccessDeleted())
			{
				var table = row.Table;

				if (!table.IsWriteOnly() || !table.Columns.Contains("Metadata.ETag"))
				{
					return;
				}

				var filter = GetFilterQuery(row);
				var records = ((RecordDataConnection)command.Connection).Read(filter, 1);

				// When no record matches, the ETag parameter keeps its existing value.
				if (records.Any())
				{
					var etag = records.ElementAt(0).GetFieldValue("Metadata.ETag", string.Empty);
					((DataParameter)command.Parameters["Metadata.ETag"]).Value = etag;
				}
			}
		}

		/// <summary>
		/// Joins one condition per primary-key column, e.g. Id=5 and Name O'Neil give "$filter=Id
		/// eq 5 and Name eq 'O''Neil'". A table without a primary key yields just "$filter=".
		/// </summary>
		private static string GetFilterQuery(DataRow row)
		{
			var table = row.Table;
			var query = "$filter=";
			var conditions = new System.Collections.Generic.List<string>();

			foreach (DataColumn column in table.PrimaryKey)
			{
				var quote = string.Empty;
				var value = row[column.ColumnName];

				// String and Guid keys are quoted and their single quotes doubled; other types are
				// formatted with the invariant culture.
				if (column.DataType == typeof(string) ||
					column.DataType == typeof(Guid))
				{
					quote = "'";
					value = Convert.ToString(value).Replace("'", "''");
				}

				conditions.Add(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} eq {1}{2}{3}", column.ColumnName, quote, value, quote));
			}

			query += string.Join(" and ", conditions.ToArray());

			return query;
		}

		protected override DataTable FillSchemaInternal(DataTable dataTable, SchemaType schemaType, IDataReader dataReader)
		{
			var table = base.FillSchemaInternal(dataTable, schemaType, dataReader);
			if (table.Columns.Contains("Metadata.ETag"))
			{
				table.Columns["Metadata.ETag"].ExtendedProperties.Add(METABASE_MANDATORY_PROPERTY, true);
			}

			return table;
		}
	}
}
