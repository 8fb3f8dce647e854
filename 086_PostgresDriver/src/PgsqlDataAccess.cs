/*
 * Provides data access over one PostgresConnection held in session. Connect creates that
 * connection under syncRoot, Disconnect clears it, and most calls get it through GetSession, which
 * throws when nothing is open. PrepareQuery and ExecuteQuery rebuild SQL through BuildSql and
 * route stored-procedure syntax through CreateProcedureCommand. Both keep per-parser state in two
 * caches: prepared ProcedureCommands and the ConstantParameterizers that ApplyParameterRewrites
 * later uses to rebuild parameter lists. AddBatch groups INSERT, UPDATE and DELETE statements into
 * StatementBatchBase objects, and later calls address the results of those batches by one flat
 * index. Metadata and transaction calls mostly forward to the connection and rewrap failures
 * through ThrowError.
 */
using System;
using System.Threading;
using EvdeFen;
using EvdeFen.Sql;
namespace PostgresDriver
{
	internal class PgsqlDataAccess : IDataAccess, IBatchOperationMgr, IRelationalDataAccess
	{
		/// <summary>
		/// Source of the logger and settings for each PostgresConnection and PassThroughQuery
		/// created here.
		/// </summary>
		private IDataConnection dataConnection;

		/// <summary>
		/// Null before Connect and after Disconnect.
		/// </summary>
		private PostgresConnection session;

		/// <summary>
		/// Lock held by GetSession, Connect, Disconnect and CancelAndClear, so that opening,
		/// closing and cancelling do not interleave.
		/// </summary>
		private object syncRoot = new object();

		/// <summary>
		/// Number of statements added across all batches since the last ClearBatch. It sizes the
		/// array that ExecuteBatch returns and bounds the index checks of GetBatchAffectedRows and
		/// GetBatchError.
		/// </summary>
		private int batchCount = 0;

		/// <summary>
		/// Created by the first AddBatch call. Each element collects the statements its Matches
		/// method accepts.
		/// </summary>
		private ItemList<StatementBatchBase> batches;

		/// <summary>
		/// Commands built by PrepareQuery, keyed by the caller's parser. Reset, CancelQuery and
		/// ClearBatch empty this cache.
		/// </summary>
		private PreparedStatementCache preparedCache = new PreparedStatementCache(1);

		/// <summary>
		/// Holds the parameterizer that BuildSql stored for each parser it parameterized. A stored
		/// entry tells ApplyParameterRewrites and AddBatch to rebuild the parameter list.
		/// </summary>
		private SqlParserCache<ConstantParameterizer> parameterizers = new SqlParserCache<ConstantParameterizer>(1);

		/// <summary>
		/// With parameterize false, the statement is rendered unchanged by the builder from
		/// SqlFunctionMapper. With true, the statement may be parsed again or cloned, has its
		/// constants taken out by a ConstantParameterizer stored under original, and is rendered
		/// with the dialect's rebuild options.
		/// </summary>
		private string BuildSql(SqlParser original, SqlParser parser, bool parameterize)
		{
			SqlParser current = parser;
			SqlBuilder sqlBuilder;
			if (parameterize)
			{
				ConstantParameterizer parameterizer = new ConstantParameterizer();
				PostgresDialect dialect = new PostgresDialect();
				bool flag = session.IsQueryPassthrough();
				// In passthrough mode, or after a failed earlier parse, the original text is
				// parsed again with the PostgreSQL dialect. A second failure is thrown to the
				// caller.
				if (flag || current.GetFailedParseException() != null)
				{
					current = SqlParser.Parse(current.GetOriginal(), dialect);
					if (current.GetFailedParseException() != null)
					{
						throw current.GetFailedParseException();
					}
				}
				// From here on, flag is false only for a SELECT that reads a system-schema table,
				// and only that case enables dialect quoting.
				if (current.GetStatementType() == StatementType.SELECT)
				{
					SqlQueryStatement select = current.GetSelect();
					flag = !ReferencesSystemSchema(select);
				}
				else
				{
					flag = true;
				}
				if (!flag)
				{
					dialect.EnableQuoting();
				}
				// When no procedure command supplied its own parser, Modify below works on a clone
				// and not on the parser the caller holds.
				if (original == parser)
				{
					current = (SqlParser)current.Clone();
				}
				// For an INSERT without a column list, every row's value expressions are cloned
				// one by one into a new collection before the parameterizer runs.
				if (((object)current.GetStatement() is SqlInsertStatement) && current.GetStatement().GetColumns().Size() == 0)
				{
					SqlCollection<SqlExpression[]> values = ((SqlInsertStatement)current.GetStatement()).GetValues();
					SqlCollection<SqlExpression[]> sqlCollection = new SqlCollection<SqlExpression[]>();
					for (int i = 0; i < values.Size(); i++)
					{
						SqlExpression[] array = values.Get(i);
						SqlExpression[] array2 = new SqlExpression[array.Length];
						for (int j = 0; j < array.Length; j++)
						{
							array2[j] = (SqlExpression)array[j].Clone();
						}
						sqlCollection.Add(array2);
					}
					((SqlInsertStatement)current.GetStatement()).SetValues(sqlCollection);
				}
				parameterizer.CollectConstantColumns(current.GetStatement());
				parameterizer.Modify(current);
				// The parameterizer is keyed by original and not by the clone, so later lookups by
				// the caller's parser find it.
				parameterizers.StoreForParser(original, parameterizer);
				sqlBuilder = SqlFunctionMapper.CreateBuilder(session.IsQueryPassthrough());
				sqlBuilder.SetBuildOptions(dialect.GetRebuildOptions());
			}
			else
			{
				sqlBuilder = SqlFunctionMapper.CreateBuilder(session.IsQueryPassthrough());
			}
			sqlBuilder.SetStatement(current.GetStatement());
			string result = sqlBuilder.Build();
			return result;
		}

