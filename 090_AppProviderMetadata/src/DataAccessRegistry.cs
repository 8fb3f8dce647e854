/*
 * Holds the Redis operations and query settings for this provider. Three operations read their
 * inputs from an OperationContext and send rows or properties back through it. A registry's static
 * constructor registers the operation types by name, along with SQL function rewrites, provider
 * options and a query evaluator that decides which WHERE conditions count as pushable.
 * RunBatchCommandOperation and CreateSchemaCommand reuse RunCommandOperation.ResolveDataAccess to
 * walk GetNext from the context's data access to a RedisDataAccess, and the batch operation reuses
 * SerializeValue for its value cells. Each function rewrite pairs jh, which tests whether a column
 * matches, with jS, which rebuilds it under another function name; jS casts without a check, so jh
 * must match first.
 */
using System;
namespace App.ProviderMetadata {
	/// <summary>
	/// Writes a schema file for a table over Redis data: a leading RedisKey column, then the
	/// comma-separated names from Columns, with the key pattern kept as table metadata.
	/// </summary>
	internal class CreateSchemaCommand : IRedisOperation {
		public string GetSyntax() {
			string syntax = null;
			return syntax;
		}

		public void Execute(OperationContext context) {
			IRedisConnection connection = (IRedisConnection)context.Mk("connection");
			connection.W(LogModuleNames.R, "CreateSchema");
			// When yt holds for outputfolder, the folder falls back to the Location property of
			// the resolved RedisDataAccess; the next check rejects a folder for which yt still
			// holds after that.
			string outputFolder = context.ML("outputfolder");
			if (StringHelper2.yt(outputFolder)) {
				EvdeFen.Sql.IDataAccess dataAccess = (EvdeFen.Sql.IDataAccess)context.Mk("DATAACCESS");
				RedisDataAccess redisAccess = RunCommandOperation.ResolveDataAccess(dataAccess);
				outputFolder = redisAccess.GetProperty("Location");
			}

			if (StringHelper2.yt(outputFolder)) {
				throw new RedisException("CoreException", "Invalid output folder.");
			}

			string columnList = context.ML("Columns");
			string tableName = context.ML("tablename");
			// A table name is required because it names both the schema table and the output file.
			if (StringHelper2.yt(tableName)) {
				throw new RedisException("CoreException", "Invalid table name.");
			}

			string keyPattern = context.ML("keypattern");
			string description = context.ML("description");
			// The file name is the table name plus ".rsd"; for example, table users gives
			// users.rsd, which is passed to e together with the folder.
			string schemaFile = StringHelper2.e(outputFolder, tableName + ".rsd");
			string[] columnNames = StringHelper2.YT(columnList, ",");
			// Capacity is one more than the number of listed names, which leaves room for the
			// RedisKey column.
			ItemList<EvdeFen.Sql.ColumnInfo> columns = new ItemList<EvdeFen.Sql.ColumnInfo>(columnNames.Length + 1);
			int ordinal = 0;
			// RedisKey always takes ordinal 0, so the listed columns get ordinals 1 to n. It
			// differs from them only in the fifteenth constructor argument, which is true here
			// alone.
			columns.Add(new EvdeFen.Sql.ColumnInfo(ordinal++, null, null, tableName, "RedisKey", 16, 2000, 0, 0, false, false, false, false, false, true, false, null, null, null));
			for (int index = 0; index < columnNames.Length; index++) {
				string columnName = StringHelper2.z(columnNames[index], false, true);
				columns.Add(new EvdeFen.Sql.ColumnInfo(ordinal++, null, null, tableName, columnName, 16, 2000, 0, 0, false, false, false, false, false, false, false, null, null, null));
			}

			// otherInfo holds one name/value pair in order: "other:keypattern" first, then the
			// keypattern value from the context.
			ItemList<string> otherInfo = new ItemList<string>(2);
			otherInfo.Add("other:keypattern");
			otherInfo.Add(keyPattern);
			EvdeFen.Sql.TableInfo tableInfo = new EvdeFen.Sql.TableInfo(null, null, tableName, "VIEW", null, description, false, otherInfo);
			EvdeFen.Sql.ColumnInfo[] columnArray = columns.R();
			string schema = ConnectionParams.x(tableInfo, columnArray, null, null, null, null, null, null, false);
			// If the write fails, Success false is still reported through jO and Md before the
			// error is rethrown with Rb's text. The caller therefore gets a Success row whether
			// the write works or not.
			try {
				OperationFiles.P(context, schema, schemaFile, 2, false);
			}
			catch (Exception ex) {
				context.jO("Success", "false");
				context.Md();
				throw new RedisException("CoreException", StringHelper2.Rb(ex));
			}

			// On success the row carries Success true and the schema file path.
			context.jO("Success", "true");
			context.jO("SchemaFile", schemaFile);
			context.Md();
		}
	}

