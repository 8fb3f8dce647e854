/*
 * Runs one SQL request against Couchbase: Execute reads connection settings into a
 * ProcedureOptions, then either resumes an open cursor, sends the statement text unchanged, or
 * translates it through PrepareExecution. PrepareExecution gathers table metadata into a
 * SchemaCache and picks the analytics builder or the N1QL builder; both end in TranslateQuery,
 * which writes the query text and column-order keys into Settings. Translation leaves warnings,
 * key columns and a child-row count in fields that GetOutputRows and WriteDmlResults read
 * afterwards. Insert, upsert, update and delete statements run at once and report result rows,
 * while other statements open a cursor and fetch the first page. The parser field must be set by
 * Execute before any of the preparation methods run.
 */
using System;
using EvdeFen.Sql;
namespace Couchbase.Provider
{
	internal class CouchbaseStatementExecutor : CouchbaseContext, IResultHandler
	{
		/// <summary>
		/// Set from the request's "query" entry at the start of Execute; the preparation methods
		/// and WriteDmlResults read its insert, upsert, update and delete parts.
		/// </summary>
		private SqlParser parser;
		/// <summary>
		/// Assigned only when a row source with rows was bound to a DML write; while it stays null,
		/// WriteDmlResults reports from the returned document ids alone.
		/// </summary>
		private ItemList<string> keyColumns;
		/// <summary>
		/// A value of -1 makes WriteDmlResults report one row per key; any other value is written
		/// as the count in the single CREATED row.
		/// </summary>
		private int childRowCount;
		/// <summary>
		/// Replaced in the finally block of TranslateQuery, so it holds the builder's warnings even
		/// when the last build threw.
		/// </summary>
		private ItemList<object> warnings;
		/// <summary>
		/// Taken from the connection in Execute; TranslateQuery checks it for null before logging.
		/// </summary>
		private ILogger logger;
		/// <summary>
		/// Returns the warnings list itself, so it is null until TranslateQuery has run once.
		/// </summary>
		public ItemList<object> GetOutputRows()
		{
			ItemList<object> result = this.warnings;
			return result;
		}
		public string GetSchemaName()
		{
			string result = "";
			return result;
		}
		/// <summary>
		/// Used when the statement is sent unchanged: the parser's original text goes under
		/// "query", and typeDetection becomes the literal string "true" or "false".
		/// </summary>
		private void PreparePassThrough(bool typeDetection)
		{
			this.Settings.Rf("query", this.parser.GetOriginal());
			this.Settings.Rf("mode", "data,schema");
			this.Settings.Rf("typedetection", typeDetection ? "true" : "false");
			// Unlike PrepareQuery, this path never consults GetTransaction and only adds the
			// transaction defaults.
			TransactionManager.AddTransactionDefaults(this.Settings);
		}
		/// <summary>
		/// Builds the output query and, when IsOptional holds, writes it and the column-order keys
		/// into Settings. With IsOptional false, build failures are swallowed and outputQuery stays
		/// null; Execute always sets IsOptional to true.
		/// </summary>
		private void TranslateQuery(ProcedureOptions options, SqlBuilder automaton, CouchbaseQueryBuilder builder)
		{
			SqlStatement sqlStatement = options.Statement;
			// Only query statements are rewritten; a DML statement is built as parsed.
			bool flag = sqlStatement is SqlQueryStatement && options.IsOptional;
			if (flag)
			{
				sqlStatement = QueryRewriter.Rewrite((SqlQueryStatement)sqlStatement);
			}
			builder.SetEnhancedSql(options.IsSealed);
			// Warnings are collected only when IsOptional is false.
			builder.SetCollectWarnings(!options.IsOptional);
			builder.SetUseCollectionPaths(options.IsCaseSensitive);
			string outputQuery = null;
			try
			{
				automaton.SetStatement(sqlStatement);
				outputQuery = automaton.Build();
			}
			catch (CouchbaseException)
			{
				// A CouchbaseException passes through unchanged, while any other exception is
				// wrapped with the formatted cause in the branch below.
				flag = options.IsOptional;
				if (flag)
				{
					throw;
				}
			}
			catch (Exception ex)
			{
				flag = options.IsOptional;
				if (flag)
				{
					throw new CouchbaseException("Couchbase", "Could not build input query: " + StringUtils.mp(ex), ex);
				}
			}
			finally
			{
				// Runs whether or not the build threw, so GetOutputRows always sees the warnings
				// of this translation.
				this.warnings = builder.GetWarnings();
			}
			flag = options.IsOptional;
			if (flag)
			{
				flag = this.logger != null;
				if (flag)
				{
					this.logger.Log(2, "[Couchbase] ", "Finished translating input query into Couchbase syntax.");
					this.logger.Log(2, "[Couchbase] ", "Normalized input query: [{0}].", new string[]
					{
						sqlStatement.ToString()
					});
					this.logger.Log(2, "[Couchbase] ", "Output query: [{0}].", new string[]
					{
						outputQuery
					});
				}
				this.Settings.Rf("query", outputQuery);
				this.Settings.Rf("mode", "data,schema");
				this.Settings.Rf("typedetection", options.IsRequired ? "true" : "false");
				// MaxLength comes from MaxColumnNameSize with a default of -1, so an unset value
				// is sent as the string "-1".
				this.Settings.Rf("truncatecolumnnames", options.MaxLength + "");
				// IsNullable is derived in Execute from the request's behavior value.
				this.Settings.Rf("schemaonly", options.IsNullable ? "true" : "false");
				// Only join queries set this key; other queries leave any existing value as it is.
				flag = sqlStatement.IsJoinQuery();
				if (flag)
				{
					this.Settings.Rf("usejoinindexes", "true");
				}
				// Each column's position num is the index for all three keys, so the lists stay
				// aligned. Example: column 0 with W set and column 1 with W null gives tableorder
				// at 0 only, but columnorder and typeoverride at 0 and 1.
				ItemList<ColumnEntry> columns = builder.GetColumns2();
				int num = 0;
				while (true)
				{
					flag = num >= columns.Rl();
					if (flag)
					{
						break;
					}
					ColumnEntry entry = columns.TK(num);
					flag = entry.W != null;
					if (flag)
					{
						this.Settings.EH("tableorder", entry.W, num);
					}
					this.Settings.EH("columnorder", entry.v, num);
					this.Settings.EH("typeoverride", entry.Y + "", num);
					num++;
				}
				string text = builder.GetLastAlias();
				flag = !StringUtils.Oj(text);
				if (flag)
				{
					this.Settings.Rf("documentattribute", text);
				}
			}
		}
		/// <summary>
		/// Analytics path: no DML writer and no row source are involved, and only the transaction
		/// defaults are added, never an active transaction.
		/// </summary>
		private void PrepareAnalyticsQuery(ProcedureOptions options, KeyedDictionary<string, TableInfo2> tables, SchemaCache schemaCache)
		{
			SqlBuilder sqlBuilder = new global::CouchbaseQueryBuilder();
			CouchbaseSqlBuilder sqlBuilderCore = new CouchbaseSqlBuilder(sqlBuilder, tables, schemaCache);
			// Builder and core reference each other; both links must exist before TranslateQuery
			// calls Build.
			sqlBuilder.SetBuilderCore(sqlBuilderCore);
			sqlBuilderCore.SetPathSeparator(options.Label);
			sqlBuilderCore.SetFieldSeparator(options.Prefix);
			sqlBuilderCore.SetDocumentMarker(options.Source);
			sqlBuilderCore.SetConvertBooleans(options.IsDefault);
			sqlBuilderCore.SetConvertTimestamps(options.IsValidated);
			sqlBuilderCore.SetConvertNumbers(options.IsReadOnly);
			sqlBuilderCore.SetConvertStrings(options.IsCached);
			this.TranslateQuery(options, sqlBuilder, sqlBuilderCore);
			bool flag = options.IsOptional;
			if (flag)
			{
				TransactionManager.AddTransactionDefaults(this.Settings);
			}
		}
		/// <summary>
		/// Chooses a DML writer or a select builder from the parser's statement parts; the unused
		/// one stays null, so each later branch tests isDml again before touching it.
		/// </summary>
		private void PrepareQuery(ProcedureOptions options, KeyedDictionary<string, TableInfo2> tables, SchemaCache schemaCache, IRowSource rowSource)
		{
			SqlBuilder sqlBuilder = new N1qlSqlBuilder();
			bool isDml = false;
			N1qlSelectBuilder selectBuilder = null;
			N1qlDmlWriter dmlWriter = null;
			if (this.parser != null)
			{
				// With no parser, the statement is always treated as a select.
				isDml = (this.parser.GetInsert() != null || this.parser.GetUpsert() != null || this.parser.GetUpdate() != null || this.parser.GetDelete() != null);
			}
			if (isDml)
			{
				dmlWriter = new N1qlDmlWriter(sqlBuilder, tables, schemaCache);
				sqlBuilder.SetBuilderCore(dmlWriter);
			}
			else
			{
				selectBuilder = new N1qlSelectBuilder(sqlBuilder, tables, schemaCache);
				sqlBuilder.SetBuilderCore(selectBuilder);
			}
			SqlXsertStatement sqlXsertStatement = null;
			SqlDeleteStatement sqlDeleteStatement = null;
			bool flag = (options.IsOptional && isDml);
			if (flag)
			{
				// Insert wins over upsert; update is not considered here, so an update never gets
				// a row source bound.
				sqlXsertStatement = ((this.parser.GetInsert() != null) ? this.parser.GetInsert() : this.parser.GetUpsert());
				sqlDeleteStatement = this.parser.GetDelete();
			}
			// Binding happens only when PrepareExecution found a temp-table row source for an
			// insert/upsert select or a delete select.
			flag = (isDml && rowSource != null && (sqlXsertStatement != null || sqlDeleteStatement != null));
			if (flag)
			{
				ChildTableSpec childTableSpec = null;
				flag = (sqlXsertStatement != null);
				if (flag)
				{
					SqlTable table = sqlXsertStatement.GetTable();
					// The loop below fills one slot of the spec per target column, at the same
					// index as the statement's column list.
					childTableSpec = new ChildTableSpec(rowSource, sqlXsertStatement.GetSelect().GetColumns(), sqlXsertStatement.GetColumns(), null, null, true);
					bool useTableColumns = false;
					TableInfo2 tableInfo = tables.L(table.GetName().ToLower());
					SqlCollection<SqlColumn> columns = sqlXsertStatement.GetColumns();
					// An insert that names no columns gets every table column appended in table
					// order, and each slot then takes the table's metadata by position. Example: a
					// table with three columns fills slots 0, 1 and 2.
					flag = (columns.Size() == 0);
					if (flag)
					{
						useTableColumns = true;
						for (int i = 0; i < tableInfo.w(); i++)
						{
							columns.Add(new SqlGeneralColumn(table, tableInfo.c(i)));
						}
					}
					for (int i = 0; i < columns.Size(); i++)
					{
						flag = useTableColumns;
						if (flag)
						{
							childTableSpec.u[i] = tableInfo.g(i);
						}
						else
						{
							try
							{
								// A named column is looked up by name; if that lookup throws, the
								// slot is built as a document column from the table, the name and
								// the PeriodsSeparator value.
								childTableSpec.u[i] = tableInfo.m(columns.Get(i).GetColumnName());
							}
							catch (Exception)
							{
								childTableSpec.u[i] = CouchbaseQueryBuilder.BuildDocumentColumnInfo(table, columns.Get(i).GetColumnName(), options.Label);
							}
						}
					}
				}
				else
				{
					flag = (sqlDeleteStatement != null);
					if (flag)
					{
						// A delete uses its select's columns both as source and target and also
						// passes the target table and the connection.
						childTableSpec = new ChildTableSpec(rowSource, sqlDeleteStatement.GetSelect().GetColumns(), sqlDeleteStatement.GetSelect().GetColumns(), sqlDeleteStatement.GetTable(), this.Connection, true);
					}
				}
				// Bindings and the column spec are set before TranslateQuery, so Build already
				// sees them.
				dmlWriter.SetBindings(rowSource);
				dmlWriter.SetInsertColumns(childTableSpec);
			}
			if (isDml)
			{
				// IsDeprecated and IsVisible come from the insert and update null-value settings,
				// both defaulting to true.
				dmlWriter.SetAllowNulls(options.IsDeprecated);
				dmlWriter.SetConvertTimestamps(options.IsVisible);
				dmlWriter.SetPathSeparator(options.Label);
				dmlWriter.SetFieldSeparator(options.Prefix);
				dmlWriter.SetDocumentMarker(options.Source);
				dmlWriter.SetConvertBooleans(options.IsDefault);
				((CouchbaseQueryBuilder)dmlWriter).SetConvertTimestamps(options.IsValidated);
				dmlWriter.SetConvertNumbers(options.IsReadOnly);
				dmlWriter.SetConvertStrings(options.IsCached);
				dmlWriter.F(options.IsEnabled);
				this.TranslateQuery(options, sqlBuilder, dmlWriter);
			}
			else
			{
				selectBuilder.SetPathSeparator(options.Label);
				selectBuilder.SetFieldSeparator(options.Prefix);
				selectBuilder.SetDocumentMarker(options.Source);
				selectBuilder.SetConvertBooleans(options.IsDefault);
				selectBuilder.SetConvertTimestamps(options.IsValidated);
				selectBuilder.SetConvertNumbers(options.IsReadOnly);
				selectBuilder.SetConvertStrings(options.IsCached);
				selectBuilder.SetEnhancedSql2(options.IsEnabled);
				this.TranslateQuery(options, sqlBuilder, selectBuilder);
			}
			// Keys and count are read only after translation and only when rowSource.xR() is
			// positive; otherwise the fields keep whatever they held before.
			flag = (isDml && rowSource != null && rowSource.xR() > 0);
			if (flag)
			{
				this.keyColumns = dmlWriter.GetKeyColumns();
				this.childRowCount = dmlWriter.GetWarnings();
			}
			// An active transaction is applied to the context and Settings; without one, only the
			// defaults are added.
			flag = options.IsOptional;
			if (flag)
			{
				TransactionManager transaction = this.GetTransaction();
				flag = (transaction != null);
				if (flag)
				{
					transaction.ApplyTransaction(this.Context, this.Settings);
				}
				else
				{
					TransactionManager.AddTransactionDefaults(this.Settings);
				}
			}
		}
		/// <summary>
		/// Returns the statement's resolved table for the name, or else searches nested query
		/// tables among the FROM tables and joins, following nested-join chains and recursing into
		/// each subquery. Only select statements are descended into; it returns null when nothing
		/// matches.
		/// </summary>
		private SqlTable FindTable(string tableName, SqlStatement statement)
		{
			SqlTable result = statement.GetResolvedTable(tableName);
			bool flag = result != null;
			if (flag)
			{
				return result;
			}
			flag = (statement is SqlSelectStatement);
			if (flag)
			{
				SqlSelectStatement sqlSelectStatement = (SqlSelectStatement)statement;
				using (SqlCollectionEnum<SqlTable> enumerator = sqlSelectStatement.GetTables().GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						SqlTable sqlTable = enumerator.Current;
						flag = sqlTable.IsNestedQueryTable();
						if (flag)
						{
							result = this.FindTable(tableName, sqlTable.GetQuery());
							flag = (result != null);
							if (flag)
							{
								return result;
							}
						}
						// Walks the chain of nested joins until it reaches a nested query table,
						// which is searched recursively.
						SqlTable sqlTable3 = sqlTable;
						while (sqlTable3.IsNestedJoinTable())
						{
							SqlTable nestedJoin = sqlTable3.GetNestedJoin();
							flag = nestedJoin.IsNestedQueryTable();
							if (flag)
							{
								result = this.FindTable(tableName, nestedJoin.GetQuery());
								flag = (result != null);
								if (flag)
								{
									return result;
								}
								break;
							}
							sqlTable3 = nestedJoin;
						}
					}
				}
				using (SqlCollectionEnum<SqlJoin> enumerator2 = sqlSelectStatement.GetJoins().GetEnumerator())
				{
					while (enumerator2.MoveNext())
					{
						SqlJoin current = enumerator2.Current;
						SqlTable sqlTable = current.GetTable();
						flag = sqlTable.IsNestedQueryTable();
						if (flag)
						{
							result = this.FindTable(tableName, sqlTable.GetQuery());
							flag = (result != null);
							if (flag)
							{
								return result;
							}
							break;
						}
						SqlTable sqlTable3 = sqlTable;
						while (sqlTable3.IsNestedJoinTable())
						{
							SqlTable nestedJoin = sqlTable3.GetNestedJoin();
							flag = nestedJoin.IsNestedQueryTable();
							if (flag)
							{
								result = this.FindTable(tableName, nestedJoin.GetQuery());
								flag = (result != null);
								if (flag)
								{
									return result;
								}
								break;
							}
							sqlTable3 = nestedJoin;
						}
					}
				}
			}
			// A null result still lets PrepareExecution load the schema for this name.
			return null;
		}
		/// <summary>
		/// Loads schemas for every table the statement uses, finds a temp-table row source if there
		/// is one, then prepares the analytics or N1QL query. Returns true when an insert/upsert or
		/// a delete carries a select, which makes Execute report through WriteDmlResults.
		/// </summary>
		internal bool PrepareExecution(ProcedureOptions options)
		{
			KeyedDictionary<string, TableInfo2> tables = null;
			SchemaCache schemaCache = null;
			IRowSource rowSource = null;
			SqlXsertStatement sqlXsertStatement = null;
			SqlDeleteStatement sqlDeleteStatement = null;
			bool flag = false;
			bool flag2 = false;
			SqlQueryStatement sqlQueryStatement = null;
			SqlQueryStatement sqlQueryStatement2 = null;
			bool flag3 = options.IsOptional;
			if (flag3)
			{
				sqlXsertStatement = ((this.parser.GetInsert() != null) ? this.parser.GetInsert() : this.parser.GetUpsert());
				flag = (sqlXsertStatement != null && sqlXsertStatement.GetSelect() != null);
				sqlQueryStatement = (flag ? sqlXsertStatement.GetSelect() : null);
				sqlDeleteStatement = this.parser.GetDelete();
				flag2 = (sqlDeleteStatement != null && sqlDeleteStatement.GetSelect() != null);
				sqlQueryStatement2 = (flag2 ? sqlDeleteStatement.GetSelect() : null);
			}
			try
			{
				tables = options.ParserState.EO(options.Statement);
				// The select's own tables are merged in only when its source is not a temp table.
				flag3 = (sqlQueryStatement != null && sqlQueryStatement.GetTable() != null && !SqlUtilities.IsTempTable(sqlQueryStatement.GetTable().GetName()));
				if (flag3)
				{
					KeyedDictionary<string, TableInfo2> selectTables = options.ParserState.EO(sqlQueryStatement);
					KeyIterator enumerator = selectTables.V();
					while (enumerator.Ml())
					{
						string text = (string)enumerator.MW();
						tables.L(text, selectTables.L(text));
					}
				}
				// The cache is told whether the service is Analytics, and nested names are used
				// only when the Dataverse setting parsed to a non-null list.
				schemaCache = new SchemaCache(StringUtils.nY(options.RawText, "Analytics"), this.logger);
				schemaCache.SetAliasSeparator(options.Suffix);
				schemaCache.SetIdentifierSeparator(options.Prefix);
				schemaCache.SetSegmentSeparator(options.Source);
				schemaCache.SetUseNestedNames(!(options.Choices == null));
				schemaCache.SetSchemaNames(options.Choices);
				KeyIterator tableEnumerator = tables.V();
				while (tableEnumerator.Ml())
				{
					string text2 = (string)tableEnumerator.MW();
					// Temp tables, cache tables, table-valued functions and tables with generated
					// names are skipped. Names are compared upper-cased, so "nested_query_1" also
					// matches; any name FindTable cannot locate is still loaded.
					flag3 = (SqlUtilities.IsTempTable(text2) || SqlUtilities.IsCacheTable(text2));
					if (!flag3)
					{
						SqlTable sqlTable = this.FindTable(text2, options.Statement);
						flag3 = (sqlTable != null);
						if (flag3)
						{
							flag3 = (sqlTable.GetTableValueFunction() != null);
							if (flag3)
							{
								continue;
							}
							string text3 = sqlTable.GetName().ToUpper();
							flag3 = (text3.StartsWith("NESTED_QUERY") || text3.StartsWith("NESTED_JOIN") || text3.StartsWith("VALUES_DERIVED_TABLE"));
							if (flag3)
							{
								continue;
							}
						}
						schemaCache.LoadTablesFromPath(options.ParserState, text2);
					}
				}
			}
			catch (Exception ex)
			{
				// Any failure while collecting tables or loading schemas surfaces as a single
				// CouchbaseException carrying the formatted cause.
				throw new CouchbaseException("Couchbase", "Could not retrieve schemas from query: " + StringUtils.mp(ex), ex);
			}
			// The insert's select is preferred over the delete's, and a row source is sought only
			// when that select reads a temp table.
			flag3 = (options.IsOptional && (sqlQueryStatement != null || sqlQueryStatement2 != null));
			if (flag3)
			{
				ResultTarget resultTarget = options.ParserState.Eu();
				SqlTable sqlTable2 = null;
				flag3 = (sqlQueryStatement != null);
				if (flag3)
				{
					sqlTable2 = sqlQueryStatement.GetTable();
				}
				else
				{
					flag3 = (sqlQueryStatement2 != null);
					if (flag3)
					{
						sqlTable2 = sqlQueryStatement2.GetTable();
					}
				}
				flag3 = (sqlTable2 != null && SqlUtilities.IsTempTable(sqlTable2.GetName()));
				if (flag3)
				{
					try
					{
						// If this throws, rowSource stays null and PrepareQuery skips the
						// row-binding branch.
						rowSource = resultTarget.B(sqlTable2);
					}
					catch (Exception)
					{
					}
				}
			}
			// Only the "analytics" service uses the analytics builder; every other value takes the
			// N1QL path.
			flag3 = StringUtils.nY(options.RawText, "analytics");
			if (flag3)
			{
				this.PrepareAnalyticsQuery(options, tables, schemaCache);
			}
			else
			{
				this.PrepareQuery(options, tables, schemaCache, rowSource);
			}
			return flag || flag2;
		}
		/// <summary>
		/// Non-DML or pass-through requests first try to resume a stored cursor; otherwise the
		/// statement is prepared and then either run once as a write or opened as a cursor.
		/// </summary>
		public void Execute(QueryConnection request)
		{
			this.Initialize(request);
			bool queryPassThrough = ((IDataStatement)request.QA("statement")).GetQueryPassThrough();
			this.parser = (SqlParser)request.QA("query");
			int behavior = (int)request.QA("behavior");
			ProcedureOptions options = new ProcedureOptions();
			options.IsOptional = true;
			options.IsRequired = !StringUtils.nY(this.Settings.MI("TypeDetectionScheme"), "none");
			options.ParserState = (NativeConnection)request.QA("connection");
			options.Statement = this.parser.GetStatement();
			options.RawText = this.Settings.MI("CouchbaseService");
			options.Choices = CouchbaseContext.ParseDataverse(this.Settings.MI("Dataverse"));
			options.Label = this.Settings.MI("PeriodsSeparator");
			options.Prefix = this.Settings.MI("ChildSeparator");
			options.Suffix = this.Settings.MI("FlavorSeparator");
			options.Source = this.Settings.MI("DataverseSeparator");
			// These four flags need exactly "true"; a value such as "True" gives false, because
			// string.Equals compares case-sensitively.
			options.IsDefault = this.Settings.MI(CouchbaseContext.StrictCompareBooleanSetting).Equals("true");
			options.IsValidated = this.Settings.MI(CouchbaseContext.StrictCompareDateSetting).Equals("true");
			options.IsReadOnly = this.Settings.MI(CouchbaseContext.StrictCompareNumberSetting).Equals("true");
			options.IsCached = this.Settings.MI(CouchbaseContext.StrictCompareStringSetting).Equals("true");
			options.IsDeprecated = StringUtils.nR(this.Settings.MI(CouchbaseContext.InsertNullValuesSetting), true);
			options.IsVisible = StringUtils.nR(this.Settings.MI(CouchbaseContext.UpdateNullValuesSetting), true);
			options.IsEnabled = StringUtils.nR(this.Settings.MI("ExposeTTL"), false);
			options.IsSealed = StringUtils.nR(this.Settings.MI("FlexibleSchemas"), false);
			options.IsNullable = ModeConverter.F(behavior);
			options.MaxLength = StringUtils.ns(this.Settings.MI("MaxColumnNameSize"), -1);
			options.IsCaseSensitive = StringUtils.nR(this.Settings.MI("NewChildJoinsMode"), false);
			options.IsMultiline = this.ServerSupportsCollections;
			this.logger = options.ParserState.GetLogger();
			bool flag = false;
			StatementType statementType = this.parser.GetStatementType();
			// A DML statement in pass-through mode is not treated as a write here and goes down
			// the cursor path.
			bool flag2 = !queryPassThrough && (statementType == StatementType.INSERT || statementType == StatementType.UPSERT || statementType == StatementType.UPDATE || statementType == StatementType.DELETE);
			bool flag3 = !flag2;
			if (flag3)
			{
				this.LoadState();
				flag3 = (this.Cursor != null);
				if (flag3)
				{
					// The next page number comes from the context's "rows@next" entry, defaulting
					// to 0; the method returns here without preparing the statement again.
					int num = StringUtils.ns(this.Context.Qu("rows@next"), 0);
					flag3 = this.Cursor.MP();
					if (flag3)
					{
						this.FetchPage(num);
					}
					else
					{
						this.CloseCursor();
					}
					return;
				}
			}
			// Pass-through skips PrepareExecution, so flag stays false and results are never
			// reported through WriteDmlResults.
			flag3 = queryPassThrough;
			if (flag3)
			{
				this.PreparePassThrough(options.IsRequired);
			}
			else
			{
				flag = this.PrepareExecution(options);
			}
			ResultCollector collector = new ResultCollector();
			flag3 = flag2;
			if (flag3)
			{
				QueryOptions[] array = null;
				CouchbaseException ex = null;
				try
				{
					// The exception is held rather than thrown, so returned document ids can still
					// be gathered and WriteDmlResults can report the failure.
					array = request.Tv(collector, this.Settings);
				}
				catch (CouchbaseException ex2)
				{
					ex = ex2;
				}
				// The document id column name depends on the PeriodsSeparator value.
				string text = CouchbaseContext.DocumentIdColumn(options.Label);
				KeyedDictionary<string, string> insertedKeys = new KeyedDictionary<string, string>();
				bool flag4 = array != null;
				int num2 = 0;
				flag3 = flag4;
				if (flag3)
				{
					QueryOptions[] array2 = array;
					for (int i = 0; i < array2.Length; i++)
					{
						QueryOptions resultRow = array2[i];
						// Rows that pass both checks, on "@isschema" and on the child-table key,
						// are taken as written documents: their id goes into insertedKeys and num2
						// counts them.
						flag3 = StringUtils.Oj(resultRow.MI("@isschema"));
						if (flag3)
						{
							flag3 = StringUtils.Oj(resultRow.MI(CouchbaseContext.IsChildTableKey));
							if (flag3)
							{
								string key = resultRow.MI(text);
								insertedKeys.L(key, key);
								num2++;
							}
						}
					}
				}
				flag3 = flag;
				if (flag3)
				{
					this.WriteDmlResults(request, options, insertedKeys, ex);
				}
				else
				{
					flag3 = (ex != null);
					if (flag3)
					{
						throw ex;
					}
					// The affected-row count is sent before the document rows, using the same two
					// checks as the counting loop above.
					request.TQ("@affectedrows", num2 + "");
					request.Qz();
					QueryOptions[] array3 = array;
					for (int i = 0; i < array3.Length; i++)
					{
						QueryOptions resultRow = array3[i];
						flag3 = (StringUtils.Oj(resultRow.MI("@isschema")) && StringUtils.Oj(resultRow.MI(CouchbaseContext.IsChildTableKey)));
						if (flag3)
						{
							request.QS().MT(true);
							request.QS().MK(resultRow);
							request.Qz();
						}
					}
				}
			}
			else
			{
				// Reads use row buffering; this first fetch is page 1, and later pages come
				// through the cursor-resume branch at the top.
				this.Settings.Rf("userowbuffer", "true");
				this.OpenCursor(collector);
				this.FetchPage(1);
			}
		}
		/// <summary>
		/// Every result row holds six values in this order: success flag, code, message, status or
		/// error detail, count, and document key.
		/// </summary>
		private void WriteDmlResults(QueryConnection request, ProcedureOptions options, KeyedDictionary<string, string> insertedKeys, CouchbaseException error)
		{
			ResultTarget resultTarget = options.ParserState.Eu();
			string text = (error != null) ? StringUtils.mp(error) : null;
			bool flag = error == null;
			string text2 = null;
			// Only insert maps to CREATED and only delete to DELETED; upsert and update leave
			// text2 null, so they never take the DELETED branch.
			bool flag2 = this.parser.GetInsert() != null;
			if (flag2)
			{
				text2 = "CREATED";
			}
			else
			{
				flag2 = (this.parser.GetDelete() != null);
				if (flag2)
				{
					text2 = "DELETED";
				}
			}
			// Without bound key columns, each returned id gives one CREATED row, or a single
			// duplicate-key failure row is written when an error was held.
			flag2 = (this.keyColumns == null);
			ResultRowValues row;
			if (flag2)
			{
				flag2 = flag;
				if (flag2)
				{
					KeyIterator enumerator = StringUtils.mU<string, string>(insertedKeys);
					while (enumerator.Ml())
					{
						string text3 = (string)enumerator.MW();
						row = new ResultRowValues();
						row.Add("true");
						row.Add("0");
						row.Add("");
						row.Add("CREATED");
						row.Add("1");
						row.Add(text3);
						try
						{
							resultTarget.c(ResultTarget.bbp, row);
						}
						catch (Exception ex)
						{
							throw new CouchbaseException("Couchbase", "Failed to create results row: " + ExceptionFormatter.k(ex), ex);
						}
					}
				}
				else
				{
					row = new ResultRowValues();
					row.Add("false");
					row.Add("400");
					row.Add("Could not insert row");
					row.Add("Duplicate primary key");
					row.Add("0");
					row.Add(null);
					try
					{
						resultTarget.c(ResultTarget.bbp, row);
					}
					catch (Exception ex2)
					{
						throw new CouchbaseException("Couchbase", "Failed to create results row: " + ExceptionFormatter.k(ex2), ex2);
					}
				}
			}
			else
			{
				flag2 = flag;
				if (flag2)
				{
					// With -1, the non-query flag and an affected-row count equal to the key count
					// are sent first, then each key is reported as CREATED if it was returned and
					// as a duplicate-key failure if it was not.
					flag2 = (this.childRowCount == -1);
					if (flag2)
					{
						request.TQ("@isnonquery", "true");
						request.TQ("AffectedRows", this.keyColumns.Rl() + "");
						request.Qz();
						using (ListEnumerator<string> enumerator = this.keyColumns.U())
						{
							while (enumerator.MoveNext())
							{
								string current = enumerator.Current;
								row = new ResultRowValues();
								flag2 = insertedKeys.ContainsKey(current);
								if (flag2)
								{
									row.Add("true");
									row.Add("0");
									row.Add("");
									row.Add("CREATED");
									row.Add("1");
								}
								else
								{
									row.Add("false");
									row.Add("400");
									row.Add("Could not insert row");
									row.Add("Duplicate primary key");
									row.Add("0");
								}
								row.Add(current);
								try
								{
									resultTarget.c(ResultTarget.bbp, row);
								}
								catch (Exception ex3)
								{
									throw new CouchbaseException("Couchbase", "Failed to create results row: " + ExceptionFormatter.k(ex3), ex3);
								}
							}
						}
					}
					else
					{
						// For a delete, a key counts 1 when it starts with any returned id.
						// Example: key "a::1" with returned id "a" gives "1", while with only "b"
						// returned it gives "0".
						flag2 = "DELETED".Equals(text2);
						if (flag2)
						{
							using (ListEnumerator<string> enumerator = this.keyColumns.U())
							{
								while (enumerator.MoveNext())
								{
									string current2 = enumerator.Current;
									KeyIterator keyEnumerator = StringUtils.mU<string, string>(insertedKeys);
									bool flag3 = false;
									while (keyEnumerator.Ml())
									{
										flag2 = current2.StartsWith((string)keyEnumerator.MW());
										if (flag2)
										{
											flag3 = true;
											break;
										}
									}
									row = new ResultRowValues();
									row.Add("true");
									row.Add("0");
									row.Add("");
									row.Add("DELETED");
									row.Add(flag3 ? "1" : "0");
									row.Add(current2);
									try
									{
										resultTarget.c(ResultTarget.bbp, row);
									}
									catch (Exception ex4)
									{
										throw new CouchbaseException("Couchbase", "Failed to create results row: " + ExceptionFormatter.k(ex4), ex4);
									}
								}
							}
						}
						else
						{
							// Otherwise only the first key is checked, and it must match exactly;
							// on success the row carries childRowCount as its count.
							flag2 = insertedKeys.ContainsKey(this.keyColumns.TK(0));
							if (flag2)
							{
								row = new ResultRowValues();
								row.Add("true");
								row.Add("0");
								row.Add("");
								row.Add("CREATED");
								row.Add(this.childRowCount + "");
								row.Add(this.keyColumns.TK(0));
								try
								{
									resultTarget.c(ResultTarget.bbp, row);
								}
								catch (Exception ex5)
								{
									throw new CouchbaseException("Couchbase", "Failed to create results row: " + ExceptionFormatter.k(ex5), ex5);
								}
							}
							else
							{
								row = new ResultRowValues();
								row.Add("false");
								row.Add("400");
								row.Add("Could not insert row");
								row.Add("Primary key does not correspond to any parent document");
								row.Add("0");
								row.Add(this.keyColumns.TK(0));
								try
								{
									resultTarget.c(ResultTarget.bbp, row);
								}
								catch (Exception ex6)
								{
									throw new CouchbaseException("Couchbase", "Failed to create results row: " + ExceptionFormatter.k(ex6), ex6);
								}
							}
						}
					}
				}
				else
				{
					// On error, text holds the formatted exception message: with -1 every key gets
					// a failure row, otherwise one row is written for the first key.
					flag2 = (this.childRowCount == -1);
					if (flag2)
					{
						for (int i = 0; i < this.keyColumns.Rl(); i++)
						{
							row = new ResultRowValues();
							row.Add("false");
							row.Add("400");
							row.Add("Failed to create row");
							row.Add(text);
							row.Add("0");
							row.Add(this.keyColumns.TK(i));
							try
							{
								resultTarget.c(ResultTarget.bbp, row);
							}
							catch (Exception ex7)
							{
								throw new CouchbaseException("Couchbase", "Failed to create results row: " + ExceptionFormatter.k(ex7), ex7);
							}
						}
					}
					else
					{
						row = new ResultRowValues();
						row.Add("false");
						row.Add("400");
						row.Add("Failed to create child rows");
						row.Add(text);
						row.Add("0");
						row.Add(this.keyColumns.TK(0));
						try
						{
							resultTarget.c(ResultTarget.bbp, row);
						}
						catch (Exception ex8)
						{
							throw new CouchbaseException("Couchbase", "Failed to create results row: " + ExceptionFormatter.k(ex8), ex8);
						}
					}
				}
			}
		}
	}
}
