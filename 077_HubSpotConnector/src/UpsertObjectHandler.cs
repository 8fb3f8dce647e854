/*
 * Runs UPSERT statements against objects-API tables in batches, keyed on a unique column named
 * through ExternalIdColumn. ValidateUpsertColumns requires ExternalIdColumn and rejects read-only
 * columns. SetUpsertKeyColumn checks that the named key is unique, writable and present, then
 * stores it on the query builder. Rows are buffered and sent once BatchSize rows have gathered or
 * the row count from hE() is reached; a failure becomes error rows through HandleFailure. Response
 * rows are matched back to input values in BatchValuesByIndex, by objectWriteTraceId or by key
 * value, so the key column value can be written into the results.
 */
using System;
using EvdeFen.External.Json;
using EvdeFen.Sql;

namespace HubSpotConnector
{
	internal class UpsertObjectHandler : DataObjectHandler
	{
		/// <summary>
		/// Set when the key is first resolved in ResolveUpsertKey; BuildColumnArray and the trace
		/// methods read it and assume that step has already run.
		/// </summary>
		private ColumnInfo upsertKeyColumn;

		public override void ValidateStatementSupport(ActionContext context)
		{
			base.ValidateStatementSupport(context);
			// Supported when there is no table info or the table is flagged as an objects-API
			// table, and never for the Leads table.
			bool isSupported = (dgw == null || StringHelper.ob(dgw.GetExtraInfo("other:isObjectsApiTable"), false)) && !StringHelper.oE(dgv,"Leads");

			if (!isSupported)
			{
				throw ErrorFactory2.CreateSqlFailure("{0} operation is not supported by {1} table." ,ColumnLookup.tC(B.GetStatementType()), dgv);
			}
		}

		public override void ExecuteRequest()
		{
			LoadTableAndMetadata();
			SqlCollection<SqlColumn> columns = B.GetUpsert().GetColumns();

			if (columns != null && columns.Size() > 0)
			{
				ValidateUpsertColumns(columns, null);
			}

			//Build URL path
			t.Dispatch();
			dgx = t.GetOutput();
			// D holds the results path and is registered with F.V after "/json/".
			D = "/json/results";

			F.B(((HubSpotQueryBuilder)t).BuildJsonBody());
			F.V("/json/");
			F.V(D);		
		}

		public override void PrepareRequest(DataReader reader)
		{
			ColumnMap columnMap = new ColumnMap(reader, B, n);
			RequestClient client;
			// A null reader, or one whose hE() is not positive, skips column validation but still
			// builds and dispatches the request.
			bool isEmpty = reader == null || !(reader.hE() > 0);

			if (!isEmpty)
			{
				ValidateUpsertColumns(null, columnMap.buk);
			}

			client = new RequestClient();

			((HubSpotQueryBuilder)t).SetDirectQuery(true);

			t.Dispatch();
			dgx = t.GetOutput();

			e.KK("url", dgx);
			e.KK("requestType", K);
			e.KK("PushRepeatPath", "true");

			F.V("/json/results");	
			RepeatPath = "/json/results";

			// The errors path is read only when write traces are tracked, since those rows carry
			// the objectWriteTraceId used for matching.
			if (TrackWriteTrace)
			{
				F.V("/json/errors");
			}

			this.WriteBatchRows(reader, columnMap, client, this);
			dgz = null;
		}

		protected internal override void ProcessPage(DataReader reader, ColumnMap columnMap, RequestClient client, IDefinitionReader handler)
		{
			// Each row's slot is BatchRowIndex modulo BatchSize. For example, with BatchSize 100
			// and hE() returning 250, batches are sent after rows 100, 200 and 250.
			this.ResolveUpsertKey(client, reader, columnMap, (BatchRowIndex % BatchSize));
			BatchRowIndex++;

			if ((BatchRowIndex % BatchSize == 0) || BatchRowIndex == reader.hE())
			{
				try
				{
					this.SendBatchRequest(client, handler);
					// CompleteBatch receives null on success or the ApiException on failure, so
					// one path handles both outcomes.
					CompleteBatch(null);
				}
				catch (ApiException error)
				{
					CompleteBatch(error);
				}
			}
		}

		protected internal override void HandleFailure(ApiException error)
		{
			// Error rows are written at once and both maps are cleared, so the next batch starts
			// with no leftover entries.
			this.BuildErrorResults(error, ResultsByTraceId);
			WriteResults();
			ResultsByTraceId.Clear();
			BatchValuesByIndex.Clear();
		}