		/// <summary>
		/// Returns true when any table of a plain SELECT is in a system schema. Both sides of a
		/// UNION are checked recursively, and every other query kind gives false.
		/// </summary>
		private bool ReferencesSystemSchema(SqlQueryStatement statement)
		{
			if (statement is SqlSelectStatement)
			{
				SqlCollectionEnum<SqlTable> enumerator = ((SqlSelectStatement)statement).GetTables().GetEnumerator();
				try
				{
					while (enumerator.MoveNext())
					{
						SqlTable current = enumerator.Current;
						string schema = current.GetSchema();
						if (PostgresConnection.IsSystemSchema(schema))
						{
							return true;
						}
					}
				}
				finally
				{
					if (enumerator != null)
					{
						((IDisposable)enumerator).Dispose();
					}
				}
			}
			bool flag;
			if (statement is SqlSelectUnionStatement)
			{
				flag = ReferencesSystemSchema(((SqlSelectUnionStatement)statement).GetLeft()) || ReferencesSystemSchema(((SqlSelectUnionStatement)statement).GetRight());
			}
			else
			{
				flag = false;
			}
			return flag;
		}

		/// <summary>
		/// The lock covers only the read of session, not what the caller does with the connection
		/// afterwards.
		/// </summary>
		protected internal PostgresConnection GetSession()
		{
			bool flag = false;
			PostgresConnection result;
			try
			{
				Monitor.Enter(syncRoot, ref flag);
				if (session == null)
				{
					throw new PgsqlException("PgsqlDataAccess", "The connection is not open.");
				}
				result = session;
			}
			finally
			{
				if (flag)
				{
					Monitor.Exit(syncRoot);
				}
			}
			return result;
		}

		/// <summary>
		/// Always throws. The fallback results that callers assign after calling it are never
		/// reached at run time.
		/// </summary>
		private void ThrowError(Exception error)
		{
			throw new PgsqlException("PgsqlDataAccess", ExceptionFormatter.S(error));
		}

		/// <summary>
		/// A non-empty list is first copied into a new collection, so the list handed on is not the
		/// caller's object. If BuildSql stored a parameterizer for this parser, that parameterizer
		/// builds the final list and receives validate. Otherwise the input comes back as is.
		/// parameters must not be null.
		/// </summary>
		internal QueryParameterCollection ApplyParameterRewrites(QueryParameterCollection parameters, SqlParser parser, bool validate)
		{
			if (parameters.Size() > 0)
			{
				QueryParameterCollection queryParameterCollection = new QueryParameterCollection();
				SqlCollectionEnum<QueryParameter> enumerator = parameters.GetEnumerator();
				try
				{
					while (enumerator.MoveNext())
					{
						QueryParameter current = enumerator.Current;
						queryParameterCollection.Add(current);
					}
				}
				finally
				{
					if (enumerator != null)
					{
						((IDisposable)enumerator).Dispose();
					}
				}
				parameters = queryParameterCollection;
			}
			if (parameterizers.ContainsForParser(parser))
			{
				parameters = parameterizers.GetForParser(parser).BuildParameters(parameters, validate);
			}
			QueryParameterCollection result = parameters;
			return result;
		}