	/// <summary>
	/// Runs many Redis commands taken from a table or a file, and emits rows tagged with a running
	/// command index.
	/// </summary>
	internal class RunBatchCommandOperation : IRedisOperation {
		/// <summary>
		/// This name is fixed and shared, so each file-based run replaces the temp table left by an
		/// earlier one.
		/// </summary>
		private static readonly string TempTableName = "FileCommands#TEMP";
		/// <summary>
		/// In value mode these names sit at positions 0, 1 and 2 (commandindex, value, error),
		/// matching the cell order of every RowCells built below.
		/// </summary>
		private static readonly string CommandIndexColumn = "commandindex";
		private static readonly string ErrorColumn = "error";
		private static readonly string KeyColumn = "key";
		private static readonly string ValueColumn = "value";
		public string GetSyntax() {
			string syntax = null;
			return syntax;
		}

		/// <summary>
		/// Loads a command file into the temp table, one row for each trimmed line for which yt
		/// does not hold.
		/// </summary>
		private EvdeFen.Sql.SqlTable CreateCommandTable(TempTableStore store, string fileName, OperationContext context) {
			EvdeFen.Sql.SqlTable table = new EvdeFen.Sql.SqlTable(TempTableName);
			// When store.l holds for the temp table, fS runs on it first. Execute makes the same
			// call when a file-based run finishes, so the table is rebuilt from the current file
			// on each run.
			if (store.l(table)) {
				store.fS(table);
			}

			// The single column is CommandLine, which is the name Execute later looks up with iM.
			store.G(table, new EvdeFen.Sql.ColumnInfo[] { new EvdeFen.Sql.ColumnInfo("CommandLine", 16, 2000) });
			string content = OperationFiles.u(context, fileName, 2);
			string[] lines = StringHelper2.Bd(content, true, StringHelper2.aqi);
			for (int index = 0; index < lines.Length; index++) {
				// Trimming happens before the yt check, so surrounding whitespace never reaches a
				// stored command.
				string line = lines[index].Trim();
				if (!StringHelper2.yt(line)) {
					RowCells row = new RowCells();
					row.Add(line);
					store.u(table, row);
				}
			}

			EvdeFen.Sql.SqlTable result = table;
			return result;
		}

		/// <summary>
		/// Resolves the Redis access and the temp store, picks the command source, and opens a
		/// reader on it. It then pulls commands in batches and emits one or more rows per command.
		/// </summary>
		public void Execute(OperationContext context) {
			try {
				EvdeFen.Sql.IDataAccess dataAccess = (EvdeFen.Sql.IDataAccess)context.Mk("DATAACCESS");
				RedisDataAccess redisAccess = RunCommandOperation.ResolveDataAccess(dataAccess);
				IRedisConnection connection = (IRedisConnection)context.Mk("connection");
				TempTableStore store = connection.iX();
				string commandTable = context.ML("CommandTable");
				string commandFile = context.ML("CommandFile");
				// At least one source is required; when both are given, CommandFile wins and
				// CommandTable is ignored.
				if (StringHelper2.yt(commandTable) && StringHelper2.yt(commandFile)) {
					throw new RedisException("CoreException", "RunBatchCommand must have a non-empty CommandTable or CommandFile");
				}

				EvdeFen.Sql.SqlTable table;
				if (!StringHelper2.yt(commandFile)) {
					table = this.CreateCommandTable(store, commandFile, context);
				}
				else {
					table = new EvdeFen.Sql.SqlTable(commandTable);
				}

				ResultReader reader = store.G(table);
				int commandColumn = reader.iM("CommandLine");
				// A value of -1 from iM means the source has no CommandLine column.
				if (commandColumn == -1) {
					throw new RedisException("CoreException", "CommandTable must have column named CommandLine");
				}

				ItemList<ItemList<object>> results = new ItemList<ItemList<object>>();
				ItemList<string> errors = new ItemList<string>();
				// This map is used by the value-mode error rows, and its positions must match the
				// three cells added to each RowCells.
				KeyedMap<string, int> columns = new KeyedMap<string, int>();
				columns.x(CommandIndexColumn, 0);
				columns.x(ValueColumn, 1);
				columns.x(ErrorColumn, 2);
				// The index starts at 1 and keeps counting across batches, so it gives a command's
				// place in the whole source, not in its batch.
				int commandIndex = 1;
				string keyType = context.ML("KeyType");
				// A missing KeyType becomes AUTO. Only a value matching HASH under Yr selects hash
				// mode; every other value selects value mode.
				if (StringHelper2.yt(keyType)) {
					keyType = "AUTO";
				}

				bool isHash = StringHelper2.Yr("HASH", keyType);
				// Each pass asks for up to 100000 commands from the CommandLine column, with
				// results and errors filled at matching positions. The loop ends when
				// ExecuteQueryBatch returns false.
				while (redisAccess.ExecuteQueryBatch(reader, commandColumn, 100000, results, errors)) {
					for (int index = 0; index < results.kC(); index++) {
						ItemList<object> result = results.jj(index);
						// A null result with a non-null error at the same position becomes an
						// error row. In hash mode only the error column is set; in value mode the
						// row holds the index, a null value and the error text.
						if (result == null && errors.jj(index) != null) {
							OutputRow row = context.MO();
							if (isHash) {
								row.kr(ErrorColumn, errors.jj(index));
							}
							else {
								RowCells values = new RowCells();
								values.Add(commandIndex.ToString() + string.Empty);
								values.Add(null);
								values.Add(errors.jj(index));
								row.Mh(true);
								row.Mg(columns);
								row.Ma(values);
							}

							context.Md();
						}
						else if (isHash) {
							WriteHashRows(context, commandIndex, results.jj(index));
						}
						else {
							WriteValueRows(context, commandIndex, results.jj(index));
						}

						commandIndex++;
					}

					// Both lists are reused on every pass, so they are cleared together to keep
					// each result and its error at the same position.
					results.Clear();
					errors.Clear();
				}

				// Only a table built from a file is passed to fS; a caller-supplied CommandTable
				// is left as it was.
				if (!StringHelper2.yt(commandFile)) {
					store.fS(table);
				}
			}
			catch (Exception ex) {
				// Every failure is rewrapped as a CoreException RedisException, including the
				// RedisExceptions raised above.
				throw new RedisException("CoreException", StringHelper2.Rb(ex));
			}
		}

