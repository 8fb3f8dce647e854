/*
 * Turns SQL text into a statement tree and keeps it with the original text and a statement type.
 * The constructor builds a tokenizer and hands it to the private Reader, a recursive-descent
 * reader with token lookahead that reads exactly one statement and throws SqlParseException at the
 * first problem; the constructor catches that exception and stores it. Each SELECT body, once
 * read, goes to TableResolver, which links its qualified columns to its own FROM tables. Normalize
 * later walks the tree with AliasResolver, a SqlModifier that asks metadata which table holds each
 * unqualified column. ParseAll splits a script at its top-level semicolons and builds one parser
 * per statement.
 */
using System;
using System.Collections.Generic;

namespace EvdeFen.Sql {
	/// <summary>
	/// Parses a SQL text into its statement (SqlStatement) for a dialect: SELECT (columns and aliases, FROM with
	/// joins and derived tables, WHERE, GROUP BY, HAVING, ORDER BY, LIMIT/OFFSET, TOP, UNION/EXCEPT/INTERSECT),
	/// INSERT (VALUES rows or a query), UPDATE, DELETE, EXEC, CALL (also {[? =] call ...}), COPY ... FROM 'file',
	/// CREATE TABLE and DROP TABLE; parameters are @name, :name, $n and ?. A statement of another kind (ALTER,
	/// CREATE INDEX, ...) is kept as a pass-through statement of type UNKNOWN. A text that can not be read does not throw: the parser keeps the error
	/// (failedParseException, GetFailedParseException) and holds a pass-through statement.
	/// </summary>
	public class SqlParser : ISqlCloneable {
		/// <summary>
		/// Null after a successful parse; holds the SqlParseException when reading failed.
		/// </summary>
		public Exception failedParseException;

		private string _original;
		private SqlStatement _statement;
		private StatementType _statementType = StatementType.UNDEFINED;

		public SqlParser() {
		}

		/// <summary>
		/// A provider registers its dialect here. The engine is shared by every provider in the process, so the parse
		/// takes no process-wide default from it: each provider passes its own dialect to the parse.
		/// </summary>
		public static void RegisterDialectProcessor(Dialect dialect) {
		}

		public SqlParser(string sql) : this(sql, (Dialect)null) {
		}

		/// <summary>
		/// A null dialect means a default Dialect, which also decides whether the tokenizer treats
		/// backslashes as escapes.
		/// </summary>
		public SqlParser(string sql, Dialect dialect) {
			_original = sql;
			Dialect d = dialect ?? new Dialect();
			SqlTokenizer tokenizer = null;
			try {
				tokenizer = new SqlTokenizer(sql, d.UsesBackslashEscapes());
				// Only SqlParseException is caught, and the text is then kept as a pass-through
				// statement of type UNKNOWN; any other exception reaches the caller.
				_statement = new Reader(tokenizer, d).ReadStatement();
				// Pass-through statements are recorded as UNKNOWN here, whatever type they report
				// themselves.
				_statementType = _statement is SqlPassThroughStatement ? StatementType.UNKNOWN : _statement.GetStatementType();
			} catch(SqlParseException e) {
				failedParseException = e;
				_statement = new SqlPassThroughStatement(sql, d);
				_statementType = StatementType.UNKNOWN;
			}
		}

		/// <summary>
		/// The original text is rebuilt from the statement's ToString; a null statement gives type
		/// UNDEFINED and no text.
		/// </summary>
		public SqlParser(SqlStatement statement) {
			_statement = statement;
			_statementType = statement == null ? StatementType.UNDEFINED : statement.GetStatementType();
			_original = statement == null ? null : statement.ToString();
		}

		/// <summary>
		/// Takes all three values as given, with no check that they agree.
		/// </summary>
		public SqlParser(string original, SqlStatement statement, StatementType statementType) {
			_original = original;
			_statement = statement;
			_statementType = statementType;
		}

		public static SqlParser Parse(string sql) {
			return new SqlParser(sql, (Dialect)null);
		}

		public static SqlParser Parse(string sql, Dialect dialect) {
			return new SqlParser(sql, dialect);
		}

		/// <summary>
		/// Splits a text at the semicolons between statements (not those inside quotes or comments) and parses each
		/// non-empty part.
		/// </summary>
		public static SqlParser[] ParseAll(string sql) {
			return ParseAll(sql, null);
		}

		/// <summary>
		/// Tokenizing the whole text first finds the semicolons that really separate statements,
		/// not those in strings or comments. If the text can not be tokenized at all, it goes whole
		/// to a single parser, which records the error itself.
		/// </summary>
		public static SqlParser[] ParseAll(string sql, Dialect dialect) {
			List<SqlParser> rc = new List<SqlParser>();
			SqlTokenizer tokenizer;
			try {
				tokenizer = new SqlTokenizer(sql);
			} catch(SqlParseException) {
				return new SqlParser[] { new SqlParser(sql, dialect) };
			}
			int start = 0;
			SqlToken t;
			while((t = tokenizer.NextToken()) != null) {
				// Example: "SELECT 1; ; SELECT 2;" gives the parts "SELECT 1", " ", " SELECT 2"
				// and "", of which only the two non-blank ones become parsers.
				if(t.Kind == TokenKind.Operator && t.Value == ";") {
					AddPart(rc, sql.Substring(start, t.Position - start), dialect);
					// The next part starts just after the semicolon.
					start = t.Position + 1;
				}
			}
			AddPart(rc, sql.Substring(start), dialect);
			return rc.ToArray();
		}

		private static void AddPart(List<SqlParser> list, string part, Dialect dialect) {
			// Blank parts, between consecutive semicolons or after the last one, are skipped; kept
			// parts are trimmed before parsing.
			if(part.Trim().Length > 0) {
				list.Add(new SqlParser(part.Trim(), dialect));
			}
		}

		/// <summary>
		/// Whether the word is a SQL keyword (an identifier of that name is quoted when rebuilt).
		/// </summary>
		public static bool IsReservedWord(string word) {
			// Answers from the tokenizer's keyword list, not from any dialect.
			return SqlTokenizer.IsKeyword(word);
		}

		public string GetOriginal() {
			return _original;
		}

		public SqlStatement GetStatement() {
			return _statement;
		}

		/// <summary>
		/// The type follows the new statement, but the original text and any stored parse error
		/// stay as they were.
		/// </summary>
		public void SetStatement(SqlStatement statement) {
			_statement = statement;
			_statementType = statement == null ? StatementType.UNDEFINED : statement.GetStatementType();
		}

		public StatementType GetStatementType() {
			return _statementType;
		}

		public Exception GetFailedParseException() {
			return failedParseException;
		}

		/// <summary>
		/// Whether the statement runs a procedure: EXEC, CALL, or a procedure name given as the whole text (type SP,
		/// as a command of type stored procedure makes it).
		/// </summary>
		public bool IsStoredProcedure() {
			// EXEC and CALL are recognised by the statement's class; type SP is recognised by the
			// stored type.
			return _statementType == StatementType.SP || _statement is SqlExecStatement || _statement is SqlCallSPStatement;
		}

		public SqlGetDeletedStatement GetGetDeleted() {
			return _statement as SqlGetDeletedStatement;
		}

		public SqlQueryStatement GetSelect() {
			return _statement as SqlQueryStatement;
		}

		public SqlInsertStatement GetInsert() {
			return _statement as SqlInsertStatement;
		}

		public SqlUpsertStatement GetUpsert() {
			return _statement as SqlUpsertStatement;
		}

		public SqlUpdateStatement GetUpdate() {
			return _statement as SqlUpdateStatement;
		}

		public SqlDeleteStatement GetDelete() {
			return _statement as SqlDeleteStatement;
		}

		public SqlExecStatement GetExec() {
			return _statement as SqlExecStatement;
		}

		public SqlCreateTableStatement GetCreateTable() {
			return _statement as SqlCreateTableStatement;
		}

		public SqlDropStatement GetDrop() {
			return _statement as SqlDropStatement;
		}

		public SqlCallSPStatement GetCallable() {
			return _statement as SqlCallSPStatement;
		}

		/// <summary>
		/// A copy whose statement is a deep copy.
		/// </summary>
		public object Clone() {
			// The memberwise copy shares the original text and the stored parse error. Only the
			// statement is copied deeply, so changing the copy's tree leaves this one's unchanged.
			SqlParser c = (SqlParser)MemberwiseClone();
			c._statement = _statement == null ? null : (SqlStatement)_statement.Clone();
			return c;
		}

		public override string ToString() {
			return _original;
		}

		/// <summary>Normalize with the metadata of a connection.</summary>
		public static void Normalize(SqlParser parser, IDataConnection connection, NormalizationOption option) {
			// Wraps the connection as metadata for the instance Normalize.
			parser.Normalize(option, new ConnectionMetadata(connection));
		}