		protected internal override void ResolveUpsertKey(RequestClient client, DataReader reader, ColumnMap columnMap, int rowIndex)
		{
			// The key is resolved only while the builder has none; once SetUpsertKeyColumn stores
			// it, later rows skip straight to capture.
			if (((HubSpotQueryBuilder)t).GetUpsertKey() == null)
			{
				ConnectionProperties settings = ColumnLookup.tP(dgu);
				string keyColumnName = (string)ColumnLookup.rH(settings, "upsert_unique_column_name");

				// When Qj holds for the stored name, the ExternalIdColumn value from the reader is
				// taken as the key name and saved to the connection settings. Columns with a
				// negative ordinal, or failing IM, are skipped.
				if (StringHelper.Qj(keyColumnName))
				{
					for (int columnIndex = 0; columnIndex < columnMap.buk.Length; columnIndex++)
					{
						ColumnInfo column = columnMap.buk[columnIndex];
						int ordinal = reader.IE(columnMap.J[columnIndex]);

						if (ordinal < 0 || !reader.IM(ordinal))
						{
							continue;
						}

						if (StringHelper.oE(column.GetColumnName(), "ExternalIdColumn"))
						{
							keyColumnName = reader.IR(ordinal);
							ColumnLookup.vb(settings, "upsert_unique_column_name", keyColumnName);
							break;
						}
					}
				}

				// Throws if the name is not a usable key. The output column array is then rebuilt
				// so it includes the key column.
				SetUpsertKeyColumn(keyColumnName, columnMap.buk, null);
				this.upsertKeyColumn = ColumnLookup.i(keyColumnName, b);
				T = BuildColumnArray(b);
			}


			// Runs for every row, not only the first.
			CaptureRowValues(reader);
			base.ResolveUpsertKey(client, reader, columnMap, rowIndex);
		}

		public override void CollectRecord(ResultRow record)
		{
			ProcessResponseRecord(record, ResultsByTraceId);
		}

		protected internal override void ApplyTracedValue(ResultRow response, ResultRow record)
		{
			// With trace IDs, the key value comes from the stored input row for that ID. Without
			// them, it comes from the response property named by the key column's internalname.
			if (TrackWriteTrace)
			{
				int traceId = StringHelper.jo(response.Oc("objectWriteTraceId"));
				LookupDictionary<string, string> values = BatchValuesByIndex.C(traceId);

				if (values != null)
				{
					string keyValue = values.C(upsertKeyColumn.GetColumnName());
					record.KK(upsertKeyColumn.GetColumnName(), keyValue);
				}
			}
			else
			{
				this.ApplyUniqueValue(ResultsByTraceId, record, upsertKeyColumn.GetColumnName(), response.Oc("properties." + upsertKeyColumn.GetExtraInfo("other:internalname")));
			}
		}

		protected internal override void ApplyTraceIdValue(ResultRow response, ResultRow record)
		{
			int traceId = StringHelper.jo(response.Oc("objectWriteTraceId"));
			LookupDictionary<string, string> values = BatchValuesByIndex.C(traceId);

			if (values != null)
			{
				string keyValue = values.C(upsertKeyColumn.GetColumnName());
				record.KK(upsertKeyColumn.GetColumnName(), keyValue);
			}
		}

		public override void WriteResults()
		{
			this.WriteRows(StandardPropertyNames, ResultsByTraceId, T);
		}

		public override void QueueRecord(ResultRow record)
		{
			dha.Add(record);
		}

		private void ValidateUpsertColumns(SqlCollection<SqlColumn> columns, ColumnInfo[] columnInfos)
		{
			JoinBuilder readOnlyColumns = new JoinBuilder();
			bool hasExternalIdColumn = false;

			if (columns != null)
			{
				foreach (SqlColumn column in columns)
				{
					ColumnInfo columnInfo = ColumnLookup.X(dgv, column.GetColumnName(), this.b);

					if (columnInfo == null)
					{
						continue;
					}

					string columnName = columnInfo.GetColumnName();

					if (StringHelper.oE(columnName, "ExternalIdColumn"))
					{
						hasExternalIdColumn = true;
						var value = column.EvaluateValue();

						if (value != null)
						{
							var keyColumnName = value.GetValueAsString(null);
							SetUpsertKeyColumn(keyColumnName, null, columns);
						}
						continue;
					}
					else if (columnInfo.GetIsReadonly())
					{
						readOnlyColumns.Tf(columnName).Tf(", ");
						continue;
					}
				}
			}
			else if (columnInfos != null)
			{
				foreach (ColumnInfo columnInfo in columnInfos)
				{
					string columnName = columnInfo.GetColumnName();

					if (StringHelper.oE(columnName, "ExternalIdColumn"))
					{
						hasExternalIdColumn = true;
					}
					else if (columnInfo.GetIsReadonly())
					{
						readOnlyColumns.Tf(columnName).Tf(", ");
					}
				}
			}

			if (!hasExternalIdColumn)
			{
				throw ErrorFactory2.CreateFormatError("To execute UPSERT statements, the 'ExternalIdColumn' column must be specified in the query to determine the column to be used as the identifier.");	
			}

			// Each name was appended with ", ", so the range from r()-2 to r() covers the trailing
			// separator before the list goes into the error.
			if (readOnlyColumns.r() > 0)
			{
				readOnlyColumns.u(readOnlyColumns.r() - 2, readOnlyColumns.r());
				throw ErrorFactory2.CreateDataSourceError("The following columns are read-only in {0} table: {1}." ,dgv, readOnlyColumns.ToString());
			}
		}