		/// <summary>
		/// Used by ExecuteQuery only when behaviour is 2.
		/// </summary>
		private bool HasQueryParameters(SqlParser parser)
		{
			bool result;
			if (parser.GetSelect() == null)
			{
				result = false;
			}
			else
			{
				SqlQueryStatement select = parser.GetSelect();
				result = select.GetParameterList() != null && select.GetParameterList().Size() > 0;
			}
			return result;
		}

		/// <summary>
		/// Every command and result set built here receives its context from this method, and
		/// subclasses may override it.
		/// </summary>
		protected internal virtual ISessionContext CreateStatementHandle(IDataStatement statement)
		{
			ISessionContext result = new DataStatementContext(statement);
			return result;
		}

		/// <summary>
		/// Gives a batch its own fresh statement and context, built from the parser alone.
		/// </summary>
		private ISessionContext CreateContext(SqlParser parser)
		{
			SQLQuery sQL = new SQLQuery(parser, 1);
			IDataStatement statement = CreateStatement(sQL);
			ISessionContext result = CreateStatementHandle(statement);
			return result;
		}

		/// <summary>
		/// GetSession runs outside the try, so its "not open" PgsqlException is not passed through
		/// ThrowError.
		/// </summary>
		public bool GetAutoCommit()
		{
			PostgresConnection connection = GetSession();
			bool result;
			try
			{
				result = connection.GetAutoCommit();
			}
			catch (Exception ex)
			{
				ThrowError(ex);
				result = false;
			}
			return result;
		}

		public void SetAutoCommit(bool autoCommit)
		{
			PostgresConnection connection = GetSession();
			try
			{
				connection.SetAutoCommit(autoCommit);
			}
			catch (Exception error)
			{
				ThrowError(error);
			}
		}

		public void BeginTransaction()
		{
			PostgresConnection connection = GetSession();
			try
			{
				connection.BeginTransaction();
			}
			catch (Exception error)
			{
				ThrowError(error);
			}
		}

		public void CommitTransaction()
		{
			PostgresConnection connection = GetSession();
			try
			{
				connection.CommitTransaction();
			}
			catch (Exception error)
			{
				ThrowError(error);
			}
		}

		public void RollbackTransaction()
		{
			PostgresConnection connection = GetSession();
			try
			{
				connection.RollbackTransaction();
			}
			catch (Exception error)
			{
				ThrowError(error);
			}
		}

		public int GetIsolationLevel()
		{
			int result = -1;
			return result;
		}

		public void SetIsolationLevel(int level)
		{
			try
			{
			}
			catch (Exception error)
			{
				ThrowError(error);
			}
		}

		public virtual CatalogInfo[] GetCatalogs()
		{
			PostgresConnection connection = GetSession();
			CatalogInfo[] result;
			try
			{
				result = connection.GetCatalogs();
			}
			catch (Exception error)
			{
				ThrowError(error);
				result = new CatalogInfo[0];
			}
			return result;
		}

		public virtual SchemaInfo[] GetSchemas(string catalog)
		{
			PostgresConnection connection = GetSession();
			SchemaInfo[] result;
			try
			{
				result = connection.GetSchemas();
			}
			catch (Exception error)
			{
				ThrowError(error);
				result = new SchemaInfo[0];
			}
			return result;
		}

		/// <summary>
		/// A null types array turns every kind on. Each requested type adds one quoted kind code to
		/// the list that the connection receives.
		/// </summary>
		public virtual TableInfo[] GetTables(string catalog, string schema, string table, string[] types)
		{
			PostgresConnection connection = GetSession();
			try
			{
				bool flag = types == null || StringChecks.fP(types, "TABLE", true);
				bool flag2 = types == null || StringChecks.fP(types, "VIEW", true);
				bool flag3 = types == null || StringChecks.fP(types, "MATERIALIZED VIEW", true);
				bool flag4 = types == null || StringChecks.fP(types, MetaQueryBase.N, true);
				bool flag5 = types == null || StringChecks.fP(types, "PARTITION", true);
				// When the connection does not include table types, only TABLE and VIEW count, and
				// the other flags follow them. For types {"VIEW"}: flag is false and flag2 is
				// true, so the foreign and partition flags become false and the materialized flag
				// becomes true.
				if (!session.IncludesTableTypes())
				{
					if (!flag && !flag2)
					{
						return new TableInfo[0];
					}
					flag4 = (flag5 = flag);
					flag3 = flag2;
				}
				ItemList<string> kinds = new ItemList<string>();
				if (flag)
				{
					kinds.Add("'r'");
				}
				if (flag2)
				{
					kinds.Add("'v'");
				}
				if (flag3)
				{
					kinds.Add(DataAccessFactory.isRegistered ? "'v'" : "'m'");
				}
				if (flag4)
				{
					kinds.Add("'f'");
				}
				if (flag5)
				{
					kinds.Add("'p'");
				}
				return connection.GetTables(schema, table, kinds);
			}
			catch (Exception error)
			{
				ThrowError(error);
				return new TableInfo[0];
			}
		}