		/// <summary>
		/// Adapts a data connection to IDataMetadata by forwarding each lookup to the matching
		/// connection call; the default catalog and schema are the connection's current names.
		/// </summary>
		private sealed class ConnectionMetadata : IDataMetadata {
			private readonly IDataConnection _connection;

			public ConnectionMetadata(IDataConnection connection) {
				_connection = connection;
			}

			public ColumnInfo[] GetColumnMetadata(string catalog, string schema, string table) { return _connection.GetColumns(catalog, schema, table); }
			public TableInfo[] GetTableMetadata(string catalog, string schema, string table) { return _connection.GetTables(catalog, schema, table); }
			public TableInfo[] GetViewMetadata(string catalog, string schema, string table) { return _connection.GetViews(catalog, schema, table); }
			public SpParameterInfo[] GetProcedureParameterMetadata(string catalog, string schema, string procedure) { return _connection.GetProcedureParameters(catalog, schema, procedure); }
			public string GetDefaultCatalog() { return _connection.GetCatalogName(); }
			public string GetDefaultSchema() { return _connection.GetSchemaName(); }
		}

		/// <summary>Normalize with the metadata of a connection (as the static form).</summary>
		public void Normalize(NormalizationOption option, IDataConnection connection) {
			Normalize(option, new ConnectionMetadata(connection));
		}

		/// <summary>
		/// Applies the normalizations of the option that the engine holds: ResolveTableAlias qualifies each unqualified
		/// column of a SELECT (and of its sub-queries) with the FROM table whose columns (metadata) hold it; the other
		/// normalizations leave the statement as it is.
		/// </summary>
		public void Normalize(NormalizationOption option, IDataMetadata metadata) {
			// Only ResolveTableAlias changes anything; a null statement or a disabled option
			// leaves the parser as it is.
			if(_statement != null && option.IsEnabled(NormalizationOptions.ResolveTableAlias)) {
				new AliasResolver(metadata).Modify(this);
			}
		}

		/// <summary>
		/// Qualifies the unqualified columns of each SELECT met with the table of its FROM list that holds them.
		/// </summary>
		private sealed class AliasResolver : SqlModifier {
			/// <summary>
			/// Tables of the query statement being walked. The field is null while a non-query
			/// statement (INSERT, UPDATE, DELETE ...) is walked, so that statement's columns are
			/// not qualified.
			/// </summary>
			private readonly IDataMetadata _metadata;
			private SqlCollection<SqlTable> _tables;

			public AliasResolver(IDataMetadata metadata) {
				_metadata = metadata;
			}

			protected override bool Modify(SqlStatement s) {
				// The outer statement's tables are saved and restored around the base walk. After
				// a derived table or sub-query is walked, the rest of the outer SELECT therefore
				// resolves against the outer FROM list again.
				SqlCollection<SqlTable> outer = _tables;
				_tables = s is SqlQueryStatement ? s.GetTables() : null;
				base.Modify(s);
				_tables = outer;
				// Always gives true, as the base walk does.
				return true;
			}

			protected override SqlColumn Visit(SqlColumn column) {
				// Only unqualified general columns are resolved; function calls, constants and
				// already qualified columns pass straight to the base walk.
				if(_tables != null && _metadata != null && column is SqlGeneralColumn && string.IsNullOrEmpty(column.GetTableName())) {
					foreach(SqlTable t in _tables) {
						// Tables are tried in FROM order. The first that is a source table and
						// whose metadata lists a column of that name (compared without case) wins;
						// the metadata is queried once per table tried, for each column. Example:
						// in SELECT id FROM a x, b, where a and b are both source tables with an
						// id column, the column becomes x.id.
						if(t.IsSourceTable() && Array.Exists(_metadata.GetColumnMetadata(t.GetCatalog(), t.GetSchema(), t.GetName()), c => string.Equals(c.GetColumnName(), column.GetColumnName(), StringComparison.OrdinalIgnoreCase))) {
							// The column is qualified by the table's alias when it has one, else
							// by the table name.
							column.SetTableName(string.IsNullOrEmpty(t.GetAlias()) ? t.GetName() : t.GetAlias());
							column.SetTable(t);
							break;
						}
					}
				}
				// The base walk then continues into the column's value and arguments, so
				// unqualified columns inside function calls are resolved too.
				return base.Visit(column);
			}
		}

		/// <summary>
		/// Links the qualified columns of a SELECT to its FROM tables (by alias, else by name).
		/// </summary>
		private sealed class TableResolver : SqlModifier {
			/// <summary>
			/// FROM tables of the SELECT just read.
			/// </summary>
			private readonly SqlCollection<SqlTable> _tables;

			public TableResolver(SqlCollection<SqlTable> tables) {
				_tables = tables;
			}

			/// <summary>
			/// Only this statement's own columns: sub-queries resolve against their own FROM lists.
			/// </summary>
			public void Run(SqlStatement s) {
				// The parts visited are the select list, the WHERE criteria and the ON criteria of
				// each table.
				foreach(SqlColumn c in s.GetColumns()) {
					Visit(c);
				}
				if(s.GetCriteria() != null) {
					Visit(s.GetCriteria());
				}
				foreach(SqlTable t in s.GetTables()) {
					if(t.GetJoinCriteria() != null) {
						Visit(t.GetJoinCriteria());
					}
				}
			}

			protected override SqlColumn Visit(SqlColumn column) {
				// The qualifier of a general column is matched first against the table aliases,
				// then against table names, bare or as schema.name, always without case. Example:
				// "x" matches a table aliased x before any table named x; "dbo.t" matches table t
				// of schema dbo.
				string q = column.GetTableName();
				if(!string.IsNullOrEmpty(q) && column is SqlGeneralColumn) {
					SqlTable match = null;
					foreach(SqlTable t in _tables) {
						if(string.Equals(t.GetAlias(), q, StringComparison.OrdinalIgnoreCase)) {
							match = t;
							break;
						}
					}
					if(match == null) {
						foreach(SqlTable t in _tables) {
							string full = t.GetSchema() == null ? t.GetName() : t.GetSchema() + "." + t.GetName();
							if(string.Equals(t.GetName(), q, StringComparison.OrdinalIgnoreCase) || string.Equals(full, q, StringComparison.OrdinalIgnoreCase)) {
								match = t;
								break;
							}
						}
					}
					// A qualifier that matches no table leaves the column unlinked, without an
					// error.
					if(match != null) {
						column.SetTable(match);
					}
				}
				return base.Visit(column);
			}

			protected override SqlExpression Visit(SqlExpression expr) {
				// Sub-query expressions are skipped, and Modify gives false without walking, so
				// EXISTS and IN (SELECT) sub-queries keep the links made when they were read.
				return expr is SqlSubQueryExpression ? expr : base.Visit(expr);
			}

			/// <summary>
			/// Keeps the base walk out of every nested statement.
			/// </summary>
			protected override bool Modify(SqlStatement s) {
				return false;
			}
		}

		/// <summary>
		/// The recursive-descent reader over the tokens of one statement.
		/// </summary>
		private sealed class Reader {
			private readonly SqlTokenizer _t;
			private readonly Dialect _d;

			public Reader(SqlTokenizer tokenizer, Dialect dialect) {
				_t = tokenizer;
				_d = dialect;
			}

			/// <summary>
			/// Peek(0) is the next unread token; null past the end.
			/// </summary>
			private SqlToken Peek(int ahead = 0) {
				return _t.LookaheadToken(ahead);
			}

			private bool PeekIs(string text, int ahead = 0) {
				SqlToken t = Peek(ahead);
				return t != null && t.Is(text);
			}

			private bool PeekKind(TokenKind kind, int ahead = 0) {
				SqlToken t = Peek(ahead);
				return t != null && t.Kind == kind;
			}

			/// <summary>
			/// Consumes the next token only when it matches; Expect turns a miss into an error.
			/// </summary>
			private bool Accept(string text) {
				if(PeekIs(text)) {
					_t.NextToken();
					return true;
				}
				return false;
			}

			private void Expect(string text) {
				if(!Accept(text)) {
					throw Error("'" + text + "' expected");
				}
			}

			private void ExpectKind(TokenKind kind, string what) {
				if(!PeekKind(kind)) {
					throw Error(what + " expected");
				}
				_t.NextToken();
			}

			/// <summary>
			/// Builds the exception but does not throw it, so callers write throw Error(...). The
			/// message names the next token and its position, or the end of the statement.
			/// </summary>
			private SqlParseException Error(string message) {
				SqlToken t = Peek();
				return new SqlParseException(message + (t == null ? " at the end of the statement." : " near '" + t.Value + "' at position " + t.Position + "."));
			}

