/*
 * Keeps database metadata (catalogs, schemas, tables, procedures, columns, procedure parameters
 * and indexes) in three tables: a status table, an objects table and a columns table. Object saves
 * create the status table if needed, record a status row marked "F" for the scope, create the
 * objects table if needed and insert one parameterized row per info item, all in one transaction
 * on the write connection. Object reads first check that the status table exists and that a
 * matching status row holds "F", then select from the objects table on the read connection.
 * Column, parameter and index reads and saves skip the status table and use only the columns
 * table. Any read that finds nothing returns null rather than an empty array.
 */
using System;
using EvdeFen.Sql;
using System.Data;

using EvdeFen.Sql;


namespace App.Security.BlockCipher {
    using App.Security.BlockCipher;
	
	/// <summary>
	/// Reads go through readConnection and all writes, including CREATE TABLE, go through
	/// writeConnection, so existence checks and table creation run on different connections.
	/// </summary>
	internal class DbMetadataStorage : MetadataStorageBase {

		private DataConnection readConnection;
		private DataConnection writeConnection;
		private EvdeFen.Sql.IDataAccess dataAccess;
		private EvdeFen.Sql.ILogger logger;
		/// <summary>
		/// Null until CheckAutoCommit connects the write connection and caches its auto-commit
		/// setting; it is fetched at most once per instance.
		/// </summary>
		private bool? autoCommit = null;
		

		/// <summary>
		/// Any exception while creating the connections or fetching the logger is swallowed, so
		/// fields assigned before the failure keep their values and the rest stay null.
		/// </summary>
		public DbMetadataStorage(DataContext context, EvdeFen.Sql.IDataAccess dataAccess) {
			try {
				this.readConnection = context.CreateDataAccess(true);
				writeConnection = context.CreateDataAccess(true);
				logger = context.GetLogger();
				this.dataAccess = dataAccess;
			} catch (Exception) {
			}
		}

		/// <summary>
		/// Returns null when the status table is missing, when no status row for "Catalog" holds
		/// "F", or when the objects table has no catalog rows.
		/// </summary>
		public CatalogInfo[] GetCatalogs() {
			CatalogInfo[] result = null;
			// Check runs first and the && short-circuits, so Exists never queries a status table
			// that is not there; with null catalog and schema the status lookup filters on
			// ObjectType alone.
			if (Check() && Exists(null, null, "Catalog", null)) {
				CatalogTableDefinition table = new CatalogTableDefinition();
				SqlSelectStatement stmt = new SqlSelectStatement();
				stmt.SetColumns(convertColumnNames(table.GetColumns()));
				// Only the ObjectType = 'Catalog' condition is built, so every catalog row in the
				// objects table is returned.
				stmt.SetCriteria(CreateConditions(new string[] { CatalogTableDefinition.ObjectType.Name }, new string[] { "Catalog" }));
				stmt.SetTable(new EvdeFen.Sql.SqlTable(ObjectsTableName));
				IResultSet rs = null;
				try {
					// The result set is closed in the finally block even if reading rows throws.
					rs = readConnection.ExecuteQuery(dataAccess.CreateStatement(new SQLQuery(new SqlParser(stmt))), null, 0);
					result = GetCatalogsFromResultSet(rs, table);
				} finally {
					if (rs != null)
						rs.Close();
				}
			}
			return result;
		}

		/// <summary>
		/// Writes a "Catalog" status row marked "F", then one objects-table row per CatalogInfo; an
		/// empty array writes only the status row.
		/// </summary>
		public void SaveCatalogs(CatalogInfo[] catalogInfos) {
			// InitializeMetadata runs outside the transaction, so the status table stays created
			// even if the later inserts roll back.
			if (!Check())
				InitializeMetadata();
			CatalogTableDefinition table = new CatalogTableDefinition();
			SqlCollection<SqlColumn> columns = new SqlCollection<SqlColumn>();
			// The status row carries no catalog or schema, matching the Exists(null, null,
			// "Catalog", null) lookup that GetCatalogs makes.
			columns.Add(new SqlGeneralColumn(StatusTableDefinition.ObjectType.Name, new SqlValueExpression(new SqlValue(SqlValueType.STRING, "Catalog"))));
			columns.Add(new SqlGeneralColumn(StatusTableDefinition.Status.Name, new SqlValueExpression(new SqlValue(SqlValueType.STRING, "F"))));
			SqlInsertStatement stmt = new SqlInsertStatement();
			stmt.SetTable(new EvdeFen.Sql.SqlTable(StatusTableName));
			stmt.SetColumns(columns);
			ColumnDefinition[] qColumns = table.GetColumns();
			columns = new SqlCollection<SqlColumn>();
			QueryParameterCollection qParams = new QueryParameterCollection();
			// Builds one placeholder per table column, named p0, p1 and so on, in GetColumns
			// order; a definition with three columns yields p0, p1, p2 bound to those columns in
			// that order.
			for (int i = 0; i < qColumns.Length; i++) {
				columns.Add(new SqlGeneralColumn(qColumns[i].Name, new SqlValueExpression("p" + i, null)));
				qParams.Add(new QueryParameter("p" + i, null));
			}
			SqlInsertStatement ostmt = new SqlInsertStatement();
			ostmt.SetTable(new EvdeFen.Sql.SqlTable(ObjectsTableName));
			ostmt.SetColumns(columns);
			try {
				// Caches the write connection's auto-commit setting before the transaction starts;
				// this is the only save that calls it.
				CheckAutoCommit();
				writeConnection.BeginTransaction();
				writeConnection.ExecuteQuery(dataAccess.CreateStatement(new SQLQuery(new SqlParser(stmt))), null, 0);
				// The objects table is checked and created only after the status insert, inside
				// the open transaction.
				if (!CheckObjects()) {
					CreateObjectsTable();
				}
				for (int i = 0; i < catalogInfos.Length; i++) {
					CatalogInfo catalogInfo = catalogInfos[i];
					// MakeRawValues must return values in the same order as GetColumns, because
					// value j is bound to parameter pj and so to column j.
					ValueBinder values = table.MakeRawValues(catalogInfo);
					// The same parameter objects are reused for every row, each value being
					// overwritten before the next insert.
					for (int j = 0; j < qParams.Size(); j++)
						qParams.Get(j).SetValue(values.Get(j));
					writeConnection.ExecuteQuery(dataAccess.CreateStatement(new SQLQuery(new SqlParser(ostmt))), qParams, 0);
				}
				writeConnection.CommitTransaction();
			} catch (Exception e) {
				logger.Log(1, "DbMetadataStorage", KeyMatcher.GetMessage(e));
				try {
					writeConnection.RollbackTransaction();
				} catch (Exception) {
					logger.Log(1, "DbMetadataStorage", KeyMatcher.GetMessage(e));
				}
				throw new MetadataStorageException("DbMetadataStorage", KeyMatcher.GetMessage(e), e);
			}
		}

