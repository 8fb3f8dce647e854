/*
 * Builds the layers of the data-access chain. The bottom layer, BaseAccess, turns each call into a
 * named operation run with a context holding the connection and a state store, then reads back the
 * rows the operation pushed; the trace, enhanced-query and result layers pass calls down, and the
 * trace layer logs each query first. ExecuteQuery parses and binds a statement, then picks a path:
 * temporary-table insert, procedure, CREATE, DROP, or a rewritten paged request. Results come back
 * as ResultRows, rows held in memory behind a cursor whose text values are converted to the
 * column's type when read. DataStatement carries the query, parameters and pass-through flag
 * between layers.
 */
namespace Couchbase.Provider {
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.Linq;
	using System.Text.RegularExpressions;
	using EvdeFen.Sql;

	/// <summary>
	/// The bottom layer of the data-access chain: it runs the operations ProviderSetup registers. Tables and columns
	/// come from LISTTABLES and LISTCOLUMNS (kept in the connection's catalog once read); a SELECT, INSERT, UPDATE or
	/// DELETE goes to EXECUTEREQUEST page by page (bound parameters in, SELECT * spread into the table's columns, each
	/// table and column given its name as alias); CREATE TABLE and DROP TABLE to their operations; a procedure (EXEC)
	/// to EXECUTEOPERATION (or CREATESCHEMA) with the operation its script names; transactions to EXECUTETRANSACTION.
	/// Rows inserted into a #temporary table stay in the session for a batch to read.
	/// </summary>
	internal sealed class BaseAccess : ProxyIDataAccess {
		/// <summary>
		/// Each operation name is appended to this prefix, so Run("LISTTABLES", ...) creates the
		/// operation named by the prefix followed by LISTTABLES.
		/// </summary>
		private const string Operation = "MELMETRO.COUCHBASEADOOPS.";
		private readonly NativeConnection connection;
		/// <summary>
		/// Starts true and changes only after the SetAutoCommit transaction operation returns, so a
		/// call that throws leaves it as it was.
		/// </summary>
		private bool autoCommit = true;
		private int isolationLevel;

		public BaseAccess(IDataConnection connection, IDataAccess next) : base(connection, next) {
			this.connection = (NativeConnection)connection;
		}

		private List<QueryOptions> Run(string operation, QueryOptions input, KeyValueMap<string, object> objects) {
			// With no map given, a fresh one is made, so such a call runs with its own new state
			// store and shares nothing with earlier calls; the result is the context's Rows after
			// the run.
			objects = objects ?? NewObjects();
			ConnectionFacade context = new ConnectionFacade(input, objects, null);
			Operations.Run(Operations.Create(Operation + operation), context);
			return context.Rows;
		}

		private KeyValueMap<string, object> NewObjects() {
			KeyValueMap<string, object> objects = new KeyValueMap<string, object>(StringComparer.OrdinalIgnoreCase);
			objects.Put("connection", connection);
			objects.Put("statestore", new StateStore());
			return objects;
		}

		public override IDataAccess GetNext() {
			// The bottom of the chain: no layer follows this one.
			return null;
		}

		public override int GetIsolationLevel() {
			return isolationLevel;
		}

		public override bool GetAutoCommit() {
			return autoCommit;
		}

		public override CatalogInfo[] GetCatalogs() {
			// Exactly one catalog and one schema are reported, whatever names are asked for.
			return new[] { new CatalogInfo(connection.GetCatalogName(), null) };
		}

		public override SchemaInfo[] GetSchemas(string catalog) {
			return new[] { new SchemaInfo(connection.GetCatalogName(), connection.GetSchemaName(), null) };
		}

