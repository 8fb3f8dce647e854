/*
 * Acts as a change-data destination on top of SyncProviderBase: it reads column metadata from
 * sys_tablecolumns, builds temp tables shaped like an existing table, and applies staged changes
 * through the _cdatasync_active, _cdatasync_start and _cdatasync_end columns. ApplyChanges picks
 * one of three paths from its options, and whenever a path both updates and inserts, the update
 * runs first so that matching active destination rows are closed before new rows arrive.
 * GetColumns feeds both CreateTempTable and the column-wise insert built by BuildSyncUpdateSql.
 * Every statement is run through the base vv call.
 */
namespace App.Cryptography {
	internal class CdcSqlDestination : SyncProviderBase {
		/// <summary>
		/// Constructor with the data connection
		/// </summary>
		/// <param name="connection"></param>
		public CdcSqlDestination(EvdeFen.Sql.IDataConnection connection) : base(connection) {}
		
		/// <summary>
		/// Creates and returns the default provider settings.
		/// </summary>
		/// <returns>
		/// Return the provider settings instance
		/// </returns>
		public override ProviderOptions GetDefaultSettings() {
			// The base defaults are kept in the axl field and have y switched on before being
			// handed back.
			axl = base.GetDefaultSettings();
			axl.y = true;
			ProviderOptions settings = axl;
			return settings;
		}

		/// <summary>
		/// Rewrites a rename table statement so that the new table keeps the catalog and schema of the original table.
		/// </summary>
		/// <param name="statement"></param>
		/// <returns></returns>
		public override string RewriteStatement(EvdeFen.Sql.SqlStatement statement) {
			// Only ALTER TABLE statements are inspected; any other statement goes straight to the
			// base rewrite.
			string sql;
			if (statement is EvdeFen.Sql.SqlAlterTableStatement) {
				EvdeFen.Sql.SqlAlterTableStatement alterStatement = (EvdeFen.Sql.SqlAlterTableStatement)statement;
				if (alterStatement.GetAlterTableAction().GetAlterOption() == EvdeFen.Sql.SqlAlterOptions.RENAME_TABLE) {
					EvdeFen.Sql.SqlTable table = alterStatement.GetTable();
					EvdeFen.Sql.ReNameTableAction renameAction = (EvdeFen.Sql.ReNameTableAction)alterStatement.GetAlterTableAction();
					EvdeFen.Sql.SqlTable newTable = renameAction.GetNameToTable();
					// When lp is true for both the catalog and schema of the rename target, the
					// action is replaced by one that uses the original table's catalog and schema
					// with the new name. For example, renaming db.s.a to a target b that passes
					// both checks yields db.s.b.
					if (FeatureFlags.lp(newTable.GetCatalog()) && FeatureFlags.lp(newTable.GetSchema())) {
						alterStatement.SetAlterTableAction(new EvdeFen.Sql.ReNameTableAction(new EvdeFen.Sql.SqlTable(table.GetCatalog(), table.GetSchema(), newTable.GetName())));
					}
				}
				// The possibly replaced statement still goes through the base rewrite, and ALTER
				// actions other than a rename pass through unchanged.
				sql = base.RewriteStatement(alterStatement);
			} else {
				sql = base.RewriteStatement(statement);
			}
			return sql;
		}
		
		/// <summary>
		/// Retrieves the column information.
		/// </summary>
		/// <param name="catalog"></param>
		/// <param name="schema"></param>
		/// <param name="table"></param>
		/// <returns>ColumnInfo array</returns>
		public override EvdeFen.Sql.ColumnInfo[] GetColumns(string catalog, string schema, string table) {
			A();
			string format = "Invoking getColumns({0}, {1}, {2})";
			TextBuilder where;
			EvdeFen.Sql.QueryParameterCollection parameters;
			EvdeFen.Sql.ColumnInfo[] columns;
			// Logs the three arguments before querying. Null arguments are handed to the formatter
			// as they are.
			this.C(FeatureFlags.xv(format, new string[3] {
				catalog,
				schema,
				table
			}), SyncLogger.N);
			where = new TextBuilder();
			// Only non-null arguments add a filter, and each value is bound as a named parameter
			// rather than spliced into the SQL. An empty string still adds a filter. For example,
			// catalog null, schema "dbo" and table "T" give " WHERE  SchemaName = @schema AND
			// TableName = @table". With all three null there is no WHERE, so every row of
			// sys_tablecolumns is read.
			parameters = new EvdeFen.Sql.QueryParameterCollection();
			if (catalog != null) {
				if (where.x() == 0) {
					where.PB(" WHERE ");
				}
				where.PB(" CatalogName = @catalog");
				parameters.Add(new EvdeFen.Sql.QueryParameter("catalog", catalog));
			}
			if (schema != null) {
				if (where.x() == 0) {
					where.PB(" WHERE ");
				} else {
					where.PB(" AND ");
				}
				where.PB(" SchemaName = @schema");
				parameters.Add(new EvdeFen.Sql.QueryParameter("schema", schema));
			}
			if (table != null) {
				if (where.x() == 0) {
					where.PB(" WHERE ");
				} else {
					where.PB(" AND ");
				}
				where.PB(" TableName = @table");
				parameters.Add(new EvdeFen.Sql.QueryParameter("table", table));
			}
			// The view name is fixed text, and only the filter values come from the caller.
			columns = ReadColumns("SELECT * FROM sys_tablecolumns" + where.ToString(), parameters);
			return columns;
		}
		