			/// <summary>
			/// Dispatches on the first token and, where needed, the one or two after it; a leading
			/// "(" is read as a query.
			/// </summary>
			public SqlStatement ReadStatement() {
				SqlToken first = Peek();
				if(first == null) {
					throw new SqlParseException("The statement is empty.");
				}
				SqlStatement s;
				if(first.Kind == TokenKind.ESCInitiator) {
					s = ReadEscapedCall();
				} else if(first.Is("SELECT") || first.Kind == TokenKind.Open) {
					s = ReadQuery();
				} else if(first.Is("WITH") && IsWithQuery()) {
					s = ReadWithQuery();
				} else if(first.Is("INSERT") || (first.Is("UPSERT") && PeekIs("INTO", 1))) {
					s = ReadInsert();
				} else if(first.Is("UPDATE")) {
					s = ReadUpdate();
				} else if(first.Is("DELETE")) {
					s = ReadDelete();
				} else if(first.Is("GETDELETED")) {
					s = ReadGetDeleted();
				} else if(first.Is("EXEC") || first.Is("EXECUTE")) {
					s = ReadExec();
				} else if(first.Is("CALL")) {
					_t.NextToken();
					s = ReadCall();
				} else if(first.Is("COPY") && IsCopyFromFile()) {
					s = ReadCopyFrom();
				} else if(first.Is("CREATE") && PeekIs("TABLE", 1)) {
					s = ReadCreateTable();
				} else if(first.Is("DROP") && PeekIs("TABLE", 1)) {
					_t.NextToken();
					_t.NextToken();
					SqlDropStatement drop = new SqlDropStatement(_d);
					// DROP TABLE is read here: both keywords, then IF EXISTS when both words
					// follow, then the table name.
					if(PeekIs("IF") && PeekIs("EXISTS", 1)) {
						_t.NextToken();
						_t.NextToken();
						drop.SetDropIfExist(true);
					}
					drop.GetTables().Add(ReadTableName());
					s = drop;
				} else {
					// Returned at once, so the trailing-clause and end-of-text checks below do not
					// apply to pass-through statements.
					return new SqlPassThroughStatement(_t, _d);
				}
				if(s is SqlXsertStatement || s is SqlUpdateStatement || s is SqlDeleteStatement) {
					// After INSERT/UPSERT, UPDATE or DELETE, a clause starting with ON is kept as
					// raw trailing text up to RETURNING or the end, without a final semicolon.
					// Example: INSERT INTO t VALUES (1) ON CONFLICT DO NOTHING; stores "ON
					// CONFLICT DO NOTHING".
					if(PeekIs("ON")) {
						int start = Peek().Position;
						int end = _t.GetText().Length;
						while(Peek() != null && !PeekIs("RETURNING")) {
							SqlToken t = _t.NextToken();
							// A semicolon ends the kept text only when it is the last token.
							if(t.Kind == TokenKind.Operator && t.Value == ";" && Peek() == null) {
								end = t.Position;
							}
						}
						if(Peek() != null) {
							end = Peek().Position;
						}
						s.SetTrailingText(_t.GetText().Substring(start, end - start).Trim());
					}
					// RETURNING items are read like select-list items, aliases included.
					if(Accept("RETURNING")) {
						do {
							s.GetReturning().Add(ReadSelectItem());
						} while(Accept(","));
					}
				}
				// Only FOR followed by UPDATE, SHARE, NO or KEY starts this clause; everything up
				// to the end of the text, minus a final semicolon, is kept.
				if(s is SqlQueryStatement && PeekIs("FOR") && (PeekIs("UPDATE", 1) || PeekIs("SHARE", 1) || PeekIs("NO", 1) || PeekIs("KEY", 1))) {
					// a row-locking clause, kept as written
					int start = Peek().Position;
					int end = _t.GetText().Length;
					while(Peek() != null) {
						SqlToken t = _t.NextToken();
						if(t.Kind == TokenKind.Operator && t.Value == ";" && Peek() == null) {
							end = t.Position;
						}
					}
					s.SetTrailingText(_t.GetText().Substring(start, end - start).Trim());
				}
				// One optional semicolon may close the statement. Any token after it is an error,
				// so a script of several statements must go through ParseAll.
				Accept(";");
				if(Peek() != null) {
					throw Error("Unexpected text");
				}
				return s;
			}

			// ---- queries ----

			private SqlQueryStatement ReadQuery() {
				// Set operators chain to the left: A UNION B EXCEPT C gives (A UNION B) EXCEPT C.
				// UNION DISTINCT is read as UNION.
				SqlQueryStatement q = ReadQueryTerm();
				while(true) {
					UnionType type;
					if(Accept("UNION")) {
						type = Accept("ALL") ? UnionType.UNION_ALL : UnionType.UNION;
						Accept("DISTINCT");
					} else if(Accept("EXCEPT")) {
						type = UnionType.EXCEPT;
					} else if(Accept("INTERSECT")) {
						type = UnionType.INTERSECT;
					} else {
						break;
					}
					q = new SqlSelectUnionStatement(q, ReadQueryTerm(), type, _d);
				}
				// ORDER BY and the limits after the chain belong to the outermost query, not to
				// its last term.
				ReadOrderAndLimit(q);
				return q;
			}

			private SqlQueryStatement ReadQueryTerm() {
				// A parenthesized term is a full query, so it can carry its own ORDER BY and
				// limits.
				if(PeekKind(TokenKind.Open)) {
					_t.NextToken();
					SqlQueryStatement inner = ReadQuery();
					ExpectKind(TokenKind.Close, "')'");
					return inner;
				}
				return ReadSelectBody();
			}

			private SqlSelectStatement ReadSelectBody() {
				Expect("SELECT");
				SqlSelectStatement s = new SqlSelectStatement(_d);
				if(Accept("DISTINCT")) {
					s.SetDistinct(true);
				} else {
					Accept("ALL");
				}
				// TOP n or TOP (expr) sets the limit expression.
				if(Accept("TOP")) {
					s.SetLimitExpr(PeekKind(TokenKind.Open) ? ReadPrimary() : ReadLiteralOrParameter());
				}
				// At least one select-list item is required. FROM and the clauses after it are
				// optional, so SELECT 1 has no tables.
				do {
					s.GetColumns().Add(ReadSelectItem());
				} while(Accept(","));
				if(Accept("FROM")) {
					ReadFromList(s.GetTables());
				}
				if(Accept("WHERE")) {
					s.SetCriteria(ReadCondition());
				}
				if(PeekIs("GROUP")) {
					_t.NextToken();
					Expect("BY");
					do {
						s.GetGroupBy().Add(ReadExpression());
					} while(Accept(","));
				}
				if(Accept("HAVING")) {
					s.SetHavingClause(ReadCondition());
				}
				// Linking runs once the body is complete, against this SELECT's own FROM list.
				new TableResolver(s.GetTables()).Run(s);
				return s;
			}

			private void ReadOrderAndLimit(SqlQueryStatement q) {
				if(PeekIs("ORDER")) {
					_t.NextToken();
					Expect("BY");
					// Each item is ascending unless DESC follows; ASC is accepted and changes
					// nothing.
					do {
						SqlExpression e = ReadExpression();
						SortOrder order = SortOrder.Asc;
						if(Accept("DESC")) {
							order = SortOrder.Desc;
						} else {
							Accept("ASC");
						}
						q.GetOrderBy().Add(new SqlOrderSpec(e, order));
					} while(Accept(","));
				}
				if(Accept("LIMIT")) {
					SqlExpression first = ReadLiteralOrParameter();
					// LIMIT a, b is read as offset a, then limit b: LIMIT 10, 5 skips 10 rows and
					// takes 5.
					if(Accept(",")) {
						q.SetOffsetExpr(first);
						q.SetLimitExpr(ReadLiteralOrParameter());
					} else {
						q.SetLimitExpr(first);
					}
				}
				if(Accept("OFFSET")) {
					q.SetOffsetExpr(ReadLiteralOrParameter());
					if(!Accept("ROWS")) {
						Accept("ROW");
					}
				}
				// FETCH FIRST|NEXT n ROW|ROWS ONLY sets the limit; FIRST or NEXT and ROW or ROWS
				// are required.
				if(Accept("FETCH")) {
					if(!Accept("NEXT")) {
						Expect("FIRST");
					}
					q.SetLimitExpr(ReadLiteralOrParameter());
					if(!Accept("ROWS")) {
						Expect("ROW");
					}
					Expect("ONLY");
				}
			}

			private SqlExpression ReadLiteralOrParameter() {
				SqlToken t = Peek();
				// Only a number or parameter token qualifies. It is still read through
				// ReadPrimary, so a dialect's own term reader sees it first.
				if(t != null && (t.Kind == TokenKind.Number || t.Kind == TokenKind.Parameter)) {
					return ReadPrimary();
				}
				throw Error("A number or parameter expected");
			}