		/// <summary>
		/// Uses the same hash layout as RunCommandOperation.WriteHashRows, except that each emitted
		/// row also carries the command index.
		/// </summary>
		private void WriteHashRows(OperationContext context, int commandIndex, ItemList<object> result) {
			// Only a result whose kC() is above one and odd is walked, and entry 0 is skipped. For
			// example, a kC() of 5 gives key/hash pairs at positions 1-2 and 3-4, a kC() of 4
			// throws, and 0 or 1 emits nothing.
			if (result.kC() > 1) {
				if (result.kC() % 2 == 0) {
					throw new RedisException("CoreException", "The RunCommand could not be converted to the Hash table. The result size is different with returned total count.");
				}

				for (int index = 1; index < result.kC(); index += 2) {
					object key = result.jj(index);
					object hash = result.jj(index + 1);
					context.jO(CommandIndexColumn, commandIndex + string.Empty);
					if (key is string) {
						context.jO(KeyColumn, (string)key);
					}
					else {
						throw new RedisException("CoreException", "The RunCommand could not be converted to the Hash table. The key type is not string.");
					}

					if (hash is System.Collections.IList) {
						ItemList<object> fields = (ItemList<object>)hash;
						// The hash entries alternate field name and value; each is cast to string
						// and passed through Yx, so an odd kC() is rejected.
						if (fields.kC() % 2 != 0) {
							throw new RedisException("CoreException", "The RunCommand could not be converted to the Hash table. The hash key-value is not matched.");
						}

						for (int fieldIndex = 0; fieldIndex < fields.kC(); fieldIndex += 2) {
							string fieldName = StringHelper2.Yx((string)fields.jj(fieldIndex), false);
							string fieldValue = StringHelper2.Yx((string)fields.jj(fieldIndex + 1), false);
							context.jO(fieldName, fieldValue);
						}

						// Md runs once per key, so each Redis key yields one row whose columns are
						// commandindex, key and that key's field names.
						context.Md();
					}
					else {
						throw new RedisException("CoreException", "The RunCommand could not be converted to the Hash table. The hash type is not array.");
					}
				}
			}
		}

		/// <summary>
		/// Writes one row per result entry, each holding the command index, the serialized entry
		/// and a null error.
		/// </summary>
		private void WriteValueRows(OperationContext context, int commandIndex, ItemList<object> result) {
			KeyedMap<string, int> columns = new KeyedMap<string, int>();
			columns.x(CommandIndexColumn, 0);
			columns.x(ValueColumn, 1);
			columns.x(ErrorColumn, 2);
			for (int index = 0; index < result.kC(); index++) {
				RowCells values = new RowCells();
				string value = RunCommandOperation.SerializeValue(result.jj(index));
				values.Add(commandIndex + string.Empty);
				values.Add(value);
				values.Add(null);
				OutputRow row = context.MO();
				row.Mh(true);
				row.Mg(columns);
				row.Ma(values);
				context.Md();
			}
		}
	}

	/// <summary>
	/// Runs a single Redis command line from the context and emits its result as rows.
	/// </summary>
	internal class RunCommandOperation : IRedisOperation {
		private static readonly string KeyColumn = "key";
		private static readonly string ValueColumn = "value";
		public string GetSyntax() {
			string syntax = null;
			return syntax;
		}

		public void Execute(OperationContext context) {
			try {
				EvdeFen.Sql.IDataAccess dataAccess = (EvdeFen.Sql.IDataAccess)context.Mk("DATAACCESS");
				RedisDataAccess redisAccess = ResolveDataAccess(dataAccess);
				string commandLine = context.ML("CommandLine");
				if (StringHelper2.yt(commandLine)) {
					throw new RedisException("CoreException", "A CommandLine is required when executing RunCommand");
				}

				// The whole command line goes to ExecuteCommand as one string.
				ItemList<object> result = redisAccess.ExecuteCommand(commandLine);
				string keyType = context.ML("KeyType");
				if (StringHelper2.yt(keyType)) {
					keyType = "AUTO";
				}

				// Only a KeyType matching HASH under Yr selects the key/field layout; AUTO and any
				// other value give one value row per result entry.
				if (StringHelper2.Yr("HASH", keyType)) {
					WriteHashRows(context, result);
				}
				else {
					WriteValueRows(context, result);
				}
			}
			catch (Exception ex) {
				throw new RedisException("CoreException", StringHelper2.Rb(ex));
			}
		}