		/// <summary>
		/// Returns schemas for one catalog; a null catalog drops the Catalog condition from both
		/// the status lookup and the select, so all schemas match.
		/// </summary>
		public SchemaInfo[] GetSchemas(string catalog) {
			SchemaInfo[] result = null;
			if (Check() && Exists(catalog, null, "Schema", null)) {
				SchemaTableDefinition table = new SchemaTableDefinition();
				SqlSelectStatement stmt = new SqlSelectStatement();
				stmt.SetColumns(convertColumnNames(table.GetColumns()));
				stmt.SetCriteria(CreateConditions(new string[] { SchemaTableDefinition.Catalog.Name, SchemaTableDefinition.ObjectType.Name }, new string[] { catalog, "Schema" }));
				stmt.SetTable(new EvdeFen.Sql.SqlTable(ObjectsTableName));
				IResultSet rs = null;
				try {
					rs = readConnection.ExecuteQuery(dataAccess.CreateStatement(new SQLQuery(new SqlParser(stmt))), null, 0);
					result = GetSchemasFromResultSet(rs, table);
				} finally {
					if (rs != null)
						rs.Close();
				}
			}
			return result;
		}

		/// <summary>
		/// Writes a "Schema" status row for the catalog and one objects-table row per SchemaInfo
		/// inside a single transaction.
		/// </summary>
		public void SaveSchemas(string catalog, SchemaInfo[] schemaInfos) {
			SchemaTableDefinition table = new SchemaTableDefinition();
			if (!Check())
				InitializeMetadata();
			try {
				// Unlike SaveCatalogs, the transaction begins here without CheckAutoCommit being
				// called first.
				writeConnection.BeginTransaction();
				SqlCollection<SqlColumn> columns = new SqlCollection<SqlColumn>();
				columns.Add(new SqlGeneralColumn(StatusTableDefinition.Catalog.Name, new SqlValueExpression(new SqlValue(SqlValueType.STRING, catalog))));
				columns.Add(new SqlGeneralColumn(StatusTableDefinition.ObjectType.Name, new SqlValueExpression(new SqlValue(SqlValueType.STRING, "Schema"))));
				columns.Add(new SqlGeneralColumn(StatusTableDefinition.Status.Name, new SqlValueExpression(new SqlValue(SqlValueType.STRING, "F"))));
				SqlInsertStatement stmt = new SqlInsertStatement();
				stmt.SetTable(new EvdeFen.Sql.SqlTable(StatusTableName));
				stmt.SetColumns(columns);
				writeConnection.ExecuteQuery(dataAccess.CreateStatement(new SQLQuery(new SqlParser(stmt))), null, 0);

				if (!CheckObjects())
					CreateObjectsTable();
				ColumnDefinition[] qColumns = table.GetColumns();
				columns = new SqlCollection<SqlColumn>();
				QueryParameterCollection qParams = new QueryParameterCollection();
				for (int i = 0; i < qColumns.Length; i++) {
					columns.Add(new SqlGeneralColumn(qColumns[i].Name, new SqlValueExpression("p" + i, null)));
					qParams.Add(new QueryParameter("p" + i, null));
				}
				// The stmt variable is reused: it held the status insert above and now holds the
				// objects-table insert built from the placeholders.
				stmt = new SqlInsertStatement();
				stmt.SetTable(new EvdeFen.Sql.SqlTable(ObjectsTableName));
				stmt.SetColumns(columns);
				for (int i = 0; i < schemaInfos.Length; i++) {
					SchemaInfo schemaInfo = schemaInfos[i];
					ValueBinder values = table.MakeRawValues(schemaInfo);
					for (int j = 0; j < qParams.Size(); j++)
						qParams.Get(j).SetValue(values.Get(j));
					writeConnection.ExecuteQuery(dataAccess.CreateStatement(new SQLQuery(new SqlParser(stmt))), qParams, 0);
				}
				writeConnection.CommitTransaction();
			} catch (Exception e) {
				writeConnection.RollbackTransaction();
				throw e;
			}
		}

