/*
 * Adapts the shared sync provider to a Databricks target by overriding how settings are built, how
 * statements are rewritten, which column types exist and how history rows are synced. RunSync
 * drives the main flow: it rebuilds both table names, then builds and runs one or two SQL
 * statements from BuildSyncStatement or BuildJoinSyncStatement, always the MERGE before the
 * INSERT. Those statements keep history through the _cdatasync_active, _cdatasync_start and
 * _cdatasync_end columns. CreateSyncSettings and ApplyOptions share the axl field, which
 * CreateSyncSettings assigns and ApplyOptions then changes.
 */
using System;
using EvdeFen.Sql;

namespace App.Cryptography {
    internal class DatabricksSyncProvider : SyncProviderBase {
        public DatabricksSyncProvider(IDataConnection connection) : base(connection) {
        }

        /// <summary>
        /// Runs the base logic first and then sets C on the axl settings object, so that value wins
        /// over anything the base call set; axl is the object stored by CreateSyncSettings.
        /// </summary>
        protected internal override void ApplyOptions(bool value) {
            base.ApplyOptions(value);
            this.axl.C = true;
        }

        /// <summary>
        /// Keeps the base settings object in axl so ApplyOptions can change the same instance
        /// later, and sets y on it before returning.
        /// </summary>
        public override ProviderOptions CreateSyncSettings() {
            this.axl = base.CreateSyncSettings();
            this.axl.y = true;
            return this.axl;
        }

        /// <summary>
        /// CREATE TABLE statements have a TEMP or TEMPORARY table type cleared and then still go
        /// through the base rewrite. ALTER TABLE ... ADD statements are rewritten as text and
        /// returned at once, skipping the base rewrite. Every other statement goes straight to the
        /// base rewrite.
        /// </summary>
        public override string RewriteStatement(SqlStatement statement) {
            bool flag = statement is SqlCreateTableStatement;
            string result;
            if (flag) {
                SqlCreateTableStatement sqlCreateTableStatement = (SqlCreateTableStatement)statement;
                string tableType = sqlCreateTableStatement.GetTableType();
                // The table type is tested against both spellings through vw; when either test
                // passes, the type is replaced with an empty string, so the table is created as a
                // plain table.
                flag = FeatureFlags.vw(tableType, "TEMP") || FeatureFlags.vw(tableType, "TEMPORARY");
                if (flag) {
                    sqlCreateTableStatement.SetTableType("");
                }
            }
            else {
                flag = (statement is SqlAlterTableStatement);
                if (flag) {
                    SqlAlterTableStatement sqlAlterTableStatement = (SqlAlterTableStatement)statement;
                    // Only the ADD_COLUMN alter option is reshaped; other ALTER TABLE actions fall
                    // through to the base rewrite.
                    flag = (sqlAlterTableStatement.GetAlterTableAction().GetAlterOption() == SqlAlterOptions.ADD_COLUMN);
                    if (flag) {
                        string text = sqlAlterTableStatement.ToString();
                        // Searching the upper-cased copy finds " ADD " in any letter case. The
                        // offsets it yields are then used on the original text, so the statement's
                        // own casing is kept.
                        string text2 = text.ToUpper();
                        flag = (text2.IndexOf(" ADD ") > 0);
                        if (flag) {
                            int num = text2.IndexOf(" ADD ");
                            // The split point num + 5 is the index just past " ADD ". For "ALTER
                            // TABLE t ADD c INT", " ADD " is found at 13, so the split is at 18
                            // and the column definition after it is wrapped as "COLUMN (...)" with
                            // a closing parenthesis added.
                            result = StringHelper.A(text, 0, num + 5) + "COLUMN (" + StringHelper.J(text, num + 5) + ")";
                            return result;
                        }
                    }
                }
            }
            result = base.RewriteStatement(statement);
            return result;
        }

        /// <summary>
        /// The name is "t_temp_delete_" followed by the string E returns for the source table's
        /// catalog, schema and name. The new table keeps the source's catalog and schema, and the
        /// NU and T calls are made on it before it is returned.
        /// </summary>
        public override SqlTable CreateTempTable(SqlTable table, string flagColumn, ItemList<string> keyColumns) {
            string name = "t_temp_delete_" + this.E(table.GetCatalog(), table.GetSchema(), table.GetName());
            SqlTable result = new SqlTable(table.GetCatalog(), table.GetSchema(), name);
            base.NU(result, true);
            this.T(result, flagColumn, null, false);
            return result;
        }