		/// <summary>
		/// Example: for a result [x, "k1", ["f","v"]], kC() is 3, so "k1" goes into the key column,
		/// then column f gets v, and Md closes the row. Entry x is never written.
		/// </summary>
		private void WriteHashRows(OperationContext context, ItemList<object> result) {
			if (result.kC() > 1) {
				if (result.kC() % 2 == 0) {
					throw new RedisException("CoreException", "The RunCommand could not be converted to the Hash table. The result size is different with returned total count.");
				}

				for (int index = 1; index < result.kC(); index += 2) {
					object key = result.jj(index);
					object hash = result.jj(index + 1);
					if (key is string) {
						context.jO(KeyColumn, (string)key);
					}
					else {
						throw new RedisException("CoreException", "The RunCommand could not be converted to the Hash table. The key type is not string.");
					}

					if (hash is System.Collections.IList) {
						ItemList<object> fields = (ItemList<object>)hash;
						if (fields.kC() % 2 != 0) {
							throw new RedisException("CoreException", "The RunCommand could not be converted to the Hash table. The hash key-value is not matched.");
						}

						for (int fieldIndex = 0; fieldIndex < fields.kC(); fieldIndex += 2) {
							string fieldName = StringHelper2.Yx((string)fields.jj(fieldIndex), false);
							string fieldValue = StringHelper2.Yx((string)fields.jj(fieldIndex + 1), false);
							context.jO(fieldName, fieldValue);
						}

						context.Md();
					}
					else {
						throw new RedisException("CoreException", "The RunCommand could not be converted to the Hash table. The hash type is not array.");
					}
				}
			}
		}

		/// <summary>
		/// Each row has only a value column at position 0, and rows follow the order of the result
		/// entries.
		/// </summary>
		private void WriteValueRows(OperationContext context, ItemList<object> result) {
			KeyedMap<string, int> columns = new KeyedMap<string, int>();
			columns.x(ValueColumn, 0);
			for (int index = 0; index < result.kC(); index++) {
				RowCells values = new RowCells();
				string value = SerializeValue(result.jj(index));
				values.Add(value);
				OutputRow row = context.MO();
				row.Mh(true);
				row.Mg(columns);
				row.Ma(values);
				context.Md();
			}
		}

		/// <summary>
		/// Turns a reply value into text. A string is returned as is; a list becomes a bracketed,
		/// comma-separated rendering built recursively; anything else, null included, becomes "".
		/// For example, strings a and b give "[" + Uq("a") + "," + Uq("b") + "]".
		/// </summary>
		public static string SerializeValue(object value) {
			string text;
			if (value is string) {
				text = (string)value;
			}
			else if (value is System.Collections.IList) {
				CommandBuilder builder = new CommandBuilder();
				builder.Oj("[");
				ItemList<object> items = (ItemList<object>)value;
				for (int index = 0; index < items.kC(); index++) {
					// An entry that is neither a string nor a list adds nothing to the output.
					value = items.jj(index);
					if (value is string) {
						builder.Oj(StringHelper2.Uq((string)value));
						if (index + 1 < items.kC()) {
							builder.Oj(",");
						}
					}
					else if (value is System.Collections.IList) {
						builder.Oj(SerializeValue(value));
						if (index + 1 < items.kC()) {
							builder.Oj(",");
						}
					}
				}

				builder.Oj("]");
				text = builder.ToString();
			}
			else {
				text = "";
			}

			return text;
		}

		/// <summary>
		/// Follows GetNext from the given data access until it reaches a RedisDataAccess. It
		/// returns null when the input is null or the walk reaches null, and rewraps any exception
		/// from GetNext as a RedisException.
		/// </summary>
		public static RedisDataAccess ResolveDataAccess(EvdeFen.Sql.IDataAccess dataAccess) {
			RedisDataAccess redisAccess = null;
			while (dataAccess != null && !(dataAccess is RedisDataAccess)) {
				try {
					dataAccess = dataAccess.GetNext();
					continue;
				}
				catch (Exception ex) {
					throw new RedisException("CoreException", StringHelper2.Rb(ex));
				}
			}

			if (dataAccess != null && dataAccess is RedisDataAccess) {
				redisAccess = (RedisDataAccess)dataAccess;
			}

			RedisDataAccess result = redisAccess;
			return result;
		}
	}