		public override TableInfo[] GetTables(string catalog, string schema, string table, string[] types) {
			MetadataCatalog known = connection.fR();
			// Tables are listed through the operation only until the catalog is marked Listed;
			// later calls filter what it already holds. Reset and DROP TABLE call the catalog's
			// Clear.
			if (!known.Listed) {
				foreach (QueryOptions row in Run("LISTTABLES", new QueryOptions(), null)) {
					List<string> extra = new List<string>();
					foreach (string name in row.Mx()) {
						// Entries whose names start with "other:" or "Base" go into a flat list
						// that alternates each name with what row.MI gives for it.
						if (name.StartsWith("other:", StringComparison.OrdinalIgnoreCase) || name.StartsWith("Base", StringComparison.OrdinalIgnoreCase)) {
							extra.Add(name);
							extra.Add(row.MI(name));
						}
					}
					known.xW(new TableInfo(connection.GetCatalogName(), connection.GetSchemaName(), row.MI("TableName"), row.MI("TableType"), "", row.MI("Description"), false, extra));
				}
				known.Listed = true;
			}
			// The catalog and schema arguments are not used; a null table name or a null types
			// array means no filter on that part.
			return known.Tables().Where(t => (table == null || StringUtils.nY(t.GetTableName(), table))
				&& (types == null || types.Any(type => StringUtils.nY(type, t.GetTableType())))).ToArray();
		}

		public override ColumnInfo[] GetColumns(string catalog, string schema, string table, string column) {
			MetadataCatalog known = connection.fR();
			ColumnInfo[] columns = known.Columns(table);
			// When the catalog has no columns for the table, they are read through LISTCOLUMNS and
			// handed back to the catalog through Hn.
			if (columns == null) {
				QueryOptions input = new QueryOptions();
				input.Rf("tablename", table);
				List<ColumnInfo> read = new List<ColumnInfo>();
				foreach (QueryOptions row in Run("LISTCOLUMNS", input, null)) {
					List<string> extra = new List<string>();
					foreach (string name in row.Mx().Where(n => n.StartsWith("other:", StringComparison.OrdinalIgnoreCase))) {
						extra.Add(name);
						extra.Add(row.MI(name));
					}
					// A key column is passed as not nullable (the !isKey argument). Ordinals count
					// from 0 in listing order, and a row with no TableName is filed under the
					// table asked for.
					bool isKey = StringUtils.nR(row.MI("IsKey"), false);
					read.Add(new ColumnInfo(read.Count, connection.GetCatalogName(), connection.GetSchemaName(), row.MI("TableName") ?? table, row.MI("ColumnName"),
						TypeCodeMapper.X(row.MI("DataTypeName")), StringUtils.ns(row.MI("ColumnSize"), 0), 0, 0, false, false, false, !isKey,
						StringUtils.nR(row.MI("IsReadOnly"), false), isKey, false, row.MI("Description"), row.MI("References"), extra));
				}
				columns = read.ToArray();
				known.Hn(new SqlTable(table), columns);
			}
			// The column filter is applied after the catalog step, so the full list is what gets
			// handed to the catalog.
			return column == null ? columns : columns.Where(c => StringUtils.nY(c.GetColumnName(), column)).ToArray();
		}

		public override PrimaryKeyInfo[] GetPrimaryKeys(string catalog, string schema, string table) {
			// Key columns become primary-key parts numbered from 1 in column order, all under the
			// name PK_ plus the table name: key columns id and type of table t give (1, id) and
			// (2, type) in PK_t.
			return GetColumns(catalog, schema, table, null).Where(c => c.GetIsKey())
				.Select((c, i) => new PrimaryKeyInfo(i + 1, "PK_" + table, c.GetCatalogName(), c.GetSchemaName(), table, c.GetColumnName(), null)).ToArray();
		}

		public override ForeignKeyInfo[] GetForeignKeys(string catalog, string schema, string table, int keyType) {
			return new ForeignKeyInfo[0];
		}

		public override IndexInfo[] GetIndexes(string catalog, string schema, string table) {
			return new IndexInfo[0];
		}

		/// <summary>The procedures the provider's scripts define (its own SYS_ ones left out).</summary>
		public override SpInfo[] GetProcedures(string catalog, string schema, string procedure) {
			ScriptCatalog scripts = ScriptCatalog.ForCouchbase();
			// Procedures are the scripts whose names end in .MIROREL and do not start with SYS_,
			// with the suffix removed. The listed name comes from the script's title attribute
			// through Title, which falls back to the plain name through
			// StringUtils.DefaultIfEmpty, and the description comes from its desc attribute.
			return scripts.GetScriptNames().Where(n => n.EndsWith(".MIROREL") && !n.StartsWith("SYS_"))
				.Select(n => n.Substring(0, n.Length - ".MIROREL".Length))
				.Where(n => procedure == null || StringUtils.nY(n, procedure))
				.Select(n => new SpInfo(connection.GetCatalogName(), connection.GetSchemaName(), Title(scripts, n), "PROCEDURE", Attribute(scripts.GetScript(n + ".MIROREL"), "desc"), null)).ToArray();
		}