        /// <summary>
        /// Builds an UPDATE that sets the flag column to true on every target row (alias D) that
        /// has a matching row in the source table (alias S) on all key columns. For keys [id,
        /// region], the subquery selects "id, region" and the conditions read "D.id = S.id AND
        /// D.region = S.region".
        /// </summary>
        public override string BuildUpdateExistsQuery(SqlTable table, string flagColumn, string sourceTable, ItemList<string> keyColumns) {
            TextBuilder columnList = new TextBuilder();
            TextBuilder conditions = new TextBuilder();
            int num = 0;
            while (num < keyColumns.Fr()) {
                string text = keyColumns.Mj(num);
                bool flag = num > 0;
                // Separators are written before every key except the first, so neither list starts
                // or ends with a separator.
                if (flag) {
                    columnList.PB(", ");
                    conditions.PB(" AND ");
                }
                columnList.PB(text);
                conditions.PB("D.").PB(text).PB(" = S.").PB(text);
                num++;
            }
            // The literal for true comes from Nl rather than being written inline, so this
            // provider controls how the boolean value is written.
            return new TextBuilder().PB("UPDATE ").PB(table.GetFullName()).PB(" AS D SET ").PB(flagColumn).PB(" = ").PB(this.Nl((object)true, 3, 0)).PB(" WHERE EXISTS (SELECT ").PB(columnList.ToString()).PB(" FROM ").PB(sourceTable).PB(" AS S WHERE ").PB(conditions).PB(")")
                .ToString();
        }

        public static bool IsDatabricksProvider(string providerName) {
            // Returns false at once when lp is true for the name; otherwise it is true when vl
            // matches either provider string.
            return !FeatureFlags.lp(providerName) && (FeatureFlags.vl(providerName, "databricks") || FeatureFlags.vl(providerName, "System.Data.CData.Databricks"));
        }

        /// <summary>
        /// Both tables are rebuilt with every name part passed through L before any SQL is built.
        /// options.X serves as the key column for every statement.
        /// </summary>
        public override void RunSync(SqlTable sourceTable, SqlTable targetTable, SyncOptions options) {
            SqlTable target = new SqlTable(this.L(targetTable.GetCatalog()), this.L(targetTable.GetSchema()), this.L(targetTable.GetName()));
            SqlTable source = new SqlTable(this.L(sourceTable.GetCatalog()), this.L(sourceTable.GetSchema()), this.L(sourceTable.GetName()));
            string x = options.X;
            string text = "";
            // When both F and D are set, the join-based statements are used; they first reduce the
            // source to its latest row for each key.
            bool flag = options.F && options.D;
            if (flag) {
                // The MERGE must run before the INSERT. It closes the target rows that are active
                // for a key; if the INSERT ran first, the newly inserted rows would be active with
                // the same keys and the MERGE would close them too.
                text = this.BuildJoinSyncStatement(target, source, x, false);
                this.vv(new SQLQuery(new SqlParser(text, null, StatementType.UNKNOWN), 1), null, 0);
                text = this.BuildJoinSyncStatement(target, source, x, true);
                this.vv(new SQLQuery(new SqlParser(text, null, StatementType.UNKNOWN), 1), null, 0);
            }
            else {
                // When g(4) is false, only the MERGE runs, so matching active rows are closed and
                // no new rows are added.
                flag = !options.g(4);
                if (flag) {
                    text = this.BuildSyncStatement(target, source, x, false);
                    this.vv(new SQLQuery(new SqlParser(text, null, StatementType.UNKNOWN), 1), null, 0);
                }
                else {
                    text = this.BuildSyncStatement(target, source, x, false);
                    this.vv(new SQLQuery(new SqlParser(text, null, StatementType.UNKNOWN), 1), null, 0);
                    text = this.BuildSyncStatement(target, source, x, true);
                    this.vv(new SQLQuery(new SqlParser(text, null, StatementType.UNKNOWN), 1), null, 0);
                }
            }
        }