			private SqlColumn ReadSelectItem() {
				// A bare * becomes a wildcard with no table; t.* is handled by ReadPrimary.
				if(PeekIs("*")) {
					_t.NextToken();
					return new SqlWildcardColumn((string)null);
				}
				SqlExpression e = ReadExpression();
				string alias = ReadAlias();
				SqlColumn c;
				// Column nodes (names, function calls, wildcards) are used directly. Values, CASE,
				// INTERVAL and bare literals become constant columns, and operations and
				// sub-queries get their own column kinds. Any other expression kind is refused.
				if(e is SqlColumn && !(e is SqlConstantColumn)) {
					c = (SqlColumn)e;
				} else if(e is SqlValueExpression) {
					c = new SqlConstantColumn(null, e);
				} else if(e is SqlOperationExpression) {
					c = new SqlOperationColumn(null, (SqlOperationExpression)e);
				} else if(e is SqlSubQueryExpression) {
					c = new SqlSubQueryColumn(null, (SqlSubQueryExpression)e);
				} else if(e is SqlCaseExpression || e is SqlIntervalExpression || e is SqlLiteralExpression) {
					c = new SqlConstantColumn(null, e);
				} else {
					throw Error("A select-list item expected");
				}
				if(alias != null) {
					c.SetAlias(alias);
				}
				return c;
			}

			/// <summary>
			/// [AS] alias, where alias is an identifier (or a string after AS); null when none.
			/// </summary>
			private string ReadAlias() {
				// After AS, a keyword or a quoted string is also accepted as an alias; a string's
				// value is used as it stands.
				if(Accept("AS")) {
					SqlToken t = _t.NextToken();
					if(t == null || (t.Kind != TokenKind.Identifier && t.Kind != TokenKind.Keyword && t.Kind != TokenKind.Str)) {
						throw Error("An alias expected");
					}
					return t.Kind == TokenKind.Str ? t.Value : _d.ParseIdentifierName(t);
				}
				// Without AS, only an identifier token is taken, so a following keyword such as
				// WHERE or JOIN is never read as an alias.
				if(PeekKind(TokenKind.Identifier)) {
					return _d.ParseIdentifierName(_t.NextToken());
				}
				return null;
			}

			private void ReadFromList(SqlCollection<SqlTable> tables) {
				tables.Add(ReadTableRef());
				// The tables read so far are linked even when reading a join throws; the exception
				// then passes on.
				try {
					ReadJoins(tables);
				} finally {
					SqlTable.Link(tables);
				}
			}

			private void ReadJoins(SqlCollection<SqlTable> tables) {
				while(true) {
					JoinType join;
					// A comma starts a join of kind COMMA; LEFT, RIGHT and FULL take an optional
					// OUTER.
					if(Accept(",")) {
						join = JoinType.COMMA;
					} else if(Accept("JOIN")) {
						join = JoinType.INNER;
					} else if(Accept("INNER")) {
						Expect("JOIN");
						join = JoinType.INNER;
					} else if(PeekIs("LEFT") || PeekIs("RIGHT") || PeekIs("FULL")) {
						SqlToken t = _t.NextToken();
						join = t.Is("LEFT") ? JoinType.LEFT : t.Is("RIGHT") ? JoinType.RIGHT : JoinType.FULL;
						Accept("OUTER");
						Expect("JOIN");
					} else if(Accept("CROSS")) {
						Expect("JOIN");
						join = JoinType.CROSS;
					} else if(Accept("NATURAL")) {
						Expect("JOIN");
						join = JoinType.NATURAL;
					} else {
						return;
					}
					SqlTable table = ReadTableRef();
					SqlConditionNode on = null;
					// ON is required for every join except comma, CROSS and NATURAL joins, which
					// keep null criteria.
					if(join != JoinType.COMMA && join != JoinType.CROSS && join != JoinType.NATURAL) {
						Expect("ON");
						on = ReadCondition();
					}
					// The join kind and criteria are stored on the table to the right of the join
					// keyword.
					table.SetJoin(join, on);
					tables.Add(table);
				}
			}

			private SqlTable ReadTableRef() {
				// A parenthesized FROM item is a derived table with an optional alias.
				if(PeekKind(TokenKind.Open)) {
					_t.NextToken();
					SqlQueryStatement q = ReadQuery();
					ExpectKind(TokenKind.Close, "')'");
					return new SqlTable(q, ReadAlias());
				}
				SqlTable table = ReadTableName();
				// A name followed by "(" is a table-valued function; its arguments are any
				// expressions, and it may have none.
				if(PeekKind(TokenKind.Open)) {
					_t.NextToken();
					SqlCollection<SqlExpression> args = new SqlCollection<SqlExpression>();
					if(!PeekKind(TokenKind.Close)) {
						do {
							args.Add(ReadExpression());
						} while(Accept(","));
					}
					ExpectKind(TokenKind.Close, "')'");
					table = new SqlTable(new SqlTableValueFunction(table.GetSchema(), table.GetName(), args), null);
				}
				table.SetAlias(ReadAlias());
				return table;
			}

			/// <summary>
			/// [[catalog.]schema.]name
			/// </summary>
			private SqlTable ReadTableName() {
				List<string> parts = new List<string>();
				parts.Add(ReadIdentifier());
				while(PeekKind(TokenKind.Dot)) {
					_t.NextToken();
					parts.Add(ReadIdentifier());
				}
				// Example: a.b.c gives catalog a, schema b and name c; a.b gives schema a and name
				// b; four parts are an error.
				if(parts.Count > 3) {
					throw Error("A table name has at most three parts");
				}
				string name = parts[parts.Count - 1];
				string schema = parts.Count > 1 ? parts[parts.Count - 2] : null;
				string catalog = parts.Count > 2 ? parts[0] : null;
				return new SqlTable(catalog, schema, name);
			}

			private string ReadIdentifier() {
				SqlToken t = Peek();
				// An unquoted keyword is accepted as a name unless it is in ClauseWords, so a word
				// such as WHERE ends a name position instead of being read as one.
				if(t == null || !(t.Kind == TokenKind.Identifier || (t.Kind == TokenKind.Keyword && !IsClauseWord(t)))) {
					throw Error("A name expected");
				}
				_t.NextToken();
				return _d.ParseIdentifierName(t);
			}

			/// <summary>
			/// Words that end a name position when unquoted; quoted, any of them is an ordinary
			/// name.
			/// </summary>
			private static readonly HashSet<string> ClauseWords = new HashSet<string>(StringComparer.OrdinalIgnoreCase) {
				"SELECT", "FROM", "WHERE", "GROUP", "HAVING", "ORDER", "LIMIT", "OFFSET", "VALUES", "SET", "AND", "OR", "NOT",
				"ON", "JOIN", "UNION", "EXCEPT", "INTERSECT", "AS", "IN", "IS", "LIKE", "BETWEEN", "EXISTS", "INTO", "BY",
				"WHEN", "THEN", "ELSE", "END", "CASE", "ASC", "DESC", "DISTINCT", "ALL", "INNER", "OUTER", "CROSS"
			};

			private static bool IsClauseWord(SqlToken t) {
				return !t.WasQuoted && ClauseWords.Contains(t.Value);
			}

			// ---- criteria ----

			private SqlConditionNode ReadCondition() {
				// Precedence from lowest: OR, AND, NOT, then a single predicate. OR and AND chain
				// to the left, so a OR b AND c gives a OR (b AND c).
				SqlConditionNode left = ReadAndCondition();
				while(Accept("OR")) {
					left = new SqlCondition(left, SqlLogicalOperator.Or, ReadAndCondition());
				}
				return left;
			}

			private SqlConditionNode ReadAndCondition() {
				SqlConditionNode left = ReadNotCondition();
				while(Accept("AND")) {
					left = new SqlCondition(left, SqlLogicalOperator.And, ReadNotCondition());
				}
				return left;
			}

			private SqlConditionNode ReadNotCondition() {
				if(Accept("NOT")) {
					// Repeated NOTs nest: NOT NOT x gives two NOT nodes.
					return new SqlConditionNot(ReadNotCondition());
				}
				return ReadPredicate();
			}