		/// <summary>
		/// The other array narrows only the status lookup inside Exists to the given table types;
		/// the select itself filters on catalog, schema, table_name and ObjectType, each null value
		/// dropping its condition.
		/// </summary>
		public TableInfo[] GetTables(string catalog, string schema, string table_name, string[] other) {
			TableInfo[] result = null;
			if (Check() && Exists(catalog, schema, "Table", other)) {
				TableTableDefinition table = new TableTableDefinition();
				SqlSelectStatement stmt = new SqlSelectStatement();
				stmt.SetColumns(convertColumnNames(table.GetColumns()));
				stmt.SetCriteria(CreateConditions(new string[] { TableTableDefinition.Catalog.Name, TableTableDefinition.Schema.Name, TableTableDefinition.TableName.Name, TableTableDefinition.ObjectType.Name }, new string[] { catalog, schema, table_name, "Table" }));
				stmt.SetTable(new EvdeFen.Sql.SqlTable(ObjectsTableName));
				IResultSet rs = null;
				try {
					rs = readConnection.ExecuteQuery(dataAccess.CreateStatement(new SQLQuery(new SqlParser(stmt))), null, 0);
					result = GetTablesFromResultSet(rs, table);
				} finally {
					if (rs != null)
						rs.Close();
				}
			}
			return result;
		}

		/// <summary>
		/// Writes one "Table" status row per entry in other, or a single row when other is null,
		/// then one objects-table row per TableInfo, all in one transaction.
		/// </summary>
		public void SaveTables(string catalog, string schema, string table_name,
				string[] other, TableInfo[] tableInfos) {
			TableTableDefinition table = new TableTableDefinition();
			if (!Check())
				InitializeMetadata();
			try {
				writeConnection.BeginTransaction();
				SqlCollection<SqlColumn> columns = null;
				SqlInsertStatement stmt = null;
				string[] types = null;
				// Wrapping null in a one-element array keeps the loop running once; that pass
				// writes a status row without a TableType column.
				if (other != null) {
					types = other;
				} else {
					types = new string[] { null };
				}
				// For other = {"TABLE", "VIEW"} two status rows are written, one with TableType
				// 'TABLE' and one with 'VIEW', both with ObjectType 'Table' and status "F".
				foreach (string type in types) {
					columns = new SqlCollection<SqlColumn>();
					columns.Add(new SqlGeneralColumn(StatusTableDefinition.Catalog.Name, new SqlValueExpression(new SqlValue(SqlValueType.STRING, catalog))));
					columns.Add(new SqlGeneralColumn(StatusTableDefinition.Schema.Name, new SqlValueExpression(new SqlValue(SqlValueType.STRING, schema))));
					if (type != null)
						columns.Add(new SqlGeneralColumn(StatusTableDefinition.TableType.Name, new SqlValueExpression(new SqlValue(SqlValueType.STRING, type))));
					columns.Add(new SqlGeneralColumn(StatusTableDefinition.ObjectType.Name, new SqlValueExpression(new SqlValue(SqlValueType.STRING, "Table"))));
					columns.Add(new SqlGeneralColumn(StatusTableDefinition.Status.Name, new SqlValueExpression(new SqlValue(SqlValueType.STRING, "F"))));
					stmt = new SqlInsertStatement();
					stmt.SetTable(new EvdeFen.Sql.SqlTable(StatusTableName));
					stmt.SetColumns(columns);
					writeConnection.ExecuteQuery(dataAccess.CreateStatement(new SQLQuery(new SqlParser(stmt))), null, 0);
				}
				// The objects table is created inside the same transaction, after all status rows
				// are inserted.
				if (!CheckObjects())
					CreateObjectsTable();
			ColumnDefinition[] qColumns = table.GetColumns();
			columns = new SqlCollection<SqlColumn>();
			QueryParameterCollection qParams = new QueryParameterCollection();
			for (int i = 0; i < qColumns.Length; i++) {
				columns.Add(new SqlGeneralColumn(qColumns[i].Name, new SqlValueExpression("p" + i, null)));
				qParams.Add(new QueryParameter("p" + i, null));
			}
			stmt = new SqlInsertStatement();
			stmt.SetTable(new EvdeFen.Sql.SqlTable(ObjectsTableName));
			stmt.SetColumns(columns);
			// Every TableInfo is bound through the same parameter set; an empty tableInfos array
			// leaves only the status rows.
			for (int i = 0; i < tableInfos.Length; i++) {
				TableInfo tableInfo = tableInfos[i];
				ValueBinder values = table.MakeRawValues(tableInfo);
				for (int j = 0; j < qParams.Size(); j++)
					qParams.Get(j).SetValue(values.Get(j));
				writeConnection.ExecuteQuery(dataAccess.CreateStatement(new SQLQuery(new SqlParser(stmt))), qParams, 0);
			}
			writeConnection.CommitTransaction();
		} catch (Exception e) {
			writeConnection.RollbackTransaction();
			throw e;
		}
		}

		

		/// <summary>
		/// Returns procedures filtered by catalog, schema, proc_name and ObjectType 'Procedure',
		/// after a status check on catalog and schema only.
		/// </summary>
		public SpInfo[] GetProcedures(string catalog, string schema, string proc_name) {
			SpInfo[] result = null;
			if (Check() && Exists(catalog, schema, "Procedure", null)) {
				ProcedureTableDefinition table = new ProcedureTableDefinition();
				SqlSelectStatement stmt = new SqlSelectStatement();
				stmt.SetColumns(convertColumnNames(table.GetColumns()));
				stmt.SetCriteria(CreateConditions(new string[] { ProcedureTableDefinition.Catalog.Name, ProcedureTableDefinition.Schema.Name, ProcedureTableDefinition.ProcedureName.Name, ProcedureTableDefinition.ObjectType.Name }, new string[] { catalog, schema, proc_name, "Procedure" }));
				stmt.SetTable(new EvdeFen.Sql.SqlTable(ObjectsTableName));
				IResultSet rs = null;
				try {
					rs = readConnection.ExecuteQuery(dataAccess.CreateStatement(new SQLQuery(new SqlParser(stmt))), null, 0);
					result = GetProceduresFromResultSet(rs, table);
				} finally {
					if (rs != null)
						rs.Close();
				}
			}
			return result;
		}