	internal class DataAccessRegistry {
		/// <summary>
		/// Maps upper-case operation names to operation types; the static constructor fills it.
		/// </summary>
		public static KeyedMap<string, Type> commandTypes = new KeyedMap<string, Type>();
		public static KeyedMap<string, Type> providerTypes = new KeyedMap<string, Type>();
		public static EvdeFen.Sql.DbOptionBuilder optionBuilder = new EvdeFen.Sql.DbOptionBuilder();
		/// <summary>
		/// Builds a stack of data-access layers with RedisDataAccess innermost, each layer built
		/// around the previous one. EnhancedQuery adds a jhZ layer between YrG and Tc; otherwise
		/// the two stacks are the same.
		/// </summary>
		public static EvdeFen.Sql.IDataAccess CreateDataAccess(EvdeFen.Sql.IDataConnection connection, EvdeFen.Sql.DataAccessOptions options) {
			EvdeFen.Sql.IDataAccess redisAccess;
			if (options == EvdeFen.Sql.DataAccessOptions.EnhancedQuery) {
				redisAccess = new RedisDataAccess(connection);
				EvdeFen.Sql.IDataAccess first = new RedisKeyFilterAccess(connection, redisAccess);
				EvdeFen.Sql.IDataAccess second = new YrG(connection, first);
				EvdeFen.Sql.IDataAccess third = new jhZ(connection, second);
				EvdeFen.Sql.IDataAccess outer = new Tc(connection, third);
				EvdeFen.Sql.IDataAccess result = outer;
				return result;
			}
			else {
				redisAccess = new RedisDataAccess(connection);
				EvdeFen.Sql.IDataAccess first = new RedisKeyFilterAccess(connection, redisAccess);
				EvdeFen.Sql.IDataAccess second = new YrG(connection, first);
				EvdeFen.Sql.IDataAccess outer = new Tc(connection, second);
				EvdeFen.Sql.IDataAccess result = outer;
				return result;
			}
		}

		/// <summary>
		/// Runs once, before the class is first used. It adds eight function rewrites to
		/// FunctionRewrites.b, sets options on the shared optionBuilder, and maps four operation
		/// names to their types.
		/// </summary>
		static DataAccessRegistry() {
			FunctionRewrites.b.Add(new LowerFunction());
			FunctionRewrites.b.Add(new UpperFunction());
			FunctionRewrites.b.Add(new LengthFunction());
			FunctionRewrites.b.Add(new SubstrFunction());
			FunctionRewrites.b.Add(new CurrentDateFunction());
			FunctionRewrites.b.Add(new CurrentTimeFunction());
			FunctionRewrites.b.Add(new CurrentTimestampFunction());
			FunctionRewrites.b.Add(new CharLengthFunction());
			// The URL pattern fills Server, Port and LogicalDatabase through ${} placeholders.
			optionBuilder.Config(EvdeFen.Sql.DbOptions.JdbcDbUrlPattern, "${Server}:${Port}/${LogicalDatabase}");
			optionBuilder.Config(EvdeFen.Sql.DbOptions.SupportsAccessMultipleIdSelect, true);
			optionBuilder.Config(EvdeFen.Sql.DbOptions.SourceResolvesAliases, false);
			optionBuilder.Config(EvdeFen.Sql.DbOptions.AllowUpdatesWithoutKey, true);
			optionBuilder.Config(EvdeFen.Sql.DbOptions.BatchOperationMode, "General");
			optionBuilder.Config(EvdeFen.Sql.DbOptions.CacheMetadataTables, false);
			optionBuilder.Config(EvdeFen.Sql.DbOptions.CacheMetadataTableColumns, false);
			// Query evaluation goes to QueryEvaluator, so its CanPushDown decides which conditions
			// count as pushable.
			optionBuilder.Config(EvdeFen.Sql.DbOptions.QueryEvaluation, typeof(QueryEvaluator));
			// Names prefixed with - are removed from the default normalizations and names prefixed
			// with + are added.
			optionBuilder.Config(EvdeFen.Sql.DbOptions.NormalizationOptions, EvdeFen.Sql.NormalizationOption.AddToDefaultNormalizations("-RemoveDistinctIfColumnUnique,-CoreFunctionSubstitute,+FunctionSubstitute"));
			EvdeFen.Sql.DbOptionBuilder builder = optionBuilder;
			// Options 39 and 62 are set by number, each with a one-element string array.
			int option = 39;
			string[] values = new string[1];
			values[0] = "CreateSchema.MIROREL";
			builder.Config((EvdeFen.Sql.DbOptions)option, values);
			EvdeFen.Sql.DbOptionBuilder serverBuilder = optionBuilder;
			int serverOption = 62;
			string[] serverValues = new string[1];
			serverValues[0] = "Server";
			serverBuilder.Config((EvdeFen.Sql.DbOptions)serverOption, serverValues);
			optionBuilder.Config(EvdeFen.Sql.DbOptions.SupportsMetadataTableExactFilter, true);
			commandTypes.x("MELMETRO.REDISADOOPS.RUNCOMMAND", typeof(RunCommandOperation));
			commandTypes.x("MELMETRO.REDISADOOPS.RUNBATCHCOMMAND", typeof(RunBatchCommandOperation));
			commandTypes.x("MELMETRO.REDISADOOPS.CREATESCHEMA", typeof(CreateSchemaCommand));
			commandTypes.x("MELMETRO.COREOPS.EXECOPERATION", typeof(ExecOperationCommand));
		}
	}