			private SqlConditionNode ReadPredicate() {
				// EXISTS needs a parenthesized query.
				if(Accept("EXISTS")) {
					ExpectKind(TokenKind.Open, "'('");
					SqlQueryStatement q = ReadQuery();
					ExpectKind(TokenKind.Close, "')'");
					return new SqlConditionExists(q);
				}
				// Only a "(" not directly followed by SELECT is tried as a condition.
				if(PeekKind(TokenKind.Open) && !PeekIs("SELECT", 1)) {
					// A parenthesized condition, unless it turns out to be an expression: (a + b) > c.
					int mark = _t.GetPosition();
					// The try succeeds only when ")" is followed by the end, by a token that is
					// not an operator, or by a comma or semicolon. In (a) = 1 the inner read gives
					// a bare test of a, but "=" follows, so the position is reset and the whole is
					// read again as an expression.
					try {
						_t.NextToken();
						SqlConditionNode inner = ReadCondition();
						ExpectKind(TokenKind.Close, "')'");
						SqlToken next = Peek();
						if(next == null || next.Kind != TokenKind.Operator || next.Value == "," || next.Value == ";") {
							return inner;
						}
					} catch(SqlParseException) {
					}
					// Also reached when reading as a condition threw; that error is dropped and
					// the expression reading decides.
					_t.SetPosition(mark);
				}
				SqlExpression left = ReadExpression();
				SqlToken t = Peek();
				if(t == null) {
					// An expression with nothing after it is a bare boolean test, a TRUE criteria
					// with no right side.
					return new SqlCriteria(left, ComparisonType.TRUE, null);
				}
				if(t.Kind == TokenKind.Operator) {
					ComparisonType op;
					switch(t.Value) {
						case "=": op = ComparisonType.EQUAL; break;
						case "<>": case "!=": op = ComparisonType.NOT_EQUAL; break;
						case "<": op = ComparisonType.SMALLER; break;
						case "<=": op = ComparisonType.SMALLER_EQUAL; break;
						case ">": op = ComparisonType.BIGGER; break;
						case ">=": op = ComparisonType.BIGGER_EQUAL; break;
						// The regular-expression operators are kept as CUSTOM criteria with their
						// operator text.
						case "~": case "~*": case "!~": case "!~*":
							_t.NextToken();
							return new SqlCriteria(left, ComparisonType.CUSTOM, t.Value, ReadExpression());
						default: throw Error("A comparison expected");
					}
					_t.NextToken();
					// A comparison followed by ANY, SOME or ALL and a parenthesized SELECT becomes
					// a quantified sub-query test, as in x > ALL (SELECT y FROM t). Only ALL sets
					// the flag, so ANY and SOME are read alike.
					if((PeekIs("ANY") || PeekIs("SOME") || PeekIs("ALL")) && PeekKind(TokenKind.Open, 1) && PeekIs("SELECT", 2)) {
						bool all = _t.NextToken().Is("ALL");
						_t.NextToken();
						SqlQueryStatement sub = ReadQuery();
						ExpectKind(TokenKind.Close, "')'");
						return new SqlConditionInSelect(left, sub, all, op);
					}
					return new SqlCriteria(left, op, ReadExpression());
				}
				// IS [NOT] DISTINCT FROM takes any expression; otherwise IS [NOT] must be followed
				// by NULL.
				if(Accept("IS")) {
					bool not = Accept("NOT");
					if(Accept("DISTINCT")) {
						Expect("FROM");
						return new SqlCriteria(left, not ? ComparisonType.NOT_DISTINCT_FROM : ComparisonType.DISTINCT_FROM, ReadExpression());
					}
					ExpectKind(TokenKind.Null, "NULL");
					return new SqlCriteria(left, not ? ComparisonType.IS_NOT : ComparisonType.IS, new SqlValueExpression(SqlValue.GetNullValueInstance()));
				}
				// This NOT is the infix form: x NOT LIKE ..., x NOT IN ..., x NOT BETWEEN ...
				bool negate = Accept("NOT");
				SqlConditionNode node;
				// ILIKE becomes a CUSTOM criteria with no ESCAPE; LIKE keeps its optional ESCAPE
				// expression.
				if(Accept("ILIKE")) {
					node = new SqlCriteria(left, ComparisonType.CUSTOM, "ILIKE", ReadExpression());
				} else if(Accept("LIKE")) {
					SqlExpression pattern = ReadExpression();
					SqlExpression escape = Accept("ESCAPE") ? ReadExpression() : null;
					node = new SqlCriteria(left, ComparisonType.LIKE, null, pattern, escape);
				} else if(Accept("IN")) {
					ExpectKind(TokenKind.Open, "'('");
					SqlExpression right;
					// IN with a sub-query and IN with a list both return at once, carrying NOT as
					// NOT_IN rather than inside a NOT node.
					if(PeekIs("SELECT")) {
						SqlQueryStatement sub = ReadQuery();
						ExpectKind(TokenKind.Close, "')'");
						return new SqlConditionInSelect(left, sub, false, negate ? ComparisonType.NOT_IN : ComparisonType.IN);
					} else {
						SqlCollection<SqlExpression> items = new SqlCollection<SqlExpression>();
						do {
							items.Add(ReadExpression());
						} while(Accept(","));
						right = new SqlExpressionList(items);
					}
					ExpectKind(TokenKind.Close, "')'");
					return new SqlCriteria(left, negate ? ComparisonType.NOT_IN : ComparisonType.IN, right);
				} else if(Accept("BETWEEN")) {
					SqlExpression low = ReadExpression();
					Expect("AND");
					SqlExpression high = ReadExpression();
					// x BETWEEN a AND b becomes x >= a AND x <= b. The second x is a clone, so the
					// two criteria share no node and a SqlModifier replacing one side leaves the
					// other alone.
					node = new SqlCondition(new SqlCriteria(left, ComparisonType.BIGGER_EQUAL, low), SqlLogicalOperator.And,
						new SqlCriteria((SqlExpression)left.Clone(), ComparisonType.SMALLER_EQUAL, high));
				} else if(negate) {
					// NOT followed by anything other than LIKE, ILIKE, IN or BETWEEN is an error.
					throw Error("LIKE, IN or BETWEEN expected");
				} else {
					// Any other token after the expression (THEN, a closing parenthesis ...)
					// leaves it as a bare boolean test, and the caller carries on from that token.
					return new SqlCriteria(left, ComparisonType.TRUE, null);
				}
				return negate ? new SqlConditionNot(node) : node;
			}

			// ---- expressions ----

			private SqlExpression ReadExpression() {
				// Additive level: +, -, || and & share one precedence and chain to the left, so a
				// - b - c gives (a - b) - c. Each right operand is read at the multiplicative
				// level, so 1 + 2 * 3 gives 1 + (2 * 3).
				SqlExpression left = ReadTerm();
				while(true) {
					SqlOperationType op;
					if(PeekIs("+")) {
						op = SqlOperationType.PLUS;
					} else if(PeekIs("-")) {
						op = SqlOperationType.MINUS;
					} else if(PeekIs("||")) {
						op = SqlOperationType.CONCAT;
					} else if(PeekIs("&")) {
						op = SqlOperationType.BitwiseAND;
					} else {
						return left;
					}
					_t.NextToken();
					left = new SqlOperationExpression(op, left, ReadTerm());
				}
			}

			/// <summary>
			/// Multiplicative level: *, / and % chain to the left over unary operands.
			/// </summary>
			private SqlExpression ReadTerm() {
				SqlExpression left = ReadUnary();
				while(true) {
					SqlOperationType op;
					if(PeekIs("*")) {
						op = SqlOperationType.MULTIPLY;
					} else if(PeekIs("/")) {
						op = SqlOperationType.DIVIDE;
					} else if(PeekIs("%")) {
						op = SqlOperationType.MODULUS;
					} else {
						return left;
					}
					_t.NextToken();
					left = new SqlOperationExpression(op, left, ReadUnary());
				}
			}

			private SqlExpression ReadUnary() {
				if(Accept("-")) {
					SqlExpression operand = ReadUnary();
					SqlValueExpression v = operand as SqlValueExpression;
					// A minus before a numeric literal is folded into the literal's text, so -5
					// becomes the number "-5". Before anything else, a parameter included, it
					// stays a unary MINUS node with no left side.
					if(v != null && !v.IsParameter() && v.GetValue().GetValueType() == SqlValueType.NUMBER) {
						return new SqlValueExpression(new SqlValue(SqlValueType.NUMBER, "-" + v.GetValue().GetValueAsString("")));
					}
					return new SqlOperationExpression(SqlOperationType.MINUS, null, operand);
				}
				if(Accept("+")) {
					// A unary plus leaves no node.
					return ReadUnary();
				}
				SqlExpression e = ReadPrimary();
				// Each postfix ::type becomes CAST(e, 'type'), so x::int::text gives CAST(CAST(x,
				// 'int'), 'text'); the type is a single name.
				while(Accept("::")) {
					SqlCollection<SqlExpression> args = new SqlCollection<SqlExpression>();
					args.Add(e);
					args.Add(new SqlValueExpression(new SqlValue(SqlValueType.STRING, ReadIdentifier())));
					e = new SqlFormulaColumn("CAST", null, args);
				}
				return e;
			}