		/// <summary>
		/// Writes a "Procedure" status row for the catalog and schema, then one objects-table row
		/// per SpInfo, inside one transaction.
		/// </summary>
		public void SaveProcedures(string catalog, string schema,
				string proc_name, SpInfo[] spInfos) {
			ProcedureTableDefinition table = new ProcedureTableDefinition();
			if (!Check())
				InitializeMetadata();
			try {
				writeConnection.BeginTransaction();
				SqlCollection<SqlColumn> columns = new SqlCollection<SqlColumn>();
				columns.Add(new SqlGeneralColumn(StatusTableDefinition.Catalog.Name, new SqlValueExpression(new SqlValue(SqlValueType.STRING, catalog))));
				columns.Add(new SqlGeneralColumn(StatusTableDefinition.Schema.Name, new SqlValueExpression(new SqlValue(SqlValueType.STRING, schema))));
				columns.Add(new SqlGeneralColumn(StatusTableDefinition.ObjectType.Name, new SqlValueExpression(new SqlValue(SqlValueType.STRING, "Procedure"))));
				columns.Add(new SqlGeneralColumn(StatusTableDefinition.Status.Name, new SqlValueExpression(new SqlValue(SqlValueType.STRING, "F"))));
				SqlInsertStatement stmt = new SqlInsertStatement();
				stmt.SetTable(new EvdeFen.Sql.SqlTable(StatusTableName));
				stmt.SetColumns(columns);
				writeConnection.ExecuteQuery(dataAccess.CreateStatement(new SQLQuery(new SqlParser(stmt))), null, 0);

				if (!CheckObjects())
					CreateObjectsTable();
				ColumnDefinition[] qColumns = table.GetColumns();
				columns = new SqlCollection<SqlColumn>();
				QueryParameterCollection qParams = new QueryParameterCollection();
				for (int i = 0; i < qColumns.Length; i++) {
					columns.Add(new SqlGeneralColumn(qColumns[i].Name, new SqlValueExpression("p" + i, null)));
					qParams.Add(new QueryParameter("p" + i, null));
				}
				stmt = new SqlInsertStatement();
				stmt.SetTable(new EvdeFen.Sql.SqlTable(ObjectsTableName));
				stmt.SetColumns(columns);
				for (int i = 0; i < spInfos.Length; i++) {
					SpInfo spInfo = spInfos[i];
					ValueBinder values = table.MakeRawValues(spInfo);
					for (int j = 0; j < qParams.Size(); j++)
						qParams.Get(j).SetValue(values.Get(j));
					writeConnection.ExecuteQuery(dataAccess.CreateStatement(new SQLQuery(new SqlParser(stmt))), qParams, 0);
				}
				writeConnection.CommitTransaction();
			} catch (Exception e) {
				writeConnection.RollbackTransaction();
				throw e;
			}
		}

		/// <summary>
		/// Skips the status table: it needs only the columns table to exist, then selects rows
		/// matching catalog, schema and table_name, with null values dropping their conditions.
		/// </summary>
		public ColumnInfo[] GetColumnInfos(string catalog, string schema, string table_name) {
			ColumnInfo[] result = null;
			if (CheckProcedureTables()) {
				ColumnTableDefinition table = new ColumnTableDefinition();
				SqlSelectStatement stmt = new SqlSelectStatement();
				stmt.SetColumns(convertColumnNames(table.GetColumns()));
				stmt.SetCriteria(CreateConditions(new string[] { ColumnTableDefinition.Catalog.Name, ColumnTableDefinition.Schema.Name, ColumnTableDefinition.TableName.Name }, new string[] { catalog, schema, table_name }));
				stmt.SetTable(new EvdeFen.Sql.SqlTable(ColumnsTableName));
				IResultSet rs = null;
				try {
					rs = readConnection.ExecuteQuery(dataAccess.CreateStatement(new SQLQuery(new SqlParser(stmt))), null, 0);
					result = GetColumnInfosFromResultSet(rs, table);
				} finally {
					if (rs != null)
						rs.Close();
				}
			}
			return result;
		}

		/// <summary>
		/// Creates the columns table if missing, outside the transaction, then inserts one row per
		/// ColumnInfo; no status row is written.
		/// </summary>
		public void SaveColumnInfos(string catalog, string schema, string table_name, ColumnInfo[] columnInfos) {
			if (!CheckProcedureTables())
				InitTableMetadata();
			try {
				writeConnection.BeginTransaction();
				ColumnTableDefinition table = new ColumnTableDefinition();
				ColumnDefinition[] qColumns = table.GetColumns();
				SqlCollection<SqlColumn> columns = new SqlCollection<SqlColumn>();
				QueryParameterCollection qParams = new QueryParameterCollection();
				for (int i = 0; i < qColumns.Length; i++) {
					columns.Add(new SqlGeneralColumn(qColumns[i].Name, new SqlValueExpression("p" + i, null)));
					qParams.Add(new QueryParameter("p" + i, null));
				}
				SqlInsertStatement stmt = new SqlInsertStatement();
				stmt.SetTable(new EvdeFen.Sql.SqlTable(ColumnsTableName));
				stmt.SetColumns(columns);
				// With an empty columnInfos array the transaction begins and commits with no
				// inserts.
				for (int i = 0; i < columnInfos.Length; i++) {
					ColumnInfo columnInfo = columnInfos[i];
					ValueBinder values = table.MakeRawValues(columnInfo);
					for (int j = 0; j < qParams.Size(); j++)
						qParams.Get(j).SetValue(values.Get(j));
					writeConnection.ExecuteQuery(dataAccess.CreateStatement(new SQLQuery(new SqlParser(stmt))), qParams, 0);
				}
				writeConnection.CommitTransaction();
			} catch (Exception e) {
				writeConnection.RollbackTransaction();
				throw e;
			}
		}