		/// <summary>
		/// Retrieves the column information as ColumnInfo instances.
		/// </summary>
		/// <param name="query"></param>
		/// <param name="parameters"></param>
		private EvdeFen.Sql.ColumnInfo[] ReadColumns(string query, EvdeFen.Sql.QueryParameterCollection parameters) {
			QueryResultReader reader = null;
			try {
				// If K throws, reader stays null and the finally block skips the release.
				// Otherwise the reader is released even when reading rows or logging fails.
				reader = K(query, parameters);
				EvdeFen.Sql.ColumnInfo[] columns = ReadColumnInfos(reader);
				this.C("Success getColumns. columnCount:" + columns.Length, SyncLogger.N);
				return columns;
			} finally {
				if (reader != null) {
					reader.A();
				}
			}
		}
		
		/// <summary>
		/// Retrieves the column information as ColumnInfo instances.
		/// </summary>
		/// <param name="reader"></param>
		private EvdeFen.Sql.ColumnInfo[] ReadColumnInfos(QueryResultReader reader) {
			// Each row becomes one ColumnInfo. Every read passes a fallback value, for example -99
			// for DataType, -1 for Ordinal, true for IsNullable, and false, 0 or "" elsewhere.
			ItemList<EvdeFen.Sql.ColumnInfo> list = new ItemList<EvdeFen.Sql.ColumnInfo>();
			while (reader.V()) {
				string catalogName = reader.y("CatalogName", "");
				string schemaName = reader.y("SchemaName", "");
				string tableName = reader.y("TableName", "");
				string columnName = reader.y("ColumnName", "");
				int dataType = reader.O("DataType", - 99);
				int length = reader.O("Length", 0);
				int numericScale = reader.O("NumericScale", 0);
				bool isNullable = reader.s("IsNullable", true);
				string description = reader.y("Description", "");
				int ordinal = reader.O("Ordinal", -1);
				bool isAutoIncrement = reader.s("IsAutoIncrement", false);
				bool isGenerated = reader.s("IsGeneratedColumn", false);
				bool isReadOnly = reader.s("IsReadOnly", false);
				bool isKey = reader.s("IsKey", false);
				int numericPrecision = reader.O("NumericPrecision", 0);
				bool isHidden = reader.s("IsHidden", false);
				string internalType = reader.y("InternalType", "");
				// The extra info always holds two entries, the label "SystemDataType" followed by
				// the InternalType value, even when that value is empty.
				ItemList<string> extraInfo = new ItemList<string>();
				extraInfo.Add("SystemDataType");
				extraInfo.Add(internalType);
				// The literal 0, true and null arguments are the same for every column and do not
				// come from the row.
				list.Add(new EvdeFen.Sql.ColumnInfo(ordinal, catalogName, schemaName, tableName, columnName, dataType, 0, length, numericPrecision, numericScale, isGenerated, true, isHidden, isNullable, isReadOnly, isKey, isAutoIncrement, description, null, extraInfo));
			}
			// The query has no ORDER BY, so the array follows whatever row order the server
			// returns.
			EvdeFen.Sql.ColumnInfo[] columns = list.Mh(typeof (EvdeFen.Sql.ColumnInfo));
			return columns;
		}
		
		/// <summary>
		/// Returns the temp table prefix string, depending on the server version.
		/// </summary>
		/// <param name="isLocal"></param>
		/// <returns></returns>
		public override string GetTempKeyword(bool isLocal) {
			// Servers whose f().k is 21 or more get "LOCAL TEMP" and all others get "TEMP". The
			// isLocal argument is not consulted.
			string keyword = f().k >= 21 ? "LOCAL TEMP" : "TEMP";
			return keyword;
		}

