using System;
using System.Collections.Generic;
using DbType = System.Data.DbType;
using EvdeFen.Sql;

namespace ehp220I
{
	/// <summary>
	/// The bottom of the provider's data-access chain (ProviderSetup.L): lists the catalogue through the connection and runs a
	/// statement through the operation the command map (ProviderSetup.h) gives for it (SELECT: MULTITHREADSELECT, page after page
	/// as the paging mode says; INSERT, UPDATE, DELETE: MULTITHREADCUD; EXEC: the operation a keyword names
	/// (NonDefaultOWNERKeyWords, COSMOSDB + name), a stored procedure (COSMOSDBEXECUTESP) or the provider's operation of
	/// that name (EXECOPERATION)), handing the rows it wrote back as a result set.
	/// </summary>
	internal sealed class OperationDataAccess : ProxyIDataAccess
	{
		private readonly ProviderDataConnection connection;

		public OperationDataAccess(IDataConnection connection, IDataAccess next) : base(connection, next) {
			this.connection = (ProviderDataConnection)connection;
		}

		public override IDataAccess GetNext() {
			return null;
		}

		public override bool GetAutoCommit() {
			return true;
		}

		public override CatalogInfo[] GetCatalogs() {
			return connection.GetCatalogs();
		}

		public override SchemaInfo[] GetSchemas(string catalog) {
			return connection.GetSchemas(catalog);
		}

		public override TableInfo[] GetTables(string catalog, string schema, string table, string[] types) {
			return types == null || Array.Exists(types, t => FS.SG(t, "TABLE")) ? connection.GetTables(catalog, schema, table) : new TableInfo[0];
		}

		public override ColumnInfo[] GetColumns(string catalog, string schema, string table, string column) {
			ColumnInfo[] columns = connection.GetColumns(catalog, schema, table);
			return FS.iS(column) ? columns : Array.FindAll(columns, c => FS.SG(c.GetColumnName(), column));
		}

		public override SpInfo[] GetProcedures(string catalog, string schema, string procedure) {
			return connection.GetProcedures(catalog, schema, procedure);
		}

		public override SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure) {
			return connection.GetProcedureParameters(catalog, schema, procedure);
		}

		public override IDataStatement CreateStatement(SQLQuery query) {
			return new DataStatement(connection, query);
		}

		public override void TestConnection() {
			connection.Run(ProviderDataConnection.Commands + "TESTCONNECTION", null, new NamedValues(), false);
		}

		public override void Connect() {
		}

		public override void Disconnect() {
		}

		public override void Reset() {
		}

		public override void CancelQuery(IDataStatement statement) {
		}