		/// <summary>
		/// Reads parameter rows from the columns table, the same table used for columns and
		/// indexes, filtered only by catalog, schema and proc_name.
		/// </summary>
		public SpParameterInfo[] GetProcedureParameters(String catalog, String schema, String proc_name) {
			SpParameterInfo[] result = null;
			if (CheckProcedureTables()) {
				ProcedureParameterTableDefinition table = new ProcedureParameterTableDefinition();
				SqlSelectStatement stmt = new SqlSelectStatement();
				stmt.SetColumns(convertColumnNames(table.GetColumns()));
				stmt.SetCriteria(CreateConditions(new string[] { ProcedureParameterTableDefinition.Catalog.Name, ProcedureParameterTableDefinition.Schema.Name, ProcedureParameterTableDefinition.ProcedureName.Name }, new string[] { catalog, schema, proc_name }));
				stmt.SetTable(new EvdeFen.Sql.SqlTable(ColumnsTableName));
				IResultSet rs = null;
				try {
					rs = readConnection.ExecuteQuery(dataAccess.CreateStatement(new SQLQuery(new SqlParser(stmt))), null, 0);
					result = GetParameterInfosFromResultSet(rs, table);
				} finally {
					if (rs != null)
						rs.Close();
				}
			}
			return result;
		}

		/// <summary>
		/// Inserts one columns-table row per SpParameterInfo using
		/// ProcedureParameterTableDefinition's column order; no status row is written.
		/// </summary>
		public void SaveProcedureParameters(String catalog, String schema, String proc_name, SpParameterInfo[] spParameterInfos) {
			if (!CheckProcedureTables())
				InitTableMetadata();
			try {
				writeConnection.BeginTransaction();
				ProcedureParameterTableDefinition table = new ProcedureParameterTableDefinition();
				ColumnDefinition[] qColumns = table.GetColumns();
				SqlCollection<SqlColumn> columns = new SqlCollection<SqlColumn>();
				QueryParameterCollection qParams = new QueryParameterCollection();
				for (int i = 0; i < qColumns.Length; i++) {
					columns.Add(new SqlGeneralColumn(qColumns[i].Name, new SqlValueExpression("p" + i, null)));
					qParams.Add(new QueryParameter("p" + i, null));
				}
				SqlInsertStatement stmt = new SqlInsertStatement();
				stmt.SetTable(new EvdeFen.Sql.SqlTable(ColumnsTableName));
				stmt.SetColumns(columns);
				for (int i = 0; i < spParameterInfos.Length; i++) {
					SpParameterInfo spParameterInfo = spParameterInfos[i];
					ValueBinder values = table.MakeRawValues(spParameterInfo);
					for (int j = 0; j < qParams.Size(); j++)
						qParams.Get(j).SetValue(values.Get(j));
					writeConnection.ExecuteQuery(dataAccess.CreateStatement(new SQLQuery(new SqlParser(stmt))), qParams, 0);
				}
				writeConnection.CommitTransaction();
			} catch (Exception e) {
				writeConnection.RollbackTransaction();
				throw e;
			}
		}

		/// <summary>
		/// Reads from the columns table and is the only read there that adds an ObjectType
		/// condition, fixed to 'Index'.
		/// </summary>
		public IndexInfo[] GetIndexes(String catalog, String schema, String table_name) {
			IndexInfo[] result = null;
			if (CheckProcedureTables())  {
				IndexTableDefinition table = new IndexTableDefinition();
				SqlSelectStatement stmt = new SqlSelectStatement();
				stmt.SetColumns(convertColumnNames(table.GetColumns()));
				stmt.SetCriteria(CreateConditions(new String[] { IndexTableDefinition.Catalog.Name, IndexTableDefinition.Schema.Name,
						IndexTableDefinition.TableName.Name, IndexTableDefinition.ObjectType.Name },
						new String[] { catalog, schema, table_name, "Index" }));
				stmt.SetTable(new EvdeFen.Sql.SqlTable(ColumnsTableName));
				IResultSet rs = null;
				try {
					rs = readConnection.ExecuteQuery(dataAccess.CreateStatement(new SQLQuery(new SqlParser(stmt))), null, 0);
					result = GetIndexInfosFromResultSet(rs, table);
				} finally {
					if (rs != null)
						rs.Close();
				}
			}
			return result;
		}

		/// <summary>
		/// Inserts one columns-table row per IndexInfo inside one transaction, creating the columns
		/// table first if it is missing.
		/// </summary>
		public void SaveIndexes(String catalog, String schema, String table_name, IndexInfo[] indexInfos) {
			if (!CheckProcedureTables())
				InitTableMetadata();
			try {
				writeConnection.BeginTransaction();
				IndexTableDefinition table = new IndexTableDefinition();
				ColumnDefinition[] qColumns = table.GetColumns();
				SqlCollection<SqlColumn> columns = new SqlCollection<SqlColumn>();
				QueryParameterCollection qParams = new QueryParameterCollection();
				for (int i = 0; i < qColumns.Length; i++) {
					columns.Add(new SqlGeneralColumn(qColumns[i].Name, new SqlValueExpression("p" + i, null)));
					qParams.Add(new QueryParameter("p" + i, null));
				}
				SqlInsertStatement stmt = new SqlInsertStatement();
				stmt.SetTable(new EvdeFen.Sql.SqlTable(ColumnsTableName));
				stmt.SetColumns(columns);
				for (int i = 0; i < indexInfos.Length; i++) {
					IndexInfo indexInfo = indexInfos[i];
					ValueBinder values = table.MakeRawValues(indexInfo);
					for (int j = 0; j < qParams.Size(); j++)
						qParams.Get(j).SetValue(values.Get(j));
					writeConnection.ExecuteQuery(dataAccess.CreateStatement(new SQLQuery(new SqlParser(stmt))), qParams, 0);
				}
				writeConnection.CommitTransaction();
			} catch (Exception e) {
				writeConnection.RollbackTransaction();
				throw e;
			}
		}