	/// <summary>
	/// Rewrites a one-argument LCASE formula to LOWER.
	/// </summary>
	internal sealed class LowerFunction : IFunctionRewrite {
		/// <summary>
		/// Keeps the alias when there is one and reuses the same parameter list; the cast assumes
		/// jh already accepted the column.
		/// </summary>
		public EvdeFen.Sql.SqlExpression jS(EvdeFen.Sql.SqlColumn column) {
			EvdeFen.Sql.SqlFormulaColumn formula = (EvdeFen.Sql.SqlFormulaColumn)column;
			EvdeFen.Sql.SqlExpression result;
			if (formula.HasAlias()) {
				result = new EvdeFen.Sql.SqlFormulaColumn("LOWER", formula.GetAlias(), formula.GetParameters());
			}
			else {
				result = new EvdeFen.Sql.SqlFormulaColumn("LOWER", formula.GetParameters());
			}

			return result;
		}

		/// <summary>
		/// Matches only an SqlFormulaColumn named LCASE under Yr with exactly one parameter. For
		/// example, LCASE(a, b) or a plain column gives false.
		/// </summary>
		public bool jh(EvdeFen.Sql.SqlColumn column) {
			bool matches;
			if (!(column is EvdeFen.Sql.SqlFormulaColumn)) {
				matches = false;
			}
			else {
				EvdeFen.Sql.SqlFormulaColumn formula = (EvdeFen.Sql.SqlFormulaColumn)column;
				matches = StringHelper2.Yr("LCASE", formula.GetColumnName()) && 1 == formula.GetParameters().Size();
			}

			return matches;
		}
	}

	/// <summary>
	/// Rewrites UCASE to UPPER, using the same matching rule as LowerFunction with the name held in
	/// FunctionName.
	/// </summary>
	internal sealed class UpperFunction : IFunctionRewrite {
		private static string FunctionName = "UCASE";
		public EvdeFen.Sql.SqlExpression jS(EvdeFen.Sql.SqlColumn column) {
			EvdeFen.Sql.SqlFormulaColumn formula = (EvdeFen.Sql.SqlFormulaColumn)column;
			EvdeFen.Sql.SqlExpression result;
			if (formula.HasAlias()) {
				result = new EvdeFen.Sql.SqlFormulaColumn("UPPER", formula.GetAlias(), formula.GetParameters());
			}
			else {
				result = new EvdeFen.Sql.SqlFormulaColumn("UPPER", formula.GetParameters());
			}

			return result;
		}

		public bool jh(EvdeFen.Sql.SqlColumn column) {
			bool matches;
			if (!(column is EvdeFen.Sql.SqlFormulaColumn)) {
				matches = false;
			}
			else {
				EvdeFen.Sql.SqlFormulaColumn formula = (EvdeFen.Sql.SqlFormulaColumn)column;
				matches = StringHelper2.Yr(UpperFunction.FunctionName, formula.GetColumnName()) && 1 == formula.GetParameters().Size();
			}

			return matches;
		}
	}

	/// <summary>
	/// Rewrites LENGTH to LEN, matching one-parameter LENGTH formulas.
	/// </summary>
	internal sealed class LengthFunction : IFunctionRewrite {
		private static string FunctionName = "LENGTH";
		public EvdeFen.Sql.SqlExpression jS(EvdeFen.Sql.SqlColumn column) {
			EvdeFen.Sql.SqlFormulaColumn formula = (EvdeFen.Sql.SqlFormulaColumn)column;
			EvdeFen.Sql.SqlExpression result;
			if (formula.HasAlias()) {
				result = new EvdeFen.Sql.SqlFormulaColumn("LEN", formula.GetAlias(), formula.GetParameters());
			}
			else {
				result = new EvdeFen.Sql.SqlFormulaColumn("LEN", formula.GetParameters());
			}

			return result;
		}

		public bool jh(EvdeFen.Sql.SqlColumn column) {
			bool matches;
			if (!(column is EvdeFen.Sql.SqlFormulaColumn)) {
				matches = false;
			}
			else {
				EvdeFen.Sql.SqlFormulaColumn formula = (EvdeFen.Sql.SqlFormulaColumn)column;
				matches = StringHelper2.Yr(LengthFunction.FunctionName, formula.GetColumnName()) && 1 == formula.GetParameters().Size();
			}

			return matches;
		}
	}

	/// <summary>
	/// Rewrites CURDATE to CURRENT_DATE; matching is left to FunctionRewriteBase.e with the CURDATE
	/// name.
	/// </summary>
	internal sealed class CurrentDateFunction : FunctionRewriteBase, IFunctionRewrite {
		public EvdeFen.Sql.SqlExpression jS(EvdeFen.Sql.SqlColumn column) {
			EvdeFen.Sql.SqlFormulaColumn formula = (EvdeFen.Sql.SqlFormulaColumn)column;
			EvdeFen.Sql.SqlExpression result;
			if (formula.HasAlias()) {
				result = new EvdeFen.Sql.SqlFormulaColumn("CURRENT_DATE", formula.GetAlias(), formula.GetParameters());
			}
			else {
				result = new EvdeFen.Sql.SqlFormulaColumn("CURRENT_DATE", formula.GetParameters());
			}

			return result;
		}