			/// <summary>
			/// A term the dialect returns takes precedence over every built-in rule below.
			/// </summary>
			private SqlExpression ReadPrimary() {
				// A dialect reads a term only where there is a token to read.
				SqlExpression custom = _t.EOF() ? null : _d.ReadTerm(_t);
				if(custom != null) {
					return custom;
				}
				SqlToken t = Peek();
				if(t == null) {
					throw Error("An expression expected");
				}
				switch(t.Kind) {
					case TokenKind.Number:
						_t.NextToken();
						return new SqlValueExpression(new SqlValue(SqlValueType.NUMBER, t.Value));
					case TokenKind.Str:
						_t.NextToken();
						return new SqlValueExpression(new SqlValue(SqlValueType.STRING, t.Value));
					case TokenKind.Null:
						_t.NextToken();
						return new SqlValueExpression(SqlValue.GetNullValueInstance());
					case TokenKind.Bool:
						_t.NextToken();
						// A Bool token is true only when its text is TRUE, in any case.
						return new SqlValueExpression(new SqlValue(SqlValueType.BOOLEAN, t.Value.ToUpperInvariant() == "TRUE"));
					case TokenKind.Parameter:
						_t.NextToken();
						// A parameter token becomes a parameter value expression holding its text.
						return new SqlValueExpression(t.Value);
					case TokenKind.Reference:
						_t.NextToken();
						return new SqlValueExpression(SqlValueType.UNKNOWN, t.Value);
					// Parentheses around an expression leave no node of their own; a SELECT inside
					// them becomes a sub-query expression.
					case TokenKind.Open: {
						_t.NextToken();
						SqlExpression e;
						if(PeekIs("SELECT")) {
							e = new SqlSubQueryExpression(ReadQuery());
						} else {
							e = ReadExpression();
						}
						ExpectKind(TokenKind.Close, "')'");
						return e;
					}
				}
				if(t.Kind == TokenKind.ESCInitiator && PeekIs("fn", 1)) {
					return ReadScalarFunction();
				}
				// A * inside an expression, as in COUNT(*), is an unqualified wildcard.
				if(t.Kind == TokenKind.Operator && t.Value == "*") {
					_t.NextToken();
					return new SqlWildcardColumn((string)null);
				}
				if(t.Is("CAST") && PeekKind(TokenKind.Open, 1)) {
					return ReadCast();
				}
				if(t.Is("CASE")) {
					return ReadCase();
				}
				// INTERVAL only starts an interval when a value follows; otherwise it falls
				// through and may be read as a name.
				if(t.Is("INTERVAL") && Peek(1) != null && (Peek(1).Kind == TokenKind.Number || Peek(1).Kind == TokenKind.Str
					|| Peek(1).Kind == TokenKind.Parameter || Peek(1).Kind == TokenKind.Open || Peek(1).Is("-"))) {
					return ReadInterval();
				}
				// A name is an identifier, an unquoted keyword outside ClauseWords, or any keyword
				// directly followed by "(" except EXISTS, IN, SELECT and VALUES. Keywords used
				// like functions are therefore read as function calls.
				if(t.Kind == TokenKind.Identifier || (t.Kind == TokenKind.Keyword && !IsClauseWord(t))
					|| (t.Kind == TokenKind.Keyword && PeekKind(TokenKind.Open, 1) && !t.Is("EXISTS") && !t.Is("IN") && !t.Is("SELECT") && !t.Is("VALUES"))) {
					_t.NextToken();
					string name = _d.ParseIdentifierName(t);
					if(PeekKind(TokenKind.Open)) {
						return ReadFunction(name);
					}
					string table = null;
					// Every dotted part but the last becomes the qualifier, so s.t.c gives column
					// c qualified "s.t". A trailing .* gives a wildcard qualified by the parts
					// before it.
					while(PeekKind(TokenKind.Dot)) {
						_t.NextToken();
						if(Accept("*")) {
							return new SqlWildcardColumn(table == null ? name : table + "." + name);
						}
						table = table == null ? name : table + "." + name;
						name = ReadIdentifier();
					}
					// An unqualified name keeps a null table name, which Normalize may fill in
					// later.
					SqlGeneralColumn column = new SqlGeneralColumn(name);
					column.SetTableName(table);
					return column;
				}
				throw Error("An expression expected");
			}

			/// <summary>
			/// Words read as a bare date-part literal when they open a function's arguments;
			/// compared without case.
			/// </summary>
			private static readonly HashSet<string> DateParts = new HashSet<string>(StringComparer.OrdinalIgnoreCase) {
				"YEAR", "QUARTER", "MONTH", "WEEK", "DAY", "HOUR", "MINUTE", "SECOND", "MILLISECOND", "MICROSECOND",
				"NANOSECOND", "DAYOFYEAR", "WEEKDAY", "YY", "YYYY", "QQ", "MM", "WK", "DD", "DY", "DW", "HH", "MI", "SS", "MS"
			};

			/// <summary>
			/// name(arguments) [OVER (...)]; a bare date-part word as the first argument (DATEADD(minute, ...),
			/// TIMESTAMPADD(SQL_TSI_DAY, ...)) is a literal.
			/// </summary>
			private SqlExpression ReadFunction(string name) {
				ExpectKind(TokenKind.Open, "'('");
				SqlFormulaColumn f = new SqlFormulaColumn(name, null, new SqlCollection<SqlExpression>());
				// DISTINCT directly after "(" marks the call, as in COUNT(DISTINCT x).
				if(Accept("DISTINCT")) {
					f.SetDistinct(true);
				}
				if(!PeekKind(TokenKind.Close)) {
					SqlToken first = Peek();
					SqlToken after = Peek(1);
					// The first argument is a literal only when it is an unquoted identifier from
					// DateParts, or one starting with SQL_TSI_, followed by a comma, ")" or FROM.
					// DATEADD(minute, 5, d) then gives the arguments minute, 5 and d, with the
					// literal lower-cased by SqlLiteralExpression.
					if(first.Kind == TokenKind.Identifier && !first.WasQuoted && after != null && (after.Value == "," || after.Kind == TokenKind.Close || after.Is("FROM"))
						&& (DateParts.Contains(first.Value) || first.Value.StartsWith("SQL_TSI_", StringComparison.OrdinalIgnoreCase))) {
						_t.NextToken();
						f.GetParameters().Add(new SqlLiteralExpression(first.Value));
						if(!Accept(",")) {
							Accept("FROM");
						}
					}
					// The remaining arguments are read as expressions; a call may have none.
					if(!PeekKind(TokenKind.Close)) {
						do {
							f.GetParameters().Add(ReadExpression());
						} while(Accept(","));
					}
				}
				ExpectKind(TokenKind.Close, "')'");
				if(PeekIs("OVER") && PeekKind(TokenKind.Open, 1)) {
					_t.NextToken();
					_t.NextToken();
					SqlCollection<SqlExpression> partition = new SqlCollection<SqlExpression>();
					if(Accept("PARTITION")) {
						Expect("BY");
						do {
							partition.Add(ReadExpression());
						} while(Accept(","));
					}
					// The ORDER BY of OVER is read through a throw-away SELECT, and only its ORDER
					// BY list is kept.
					SqlSelectStatement holder = new SqlSelectStatement(_d);
					ReadOrderAndLimit(holder);
					ExpectKind(TokenKind.Close, "')'");
					f.SetOverClause(new SqlOverClause(partition, holder.GetOrderBy()));
				}
				return f;
			}

			/// <summary>
			/// {fn name(arguments)}: an ODBC scalar function, named "fn name".
			/// </summary>
			private SqlExpression ReadScalarFunction() {
				// Consumes the opening brace. The raw text of the name token, prefixed with "fn ",
				// becomes the function name that IsScalarFunction recognises; without "(" the call
				// has no arguments.
				_t.NextToken();
				Expect("fn");
				SqlToken nameToken = _t.NextToken();
				if(nameToken == null || (nameToken.Kind != TokenKind.Identifier && nameToken.Kind != TokenKind.Keyword)) {
					throw Error("A function name expected");
				}
				SqlExpression f = PeekKind(TokenKind.Open) ? ReadFunction("fn " + nameToken.Value)
					: new SqlFormulaColumn("fn " + nameToken.Value, null, new SqlCollection<SqlExpression>());
				ExpectKind(TokenKind.ESCTerminator, "'}'");
				return f;
			}

			/// <summary>
			/// INTERVAL [-]value [unit [TO unit]] (INTERVAL 1 DAY, INTERVAL '1 day').
			/// </summary>
			private SqlExpression ReadInterval() {
				_t.NextToken();
				// A minus right after INTERVAL makes the interval negative; the value itself may
				// be any primary.
				bool positive = !Accept("-");
				SqlExpression value = ReadPrimary();
				SqlIntervalField field = ReadIntervalField();
				SqlIntervalField to = null;
				// TO is only read after a first unit, and must then be followed by a unit.
				if(field != null && PeekIs("TO")) {
					_t.NextToken();
					to = ReadIntervalField();
					if(to == null) {
						throw Error("An interval unit expected");
					}
				}
				return new SqlIntervalExpression(positive, value, field, to);
			}