		/// <summary>
		/// Creates the temp table.
		/// </summary>
		/// <param name="table"></param>
		/// <param name="subquery"></param>
		/// <param name="pkName"></param>
		/// <param name="isTemp"></param>
		public override void CreateTempTableAs(EvdeFen.Sql.SqlTable table, string subquery, string pkName, bool isTemp) {
			// Each part of the name passes through L before the double-quoted full name is built.
			EvdeFen.Sql.SqlTable tempTable = new EvdeFen.Sql.SqlTable(L(table.GetCatalog()), L(table.GetSchema()), L(table.GetName()));
			string fullName = tempTable.GetFullName('\"');
			// When isTemp is false the keyword is empty, so a plain table is created.
			string tempKeyword = isTemp ? GetTempKeyword(true) : "";
			// The subquery is inserted verbatim, and its result columns become the new table's
			// columns.
			string createSql = "CREATE " + tempKeyword + " TABLE " + fullName + " AS (" + subquery + ")";
			try {
				// A failed CREATE is wrapped in MirorelException and rethrown, so the ALTER below
				// never runs for a table that was not made.
				this.vv(new EvdeFen.Sql.SQLQuery(new EvdeFen.Sql.SqlParser(createSql, null, EvdeFen.Sql.StatementType.UNKNOWN), 1), null, 0);
			} catch (System.Exception ex) {
				throw new MirorelException("[CDC Destination]", "Failed to create the temp table, table: '" + fullName + "', error: " + FeatureFlags.YH(ex), ex);
			}
			// The primary key is added in a second statement once the table exists, and pkName is
			// inserted verbatim.
			string alterSql = "ALTER TABLE " + fullName + " ADD PRIMARY KEY(" + pkName + ")";
			try {
				this.vv(new EvdeFen.Sql.SQLQuery(new EvdeFen.Sql.SqlParser(alterSql, null, EvdeFen.Sql.StatementType.UNKNOWN), 1), null, 0);
			} catch (System.Exception ex) {
				throw new MirorelException("[CDC Destination]", "Failed to add primary key for the temp table, table: '" + fullName + "', error: " + FeatureFlags.YH(ex), ex);
			}
		}
		
		/// <summary>
		/// Prepare the temp table for the applying changes.
		/// </summary>
		public override EvdeFen.Sql.SqlTable CreateTempTable(EvdeFen.Sql.SqlTable originalTable, EvdeFen.Sql.SqlTable table, bool dropExisting, SyncOptions options) {
			EvdeFen.Sql.SqlTable tempTable = new EvdeFen.Sql.SqlTable(L(table.GetCatalog()), L(table.GetSchema()), L(table.GetName()));
			// A failed drop is only logged, so creation is still attempted. This path uses the
			// unquoted full name.
			if (dropExisting) {
				string fullName = tempTable.GetFullName();
				string dropSql = FeatureFlags.xN("DROP TABLE IF EXISTS {0}", fullName);
				EvdeFen.Sql.SqlParser parser = new EvdeFen.Sql.SqlParser(dropSql, null, EvdeFen.Sql.StatementType.UNKNOWN);
				try {
					this.vv(new EvdeFen.Sql.SQLQuery(parser, 1), null, 0);
				} catch (System.Exception ex) {
					J(SyncLogger.axd, "Unable to drop the temp table[{0}], error: {1}", new string[2] {
						fullName,
						FeatureFlags.YH(ex)
					});
				}
			}
			try {
				// Both checks here throw inside the try, so the catch below rewraps them the same
				// way as a failure in creation.
				if (originalTable == null || (FeatureFlags.lp(originalTable.GetName()) || tempTable == null || FeatureFlags.lp(tempTable.GetName()))) {
					throw new System.Exception("Lack of the original table name or temp table name.");
				}
				// The columns come from originalTable, not from table, so the temp table copies
				// the original's layout. A failed lookup or an empty result stops creation.
				EvdeFen.Sql.ColumnInfo[] columns = GetColumns(originalTable.GetCatalog(), originalTable.GetSchema(), originalTable.GetName());
				if (columns == null || columns.Length < 1) {
					throw new System.Exception("Lack of the column information.");
				}
				// Unlike GetTempKeyword, a server below 21 is given null here instead of "TEMP".
				string tempKeyword = f().k >= 21 ? "LOCAL TEMP" : null;
				TempTableCreator.X(this, tempTable, columns, tempKeyword, null, options);
			} catch (System.Exception ex) {
				throw ExceptionFactory.n(NM(), "Failed to create the temp table \'{0}\'. Error message: [{1}].", new object[2] {
					tempTable == null ? "" : tempTable.GetFullName(),
					FeatureFlags.YH(ex)
				});
			}
			return tempTable;
		}
		