		public virtual ColumnInfo[] GetColumns(string catalog, string schema, string table, string column)
		{
			PostgresConnection connection = GetSession();
			try
			{
				// Only system-schema names are lowercased, and the table name only when JY is
				// false for it. Other names keep their case.
				if (PostgresConnection.IsSystemSchema(schema) && !StringChecks.JY(table))
				{
					schema = schema.ToLower();
					table = table.ToLower();
				}
				return connection.GetColumns(schema, table);
			}
			catch (Exception error)
			{
				ThrowError(error);
				return new ColumnInfo[0];
			}
		}

		public IndexInfo[] GetIndexes(string catalog, string schema, string table)
		{
			// On this path the index list comes from HashHelper with the data connection, and no
			// session check runs.
			if (DataAccessFactory.isRegistered)
			{
				return HashHelper.i((ConnectionHandle)dataConnection, catalog, schema, table);
			}
			PostgresConnection connection = GetSession();
			try
			{
				if (PostgresConnection.IsSystemSchema(schema))
				{
					schema = schema.ToLower();
				}
				return connection.GetIndexes(schema, table);
			}
			catch (Exception error)
			{
				ThrowError(error);
				return new IndexInfo[0];
			}
		}

		public virtual SpInfo[] GetProcedures(string catalog, string schema, string procedure)
		{
			PostgresConnection connection = GetSession();
			try
			{
				if (PostgresConnection.IsSystemSchema(schema))
				{
					schema = schema.ToLower();
				}
				return connection.GetProcedures(schema, procedure, new KeyValueMap<SpInfo, SpParameterInfo[]>());
			}
			catch (Exception error)
			{
				ThrowError(error);
				return new SpInfo[0];
			}
		}

		public SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure)
		{
			PostgresConnection connection = GetSession();
			try
			{
				if (PostgresConnection.IsSystemSchema(schema))
				{
					schema = schema.ToLower();
				}
				return connection.GetProcedureParameters(schema, procedure);
			}
			catch (Exception error)
			{
				ThrowError(error);
				return new SpParameterInfo[0];
			}
		}

		/// <summary>
		/// PostgreSQL keeps functions and procedures in one catalog (pg_proc), so functions are listed as the
		/// procedures are.
		/// </summary>
		public SpInfo[] GetFunctions(string catalog, string schema, string function)
		{
			return GetProcedures(catalog, schema, function);
		}

		public SpParameterInfo[] GetFunctionParameters(string catalog, string schema, string function)
		{
			return GetProcedureParameters(catalog, schema, function);
		}

		public void SetContextVariable(string variableName, string variableValue)
		{
		}

		public IResultSet GetRelationalCatalogs(string filter)
		{
			IResultSet result = null;
			return result;
		}

		public IResultSet GetRelationalUsers(string filter)
		{
			IResultSet result = null;
			return result;
		}

		public void ChangeCatalog(string catalog)
		{
			PostgresConnection connection = GetSession();
			try
			{
				connection.ChangeDatabase(catalog);
			}
			catch (Exception error)
			{
				ThrowError(error);
			}
		}

		public PrimaryKeyInfo[] GetPrimaryKeys(string catalog, string schema, string table)
		{
			PostgresConnection connection = GetSession();
			try
			{
				return connection.GetPrimaryKeys(schema, table);
			}
			catch (Exception error)
			{
				ThrowError(error);
				return new PrimaryKeyInfo[0];
			}
		}

		public ForeignKeyInfo[] GetForeignKeys(string catalog, string schema, string table, int keyType)
		{
			// Only keyType 1 passes true to the connection, and every other value passes false.
			// Errors here are not rewrapped.
			ForeignKeyInfo[] result = session.GetForeignKeys(schema, table, keyType == 1);
			return result;
		}