		/// <summary>
		/// Reports the extended filter flag along with the basic one only when the read connection
		/// is a FlaggedConnection.
		/// </summary>
		public long GetCapabilities() {
			if (readConnection is FlaggedConnection) {
				return CapabilityFlags.BasicFilter | CapabilityFlags.ExtendedFilter;
			} else {
				return CapabilityFlags.BasicFilter;
			}
		}

		public void SyncTarget(MetadataTarget type, String catalog, String schema, String tableName) {
		}

		/// <summary>
		/// Reads only the first status row's first column and returns true when it equals "F"
		/// ignoring case; no row, a different value, or an exception while reading gives false.
		/// </summary>
		private bool Exists(
			String catalog, String schema, String type, String[] other) {
			bool result = false;
			// QueryStatus runs outside the try, so an error building or executing the status query
			// propagates to the caller.
			IResultSet rs = QueryStatus(catalog, schema, type, other);
			try {
				if (rs.Next()) {
					result = KeyMatcher.EqualsIgnoreCase("F", (String) rs.GetValue(0));
				}
			} catch (Exception) {
				// do nothing
			} finally {
				if (rs != null)
					rs.Close();
			}
			return result;
		}

		/// <summary>
		/// Builds a SELECT of the Status column from the status table; the caller owns the returned
		/// result set and must close it.
		/// </summary>
		private IResultSet QueryStatus(String catalog, String schema, String type, String[] other) {
			SqlSelectStatement stmt = new SqlSelectStatement();
			SqlCollection<SqlColumn> columns = new SqlCollection<SqlColumn>();
			columns.Add(new SqlGeneralColumn(StatusTableDefinition.Status.Name));
			SqlConditionNode condition = CreateConditions(
					new string[] { StatusTableDefinition.Catalog.Name, StatusTableDefinition.Schema.Name,
						StatusTableDefinition.ObjectType.Name },
					new string[] { catalog, schema, type }
			);
			// The table-type filter is added only for "Table" lookups with a non-empty other
			// array; for {"TABLE", "VIEW"} the criteria become base AND (TableType = 'TABLE' OR
			// TableType = 'VIEW').
			if (type == "Table") {
				if (other != null && other.Length > 0) {
					// Fills a list with one "TableType" column name per entry in other, so the
					// names line up index by index with the values for CreateConditions.
					ResultList<string> tableTypes = new ResultList<string>();
					for (int i = 0, count = other.Length; i < count; i++) {
						tableTypes.Add("TableType");
					}
					SqlConditionNode tableAttrConditions = CreateConditions(tableTypes.ToArray(typeof(string)), other, SqlLogicalOperator.Or);
					condition = new SqlCondition(condition, SqlLogicalOperator.And, tableAttrConditions);
				}
			}

			stmt.SetColumns(columns);
			stmt.SetTable(new EvdeFen.Sql.SqlTable(StatusTableName));
			stmt.SetCriteria(condition);
			IResultSet rs = readConnection.ExecuteQuery(dataAccess.CreateStatement(new SQLQuery(new SqlParser(stmt))), null, 0);
			return rs;
		}

		/// <summary>
		/// Reads every row through the table definition acting as a row reader; zero rows gives
		/// null, and an exception part way through discards rows already read and also gives null.
		/// </summary>
		private CatalogInfo[] GetCatalogsFromResultSet(
				IResultSet resultSet, IRowReader<CatalogInfo> reader) {
			CatalogInfo[] catalogInfos = null;
			try {
				ResultList<CatalogInfo> catalogInfoList = new ResultList<CatalogInfo>();
				while (resultSet.Next()) {
					CatalogInfo catalogInfo = reader.ReadRow(resultSet);
					catalogInfoList.Add(catalogInfo);
				}
				if (catalogInfoList.Size() > 0) {
					catalogInfos = catalogInfoList.ToArray(typeof(CatalogInfo));
				}
			} catch (Exception) {
			}
			return catalogInfos;
		}

		/// <summary>
		/// Same pattern for schemas: null for no rows or any read error, otherwise one SchemaInfo
		/// per row in result-set order.
		/// </summary>
		private SchemaInfo[] GetSchemasFromResultSet(
				IResultSet resultSet, IRowReader<SchemaInfo> reader) {
			SchemaInfo[] schemaInfos = null;
			try {
				ResultList<SchemaInfo> recordList = new ResultList<SchemaInfo>();
				while (resultSet.Next()) {
					SchemaInfo schemaInfo = reader.ReadRow(resultSet);
					recordList.Add(schemaInfo);
				}
				if (recordList.Size() > 0) {
					schemaInfos = recordList.ToArray(typeof(SchemaInfo));
				}
			} catch (Exception) {
			}
			return schemaInfos;
		}