		/// <summary>
		/// Apply the changes.
		/// </summary>
		/// <param name="srcTable"></param>
		/// <param name="destTable"></param>
		/// <param name="options"></param>
		public override void ApplyChanges(EvdeFen.Sql.SqlTable srcTable, EvdeFen.Sql.SqlTable destTable, SyncOptions options) {
			// Both names are normalised through L. The string forms below serve BuildMergeSql,
			// while BuildSyncUpdateSql derives its own from the tables.
			EvdeFen.Sql.SqlTable dest = new EvdeFen.Sql.SqlTable(L(destTable.GetCatalog()), L(destTable.GetSchema()), L(destTable.GetName()));
			EvdeFen.Sql.SqlTable src = new EvdeFen.Sql.SqlTable(L(srcTable.GetCatalog()), L(srcTable.GetSchema()), L(srcTable.GetName()));
			// options.X is the key column used to match source and destination rows in every
			// statement.
			string keyColumn = options.X;
			string destName = iT(SyncLogger.dB(dest, axs));
			string srcName = iT(SyncLogger.dB(src, axs));
			string sql = "";
			// This path runs the update and then an insert of only the newest active source row
			// for each key.
			if (options.F && options.D) {
				sql = BuildSyncUpdateSql(dest, src, keyColumn, false);
				this.vv(new EvdeFen.Sql.SQLQuery(new EvdeFen.Sql.SqlParser(sql, null, EvdeFen.Sql.StatementType.UNKNOWN), 1), null, 0);
				sql = BuildSyncUpdateSql(dest, src, keyColumn, true);
				this.vv(new EvdeFen.Sql.SQLQuery(new EvdeFen.Sql.SqlParser(sql, null, EvdeFen.Sql.StatementType.UNKNOWN), 1), null, 0);
			} else if (options.g(4)) {
				sql = BuildMergeSql(destName, srcName, keyColumn, false);
				this.vv(new EvdeFen.Sql.SQLQuery(new EvdeFen.Sql.SqlParser(sql, null, EvdeFen.Sql.StatementType.UNKNOWN), 1), null, 0);
			} else {
				// The default path closes matching rows and then copies every source row with
				// SELECT *. That copy works only if source and destination have the same number
				// and order of columns.
				sql = BuildMergeSql(destName, srcName, keyColumn, false);
				this.vv(new EvdeFen.Sql.SQLQuery(new EvdeFen.Sql.SqlParser(sql, null, EvdeFen.Sql.StatementType.UNKNOWN), 1), null, 0);
				sql = BuildMergeSql(destName, srcName, keyColumn, true);
				this.vv(new EvdeFen.Sql.SQLQuery(new EvdeFen.Sql.SqlParser(sql, null, EvdeFen.Sql.StatementType.UNKNOWN), 1), null, 0);
			}
		}
		
		/// <summary>
		/// The sql used for applying CDC change data, supports both tracking table mode and sync table mode.
		/// </summary>
		/// <param name="destTable"></param>
		/// <param name="srcTable"></param>
		/// <param name="keyColumnName"></param>
		/// <param name="isInsert"></param>
		/// <returns></returns>
		protected internal string BuildMergeSql(string destTable, string srcTable, string keyColumnName, bool isInsert) {
			string sql;
			// The insert string has no trailing semicolon, unlike the update.
			if (isInsert) {
				sql = "INSERT INTO " + destTable + " SELECT * FROM " + srcTable;
			} else {
				// With destTable "d", srcTable "s" and key "id", this builds "UPDATE d SET
				// _cdatasync_active = 0, _cdatasync_end = s._cdatasync_start FROM s WHERE d.id =
				// s.id AND d._cdatasync_active = 1;". Names and key are used exactly as given and
				// are not passed through C.
				string update = "UPDATE " + destTable;
				string set = update + " SET _cdatasync_active = 0, _cdatasync_end = " + srcTable + "._cdatasync_start FROM " + srcTable;
				string where = set + " WHERE " + destTable + ".";
				string join = where + keyColumnName + " = " + srcTable + ".";
				string full = join + keyColumnName + " AND " + destTable + "._cdatasync_active = 1;";
				sql = full;
			}
			return sql;
		}
		