		public override IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection commandParameters, int behavior) {
			SqlParser query = statement.GetQuery().GetQuery();
			connection.NewStatement();
			int affected;
			switch (query.GetStatementType()) {
				case StatementType.SELECT:
					bool pages = ((yBJ)connection.GetDbOption(DbOptions.PagingMode)).km(connection, statement.GetQuery()) != 0;
					return Select(query, connection.Run(ProviderDataConnection.Commands + "MULTITHREADSELECT", query, new NamedValues(), pages));
				case StatementType.INSERT:
				case StatementType.UPDATE:
				case StatementType.DELETE:
					List<NamedValues> changed = connection.Run(ProviderDataConnection.Commands + "MULTITHREADCUD", query, new NamedValues(), false, out affected);
					if (CatalogLookups.qd(query.GetStatement())) {
						BatchResults batch = connection.kl().G();
						return new DataRows(batch.Columns, batch.Rows.ConvertAll(values => Row(batch.Columns, values)), batch.Rows.Count);
					}
					return new DataRows(Names(changed), changed, affected < 0 ? changed.Count : affected);
				default:
					if (!query.IsStoredProcedure()) {
						throw BBB.i("500", "The statement '{0}' is not supported.", query.GetOriginal());
					}
					List<NamedValues> rows = connection.Run(Exec(query), query, Arguments(query), false, out affected);
					return new DataRows(Names(rows), rows, affected);
			}
		}

		/// <summary>The operation an EXEC runs.</summary>
		private string Exec(SqlParser query) {
			string name = query.GetStatement().GetTableName();
			if (FS.SJ((string[])connection.GetDbOption(DbOptions.NonDefaultOWNERKeyWords), name)) {
				return ProviderDataConnection.Commands + "COSMOSDB" + name.ToUpperInvariant();
			}
			return connection.GetProcedures(null, null, name).Length > 0 ? ProviderDataConnection.Commands + "COSMOSDBEXECUTESP" : "MELMETRO.COREOPS.EXECOPERATION";
		}

		/// <summary>An EXEC's named arguments as the operation's input (by name without @), with the operation's name.</summary>
		private static NamedValues Arguments(SqlParser query) {
			NamedValues input = new NamedValues();
			input.Uw("operationName", query.GetStatement().GetTableName());
			input.Uw("ProcedureName", query.GetStatement().GetTableName());
			foreach (SqlColumn argument in query.GetStatement().GetColumns()) {
				SqlValue value = argument.EvaluateValue();
				if (!FS.iS(argument.GetColumnName())) {
					input.Uw(argument.GetColumnName().TrimStart('@'), value == null ? null : value.GetValueAsString(null));
				}
			}
			return input;
		}

		/// <summary>
		/// The rows of a SELECT by its columns (a wildcard: the table's columns and those the operation found in the
		/// rows, marked @isschema; a named column has the type of the table's column of that name, as a MAX, MIN or SUM of
		/// one has, a COUNT Int32); a column's value is read by its alias.
		/// </summary>
		private IResultSet Select(SqlParser query, List<NamedValues> rows) {
			List<NamedValues> found = rows.FindAll(r => FS.Su(r.wD("@isschema"), false));
			rows.RemoveAll(r => FS.Su(r.wD("@isschema"), false));
			List<ColumnInfo> columns = new List<ColumnInfo>();
			ColumnInfo[] table = null;
			SqlStatement statement = query.GetStatement();
			foreach (SqlColumn column in statement.GetColumns()) {
				if (column is SqlWildcardColumn) {
					columns.AddRange(connection.GetColumns(null, statement.GetTable().GetSchema(), statement.GetTableName()));
					foreach (NamedValues schema in found) {
						if (!FS.SG(schema.wD("ColumnName"), "rows@next") && !columns.Exists(c => FS.SG(c.GetColumnName(), schema.wD("ColumnName")))) {
							columns.Add(new ColumnInfo(schema.wD("ColumnName"), ProviderDataConnection.DataType(schema.wD("DataTypeName")), 2000));
						}
					}
				} else {
					string name = FS.Sa(column.GetAlias(), column.GetColumnName());
					SqlGeneralColumn source = !(column is SqlFormulaColumn) ? column as SqlGeneralColumn
						: Array.Exists(new[] { "MAX", "MIN", "SUM" }, f => FS.SG(f, column.GetColumnName())) && ((SqlFormulaColumn)column).GetParameters().Size() == 1 ? ((SqlFormulaColumn)column).GetParameters().Get(0) as SqlGeneralColumn : null;
					ColumnInfo known = source == null || statement.GetTable() == null ? null
						: Array.Find(table = table ?? connection.GetColumns(null, statement.GetTable().GetSchema(), statement.GetTableName()), c => FS.SG(c.GetColumnName(), source.GetColumnName()));
					columns.Add(new ColumnInfo(column.GetColumnName(), name, known == null ? (int)(column is SqlFormulaColumn && FS.SG(column.GetColumnName(), "COUNT") ? DbType.Int32 : DbType.String) : known.GetDataType(), 2000));
				}
			}
			return new DataRows(columns.ToArray(), rows, -1);
		}

		/// <summary>The columns of the rows an operation wrote (other than the page mark).</summary>
		private static ColumnInfo[] Names(List<NamedValues> rows) {
			List<ColumnInfo> columns = new List<ColumnInfo>();
			foreach (NamedValues row in rows) {
				foreach (string name in row.Names()) {
					if (!FS.SG(name, "rows@next") && !columns.Exists(c => FS.SG(c.GetColumnName(), name))) {
						columns.Add(new ColumnInfo(name, (int)DbType.String, 2000));
					}
				}
			}
			return columns.ToArray();
		}

		private static NamedValues Row(ColumnInfo[] columns, AQD values) {
			NamedValues row = new NamedValues();
			for (int i = 0; i < columns.Length; i++) {
				row.Uw(columns[i].GetColumnName(), Convert.ToString(values.d(i)));
			}
			return row;
		}
	}

	/// <summary>
	/// The layer that checks a SELECT with the provider's query evaluation (DbOptions.QueryEvaluation) and the argument
	/// counts of the functions it calls: an ORDER BY and OFFSET, which the service's query text takes neither of, are
	/// applied (with the LIMIT that follows them) to the rows that come back by the engine's row filter, as are DISTINCT
	/// and, for a select list of columns or COUNTs, a WHERE the service can't take; any other part the service cannot
	/// run would be evaluated by the client in memory, which this build does not hold, so such a query is refused.
	/// </summary>
	internal sealed class yRl : ProxyIDataAccess
	{
		private readonly IDataConnection connection;

		public yRl(IDataConnection connection, IDataAccess next) : base(connection, next) {
			this.connection = connection;
		}

		public override IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection commandParameters, int behavior) {
			SQLQuery query = statement.GetQuery();
			if (query.GetQuery().GetStatementType() == StatementType.SELECT) {
				foreach (SqlColumn column in query.GetQuery().GetStatement().GetColumns()) {
					if (column is SqlFormulaColumn) {
						EvdeFen.Sql.Support.Expressions.FunctionInformation.Check((SqlFormulaColumn)column);
					}
				}
				IQueryEvaluation evaluation = (IQueryEvaluation)Activator.CreateInstance((Type)connection.GetDbOption(DbOptions.QueryEvaluation), true);
				evaluation.SetConnection(connection);
				IQueryEvaluationResult result = evaluation.CanExecute(query);
				List<OperationRank> ranks = new List<OperationRank>(result.GetUnsupportedOperations().Keys);
				SqlQueryStatement read = (SqlQueryStatement)query.GetQuery().GetStatement();
				List<SqlColumn> asked = new List<SqlColumn>(read.GetColumns());
				bool plain = asked.TrueForAll(column => !(column is SqlFormulaColumn) || FS.SG(column.GetColumnName(), "COUNT"));
				if ((result.GetResultInfo() != ResultInfo.Complete || read.IsDistinct()) && ranks.TrueForAll(rank => rank == OperationRank.OrderBy || rank == OperationRank.Offset || plain && rank == OperationRank.Where)) {
					// The rows are read without the ORDER BY, OFFSET and LIMIT (and a WHERE the service can't take, DISTINCT), which
					// the filter then applies; the statement keeps them. A select list of columns (or COUNTs) alone is read as *, so the
					// ORDER BY and WHERE may name a column not selected; the filter picks the list.
					SqlSelectStatement rest = (SqlSelectStatement)SqlParser.Parse("SELECT * FROM t").GetSelect();
					rest.SetDistinct(read.IsDistinct());
					if (ranks.Contains(OperationRank.Where)) {
						rest.SetCriteria(read.GetCriteria());
						read.SetCriteria(null);
					}
					if (plain) {
						rest.GetColumns().Clear();
						asked.ForEach(rest.GetColumns().Add);
						read.GetColumns().Clear();
						SqlWildcardColumn all = new SqlWildcardColumn(read.GetTableName());
						all.SetTable(read.GetTable());
						all.SetAlias("*");
						read.GetColumns().Add(all);
					}
					rest.GetOrderBy().AddAll(read.GetOrderBy());
					rest.SetOffsetExpr(read.GetOffsetExpr());
					rest.SetLimitExpr(read.GetLimitExpr());
					read.GetOrderBy().Clear();
					read.SetOffsetExpr(null);
					read.SetLimitExpr(null);
					try {
						return RowFilter.Apply(base.ExecuteQuery(statement, commandParameters, behavior), rest);
					} finally {
						read.SetCriteria(read.GetCriteria() ?? rest.GetCriteria());
						read.GetColumns().Clear();
						asked.ForEach(read.GetColumns().Add);
						read.GetOrderBy().AddAll(rest.GetOrderBy());
						read.SetOffsetExpr(rest.GetOffsetExpr());
						read.SetLimitExpr(rest.GetLimitExpr());
					}
				}
				if (result.GetResultInfo() != ResultInfo.Complete) {
					// The evaluation finds no part runnable on a table it cannot read; the table's columns tell why first.
					SqlStatement select = query.GetQuery().GetStatement();
					connection.GetColumns(null, select.GetTable().GetSchema(), select.GetTableName());
					List<string> parts = new List<string>();
					foreach (OperationRank rank in result.GetUnsupportedOperations().Keys) {
						parts.Add(rank.ToString());
					}
					throw BBB.i("500", "The query '{0}' has parts that Cosmos DB cannot run ({1}); evaluating them in memory is not in this build.", query.GetQuery().GetOriginal(), string.Join(", ", parts));
				}
			}
			return base.ExecuteQuery(statement, commandParameters, behavior);
		}
	}

	/// <summary>
	/// The layer that makes a statement read as the provider's files read it: the parameters take the values the
	/// command gives, each select-list item without an alias takes its name as its alias (* too), and an unqualified *
	/// the statement's table.
	/// </summary>
	internal sealed class wU : ProxyIDataAccess
	{
		public wU(IDataConnection connection, IDataAccess next) : base(connection, next) {
		}

		public override IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection commandParameters, int behavior) {
			SqlStatement parsed = statement.GetQuery().GetQuery().GetStatement();
			foreach (SqlValueExpression parameter in parsed.GetParameterList()) {
				QueryParameter value = commandParameters == null ? null : commandParameters.Get(parameter.GetParameterName());
				if (value != null) {
					parameter.SetParameterValue(value.GetOriginalValue());
				}
			}
			if (parsed is SqlQueryStatement) {
				foreach (SqlColumn column in parsed.GetColumns()) {
					if (!column.HasAlias()) {
						column.SetAlias(column.GetColumnName());
					}
					if (column is SqlWildcardColumn && FS.iS(column.GetTableName())) {
						column.SetTableName(parsed.GetTableName());
						column.SetTable(parsed.GetTable());
					}
				}
			}
			return base.ExecuteQuery(statement, commandParameters, behavior);
		}
	}

	/// <summary>A statement of the connection.</summary>
	internal sealed class DataStatement : IDataStatement
	{
		private readonly IDataConnection connection;
		private readonly Dictionary<string, string> variables = new Dictionary<string, string>();
		private SQLQuery query;
		private QueryParameterCollection parameters;
		private int timeout;
		private bool passThrough;

		public DataStatement(IDataConnection connection, SQLQuery query) {
			this.connection = connection;
			this.query = query;
		}

		public IDataConnection GetConnection() { return connection; }
		public string GetUserStatementId() { return null; }
		public int GetTimeout() { return timeout; }
		public void SetTimeout(int timeout) { this.timeout = timeout; }
		public void SetQueryPassThrough(bool passThrough) { this.passThrough = passThrough; }
		public SQLQuery GetQuery() { return query; }
		public void SetQuery(SQLQuery query) { this.query = query; }
		public QueryParameterCollection GetQueryParameters() { return parameters; }
		public void SetQueryParameters(QueryParameterCollection parameters) { this.parameters = parameters; }
		public bool GetQueryPassThrough() { return passThrough; }
		public void Close() { }
		public string[] GetContextVariableNames() { return new List<string>(variables.Keys).ToArray(); }
		public string GetContextVariableValue(string variableName) { string value; return variables.TryGetValue(variableName, out value) ? value : null; }
		public void SetContextVariable(string variableName, string variableValue) { variables[variableName] = variableValue; }
	}

	/// <summary>The rows an operation wrote, read by the result's columns (by alias, else by name), as the column's type where the text reads as one.</summary>
	internal sealed class DataRows : IResultSet
	{
		private readonly ColumnInfo[] columns;
		private readonly List<NamedValues> rows;
		private readonly int affected;
		private int position = -1;

		public DataRows(ColumnInfo[] columns, List<NamedValues> rows, int affected) {
			this.columns = columns ?? new ColumnInfo[0];
			this.rows = rows;
			this.affected = affected;
		}

		public bool Previous() { return Absolute(position - 1); }
		public bool Next() { return Absolute(position + 1); }

		public bool Absolute(int row) {
			position = Math.Max(-1, Math.Min(row, rows.Count));
			return position >= 0 && position < rows.Count;
		}

		public void Close() { }
		public ColumnInfo[] GetMetadata() { return columns; }
		public int GetColumnCount() { return columns.Length; }
		public int GetRowsAffected() { return affected; }
		public void AddNextPageWatcher(INextPageWatcher watcher) { }

		public object GetValue(int colIndex) {
			ColumnInfo column = columns[colIndex];
			NamedValues row = rows[position];
			object value = row.Value(FS.Sa(column.GetColumnAlias(), column.GetColumnName())) ?? row.Value(column.GetColumnName());
			return value is string ? RowFilter.Typed((string)value, column.GetDataType()) : value;
		}

		public object GetValue(int colIndex, int dataType) {
			return GetValue(colIndex);
		}
	}
}