		/// <summary>
		/// Collects one TableInfo per row; null when there are no rows or reading throws.
		/// </summary>
		private TableInfo[] GetTablesFromResultSet(
				IResultSet resultSet, IRowReader<TableInfo> reader) {
			TableInfo[] tableInfos = null;
			try {
				ResultList<TableInfo> recordList = new ResultList<TableInfo>();
				while (resultSet.Next()) {
					TableInfo tableInfo = reader.ReadRow(resultSet);
					recordList.Add(tableInfo);
				}
				if (recordList.Size() > 0) {
					tableInfos = recordList.ToArray(typeof(TableInfo));
				}
			} catch (Exception) {
			}
			return tableInfos;
		}

		/// <summary>
		/// Collects one SpInfo per row; null when there are no rows or reading throws.
		/// </summary>
		private SpInfo[] GetProceduresFromResultSet(IResultSet resultSet, IRowReader<SpInfo> reader) {
			SpInfo[] spInfos = null;
			try {
				ResultList<SpInfo> spInfoList = new ResultList<SpInfo>();
				while (resultSet.Next()) {
					SpInfo spInfo = reader.ReadRow(resultSet);
					spInfoList.Add(spInfo);
				}
				if (spInfoList.Size() > 0) {
					spInfos = spInfoList.ToArray(typeof(SpInfo));
				}
			} catch (Exception) {
				// do nothing
			}
			return spInfos;
		}

		/// <summary>
		/// Collects one ColumnInfo per row; null when there are no rows or reading throws.
		/// </summary>
		private ColumnInfo[] GetColumnInfosFromResultSet(IResultSet resultSet, IRowReader<ColumnInfo> reader) {
			ColumnInfo[] columnInfos = null;
			try {
				ResultList<ColumnInfo> columnInfoList = new ResultList<ColumnInfo>();
				while (resultSet.Next()) {
					ColumnInfo columnInfo = reader.ReadRow(resultSet);
					columnInfoList.Add(columnInfo);
				}
				if (columnInfoList.Size() > 0) {
					columnInfos = columnInfoList.ToArray(typeof(ColumnInfo));
				}
			} catch (Exception) {
				// do nothing
			}
			return columnInfos;
		}

		/// <summary>
		/// Collects one IndexInfo per row; null when there are no rows or reading throws.
		/// </summary>
		private IndexInfo[] GetIndexInfosFromResultSet(IResultSet resultSet, IRowReader<IndexInfo> reader) {
			IndexInfo[] indexInfos = null;
			try {
				ResultList<IndexInfo> indexInfoList = new ResultList<IndexInfo>();
				while (resultSet.Next()) {
					IndexInfo indexInfo = reader.ReadRow(resultSet);
					indexInfoList.Add(indexInfo);
				}
				if (indexInfoList.Size() > 0) {
					indexInfos = indexInfoList.ToArray(typeof(IndexInfo));
				}
			} catch (Exception) {
				// do nothing
			}
			return indexInfos;
		}

		/// <summary>
		/// Collects one SpParameterInfo per row; null when there are no rows or reading throws.
		/// </summary>
		private SpParameterInfo[] GetParameterInfosFromResultSet(IResultSet resultSet,
				IRowReader<SpParameterInfo> reader) {
			SpParameterInfo[] parameterInfos = null;
			try {
				ResultList<SpParameterInfo> parameterInfoList = new ResultList<SpParameterInfo>();
				while (resultSet.Next()) {
					SpParameterInfo parameterInfo = reader.ReadRow(resultSet);
					parameterInfoList.Add(parameterInfo);
				}
				if (parameterInfoList.Size() > 0) {
					parameterInfos = parameterInfoList.ToArray(typeof(SpParameterInfo));
				}
			} catch (Exception) {
				// do nothing
			}
			return parameterInfos;
		}

		/// <summary>
		/// Treats the status table as present only when the read connection reports at least one
		/// column for it; null, empty or an exception all mean absent.
		/// </summary>
		private bool Check() {
			try {
				ColumnInfo[] columnInfos = readConnection.GetColumns(null, null, StatusTableName);
				if (columnInfos == null || columnInfos.Length == 0) {
					return false;
				}
				return true;
			} catch (Exception) {
				// Do nothing, fall out and return false
			}
			return false;
		}

		/// <summary>
		/// Issues CREATE TABLE for the status table on the write connection, using each
		/// StatusTableDefinition column's name, mapped SQL type and size as text.
		/// </summary>
		private void InitializeMetadata() {
			SqlCreateTableStatement stmt = new SqlCreateTableStatement();
			SqlCollection<SqlColumnDefinition> columns = new SqlCollection<SqlColumnDefinition>();
			ColumnDefinition[] qc = StatusTableDefinition.Columns;
			foreach (ColumnDefinition q in qc) {
				SqlColumnDefinition col = new SqlColumnDefinition();
				col.ColumnName = q.Name;
				col.DataType = SqlUtilities.GetSqlType(q.DataType);
				// The size is written as its decimal text, so a size of 64 becomes "64" in the
				// column definition.
				col.ColumnSize = q.Size.ToString();
				columns.Add(col);
			}
			stmt.SetTable(new EvdeFen.Sql.SqlTable(StatusTableName));
			stmt.SetColumnDefinition(columns);
			IDataStatement dataStmt = null;
			try {
				dataStmt = dataAccess.CreateStatement(new SQLQuery(new SqlParser(stmt)));
				writeConnection.ExecuteQuery(dataStmt, null, 0);
			} finally {
				if (dataStmt != null)
					dataStmt.Close();
			}
		}

		/// <summary>
		/// Same existence test as Check, applied to the objects table.
		/// </summary>
		private bool CheckObjects() {
			try {
				ColumnInfo[] columnInfos = readConnection.GetColumns(null, null, ObjectsTableName);
				if (columnInfos == null || columnInfos.Length == 0) {
					return false;
				}
				return true;
			} catch (Exception) {
				// Do nothing, fall out and return false
			}
			return false;
		}