		public override SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure) {
			string script = ScriptCatalog.ForCouchbase().GetScript(procedure + ".MIROREL");
			if (script == null) {
				return new SpParameterInfo[0];
			}
			List<SpParameterInfo> parameters = new List<SpParameterInfo>();
			// Each self-closing input tag in the script becomes one parameter, numbered from 1 in
			// script order, with its name, required and desc attributes; a parameter is nullable
			// exactly when it is not required. An input tag closed by a separate end tag does not
			// match the pattern.
			foreach (Match input in Regex.Matches(script, "<input\\s+([^>]*)/>")) {
				string attributes = input.Groups[1].Value;
				string name = Attribute(attributes, "name");
				bool required = StringUtils.nR(Attribute(attributes, "required"), false);
				parameters.Add(new SpParameterInfo(parameters.Count + 1, procedure, connection.GetCatalogName(), connection.GetSchemaName(), procedure, name, 1, 16, 0, 0, 0, !required, required, "string", Attribute(attributes, "desc"), null));
			}
			return parameters.ToArray();
		}

		public override SpInfo[] GetFunctions(string catalog, string schema, string function) {
			return new SpInfo[0];
		}

		public override SpParameterInfo[] GetFunctionParameters(string catalog, string schema, string function) {
			return new SpParameterInfo[0];
		}

		private static string Title(ScriptCatalog scripts, string name) {
			return StringUtils.DefaultIfEmpty(Attribute(scripts.GetScript(name + ".MIROREL"), "title"), name);
		}

		private static string Attribute(string text, string name) {
			// Finds name="value" with name as a whole word and optional spaces around '=', and
			// returns the first match's value; a null text or no match gives null. The name goes
			// into the pattern unescaped, so it must be a plain word.
			Match match = text == null ? Match.Empty : Regex.Match(text, "\\b" + name + "\\s*=\\s*\"([^\"]*)\"");
			return match.Success ? match.Groups[1].Value : null;
		}

		public override IDataStatement CreateStatement(SQLQuery query) {
			return new DataStatement(connection, query);
		}

		public override PreparedResult PrepareQuery(IDataStatement statement) {
			// Preparation reports no result columns and no parameters.
			return new PreparedResult(new MetaInfo[0], new SpParameterInfo[0]);
		}

		public override void TestConnection() {
			Run("TESTCONNECTION", new QueryOptions(), null);
		}

		/// <summary>
		/// Connect and Disconnect do nothing at this layer, so opening or closing a connection runs
		/// no operation here.
		/// </summary>
		public override void Connect() {
		}

		public override void Disconnect() {
		}

		public override void Reset() {
			// Only the connection's metadata catalog is cleared.
			connection.fR().Clear();
		}

		public override void CancelQuery(IDataStatement statement) {
		}

		public override void SetAutoCommit(bool commitOption) {
			Transaction("SetAutoCommit", commitOption);
			autoCommit = commitOption;
		}

		public override void BeginTransaction() {
			Transaction("Begin", null);
		}

		public override void CommitTransaction() {
			Transaction("Commit", null);
		}

		public override void RollbackTransaction() {
			Transaction("Rollback", null);
		}

		public override void SetIsolationLevel(int level) {
			// The level is stored before the operation runs, so GetIsolationLevel reports it even
			// if the operation throws; the level itself is not given to the input.
			isolationLevel = level;
			Transaction("SetIsolationLevel", null);
		}

		private void Transaction(string verb, bool? value) {
			// Verb, and for SetAutoCommit only an AutoCommit of "true" or "false", are given to
			// input.Rf; the operation then runs with a fresh object map.
			QueryOptions input = new QueryOptions();
			input.Rf("Verb", verb);
			if (value.HasValue) {
				input.Rf("AutoCommit", value.Value ? "true" : "false");
			}
			Run("EXECUTETRANSACTION", input, null);
		}