		/// <summary>
		/// Returns null for non-procedure statements or when JY holds for the text. On a connection
		/// with batch support and a successful parse, CALL, EXEC and SP forms get a DbCommandBase.
		/// An SP form whose ForText gives null falls through to the text rewrite below.
		/// </summary>
		private DbCommandBase CreateProcedureCommand(SqlParser parser, QueryParameterCollection parameters)
		{
			if (!parser.IsStoredProcedure())
			{
				return null;
			}
			string text = parser.GetOriginal();
			if (StringChecks.JY(text))
			{
				return null;
			}
			// When session.Xf() returns 11 or more, the prefix is CALL; otherwise it is SELECT *
			// FROM. For example, below 11, "EXEC myproc 1" becomes SELECT * FROM followed by
			// myproc 1.
			string text2 = ((session.Xf() >= 11) ? "CALL " : "SELECT * FROM ");
			StatementType statementType = parser.GetStatementType();
			if (session.SupportsBatch() && parser.failedParseException == null)
			{
				DbCommandBase command = null;
				switch (statementType)
				{
				case StatementType.CALL:
					command = DbCommandBase.ForCallStatement(session, parser.GetCallable(), parameters);
					return command;
				case StatementType.EXEC:
					command = DbCommandBase.Create(session, parser.GetExec(), parameters);
					return command;
				case StatementType.SP:
					command = DbCommandBase.ForText(session, text, parameters);
					if (command != null)
					{
						return command;
					}
					break;
				}
			}
			// A CALL statement is rewritten only if its trimmed text itself starts with CALL. In
			// that case, and for EXEC and SP, the keywords are blanked and the prefix is added;
			// every other case throws.
			if (statementType != StatementType.CALL || text.Trim().StartsWith("CALL"))
			{
				switch (statementType)
				{
				case StatementType.EXEC:
				case StatementType.CALL:
				case StatementType.SP:
					text = text.Replace("EXECUTE", " ");
					text = text.Replace("EXEC", " ");
					text = text.Replace("CALL", " ");
					text = text2 + text;
					return new SimpleCommand(session, text);
				}
			}
			throw new Exception("Unsupported syntax for function call. Please use a SELECT statement.");
		}

		/// <summary>
		/// PrepareQuery and ExecuteQuery cast statements to PassThroughQuery, so they work only
		/// with statements created here.
		/// </summary>
		public IDataStatement CreateStatement(SQLQuery query)
		{
			IDataStatement result = new PassThroughQuery(dataConnection, query);
			return result;
		}

		/// <summary>
		/// Builds parameterized SQL, attaches the resulting ProcedureCommand to the
		/// PassThroughQuery as its active reader, and caches the command under the parser. A
		/// procedure command that is not cacheable makes this method return null before anything is
		/// stored.
		/// </summary>
		public PreparedResult PrepareQuery(IDataStatement statement)
		{
			if (TraceLog.isTracing)
			{
				Console.Out.WriteLine(string.Format("PgsqlDataAccess.executeQuery: {0}", statement.GetQuery().GetQuery().GetOriginal()));
			}
			PostgresConnection connection = GetSession();
			try
			{
				PassThroughQuery passThrough = (PassThroughQuery)statement;
				SQLQuery query = passThrough.GetQuery();
				SqlParser parser = query.GetQuery();
				connection.ValidateReadOnly(parser);
				DbCommandBase procedureCommand = CreateProcedureCommand(parser, null);
				if (procedureCommand != null && !procedureCommand.IsCacheable())
				{
					return null;
				}
				// Even when a procedure command supplies the parser, BuildSql keys the
				// parameterizer by the caller's parser.
				SqlParser sqlParser = ((procedureCommand == null) ? parser : procedureCommand.GetParser());
				string sql = BuildSql(parser, sqlParser, true);
				bool flag = sqlParser.GetStatementType() == StatementType.SELECT;
				ProcedureCommand command = new ProcedureCommand(sql, flag, connection, CreateStatementHandle(statement));
				passThrough.SetActiveReader(command);
				preparedCache.StoreForParser(parser, command);
				return new PreparedColumnsResult(passThrough, this);
			}
			catch (Exception error)
			{
				ThrowError(error);
				return null;
			}
		}