namespace EvdeFen.Sql.DataAccess
{
	using ehp220I;

	/// <summary>
	/// The top of the data-access chain, for data changes: the rows a statement inserts into a temporary table
	/// (name#TEMP) are kept on the connection for the batch statement that reads them (INSERT INTO t SELECT ... FROM
	/// t#TEMP), which drops them when it has run; every other statement goes on down.
	/// </summary>
	internal sealed class DMLProcessor : ProxyIDataAccess
	{
		private readonly ProviderDataConnection connection;

		public DMLProcessor(IDataConnection connection, IDataAccess next) : base(connection, next) {
			this.connection = (ProviderDataConnection)connection;
		}

		public override IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection commandParameters, int behavior) {
			SqlStatement parsed = statement.GetQuery().GetQuery().GetStatement();
			SqlInsertStatement insert = parsed as SqlInsertStatement;
			if (insert != null && insert.GetQuery() == null && FS.yl(insert.GetTableName(), "#TEMP", true)) {
				TemporaryTableRows rows;
				if (!connection.kl().Temporary.TryGetValue(insert.GetTableName(), out rows)) {
					connection.kl().Temporary[insert.GetTableName()] = rows = new TemporaryTableRows();
					foreach (SqlColumn column in insert.GetColumns()) {
						rows.Names.Add(column.GetColumnName());
					}
				}
				foreach (SqlExpression[] values in insert.GetValues()) {
					object[] row = new object[rows.Names.Count];
					for (int i = 0; i < values.Length && i < row.Length; i++) {
						row[i] = values[i].Evaluate().GetValueAsString(null);
					}
					rows.Rows.Add(row);
				}
				return new DataRows(new ColumnInfo[0], new List<NamedValues>(), insert.GetValues().Size());
			}
			string temporary = CatalogLookups.qA(parsed);
			try {
				return base.ExecuteQuery(statement, commandParameters, behavior);
			} finally {
				if (temporary != null) {
					connection.kl().Temporary.Remove(temporary);
				}
			}
		}
	}
}

namespace com.evdefen.COSMOSDBADO.data
{
	using EvdeFen.Sql;

	/// <summary>The layer for table definitions: the provider has no operation that creates or drops a collection, so CREATE TABLE and DROP TABLE are refused.</summary>
	internal sealed class COSMOSDBADODDLProcessor : ProxyIDataAccess
	{
		public COSMOSDBADODDLProcessor(IDataConnection connection, IDataAccess next) : base(connection, next) {
		}

		public override IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection commandParameters, int behavior) {
			StatementType type = statement.GetQuery().GetQuery().GetStatementType();
			if (type == StatementType.CREATE || type == StatementType.DROP) {
				throw ehp220I.BBB.i("500", "The provider has no operation for {0} TABLE.", type);
			}
			return base.ExecuteQuery(statement, commandParameters, behavior);
		}
	}
}