		public bool jh(EvdeFen.Sql.SqlColumn column) {
			bool matches = FunctionRewriteBase.e("CURDATE", column);
			return matches;
		}
	}

	/// <summary>
	/// Rewrites CURTIME to CURRENT_TIME, matched through FunctionRewriteBase.e.
	/// </summary>
	internal sealed class CurrentTimeFunction : FunctionRewriteBase, IFunctionRewrite {
		public EvdeFen.Sql.SqlExpression jS(EvdeFen.Sql.SqlColumn column) {
			EvdeFen.Sql.SqlFormulaColumn formula = (EvdeFen.Sql.SqlFormulaColumn)column;
			EvdeFen.Sql.SqlExpression result;
			if (formula.HasAlias()) {
				result = new EvdeFen.Sql.SqlFormulaColumn("CURRENT_TIME", formula.GetAlias(), formula.GetParameters());
			}
			else {
				result = new EvdeFen.Sql.SqlFormulaColumn("CURRENT_TIME", formula.GetParameters());
			}

			return result;
		}

		public bool jh(EvdeFen.Sql.SqlColumn column) {
			bool matches = FunctionRewriteBase.e("CURTIME", column);
			return matches;
		}
	}

	/// <summary>
	/// Rewrites NOW to CURRENT_TIMESTAMP, matched through FunctionRewriteBase.e.
	/// </summary>
	internal sealed class CurrentTimestampFunction : FunctionRewriteBase, IFunctionRewrite {
		public EvdeFen.Sql.SqlExpression jS(EvdeFen.Sql.SqlColumn column) {
			EvdeFen.Sql.SqlFormulaColumn formula = (EvdeFen.Sql.SqlFormulaColumn)column;
			EvdeFen.Sql.SqlExpression result;
			if (formula.HasAlias()) {
				result = new EvdeFen.Sql.SqlFormulaColumn("CURRENT_TIMESTAMP", formula.GetAlias(), formula.GetParameters());
			}
			else {
				result = new EvdeFen.Sql.SqlFormulaColumn("CURRENT_TIMESTAMP", formula.GetParameters());
			}

			return result;
		}

		public bool jh(EvdeFen.Sql.SqlColumn column) {
			bool matches = FunctionRewriteBase.e("NOW", column);
			return matches;
		}
	}

	/// <summary>
	/// Rewrites CHARACTER_LENGTH to CHAR_LENGTH, matched through FunctionRewriteBase.e.
	/// </summary>
	internal sealed class CharLengthFunction : FunctionRewriteBase, IFunctionRewrite {
		public EvdeFen.Sql.SqlExpression jS(EvdeFen.Sql.SqlColumn column) {
			EvdeFen.Sql.SqlFormulaColumn formula = (EvdeFen.Sql.SqlFormulaColumn)column;
			EvdeFen.Sql.SqlExpression result;
			if (formula.HasAlias()) {
				result = new EvdeFen.Sql.SqlFormulaColumn("CHAR_LENGTH", formula.GetAlias(), formula.GetParameters());
			}
			else {
				result = new EvdeFen.Sql.SqlFormulaColumn("CHAR_LENGTH", formula.GetParameters());
			}

			return result;
		}

		public bool jh(EvdeFen.Sql.SqlColumn column) {
			bool matches = FunctionRewriteBase.e("CHARACTER_LENGTH", column);
			return matches;
		}
	}

	/// <summary>
	/// Remembers the statement being evaluated so that CanPushDown can look up the columns of its
	/// table.
	/// </summary>
	internal sealed class QueryEvaluator : QueryEvaluationBase {
		/// <summary>
		/// Evaluate sets this before base.Evaluate runs, so it is in place before any CanPushDown
		/// call reads it.
		/// </summary>
		private EvdeFen.Sql.SqlQueryStatement statement = null;
		/// <summary>
		/// Refreshed from FZ on each criteria check that has a column on the left when bfe is an
		/// IRedisConnection; its keys are lower-cased table names.
		/// </summary>
		private KeyedMap<string, ColumnSet> columnSets = null;
		protected internal override EvdeFen.Sql.IQueryEvaluationResult Evaluate(EvdeFen.Sql.SqlQueryStatement query) {
			this.statement = query;
			EvdeFen.Sql.IQueryEvaluationResult result = base.Evaluate(query);
			return result;
		}