        /// <summary>
        /// Returns twelve definitions in a fixed order: VARCHAR, BIT, BINARY, BIGINT, INTEGER,
        /// SMALLINT, FLOAT, DOUBLE, DECIMAL, DATE, TIME and TIMESTAMP. Where bbf holds
        /// placeholders, O names the values that fill them: "length" for BINARY({0}) and
        /// "precision, scale" for DECIMAL({0},{1}). VARCHAR names "length" in O, but its bbf has no
        /// placeholder.
        /// </summary>
        protected internal override PageInfo GetTypeDefinitions() {
            PageInfo definitions = new PageInfo();
            TypeDefinition varcharType = new TypeDefinition();
            varcharType.x = "VARCHAR";
            varcharType.d = 16;
            varcharType.o = 2147483647;
            varcharType.bbf = "VARCHAR";
            varcharType.O = "length";
            varcharType.H = "VARCHAR";
            varcharType.w = false;
            varcharType.N = true;
            varcharType.m = null;
            varcharType.I = null;
            definitions.Add(varcharType);
            TypeDefinition bitType = new TypeDefinition();
            bitType.x = "BIT";
            bitType.d = 3;
            bitType.o = 1;
            bitType.bbf = "BIT";
            bitType.O = null;
            bitType.H = "BIT";
            bitType.w = true;
            bitType.N = true;
            bitType.m = null;
            bitType.I = null;
            definitions.Add(bitType);
            TypeDefinition binaryType = new TypeDefinition();
            binaryType.x = "BINARY";
            binaryType.d = 1;
            binaryType.o = 2147483647;
            binaryType.bbf = "BINARY({0})";
            binaryType.O = "length";
            binaryType.H = "BINARY";
            binaryType.w = false;
            binaryType.N = true;
            binaryType.m = null;
            binaryType.I = null;
            definitions.Add(binaryType);
            TypeDefinition bigintType = new TypeDefinition();
            bigintType.x = "BIGINT";
            bigintType.d = 12;
            bigintType.o = 19;
            bigintType.bbf = "BIGINT";
            bigintType.O = null;
            bigintType.H = "BIGINT";
            bigintType.w = true;
            bigintType.N = true;
            bigintType.m = null;
            bigintType.I = null;
            definitions.Add(bigintType);
            TypeDefinition integerType = new TypeDefinition();
            integerType.x = "INTEGER";
            integerType.d = 11;
            integerType.o = 10;
            integerType.bbf = "INTEGER";
            integerType.O = null;
            integerType.H = "INTEGER";
            integerType.w = true;
            integerType.N = true;
            integerType.m = null;
            integerType.I = null;
            definitions.Add(integerType);
            TypeDefinition smallintType = new TypeDefinition();
            smallintType.x = "SMALLINT";
            smallintType.d = 10;
            smallintType.o = 5;
            smallintType.bbf = "SMALLINT";
            smallintType.O = null;
            smallintType.H = "SMALLINT";
            smallintType.w = true;
            smallintType.N = true;
            smallintType.m = null;
            smallintType.I = null;
            definitions.Add(smallintType);
            TypeDefinition floatType = new TypeDefinition();
            floatType.x = "FLOAT";
            floatType.d = 15;
            floatType.o = 24;
            floatType.bbf = "FLOAT";
            floatType.O = null;
            floatType.H = "FLOAT";
            floatType.w = true;
            floatType.N = true;
            floatType.m = null;
            floatType.I = null;
            definitions.Add(floatType);
            TypeDefinition doubleType = new TypeDefinition();
            doubleType.x = "DOUBLE";
            doubleType.d = 8;
            doubleType.o = 53;
            doubleType.bbf = "DOUBLE";
            doubleType.O = null;
            doubleType.H = "DOUBLE";
            doubleType.w = true;
            doubleType.N = true;
            doubleType.m = null;
            doubleType.I = null;
            definitions.Add(doubleType);
            TypeDefinition decimalType = new TypeDefinition();
            decimalType.x = "DECIMAL";
            decimalType.d = 7;
            decimalType.o = 38;
            decimalType.bbf = "DECIMAL({0},{1})";
            decimalType.O = "precision, scale";
            decimalType.H = "DECIMAL";
            decimalType.w = true;
            decimalType.N = false;
            decimalType.m = "38";
            decimalType.I = "0";
            definitions.Add(decimalType);
            TypeDefinition dateType = new TypeDefinition();
            dateType.x = "DATE";
            dateType.d = 5;
            dateType.o = 3;
            dateType.bbf = "DATE";
            dateType.O = null;
            dateType.H = "DATE";
            dateType.w = true;
            dateType.N = true;
            dateType.m = null;
            dateType.I = null;
            definitions.Add(dateType);
            TypeDefinition timeType = new TypeDefinition();
            timeType.x = "TIME";
            timeType.d = 17;
            timeType.o = 5;
            timeType.bbf = "TIME";
            timeType.O = null;
            timeType.H = "TIME";
            timeType.w = true;
            timeType.N = true;
            timeType.m = null;
            timeType.I = null;
            definitions.Add(timeType);
            TypeDefinition timestampType = new TypeDefinition();
            timestampType.x = "TIMESTAMP";
            timestampType.d = 6;
            timestampType.o = 8;
            timestampType.bbf = "TIMESTAMP";
            timestampType.O = null;
            timestampType.H = "TIMESTAMP";
            timestampType.w = true;
            timestampType.N = true;
            timestampType.m = null;
            timestampType.I = null;
            definitions.Add(timestampType);
            return definitions;
        }