		/// <summary>
		/// After one of the steps below has chosen the SQL, the result comes from the first path
		/// that applies: a cached plan for certain behaviours, the bound prepared command, COPY
		/// FROM, or a simple query. Statements that do not produce rows have behaviour forced to 0.
		/// parameters must not be null.
		/// </summary>
		public virtual IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection parameters, int behaviour)
		{
			if (TraceLog.isTracing)
			{
				Console.Out.WriteLine(string.Format("PgsqlDataAccess.executeQuery: {0} (behaviour = {1})", statement.GetQuery().GetQuery().GetOriginal(), behaviour));
			}
			PostgresConnection connection = GetSession();
			try
			{
				PassThroughQuery passThrough = (PassThroughQuery)statement;
				SQLQuery query = passThrough.GetQuery();
				SqlParser parser = query.GetQuery();
				connection.ValidateReadOnly(parser);
				ProcedureCommand command = passThrough.GetActiveReader();
				// A prepared command is looked for only when there are parameters, or when
				// behaviour is 2 and the SELECT declares parameters. The cache is checked first,
				// and PrepareQuery runs only on a miss.
				if (command == null && (parameters.Size() > 0 || (behaviour == 2 && HasQueryParameters(parser))))
				{
					if (preparedCache.ContainsForParser(parser))
					{
						command = preparedCache.GetForParser(parser);
					}
					if (command == null)
					{
						PrepareQuery(passThrough);
						command = passThrough.GetActiveReader();
					}
				}
				string sQL;
				bool flag;
				// Without a command, a scrollable procedure command returns its own fetch result
				// straight away. Otherwise the original text is used, rebuilt without
				// parameterization only if the parse succeeded and passthrough is off.
				if (command == null)
				{
					DbCommandBase procedureCommand = CreateProcedureCommand(parser, parameters);
					SqlParser sqlParser;
					if (procedureCommand != null)
					{
						if (procedureCommand.IsScrollable())
						{
							return procedureCommand.ExecuteFetch(CreateStatementHandle(statement), behaviour);
						}
						sqlParser = procedureCommand.GetParser();
					}
					else
					{
						sqlParser = query.GetQuery();
					}
					flag = sqlParser.GetStatementType() == StatementType.SELECT;
					sQL = sqlParser.GetOriginal();
					if (parser.GetFailedParseException() == null && !session.IsQueryPassthrough())
					{
						sQL = BuildSql(parser, sqlParser, false);
					}
				}
				else
				{
					flag = command.HasOutput();
					sQL = command.i();
				}
				// Runs after the SQL is chosen, so a parameterizer stored during preparation adds
				// its parameters. Validation is skipped when behaviour is 2.
				parameters = ApplyParameterRewrites(parameters, parser, behaviour != 2);
				if (!flag)
				{
					behaviour = 0;
				}
				// The cached-plan path returns before EnsureTransaction and bypasses the prepared
				// command.
				if (FetchOptions.n(behaviour) || FetchOptions.j(behaviour))
				{
					CachedPlan cachedPlan = (CachedPlan)ValueCache.Instance.GetValue(ValueCache.CacheKey.pF);
					if (cachedPlan != null)
					{
						return cachedPlan.J(connection, CreateStatementHandle(statement), parameters, behaviour);
					}
				}
				connection.EnsureTransaction(sQL);
				if (command != null)
				{
					// After binding, the prepared command itself is returned as the result set.
					command.Bind(parameters, behaviour, true);
					return command;
				}
				if (parser.GetStatementType() == StatementType.COPYFROM)
				{
					return connection.ExecuteCopyFrom(CreateStatementHandle(statement));
				}
				if (TraceLog.isTracing)
				{
					Console.Out.WriteLine("Simple query. Params count = " + ((parameters == null) ? 0 : parameters.Size()));
				}
				IResultSet result = connection.CreateStatement((IQueryExecutor)connection, CreateStatementHandle(statement), sQL, parameters, behaviour, true);
				return result;
			}
			catch (Exception error)
			{
				ThrowError(error);
				return null;
			}
		}

		/// <summary>
		/// Uses the open session when there is one. Otherwise it creates a temporary KindRelated
		/// connection, which finally disconnects while leaving an open session untouched. An empty
		/// version result throws.
		/// </summary>
		public void TestConnection()
		{
			PostgresConnection connection = null;
			if (session != null)
			{
				connection = session;
			}
			try
			{
				if (connection == null)
				{
					connection = new PostgresConnection(dataConnection.GetLogger(), dataConnection, PostgresConnection.KindRelated);
					connection.ResetState();
				}
				IResultSet iResultSet = connection.ExecuteQuery(connection.GetVersionQuery());
				if (!iResultSet.Next())
				{
					throw new Exception("Test connection failed.");
				}
				string text = Convert.ToString(iResultSet.GetValue(0, 16));
				// When JY holds for the version text, the failure message is logged rather than
				// thrown.
				connection.LogMessage("'{0}'", 1, new object[] { StringChecks.JY(text) ? "Test connection failed." : (text + ": Connection tested successfully.") });
			}
			finally
			{
				if (connection != null && session == null)
				{
					connection.Disconnect(true);
				}
			}
		}

		/// <summary>
		/// A second call throws unless the testmode_ignoreopenedconnection property is set, in
		/// which case the existing session is kept. session is assigned only after ResetState
		/// returns, so a failed open leaves it null. Only PgsqlException is rewrapped here.
		/// </summary>
		public void Connect()
		{
			bool flag = false;
			try
			{
				Monitor.Enter(syncRoot, ref flag);
				if (session != null)
				{
					if (dataConnection.GetConnectionProperty("testmode_ignoreopenedconnection") == null)
					{
						throw new PgsqlException("PgsqlDataAccess", "The connection is already open.");
					}
				}
				else
				{
					try
					{
						PostgresConnection connection = new PostgresConnection(dataConnection.GetLogger(), dataConnection, PostgresConnection.KindPrimary);
						connection.ResetState();
						session = connection;
					}
					catch (PgsqlException error)
					{
						ThrowError(error);
					}
				}
			}
			finally
			{
				if (flag)
				{
					Monitor.Exit(syncRoot);
				}
			}
		}

		public void Disconnect()
		{
			bool flag = false;
			try
			{
				Monitor.Enter(syncRoot, ref flag);
				PostgresConnection connection = session;
				try
				{
					if (connection != null)
					{
						connection.Disconnect(true);
					}
				}
				catch (Exception error)
				{
					ThrowError(error);
				}
				finally
				{
					// Cleared even when the connection's Disconnect throws, so the object counts
					// as closed and the rewrapped error still reaches the caller.
					session = null;
				}
			}
			finally
			{
				if (flag)
				{
					Monitor.Exit(syncRoot);
				}
			}
		}

		public void Reset()
		{
			CancelAndClear(null);
		}

		/// <summary>
		/// Cancels through the open session, passing statementId (null from Reset), then empties
		/// both per-parser caches, so later statements are prepared again. If the cancel throws,
		/// the caches are left as they were.
		/// </summary>
		private void CancelAndClear(string statementId)
		{
			bool flag = false;
			try
			{
				Monitor.Enter(syncRoot, ref flag);
				try
				{
					if (session != null)
					{
						session.CancelCurrentStatement(statementId);
					}
					preparedCache.Clear();
					parameterizers.Clear();
				}
				catch (Exception error)
				{
					ThrowError(error);
				}
			}
			finally
			{
				if (flag)
				{
					Monitor.Exit(syncRoot);
				}
			}
		}

		public IDataAccess GetNext()
		{
			IDataAccess result = null;
			return result;
		}

		public void CancelQuery(IDataStatement statement)
		{
			CancelAndClear(statement.GetUserStatementId());
		}

		public virtual void AddBatch(IDataStatement statement, SqlParser parser)
		{
			AddBatch(statement, parser, null);
		}

		/// <summary>
		/// Adds an INSERT, UPDATE or DELETE to the first batch whose Matches accepts the parser, or
		/// to a new batch of that kind. Other statement types return without being counted. A parse
		/// failure is thrown before anything is recorded.
		/// </summary>
		public virtual void AddBatch(IDataStatement statement, SqlParser parser, QueryParameterCollection parameters)
		{
			if (parser.failedParseException != null)
			{
				throw parser.failedParseException;
			}
			session.ValidateReadOnly(parser);
			if (batches == null)
			{
				batches = new ItemList<StatementBatchBase>();
			}
			StatementBatchBase batch = null;
			SequenceEnumerator<StatementBatchBase> enumerator = batches.m();
			try
			{
				while (enumerator.MoveNext())
				{
					StatementBatchBase current = enumerator.Current;
					if (current.Matches(parser))
					{
						batch = current;
						break;
					}
				}
			}
			finally
			{
				if (enumerator != null)
				{
					((IDisposable)enumerator).Dispose();
				}
			}
			StatementType statementType = parser.GetStatementType();
			// A non-INSERT statement with parameters and no parameterizer yet goes through
			// PrepareQuery first, so the steps below can find a parameterizer and a cached command
			// for it.
			if (!parameterizers.ContainsForParser(parser) && parameters != null && parameters.Size() > 0 && statementType != StatementType.INSERT)
			{
				PrepareQuery(CreateStatement(new SQLQuery(parser, 1)));
			}
			// The stored parameterizer both validates the caller's parameters and rebuilds them
			// into the list the batch receives.
			if (parameterizers.ContainsForParser(parser))
			{
				ConstantParameterizer parameterizer = parameterizers.GetForParser(parser);
				parameterizer.ValidateParameters(parameters, true);
				parameters = parameterizer.BuildParameters(parameters, true);
			}
			ProcedureCommand command = null;
			if (preparedCache.ContainsForParser(parser))
			{
				command = preparedCache.GetForParser(parser);
			}
			SqlStatement sqlStatement = null;
			switch (statementType)
			{
			case StatementType.INSERT:
				if (batch == null)
				{
					batch = session.CreateBulkCommand(CreateContext(parser));
					batches.Add(batch);
				}
				sqlStatement = parser.GetInsert();
				break;
			case StatementType.UPDATE:
				if (batch == null)
				{
					batch = new UpdateBatchItem(CreateContext(parser), command);
					batches.Add(batch);
				}
				sqlStatement = parser.GetUpdate();
				break;
			case StatementType.DELETE:
				if (batch == null)
				{
					batch = DeleteBatchItem.B(CreateContext(parser), command);
					batches.Add(batch);
				}
				sqlStatement = parser.GetDelete();
				break;
			default:
				return;
			}
			// batch is non-null here, because each handled case either found a matching batch or
			// created and appended one.
			batch.AddBatch(sqlStatement, parameters);
			batchCount++;
		}

		/// <summary>
		/// Also empties both per-parser caches, so statements prepared outside batching must be
		/// prepared again.
		/// </summary>
		public void ClearBatch()
		{
			if (batches != null)
			{
				batches.Clear();
			}
			parameterizers.Clear();
			preparedCache.Clear();
			batchCount = 0;
		}

		/// <summary>
		/// Runs the batches in insertion order after EnsureTransaction and copies each statement's
		/// code into one flat array. With batch sizes 2 and 3, the first batch fills slots 0 and 1
		/// and the second fills slots 2 to 4. batches and batchCount are kept afterwards until
		/// ClearBatch resets them.
		/// </summary>
		public virtual int[] ExecuteBatch()
		{
			PostgresConnection connection = GetSession();
			if (batches == null)
			{
				return new int[0];
			}
			connection.EnsureTransaction(null);
			int num = 0;
			int[] array = new int[batchCount];
			SequenceEnumerator<StatementBatchBase> enumerator = batches.m();
			try
			{
				while (enumerator.MoveNext())
				{
					StatementBatchBase current = enumerator.Current;
					current.Execute2(connection);
					int num2 = current.BatchCount();
					for (int i = 0; i < num2; i++)
					{
						array[num + i] = current.GetErrorCode(i);
					}
					num += num2;
				}
				return array;
			}
			finally
			{
				if (enumerator != null)
				{
					((IDisposable)enumerator).Dispose();
				}
			}
		}

		/// <summary>
		/// Walks the batches, subtracting each one's count from the index. With sizes 2 and 3,
		/// index 3 becomes 3 - 2 = 1 and returns entry 1 of the second batch. An out-of-range index
		/// or an empty batch list gives 0.
		/// </summary>
		public int GetBatchAffectedRows(int index)
		{
			if (batches == null)
			{
				return 0;
			}
			if (index > -1 && index < batchCount)
			{
				int num = 0;
				int num2 = index;
				while (num < batches.Ge())
				{
					StatementBatchBase batch = batches.qG(num);
					if (num2 < batch.BatchCount())
					{
						return batch.GetErrorCode(num2);
					}
					num2 -= batch.BatchCount();
					num++;
				}
			}
			return 0;
		}

		/// <summary>
		/// Uses the same flat-index walk as GetBatchAffectedRows. Returns null for an index outside
		/// 0 to batchCount - 1.
		/// </summary>
		public Exception GetBatchError(int index)
		{
			if (batches == null || index <= -1 || index >= batchCount)
			{
				return null;
			}
			int num = 0;
			int num2 = index;
			while (num < batches.Ge())
			{
				if (num2 < batches.qG(num).BatchCount())
				{
					return batches.qG(num).GetError(num2);
				}
				num2 -= batches.qG(num).BatchCount();
				num++;
			}
			return null;
		}

		public int GetBatchCount()
		{
			int result = batchCount;
			return result;
		}

		/// <summary>
		/// No server connection exists until Connect runs.
		/// </summary>
		public PgsqlDataAccess(IDataConnection connection)
		{
			dataConnection = connection;
		}
	}
}