			private SqlIntervalField ReadIntervalField() {
				SqlToken t = Peek();
				SqlIntervalFieldTypes type;
				// A unit is an unquoted identifier that names a SqlIntervalFieldTypes member, in
				// any case. Text starting with a digit is refused because Enum.TryParse also
				// accepts numbers. A unit read here has no precision.
				if(t == null || t.WasQuoted || t.Kind != TokenKind.Identifier || !Enum.TryParse(t.Value, true, out type) || char.IsDigit(t.Value[0])) {
					return null;
				}
				_t.NextToken();
				return new SqlIntervalField(type, new SqlValue[0]);
			}

			private SqlExpression ReadCase() {
				_t.NextToken();
				// With an operand (CASE x WHEN 1 ...) each WHEN holds a value; without one (CASE
				// WHEN a > 1 ...) each WHEN holds a condition. Results line up with the WHENs by
				// position.
				SqlCaseExpression c = new SqlCaseExpression(PeekIs("WHEN") ? null : ReadExpression());
				if(!PeekIs("WHEN")) {
					throw Error("WHEN expected");
				}
				while(Accept("WHEN")) {
					if(c.GetOperand() == null) {
						c.GetWhenConditions().Add(ReadCondition());
					} else {
						c.GetWhenValues().Add(ReadExpression());
					}
					Expect("THEN");
					c.GetResults().Add(ReadExpression());
				}
				if(Accept("ELSE")) {
					c.SetElse(ReadExpression());
				}
				Expect("END");
				return c;
			}

			/// <summary>
			/// CAST(x AS type[(n[, m])]): the type name and its sizes become arguments after x.
			/// </summary>
			private SqlExpression ReadCast() {
				_t.NextToken();
				ExpectKind(TokenKind.Open, "'('");
				SqlCollection<SqlExpression> args = new SqlCollection<SqlExpression>();
				args.Add(ReadExpression());
				Expect("AS");
				string type = ReadIdentifier();
				// Further identifier words join the type name, separated by spaces.
				while(PeekKind(TokenKind.Identifier)) {
					type += " " + _t.NextToken().Value;
				}
				args.Add(new SqlValueExpression(new SqlValue(SqlValueType.STRING, type)));
				// Sizes become further arguments, so CAST(x AS DECIMAL(10, 2)) gives x, 'DECIMAL',
				// 10 and 2; each size must be a number or a parameter.
				if(PeekKind(TokenKind.Open)) {
					_t.NextToken();
					do {
						args.Add(ReadLiteralOrParameter());
					} while(Accept(","));
					ExpectKind(TokenKind.Close, "')'");
				}
				ExpectKind(TokenKind.Close, "')'");
				return new SqlFormulaColumn("CAST", null, args);
			}

			// ---- other statements ----

			private SqlXsertStatement ReadInsert() {
				// UPSERT INTO and INSERT INTO share this reader and differ only in the class
				// created.
				SqlXsertStatement s = _t.NextToken().Is("UPSERT") ? (SqlXsertStatement)new SqlUpsertStatement(_d) : new SqlInsertStatement(_d);
				Expect("INTO");
				s.GetTables().Add(ReadTableName());
				// "(" followed by SELECT is a query source, not a column list.
				if(PeekKind(TokenKind.Open) && !PeekIs("SELECT", 1)) {
					_t.NextToken();
					do {
						s.GetColumns().Add(new SqlGeneralColumn(ReadIdentifier()));
					} while(Accept(","));
					ExpectKind(TokenKind.Close, "')'");
				}
				if(Accept("VALUES")) {
					do {
						ExpectKind(TokenKind.Open, "'('");
						List<SqlExpression> row = new List<SqlExpression>();
						do {
							row.Add(ReadExpression());
						} while(Accept(","));
						ExpectKind(TokenKind.Close, "')'");
						// With a column list, every row must match it in length: (a, b) VALUES (1,
						// 2, 3) is refused with "The VALUES row has 3 values for 2 columns".
						// Without a list, rows are not checked.
						if(s.GetColumns().Size() > 0 && row.Count != s.GetColumns().Size()) {
							throw Error("The VALUES row has " + row.Count + " values for " + s.GetColumns().Size() + " columns");
						}
						s.GetValues().Add(row.ToArray());
					} while(Accept(","));
					// With exactly one row, each listed column also gets its value as its value
					// expression; with several rows, the values live only in GetValues.
					if(s.GetValues().Size() == 1) {
						SqlExpression[] only = s.GetValues().Get(0);
						for(int i = 0; i < s.GetColumns().Size(); i++) {
							s.GetColumns().Get(i).SetValueExpr(only[i]);
						}
					}
				} else if(PeekIs("SELECT") || PeekKind(TokenKind.Open)) {
					s.SetQuery(ReadQuery());
				} else {
					throw Error("VALUES or SELECT expected");
				}
				return s;
			}

			private SqlUpdateStatement ReadUpdate() {
				Expect("UPDATE");
				SqlUpdateStatement s = new SqlUpdateStatement(_d);
				SqlTable table = ReadTableName();
				table.SetAlias(ReadAlias());
				s.GetTables().Add(table);
				Expect("SET");
				do {
					// The target is read as a primary, so t.col is allowed; anything but a general
					// column, such as a function call or a value, is refused.
					SqlExpression target = ReadPrimary();
					if(!(target is SqlGeneralColumn)) {
						throw Error("A column expected");
					}
					Expect("=");
					((SqlColumn)target).SetValueExpr(ReadExpression());
					s.GetColumns().Add((SqlColumn)target);
				} while(Accept(","));
				if(Accept("WHERE")) {
					s.SetCriteria(ReadCondition());
				}
				return s;
			}

			private SqlDeleteStatement ReadDelete() {
				Expect("DELETE");
				// FROM is optional after DELETE, while GETDELETED requires it.
				Accept("FROM");
				SqlDeleteStatement s = new SqlDeleteStatement(_d);
				SqlTable table = ReadTableName();
				table.SetAlias(ReadAlias());
				s.GetTables().Add(table);
				if(Accept("WHERE")) {
					s.SetCriteria(ReadCondition());
				}
				return s;
			}

			/// <summary>GETDELETED FROM table [WHERE criteria].</summary>
			private SqlGetDeletedStatement ReadGetDeleted() {
				Expect("GETDELETED");
				Expect("FROM");
				SqlGetDeletedStatement s = new SqlGetDeletedStatement(_d);
				SqlTable table = ReadTableName();
				table.SetAlias(ReadAlias());
				s.GetTables().Add(table);
				if(Accept("WHERE")) {
					s.SetCriteria(ReadCondition());
				}
				return s;
			}

			/// <summary>
			/// EXEC name [@p = value | value], ... (or EXEC name(arguments)).
			/// </summary>
			private SqlExecStatement ReadExec() {
				_t.NextToken();
				SqlExecStatement s = new SqlExecStatement(_d);
				s.GetTables().Add(ReadTableName());
				// The argument list may be wrapped in parentheses; a closing one is then required.
				bool parenthesized = PeekKind(TokenKind.Open);
				if(parenthesized) {
					_t.NextToken();
				}
				if(Peek() != null && !PeekKind(TokenKind.Close) && !PeekIs(";")) {
					do {
						string name = "";
						// A parameter token followed by "=" names the argument with its text;
						// otherwise the name is empty. EXEC p @a = 1, 2 gives one argument named
						// by the @a token and one with an empty name.
						if(PeekKind(TokenKind.Parameter) && PeekIs("=", 1)) {
							name = _t.NextToken().Value;
							_t.NextToken();
						}
						s.GetColumns().Add(new SqlGeneralColumn(name, ReadExpression()));
					} while(Accept(","));
				}
				if(parenthesized) {
					ExpectKind(TokenKind.Close, "')'");
				}
				return s;
			}

			private SqlCallSPStatement ReadCall() {
				SqlCallSPStatement s = new SqlCallSPStatement(_d);
				s.GetTables().Add(ReadTableName());
				// Without parentheses the call has no arguments.
				if(PeekKind(TokenKind.Open)) {
					_t.NextToken();
					if(!PeekKind(TokenKind.Close)) {
						do {
							s.GetParameters().Add(ReadExpression());
						} while(Accept(","));
					}
					ExpectKind(TokenKind.Close, "')'");
				}
				return s;
			}

			/// <summary>
			/// {[? =] call name(arguments)}
			/// </summary>
			private SqlCallSPStatement ReadEscapedCall() {
				_t.NextToken();
				// A leading "? =" is read past before CALL.
				if(PeekIs("?") || PeekKind(TokenKind.Parameter)) {
					_t.NextToken();
					Expect("=");
				}
				Expect("CALL");
				SqlCallSPStatement s = ReadCall();
				ExpectKind(TokenKind.ESCTerminator, "'}'");
				return s;
			}