        /// <summary>
        /// Alters a working copy taken through y(), so the later changes apply to that copy and not
        /// to the options passed in. When g(1) holds, the data type and size alteration flags are
        /// cleared and logged before the base implementation gets the adjusted options.
        /// </summary>
        public override SyncResult ApplyAlterOptions(IResultSet resultSet, SqlTable table, SyncOptions options) {
            SyncOptions syncOptions = options.y();
            bool flag = syncOptions.g(1);
            if (flag) {
                flag = syncOptions.W(32);
                if (flag) {
                    // -33 is the bitwise complement of 32, so this clears only bit 32 of N; -17
                    // below clears bit 16 in the same way. For example, N = 48 becomes 16 here and
                    // 0 after both steps.
                    syncOptions.N &= -33;
                    this.S(SyncLogger.axd, "[" + this.Nc() + "|Q-Id]\t[SQL |Cache ] ", "The column data type alteration is disabled.", null);
                }
                flag = syncOptions.W(16);
                if (flag) {
                    syncOptions.N &= -17;
                    this.S(SyncLogger.axd, "[" + this.Nc() + "|Q-Id]\t[SQL |Cache ] ", "The column size alteration is disabled.", null);
                }
            }
            return base.ApplyAlterOptions(resultSet, table, syncOptions);
        }

        /// <summary>
        /// Both table names go through dB and iT before they are placed in the SQL. With insert set
        /// to true, every source row is appended by SELECT *, so the source columns must match the
        /// target's columns in order and count.
        /// </summary>
        protected internal string BuildSyncStatement(SqlTable target, SqlTable source, string keyColumn, bool insert) {
            string text = this.iT(SyncLogger.dB(target, this.axs));
            string text2 = this.iT(SyncLogger.dB(source, this.axs));
            string result;
            if (insert) {
                result = string.Concat(new string[]
                {
                    "INSERT INTO ",
                    text,
                    " SELECT * FROM ",
                    text2
                });
            }
            else {
                // Closes the history for changed keys: each target row that is still active and
                // shares a key with a source row gets _cdatasync_active set to false and
                // _cdatasync_end set to that source row's _cdatasync_start.
                result = string.Concat(new string[]
                {
                    "MERGE INTO ",
                    text,
                    " AS A USING ",
                    text2,
                    " AS B ON (A.",
                    base.C(keyColumn),
                    " = B.",
                    base.C(keyColumn),
                    " AND A.",
                    base.C("_cdatasync_active"),
                    " = true) WHEN MATCHED THEN UPDATE SET A.",
                    base.C("_cdatasync_active"),
                    " = False, A.",
                    base.C("_cdatasync_end"),
                    " = B.",
                    base.C("_cdatasync_start"),
                    ";"
                });
            }
            return result;
        }