		public override DbOption GetDbOption() {
			return new DbOption(ProviderSetup.optionBuilder);
		}

		public override IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection parameters, int behavior) {
			SqlParser parser = statement.GetQuery().GetQuery();
			SqlStatement parsed = parser.GetStatement();
			// An unparsed statement is rejected unless pass-through is on; in pass-through, a
			// statement that failed to parse goes on with parsed null.
			if (parsed == null && !statement.GetQueryPassThrough()) {
				throw new CouchbaseException("Couchbase", "The statement could not be parsed: " + StringUtils.mp(parser.GetFailedParseException()));
			}
			if (parsed != null) {
				// Parameters are bound into the parsed tree before a path is chosen, so every path
				// sees the bound values.
				Bind(parsed, parameters);
			}
			// An INSERT into a temporary table never reaches an operation; its rows stay in the
			// connection's session.
			if (parsed is SqlXsertStatement && SqlUtilities.IsTempTable(parsed.GetTableName())) {
				return InsertTemporary((SqlXsertStatement)parsed);
			}
			if (parser.IsStoredProcedure()) {
				return Procedure(parsed);
			}
			// Only the paths below get the shared map holding the parser, the statement and the
			// behavior.
			KeyValueMap<string, object> objects = NewObjects();
			objects.Put("query", parser);
			objects.Put("statement", statement);
			objects.Put("behavior", behavior);
			if (parsed is SqlCreateTableStatement) {
				QueryOptions input = new QueryOptions();
				input.Rf("mode", "statement");
				return ResultRows.From(Run("CREATETABLE", input, objects), connection);
			}
			if (parsed is SqlDropStatement) {
				ResultRows dropped = ResultRows.From(Run("DROPTABLE", new QueryOptions(), objects), connection);
				// The metadata catalog is cleared after a DROP, so tables and columns are not
				// reported from what was read before.
				connection.fR().Clear();
				return dropped;
			}
			// In pass-through with parameters, ParameterBinder rewrites the original text with the
			// values, and the result is wrapped with the parsed tree and statement type.
			// AllowJSONParameters and ValidateJSONParameters set its quoting and validation
			// through StringUtils.nR, with false and true as fallbacks. A parsed statement outside
			// pass-through is rewritten in place by Normalizer; pass-through with no parameters
			// goes on as it is.
			if (statement.GetQueryPassThrough() && parameters != null && parameters.Size() > 0) {
				ParameterBinder binder = new ParameterBinder(parser.GetOriginal(), parameters);
				binder.SetQuoteStrings(StringUtils.nR(connection.GetConnectionProperty("AllowJSONParameters"), false));
				binder.SetJsonValidation(StringUtils.nR(connection.GetConnectionProperty("ValidateJSONParameters"), true));
				objects.Put("query", new SqlParser(binder.Rewrite(), parsed, parser.GetStatementType()));
			} else if (parsed != null && !statement.GetQueryPassThrough()) {
				new Normalizer(connection).Modify(parser);
			}
			return Request(objects);
		}

		/// <summary>Gives each parameter of the statement its bound value (by name, without its prefix; ? by position).</summary>
		private static void Bind(SqlStatement statement, QueryParameterCollection parameters) {
			if (parameters == null) {
				return;
			}
			// position counts every parameter in the statement, named ones included, so in "a = @x
			// AND b = ?" the ? takes the second value supplied. A name match wins over position,
			// and when several supplied parameters match, the last one wins. Prefixes @, : and $
			// are stripped on both sides, so @id matches :id; a parameter with no match keeps its
			// value.
			int position = 0;
			foreach (SqlValueExpression parameter in statement.GetParameterList()) {
				string name = parameter.GetParameterName().TrimStart('@', ':', '$');
				QueryParameter value = null;
				foreach (QueryParameter candidate in parameters) {
					if (StringUtils.nY(candidate.GetName().TrimStart('@', ':', '$'), name)) {
						value = candidate;
					}
				}
				if (value == null && name == "?" && position < parameters.Size()) {
					value = parameters.Get(position);
				}
				position++;
				if (value != null) {
					parameter.SetParameterValue(value.GetOriginalValue());
				}
			}
		}

		/// <summary>
		/// Prepares a statement and each statement in it (derived tables, sub-queries) for the writers: each table without
		/// an alias gets its name as alias, each plain column of a select list (or of an UPDATE's SET list) its name as
		/// alias, each function without an alias its name (COUNT as the engine names it; a name taken already: none), and
		/// * (DbOptions.ExpandAsteriskColumn) is spread into the columns of the tables it stands for.
		/// </summary>
		private sealed class Normalizer : SqlModifier {
			private readonly NativeConnection connection;

			public Normalizer(NativeConnection connection) {
				this.connection = connection;
			}

			protected override bool Modify(SqlStatement statement) {
				foreach (SqlTable table in statement.GetTables()) {
					// Plain tables are aliased first, so the wildcard step below can match a
					// qualifier against either the alias or the name.
					if (string.IsNullOrEmpty(table.GetAlias()) && table.GetQuery() == null && table.GetNestedJoin() == null) {
						table.SetAlias(table.GetName());
					}
				}
				if (statement is SqlSelectStatement || statement is SqlUpdateStatement) {
					SqlCollection<SqlColumn> columns = statement.GetColumns();
					// Expansion happens only for SELECT and only when ExpandAsteriskColumn is on
					// (false as the fallback); UPDATE columns only get aliases.
					bool expand = statement is SqlSelectStatement && ProviderSetup.optionBuilder.GetConfigAsBoolean(DbOptions.ExpandAsteriskColumn, false);
					for (int i = 0; i < columns.Size(); i++) {
						SqlColumn column = columns.Get(i);
						if (column is SqlWildcardColumn && expand) {
							// The wildcard is removed at i and each matching table's columns are
							// inserted there in order, with i advancing past each one. A qualified
							// t.* takes only tables whose alias or name matches t; derived tables,
							// nested joins and temporary tables are skipped, and with no matching
							// table the wildcard simply disappears.
							columns.RemoveAt(i);
							foreach (SqlTable table in statement.GetTables().Where(t => t.GetQuery() == null && t.GetNestedJoin() == null && !SqlUtilities.IsTempTable(t.GetName()))) {
								if (column.GetTableName() != null && !StringUtils.nY(column.GetTableName(), table.GetAlias()) && !StringUtils.nY(column.GetTableName(), table.GetName())) {
									continue;
								}
								foreach (ColumnInfo info in connection.GetColumns(connection.GetCatalogName(), connection.GetSchemaName(), table.GetName())) {
									columns.Add(i++, new SqlGeneralColumn(table, info.GetColumnName(), info.GetColumnName()));
								}
							}
							// Offsets the loop's i++: for * over columns a and b at index 0, a
							// goes to 0 and b to 1, i ends at 2, drops to 1, and the loop then
							// examines index 2, the column that followed *.
							i--;
						} else if (column is SqlGeneralColumn && !(column is SqlWildcardColumn) && !column.HasAlias()) {
							// The explicit wildcard test leaves a wildcard unaliased when
							// expansion is off.
							column.SetAlias(column.GetColumnName());
						} else if (column is SqlFormulaColumn && !column.HasAlias() && !columns.Any(c => StringUtils.nY(c.GetAlias(), column.GetColumnName()))) {
							// A formula column gets its own name as alias unless another column
							// already carries that alias; when StringUtils.nY matches its name
							// with COUNT, the alias is COUNT.
							column.SetAlias(StringUtils.nY(column.GetColumnName(), "COUNT") ? "COUNT" : column.GetColumnName());
						}
					}
				}
				return base.Modify(statement);
			}
		}

		/// <summary>Runs a SELECT, INSERT, UPDATE or DELETE page by page and reads its rows.</summary>
		private IResultSet Request(KeyValueMap<string, object> objects) {
			PageProvider pages = new PageProvider();
			ResultWriter writer = new ResultWriter();
			// The pager and writer go into the shared map, so the first EXECUTEREQUEST and every
			// follow-up use the same ones, and rows from all pages are collected in order.
			objects.Put("PAGEPROVIDER", pages);
			objects.Put("resultwriter", writer);
			QueryOptions input = new QueryOptions();
			List<QueryOptions> rows = Run("EXECUTEREQUEST", input, objects);
			// Each token taken from the pager is given to the reused input as rows@next for the
			// next run; the loop stops when TakeNextPage returns null.
			for (string next = pages.TakeNextPage(); next != null; next = pages.TakeNextPage()) {
				input.Rf("rows@next", next);
				rows.AddRange(Run("EXECUTEREQUEST", input, objects));
			}
			List<string> batchColumns;
			// A batch in the session's result target under ResultTarget.bbp takes precedence: its
			// columns are named from the batch, and its affected count is the number of rows whose
			// first value StringUtils.nR reads as true.
			List<object[]> batch = connection.Eu().Take(ResultTarget.bbp, out batchColumns);
			if (batch.Count > 0) {
				return new ResultRows(batchColumns.Select(n => new ColumnInfo(n, 16, 2000)).ToArray(), batch, batch.Count(r => StringUtils.nR(Convert.ToString(r[0], CultureInfo.InvariantCulture), false)));
			}
			// Next, a pushed row holding @affectedrows or AffectedRows marks a write: that row is
			// removed, its count becomes RowsAffected (0 as the fallback), and the remaining rows
			// form the result.
			QueryOptions affected = rows.FirstOrDefault(r => r.MI("@affectedrows") != null || r.MI("AffectedRows") != null);
			if (affected != null) {
				rows.Remove(affected);
				ResultRows returned = ResultRows.From(rows, connection);
				returned.RowsAffected = StringUtils.ns(affected.MI("@affectedrows") ?? affected.MI("AffectedRows"), 0);
				return returned;
			}
			// Otherwise, rows flagged @isschema describe the columns in order and the writer's
			// rows supply the values. Each value is found by its column's name in the request's
			// Columns map and converted to the column's type; a column the request lacks stays
			// null, and RowsAffected is -1.
			List<QueryOptions> schema = rows.Where(r => StringUtils.nR(r.MI("@isschema"), false)).ToList();
			ColumnInfo[] columns = schema.Select((r, i) => new ColumnInfo(i, null, null, null, r.MI("ColumnName"), TypeCodeMapper.X(r.MI("DataTypeName")), 2000, 0, 0, false, false, false, true, false, false, false, null, null, (IList<string>)null)).ToArray();
			List<object[]> data = new List<object[]>();
			foreach (PageRequest request in writer.Rows) {
				object[] values = new object[columns.Length];
				for (int i = 0; i < columns.Length; i++) {
					object position = request.Columns[columns[i].GetColumnName()];
					values[i] = position == null ? null : ResultRows.Convert(request.Values.Get((int)position), columns[i].GetDataType());
				}
				data.Add(values);
			}
			return new ResultRows(columns, data, -1);
		}

		/// <summary>Keeps the rows of an INSERT into a #temporary table in the session.</summary>
		private IResultSet InsertTemporary(SqlXsertStatement statement) {
			// Each VALUES row is stored under the INSERT's column names, and expressions that
			// cannot be evaluated are stored as null. The result has no columns, and its affected
			// count is the number of rows stored.
			List<string> names = statement.GetColumns().Select(c => c.GetColumnName()).ToList();
			int count = 0;
			foreach (SqlExpression[] row in statement.GetValues()) {
				object[] values = row.Select(e => e.IsEvaluatable() ? e.Evaluate().GetOriginalValue() : null).ToArray();
				connection.Eu().Insert(statement.GetTableName(), names, values);
				count++;
			}
			return new ResultRows(new ColumnInfo[0], new List<object[]>(), count);
		}

		/// <summary>
		/// Runs a procedure through the operation its script calls (couchbaseadoX: X), its input the arguments (EXEC name
		/// @arg = value) and the values the script sets (the operation name of EXECUTEOPERATION, the mode of CREATETABLE).
		/// </summary>
		private IResultSet Procedure(SqlStatement statement) {
			string name = statement.GetTableName();
			// The script is the procedure name plus .MIROREL; a missing script throws before any
			// operation runs.
			string script = ScriptCatalog.ForCouchbase().GetScript(name + ".MIROREL");
			if (script == null) {
				throw new CouchbaseException("Couchbase", "The procedure [" + name + "] does not exist");
			}
			QueryOptions input = new QueryOptions();
			// Each argument is given under its name with leading @ removed; a missing or
			// non-evaluatable value is given as null.
			foreach (SqlColumn argument in statement.GetColumns()) {
				SqlExpression value = argument.GetValueExpr();
				input.Rf(argument.GetColumnName().TrimStart('@'), value == null || !value.IsEvaluatable() ? null : value.Evaluate().GetValueAsString(null));
			}
			// Values the script fixes with api:set tags are given after the arguments.
			foreach (Match set in Regex.Matches(script, "<api:set attr=\"([^\"]+)\" value=\"([^\"]*)\"")) {
				input.Rf(set.Groups[1].Value, set.Groups[2].Value);
			}
			// The operation is the word after couchbaseado in the script's op attribute,
			// upper-cased: op="couchbaseadoListItems" runs LISTITEMS.
			Match op = Regex.Match(script, "op=\"couchbaseado(\\w+)\"");
			return ResultRows.From(Run(op.Groups[1].Value.ToUpperInvariant(), input, null), connection);
		}
	}

	/// <summary>A statement of the chain: its query, parameters, time-out and pass-through flag.</summary>
	internal sealed class DataStatement : IDataStatement {
		private readonly IDataConnection connection;
		private readonly Dictionary<string, string> variables = new Dictionary<string, string>();
		private SQLQuery query;
		private QueryParameterCollection parameters;
		private int timeout;
		private bool passThrough;

		public DataStatement(IDataConnection connection, SQLQuery query) {
			this.connection = connection;
			this.query = query;
			// Pass-through starts from the QueryPassthrough property (false as the fallback
			// through StringUtils.nR) and can be changed for each statement.
			passThrough = StringUtils.nR(connection.GetConnectionProperty("QueryPassthrough"), false);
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
		public string[] GetContextVariableNames() { return variables.Keys.ToArray(); }
		public string GetContextVariableValue(string variableName) { string value; return variables.TryGetValue(variableName, out value) ? value : null; }
		public void SetContextVariable(string variableName, string variableValue) { variables[variableName] = variableValue; }
	}

	/// <summary>The rows of a result: its columns, its values (typed by the columns), the count of rows it changed.</summary>
	internal sealed class ResultRows : IResultSet {
		private readonly ColumnInfo[] columns;
		private readonly List<object[]> rows;
		/// <summary>
		/// -1 is the position before the first row; the first Next moves to row 0.
		/// </summary>
		private int position = -1;

		public ResultRows(ColumnInfo[] columns, List<object[]> rows, int rowsAffected) {
			this.columns = columns;
			this.rows = rows;
			RowsAffected = rowsAffected;
		}

		internal int RowsAffected;

		/// <summary>The rows an operation pushed, its columns the names they hold (in the order first met).</summary>
		internal static ResultRows From(List<QueryOptions> pushed, NativeConnection connection) {
			List<string> names = new List<string>();
			foreach (QueryOptions row in pushed) {
				foreach (string name in row.Mx()) {
					// Names starting with @ are left out. Names are compared case-insensitively,
					// so the first spelling met becomes the column's name, and columns follow the
					// order names are first met: rows {x, y} and {y, z} give columns x, y, z.
					if (!name.StartsWith("@") && !names.Contains(name, StringComparer.OrdinalIgnoreCase)) {
						names.Add(name);
					}
				}
			}
			ColumnInfo[] columns = names.Select((n, i) => new ColumnInfo(i, null, null, null, n, 16, 2000, 0, 0, false, false, false, true, false, false, false, null, null, (IList<string>)null)).ToArray();
			List<object[]> values = pushed.Select(r => names.Select(n => (object)r.MI(n)).ToArray()).ToList();
			return new ResultRows(columns, values, -1);
		}

		/// <summary>A value's text as the column's type (System.Data.DbType number); text that does not convert stays text.</summary>
		internal static object Convert(object value, int type) {
			// Non-strings pass through unchanged; numbers and dates parse in the invariant
			// culture. With type 11, "42" becomes the int 42, while "4.2" stays the string "4.2".
			string text = value as string;
			if (text == null) {
				return value;
			}
			switch (type) {
				case 3: bool flag; return bool.TryParse(text, out flag) ? (object)flag : text;
				case 10: case 11: int number; return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out number) ? (object)number : text;
				case 12: long whole; return long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out whole) ? (object)whole : text;
				case 7: case 21: decimal exact; return decimal.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out exact) ? (object)exact : text;
				case 8: case 15: double real; return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out real) ? (object)real : text;
				// RoundtripKind keeps the offset kind, so a value ending in Z comes back as a UTC
				// DateTime.
				case 5: case 6: DateTime date; return DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out date) ? (object)date : text;
				default: return text;
			}
		}

		public bool Previous() { return Absolute(position - 1); }
		public bool Next() { return Absolute(position + 1); }

		public bool Absolute(int row) {
			// Clamped to -1..Count: moving past either end parks the cursor just outside the rows
			// and returns false. For two rows, Next from row 1 gives false at 2, a second Next
			// stays at 2, and Previous returns to row 1.
			position = Math.Max(-1, Math.Min(row, rows.Count));
			return position >= 0 && position < rows.Count;
		}

		public void Close() { }
		public ColumnInfo[] GetMetadata() { return columns; }
		public int GetColumnCount() { return columns.Length; }
		public int GetRowsAffected() { return RowsAffected; }
		public void AddNextPageWatcher(INextPageWatcher watcher) { }

		public object GetValue(int colIndex) {
			// Valid only while the last move returned true; at -1 or Count, the list indexer
			// throws ArgumentOutOfRangeException.
			return rows[position][colIndex];
		}

		public object GetValue(int colIndex, int dataType) {
			// Non-string values are first turned into invariant text so Convert can parse them: a
			// stored int 5 read as type 15 becomes the double 5.
			return Convert(rows[position][colIndex] is string ? rows[position][colIndex] : rows[position][colIndex] == null ? null : System.Convert.ToString(rows[position][colIndex], CultureInfo.InvariantCulture), dataType);
		}
	}

	/// <summary>The layer that logs each statement run through it (at verbosity 2), passing everything on.</summary>
	internal sealed class TraceAccess : ProxyIDataAccess {
		private readonly IDataConnection connection;

		public TraceAccess(IDataConnection connection, IDataAccess next) : base(connection, next) {
			this.connection = connection;
		}

		public override IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection commandParameters, int behavior) {
			// The query's original text is logged at level 2 before the call goes down, so it is
			// logged even when the query then fails.
			connection.GetLogger().Log(2, "[Couchbase] ", "Executing query: [{0}].", new[] { statement.GetQuery().GetQuery().GetOriginal() });
			return base.ExecuteQuery(statement, commandParameters, behavior);
		}

		/// <summary>A table's columns, asked of the layer below as its own call for a table's columns.</summary>
		public override ColumnInfo[] GetColumns(string catalog, string schema, string table, string column) {
			// Goes straight to the three-argument GetColumns of the next layer, then applies the
			// column filter here on the full list it returns.
			ColumnInfo[] columns = ((ProxyIDataAccess)next).GetColumns(catalog, schema, table);
			return column == null ? columns : columns.Where(c => StringUtils.nY(c.GetColumnName(), column)).ToArray();
		}
	}

	/// <summary>The enhanced-query layer (DataAccessOptions.EnhancedQuery); it passes every call on.</summary>
	internal sealed class EnhancedQueryAccess : ProxyIDataAccess {
		public EnhancedQueryAccess(IDataConnection connection, IDataAccess next) : base(connection, next) {
		}
	}

	/// <summary>The layer that hands the results up; it passes every call on.</summary>
	internal sealed class ResultAccess : ProxyIDataAccess {
		public ResultAccess(IDataConnection connection, IDataAccess next) : base(connection, next) {
		}
	}
}