			/// <summary>
			/// CREATE TABLE [IF NOT EXISTS] name (name type[(size)] [NOT NULL | NULL] [other constraints], ...
			/// [, table constraint]).
			/// </summary>
			private SqlCreateTableStatement ReadCreateTable() {
				_t.NextToken();
				_t.NextToken();
				SqlCreateTableStatement s = new SqlCreateTableStatement(_d);
				// IF NOT EXISTS needs all three words.
				if(PeekIs("IF") && PeekIs("NOT", 1) && PeekIs("EXISTS", 2)) {
					_t.NextToken();
					_t.NextToken();
					_t.NextToken();
					s.SetCreateIfNotExists(true);
				}
				s.GetTables().Add(ReadTableName());
				ExpectKind(TokenKind.Open, "'('");
				do {
					SqlToken t = Peek();
					// An item starting with an unquoted PRIMARY, FOREIGN, UNIQUE, CONSTRAINT or
					// CHECK is a table constraint kept as raw text. The continue in this do-while
					// jumps to the comma test, so the next item is read.
					if(t != null && !t.WasQuoted && (t.Is("PRIMARY") || t.Is("FOREIGN") || t.Is("UNIQUE") || t.Is("CONSTRAINT") || t.Is("CHECK"))) {
						s.GetTableConstraints().Add(ReadRawUntilComma());
						continue;
					}
					string name = ReadIdentifier();
					string type = ReadIdentifier();
					// Type words go on until a word that starts a column constraint.
					while(PeekKind(TokenKind.Identifier) && !PeekIs("NOT") && !PeekIs("NULL") && !PeekIs("PRIMARY") && !PeekIs("DEFAULT")
						&& !PeekIs("UNIQUE") && !PeekIs("REFERENCES") && !PeekIs("CHECK") && !PeekIs("CONSTRAINT")) {
						type += " " + _t.NextToken().Value;
					}
					string size = null;
					// Sizes are joined by commas without spaces: VARCHAR(10) gives "10", and
					// DECIMAL(10, 2) gives "10,2".
					if(PeekKind(TokenKind.Open)) {
						_t.NextToken();
						size = "";
						do {
							SqlToken n = _t.NextToken();
							if(n == null || (n.Kind != TokenKind.Number && n.Kind != TokenKind.Identifier)) {
								throw Error("A size expected");
							}
							size += (size.Length == 0 ? "" : ",") + n.Value;
						} while(Accept(","));
						ExpectKind(TokenKind.Close, "')'");
					}
					SqlColumnDefinition d = new SqlColumnDefinition(name, type, size);
					// NOT NULL clears Nullable; a bare NULL is consumed and leaves the default.
					if(PeekIs("NOT") && PeekKind(TokenKind.Null, 1)) {
						_t.NextToken();
						_t.NextToken();
						d.Nullable = false;
					} else if(PeekKind(TokenKind.Null)) {
						_t.NextToken();
					}
					// Whatever else follows, up to the next comma or ")" (DEFAULT, REFERENCES
					// ...), is stored raw, or as null when empty.
					string rest = ReadRawUntilComma();
					d.Constraints = rest.Length == 0 ? null : rest;
					s.GetColumnDefinitions().Add(d);
				} while(Accept(","));
				ExpectKind(TokenKind.Close, "')'");
				return s;
			}

			/// <summary>
			/// The text up to the next comma or closing parenthesis at this level, as written.
			/// </summary>
			private string ReadRawUntilComma() {
				SqlToken start = Peek();
				int depth = 0;
				int end = -1;
				while(Peek() != null) {
					SqlToken t = Peek();
					// Only a comma or ")" at nesting depth 0, outside a string, ends the text, and
					// that token is left unread for the caller. Example: DEFAULT (1, 2) UNIQUE, b
					// INT gives "DEFAULT (1, 2) UNIQUE".
					if(depth == 0 && (t.Kind == TokenKind.Close || t.Value == ",") && !t.WasQuoted && t.Kind != TokenKind.Str) {
						end = t.Position;
						break;
					}
					if(t.Kind == TokenKind.Open) {
						depth++;
					} else if(t.Kind == TokenKind.Close) {
						depth--;
					}
					_t.NextToken();
				}
				// Reaching the end without such a token is an error.
				if(end < 0) {
					throw Error("')' expected");
				}
				return start == null || start.Position >= end ? "" : _t.GetText().Substring(start.Position, end - start.Position).Trim();
			}

			/// <summary>
			/// Whether a WITH statement ends in a SELECT (WITH ... INSERT/UPDATE/DELETE passes through).
			/// </summary>
			private bool IsWithQuery() {
				int depth = 0;
				// Scans from the token after WITH, skipping everything inside parentheses; the
				// first top-level SELECT, INSERT, UPDATE or DELETE decides. In WITH x AS (SELECT
				// 1) DELETE FROM t, the inner SELECT is at depth 1, so DELETE decides and the
				// answer is false.
				for(int i = 1; Peek(i) != null; i++) {
					SqlToken t = Peek(i);
					if(t.Kind == TokenKind.Open) {
						depth++;
					} else if(t.Kind == TokenKind.Close) {
						depth--;
					} else if(depth == 0 && (t.Is("SELECT") || t.Is("INSERT") || t.Is("UPDATE") || t.Is("DELETE"))) {
						return t.Is("SELECT");
					}
				}
				return false;
			}

			/// <summary>
			/// WITH [RECURSIVE] name [(columns)] AS (query) [, ...] query
			/// </summary>
			private SqlQueryStatement ReadWithQuery() {
				_t.NextToken();
				bool recursive = Accept("RECURSIVE");
				SqlCollection<SqlCommonTableExpression> ctes = new SqlCollection<SqlCommonTableExpression>();
				do {
					string name = ReadIdentifier();
					SqlCollection<string> columns = new SqlCollection<string>();
					if(PeekKind(TokenKind.Open)) {
						_t.NextToken();
						do {
							columns.Add(ReadIdentifier());
						} while(Accept(","));
						ExpectKind(TokenKind.Close, "')'");
					}
					Expect("AS");
					ExpectKind(TokenKind.Open, "'('");
					SqlQueryStatement q = ReadQuery();
					ExpectKind(TokenKind.Close, "')'");
					// Each CTE keeps its name, its optional column names and its query.
					ctes.Add(new SqlCommonTableExpression(name, columns, q));
				} while(Accept(","));
				// The CTEs are attached to the main query after it is read; RECURSIVE applies to
				// the whole WITH.
				SqlQueryStatement main = ReadQuery();
				foreach(SqlCommonTableExpression cte in ctes) {
					main.GetWithClause().Add(cte);
				}
				main.SetRecursiveWith(recursive);
				return main;
			}

			private bool IsCopyFromFile() {
				// True when the first FROM after COPY is followed by a string; any other COPY
				// passes through.
				for(int i = 1; Peek(i) != null; i++) {
					if(Peek(i).Is("FROM")) {
						return PeekKind(TokenKind.Str, i + 1);
					}
				}
				return false;
			}

			/// <summary>
			/// COPY table [(columns)] FROM 'path' [options as written].
			/// </summary>
			private SqlCopyFromStatement ReadCopyFrom() {
				Expect("COPY");
				SqlTable table = ReadTableName();
				SqlCollection<SqlColumn> columns = new SqlCollection<SqlColumn>();
				if(PeekKind(TokenKind.Open)) {
					_t.NextToken();
					do {
						columns.Add(new SqlGeneralColumn(ReadIdentifier()));
					} while(Accept(","));
					ExpectKind(TokenKind.Close, "')'");
				}
				Expect("FROM");
				// The token after FROM is the path string.
				string path = _t.NextToken().Value;
				string options = null;
				SqlToken rest = Peek();
				if(rest != null) {
					// Everything after the path is kept as raw option text, without a final
					// semicolon. The remaining tokens are consumed so that ReadStatement's
					// end-of-text check passes.
					string text = _t.GetText().Substring(rest.Position).Trim();
					options = text.EndsWith(";") ? text.Substring(0, text.Length - 1).TrimEnd() : text;
					while(_t.NextToken() != null) {
					}
				}
				SqlCopyFromStatement s = new SqlCopyFromStatement(_d, path, options);
				s.GetTables().Add(table);
				s.SetColumns(columns);
				return s;
			}
		}

		/// <summary>A copy of the parser and its statement that the caller may change (as Clone).</summary>
		public SqlParser CloneInternal() {
			// Same as Clone, with the result typed as SqlParser.
			return (SqlParser)Clone();
		}

		/// <summary>The statement when it is a CREATE VIEW, or null.</summary>
		public SqlStatement GetCreateView() {
			// Checks the statement's own type, not the type the parser stored.
			return _statement != null && _statement.GetStatementType() == StatementType.CREATEVIEW ? _statement : null;
		}

		/// <summary>The statement when it is an ALTER VIEW, or null.</summary>
		public SqlStatement GetAlterView() {
			return _statement != null && _statement.GetStatementType() == StatementType.ALTERVIEW ? _statement : null;
		}
	}
}