        /// <summary>
        /// Like BuildSyncStatement, but it joins the source to a per-key MAX(_cdatasync_start)
        /// subquery, so only the latest source version of each key is used. If a key has starts 10
        /// and 20, only the row with start 20 passes. Rows that tie on the maximum all pass.
        /// </summary>
        protected internal string BuildJoinSyncStatement(SqlTable target, SqlTable source, string keyColumn, bool insert) {
            // The column list is read from the target table and is also used to select source
            // columns by name, so every target column must exist in the source.
            ColumnInfo[] columns = this.GetColumns(target.GetCatalog(), target.GetSchema(), target.GetName());
            string text = this.iT(SyncLogger.dB(target, this.axs));
            string text2 = this.iT(SyncLogger.dB(source, this.axs));
            TextBuilder builder = new TextBuilder();
            string result;
            if (insert) {
                builder.PB("INSERT INTO " + text + " (");
                int num = 0;
                // The closing parenthesis of the column list is written after the last column
                // name, in place of a separator.
                while (num < columns.Length) {
                    builder.PB(base.C(columns[num].GetColumnName()));
                    bool flag = num != columns.Length - 1;
                    if (flag) {
                        builder.PB(", ");
                    }
                    else {
                        builder.PB(")");
                    }
                    num++;
                }
                builder.PB(" SELECT ");
                int num2 = 0;
                while (num2 < columns.Length) {
                    builder.PB("`A`.");
                    builder.PB(base.C(columns[num2].GetColumnName()));
                    bool flag2 = num2 != columns.Length - 1;
                    if (flag2) {
                        builder.PB(", ");
                    }
                    num2++;
                }
                builder.PB(" FROM " + text2 + " AS `A` ");
                builder.PB(string.Concat(new string[]
                {
                    "INNER JOIN (SELECT ",
                    base.C(keyColumn),
                    ", max(",
                    base.C("_cdatasync_start"),
                    ") AS `T` FROM ",
                    text2,
                    " GROUP BY ",
                    base.C(keyColumn),
                    ") AS `B` "
                }));
                builder.PB("ON `A`." + base.C(keyColumn) + " = `B`." + base.C(keyColumn));
                // The INSERT also requires the latest source row to have _cdatasync_active equal
                // to 1, so a latest version that is inactive is not inserted.
                builder.PB(" WHERE `A`." + base.C("_cdatasync_start") + " = `B`.`T` AND `A`." + base.C("_cdatasync_active") + " = 1;");
                result = builder.ToString();
            }
            else {
                // The USING clause is the same latest-row-per-key selection as in the INSERT,
                // aliased as C; unlike the INSERT, it does not filter on _cdatasync_active.
                builder.PB("MERGE INTO " + text + " AS A USING (SELECT ");
                int num3 = 0;
                while (num3 < columns.Length) {
                    builder.PB("`A`.");
                    builder.PB(base.C(columns[num3].GetColumnName()));
                    bool flag3 = num3 != columns.Length - 1;
                    if (flag3) {
                        builder.PB(", ");
                    }
                    num3++;
                }
                builder.PB(" FROM " + text2 + " AS `A` INNER JOIN (SELECT " + base.C(keyColumn) + ", MAX(`_cdatasync_start`) AS `T` FROM ");
                builder.PB(string.Concat(new string[]
                {
                    text2,
                    " GROUP BY ",
                    base.C(keyColumn),
                    ") AS `B` ON `A`.",
                    base.C(keyColumn),
                    " = `B`.",
                    base.C(keyColumn)
                }));
                builder.PB(" WHERE `A`.`_cdatasync_start` = `B`.`T`)");
                // Matching and the UPDATE follow BuildSyncStatement: an active target row is
                // closed with _cdatasync_end set to the _cdatasync_start of the latest source row
                // for its key.
                builder.PB(string.Concat(new string[]
                {
                    " AS `C` ON (`A`.",
                    base.C(keyColumn),
                    " = `C`.",
                    base.C(keyColumn),
                    " AND `A`.",
                    base.C("_cdatasync_active"),
                    " = true) WHEN MATCHED THEN UPDATE SET `A`.",
                    base.C("_cdatasync_active"),
                    " = False, `A`.",
                    base.C("_cdatasync_end"),
                    " = `C`.",
                    base.C("_cdatasync_start"),
                    ";"
                }));
                result = builder.ToString();
            }
            return result;
        }
    }
}
