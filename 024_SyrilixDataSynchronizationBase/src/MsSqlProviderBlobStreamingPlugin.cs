/*
 * Keeps binary columns of SQL Server tables out of the bulk read and write of a data set and moves
 * them as separate streams. Before a read, image columns are dropped, binary fields are stripped
 * from the SELECT (with "*" expanded) and a CHECKSUM over the binary columns is added as an
 * internal column that serves as the change detection field. While reading, each stream source is
 * queued on the table instead of being written into the row. After a write without error, every
 * queued stream is uploaded in 100 MB chunks through UPDATE ... .WRITE, and the new checksum is
 * read back into the row. Before a write, the adapter's RowUpdating hook adds OUTPUT of all
 * inserted fields to insert and update commands, and every per-row statement finds its row through
 * the primary key fields.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;
using Syrilix.CloudConnector.Common;
using Syrilix.Common;
using Syrilix.Diagnostics;
using Syrilix.Data.Synchronization.Common;

namespace Syrilix.Data.Synchronization.Base
{
	internal class MsSqlProviderBlobStreamingPlugin : StreamSourceWrapperPlugin
	{
		// MSSQL
		private const string MSSQL_PROVIDER_NAME = "System.Data.SqlClient";
		/// <summary>
		/// Serves as both the alias of the added CHECKSUM select field and the name of the internal
		/// column that receives it.
		/// </summary>
		private const string CHECKSUM_COLUMN_NAME = "Binary_Checksum";
		private const int MB = 1024 * 1024;
		/// <summary>
		/// 100 MB is 104,857,600 bytes: the size of each .WRITE round trip and of the buffer
		/// allocated for each upload.
		/// </summary>
		private const int CHUNK_SIZE = 100 * MB;
		public override AdoPluginResult HandleEvent(AdoPluginEvent pluginEvent)
		{
			// Events from other providers, and connections whose string turns
			// SqlStatementAdjustments off, get an empty result without the base handling running.
			if (pluginEvent.ProviderId != MSSQL_PROVIDER_NAME || !CanAdjustSqlStatements(pluginEvent))
			{
				return new AdoPluginResult();
			}

			base.HandleEvent(pluginEvent);

			if (pluginEvent.Type == AdoEventType.BeforeRead)
			{
				CheckTableForNull(pluginEvent);

				var selectCommand = pluginEvent.SelectCommand;

				// Executes the still unmodified select to get its schema, so it must run before
				// the rewrite. Columns dropped here are also left out when
				// AdjustSelectStatementForRead expands "*".
				RemoveImageColumns(pluginEvent);

				selectCommand.CommandText = AdjustSelectStatementForRead(selectCommand.CommandText, pluginEvent);
			}

			if (pluginEvent.Type == AdoEventType.BeforeWrite)
			{
				var selectCommand = pluginEvent.SelectCommand;
				selectCommand.CommandText = AdjustSelectStatementForWrite(selectCommand.CommandText, pluginEvent);
				// The handler is attached here so that inserts and updates issued by this adapter
				// return the stored values.
				if (pluginEvent.Adapter is SqlDataAdapter sqlAdapter)
				{
					sqlAdapter.RowUpdating += RowUpdating;
				}
			}

			if (pluginEvent.Type == AdoEventType.AfterWrite)
			{
				UploadFiles(pluginEvent);
			}

			// The change detection field is the checksum column name when that column exists,
			// otherwise an empty string.
			if(pluginEvent.Table != null)
			{
				return new AdoPluginResult
				{
					ChangeDetectionField = GetChangeDetectionField(pluginEvent.Table)
				};
			}

			return new AdoPluginResult();
		}

		private static bool CanAdjustSqlStatements(AdoPluginEvent pluginEvent)
		{
			var connectionString = pluginEvent.ConnectionString;
			// Adjustments are on unless the connection string sets SqlStatementAdjustments to
			// false. A null or empty connection string also counts as allowed.
			return string.IsNullOrEmpty(connectionString) || ConnectionStringParser.Parse(connectionString).GetValue<bool>("SqlStatementAdjustments", true);
		}

		private static void RemoveImageColumns(AdoPluginEvent pluginEvent)
		{
			DataTable selectSchema;
			using (var reader = pluginEvent.SelectCommand.ExecuteReader())
			{
				selectSchema = reader.GetSchemaTable();
				// Only the schema is wanted, so the command is cancelled before the reader is
				// disposed and the pending rows are not read through.
				pluginEvent.SelectCommand.Cancel();
			}
			if (selectSchema == null)
			{
				return;
			}

			// The columns are copied to an array first because the loop removes entries from the
			// table's column collection.
			var columns = pluginEvent.Table.Columns.Cast<DataColumn>().ToArray();
			for (var index = 0; index < columns.Length; index++)
			{
				var column = columns[index];
				// A column is looked up in the schema by its exact name. Table columns missing
				// from the query result are left in place.
				var selectRow = selectSchema.Rows.Cast<DataRow>().FirstOrDefault(x => x["ColumnName"]?.Equals(column.ColumnName) ?? false);
				if (selectRow == null)
				{
					continue;
				}

				var isImageCoulmnType = selectRow["DataTypeName"]?.Equals("image") ?? false;
				if (!isImageCoulmnType)
				{
					continue;
				}

				Logger.Write(LoggingLevel.Warning, $"The field '{column.ColumnName}' is of SQL type 'image' which is not supported! Field will not be available.");
				pluginEvent.Table.SetSchemaModified();
				pluginEvent.Table.Columns.Remove(column);
			}
		}

		/// <summary>
		/// Returns an empty array. Handles the stream source of the given field and forwards the processing for writing to the database.
		/// The ReadStreamSource()-Method is used to ensure that the StreamSource is not written into the database when reading the dataset,
		/// since this would cause a System.InvalidCastException.<br/>
		/// Without this, RowUpdating(),GetWriteStream() are never called.
		/// </summary>
		/// <param name="pluginEvent">The AdoPluginEvent for which a StreamSource was read.</param>
		/// <param name="row">The read row.</param>
		/// <param name="column">The column of the read StreamSource.</param>
		protected override byte[] ReadStreamSource(AdoPluginEvent pluginEvent, DataRow row, DataColumn column)
		{
			// Values that are not stream sources, such as byte arrays or DBNull, give an empty
			// array and queue nothing.
			if (!(row[column] is IStreamSource streamSource))
			{
				return new byte[0];
			}

			// The "_L2OLD" suffix is removed so that the queued upload names the column without
			// it.
			var columnName = CloudConnectorDataColumnExtender.GetOriginalName(column).Replace("_L2OLD", "");
			pluginEvent.Table.QueueForUpload(row, columnName, streamSource);
			return new byte[0];
		}

		/// <summary>
		/// Upload the modified stream sources. <br/>
		/// Due to the usage of the <see cref="ReadStreamSource"/>-Method when reading the dataset,
		/// the on-write-event is not triggered when the data stream is written to the dataset.
		/// Therefore this method is used to start the upload in the Adopluginevent.AfterWrite-Event,
		/// when the dataset has already been updated.
		/// </summary>
		/// <param name="pluginEvent">Plugin event for which the StreamSources will be uploaded</param>
		private static void UploadFiles(AdoPluginEvent pluginEvent)
		{
			// If the adapter write failed, no queued stream is uploaded.
			if (pluginEvent.Error != null)
			{
				return;
			}

			// Each failure is logged and stored as the RowError, and the loop continues. Because
			// UploadFile skips rows that have errors, any later queued upload for the same row is
			// skipped as well.
			foreach (var queuedUpload in pluginEvent.Table.QueuedUploads())
			{
				try
				{
					UploadFile(pluginEvent, queuedUpload.Row, queuedUpload.ColumnName, queuedUpload.StreamSource);
				}
				catch (Exception ex)
				{
					var uploadEx = ErrorHandling.CreateException($"Error when uploading binary data to field '{queuedUpload.ColumnName}': {ex.Message}");
					Logger.LogException(uploadEx);
					queuedUpload.Row.RowError = uploadEx.Message;
				}
			}
		}

		private static void UploadFile(AdoPluginEvent pluginEvent, DataRow row, string columnName,
			IStreamSource streamSource)
		{
			if (row.HasErrors)
			{
				return;
			}

			// The cast holds because HandleEvent lets only the System.Data.SqlClient provider
			// through.
			var dbConnection = (SqlConnection) pluginEvent.Connection;

			// The target table comes from the current select text. An UPDATE can address only a
			// single table, so zero or several tables throw.
			var selStatement = SqlSelectStatement.Parse(pluginEvent.SelectCommand.CommandText);
			if (!selStatement.Tables.Any())
			{
				throw ErrorHandling.CreateException($"Could parse any tables from select statement '{pluginEvent.SelectCommand.CommandText}'!");
			}
			if (selStatement.Tables.Count() > 1)
			{
				throw ErrorHandling.CreateException($"Upload is not possible: The select statement '{pluginEvent.SelectCommand.CommandText}' contains multiple tables!");
			}
			var tableIdentifier = selStatement.Tables.Single();
			var table = pluginEvent.Table;

			var idFilter = CreateIdFilter(table, row);

			// SQL Server's .WRITE cannot update a NULL column, so the column is first set to a
			// non-NULL value. The first chunk then writes at offset 0 with a NULL length, which
			// cuts off whatever followed it.
			var resetCommand = new SqlCommand($@"UPDATE [{tableIdentifier}] SET {QuoteName(columnName)} = 0 WHERE {idFilter}", dbConnection);
			AddIdParameters(resetCommand, table, row);
			resetCommand.AssignTimeout(pluginEvent.Connection?.ConnectionString);
			resetCommand.ExecuteNonQuery();

			using (var stream = streamSource.Open())
			{
				var fileBytes = new byte[CHUNK_SIZE];
				var readBytes = 0;
				var chunks = 1;
				var chunkByteOffset = 0;
				var chunkTimer = new Stopwatch();

				var insertCommand = new SqlCommand($@"UPDATE [{tableIdentifier}] SET {QuoteName(columnName)} .WRITE(@content, @offset, NULL) WHERE {idFilter}", dbConnection);
				insertCommand.AssignTimeout(pluginEvent.Connection?.ConnectionString);

				do
				{
					readBytes = 0;
					int lastRead;
					// Stream.Read may return fewer bytes than asked for, so reading repeats until
					// the chunk is full or the stream ends.
					while (readBytes < CHUNK_SIZE && (lastRead = stream.Read(fileBytes, readBytes, CHUNK_SIZE - readBytes)) > 0)
					{
						readBytes += lastRead;
					}
					// A short chunk means end of stream. The buffer is trimmed so the
					// last chunk sends no padding. After this the buffer stays short, but that is
					// only reached on the final round.
					if (readBytes != CHUNK_SIZE)
					{
						fileBytes = fileBytes.Take(readBytes).ToArray();
					}

					chunkTimer.Restart();
					// Example: a 250 MB stream is sent as 100 MB at offset 0, 100 MB at
					// 104,857,600 and 50 MB at 209,715,200. A stream of exactly 100 MB takes a
					// second round that sends an empty chunk and then stops.
					Logger.Write(LoggingLevel.Information, $"Starting upload of chunk {chunks} with size {Math.Floor((double)fileBytes.Length / MB)} MB.");

					var contentParameter = new SqlParameter("content", SqlDbType.VarBinary, fileBytes.Length) { Value = fileBytes };
					var offsetParameter = new SqlParameter("offset", SqlDbType.Int) { Value = chunkByteOffset };
					// Parameters are rebuilt for every chunk because the content size changes, and
					// the id parameters would otherwise be added twice.
					insertCommand.Parameters.Clear();
					insertCommand.Parameters.Add(contentParameter);
					insertCommand.Parameters.Add(offsetParameter);
					AddIdParameters(insertCommand, table, row);
					insertCommand.ExecuteNonQuery();

					Logger.Write(LoggingLevel.Information, $"Upload of chunk {chunks} finished in {Math.Floor(chunkTimer.Elapsed.TotalSeconds)} seconds.");

					chunkByteOffset += readBytes;
					chunks++;
				} while (readBytes == CHUNK_SIZE);
			}

			// The checksum is read back only when the read phase added the internal checksum
			// column.
			if (!HasChecksumColumn(table))
			{
				return;
			}

			// Built by the same method as the checksum field in the read select, so the value
			// matches what a later read computes for the row.
			var checksumFieldExpression = CreateChecksumFieldExpression(table, selStatement.Fields.ToArray());
			var checksumCommand = new SqlCommand($@"SELECT {checksumFieldExpression} FROM {tableIdentifier} WHERE {idFilter}", dbConnection);
			AddIdParameters(checksumCommand, table, row);
			var checksum = checksumCommand.ExecuteScalar();

			var checksumColumn = GetChecksumColumn(table);
			// Setting the checksum marks an unchanged row as modified. AcceptChanges brings it
			// back to Unchanged so the readback does not look like a local edit.
			var wasUnchanged = row.RowState == DataRowState.Unchanged;
			row[checksumColumn] = checksum;

			if (wasUnchanged)
			{
				row.AcceptChanges();
			}
		}

		/// <summary>
		/// Creates a DbStreamSource for the given column <br/>
		/// <remarks>
		/// The query for the DbStreamSource is based on the select command of the <paramref name="pluginEvent"/>
		/// but updated with a where-filter that identifies the exact row and field.
		/// </remarks>
		/// </summary>
		/// <param name="pluginEvent">Ado plugin event</param>
		/// <param name="row">binary field datarow</param>
		/// <param name="column">binary field datacolumn</param>
		/// <returns>DbStreamSource which provides the Database Blob in a stream</returns>
		protected override IStreamSource CreateStreamSource(AdoPluginEvent pluginEvent, DataRow row, DataColumn column)
		{
			// The cloned select is narrowed to the one column and filtered on the row's key
			// fields. If the text cannot be parsed, the value falls back to the in-memory bytes,
			// or to an empty source.
			var newCommand = ((SqlCommand) pluginEvent.SelectCommand).Clone();

			if (SqlSelectStatement.TryParse(newCommand.CommandText, out var selectStatement))
			{
				selectStatement.ClearFields();
				selectStatement.AddField(QuoteName(CloudConnectorDataColumnExtender.GetOriginalName(column)));

				selectStatement.Filter = CreateIdFilter(pluginEvent.Table, row);
				newCommand.CommandText = selectStatement.ToString();
				AddIdParameters(newCommand, pluginEvent.Table, row);

				return new DbStreamSource(pluginEvent.Connection, newCommand);
			}

			if (row[column] is byte[] bytes)
			{
				return new ByteArrayStreamSource(bytes);
			}

			return new ByteArrayStreamSource();
		}

		#region Helper Functions

		private static string GetChangeDetectionField(DataTable table)
		{
			// All(...) is true when no column has the checksum name, and then an empty string is
			// returned.
			var containsChecksumColumn = table.Columns.Cast<DataColumn>()
				.All(x => x.ColumnName != CHECKSUM_COLUMN_NAME);
			return containsChecksumColumn ? string.Empty : CHECKSUM_COLUMN_NAME;
		}

		/// <summary>
		/// Gets the checksum column with the name 'Binary_Checksum'
		/// </summary>
		/// <returns>Checksum DataColumn</returns>
		public static DataColumn GetChecksumColumn(DataTable table) =>
			table.Columns.Cast<DataColumn>().FirstOrDefault(x => x.ColumnName == CHECKSUM_COLUMN_NAME);
		
		/// <summary>
		/// Removes all binary fields from the table with their respective wildcard <br/>
		/// E.g. if the column 'SomeBinaryField' is a binary type the <paramref name="selectStatement"/> must not contain the field 'SomeBinaryField' or the wildcard '*'
		/// </summary>
		/// <param name="table">The table to be synchronized</param>
		/// <param name="selectStatement">The select statement wherein the binary fields will be removed</param>

		private static void RemoveBinaryFields(DataTable table, SqlSelectStatement selectStatement)
		{
			var (columns, binaryFieldNames) = GetColumnsAndBinaryFieldsNames(table);

			// If "*" is present remove it and replace it with all columns but no binary data fields
			if (binaryFieldNames.Any() && selectStatement.Fields.Contains("*"))
			{
				var columnNames = columns.Select(x => x.ColumnName).ToArray();
				selectStatement.RemoveField("*");

				foreach (var columnName in columnNames)
				{
					if (!Contains(selectStatement.Fields, columnName))
					{
						selectStatement.AddField(columnName);
					}
				}
			}

			foreach (var binaryField in GetFields(binaryFieldNames, selectStatement.Fields))
			{
				selectStatement.RemoveField(binaryField.Name);
			}
		}

		private static (DataColumn[] Columns, string[] BinaryFieldNames) GetColumnsAndBinaryFieldsNames(DataTable table)
		{
			// Internal columns, such as the checksum column, are excluded both from the "*"
			// expansion and from the binary fields.
			var allColumns = table.Columns.Cast<DataColumn>().Where(x => !x.IsInternal()).ToArray();
			var binaryFieldNames = allColumns.Where(column => column.DataType == typeof(byte[])).Select(x => x.ColumnName)
				.ToArray();
			return (allColumns, binaryFieldNames);
		}

		private static SqlIdentifier[] GetFields(string[] fieldNames, IEnumerable<SqlIdentifier> sqlFields)
		{
			return sqlFields.Where(x => Contains(fieldNames, x)).ToArray();
		}

		private static bool Contains(string[] fieldNames, SqlIdentifier sqlField)
		{
			return fieldNames.Any(x => AreEqual(x, sqlField));
		}

		private static bool Contains(IEnumerable<SqlIdentifier> sqlFields, string fieldName)
		{
			return sqlFields.Any(x => AreEqual(fieldName, x));
		}

		private static bool AreEqual(string fieldName, SqlIdentifier sqlField)
		{
			// A field matches by its name or its alias, ignoring case.
			return fieldName.EqualsIgnoreCase(sqlField.Name) || fieldName.EqualsIgnoreCase(sqlField.Alias);
		}

		private static bool HasChecksumColumn(DataTable table)
		{
			if (table == null)
			{
				return false;
			}

			return table.Columns.Cast<DataColumn>().Any(x => x.ColumnName == CHECKSUM_COLUMN_NAME);
		}

		private static string AdjustSelectStatementForRead(string selectStatement, AdoPluginEvent pluginEvent)
		{
			return AdjustSelectStatement(selectStatement, pluginEvent, parsedSelectStatement =>
			{
				// Original names are recorded first, so later steps that call GetOriginalName see
				// the underlying field names. Only reads add the checksum field.
				ExtractOriginalNamesForAliases(pluginEvent.Table, parsedSelectStatement);
				RemoveBinaryFields(pluginEvent.Table, parsedSelectStatement);
				AddChecksumColumn(pluginEvent.Table, parsedSelectStatement);
			});
		}

		private static string AdjustSelectStatementForWrite(string selectStatement, AdoPluginEvent pluginEvent)
		{
			return AdjustSelectStatement(selectStatement, pluginEvent, parsedSelectStatement =>
			{
				ExtractOriginalNamesForAliases(pluginEvent.Table, parsedSelectStatement);
				RemoveBinaryFields(pluginEvent.Table, parsedSelectStatement);
			});
		}

		private static string AdjustSelectStatement(string selectStatement, AdoPluginEvent pluginEvent,
			Action<SqlSelectStatement> adjust)
		{
			// The text is returned unchanged when adjustments are turned off or the statement
			// cannot be parsed.
			if (!CanAdjustSqlStatements(pluginEvent))
			{
				return selectStatement;
			}

			if (SqlSelectStatement.TryParse(selectStatement, out var parsedSelectStatement))
			{
				adjust(parsedSelectStatement);
				return parsedSelectStatement.ToString();
			}

			return selectStatement;
		}

		private static void ExtractOriginalNamesForAliases(DataTable table, SqlSelectStatement parsedSelectStatement)
		{
			foreach (var field in parsedSelectStatement.Fields)
			{
				if (string.IsNullOrWhiteSpace(field.Alias))
				{
					continue;
				}

				var column = table.Columns.Cast<DataColumn>().FirstOrDefault(x => x.ColumnName == field.Alias);
				if (column == null)
				{
					continue;
				}

				// An aliased column keeps its source field name, which is later used to build the
				// checksum, stream and upload statements.
				column.SetOriginalName(field.Name);
			}
		}

		private static void AddChecksumColumn(DataTable table, SqlSelectStatement selectStatement)
		{
			var fields = selectStatement.Fields.ToArray();
			// A checksum field that is already present, by name or by alias, is left alone and no
			// column is added.
			var containsChecksumColumn = fields.Any(x => x.Name == CHECKSUM_COLUMN_NAME || x.Alias == CHECKSUM_COLUMN_NAME);
			if (containsChecksumColumn)
			{
				return;
			}

			var selectFieldExpr = CreateChecksumFieldExpression(table, fields);
			// A null expression means the table has no binary or stream columns, so no checksum is
			// added.
			if (string.IsNullOrWhiteSpace(selectFieldExpr))
			{
				return;
			}

			selectStatement.AddField(selectFieldExpr, CHECKSUM_COLUMN_NAME);

			// The column is marked internal so that it is excluded from the "*" expansion and from
			// the binary field removal.
			var column = table.AddInternalColumn(CHECKSUM_COLUMN_NAME, typeof(int));
			table.SetSchemaModified();
			column.SetInternal();
		}

		private static void RowUpdating(object sender, RowUpdatingEventArgs e)
		{
			// Commands starting with PRINT, and statement types other than insert and update, pass
			// through unchanged.
			if (e.Command.CommandText.StartsWith("PRINT") ||
			    !e.StatementType.IsIn(StatementType.Insert, StatementType.Update))
			{
				return;
			}

			if (!SqlChangingStatementBase.TryParse(e.Command.CommandText, out var dmlStatement))
			{
				Logger.Write(LoggingLevel.Warning, $"Could not parse sql statement '{e.Command.CommandText}' into a update or insert statement. Readback will therefore not be enabled.");
				return;
			}

			// OUTPUT of all inserted fields is added only if it is not already present, so
			// repeated events do not duplicate it.
			if (dmlStatement.InsertedOutputFields.All(x => x.Name != "*"))
			{
				dmlStatement.AddInsertedOutputField("*");
			}

			e.Command.CommandText = dmlStatement.ToString();
		}

		private static string CreateChecksumFieldExpression(DataTable table, SqlIdentifier[] fields)
		{
			var columns = table.Columns.Cast<DataColumn>().Where(column =>
				column.DataType.IsIn(typeof(IStreamSource), typeof(byte[]))).ToArray();

			// With "*" in the field list, binary columns whose names are another binary column's
			// name followed by digits are skipped.
			if (fields.Contains("*"))
			{
				columns = FilterAutogeneratedDuplicates(columns).ToArray();
			}

			if (!columns.Any())
			{
				return null;
			}

			// Example: the columns Data and Doc give "CHECKSUM([Data],[Doc])".
			var aggregate = columns.Aggregate(string.Empty,
				(current, column) => current + $"{QuoteName(CloudConnectorDataColumnExtender.GetOriginalName(column))},");
			aggregate = aggregate.TrimEnd(',');

			return $"CHECKSUM({aggregate})";
		}

		private static DataColumn[] FilterAutogeneratedDuplicates(DataColumn[] columns)
		{
			var columnsToReturn = new List<DataColumn>(columns);
			foreach (var column in columns)
			{
				foreach (var duplicate in columns.Where(x =>
					Regex.IsMatch(x.ColumnName, Regex.Escape(column.ColumnName) + @"\d+")))
				{
					columnsToReturn.Remove(duplicate);
				}
			}

			return columnsToReturn.ToArray();
		}

		private static string CreateIdFilter(DataTable table, DataRow row)
		{
			var result = string.Empty;

			var fieldNames = GetIdFieldNames(table);

			for (var index = 0; index < fieldNames.Length; index++)
			{
				// Example: the keys A and B give "[A] = @idFilter0 AND [B] = @idFilter1".
				// AddIdParameters numbers the parameters in the same order from the same list.
				result += $@"{QuoteName(fieldNames[index])} = @idFilter{index}{" AND "}";
			}

			// Cutoff last ' AND '
			result = result.Remove(result.Length - " AND ".Length);

			return result;
		}

		private static void AddIdParameters(SqlCommand command, DataTable table, DataRow row)
		{
			var fieldNames = GetIdFieldNames(table);
			for (var index = 0; index < fieldNames.Length; index++)
			{
				// A null value is passed as DBNull.
				command.Parameters.AddWithValue($"@idFilter{index}", row[fieldNames[index]] ?? DBNull.Value);
			}
		}

		/// <summary>
		/// Closing brackets are doubled, so a]b becomes [a]]b].
		/// </summary>
		private static string QuoteName(string name) => $"[{name.Replace("]", "]]")}]";

		private static string[] GetIdFieldNames(DataTable table)
		{
			// Key fields from the connection definition take precedence over the table's
			// PrimaryKey. If neither has any, an exception is thrown.
			var fieldNames = table.GetConnectionDefinitionPrimaryKey();
			if (!table.PrimaryKey.Any() && !fieldNames.Any())
			{
				throw ErrorHandling.CreateException($"Neither the table '{table.TableName}' nor the connection definition has a primary key defined!");
			}
			if (!fieldNames.Any())
			{
				fieldNames = table.PrimaryKey.Select(x => x.ColumnName).ToArray();
			}

			return fieldNames.ToArray();
		}
		#endregion
	}
}