		/// <summary>
		/// An IN-subselect condition is pushable. A comparison is pushable only with EQUAL, IN or
		/// LIKE, a left column accepted by its table's column set, and a literal value or value
		/// list on the right. Other logical nodes defer to the base class.
		/// </summary>
		protected internal override bool CanPushDown(EvdeFen.Sql.SqlConditionNode expression) {
			bool canPush;
			if (expression is EvdeFen.Sql.SqlConditionInSelect) {
				canPush = true;
			}
			else if (expression is EvdeFen.Sql.SqlCriteria) {
				EvdeFen.Sql.SqlCriteria criteria = (EvdeFen.Sql.SqlCriteria)expression;
				// For example, a > 5 stops here: XN is called on it and false is returned.
				if (criteria.GetOperator() != EvdeFen.Sql.ComparisonType.EQUAL && criteria.GetOperator() != EvdeFen.Sql.ComparisonType.IN && criteria.GetOperator() != EvdeFen.Sql.ComparisonType.LIKE) {
					XN(expression);
					canPush = false;
				}
				else {
					canPush = true;
					try {
						EvdeFen.Sql.SqlExpression left = criteria.GetLeft();
						if (left is EvdeFen.Sql.SqlGeneralColumn) {
							EvdeFen.Sql.SqlGeneralColumn column = (EvdeFen.Sql.SqlGeneralColumn)left;
							if (this.bfe is IRedisConnection) {
								this.columnSets = ((IRedisConnection)this.bfe).FZ(this.statement);
							}

							EvdeFen.Sql.SqlTable table = column.GetTable();
							// A column without its own table falls back to the statement's table.
							if (table == null) {
								table = this.statement.GetTable();
							}

							// When no column set is known for the table, the left column goes
							// unchecked and the condition stays pushable.
							if (this.columnSets != null && table != null && this.columnSets.ContainsKey(table.GetName().ToLower())) {
								ColumnSet columnSet = this.columnSets.J(table.GetName().ToLower());
								if (!columnSet.dR(column.GetColumnName())) {
									XN(expression);
									canPush = false;
								}
							}
						}

						if (canPush) {
							EvdeFen.Sql.SqlExpression right = criteria.GetRight();
							// A right side that is another column, as in a = b, is not pushable.
							if (!(right is EvdeFen.Sql.SqlValueExpression || right is EvdeFen.Sql.SqlExpressionList)) {
								XN(expression);
								canPush = false;
							}
						}
					}
					catch (Exception) {
					}
				}
			}
			else if (expression is EvdeFen.Sql.SqlCondition) {
				EvdeFen.Sql.SqlCondition condition = (EvdeFen.Sql.SqlCondition)expression;
				// For any operator other than And, XN is called on the node and on both sides
				// before the base class decides.
				if (condition.GetLogicOp() != EvdeFen.Sql.SqlLogicalOperator.And) {
					XN(expression);
					XN(condition.GetLeft());
					XN(condition.GetRight());
				}

				canPush = base.CanPushDown(expression);
			}
			else {
				canPush = base.CanPushDown(expression);
			}

			return canPush;
		}
	}

	/// <summary>
	/// Splits a command line into arguments, honoring double quotes and backslash escapes.
	/// </summary>
	internal class CommandLineSplitter {
		public static string[] SplitCommandLine(string commandLine) {
			// States: 0 between tokens, 4 inside an unquoted token, 2 inside quotes, 1 just after
			// a backslash, 3 just after a closing quote. inQuotes tells state 1 whether to return
			// to 2 or to 0.
			int state = 0;
			bool inQuotes = false;
			ItemList<string> parts = new ItemList<string>();
			CommandBuilder current = new CommandBuilder();
			int length = commandLine.Length;
			// Example: for SET "a b" c, SET is added at the first space and the quote enters state
			// 2. "a b" is added at the closing quote, state 3 takes the next space, and c is added
			// at the end, giving SET, a b, c.
			for (int index = 0; index < length; index++) {
				char ch = commandLine[index];
				switch (state) {
				case 0:
					// Character codes 34, 92 and 32 are the double quote, the backslash and the
					// space.
					if (ch == Convert.ToChar(34)) {
						inQuotes = true;
						state = 2;
					}
					else if (ch == Convert.ToChar(92)) {
						state = 1;
					}
					else if (ch == Convert.ToChar(32)) {
						// State 1 returns to 0 with the escaped character still pending, so a
						// space here must add that pending part when the J() test passes.
						if (current.J() > 0) {
							parts.Add(current.ToString());
							current.G(0);
						}
					}
					else {
						state = 4;
						current.Oj(ch);
					}

					break;
				case 4:
					if (ch == Convert.ToChar(32)) {
						parts.Add(current.ToString());
						current.G(0);
						state = 0;
					}
					else if (ch == Convert.ToChar(92)) {
						state = 1;
					}
					else if (ch == Convert.ToChar(34)) {
						inQuotes = false;
						state = 3;
					}
					else {
						current.Oj(ch);
					}

					break;
				case 2:
					if (ch == Convert.ToChar(34)) {
						inQuotes = false;
						// The quoted text is added even when empty, so "" yields an empty
						// argument.
						parts.Add(current.ToString());
						current.G(0);
						state = 3;
					}
					else if (ch == Convert.ToChar(92)) {
						state = 1;
					}
					else {
						current.Oj(ch);
					}

					break;
				case 3:
					state = 0;
					break;
				case 1:
					// The escaped character is appended whatever it is, so a\"b gives a"b.
					current.Oj(ch);
					if (inQuotes) {
						state = 2;
					}
					else {
						state = 0;
					}

					break;
				}
			}

			// The last part has no space after it, so it is added here when the J() test passes.
			if (current.J() > 0) {
				parts.Add(current.ToString());
			}

			string[] result = parts.R();
			return result;
		}
	}
}