		/// <summary>
		/// The sql used for applying CDC batch change data, supports both tracking table mode and sync table mode.
		/// </summary>
		/// <param name="destTable"></param>
		/// <param name="srcTable"></param>
		/// <param name="keyColumnName"></param>
		/// <param name="isInsert"></param>
		/// <returns></returns>
		protected internal string BuildSyncUpdateSql(EvdeFen.Sql.SqlTable destTable, EvdeFen.Sql.SqlTable srcTable, string keyColumnName, bool isInsert) {
			// The column list comes from the destination, so the insert fills only the
			// destination's columns and reads each one by name from the source. This issues one
			// metadata query for each call.
			EvdeFen.Sql.ColumnInfo[] columns = GetColumns(destTable.GetCatalog(), destTable.GetSchema(), destTable.GetName());
			string destName = iT(SyncLogger.dB(destTable, axs));
			string srcName = iT(SyncLogger.dB(srcTable, axs));
			TextBuilder builder = new TextBuilder();
			string sql;
			if (isInsert) {
				builder.PB("INSERT INTO " + destName + " (");
				// The last column closes the parenthesis, and every earlier one is followed by a
				// comma.
				for (int index = 0; index < columns.Length; index++) {
					builder.PB(this.C(columns[index].GetColumnName()));
					if (index != columns.Length - 1) {
						builder.PB(", ");
					} else {
						builder.PB(")");
					}
				}
				builder.PB(" SELECT ");
				for (int index = 0; index < columns.Length; index++) {
					builder.PB("[A].");
					builder.PB(this.C(columns[index].GetColumnName()));
					if (index != columns.Length - 1) {
						builder.PB(", ");
					}
				}
				// The join with subquery [B] finds the largest _cdatasync_start for each key. The
				// WHERE then keeps only the source row holding that value, and only if it is
				// active. For example, for key 7 with starts 10 and 12, only the row at 12 is
				// inserted. Two rows tied on the maximum would both be inserted.
				builder.PB(" FROM " + srcName + " AS [A] ");
				// joinBuilder and whereBuilder refer to the same builder, so their parts keep
				// appending to one statement.
				TextBuilder joinBuilder = builder;
				string[] joinParts = new string[9];
				joinParts[0] = "INNER JOIN (SELECT ";
				joinParts[1] = this.C(keyColumnName);
				joinParts[2] = ", max(";
				joinParts[3] = this.C("_cdatasync_start");
				joinParts[4] = ") AS [T] FROM ";
				joinParts[5] = srcName;
				joinParts[6] = " GROUP BY ";
				joinParts[7] = this.C(keyColumnName);
				joinParts[8] = ") AS [B] ";
				joinBuilder.PB(string.Concat(joinParts));
				builder.PB("ON [A]." + this.C(keyColumnName) + " = [B]." + this.C(keyColumnName));
				TextBuilder whereBuilder = builder;
				string[] whereParts = new string[5];
				whereParts[0] = " WHERE [A].";
				whereParts[1] = this.C("_cdatasync_start");
				whereParts[2] = " = [B].[T] AND [A].";
				whereParts[3] = this.C("_cdatasync_active");
				whereParts[4] = " = 1;";
				whereBuilder.PB(string.Concat(whereParts));
				sql = builder.ToString();
			} else {
				// This has the same shape as the update in BuildMergeSql, but the key and the
				// _cdatasync column names pass through C.
				string[] updateParts = new string[25];
				updateParts[0] = "UPDATE ";
				updateParts[1] = destName;
				updateParts[2] = " SET ";
				updateParts[3] = this.C("_cdatasync_active");
				updateParts[4] = " = 0, ";
				updateParts[5] = this.C("_cdatasync_end");
				updateParts[6] = " = ";
				updateParts[7] = srcName;
				updateParts[8] = ".";
				updateParts[9] = this.C("_cdatasync_start");
				updateParts[10] = " FROM ";
				updateParts[11] = srcName;
				updateParts[12] = " WHERE ";
				updateParts[13] = destName;
				updateParts[14] = ".";
				updateParts[15] = this.C(keyColumnName);
				updateParts[16] = " = ";
				updateParts[17] = srcName;
				updateParts[18] = ".";
				updateParts[19] = this.C(keyColumnName);
				updateParts[20] = " AND ";
				updateParts[21] = destName;
				updateParts[22] = ".";
				updateParts[23] = this.C("_cdatasync_active");
				updateParts[24] = " = 1;";
				builder.PB(string.Concat(updateParts));
				sql = builder.ToString();
			}
			return sql;
		}
	}
}