		/// <summary>
		/// Issues CREATE TABLE for the objects table from ObjectsTableDefinition; callers invoke it
		/// inside an open transaction on the write connection.
		/// </summary>
		private void CreateObjectsTable() {
			SqlCreateTableStatement stmt = new SqlCreateTableStatement();
			SqlCollection<SqlColumnDefinition> columns = new SqlCollection<SqlColumnDefinition>();
			ColumnDefinition[] qc = ObjectsTableDefinition.Columns;
			foreach (ColumnDefinition q in qc) {
				SqlColumnDefinition col = new SqlColumnDefinition();
				col.ColumnName = q.Name;
				col.DataType = SqlUtilities.GetSqlType(q.DataType);
				col.ColumnSize = q.Size.ToString();
				columns.Add(col);
			}
			stmt.SetTable(new EvdeFen.Sql.SqlTable(ObjectsTableName));
			stmt.SetColumnDefinition(columns);
			IDataStatement dataStmt = null;
			try {
				dataStmt = dataAccess.CreateStatement(new SQLQuery(new SqlParser(stmt)));
				writeConnection.ExecuteQuery(dataStmt, null, 0);
			} finally {
				if (dataStmt != null)
					dataStmt.Close();
			}
		}
		
		/// <summary>
		/// Same existence test as Check, applied to the columns table, which serves columns,
		/// procedure parameters and indexes.
		/// </summary>
		private bool CheckProcedureTables() {
			try {
				ColumnInfo[] columnInfos = readConnection.GetColumns(null, null, ColumnsTableName);
				if (columnInfos == null || columnInfos.Length == 0) {
					return false;
				}
				return true;
			} catch (Exception) {
				// Do nothing, fall out and return false
			}
			return false;
		}

		/// <summary>
		/// Issues CREATE TABLE for the columns table from ColumnsTableDefinition on the write
		/// connection.
		/// </summary>
		private void InitTableMetadata() {
			SqlCreateTableStatement stmt = new SqlCreateTableStatement();
			SqlCollection<SqlColumnDefinition> columns = new SqlCollection<SqlColumnDefinition>();
			ColumnDefinition[] qc = ColumnsTableDefinition.Columns;
			foreach (ColumnDefinition q in qc) {
				SqlColumnDefinition col = new SqlColumnDefinition();
				col.ColumnName = q.Name;
				col.DataType = SqlUtilities.GetSqlType(q.DataType);
				col.ColumnSize = q.Size.ToString();
				columns.Add(col);
			}
			stmt.SetTable(new EvdeFen.Sql.SqlTable(ColumnsTableName));
			stmt.SetColumnDefinition(columns);
			IDataStatement dataStmt = null;
			try {
				dataStmt = dataAccess.CreateStatement(new SQLQuery(new SqlParser(stmt)));
				writeConnection.ExecuteQuery(dataStmt, null, 0);
			} finally {
				if (dataStmt != null)
					dataStmt.Close();
			}
		}
		
		/// <summary>
		/// Connects the write connection once and caches its auto-commit setting; later calls
		/// return at once because the value is no longer null.
		/// </summary>
		private void CheckAutoCommit() {
			if (autoCommit == null) {
				writeConnection.Connect();
				autoCommit = writeConnection.GetAutoCommit();
			}
		}
		
		/// <summary>
		/// Turns column definitions into plain select columns in the same order; null or empty
		/// input gives an empty collection.
		/// </summary>
		private static SqlCollection<SqlColumn> convertColumnNames(ColumnDefinition[] qColumns) {
			SqlCollection<SqlColumn> columns = new SqlCollection<SqlColumn>();
			if (qColumns == null || qColumns.Length == 0)
				return columns;
			foreach (ColumnDefinition qColumn in qColumns) {
				columns.Add(new SqlGeneralColumn(qColumn.Name));
			}
			return columns;
		}

		/// <summary>
		/// Joins the non-null name/value pairs with AND.
		/// </summary>
		private static SqlConditionNode CreateConditions(String[] columnNames, String[] values) {
			return CreateConditions(columnNames, values, SqlLogicalOperator.And);
		}

		/// <summary>
		/// Pairs columnNames[i] with values[i], so columnNames must be at least as long as values;
		/// null or empty values returns null, meaning no criteria.
		/// </summary>
		private static SqlConditionNode CreateConditions(
				String[] columnNames, String[] values, SqlLogicalOperator sqlLogicalOperator) {
			if (values == null || values.Length == 0)
				return null;
			ResultList<SqlConditionNode> conditionNodeList = new ResultList<SqlConditionNode>();
			for (int i = 0; i < values.Length; i++) {
				String value = values[i];
				String columnName = columnNames[i];
				// Null values are skipped, so {"db1", null, "Schema"} against Catalog, Schema,
				// ObjectType yields Catalog = 'db1' AND ObjectType = 'Schema', matching any
				// schema.
				if (value != null)
					conditionNodeList.Add(new SqlCriteria(
							new SqlGeneralColumn(columnName),
							ComparisonType.EQUAL,
							new SqlValueExpression(SqlValueType.STRING, value)
					));
			}
			return SqlUtilities.JoinConditions(conditionNodeList, sqlLogicalOperator);
		}
		
		/// <summary>
		/// Fixed names of the three backing tables: the status table of saved scopes, the objects
		/// table of catalogs, schemas, tables and procedures, and the columns table of columns,
		/// parameters and indexes.
		/// </summary>
		private static readonly string StatusTableName = "sys_metadata_status";
		private static readonly string ObjectsTableName = "sys_metadata_objects";
		private static readonly string ColumnsTableName = "sys_metadata_columns";
	}
}
