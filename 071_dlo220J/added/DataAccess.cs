using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace dlo220J {
	/// <summary>
	/// The bottom layer of the provider's data-access chain: the connection's tables and columns, and statements run
	/// through the part's operations (GmailOperations); a SELECT's rows come back as a result set of the columns it
	/// names, another statement's as its count of affected rows.
	/// </summary>
	internal class GmailDataAccess : ProxyIDataAccess {
		private readonly GmailConnection connection;

		public GmailDataAccess(IDataConnection connection, IDataAccess next) : base(connection, next) {
			this.connection = (GmailConnection)connection;
		}

		/// <summary>The chain of a connection: the evaluation layer over this one.</summary>
		internal static IDataAccess Create(GmailConnection connection) {
			return new GmailEvaluation(connection, new GmailDataAccess(connection, null));
		}

		public override CatalogInfo[] GetCatalogs() {
			return connection.GetCatalogs();
		}

		public override SchemaInfo[] GetSchemas(string catalog) {
			return connection.GetSchemas(catalog);
		}

		public override TableInfo[] GetTables(string catalog, string schema, string table, string[] types) {
			List<TableInfo> tables = new List<TableInfo>();
			foreach(TableInfo info in connection.GetTables(catalog, schema, table)) {
				if(types == null || types.Length == 0 || Array.Exists(types, type => TextHelpers.Lr(type, info.GetTableType()))) {
					tables.Add(info);
				}
			}
			return tables.ToArray();
		}

		public override ColumnInfo[] GetColumns(string catalog, string schema, string table, string column) {
			List<ColumnInfo> columns = new List<ColumnInfo>();
			foreach(ColumnInfo info in connection.Columns(table)) {
				if(column == null || TextHelpers.Lr(info.GetColumnName(), column)) {
					columns.Add(info);
				}
			}
			return columns.ToArray();
		}

		public override IDataStatement CreateStatement(SQLQuery query) {
			return new GmailStatement(connection, query);
		}

		public override IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection commandParameters, int behavior) {
			SqlParser query = statement.GetQuery().GetQuery();
			SqlQueryStatement select = query.GetStatement() as SqlQueryStatement;
			// An UPDATE or DELETE writes the messages (items) of its key; a WHERE that names more than an equality on a key
			// is refused, since the service would change the key's item whatever the rest says. Equalities that disagree,
			// or a mailbox's Id that is no single message number ("1:3", "1,2"), name no item, and on a label's view the
			// item is read first: one the view does not hold is not written.
			if(query.GetStatementType() == StatementType.UPDATE || query.GetStatementType() == StatementType.DELETE) {
				TableColumns keys = OperationHelpers.C(connection, query.GetStatement().GetTableName());
				SqlConditionNode criteria = query.GetStatement().GetCriteria();
				if(RowFilter.Without(criteria, test => test.GetOperator() == ComparisonType.EQUAL && test.GetLeft() is SqlGeneralColumn
					&& test.GetRight() is SqlValueExpression && keys.q(((SqlColumn)test.GetLeft()).GetColumnName()).GetIsKey()) != null) {
					throw new ProviderException("400", "An UPDATE or DELETE takes only equalities on the table's key in its WHERE clause.");
				}
				SqlSelectStatement read = new SqlSelectStatement();
				read.SetColumns(new SqlCollection<SqlColumn> { new SqlWildcardColumn() });
				read.SetTable(query.GetStatement().GetTable());
				read.SetCriteria(criteria);
				int number;
				if(criteria != null && (!RowFilter.Matches(criteria, name => OperationHelpers.Il(criteria, name)) || !connection.IsRest && !int.TryParse(OperationHelpers.Il(criteria, "Id"), System.Globalization.NumberStyles.None, null, out number) || connection.IsRest && GmailEndpoints.l(query.GetStatementType(), read.GetTableName()) != null
					&& !TextHelpers.jB(connection.Table(read.GetTableName(), true).GetExtraInfo("other:labelId")) && !ExecuteQuery(new GmailStatement(connection, new SQLQuery(new SqlParser(read), 0)), null, behavior).Next())) {
					return new GmailRows(new ColumnInfo[0], new string[0], new QDH<NamedValueItem>(), 0);
				}
			}
			// The service gets a LIMIT (with the OFFSET before it) only where it gives the rows in their order unfiltered.
			int wanted = select == null || select.GetCriteria() != null || select.GetOrderBy().Count > 0 || select.GetLimit() < 0 ? -1 : select.GetLimit() + Math.Max(select.GetOffset(), 0);
			QDH<NamedValueItem> rows = GmailOperations.Execute(connection, query, wanted);
			// A mailbox's count that an IMAP server gives (COUNT without a WHERE: MailSearchTranslator) is its row; any other SELECT's rows
			// hold the table's columns and pass the engine's row filter, without the conditions on input columns.
			MailSearchTranslator count = new MailSearchTranslator(false);
			if(select != null && !connection.IsRest && !TextHelpers.Lr(connection.GetConnectionProperty("Protocol"), "POP") && select.GetCriteria() == null) {
				count.r(OperationHelpers.C(connection, select.GetTableName()));
				count.A(query);
			}
			if(select != null && count.G() == null) {
				ColumnInfo[] all = Array.FindAll(OperationHelpers.C(connection, select.GetTableName()).G(), info => !TextHelpers.Lg(info.GetExtraInfo("IsPseudoColumn"), false));
				List<object[]> values = new List<object[]>();
				foreach(NamedValueItem row in rows) {
					values.Add(Array.ConvertAll(all, info => Typed(row.hv(info.GetColumnName()), info.GetDataType())));
				}
				SqlQueryStatement applied = (SqlQueryStatement)select.Clone();
				applied.SetCriteria(RowFilter.Without(select.GetCriteria(), test => test.GetLeft() is SqlColumn && !Array.Exists(all, info => TextHelpers.Lr(info.GetColumnName(), ((SqlColumn)test.GetLeft()).GetColumnName()))));
				return RowFilter.Apply(all, values, applied, -1);
			}
			if(select != null) {
				List<ColumnInfo> columns = new List<ColumnInfo>();
				List<string> names = new List<string>();
				TableColumns schema = OperationHelpers.C(connection, select.GetTableName());
				foreach(SqlColumn column in select.GetColumns()) {
					if(column is SqlWildcardColumn) {
						foreach(ColumnInfo info in schema.G()) {
							if(!TextHelpers.Lg(info.GetExtraInfo("IsPseudoColumn"), false)) {
								columns.Add(info);
								names.Add(info.GetColumnName());
							}
						}
					} else if(column is SqlFormulaColumn) {
						columns.Add(new ColumnInfo(column.GetAlias(), 11, 0));
						names.Add(column.GetAlias());
					} else {
						columns.Add(schema.q(column.GetColumnName()));
						names.Add(column.GetColumnName());
					}
				}
				return new GmailRows(columns.ToArray(), names.ToArray(), rows, -1);
			}
			if(query.GetStatementType() == StatementType.EXEC) {
				List<string> names = new List<string>();
				foreach(NamedValueItem row in rows) {
					foreach(string name in row.Names()) {
						if(!names.Exists(known => TextHelpers.Lr(known, name))) {
							names.Add(name);
						}
					}
				}
				ColumnInfo[] columns = names.ConvertAll(name => new ColumnInfo(name, 16, 2000)).ToArray();
				return new GmailRows(columns, names.ToArray(), rows, -1);
			}
			int affected = 0;
			foreach(NamedValueItem row in rows) {
				affected += TextHelpers.LA(row.hv("@affectedrows"), 0);
			}
			return new GmailRows(new ColumnInfo[0], new string[0], new QDH<NamedValueItem>(), affected);
		}

		/// <summary>A service's text as a value of the column's type; a date the Gmail API gives in milliseconds is read as UTC.</summary>
		private static object Typed(string text, int type) {
			long milliseconds;
			return type == 6 && long.TryParse(text, out milliseconds) ? DateTimeOffset.FromUnixTimeMilliseconds(milliseconds).UtcDateTime : RowFilter.Typed(text, type);
		}

		/// <summary>Lists the tables, which reaches the service.</summary>
		public override void TestConnection() {
			connection.Tables();
		}

		public override void Connect() {
		}

		public override void Disconnect() {
		}
	}

	/// <summary>
	/// The evaluation layer: the command's parameters take their values and each select-list item without an alias
	/// takes its name as one. What of a SELECT the source does not take (the connection's query evaluation: GmailQueryFactory, MailQueryEvaluation)
	/// the layer below applies to the rows through the engine's row filter.
	/// </summary>
	internal sealed class GmailEvaluation : ProxyIDataAccess {
		private readonly GmailConnection connection;

		public GmailEvaluation(IDataConnection connection, IDataAccess next) : base(connection, next) {
			this.connection = (GmailConnection)connection;
		}

		public override IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection commandParameters, int behavior) {
			SQLQuery query = statement.GetQuery();
			SqlStatement parsed = query.GetQuery().GetStatement();
			QueryParameterCollection parameters = commandParameters ?? statement.GetQueryParameters();
			foreach(SqlValueExpression parameter in parsed.GetParameterList()) {
				QueryParameter value = parameters == null ? null : parameters.Get(parameter.GetParameterName());
				if(value != null) {
					parameter.SetParameterValue(value.GetOriginalValue());
				}
			}
			if(parsed is SqlQueryStatement) {
				foreach(SqlColumn column in parsed.GetColumns()) {
					if(!column.HasAlias()) {
						column.SetAlias(column.GetColumnName());
					}
				}
			}
			return base.ExecuteQuery(statement, commandParameters, behavior);
		}
	}

	/// <summary>A statement of the chain: the query, its parameters, timeout and context variables.</summary>
	internal sealed class GmailStatement : IDataStatement {
		private readonly IDataConnection connection;
		private readonly KeyValueMap<string, string> variables = new KeyValueMap<string, string>();
		private SQLQuery query;
		private QueryParameterCollection parameters;
		private int timeout;
		private bool passThrough;

		public GmailStatement(IDataConnection connection, SQLQuery query) {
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
		public string GetContextVariableValue(string variableName) { return variables.Get(variableName); }
		public void SetContextVariable(string variableName, string variableValue) { variables.Put(variableName, variableValue); }
	}

	/// <summary>The rows of a statement as a result set: a column's value is the row's value of its name.</summary>
	internal sealed class GmailRows : IResultSet {
		private readonly ColumnInfo[] columns;
		private readonly string[] names;
		private readonly QDH<NamedValueItem> rows;
		private readonly int rowsAffected;
		private int position = -1;

		public GmailRows(ColumnInfo[] columns, string[] names, QDH<NamedValueItem> rows, int rowsAffected) {
			this.columns = columns;
			this.names = names;
			this.rows = rows;
			this.rowsAffected = rowsAffected;
		}

		public bool Previous() { return Absolute(position - 1); }
		public bool Next() { return Absolute(position + 1); }

		public bool Absolute(int row) {
			position = Math.Max(-1, Math.Min(row, rows.FQ()));
			return position >= 0 && position < rows.FQ();
		}

		public void Close() { }
		public ColumnInfo[] GetMetadata() { return columns; }
		public object GetValue(int colIndex) { return RowFilter.Typed(rows.jy(position).hv(names[colIndex]), columns[colIndex].GetDataType()); }
		public object GetValue(int colIndex, int dataType) { return GetValue(colIndex); }
		public int GetColumnCount() { return columns.Length; }
		public int GetRowsAffected() { return rowsAffected; }
		public void AddNextPageWatcher(INextPageWatcher watcher) { }
	}
}