		private void SetUpsertKeyColumn(string keyColumnName, ColumnInfo[] columnInfos, SqlCollection<SqlColumn> columns)
		{
			ColumnInfo keyColumn = null;

			// A failed lookup leaves keyColumn null, so the check below reports the name as
			// invalid instead of letting the lookup's exception escape.
			try
			{
				keyColumn = ColumnLookup.X(dgv, keyColumnName, b);
			}
			catch (Exception)
			{
				// Ignore exception at this point. It would be handled gracefully in code below.
			}

			if (keyColumn == null || !StringHelper.ob(keyColumn.GetExtraInfo("other:hasUniqueValue"), false) || keyColumn.GetIsReadonly())
			{
				throw ErrorFactory2.CreateSqlFailure("The UPSERT identifier column specified: '{0}' is invalid. The UPSERT identifier column must have unique values and must not be read-only.", keyColumnName);
			}

			string keyName = keyColumn.GetColumnName();
			bool isPresent = false;

			// Presence is checked against the reader columns when given, otherwise against the
			// statement's columns; with neither, the key counts as absent.
			if (columnInfos != null)
			{
				foreach (ColumnInfo columnInfo in columnInfos)
				{
					if (StringHelper.oE(columnInfo.GetColumnName(), keyName))
					{
						isPresent = true;
						break;
					}
				}
			}
			else if (columns != null)
			{
				foreach (SqlColumn column in columns)
				{
					if (StringHelper.oE(column.GetColumnName(), keyName))
					{
						isPresent = true;
						break;
					}
				}
			}

			if (!isPresent)
			{
				throw ErrorFactory2.CreateSqlFailure("The UPSERT identifier column specified: '{0}' is not present in the statement.", keyName);
			}

			((HubSpotQueryBuilder)t).SetUpsertKey(keyName);
		}

		public override SqlStatement GetUpsertSelect(SqlParser parser)
		{
			SqlStatement statement = parser.GetStatement();

			// Only an SqlUpsertStatement yields a SELECT; any other statement returns null.
			if (statement is SqlUpsertStatement)
			{
				return parser.GetUpsert().GetSelect();
			}

			return null;
		}

		protected internal override ColumnInfo[] BuildColumnArray(PropertyGroup metadata)
		{
			ItemList<ColumnInfo> columnInfos = HubSpotBatchConnector.SelectNonKeyColumns(metadata);
			ColumnInfo[] columns;
			int index;
			ColumnInfo[] result;

			// Adds the key column when it is not already among the non-key columns, so written
			// results include its value.
			if (upsertKeyColumn != null && !columnInfos.Contains(upsertKeyColumn))
			{
				columnInfos.Add(upsertKeyColumn);
			}

			columns = new ColumnInfo[columnInfos.Eh()];
			index = 0;

			for (; index < columns.Length; index++)
			{
				columns[index] = columnInfos.IQ(index);
			}

			result = columns;

			return result;
		}

		protected internal override void ApplyUniqueValue(RowCollection<ResultRow> results, ResultRow record, string columnName, string value)
		{
			// When Qj holds, the value is written directly. Otherwise the pending entries are
			// scanned for one whose column equals the value; it is written, t is applied to that
			// index, and the scan stops at the first match.
			if (StringHelper.Qj(value))
			{
				record.KK(columnName, value);
			}
			else
			{
				MapEntryEnumerator entries = StringHelper.ed<int, LookupDictionary<string, string>>(BatchValuesByIndex);

				while (entries.SU())
				{
					int index = (int)entries.Sf();
					LookupDictionary<string, string> values = BatchValuesByIndex.C(index);

					if (StringHelper.oE(values.C(columnName), value))
					{
						record.KK(columnName, value);
						BatchValuesByIndex.t(index);
						break;
					}
				}
			}
		}
	}
}
