/*
 * Turns a parsed SQL statement into XML fragments for a search request and keeps the results in
 * fields, which the parameterless getters return. Table and column metadata must be registered
 * first through A and W under lowercased names, and d(GA) reads the connection settings. p, or g
 * directly, then runs BuildColumns, U and BuildCriteria in that order, and for query statements
 * also stores the join mapping. Other entry points reuse the same expression walks: l for
 * record-reference lookups, mX for period lookups, h for last-modified bounds, and Q for copying
 * statement values into a record.
 */
namespace dno220X {
    using System;
    using System.Collections.Generic;
    using EvdeFen.Sql;
    
    internal partial class BBu 
    {
        /// <summary>
        /// Runs g with isSelect raised, so every branch guarded by isSelect throws on unsupported
        /// SQL instead of skipping it. The outcome is reported rather than thrown: Complete when g
        /// returns normally, Partial when anything escapes it. isJoinQuery is taken from the
        /// statement here, which replaces whatever d(GA) read from the settings; it later sets how
        /// strict the join criteria mapping is.
        /// </summary>
        public ResultInfo p(SqlStatement statement) {
            isSelect = true;
            isJoinQuery = statement.IsJoinQuery();
            ResultInfo result = ResultInfo.Complete;
            try
            {
                g(statement);
            }
            catch (Exception)
            {
                // Any exception lands here, including the validation errors that isSelect turns
                // on. Fields that g had already filled before the failure keep their new values;
                // for example, columns stays set when only BuildCriteria failed.
                result = ResultInfo.Partial;
            }
            // Reset after a failure as well, so later calls such as h or Q run in the lenient
            // mode, where unsupported parts are dropped silently.
            isSelect = false;
            return result;
        }
        /// <summary>
        /// Builds every output of a search in a fixed order: the column XML, then countMode from
        /// the select list, then the criteria XML, and for query statements the join-column
        /// mapping. Called without p, isSelect keeps its current value, which is false unless p is
        /// running, so unsupported parts are mostly skipped and exceptions reach the caller.
        /// </summary>
        public void g(SqlStatement statement) {
            BuildColumns(statement);
            // countMode is assigned only when a COUNT formula is selected, so a value left by an
            // earlier statement survives a statement without one.
            this.U(statement);
            this.BuildCriteria(statement);
            if (statement is SqlQueryStatement)
            {
                // GetJoinMappings runs again with the same column keys and strict checks that
                // BuildColumns used. A query without joins yields an empty string. Otherwise the
                // text has the shape mainAlias=basic,alias=joinName, for example
                // "o=basic,c=customerJoin", and what xG.XP returns for it with ',' is what r()
                // later hands out.
                joinColumns = xG.XP(GetJoinMappings((SqlQueryStatement)statement, "other:joincolumntypes", "other:joincolumnnames", "searchrowbasic", true), ',');
            }
        }
        /// <summary>
        /// Prepares a record-reference lookup instead of a search. The columns become true-valued
        /// flag elements for *_internalid columns and the criteria become recordRef lists,
        /// overwriting whatever an earlier g or mX left in columns and criteria.
        /// </summary>
        public void l(SqlQueryStatement query) {
            BuildRecordColumns(query);
            criteria = this.BuildRecordRefCriteria(query);
        }
        /// <summary>
        /// Fills only modifiedBefore and modifiedAfter. A statement with no WHERE clause passes
        /// null, which matches neither expression kind in ParseLastModifiedCriteria, so both bounds
        /// keep their previous values.
        /// </summary>
        public void h(SqlStatement statement) {
            ParseLastModifiedCriteria(statement, (SqlExpression)statement.GetCriteria());
        }
        /// <summary>
        /// Copies statement values into the record that source.Da() returns. SetColumnValues runs
        /// first with the selected column values, then SetCriteriaValues with the literal sides of
        /// AND-joined comparisons, so a column that appears both ways is written by both calls,
        /// criteria last.
        /// </summary>
        public qKl Q(SqlStatement statement, qAx source) {
            qKl record = source.Da();
            record.sV(true);
            SetColumnValues(record, statement);
            SetCriteriaValues(record, statement.GetCriteria());
            return record;
        }
        /// <summary>
        /// Column metadata must be registered here for every table alias before a build runs. The
        /// name is lowercased because every later read of columnMaps passes a lowercased alias, so
        /// registering "SO" and querying with alias "so" line up.
        /// </summary>
        public void W(string name, MB columnMap)
        {
            columnMaps.d(name.ToLower(), columnMap);
        }
        /// <summary>
        /// Table metadata is keyed the same way. Its extra-info entries (search name, search type,
        /// join lists, custom-table flag, internal id, list name) drive most of the branching
        /// below.
        /// </summary>
        public void A(string name, TableInfo table)
        {
            tableInfos.d(name.ToLower(), table);
        }
        /// <summary>
        /// Column XML from the last BuildColumns or BuildRecordColumns. BuildColumns stores an
        /// empty string when no supported column produced output.
        /// </summary>
        public string d()
        {
            return columns;
        }
        /// <summary>
        /// Criteria from the last build. mX can leave either XML or a "periodname:" prefixed value
        /// here, and Q(string) can set it directly.
        /// </summary>
        public string Q()
        {
            return criteria;
        }
        /// <summary>
        /// Empty until a selected COUNT formula is seen, then "CountOnly" or "InlineCount".
        /// </summary>
        public string h()
        {
            return countMode;
        }
        /// <summary>
        /// Set only by h, from a comparison that puts the last-modified column below a literal. The
        /// text is the literal parsed by EG.C and formatted through tG.
        /// </summary>
        public string K()
        {
            return modifiedBefore;
        }
        public string W()
        {
            return modifiedAfter;
        }
        /// <summary>
        /// Null until g runs on a query statement.
        /// </summary>
        public string[] r()
        {
            return joinColumns;
        }
        /// <summary>
        /// Right-hand value of a non-negated internalid equality seen by ParseCriteria. Every
        /// non-negated AND or OR node clears it after visiting its children, so it keeps a value
        /// only when the whole WHERE clause is that single comparison.
        /// </summary>
        public string A()
        {
            return internalIdFilter;
        }
        /// <summary>
        /// Becomes true after SELECT *, after * inside a selected formula, after BuildRecordColumns
        /// sees a lone *, or after O(true). The builders never set it back to false.
        /// </summary>
        public bool M()
        {
            return isWildcard;
        }
        /// <summary>
        /// Keys are "alias.column" with the column lowercased, and each value lists the distinct
        /// output aliases requested for that column.
        /// </summary>
        public fzv<string, fiB<string>> T()
        {
            return columnAliases;
        }
        /// <summary>
        /// Reads the connection settings. Call it before the first build: apiVersion is used once
        /// by LoadPredefinedDateValues, and the loaded list is then kept for the life of the
        /// instance.
        /// </summary>
        public void d(GA settings)
        {
            convertDateTimeToGmt = settings.tI("convertdatetimetogmt", false);
            useMemorizedSearch = settings.tI(Bnw.D, false);
            // apiVersion keeps its current value, "2021_2" by default, whenever xG.AI holds for
            // the Bnw.Ly connection property.
            apiVersion = !xG.AI(settings.GetConnectionProperty(Bnw.Ly)) ? settings.GetConnectionProperty(Bnw.Ly) : apiVersion;
            // p overwrites this from the statement itself, so the setting only matters when g runs
            // without p.
            isJoinQuery = settings.tI(Bnw.LW, false);
            // When on, WriteCriteria refuses enumeration filters other than the type, subType and
            // costingMethod fields that AddTypeCriteria generates.
            supportEnhancedSql = settings.tI("supportenhancedsql", true);
        }
        public void Q(string value)
        {
            // The next g, l or mX replaces it again.
            criteria = value;
        }
        public void W(string value)
        {
            // GetSearchName falls back to this for tables whose metadata has no searchname entry.
            defaultSearchName = value;
        }
        public void O(bool value)
        {
            isWildcard = value;
        }
        /// <summary>
        /// Produces the &lt;platformSearch:columns&gt; block. A single-table statement resolves its
        /// selected names against one column map and writes one "basic" element. A join query
        /// groups the selected columns by table alias, maps each alias to a join element through
        /// GetJoinMappings and writes one element per join name. The result goes into columns,
        /// which ends up an empty string when no element was written.
        /// </summary>
        private void BuildColumns(SqlStatement statement) {
            string result = "";
            // searchColumns collects the element XML. unsupportedColumns gathers "alias.column"
            // names on the join path and is reported once, after all joins have been processed.
            qGG searchColumns = new qGG();
            qGG unsupportedColumns = new qGG();
            if (!statement.IsJoinQuery())
            {
                bool isCustomTable = false;
                TableInfo table = null;
                MB columnMap = null;
                try
                {
                    // Any exception while reading the metadata is rethrown as an Ew with code
                    // "500" and the xG.kS text of the original exception.
                    columnMap = columnMaps.p(statement.GetTable().GetAlias().ToLower());
                    table = tableInfos.p(statement.GetTable().GetAlias().ToLower());
                }
                catch (Exception ex)
                {
                    throw new Ew("500", xG.kS(ex));
                }
                // A custom record table needs a recType element naming its internal id at the top
                // of its basic element, so that the search stays within that record type.
                isCustomTable = xG.Rt(table.GetExtraInfo("other:iscustomtable"), false);
                string recordType = "";
                if (isCustomTable)
                {
                    recordType = string.Format("        <platformCommon:recType platformCore:internalId=\"{0}\"/>\r\n", xG.Ro(table.GetExtraInfo("other:internalid"), ""));
                }
                fiB<string> fieldList = new fiB<string>();
                EvdeFen.Sql.SqlCollectionEnum<EvdeFen.Sql.SqlColumn> columnEnum = statement.GetColumns().GetEnumerator();
                try
                {
                    while (columnEnum.MoveNext())
                    {
                        EvdeFen.Sql.SqlColumn column = columnEnum.Current;
                        if (column is SqlFormulaColumn)
                        {
                            // Because of operator precedence this reads !isSelect || (count name
                            // && one parameter && that parameter is a plain column). Outside p
                            // every formula is accepted. Inside p only a COUNT over exactly one
                            // column, such as COUNT(name), passes, while SUM(a) or COUNT(a, b)
                            // throws.
                            if (!isSelect || xG.RA(column.GetColumnName(), "count") && ((SqlFormulaColumn)column).GetParameters().Size() == 1 && ((SqlFormulaColumn)column).GetParameters().Get(0) is SqlGeneralColumn)
                            {
                                // The formula's column arguments are added to fieldList like
                                // directly selected columns; the formula itself produces no XML.
                                this.CollectFormulaColumns(fieldList, (SqlFormulaColumn)column, statement.GetTable(), statement.IsJoinQuery());
                            }
                             else
                            {
                                throw new Ew("NetsuiteSelect", "Invalid Query. Unrecognized formula selected.");
                            }

                        }
                         else if (column is SqlWildcardColumn)
                        {
                            // Only flags the wildcard and adds no names. SELECT * alone therefore
                            // leaves fieldList and the columns block empty, and callers detect the
                            // case through M().
                            isWildcard = true;
                        }
                         else if (column is SqlGeneralColumn)
                        {
                            fieldList.Add(column.GetColumnName());
                            // The key uses the table alias as written plus the lowercased column,
                            // and the value is the bare output alias. For example, SELECT Name AS
                            // n FROM t gives "t.name" -> n.
                            AddColumnAlias(statement.GetTable().GetAlias() + "." + column.GetColumnName().ToLower(), column.GetAlias());
                        }
                         else if (isSelect)
                        {
                            // Any other column kind fails in select mode and is skipped otherwise.
                            throw new Ew("NetsuiteSelect", "Invalid Query. Unrecognized column " + column.GetColumnName() + ".");
                        }
                    }
                }
                finally {
                    // The enumerator is disposed even when a column throws.
                    if (!(columnEnum == null))
                    {
                        ((IDisposable)columnEnum).Dispose();
                    }
                }
                // reportUnsupported is the isJoinQuery field. Through p it equals
                // statement.IsJoinQuery(), which is false in this branch, so an unsupported column
                // sends AppendBasicColumns down its result.A(0) path instead of throwing.
                AppendBasicColumns(searchColumns, columnMap, fieldList, recordType, "basic", isJoinQuery);
            }
             else if (statement is SqlQueryStatement)
            {
                // fieldMap maps a lowercased table alias to the lowercased column names selected
                // from it, each once. The sorted dictionary keeps iteration independent of the
                // order of the select list.
                SortedDictionary<string, fiB<string>> fieldMap = new SortedDictionary<string, fiB<string>>();
                EvdeFen.Sql.SqlCollectionEnum<EvdeFen.Sql.SqlColumn> columnEnum = statement.GetColumns().GetEnumerator();
                try
                {
                    while (columnEnum.MoveNext())
                    {
                        EvdeFen.Sql.SqlColumn column = columnEnum.Current;
                        if (column is SqlFormulaColumn)
                        {
                            // Formulas over joins are refused in select mode. Outside it, their
                            // column arguments are gathered into fieldMap.
                            if (isSelect)
                            {
                                throw new Ew("NetsuiteSelect", "Invalid Query. Formulas not available on joins.");
                            }

                            CollectJoinFormulaColumns(statement, fieldMap, (SqlFormulaColumn)column, statement.IsJoinQuery());
                        }
                         else if (column is SqlWildcardColumn)
                        {
                            // An unqualified * expands every table yielded by the loop over
                            // columnMaps.K(), each name resolved through the statement to the
                            // alias used in the query.
                            if ((object)column.GetTable() == null)
                            {
                                qTC tableNames = columnMaps.K();
                                while (tableNames.sG()) {
                                    string tableName = (string)tableNames.sN();
                                    this.AddWildcardColumns(fieldMap, ((SqlQueryStatement)statement).GetResolvedTable(tableName).GetAlias(), statement.IsJoinQuery(), tableName);
                                }
                            }
                             else
                            {
                                // A qualified t.* expands only that table, by its alias and name.
                                this.AddWildcardColumns(fieldMap, column.GetTable().GetAlias(), statement.IsJoinQuery(), column.GetTable().GetName());
                            }
                        }
                         else if (column is SqlGeneralColumn && column.GetTable() != null)
                        {
                            string alias = column.GetTable().GetAlias().ToLower();
                            if (!fieldMap.ContainsKey(alias)) {
                                fieldMap.Add(alias, new fiB<string>());
                            }

                            if (!fieldMap[alias].Contains(column.GetColumnName().ToLower())) {
                                fieldMap[alias].Add(column.GetColumnName().ToLower());
                            }

                            // Unlike the single-table path, the alias value carries the table
                            // prefix. So c.name AS nm gives "c.name" -> "c.nm", and same-named
                            // columns of two tables stay apart.
                            AddColumnAlias(column.GetTable().GetAlias() + "." + column.GetColumnName().ToLower(), column.GetTable().GetAlias() + "." + column.GetAlias());
                        }
                         else if (isSelect)
                        {
                            // This is also where an unqualified plain column in a join ends up,
                            // since only table-qualified columns are accepted above.
                            throw new Ew("NetsuiteSelect", "Invalid Query. Unrecognized column " + column.GetColumnName() + ".");
                        }
                    }
                }
                finally {
                    if (!(columnEnum == null))
                    {
                        ((IDisposable)columnEnum).Dispose();
                    }
                }
                // Strict mode is used, so a join that the metadata cannot express throws here
                // before any XML is written.
                string[] mappings = xG.XP(GetJoinMappings((SqlQueryStatement)statement, "other:joincolumntypes", "other:joincolumnnames", "searchrowbasic", true), ',');
                SortedDictionary<string, fiB<string>> joinTables = new SortedDictionary<string, fiB<string>>();
                // Inverts the mapping into join name -> aliases.
                // "o=basic,c=customerJoin,d=customerJoin" gives basic:[o] and customerJoin:[c, d],
                // so two aliases sharing a join element write into one block. Each entry needs an
                // '=', and GetJoinMappings writes one into every pair.
                for (int i = 0; i < mappings.Length; i++)
                {
                    string alias = mappings[i].Substring(0, mappings[i].IndexOf('='));
                    string joinName = mappings[i].Substring(mappings[i].IndexOf('=') + 1);
                    fiB<string> aliases = null;
                    if (joinTables.ContainsKey(joinName)) {
                        aliases = joinTables[joinName];
                    }
                     else
                    {
                        aliases = new fiB<string>();
                        joinTables.Add(joinName, aliases);
                    }

                    aliases.Add(alias);
                }
                // Join names are visited in sorted order, so the column blocks follow the names
                // alphabetically, not the order of the joins in the SQL.
                foreach (KeyValuePair<string, fiB<string>> entry in joinTables)
                {
                    string joinName = entry.Key;
                    fiB<string> aliases = joinTables[joinName];
                    qGG joinColumnXml = new qGG();
                    // Zero means not yet known. The first alias whose search name is exactly
                    // TransactionSearchAdvanced or ItemSearchAdvanced fixes the kind for the whole
                    // join name, and later aliases cannot change it.
                    BBu.xg searchKind = 0;
                    // basicFields and customFields are shared by every alias of this join name.
                    // CollectJoinColumns clears both when one alias has an unsupported column,
                    // which also drops what earlier aliases had added.
                    fiB<string> basicFields = new fiB<string>();
                    fiB<string> customFields = new fiB<string>();
                    for (int i = 0; i < aliases.Ha(); i++)
                    {
                        string alias = aliases.Xa(i);
                        bool isCustomTable = false;
                        TableInfo table = null;
                        try {
                            table = tableInfos.p(alias.ToLower());
                            isCustomTable = xG.Rt(table.GetExtraInfo("other:iscustomtable"), false);
                        }
                        catch (Exception ex) {
                            throw new Ew("500", xG.kS(ex));
                        }

                        string searchName = GetSearchName(table);
                        if (searchKind == 0 && !xG.AI(searchName))
                        {
                            if (searchName.Equals("TransactionSearchAdvanced")) {
                                searchKind = BBu.xg.TransactionSearchAdvanced;
                            }
                             else if (searchName.Equals("ItemSearchAdvanced")) {
                                searchKind = BBu.xg.ItemSearchAdvanced;
                            }
                        }

                        // For a custom table, the main table carries its recType among its basic
                        // fields. A joined custom table instead gets a fixed customizationRef
                        // element with an empty custom row, and none of its selected columns.
                        bool includeColumns = true;
                        string recordType = "";
                        if (isCustomTable)
                        {
                            if (alias.Equals(statement.GetTable().GetAlias()))
                            {
                                recordType = string.Format("        <platformCommon:recType platformCore:internalId=\"{0}\"/>\r\n", xG.Ro(table.GetExtraInfo("other:internalid"), ""));
                            }
                             else
                            {
                                joinColumnXml.su("      <platformSearch:" + joinName + ">\r\n");
                                joinColumnXml.su(string.Format("        <platformCommon:customizationRef platformCore:scriptId=\"{0}\"/>\r\n", xG.Ro(table.GetExtraInfo("other:internalid"), ""), xG.Ro(table.GetExtraInfo("other:internalid"), "")));
                                joinColumnXml.su("        <platformCommon:searchRowBasic type=\"platformCommon:CustomRecordSearchRowBasic\"/>\r\n");
                                joinColumnXml.su("      </platformSearch:" + joinName + ">\r\n");
                                includeColumns = false;
                            }
                        }

                        // Columns are gathered only when the alias selected something and also has
                        // a registered column map, with both lookups using the lowercased alias.
                        if (includeColumns && fieldMap.ContainsKey(alias.ToLower()) && columnMaps.ContainsKey(alias.ToLower()))
                        {
                            // reportUnsupported is true here, so bad columns are named in
                            // unsupportedColumns and reported after every join name is done.
                            CollectJoinColumns(columnMaps.p(alias.ToLower()), fieldMap[alias.ToLower()], joinName, true, basicFields, customFields, unsupportedColumns, alias);
                            if (!xG.AI(recordType)) {
                                // recordType is appended after the main custom table's columns,
                                // not ahead of them as in the single-table path.
                                basicFields.Add(recordType);
                            }
                        }
                    }
                    // Advanced transaction and item searches always get the type column. The
                    // string must equal the one CollectJoinColumns builds, so that a type column
                    // that was also selected is not written twice.
                    if ((searchKind == BBu.xg.TransactionSearchAdvanced || searchKind == BBu.xg.ItemSearchAdvanced) && !basicFields.Contains("        <platformCommon:type/>\r\n")) {
                        basicFields.Add("        <platformCommon:type/>\r\n");
                    }

                    foreach (string field in basicFields)
                    {
                        // The opening element is written lazily, so a join name with no fields
                        // contributes nothing.
                        if (joinColumnXml.n() == 0) {
                            joinColumnXml.su("      <platformSearch:" + joinName + ">\r\n");
                        }

                        joinColumnXml.su(field);
                    }
                    for (int index = 0; index < customFields.Ha(); index++)
                    {
                        string field = customFields.Xa(index);
                        if (joinColumnXml.n() == 0) {
                            joinColumnXml.su("      <platformSearch:" + joinName + ">\r\n");
                        }

                        // All custom fields of the join share one customFieldList, opened before
                        // the first field and closed after the last.
                        if (index == 0) {
                            joinColumnXml.su("        <platformCommon:customFieldList>\r\n");
                        }

                        joinColumnXml.su(field);
                    }
                    if (customFields.Ha() > 0) {
                        joinColumnXml.su("        </platformCommon:customFieldList>\r\n");
                    }

                    // Closes the join element only when something was written for it.
                    if (joinColumnXml.n() > 0) {
                        joinColumnXml.su("      </platformSearch:" + joinName + ">\r\n");
                    }

                    searchColumns.su(joinColumnXml);
                }
            }
            // Thrown after every join name has been processed, so the message lists all offending
            // columns, for example [c.balance, d.memo].
            if (unsupportedColumns.n() > 0)
            {
                throw BnT.O("500", "The columns [{0}] may not be selected in a join query.", unsupportedColumns.ToString());
            }

            // When no supported column was found anywhere, result stays "" and columns is still
            // overwritten with it.
            if (searchColumns.n() > 0) {
                result = "    <platformSearch:columns>\r\n" + searchColumns + "    </platformSearch:columns>";
            }

            columns = result;
        }
        /// <summary>
        /// Expands a wildcard for one table. Every column of its map with a searchcolumn entry that
        /// xG.AI does not hold for is added once under the lowercased alias, and its output alias
        /// is registered. In a join the output alias gets the table alias and an underscore as
        /// prefix, so alias c and column Email give "c_Email"; otherwise it is the bare column
        /// name. The alias-map key keeps the alias's own case, while the fieldMap key is
        /// lowercased.
        /// </summary>
        private void AddWildcardColumns(SortedDictionary<string, fiB<string>> fieldMap, string alias, bool isJoin, string tableName) {
            string key = alias.ToLower();
            MB columnMap = columnMaps.p(key);
            for (int i = 0; i < columnMap.U(); i++)
            {
                ColumnInfo column = columnMap.O(i);
                string columnName = column.GetColumnName().ToLower();
                if (!xG.AI(column.GetExtraInfo("other:searchcolumn")))
                {
                    if (!fieldMap.ContainsKey(key)) {
                        fieldMap.Add(key, new fiB<string>());
                    }

                    if (!fieldMap[key].Contains(columnName)) {
                        fieldMap[key].Add(columnName);
                    }

                    AddColumnAlias(alias + "." + columnName, (isJoin ? alias + "_" : "") + column.GetColumnName());
                }
            }
        }
        /// <summary>
        /// Keeps a list of distinct output aliases per source column. SELECT name AS a, name AS b
        /// FROM t gives "t.name" -&gt; [a, b], and repeating AS a adds nothing.
        /// </summary>
        private void AddColumnAlias(string key, string alias)
        {
            fiB<string> aliases = null;
            if (columnAliases.ContainsKey(key))
            {
                aliases = columnAliases.p(key);
            }
             else
            {
                aliases = new fiB<string>();
                columnAliases.d(key, aliases);
            }

            if (!aliases.Contains(alias)) {
                aliases.Add(alias);
            }
        }
        /// <summary>
        /// Recursively gathers the plain columns used as formula arguments into fieldList, without
        /// removing duplicates, so COUNT(a) selected together with a adds a twice. A * argument
        /// only sets isWildcard. The output alias gets a "table." prefix only when isJoin is true.
        /// </summary>
        private void CollectFormulaColumns(fiB<string> fieldList, SqlFormulaColumn formula, SqlTable table, bool isJoin) {
            for (int i = 0; i < formula.GetParameters().Size(); i++)
            {
                SqlGeneralColumn column;
                if (formula.GetParameters().Get(i) is SqlFormulaColumn)
                {
                    this.CollectFormulaColumns(fieldList, (SqlFormulaColumn)formula.GetParameters().Get(i), table, isJoin);
                }
                 else if (formula.GetParameters().Get(i) is SqlWildcardColumn)
                {
                    this.isWildcard = true;
                }
                 else if (formula.GetParameters().Get(i) is SqlGeneralColumn)
                {
                    column = (SqlGeneralColumn)formula.GetParameters().Get(i);
                    fieldList.Add(column.GetColumnName());
                    AddColumnAlias(table.GetAlias() + "." + column.GetColumnName().ToLower(), (isJoin ? table.GetAlias() + "." : "") + column.GetAlias());
                }
            }
        }
        /// <summary>
        /// Join counterpart of CollectFormulaColumns. Arguments that have a table go into fieldMap
        /// under the alias as written, each column once, and the output alias is recorded only when
        /// the column is new for that alias. Arguments without a table, and * arguments, are
        /// ignored.
        /// </summary>
        private void CollectJoinFormulaColumns(SqlStatement statement, SortedDictionary<string, fiB<string>> fieldMap, SqlFormulaColumn formula, bool isJoin) {
            for (int i = 0; i < formula.GetParameters().Size(); i++)
            {
                SqlColumn column;
                string alias, columnName;
                if (formula.GetParameters().Get(i) is SqlFormulaColumn)
                {
                    CollectJoinFormulaColumns(statement, fieldMap, (SqlFormulaColumn)formula.GetParameters().Get(i), isJoin);
                }
                 else if (formula.GetParameters().Get(i) is SqlGeneralColumn)
                {
                    column = (SqlColumn)formula.GetParameters().Get(i);
                    if (column.GetTable() != null)
                    {
                        alias = column.GetTable().GetAlias();
                        if (!fieldMap.ContainsKey(alias)) {
                            fieldMap.Add(alias, new fiB<string>());
                        }

                        columnName = column.GetColumnName().ToLower();
                        if (!fieldMap[alias].Contains(columnName))
                        {
                            fieldMap[alias].Add(columnName);
                            AddColumnAlias(column.GetTable().GetAlias() + "." + column.GetColumnName().ToLower(), (isJoin ? column.GetTable().GetAlias() + "." : "") + column.GetAlias());
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Writes one element named elementName for the single-table path. Each requested name is
        /// passed with the map to uA.A, and names for which it returns null are skipped without
        /// error. Standard columns become empty elements named by their searchcolumn entry; custom
        /// ones go into a customFieldList placed after them. A column without a usable searchcolumn
        /// either causes a throw listing the names or, with reportUnsupported off, marks the whole
        /// element unsupported.
        /// </summary>
        private static void AppendBasicColumns(qGG result, MB columnMap, fiB<string> fieldList, string recordType, string elementName, bool reportUnsupported) {
            // added holds the searchcolumn values already written.
            qTd<string> added = new qTd<string>();
            qGG customColumns = new qGG();
            bool supported = true;
            fiB<string> unsupported = new fiB<string>();
            foreach (string fieldName in fieldList)
            {
                ColumnInfo column = uA.A(fieldName, columnMap);
                if (column != null)
                {
                    string searchColumn = column.GetExtraInfo("other:searchcolumn");
                    bool isCustom = xG.Rt(column.GetExtraInfo("other:iscustom"), false);
                    if (!xG.AI(searchColumn) && !added.Contains(column.GetColumnName().ToLower()))
                    {
                        // The first written column of either kind opens the element and places
                        // recordType, so the recType entry always comes first.
                        if (result.n() == 0)
                        {
                            result.su("      <platformSearch:" + elementName + ">\r\n");
                            result.su(recordType);
                        }

                        if (!isCustom)
                        {
                            // A search column named "email", for example, becomes
                            // <platformCommon:email/>.
                            result.su(string.Format("        <platformCommon:{0}/>\r\n", searchColumn));
                            added.Add(searchColumn);
                        }
                         else
                        {
                            string selectType = xG.Ro(column.GetExtraInfo("other:selecttype"), "");
                            string internalId = searchColumn;
                            if (customColumns.n() == 0)
                            {
                                customColumns.su("        <platformCommon:customFieldList>\r\n");
                            }

                            // A custom column uses its searchcolumn as the internal id and its
                            // selecttype as the xsi type, so "x1" with "S" gives internalId="x1"
                            // xsi:type="platformCore:S".
                            customColumns.su(string.Format("          <platformCore:customField platformCore:internalId=\"{0}\" xsi:type=\"platformCore:{1}\"/>\r\n", internalId, selectType));
                            added.Add(searchColumn);
                        }
                    }
                     else
                    {
                        // A column whose search column was already written is skipped here instead
                        // of being counted as unsupported.
                        if (!xG.AI(searchColumn) && added.Contains(searchColumn))
                        {
                            continue;
                        }

                        // With reportUnsupported on, the offending names are collected once each
                        // and thrown below. Either way, supported becomes false.
                        if (reportUnsupported)
                        {
                            if (!unsupported.Contains(column.GetColumnName()))
                            {
                                unsupported.Add(column.GetColumnName());
                            }
                        }

                        supported = false;
                    }
                }
            }
            // Names are joined with commas and no spaces, for example [memo,balance], and the
            // throw happens before any closing tag is written.
            if (unsupported.Ha() > 0)
            {
                qGG names = new qGG();
                foreach (string name in unsupported)
                {
                    names.su((names.n() > 0 ? "," : "") + name);
                }
                throw BnT.O("500", "The column(s) [{0}] may not be selected from NetSuite.", names.ToString());
            }

            // On success the custom list is closed and appended, then the element is closed if
            // anything was written. When a column was unsupported none of this happens:
            // result.A(0) is called instead, and neither the list nor the closing tag is appended.
            if (supported)
            {
                if (customColumns.n() > 0)
                {
                    customColumns.su("        </platformCommon:customFieldList>\r\n");
                }

                result.su(customColumns.ToString());
                if (result.n() > 0)
                {
                    result.su("      </platformSearch:" + elementName + ">\r\n");
                }
            }
             else
            {
                result.A(0);
            }
        }
        /// <summary>
        /// Fills basicFields and customFields for one alias of a join. It walks the table's column
        /// map rather than the requested names, so output follows map order, and it skips search
        /// columns already taken for this alias. Standard columns qualify when requested, or
        /// whenever fieldNames.Ha() is zero; custom columns qualify only when requested by name. A
        /// requested column without a searchcolumn is unsupported: it is named as "alias.column"
        /// when reportUnsupported is set, and both shared lists are cleared at the end.
        /// </summary>
        private static void CollectJoinColumns(MB columnMap, fiB<string> fieldNames, string joinName, bool reportUnsupported, fiB<string> basicFields, fiB<string> customFields, qGG unsupportedColumns, string alias) {
            qTd<string> added = new qTd<string>();
            bool supported = true;
            for (int i = 0; i < columnMap.U(); i++)
            {
                ColumnInfo column = columnMap.O(i);
                string searchColumn = column.GetExtraInfo("other:searchcolumn");
                if (!xG.AI(searchColumn) && !xG.Rt(column.GetExtraInfo("other:iscustom"), false) && (fieldNames.Ha() == 0 || fieldNames.Contains(column.GetColumnName().ToLower())) && !added.Contains(searchColumn))
                {
                    // BuildColumns compares against this exact string when it adds the type
                    // column.
                    string field = string.Format("        <platformCommon:{0}/>\r\n", searchColumn);
                    if (!basicFields.Contains(field)) {
                        basicFields.Add(field);
                    }

                    added.Add(searchColumn);
                }
                 else if (!xG.AI(searchColumn) && fieldNames.Contains(column.GetColumnName().ToLower()) && xG.Rt(column.GetExtraInfo("other:iscustom"), false) && !added.Contains(searchColumn))
                {
                    // Custom columns need an explicit request by name, even when fieldNames.Ha()
                    // is zero.
                    string selectType = xG.Ro(column.GetExtraInfo("other:selecttype"), "");
                    string internalId = searchColumn;
                    string field = string.Format("          <platformCore:customField platformCore:internalId=\"{0}\" xsi:type=\"platformCore:{1}\"/>\r\n", internalId, selectType);
                    if (!customFields.Contains(field)) {
                        customFields.Add(field);
                    }

                    added.Add(searchColumn);
                }
                 else if (xG.AI(searchColumn) || !added.Contains(searchColumn))
                {
                    // Reached for columns without a searchcolumn and for columns that did not
                    // qualify above; only a requested name counts as unsupported.
                    if (fieldNames.Contains(column.GetColumnName().ToLower()))
                    {
                        if (reportUnsupported)
                        {
                            // The ", " separator makes the final message read like [c.balance,
                            // d.memo].
                            if (unsupportedColumns.n() > 0) {
                                unsupportedColumns.su(", ");
                            }

                            unsupportedColumns.su(alias + "." + column.GetColumnName());
                        }

                        supported = false;
                    }
                }
            }
            if (!supported)
            {
                // Clears everything gathered for this join name, including fields from other
                // aliases that share it.
                basicFields.Clear();
                customFields.Clear();
            }
        }
        /// <summary>
        /// Builds the alias-to-join-element text for a query with joins, or returns "" when there
        /// are none. The main table maps to "basic" and each joined alias to the join element whose
        /// metadata entry matches, giving for example "o=basic,c=customerJoin". typesKey and
        /// namesKey name two parallel comma lists in the main table's metadata, and suffix is
        /// appended to table names when matching types. With strict on, child tables, joined custom
        /// tables and joins without a match throw; with it off, an unmatched join is left out.
        /// </summary>
        private string GetJoinMappings(SqlQueryStatement query, string typesKey, string namesKey, string suffix, bool strict) {
            string result = "";
            if (query.GetJoins().Size() > 0)
            {
                TableInfo table = null;
                try {
                    table = tableInfos.p(query.GetTable().GetAlias().ToLower());
                }
                catch (Exception ex) {
                    throw new Ew("500", xG.kS(ex));
                }

                // A main table with a listname entry counts as a child table and cannot start a
                // join in strict mode.
                if (strict && !xG.AI(table.GetExtraInfo("other:listname"))) {
                    throw BnT.O("500", "Joining with a child table is not supported.");
                }

                string[] joinTypes = xG.XP(table.GetExtraInfo(typesKey), ',');
                string[] joinNames = xG.XP(table.GetExtraInfo(namesKey), ',');
                // Both lists must exist and be non-empty before any join can be matched.
                if (joinTypes == null || joinNames == null || joinTypes.Length == 0 || joinNames.Length == 0) {
                    throw BnT.O("500", "Joins are not supported for the table {0}.", query.GetTableName());
                }

                // The lists are parallel: entry i of the type list pairs with entry i of the name
                // list, so different lengths mean the metadata is inconsistent.
                if (joinTypes.Length != joinNames.Length) {
                    throw BnT.O("500", "There was a problem retrieving join metadata for the {0} table.", query.GetTableName());
                }

                // The main table's own alias always comes first, mapped to "basic".
                result = result + query.GetTable().GetAlias() + "=basic";
                EvdeFen.Sql.SqlCollectionEnum<SqlJoin> joinEnum = query.GetJoins().GetEnumerator();
                try
                {
                    while (joinEnum.MoveNext())
                    {
                        SqlJoin sqlJoin = joinEnum.Current;
                        // This check does not depend on strict, so an INNER join fails in lenient
                        // mode as well.
                        if (sqlJoin.GetJoinType() != JoinType.LEFT) {
                            throw BnT.O("500", "Only LEFT OUTER joins are supported by NetSuite.");
                        }

                        string alias = sqlJoin.GetTable().GetAlias();
                        string tableName = sqlJoin.GetTable().GetName();
                        string joinName = "";
                        TableInfo joinTable = null;
                        try {
                            joinTable = tableInfos.p(alias.ToLower());
                        }
                        catch (Exception ex) {
                            throw new Ew("500", xG.kS(ex));
                        }

                        if (strict && !xG.AI(joinTable.GetExtraInfo("other:listname"))) {
                            throw BnT.O("500", "Joining with a child table is not supported.");
                        }

                        // A joined custom table is refused only when its iscustomtable entry is
                        // present and xG.Rt reads it as true.
                        if (strict && !xG.AI(joinTable.GetExtraInfo("other:iscustomtable")) && xG.Rt(joinTable.GetExtraInfo("other:iscustomtable"), false)) {
                            throw BnT.O("500", "Joining to a custom record table is not currently supported.");
                        }

                        // The first match wins. With suffix "searchrowbasic", a joined table named
                        // Customer matches a type entry "customersearchrowbasic" or a name entry
                        // "customerjoin", both compared lowercased.
                        for (int i = 0; i < joinTypes.Length; i++)
                        {
                            if (joinTypes[i].ToLower().Equals(tableName.ToLower() + suffix) || joinNames[i].ToLower().Equals(tableName.ToLower() + "join"))
                            {
                                joinName = joinNames[i];
                                break;
                            }
                             else if ((joinTypes[i].ToLower().Equals("transaction" + suffix) || joinTypes[i].ToLower().Equals("item" + suffix)) && joinTable != null)
                            {
                                // A type entry for transactions or items instead matches through
                                // the joined table's search name. For example, any table searched
                                // through TransactionSearchAdvanced can use the transaction join
                                // entry.
                                string searchName = GetSearchName(joinTable);
                                if ((searchName.Equals("ItemSearchAdvanced") && joinTypes[i].ToLower().Equals("item" + suffix)) || (searchName.Equals("TransactionSearchAdvanced") && joinTypes[i].ToLower().Equals("transaction" + suffix)))
                                {
                                    joinName = joinNames[i];
                                    break;
                                }
                            }
                        }
                        // Without a match, a lenient build leaves the alias out of the text, so
                        // its columns or criteria get no join element.
                        if (!joinName.Equals(""))
                        {
                            result = result + "," + alias + "=" + joinName;
                        }
                         else if (strict)
                        {
                            throw BnT.O("500", "Unable to find a way to join the {0} table to the {1} table.", query.GetTableName(), tableName);
                        }
                    }
                }
                finally {
                    if (!(joinEnum == null))
                    {
                        ((IDisposable)joinEnum).Dispose();
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Sets countMode from the select list. Any formula whose lowercased name is "count" counts
        /// as a count; every other column, including other formulas and *, counts as an ordinary
        /// column. SELECT COUNT(id) gives "CountOnly", SELECT COUNT(id), name gives "InlineCount",
        /// and a list without a count leaves countMode as it was.
        /// </summary>
        public void U(SqlStatement statement) {
            bool hasCount = false;
            bool hasOtherColumns = false;
            EvdeFen.Sql.SqlCollectionEnum<EvdeFen.Sql.SqlColumn> columnEnum = statement.GetColumns().GetEnumerator();
            try
            {
                while (columnEnum.MoveNext())
                {
                    EvdeFen.Sql.SqlColumn column = columnEnum.Current;
                    if (column is SqlFormulaColumn && column.GetColumnName().ToLower().Equals("count"))
                    {
                        hasCount = true;
                    }
                     else
                    {
                        hasOtherColumns = true;
                    }
                }
            }
            finally {
                if (!(columnEnum == null))
                {
                    ((IDisposable)columnEnum).Dispose();
                }
            }
            if (hasCount) {
                // hasCount is already true here, so only hasOtherColumns decides the mode.
                countMode = hasCount && hasOtherColumns == false ? "CountOnly" : "InlineCount";
            }
        }
        /// <summary>
        /// Chooses the criteria builder after making sure the predefined date keywords are loaded,
        /// because date values written later are checked against them. Deleted-record statements,
        /// statements with no selected columns and queries without joins get basic criteria;
        /// queries with joins get per-join criteria. Any other statement leaves criteria unchanged.
        /// </summary>
        private void BuildCriteria(SqlStatement statement) {
            LoadPredefinedDateValues();
            if (statement is SqlGetDeletedStatement || statement.GetColumns().Size() <= 0 || (statement is SqlQueryStatement && ((SqlQueryStatement)statement).GetJoins().Size() <= 0))
            {
                criteria = this.BuildBasicCriteria(statement);
            }
             else if (statement is SqlQueryStatement)
            {
                criteria = this.BuildJoinCriteria((SqlQueryStatement)statement);
            }
        }
        /// <summary>
        /// Builds the criteria for one table. The fields from AddTypeCriteria go in first, the
        /// parsed WHERE clause then adds to the same sorted dictionaries, and WriteCriteria turns
        /// them into one element named "basic". The search kind, derived from the table's search
        /// name, decides the wrapper: advanced kinds go inside &lt;platformSearch:criteria&gt;, and
        /// ItemSearch is returned bare.
        /// </summary>
        private string BuildBasicCriteria(SqlStatement statement) {
            qGG result = new qGG();
            SortedDictionary<string, BBu.SearchField> fields = new SortedDictionary<string, BBu.SearchField>();
            TableInfo table = tableInfos.p(statement.GetTable().GetAlias().ToLower());
            BBu.xg searchKind = GetSearchKind(GetSearchName(table));
            AddTypeCriteria(fields, searchKind, table, statement);
            SortedDictionary<string, BBu.SearchField> customFields = new SortedDictionary<string, BBu.SearchField>();
            qGG criteriaXml = new qGG();
            if (searchKind != 0 && searchKind != BBu.xg.NoSearchRecord)
            {
                // Deleted-record reads on transaction searches are limited to main lines. The test
                // uses the table's own searchname entry, not the default-name fallback.
                if (statement is SqlGetDeletedStatement && xG.RA("TransactionSearchAdvanced", xG.Ro(table.GetExtraInfo("other:searchname"), ""))) {
                    BBu.SearchField mainLine = new BBu.SearchField("mainLine", "SearchBooleanField", "");
                    mainLine.Values.Add("true");
                    fields.Add("mainLine", mainLine);
                }

                if (statement.GetCriteria() != null) {
                    // Parsing starts un-negated, and NOT nodes flip the flag on the way down.
                    ParseCriteria((SqlExpression)statement.GetCriteria(), fields, customFields, columnMaps.p(statement.GetTable().GetAlias().ToLower()), statement, false);
                }

                this.WriteCriteria(criteriaXml, fields, customFields, searchKind, "basic");
            }
             else if (searchKind == BBu.xg.NoSearchRecord)
            {
                // Tables searched through GetAll accept only internalid filters, which
                // ParseInternalIdCriteria checks.
                if (statement.GetCriteria() != null) {
                    ParseInternalIdCriteria(statement, (SqlExpression)statement.GetCriteria(), fields, statement.GetColumns());
                }
            }
             else if (statement.GetCriteria() != null && isSelect)
            {
                // In select mode, a table without a recognized search name cannot be filtered at
                // all.
                throw new Ew("500", "Invalid query");
            }

            if (criteriaXml.n() > 0)
            {
                // Only these kinds are wrapped in the criteria element; ItemSearch output is
                // appended as it is.
                if (searchKind == BBu.xg.SearchAdvanced || searchKind == BBu.xg.TransactionSearchAdvanced || searchKind == BBu.xg.ItemSearchAdvanced)
                {
                    result.su("    <platformSearch:criteria>\r\n" + criteriaXml + "    </platformSearch:criteria>\r\n");
                }
                 else if (searchKind == BBu.xg.ItemSearch)
                {
                    result.su(criteriaXml);
                }
            }

            return result.ToString();
        }
        /// <summary>
        /// Builds criteria for a join query. Leaf comparisons are grouped by the table alias of
        /// their single column and mapped to join elements through GetJoinMappings, using the
        /// criteria metadata keys and suffix "searchbasic". They are parsed into one JoinSearch per
        /// join element, and each JoinSearch is written by WriteCriteria inside a shared
        /// &lt;platformSearch:criteria&gt; wrapper. The strictness of the mapping follows
        /// isJoinQuery.
        /// </summary>
        private string BuildJoinCriteria(SqlQueryStatement query) {
            string result = "";
            qGG criteriaXml = new qGG();
            SortedDictionary<string, fiB<SqlCriteria>> criteriaByTable = new SortedDictionary<string, fiB<SqlCriteria>>();
            if (query.GetCriteria() != null) {
                this.GroupCriteriaByTable((SqlStatement)query, criteriaByTable, (SqlExpression)query.GetCriteria());
            }

            string[] mappings = xG.XP(GetJoinMappings(query, "other:joincriteriatypes", "other:joincriterianames", "searchbasic", isJoinQuery), ',');
            // When more tables carry criteria than there are mapped aliases, every grouped alias
            // must appear among the mappings; otherwise the query is rejected whatever isSelect
            // is. The check does not run at all when the counts allow it.
            if (criteriaByTable.Count > mappings.Length)
            {
                foreach (string tableAlias in criteriaByTable.Keys)
                {
                    bool found = false;
                    int i = 0;
                    while (i < mappings.Length)
                    {
                        string alias = mappings[i].Substring(0, mappings[i].IndexOf('='));
                        if (tableAlias.Equals(alias))
                        {
                            found = true;
                            break;
                        }

                        i++;
                    }
                    if (!found) {
                        throw BnT.O("NetSuiteProviderQueryValidation", "Criteria could not be specified on the {0} table when joining from the {1} table. The query is not supported in the NetSuite Web API.", tableAlias, query.GetTableName());
                    }
                }
            }

            SortedDictionary<string, BBu.JoinSearch> joinSearches = new SortedDictionary<string, BBu.JoinSearch>();
            for (int i = 0; i < mappings.Length; i++)
            {
                string alias = mappings[i].Substring(0, mappings[i].IndexOf('='));
                string joinName = mappings[i].Substring(mappings[i].IndexOf('=') + 1);
                TableInfo table = null;
                try {
                    table = tableInfos.p(alias.ToLower());
                }
                catch (Exception ex) {
                    throw new Ew("500", xG.kS(ex));
                }

                string searchName = GetSearchName(table);
                // Tables without a search name, even after the default fallback, add no join
                // search, and their grouped criteria go unused.
                if (!xG.AI(searchName))
                {
                    BBu.JoinSearch joinSearch = null;
                    // Aliases mapped to the same join element share one JoinSearch, so their
                    // fields merge, and the SearchKind of the last such alias wins.
                    if (joinSearches.ContainsKey(joinName))
                    {
                        joinSearch = joinSearches[joinName];
                    }
                     else
                    {
                        joinSearch = new BBu.JoinSearch();
                        joinSearch.ElementName = joinName;
                        joinSearches.Add(joinName, joinSearch);
                    }

                    // Uses EndsWith, whereas BuildColumns compares whole names, so a prefixed name
                    // such as "XTransactionSearchAdvanced" still counts here.
                    if (searchName.EndsWith("TransactionSearchAdvanced")) {
                        joinSearch.SearchKind = BBu.xg.TransactionSearchAdvanced;
                    }
                     else if (searchName.EndsWith("ItemSearchAdvanced")) {
                        joinSearch.SearchKind = BBu.xg.ItemSearchAdvanced;
                    }
                     else {
                        joinSearch.SearchKind = BBu.xg.SearchAdvanced;
                    }

                    // Type criteria are added once per alias, so two aliases sharing a join search
                    // each append their search type to the same type field.
                    AddTypeCriteria(joinSearch.Fields, joinSearch.SearchKind, table, query);
                    if (criteriaByTable.ContainsKey(alias.ToLower()))
                    {
                        fiB<SqlCriteria> tableCriteria = criteriaByTable[alias.ToLower()];
                        if (query.GetCriteria() != null) {
                            foreach (SqlCriteria criterion in tableCriteria)
                            {
                                // Each grouped criterion is parsed on its own with negated false,
                                // because the grouping has already flattened the AND structure.
                                ParseCriteria((SqlExpression)criterion, joinSearch.Fields, joinSearch.CustomFields, columnMaps.p(alias.ToLower()), query, false);
                            }
                        }
                    }
                }
            }
            // Join elements are written in sorted join-name order.
            foreach (string joinName in joinSearches.Keys)
            {
                BBu.JoinSearch joinSearch = joinSearches[joinName];
                qGG joinXml = new qGG();
                this.WriteCriteria(joinXml, joinSearch.Fields, joinSearch.CustomFields, joinSearch.SearchKind, joinSearch.ElementName);
                criteriaXml.su(joinXml);
            }
            if (criteriaXml.n() > 0) {
                result = "    <platformSearch:criteria>\r\n" + criteriaXml + "    </platformSearch:criteria>\r\n";
            }

            return result;
        }
        /// <summary>
        /// Adds the fields that tie a search to the table's record kind. For advanced transaction
        /// and item searches with a searchtype entry, that value is appended to an anyOf type
        /// field. Item searches also get the comma-separated costingmethod values, each once, and
        /// the subtype value. A custom table queried as itself, where qGJ.Hu holds for the
        /// statement's table name and the metadata table name, gets its internal id as a recType
        /// reference. Existing entries are extended rather than replaced, so repeated calls append
        /// again.
        /// </summary>
        private void AddTypeCriteria(SortedDictionary<string, BBu.SearchField> fields, BBu.xg searchKind, TableInfo table, SqlStatement statement)
        {
            if ((searchKind == BBu.xg.TransactionSearchAdvanced || searchKind == BBu.xg.ItemSearchAdvanced) && !xG.AI(GetSearchType(table)))
            {
                BBu.SearchField typeField = null;
                if (fields.ContainsKey("type"))
                {
                    typeField = fields["type"];
                }
                 else
                {
                    typeField = new BBu.SearchField("type", "SearchEnumMultiSelectField", "anyOf");
                    fields.Add("type", typeField);
                }

                // The type value is appended without a duplicate check, unlike the costing methods
                // below.
                typeField.Values.Add(GetSearchType(table));
                if (searchKind == BBu.xg.ItemSearchAdvanced)
                {
                    if (!xG.AI(table.GetExtraInfo("other:costingmethod")))
                    {
                        BBu.SearchField costingField = null;
                        if (fields.ContainsKey("costingMethod"))
                        {
                            costingField = fields["costingMethod"];
                        }
                         else
                        {
                            costingField = new BBu.SearchField("costingMethod", "SearchEnumMultiSelectField", "anyOf");
                            fields.Add("costingMethod", costingField);
                        }

                        string[] costingMethods = xG.XP(xG.Ro(table.GetExtraInfo("other:costingmethod"), ""), ',');
                        for (int i = 0; i < costingMethods.Length; i++)
                        {
                            if (!costingField.Values.Contains(costingMethods[i])) {
                                costingField.Values.Add(costingMethods[i]);
                            }
                        }
                    }
                    if (!xG.AI(table.GetExtraInfo("other:subtype")))
                    {
                        BBu.SearchField subTypeField = null;
                        if (fields.ContainsKey("subType"))
                        {
                            subTypeField = fields["subType"];
                        }
                         else
                        {
                            subTypeField = new BBu.SearchField("subType", "SearchEnumMultiSelectField", "anyOf");
                            fields.Add("subType", subTypeField);
                        }

                        subTypeField.Values.Add(xG.Ro(table.GetExtraInfo("other:subtype"), ""));
                    }
                }
            }

            bool isCustomTable = false;
            // A table without an iscustomtable entry counts as not custom.
            if (!xG.AI(table.GetExtraInfo("other:iscustomtable")))
            {
                isCustomTable = xG.Rt(table.GetExtraInfo("other:iscustomtable"), false);
            }
            string tableName = statement.GetTableName();
            if (qGJ.Hu(tableName, table.GetTableName()) && isCustomTable)
            {
                BBu.SearchField recordTypeField = null;
                if (fields.ContainsKey("recType"))
                {
                    recordTypeField = fields["recType"];
                }
                 else
                {
                    recordTypeField = new BBu.SearchField("recType", "RecordRef", "");
                    fields.Add("recType", recordTypeField);
                }

                recordTypeField.InternalIds.Add(xG.Ro(table.GetExtraInfo("other:internalid"), ""));
            }
        }
        /// <summary>
        /// Walks a WHERE expression and records each supported comparison as a SearchField in
        /// fields or customFields, keyed by lowercased column name. Only AND trees are understood;
        /// OR, and NOT over an AND, throw in select mode and are skipped otherwise. Each leaf is
        /// normalized to column-op-value, mapped to the column's criteria name and type from
        /// metadata, given a search operator, and merged into any entry already made for the same
        /// column, which is how two bounds on one column become a range. In lenient mode each
        /// unsupported leaf is dropped while the rest still apply.
        /// </summary>
        private void ParseCriteria(SqlExpression expression, SortedDictionary<string, BBu.SearchField> fields, SortedDictionary<string, BBu.SearchField> customFields, MB columnMap, SqlStatement statement, bool negated) {
            if (expression is SqlCondition)
            {
                // A NOT over an AND or OR is refused in select mode. Outside it, the whole
                // subtree, children included, is ignored.
                if (negated)
                {
                    if (isSelect) {
                        throw new Ew("500", "Invalid Query. Using NOT (a AND b) is not supported.");
                    }
                }
                 else
                {
                    SqlCondition condition = (SqlCondition)expression;
                    if (condition.GetLogicOp() == SqlLogicalOperator.And)
                    {
                        if (condition.GetLeft() != null) {
                            ParseCriteria(condition.GetLeft(), fields, customFields, columnMap, statement, negated);
                        }

                        if (condition.GetRight() != null) {
                            ParseCriteria(condition.GetRight(), fields, customFields, columnMap, statement, negated);
                        }
                    }
                     else if (isSelect)
                    {
                        // An OR node is refused in select mode. Outside it, neither side is
                        // parsed.
                        throw new Ew("500", "Invalid Query. Using OR in the filter is not supported.");
                    }

                    // Runs after the children, so an internalid equality found inside an AND is
                    // cleared again. This is why internalIdFilter keeps a value only when the
                    // WHERE clause is a single comparison.
                    internalIdFilter = "";
                }
            }
             else if (expression is SqlConditionNot)
            {
                // NOT flips the flag for its subtree, so NOT NOT a is parsed like a.
                ParseCriteria(((SqlConditionNot)expression).GetCondition(), fields, customFields, columnMap, statement, !negated);
            }
             else if (expression is SqlCriteria)
            {
                SqlCriteria criterion = (SqlCriteria)expression;
                BBu.ColumnValue left = new BBu.ColumnValue();
                BBu.ColumnValue right = new BBu.ColumnValue();
                if (criterion.GetLeft() is SqlGeneralColumn)
                {
                    left = ResolveColumn(statement, (SqlGeneralColumn)criterion.GetLeft());
                }
                 else if (criterion.GetLeft() is SqlValueExpression)
                {
                    // Literal sides become a ColumnValue through uA.O and list sides through uA.e
                    // below. Column sides go through ResolveColumn, which marks them as Variable.
                    left = (BBu.ColumnValue)uA.O((SqlValueExpression)criterion.GetLeft(), new BBu.ColumnValue());
                }

                if (criterion.GetRight() is SqlGeneralColumn)
                {
                    right = ResolveColumn(statement, (SqlGeneralColumn)criterion.GetRight());
                }
                 else if (criterion.GetRight() is SqlValueExpression)
                {
                    right = (BBu.ColumnValue)uA.O((SqlValueExpression)criterion.GetRight(), new BBu.ColumnValue());
                }
                 else if (criterion.GetRight() is SqlExpressionList)
                {
                    right = (BBu.ColumnValue)uA.e((SqlExpressionList)criterion.GetRight(), new BBu.ColumnValue());
                }

                bool valid = false;
                // The accepted shapes are column op value, column op list and value op column.
                // Column op column, or a formula on either side, is invalid.
                if ((criterion.GetLeft() is SqlGeneralColumn && criterion.GetRight() is SqlValueExpression) || (criterion.GetLeft() is SqlGeneralColumn && criterion.GetRight() is SqlExpressionList) || (criterion.GetRight() is SqlGeneralColumn && criterion.GetLeft() is SqlValueExpression))
                {
                    valid = true;
                }

                EvdeFen.Sql.ComparisonType comparison = criterion.GetOperator();
                // value op column is rewritten as column op value with the comparison mirrored, so
                // 5 < qty becomes qty > 5. Equality, LIKE and the other operators without a
                // direction stay as they are.
                if (criterion.GetRight() is SqlGeneralColumn && criterion.GetLeft() is SqlValueExpression)
                {
                    BBu.ColumnValue swap = left;
                    left = right;
                    right = swap;
                    if (comparison == EvdeFen.Sql.ComparisonType.BIGGER)
                    {
                        comparison = EvdeFen.Sql.ComparisonType.SMALLER;
                    }
                     else if (comparison == EvdeFen.Sql.ComparisonType.SMALLER)
                    {
                        comparison = EvdeFen.Sql.ComparisonType.BIGGER;
                    }
                     else if (comparison == EvdeFen.Sql.ComparisonType.SMALLER_EQUAL)
                    {
                        comparison = EvdeFen.Sql.ComparisonType.BIGGER_EQUAL;
                    }
                     else if (comparison == EvdeFen.Sql.ComparisonType.BIGGER_EQUAL)
                    {
                        comparison = EvdeFen.Sql.ComparisonType.SMALLER_EQUAL;
                    }
                }

                // Uses the mirrored comparison, so 5 = internalid sets the filter just like
                // internalid = 5, while NOT(internalid = 5) does not set it.
                if (valid && comparison == EvdeFen.Sql.ComparisonType.EQUAL && !negated && left.k == uA.Mw.Variable && xG.RA(left.C, "internalid"))
                {
                    internalIdFilter = right.C;
                }

                if (!valid)
                {
                    if (isSelect) {
                        throw new Ew("500", "Unsupported query.");
                    }
                     else return;
                }
                EvdeFen.Sql.ColumnInfo column = null;
                try {
                    // When uA.A throws, the column is not in the map: select mode reports an
                    // invalid query, and lenient mode drops the leaf.
                    column = uA.A(left.C, columnMap);
                }
                catch (Exception) {
                    if (isSelect) {
                        throw new Ew("500", "Invalid Query.");
                    }
                     else return;
                }

                string columnName = "";
                bool isCustom = xG.Rt(column.GetExtraInfo("other:iscustom"), false);
                // Custom columns are addressed by their internal column name, standard columns by
                // their criteria column name.
                if (isCustom)
                {
                    columnName = xG.Ro(column.GetExtraInfo("other:internalcolumnname"), "");
                }
                 else
                {
                    columnName = xG.Ro(column.GetExtraInfo("other:criteriacolumnname"), "");
                }

                string searchType = xG.Ro(column.GetExtraInfo("other:criteriatype"), "");
                string referenceKey = "";
                SortedDictionary<string, BBu.SearchField> target = null;
                if (isCustom)
                {
                    // Custom field names and their dictionary keys are lowercased, so custom
                    // entries for the same column merge whatever their case.
                    columnName = columnName.ToLower();
                    target = customFields;
                    // A multi-select custom column name may end in a reference part that says
                    // which side of the reference the value stands for. ".internalid" and
                    // ".externalid" are 11 characters long and ".typeid" is 7, which are the
                    // lengths cut off. With no such suffix, the value is taken as a name.
                    if (qGJ.Hu(searchType, "SearchMultiSelectCustomField"))
                    {
                        if (columnName.ToLower().EndsWith(".internalid"))
                        {
                            columnName = qGJ.x(columnName, 0, columnName.Length - 11);
                            referenceKey = "internalid";
                        }
                         else if (columnName.ToLower().EndsWith(".externalid"))
                        {
                            columnName = qGJ.x(columnName, 0, columnName.Length - 11);
                            referenceKey = "externalid";
                        }
                         else if (columnName.ToLower().EndsWith(".typeid"))
                        {
                            columnName = qGJ.x(columnName, 0, columnName.Length - 7);
                            referenceKey = "typeid";
                        }
                         else
                        {
                            referenceKey = "name";
                        }

                    }
                }
                 else
                {
                    target = fields;
                    // A standard criteria name may carry the reference part after a comma or a
                    // dot; for example, "entity.externalId" gives column "entity" and key
                    // "externalId". Both parts are appended to referenceKey, and a name with
                    // neither separator defaults to internalId.
                    if (columnName.IndexOf(',') > 0)
                    {
                        referenceKey += qGJ.Ha(columnName, columnName.IndexOf(',') + 1);
                        columnName = qGJ.x(columnName, 0, columnName.IndexOf(','));
                    }

                    if (columnName.IndexOf('.') > 0)
                    {
                        referenceKey += qGJ.Ha(columnName, columnName.IndexOf('.') + 1);
                        columnName = qGJ.x(columnName, 0, columnName.IndexOf('.'));
                    }

                    if (referenceKey.Equals(""))
                    {
                        referenceKey = "internalId";
                    }
                }

                // A column without a criteria type or criteria name cannot be filtered. Select
                // mode names the column in the error, and lenient mode drops the leaf.
                if (xG.AI(searchType) || xG.AI(columnName))
                {
                    if (isSelect)
                    {
                        throw new Ew("500", "Invalid Query. The column " + columnName + " may not be used in the filter.");
                    }

                    return;
                }
                 else if (qGJ.Hu(columnName, "addressLabel") && isSelect && tableInfos.ContainsKey("customer_addressbooklist"))
                {
                    // In select mode an addressLabel filter is refused whenever the address book
                    // table is registered.
                    throw new Ew("500", "While address label can be supported, the response is a superset and must be filtered.");
                }

                BBu.SearchField field = null;
                // A second comparison on a column already seen reuses its entry, so the entry can
                // become a range or a longer multi-select. Boolean and string fields take only one
                // condition each, so a second one makes the leaf invalid.
                if (target.ContainsKey(columnName.ToLower()))
                {
                    if (qGJ.Hu(searchType, "SearchBooleanField") || qGJ.Hu(searchType, "SearchStringField")) {
                        valid = false;
                    }
                     else
                    {
                        field = target[columnName.ToLower()];
                    }

                }
                 else
                {
                    field = new BBu.SearchField();
                }

                if (!valid)
                {
                    if (isSelect) {
                        throw new Ew("500", "Invalid Query. Criteria is not supported.");
                    }
                     else return;
                }
                // List values are checked one by one and the first failure sticks. Only numeric
                // and date types can fail, on values that xG.AI holds for.
                if (right.T != null)
                {
                    foreach (string listValue in right.T)
                    {
                        if (valid) {
                            valid = IsValueAllowed(searchType, listValue);
                        }
                    }
                }
                 else
                {
                    valid = IsValueAllowed(searchType, right.C);
                }

                if (xG.AI(field.Name)) {
                    field.Name = columnName;
                }

                // Range comparisons on a column whose criteria name matches internalId under xG.RA
                // are sent to the numeric internalIdNumber field as a SearchLongField. So
                // internalid >= 100 becomes internalIdNumber greaterThanOrEqualTo 100.
                if (xG.RA(columnName, "internalId") && (comparison == EvdeFen.Sql.ComparisonType.BIGGER || comparison == EvdeFen.Sql.ComparisonType.BIGGER_EQUAL || comparison == EvdeFen.Sql.ComparisonType.SMALLER || comparison == EvdeFen.Sql.ComparisonType.SMALLER_EQUAL))
                {
                    field.Name = "internalIdNumber";
                    field.SearchType = searchType = "SearchLongField";
                }

                // An empty operator means the type has no mapping for this comparison. The
                // "boolean" marker means a boolean equality, which carries no operator attribute.
                string op = GetSearchOperator(searchType, comparison, right.C, field.Name, negated);
                if (op.Equals(""))
                {
                    valid = false;
                }
                 else if (op.Equals("boolean"))
                {
                    op = "";
                }

                if (!valid)
                {
                    if (isSelect) {
                        throw new Ew("500", "Invalid Query. Criteria is not supported.");
                    }
                     else return;
                }
                // SearchType must be set before the Add* calls below, because AddValues reads it
                // to decide how to store the value.
                field.SearchType = searchType;
                string value = right.C;
                if (searchType.StartsWith("SearchBoolean")) {
                    // Boolean values are normalized through xG.Rt to the literal strings true or
                    // false.
                    value = xG.Rt(value, false) ? "true" : "false";
                }
                // Looks at the operator as written in the SQL. One leading and one trailing % are
                // removed, so "%abc%" and "abc%" both give "abc", while a lone "%" stays as it is.
                // The choice between contains and startsWith was already made from the unstripped
                // value.
                if (criterion.GetOperator() == EvdeFen.Sql.ComparisonType.LIKE || criterion.GetOperator() == EvdeFen.Sql.ComparisonType.CONTAINS)
                {
                    if (value.IndexOf('%') == 0 && value.Length > 1) {
                        value = qGJ.Ha(value, 1);
                    }

                    if (value.LastIndexOf('%') == value.Length - 1 && value.Length > 1) {
                        value = qGJ.x(value, 0, value.Length - 1);
                    }
                }

                if (qGJ.Hu(searchType, "SearchEnumMultiSelectField") || qGJ.Hu(searchType, "SearchMultiSelectField") || qGJ.Hu(searchType, "SearchEnumMultiSelectCustomField") || qGJ.Hu(searchType, "SearchMultiSelectCustomField"))
                {
                    // All comparisons on one multi-select column must agree. status = 'A' AND
                    // status <> 'B' yields anyOf and then noneOf, and throws in either mode.
                    if (!xG.AI(field.Operator) && !field.Operator.Equals(op))
                    {
                        throw BnT.O("NetSuiteProviderQueryValidation", "Found two different operators when querying for {0}. All of the operators for values of {0} must be the same.", columnName);
                    }

                    field.Operator = op;
                    if (searchType.Equals("SearchEnumMultiSelectField") || qGJ.Hu(searchType, "SearchEnumMultiSelectCustomField"))
                    {
                        if (right.T == null) {
                            field.Values.Add(right.C);
                        }
                         else {
                            // A list replaces the earlier values instead of adding to them, so
                            // status IN (...) after status = 'A' keeps only the list.
                            field.Values = right.T;
                        }

                    }
                     else
                    {
                        if (right.T != null)
                        {
                            // List items go into the chosen reference list as they are. Single
                            // values go through the Add* helpers, where AddValues decides by
                            // SearchType whether to read the text through DelimitedValuesReader.
                            foreach (string item in right.T)
                            {
                                if (qGJ.Hu(referenceKey, "internalId"))
                                {
                                    field.InternalIds.Add(item);
                                }
                                 else if (qGJ.Hu(referenceKey, "externalId"))
                                {
                                    field.ExternalIds.Add(item);
                                }
                                 else if (qGJ.Hu(referenceKey, "type") || qGJ.Hu(referenceKey, "typeId"))
                                {
                                    field.Types.Add(item);
                                }
                                 else if (qGJ.Hu(referenceKey, "name"))
                                {
                                    field.Names.Add(item);
                                }
                                 else
                                {
                                    // An unknown reference key marks the leaf invalid. That only
                                    // keeps a new field out of the target; nothing is thrown.
                                    valid = false;
                                }
                            }
                        }
                         else
                        {
                            if (qGJ.Hu(referenceKey, "internalId"))
                            {
                                field.AddInternalId(value);
                            }
                             else if (qGJ.Hu(referenceKey, "externalId"))
                            {
                                field.AddExternalId(value);
                            }
                             else if (qGJ.Hu(referenceKey, "type") || qGJ.Hu(referenceKey, "typeId"))
                            {
                                field.AddType(value);
                            }
                             else if (qGJ.Hu(referenceKey, "name"))
                            {
                                field.AddName(value);
                            }
                             else
                            {
                                valid = false;
                            }
                        }

                    }

                }
                 else
                {
                    // Scalar fields hold at most two operator/value pairs, so a third comparison
                    // on the same column is invalid.
                    if (xG.AI(field.Operator))
                    {
                        field.Operator = op;
                        field.Values.Add(value);
                    }
                     else if (xG.AI(field.SecondOperator))
                    {
                        field.SecondOperator = op;
                        field.Values.Add(value);
                    }
                     else {
                        valid = false;
                    }

                    // Two numeric bounds in opposite directions merge into between, with the
                    // smaller value first. qty < 10 AND qty > 2 gives lessThan 10 and then
                    // greaterThan 2, so low 10 and high 2 are swapped to [2, 10]. Two bounds in
                    // the same direction are invalid. double.Parse and the string conversion both
                    // use the current culture.
                    if (!xG.AI(field.SecondOperator) && (qGJ.Hu(searchType, "SearchLongField") || qGJ.Hu(searchType, "SearchLongCustomField") || qGJ.Hu(searchType, "SearchTextNumberField") || qGJ.Hu(searchType, "SearchTextNumberCustomField") || qGJ.Hu(searchType, "SearchDoubleField") || qGJ.Hu(searchType, "SearchDoubleCustomField")))
                    {
                        if ((field.Operator.Equals("greaterThan") || field.Operator.Equals("greaterThanOrEqualTo")) && (field.SecondOperator.Equals("lessThan") || field.SecondOperator.Equals("lessThanOrEqualTo")) || (field.Operator.Equals("lessThan") || field.Operator.Equals("lessThanOrEqualTo")) && (field.SecondOperator.Equals("greaterThan") || field.SecondOperator.Equals("greaterThanOrEqualTo")))
                        {
                            field.Operator = "between";
                            double low = double.Parse(field.Values.Xa(0));
                            double high = double.Parse(field.Values.Xa(1));
                            if (low > high)
                            {
                                field.Values.p(0, high + "");
                                field.Values.p(1, low + "");
                            }

                        }
                         else
                        {
                            valid = false;
                        }

                    }
                     else if (!xG.AI(field.SecondOperator) && (qGJ.Hu(searchType, "SearchDateField") || qGJ.Hu(searchType, "SearchDateCustomField")))
                    {
                        // Two date bounds in opposite directions merge into within. A strict after
                        // or before side goes through U(1) or U(-1) and sets adjusted, in which
                        // case both values are rewritten from the EG objects through tG; without
                        // adjustment the original strings are kept. In both cases the pair is
                        // reversed when xG.Pf over the two wx() values is positive.
                        if ((field.Operator.Equals("after") || field.Operator.Equals("onOrAfter")) && (field.SecondOperator.Equals("before") || field.SecondOperator.Equals("onOrBefore")) || (field.Operator.Equals("before") || field.Operator.Equals("onOrBefore")) && (field.SecondOperator.Equals("after") || field.SecondOperator.Equals("onOrAfter")))
                        {
                            string firstValue = field.Values.Xa(0);
                            string secondValue = field.Values.Xa(1);
                            EG firstDate = EG.C(firstValue, false, true).m();
                            EG secondDate = EG.C(secondValue, false, true).m();
                            bool adjusted = false;
                            if (field.Operator.Equals("after"))
                            {
                                firstDate.U(1);
                                adjusted = true;
                            }
                             else if (field.Operator.Equals("before"))
                            {
                                firstDate.U(-1);
                                adjusted = true;
                            }

                            if (field.SecondOperator.Equals("after"))
                            {
                                secondDate.U(1);
                                adjusted = true;
                            }
                             else if (field.SecondOperator.Equals("before"))
                            {
                                secondDate.U(-1);
                                adjusted = true;
                            }

                            field.Operator = "within";
                            if (!adjusted && xG.Pf(firstDate.wx(), secondDate.wx()) > 0)
                            {
                                field.Values.p(0, secondValue);
                                field.Values.p(1, firstValue);
                            }
                             else if (adjusted && xG.Pf(firstDate.wx(), secondDate.wx()) > 0)
                            {
                                field.Values.p(0, secondDate.tG("yyyy-MM-dd'T'HH:mm:ssZ"));
                                field.Values.p(1, firstDate.tG("yyyy-MM-dd'T'HH:mm:ssZ"));
                            }
                             else if (adjusted && xG.Pf(firstDate.wx(), secondDate.wx()) <= 0)
                            {
                                field.Values.p(0, firstDate.tG("yyyy-MM-dd'T'HH:mm:ssZ"));
                                field.Values.p(1, secondDate.tG("yyyy-MM-dd'T'HH:mm:ssZ"));
                            }

                        }
                         else
                        {
                            valid = false;
                        }

                    }

                }

                // A new field is stored only when the leaf is valid. An existing entry was edited
                // in place and keeps those edits either way.
                if (valid && !target.ContainsKey(columnName.ToLower()))
                {
                    target.Add(columnName.ToLower(), field);
                }
            }
            else if (isSelect)
            {
                // Any other expression kind fails in select mode and is ignored otherwise.
                throw new Ew("500", "Invalid query.");
            }

        }
        /// <summary>
        /// Marks the side as a column (Variable). Table is filled with the statement's resolved
        /// table name for the column's table, falling back to the name as written, and stays "" for
        /// an unqualified column. The column name is replaced by the resolved column's name when
        /// the statement returns one, and kept as written otherwise.
        /// </summary>
        private BBu.ColumnValue ResolveColumn(SqlStatement statement, SqlGeneralColumn column) {
            BBu.ColumnValue result = new BBu.ColumnValue();
            result.k = uA.Mw.Variable;
            if (column.GetTable() != null)
            {
                result.Table = statement.GetResolvedTableName(column.GetTableName());
                if (xG.AI(result.Table)) {
                    result.Table = column.GetTableName();
                }
            }

            EvdeFen.Sql.SqlColumn resolved = statement.GetResolvedColumn(result.Table, column.GetColumnName());
            if (resolved != null)
            {
                result.C = resolved.GetColumnName();
            }
             else {
                result.C = column.GetColumnName();
            }

            return result;
        }
        /// <summary>
        /// Serializes the collected fields into one search element named elementName: standard
        /// fields first in key order, then custom fields in one customFieldList, then the closing
        /// tag. The opening tag is written lazily for TransactionSearch and the advanced kinds,
        /// with a memorized flag for TransactionSearchAdvanced. ItemSearch gets neither an opening
        /// nor a closing tag. Invalid record-reference fields throw in select mode and are dropped
        /// otherwise.
        /// </summary>
        private void WriteCriteria(qGG result, SortedDictionary<string, BBu.SearchField> fields, SortedDictionary<string, BBu.SearchField> customFields, BBu.xg searchKind, string elementName) {
            foreach (KeyValuePair<string, BBu.SearchField> entry in fields)
            {
                string key = entry.Key;
                BBu.SearchField field = fields[key];
                string searchType = field.SearchType;
                // With enhanced SQL support on, enumeration filters from the query are refused,
                // while the type, subType and costingMethod fields from AddTypeCriteria pass.
                // Outside select mode a refused field is simply left out.
                if (qGJ.Hu(searchType, "SearchEnumMultiSelectField") && supportEnhancedSql && !(field.Name.Equals("type") || field.Name.Equals("subType") || field.Name.Equals("costingMethod")))
                {
                    if (isSelect) {
                        throw new Ew("500", "Unable to support enumerations in the filter with SupportEnhancedSQL set to true.");
                    }
                }
                 else
                {
                    qGG fieldXml = new qGG();
                    bool valid = true;
                    if (result.n() == 0 && (searchKind == BBu.xg.TransactionSearch || searchKind == BBu.xg.TransactionSearchAdvanced || searchKind == BBu.xg.ItemSearchAdvanced || searchKind == BBu.xg.SearchAdvanced))
                    {
                        result.su(string.Format("      <platformSearch:{0}>\r\n", elementName));
                        if (searchKind == BBu.xg.TransactionSearchAdvanced) {
                            result.su("        <platformCommon:memorized>\r\n          <platformCore:searchValue>" + (this.useMemorizedSearch ? "true" : "false") + "</platformCore:searchValue>\r\n        </platformCommon:memorized>\r\n");
                        }

                    }

                    // Boolean fields open without an operator attribute. RecordRef fields build
                    // their own opening element in their branch below.
                    if (qGJ.Hu(searchType, "SearchBooleanField"))
                    {
                        fieldXml.su(string.Format("        <platformCommon:{0}>\r\n", field.Name));
                    }
                     else if (!qGJ.Hu(searchType, "RecordRef"))
                    {
                        fieldXml.su(string.Format("        <platformCommon:{0} platformCommon:operator=\"{1}\">\r\n", field.Name, field.Operator));
                    }

                    if (qGJ.Hu(searchType, "SearchBooleanField") || qGJ.Hu(searchType, "SearchStringField") || qGJ.Hu(searchType, "SearchEnumMultiSelectField"))
                    {
                        for (int i = 0; i < field.Values.Ha(); i++)
                        {
                            object value = field.Values.Xa(i);
                            // A null entry is written as an empty searchValue element.
                            if (value != null)
                            {
                                fieldXml.su(string.Format("          <platformCore:searchValue>{0}</platformCore:searchValue>\r\n", xG.ub(field.Values.Xa(i))));
                            }
                             else
                            {
                                fieldXml.su("          <platformCore:searchValue/>\r\n");
                            }
                        }
                    }
                     else if (qGJ.Hu(searchType, "SearchMultiSelectField"))
                    {
                        // The number of searchValue entries is the larger of the internal and
                        // external id counts. Types and names pair with them by index and, in
                        // select mode, may not outnumber them. Two internal ids give two entries,
                        // while a name with no id makes the field invalid.
                        int count = field.ExternalIds.Ha() > field.InternalIds.Ha() ? field.ExternalIds.Ha() : field.InternalIds.Ha();
                        if (count <= 0 || count < field.Types.Ha() && isSelect || count < field.Names.Ha() && isSelect)
                        {
                            valid = false;
                        }

                        for (int i = 0; i < count; i++)
                        {
                            string internalId = field.InternalIds.Ha() > i ? "platformCore:internalId=\"" + xG.ub(field.InternalIds.Xa(i)) + "\" " : "";
                            string externalId = field.ExternalIds.Ha() > i ? "platformCore:externalId=\"" + xG.ub(field.ExternalIds.Xa(i)) + "\" " : "";
                            string type = field.Types.Ha() > i ? "platformCore:type=\"platformCoreTyp:" + xG.ub(field.Types.Xa(i)) + "\" " : "";
                            string name = field.Names.Ha() > i ? "<platformCore:name>" + xG.ub(field.Names.Xa(i)) + "</platformCore:name>" : "";
                            fieldXml.su(string.Format("            <platformCore:searchValue {0}{1}{2}>{3}</platformCore:searchValue>\r\n", internalId, externalId, type, name));
                        }
                    }
                     else if (qGJ.Hu(searchType, "RecordRef"))
                    {
                        int count = field.ExternalIds.Ha() > field.InternalIds.Ha() ? field.ExternalIds.Ha() : field.InternalIds.Ha();
                        if (count <= 0 || count < field.Types.Ha() && isSelect || count < field.Names.Ha() && isSelect)
                        {
                            valid = false;
                        }

                        for (int i = 0; i < count; i++)
                        {
                            string internalId = field.InternalIds.Ha() > i ? "platformCore:internalId=\"" + xG.ub(field.InternalIds.Xa(i)) + "\" " : "";
                            string externalId = field.ExternalIds.Ha() > i ? "platformCore:externalId=\"" + xG.ub(field.ExternalIds.Xa(i)) + "\" " : "";
                            string type = field.Types.Ha() > i ? "platformCore:type=\"platformCoreTyp:" + xG.ub(field.Types.Xa(i)) + "\" " : "";
                            string name = field.Names.Ha() > i ? "<platformCore:name>" + xG.ub(field.Names.Xa(i)) + "</platformCore:name>" : "";
                            // Each reference becomes an opening element carrying the ids as
                            // attributes; the common closing tag after the branches closes it.
                            fieldXml.su(string.Format("        <platformCommon:{0} {1}{2}{3}>{4}", field.Name, internalId, externalId, type, name));
                        }
                    }
                     else
                    {
                        // Scalar fields carry one value per operator, at most two, and this check
                        // enforces that limit in select mode.
                        if (this.isSelect && field.Values.Ha() > 2) {
                            throw new QueryValueException("There cannot be more than two values specified for " + field.Name);
                        }

                        for (int i = 0; i < field.Values.Ha(); i++)
                        {
                            string value = field.Values.Xa(i);
                            // empty and notEmpty need no value, so their empty or "NULL"
                            // placeholder is not written. col IS NULL therefore becomes an empty
                            // operator element.
                            if ((xG.AI(value) || value.Equals("NULL")) && (field.Operator.Equals("empty") || field.Operator.Equals("notEmpty"))) {
                                continue;
                            }

                            bool predefined = false;
                            if (qGJ.Hu(searchType, "SearchDateField"))
                            {
                                // FormatDateValue shifts the date for inclusive operators, and
                                // AdjustDateOperator then renames the operator in fieldXml to its
                                // strict form. So onOrBefore v is sent as before, with v shifted
                                // by U(1). Predefined keywords come back with a "predef=" prefix,
                                // which is removed, and they are sent as predefinedSearchValue.
                                value = FormatDateValue(value, field.Operator, convertDateTimeToGmt);
                                this.AdjustDateOperator(fieldXml, field);
                                if (value.StartsWith("predef="))
                                {
                                    value = qGJ.Ha(value, 7);
                                    predefined = true;
                                }

                            }

                            // The second value of a range uses the element name with a 2 suffix,
                            // so between 2 and 10 writes searchValue with 2 and searchValue2 with
                            // 10.
                            fieldXml.su(string.Format("          <platformCore:" + (predefined ? "predefinedSearchValue" : "searchValue") + "{0}>{1}</platformCore:" + (predefined ? "predefinedSearchValue" : "searchValue") + "{0}>\r\n", i > 0 ? i + 1 + "" : "", xG.ub(value)));
                        }
                    }

                    fieldXml.su(string.Format("        </platformCommon:{0}>\r\n", field.Name));
                    // The only fields that can be invalid here are record references without ids.
                    if (valid) {
                        result.su(fieldXml);
                    }
                     else if (isSelect) {
                        throw new QueryValueException("Either the ExternalId or InternalId must be specified when filtering by record references.");
                    }

                }
            }
            // customCount records whether the customFieldList opening has been written into a
            // field that was kept.
            int customCount = 0;
            foreach (KeyValuePair<string, BBu.SearchField> entry in customFields)
            {
                string key = entry.Key;
                BBu.SearchField field = customFields[key];
                qGG fieldXml = new qGG();
                bool valid = true;
                if (result.n() == 0 && (searchKind == BBu.xg.TransactionSearch || searchKind == BBu.xg.TransactionSearchAdvanced || searchKind == BBu.xg.ItemSearchAdvanced || searchKind == BBu.xg.SearchAdvanced))
                {
                    result.su(string.Format("      <platformSearch:{0}>\r\n", elementName));
                    if (searchKind == BBu.xg.TransactionSearchAdvanced) {
                        result.su("        <platformCommon:memorized>\r\n          <platformCore:searchValue>" + (this.useMemorizedSearch ? "true" : "false") + "</platformCore:searchValue>\r\n        </platformCommon:memorized>\r\n");
                    }

                }

                string searchType = field.SearchType;
                if (customCount == 0) {
                    fieldXml.su("        <platformCommon:customFieldList>\r\n");
                }

                if (qGJ.Hu(searchType, "SearchBooleanCustomField"))
                {
                    fieldXml.su(string.Format("          <platformCore:customField platformCore:internalId=\"{0}\" xsi:type=\"platformCore:{1}\">\r\n", field.Name, field.SearchType));
                }
                 else
                {
                    fieldXml.su(string.Format("          <platformCore:customField platformCore:internalId=\"{0}\" xsi:type=\"platformCore:{1}\" platformCommon:operator=\"{2}\">\r\n", field.Name, field.SearchType, field.Operator));
                }

                if (qGJ.Hu(searchType, "SearchBooleanCustomField") || qGJ.Hu(searchType, "SearchStringCustomField") || qGJ.Hu(searchType, "SearchEnumMultiSelectCustomField"))
                {
                    for (int i = 0; i < field.Values.Ha(); i++)
                    {
                        fieldXml.su(string.Format("            <platformCore:searchValue>{0}</platformCore:searchValue>\r\n", xG.ub(field.Values.Xa(i))));
                    }
                }
                 else if (qGJ.Hu(searchType, "SearchMultiSelectCustomField"))
                {
                    int count = field.ExternalIds.Ha() > field.InternalIds.Ha() ? field.ExternalIds.Ha() : field.InternalIds.Ha();
                    if (count <= 0 || count < field.Types.Ha() && isSelect || count < field.Names.Ha() && isSelect)
                    {
                        valid = false;
                        // An invalid first field is discarded together with the list opening it
                        // wrote. The decrement cancels the increment below, so the next field
                        // writes the opening again.
                        customCount--;
                    }

                    for (int i = 0; i < count; i++)
                    {
                        string internalId = field.InternalIds.Ha() > i ? "platformCore:internalId=\"" + xG.ub(field.InternalIds.Xa(i)) + "\" " : "";
                        string externalId = field.ExternalIds.Ha() > i ? "platformCore:externalId=\"" + xG.ub(field.ExternalIds.Xa(i)) + "\" " : "";
                        // Custom references carry a typeId attribute where standard references
                        // carry type.
                        string type = field.Types.Ha() > i ? "platformCore:typeId=\"" + xG.ub(field.Types.Xa(i)) + "\" " : "";
                        string name = field.Names.Ha() > i ? "<platformCore:name>" + xG.ub(field.Names.Xa(i)) + "</platformCore:name>" : "";
                        fieldXml.su(string.Format("            <platformCore:searchValue {0}{1}{2}>{3}</platformCore:searchValue>\r\n", internalId, externalId, type, name));
                    }
                }
                 else
                {
                    if (this.isSelect && field.Values.Ha() > 2) {
                        throw new QueryValueException("There cannot be more than two values specified for " + field.Name);
                    }

                    for (int i = 0; i < field.Values.Ha(); i++)
                    {
                        string value = field.Values.Xa(i);
                        if ((xG.AI(value) || value.Equals("NULL")) && (field.Operator.Equals("empty") || field.Operator.Equals("notEmpty"))) {
                            continue;
                        }

                        bool predefined = false;
                        if (qGJ.Hu(searchType, "SearchDateCustomField"))
                        {
                            value = FormatDateValue(value, field.Operator, convertDateTimeToGmt);
                            this.AdjustDateOperator(fieldXml, field);
                            if (value.StartsWith("predef="))
                            {
                                value = qGJ.Ha(value, 7);
                                predefined = true;
                            }

                        }

                        fieldXml.su(string.Format("            <platformCore:" + (predefined ? "predefinedSearchValue" : "searchValue") + "{0}>{1}</platformCore:" + (predefined ? "predefinedSearchValue" : "searchValue") + "{0}>\r\n", i > 0 ? i + 1 + "" : "", xG.ub(value)));
                    }
                }

                fieldXml.su(string.Format("          </platformCore:customField>\r\n", field.Name));
                customCount++;
                if (valid) {
                    result.su(fieldXml);
                }
                 else if (isSelect) {
                    throw new QueryValueException("Either the ExternalId or InternalId must be specified when filtering by record references.");
                }

            }
            // TransactionSearchAdvanced always emits its element with the memorized flag, even
            // when there are no criteria.
            if (result.n() == 0 && searchKind == BBu.xg.TransactionSearchAdvanced) {
                result.su(string.Format("      <platformSearch:{0}>\r\n", elementName));
                result.su("        <platformCommon:memorized>\r\n          <platformCore:searchValue>" + (this.useMemorizedSearch ? "true" : "false") + "</platformCore:searchValue>\r\n        </platformCommon:memorized>\r\n");
            }

            if (customCount > 0) {
                result.su("        </platformCommon:customFieldList>\r\n");
            }

            // ItemSearch criteria are never wrapped in the element.
            if (!(result.n() == 0 || searchKind == BBu.xg.ItemSearch)) {
                result.su(string.Format("      </platformSearch:{0}>\r\n", elementName));
            }

        }
        /// <summary>
        /// Sorts the leaf comparisons of a join query by the one table they filter. Both AND and OR
        /// nodes are descended, so an OR is flattened into its parts, and other node kinds such as
        /// NOT are ignored. A leaf is kept only when exactly one side is a table-qualified column
        /// and the other is a value or list, and it is stored under that alias lowercased.
        /// Column-to-column comparisons, unqualified columns and value-to-value comparisons are
        /// left out.
        /// </summary>
        private void GroupCriteriaByTable(SqlStatement statement, SortedDictionary<string, fiB<SqlCriteria>> criteriaByTable, SqlExpression expression) {
            if (expression is SqlCondition)
            {
                this.GroupCriteriaByTable(statement, criteriaByTable, ((SqlCondition)expression).GetLeft());
                this.GroupCriteriaByTable(statement, criteriaByTable, ((SqlCondition)expression).GetRight());
            }
             else if (expression is SqlCriteria)
            {
                SqlCriteria criterion = (SqlCriteria)expression;
                bool valid = true;
                if (!(criterion.GetLeft() is SqlGeneralColumn || criterion.GetLeft() is SqlValueExpression))
                {
                    valid = false;
                }
                 else if (!(criterion.GetRight() is SqlGeneralColumn || criterion.GetRight() is SqlValueExpression || criterion.GetRight() is SqlExpressionList))
                {
                    valid = false;
                }
                 else if (criterion.GetLeft() is SqlValueExpression && criterion.GetRight() is SqlValueExpression)
                {
                    valid = false;
                }

                string leftAlias = "";
                if (criterion.GetLeft() is SqlGeneralColumn)
                {
                    SqlGeneralColumn column = (SqlGeneralColumn)criterion.GetLeft();
                    if (xG.AI(column.GetTableName()))
                    {
                        valid = false;
                    }
                     else
                    {
                        EvdeFen.Sql.SqlTable table = column.GetTable();
                        if (table == null)
                        {
                            valid = false;
                        }
                         else {
                            leftAlias = table.GetAlias();
                        }

                    }

                }

                string rightAlias = "";
                if (criterion.GetRight() is SqlGeneralColumn)
                {
                    SqlGeneralColumn column = (SqlGeneralColumn)criterion.GetRight();
                    if (xG.AI(column.GetTableName()))
                    {
                        valid = false;
                    }
                     else
                    {
                        EvdeFen.Sql.SqlTable table = column.GetTable();
                        if (table == null)
                        {
                            valid = false;
                        }
                         else {
                            rightAlias = table.GetAlias();
                        }

                    }

                }

                string alias = "";
                // When both sides are columns, alias stays empty and the leaf is dropped, whether
                // or not the two tables differ.
                if (!(leftAlias.Equals("") || rightAlias.Equals("")))
                {
                    if (qGJ.Hu(leftAlias, rightAlias))
                    {
                        valid = false;
                    }

                }
                 else if (!leftAlias.Equals("") && rightAlias.Equals(""))
                {
                    alias = leftAlias;
                }
                 else if (leftAlias.Equals("") && !rightAlias.Equals(""))
                {
                    alias = rightAlias;
                }

                if (!alias.Equals("") && valid)
                {
                    if (!criteriaByTable.ContainsKey(alias.ToLower()))
                    {
                        criteriaByTable.Add(alias.ToLower(), new fiB<SqlCriteria>());
                    }

                    criteriaByTable[alias.ToLower()].Add(criterion);
                }
            }
        }
        /// <summary>
        /// Used for tables searched through GetAll, which can only be filtered by internal id. AND
        /// nodes are descended, and OR throws in select mode. Each leaf must compare internalid
        /// with a value or test internalid IN a list, and its ids are gathered in a field keyed
        /// "internalid". A field created here has no SearchType, so AddInternalId stores each value
        /// whole.
        /// </summary>
        private void ParseInternalIdCriteria(SqlStatement statement, SqlExpression expression, SortedDictionary<string, BBu.SearchField> fields, EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> selectedColumns) {
            if (expression is SqlCondition)
            {
                SqlCondition condition = (SqlCondition)expression;
                if (condition.GetLogicOp() == SqlLogicalOperator.And)
                {
                    if (condition.GetLeft() != null) {
                        ParseInternalIdCriteria(statement, condition.GetLeft(), fields, selectedColumns);
                    }

                    if (condition.GetRight() != null) {
                        ParseInternalIdCriteria(statement, condition.GetRight(), fields, selectedColumns);
                    }

                }
                 else if (isSelect) {
                    throw new Ew("500", "Invalid Query. The OR condition is not available.");
                }

            }
             else if (expression is SqlCriteria)
            {
                SqlCriteria criterion = (SqlCriteria)expression;
                bool valid = false;
                if (criterion.GetLeft() is SqlGeneralColumn && criterion.GetRight() is SqlValueExpression)
                {
                    valid = true;
                }
                 else if (criterion.GetRight() is SqlGeneralColumn && criterion.GetLeft() is SqlValueExpression)
                {
                    valid = true;
                }
                 else if (criterion.GetLeft() is SqlGeneralColumn && criterion.GetRight() is SqlExpressionList && criterion.GetOperator() == EvdeFen.Sql.ComparisonType.IN)
                {
                    valid = true;
                }

                if (valid)
                {
                    BBu.ColumnValue left = new BBu.ColumnValue();
                    BBu.ColumnValue right = new BBu.ColumnValue();
                    if (criterion.GetLeft() is SqlGeneralColumn)
                    {
                        left = ResolveColumn(statement, (SqlGeneralColumn)criterion.GetLeft());
                    }
                     else if (criterion.GetLeft() is SqlValueExpression)
                    {
                        left = (BBu.ColumnValue)uA.O((SqlValueExpression)criterion.GetLeft(), new BBu.ColumnValue());
                    }

                    if (criterion.GetRight() is SqlGeneralColumn)
                    {
                        right = ResolveColumn(statement, (SqlGeneralColumn)criterion.GetRight());
                    }
                     else if (criterion.GetRight() is SqlValueExpression)
                    {
                        right = (BBu.ColumnValue)uA.O((SqlValueExpression)criterion.GetRight(), new BBu.ColumnValue());
                    }
                     else if (criterion.GetOperator() == EvdeFen.Sql.ComparisonType.IN && criterion.GetRight() is SqlExpressionList)
                    {
                        right = (BBu.ColumnValue)uA.e((SqlExpressionList)criterion.GetRight(), new BBu.ColumnValue());
                    }

                    // A column side other than internalid makes the leaf invalid: select mode
                    // throws, and lenient mode skips the leaf.
                    if (left.k == uA.Mw.Variable && !xG.RA(left.C, "internalid"))
                    {
                        valid = false;
                    }

                    if (right.k == uA.Mw.Variable && !xG.RA(right.C, "internalid"))
                    {
                        valid = false;
                    }

                    if (!valid)
                    {
                        if (isSelect) {
                            throw new Ew("500", "Invalid query.");
                        }
                         else return;
                    }
                    BBu.SearchField field = null;
                    if (fields.ContainsKey("internalid"))
                    {
                        field = fields["internalid"];
                    }
                     else
                    {
                        field = new BBu.SearchField();
                        fields.Add("internalid", field);
                    }

                    // The side whose k is uA.Mw.Declared supplies the id; for a list, every item
                    // is added. The comparison operator is not recorded, so internalid <> 5
                    // collects 5 just like internalid = 5.
                    if (left.k == uA.Mw.Declared)
                    {
                        field.AddInternalId(left.C);
                    }
                     else if (right.k == uA.Mw.Declared)
                    {
                        field.AddInternalId(right.C);
                    }
                     else if (right.k == uA.Mw.List)
                    {
                        foreach (string item in right.T)
                        {
                            field.InternalIds.Add(item);
                        }
                    }
                }

            }
             else if (isSelect)
            {
                throw new Ew("500", "Invalid query");
            }

        }
        /// <summary>
        /// Maps a comparison to the search operator name for a search type, or returns "" when the
        /// type has no operator for it. Negation first swaps EQUAL with NOT_EQUAL, IS with IS_NOT
        /// and IN with NOT_IN. Ordering comparisons keep their kind and pick the not-variant
        /// through the negated flag, so NOT (qty &gt; 5) gives notGreaterThan. Boolean equality
        /// returns the "boolean" marker, while a negated boolean equality, now NOT_EQUAL, returns
        /// "".
        /// </summary>
        private static string GetSearchOperator(string searchType, EvdeFen.Sql.ComparisonType comparison, string value, string columnName, bool negated) {
            string result = "";
            if (negated)
            {
                if (comparison == EvdeFen.Sql.ComparisonType.EQUAL)
                {
                    comparison = EvdeFen.Sql.ComparisonType.NOT_EQUAL;
                }
                 else if (comparison == EvdeFen.Sql.ComparisonType.NOT_EQUAL)
                {
                    comparison = EvdeFen.Sql.ComparisonType.EQUAL;
                }
                 else if (comparison == EvdeFen.Sql.ComparisonType.IS)
                {
                    comparison = EvdeFen.Sql.ComparisonType.IS_NOT;
                }
                 else if (comparison == EvdeFen.Sql.ComparisonType.IS_NOT)
                {
                    comparison = EvdeFen.Sql.ComparisonType.IS;
                }
                 else if (comparison == EvdeFen.Sql.ComparisonType.IN || comparison == EvdeFen.Sql.ComparisonType.NOT_IN)
                {
                    comparison = comparison == EvdeFen.Sql.ComparisonType.IN ? EvdeFen.Sql.ComparisonType.NOT_IN : EvdeFen.Sql.ComparisonType.IN;
                }

            }

            if (qGJ.Hu(searchType, "SearchStringField") || qGJ.Hu(searchType, "SearchStringCustomField"))
            {
                // LIKE maps to an operator only for plain text with an optional % at either end
                // and no _ or inner %. "abc%" gives startsWith, while "%abc", "%abc%" and "abc"
                // give contains.
                if ((comparison == EvdeFen.Sql.ComparisonType.LIKE || comparison == EvdeFen.Sql.ComparisonType.CONTAINS) && !negated && System.Text.RegularExpressions.Regex.IsMatch(value ?? "", "^%?[^%_]+%?$"))
                {
                    result = "contains";
                    if (!(value.LastIndexOf('%') != value.Length - 1 || value.IndexOf('%') == 0)) {
                        result = "startsWith";
                    }

                }
                 else if ((comparison == EvdeFen.Sql.ComparisonType.LIKE || comparison == EvdeFen.Sql.ComparisonType.CONTAINS) && negated && System.Text.RegularExpressions.Regex.IsMatch(value ?? "", "^%?[^%_]+%$"))
                {
                    // Negated patterns must end in %: "abc%" gives doesNotStartWith and "%abc%"
                    // gives doesNotContain, while "%abc" finds no operator.
                    result = "doesNotContain";
                    if (!(value.LastIndexOf('%') != value.Length - 1 || value.IndexOf('%') == 0)) {
                        result = "doesNotStartWith";
                    }

                }
                 else if (string.IsNullOrEmpty(value) && (comparison == EvdeFen.Sql.ComparisonType.IS || comparison == EvdeFen.Sql.ComparisonType.EQUAL))
                {
                    // Equality with null or an empty string means empty; any other equality maps
                    // to is below.
                    result = "empty";
                }
                 else if (comparison == EvdeFen.Sql.ComparisonType.IS || comparison == EvdeFen.Sql.ComparisonType.EQUAL)
                {
                    result = "is";
                }
                 else if (string.IsNullOrEmpty(value) && (comparison == EvdeFen.Sql.ComparisonType.IS_NOT || comparison == EvdeFen.Sql.ComparisonType.NOT_EQUAL))
                {
                    result = "notEmpty";
                }
                 else if (comparison == EvdeFen.Sql.ComparisonType.IS_NOT || comparison == EvdeFen.Sql.ComparisonType.NOT_EQUAL)
                {
                    result = "isNot";
                }

            }
             else if (qGJ.Hu(searchType, "SearchLongField") || qGJ.Hu(searchType, "SearchTextNumberField") || qGJ.Hu(searchType, "SearchDoubleField") || qGJ.Hu(searchType, "SearchLongCustomField") || qGJ.Hu(searchType, "SearchDoubleCustomField"))
            {
                // For numeric types, when xG.AI holds for the value, equality becomes empty and
                // inequality becomes notEmpty. IS with a non-empty value matches no branch and
                // gets no operator.
                if ((comparison == EvdeFen.Sql.ComparisonType.IS || comparison == EvdeFen.Sql.ComparisonType.EQUAL) && xG.AI(value))
                {
                    result = "empty";
                }
                 else if ((comparison == EvdeFen.Sql.ComparisonType.IS_NOT || comparison == EvdeFen.Sql.ComparisonType.NOT_EQUAL) && xG.AI(value))
                {
                    result = "notEmpty";
                }
                 else if (comparison == EvdeFen.Sql.ComparisonType.EQUAL)
                {
                    result = "equalTo";
                }
                 else if (comparison == EvdeFen.Sql.ComparisonType.NOT_EQUAL)
                {
                    result = "notEqualTo";
                }
                 else if (comparison == EvdeFen.Sql.ComparisonType.BIGGER && !negated)
                {
                    result = "greaterThan";
                }
                 else if (comparison == EvdeFen.Sql.ComparisonType.BIGGER && negated)
                {
                    result = "notGreaterThan";
                }
                 else if (comparison == EvdeFen.Sql.ComparisonType.BIGGER_EQUAL && !negated)
                {
                    result = "greaterThanOrEqualTo";
                }
                 else if (comparison == EvdeFen.Sql.ComparisonType.BIGGER_EQUAL && negated)
                {
                    result = "notGreaterThanOrEqualTo";
                }
                 else if (comparison == EvdeFen.Sql.ComparisonType.SMALLER && !negated)
                {
                    result = "lessThan";
                }
                 else if (comparison == EvdeFen.Sql.ComparisonType.SMALLER && negated)
                {
                    result = "notLessThan";
                }
                 else if (comparison == EvdeFen.Sql.ComparisonType.SMALLER_EQUAL && !negated)
                {
                    result = "lessThanOrEqualTo";
                }
                 else if (comparison == EvdeFen.Sql.ComparisonType.SMALLER_EQUAL && negated)
                {
                    result = "notLessThanOrEqualTo";
                }

            }
             else if (searchType.Equals("SearchDateField") || searchType.Equals("SearchDateCustomField"))
            {
                // For dates, only IS and IS NOT test for emptiness; = with an empty value maps to
                // on.
                if (comparison == EvdeFen.Sql.ComparisonType.IS && xG.AI(value))
                {
                    result = "empty";
                }
                 else if (comparison == EvdeFen.Sql.ComparisonType.IS_NOT && xG.AI(value))
                {
                    result = "notEmpty";
                }
                 else if (comparison == EvdeFen.Sql.ComparisonType.BIGGER && !negated)
                {
                    result = "after";
                }
                 else if (comparison == EvdeFen.Sql.ComparisonType.BIGGER && negated)
                {
                    result = "notAfter";
                }
                 else if (comparison == EvdeFen.Sql.ComparisonType.BIGGER_EQUAL && !negated)
                {
                    result = "onOrAfter";
                }
                 else if (comparison == EvdeFen.Sql.ComparisonType.BIGGER_EQUAL && negated)
                {
                    result = "notOnOrAfter";
                }
                 else if (comparison == EvdeFen.Sql.ComparisonType.SMALLER && !negated)
                {
                    result = "before";
                }
                 else if (comparison == EvdeFen.Sql.ComparisonType.SMALLER && negated)
                {
                    result = "notBefore";
                }
                 else if (comparison == EvdeFen.Sql.ComparisonType.SMALLER_EQUAL && !negated)
                {
                    result = "onOrBefore";
                }
                 else if (comparison == EvdeFen.Sql.ComparisonType.SMALLER_EQUAL && negated)
                {
                    result = "notOnOrBefore";
                }
                 else if (comparison == EvdeFen.Sql.ComparisonType.EQUAL)
                {
                    result = "on";
                }
                 else if (comparison == EvdeFen.Sql.ComparisonType.NOT_EQUAL)
                {
                    result = "notOn";
                }

            }
             else if (searchType.Equals("SearchEnumMultiSelectField") || searchType.Equals("SearchMultiSelectField") || searchType.Equals("SearchMultiSelectCustomField") || searchType.Equals("SearchEnumMultiSelectCustomField"))
            {
                // Multi-selects only know membership: = and IN give anyOf, <> and NOT IN give
                // noneOf.
                if (comparison == EvdeFen.Sql.ComparisonType.EQUAL || comparison == EvdeFen.Sql.ComparisonType.IN)
                {
                    result = "anyOf";
                }
                 else if (comparison == EvdeFen.Sql.ComparisonType.NOT_EQUAL || comparison == EvdeFen.Sql.ComparisonType.NOT_IN)
                {
                    result = "noneOf";
                }

            }
             else if ((searchType.Equals("SearchBooleanField") || searchType.Equals("SearchBooleanCustomField")) && comparison == EvdeFen.Sql.ComparisonType.EQUAL)
            {
                result = "boolean";
            }

            return result;
        }
        /// <summary>
        /// Builds the flag list for a record-reference lookup. A lone * flags every column whose
        /// lowercased name ends in "_internalid", using each column's internalcolumnname as the
        /// element name with the value true. Otherwise every selected name that contains an
        /// underscore is flagged, duplicates included, and formula arguments count as selected
        /// names.
        /// </summary>
        private void BuildRecordColumns(SqlQueryStatement query) {
            qGG result = new qGG();
            MB columnMap = columnMaps.p(query.GetTable().GetAlias().ToLower());
            if (query.GetColumns().Size() == 1 && query.GetColumns().Get(0) is SqlWildcardColumn)
            {
                this.isWildcard = true;
                for (int i = 0; i < columnMap.U(); i++)
                {
                    ColumnInfo column = columnMap.O(i);
                    string columnName = column.GetColumnName().ToLower();
                    if (columnName.EndsWith("_internalid"))
                    {
                        columnName = xG.Ro(column.GetExtraInfo("other:internalcolumnname"), "");
                        result.su(string.Format("        <platformCore:{0}>true</platformCore:{0}>\r\n", columnName));
                    }

                }
            }
             else
            {
                fiB<string> fieldList = new fiB<string>();
                EvdeFen.Sql.SqlCollectionEnum<EvdeFen.Sql.SqlColumn> columnEnum = query.GetColumns().GetEnumerator();
                try
                {
                    while (columnEnum.MoveNext())
                    {
                        EvdeFen.Sql.SqlColumn column = columnEnum.Current;
                        if (column is SqlFormulaColumn)
                        {
                            this.CollectFormulaColumns(fieldList, (SqlFormulaColumn)column, query.GetTable(), false);
                        }
                         else if (!((object)column is SqlWildcardColumn) && column is SqlGeneralColumn)
                        {
                            fieldList.Add(column.GetColumnName());
                            AddColumnAlias(query.GetTable().GetAlias() + "." + column.GetColumnName().ToLower(), column.GetAlias());
                        }

                    }
                }
                finally {
                    if (!(columnEnum == null))
                    {
                        ((IDisposable)columnEnum).Dispose();
                    }
                }
                foreach (string fieldName in fieldList)
                {
                    if (fieldName.IndexOf('_') > -1)
                    {
                        ColumnInfo column = uA.A(fieldName, columnMap);
                        result.su(string.Format("        <platformCore:{0}>true</platformCore:{0}>\r\n", xG.Ro(column.GetExtraInfo("other:internalcolumnname"), "")));
                    }

                }
            }

            columns = result.ToString();
        }
        /// <summary>
        /// Turns the collected *_internalid filters into one element per key, holding a recordRef
        /// per id. For example, customer_internalid IN (1, 2) gives &lt;platformCore:customer&gt;
        /// with recordRef internalId 1 and 2. Keys come out in sorted order, and keys without
        /// values write nothing.
        /// </summary>
        private string BuildRecordRefCriteria(SqlQueryStatement query) {
            qGG result = new qGG();
            SortedDictionary<string, BBu.SearchField> fields = new SortedDictionary<string, BBu.SearchField>();
            if (query.GetCriteria() != null) {
                this.ParseRecordRefCriteria((SqlStatement)query, (SqlExpression)query.GetCriteria(), fields);
            }

            foreach (KeyValuePair<string, BBu.SearchField> entry in fields)
            {
                string key = entry.Key;
                BBu.SearchField field = fields[key];
                if (field.Values.Ha() > 0) {
                    result.su(string.Format("        <platformCore:{0}>\r\n", xG.ub(key)));
                }

                for (int i = 0; i < field.Values.Ha(); i++)
                {
                    result.su(string.Format("          <platformCore:recordRef internalId=\"{0}\"/>\r\n", xG.ub(field.Values.Xa(i))));
                }
                if (field.Values.Ha() > 0) {
                    result.su(string.Format("        </platformCore:{0}>\r\n", xG.ub(key)));
                }

            }
            return result.ToString();
        }
        /// <summary>
        /// Collects ids for record-reference lookups. AND and OR nodes are both descended. Leaves
        /// other than a *_internalid column against a value, or IN a list, are skipped silently in
        /// every mode. The key is the lowercased column name cut before its first "_internalid", so
        /// Customer_InternalId = 5 adds "5" under "customer". Values are not deduplicated, and the
        /// operator is ignored.
        /// </summary>
        private void ParseRecordRefCriteria(SqlStatement statement, SqlExpression expression, SortedDictionary<string, BBu.SearchField> fields) {
            if (expression is SqlCondition)
            {
                SqlCondition condition = (SqlCondition)expression;
                if (condition.GetLeft() != null) {
                    this.ParseRecordRefCriteria(statement, condition.GetLeft(), fields);
                }

                if (condition.GetRight() != null) {
                    this.ParseRecordRefCriteria(statement, condition.GetRight(), fields);
                }

            }
             else if (expression is SqlCriteria)
            {
                SqlCriteria criterion = (SqlCriteria)expression;
                bool valid = false;
                if (criterion.GetLeft() is SqlGeneralColumn && criterion.GetRight() is SqlValueExpression)
                {
                    valid = true;
                }
                 else if (criterion.GetRight() is SqlGeneralColumn && criterion.GetLeft() is SqlValueExpression)
                {
                    valid = true;
                }
                 else if (criterion.GetLeft() is SqlGeneralColumn && criterion.GetRight() is SqlExpressionList && criterion.GetOperator() == EvdeFen.Sql.ComparisonType.IN)
                {
                    valid = true;
                }

                if (valid)
                {
                    BBu.ColumnValue left = new BBu.ColumnValue();
                    BBu.ColumnValue right = new BBu.ColumnValue();
                    if (criterion.GetLeft() is SqlGeneralColumn)
                    {
                        left = ResolveColumn(statement, (SqlGeneralColumn)criterion.GetLeft());
                    }
                     else if (criterion.GetLeft() is SqlValueExpression)
                    {
                        left = (BBu.ColumnValue)uA.O((SqlValueExpression)criterion.GetLeft(), new BBu.ColumnValue());
                    }

                    if (criterion.GetRight() is SqlGeneralColumn)
                    {
                        right = ResolveColumn(statement, (SqlGeneralColumn)criterion.GetRight());
                    }
                     else if (criterion.GetRight() is SqlValueExpression)
                    {
                        right = (BBu.ColumnValue)uA.O((SqlValueExpression)criterion.GetRight(), new BBu.ColumnValue());
                    }
                     else if (criterion.GetRight() is SqlExpressionList)
                    {
                        right = (BBu.ColumnValue)uA.e((SqlExpressionList)criterion.GetRight(), new BBu.ColumnValue());
                    }

                    if (left.k == uA.Mw.Variable && !left.C.ToLower().EndsWith("_internalid"))
                    {
                        valid = false;
                    }

                    if (right.k == uA.Mw.Variable && !right.C.ToLower().EndsWith("_internalid"))
                    {
                        valid = false;
                    }

                    if (!valid) {
                        return;
                    }

                    BBu.SearchField field = null;
                    string key = "";
                    if (left.k == uA.Mw.Variable)
                    {
                        key = left.C;
                    }
                     else if (right.k == uA.Mw.Variable)
                    {
                        key = right.C;
                    }

                    key = key.ToLower();
                    key = qGJ.x(key, 0, key.IndexOf("_internalid"));
                    if (fields.ContainsKey(key))
                    {
                        field = fields[key];
                    }
                     else
                    {
                        field = new BBu.SearchField();
                        fields.Add(key, field);
                    }

                    if (left.k == uA.Mw.Declared)
                    {
                        field.Values.Add(left.C);
                    }
                     else if (right.k == uA.Mw.Declared)
                    {
                        field.Values.Add(right.C);
                    }
                     else if (right.k == uA.Mw.List)
                    {
                        foreach (string item in right.T)
                        {
                            field.Values.Add(item);
                        }
                    }
                }

            }

        }
        /// <summary>
        /// Builds criteria for a period lookup from *_internalid filters. A periodname filter wins
        /// outright: criteria becomes "periodname:" plus its first value. Every other key writes an
        /// element for the column named by the uppercased key plus "_INTERNALID", using only its
        /// first value. When any key was found, one of them must be period or parent.
        /// </summary>
        public void mX(SqlQueryStatement query)
        {
            qGG result = new qGG();
            SortedDictionary<string, BBu.SearchField> fields = new SortedDictionary<string, BBu.SearchField>();
            fiB<string> keys = new fiB<string>();
            if (query.GetCriteria() != null) {
                ParsePeriodCriteria((SqlStatement)query, (SqlExpression)query.GetCriteria(), fields);
            }

            MB columnMap = columnMaps.p(query.GetTable().GetAlias().ToLower());
            foreach (KeyValuePair<string, BBu.SearchField> entry in fields)
            {
                string key = entry.Key;
                keys.Add(key);
                BBu.SearchField field = fields[key];
                if (key.Equals("periodname"))
                {
                    criteria = "periodname:" + xG.ub(field.Values.Xa(0));
                    // Returns before the required-key check and before criteria is set from
                    // result, so elements already written for keys that sort earlier are
                    // discarded.
                    return;
                }

                ColumnInfo column = columnMap.d(key.ToUpper() + "_INTERNALID");
                if (field.Values.Ha() > 0)
                {
                    result.su(string.Format("        <platformCore:{0} internalId=\"{1}\" />\r\n", xG.Ro(column.GetExtraInfo("other:internalcolumnname"), ""), xG.ub(field.Values.Xa(0))));
                }

            }
            if (keys.Ha() > 0 && !(keys.Contains("period") || keys.Contains("parent"))) {
                // For example, WHERE subsidiary_internalid = 1 alone throws here. An empty WHERE
                // clause leaves keys empty and sets criteria to "".
                throw BnT.O("500", "{0} column is required in the WHERE clause.", "period_internalid");
            }

            criteria = result.ToString();
        }
        /// <summary>
        /// Follows the same walk and key rules as ParseRecordRefCriteria, except that a periodname
        /// column is first renamed periodname_internalid so its value is stored under "periodname".
        /// </summary>
        private void ParsePeriodCriteria(SqlStatement statement, SqlExpression expression, SortedDictionary<string, BBu.SearchField> fields) {
            if (expression is SqlCondition)
            {
                SqlCondition condition = (SqlCondition)expression;
                if (condition.GetLeft() != null) {
                    ParsePeriodCriteria(statement, condition.GetLeft(), fields);
                }

                if (condition.GetRight() != null) {
                    ParsePeriodCriteria(statement, condition.GetRight(), fields);
                }

            }
             else if (expression is SqlCriteria)
            {
                SqlCriteria criterion = (SqlCriteria)expression;
                bool valid = false;
                if (criterion.GetLeft() is SqlGeneralColumn && criterion.GetRight() is SqlValueExpression)
                {
                    valid = true;
                }
                 else if (criterion.GetRight() is SqlGeneralColumn && criterion.GetLeft() is SqlValueExpression)
                {
                    valid = true;
                }
                 else if (criterion.GetLeft() is SqlGeneralColumn && criterion.GetRight() is SqlExpressionList && criterion.GetOperator() == EvdeFen.Sql.ComparisonType.IN)
                {
                    valid = true;
                }

                if (valid)
                {
                    BBu.ColumnValue left = new BBu.ColumnValue();
                    BBu.ColumnValue right = new BBu.ColumnValue();
                    if (criterion.GetLeft() is SqlGeneralColumn)
                    {
                        left = ResolveColumn(statement, (SqlGeneralColumn)criterion.GetLeft());
                    }
                     else if (criterion.GetLeft() is SqlValueExpression)
                    {
                        left = (BBu.ColumnValue)uA.O((SqlValueExpression)criterion.GetLeft(), new BBu.ColumnValue());
                    }

                    if (criterion.GetRight() is SqlGeneralColumn)
                    {
                        right = ResolveColumn(statement, (SqlGeneralColumn)criterion.GetRight());
                    }
                     else if (criterion.GetRight() is SqlValueExpression)
                    {
                        right = (BBu.ColumnValue)uA.O((SqlValueExpression)criterion.GetRight(), new BBu.ColumnValue());
                    }

                    if (left.C.ToLower().Equals("periodname"))
                    {
                        left.C = "periodname_internalid";
                    }

                    if (left.k == uA.Mw.Variable && !left.C.ToLower().EndsWith("_internalid"))
                    {
                        valid = false;
                    }

                    if (right.k == uA.Mw.Variable && !right.C.ToLower().EndsWith("_internalid"))
                    {
                        valid = false;
                    }

                    if (!valid) {
                        return;
                    }

                    BBu.SearchField field = null;
                    string key = "";
                    if (left.k == uA.Mw.Variable)
                    {
                        key = left.C;
                    }
                     else if (right.k == uA.Mw.Variable)
                    {
                        key = right.C;
                    }

                    key = key.ToLower();
                    key = qGJ.x(key, 0, key.IndexOf("_internalid"));
                    if (fields.ContainsKey(key))
                    {
                        field = fields[key];
                    }
                     else
                    {
                        field = new BBu.SearchField();
                        fields.Add(key, field);
                    }

                    if (left.k == uA.Mw.Declared)
                    {
                        field.Values.Add(left.C);
                    }
                     else if (right.k == uA.Mw.Declared)
                    {
                        field.Values.Add(right.C);
                    }
                     else if (right.k == uA.Mw.List)
                    {
                        foreach (string item in right.T)
                        {
                            field.Values.Add(item);
                        }
                    }
                }

            }

        }
        /// <summary>
        /// Fills modifiedBefore and modifiedAfter from comparisons on the lastmodified or
        /// lastmodifieddate column, descending AND and OR nodes alike and ignoring other leaves.
        /// The literal is parsed by EG.C and formatted through tG, and a parse failure surfaces as
        /// a QueryValueException. A later comparison overwrites an earlier bound.
        /// </summary>
        private void ParseLastModifiedCriteria(SqlStatement statement, SqlExpression expression) {
            if (expression is SqlCondition)
            {
                SqlCondition condition = (SqlCondition)expression;
                if (condition.GetLeft() != null) {
                    this.ParseLastModifiedCriteria(statement, condition.GetLeft());
                }

                if (condition.GetRight() != null) {
                    this.ParseLastModifiedCriteria(statement, condition.GetRight());
                }

            }
             else if (expression is SqlCriteria)
            {
                SqlCriteria criterion = (SqlCriteria)expression;
                bool valid = false;
                if (criterion.GetLeft() is SqlGeneralColumn && criterion.GetRight() is SqlValueExpression)
                {
                    valid = true;
                }
                 else if (criterion.GetRight() is SqlGeneralColumn && criterion.GetLeft() is SqlValueExpression)
                {
                    valid = true;
                }

                if (valid)
                {
                    BBu.ColumnValue left = new BBu.ColumnValue();
                    BBu.ColumnValue right = new BBu.ColumnValue();
                    if (criterion.GetLeft() is SqlGeneralColumn)
                    {
                        left = ResolveColumn(statement, (SqlGeneralColumn)criterion.GetLeft());
                    }
                     else if (criterion.GetLeft() is SqlValueExpression)
                    {
                        left = (BBu.ColumnValue)uA.O((SqlValueExpression)criterion.GetLeft(), new BBu.ColumnValue());
                    }

                    if (criterion.GetRight() is SqlGeneralColumn)
                    {
                        right = ResolveColumn(statement, (SqlGeneralColumn)criterion.GetRight());
                    }
                     else if (criterion.GetRight() is SqlValueExpression)
                    {
                        right = (BBu.ColumnValue)uA.O((SqlValueExpression)criterion.GetRight(), new BBu.ColumnValue());
                    }

                    if (left.k == uA.Mw.Variable && !(left.C.ToLower().Equals("lastmodified") || left.C.ToLower().Equals("lastmodifieddate")))
                    {
                        valid = false;
                    }

                    if (right.k == uA.Mw.Variable && !(right.C.ToLower().Equals("lastmodified") || right.C.ToLower().Equals("lastmodifieddate")))
                    {
                        valid = false;
                    }

                    if (!valid) {
                        return;
                    }

                    string formatted = "";
                    try {
                        string value = "";
                        if (left.k == uA.Mw.Declared)
                        {
                            value = left.C;
                        }
                         else {
                            value = right.C;
                        }

                        EG date = EG.C(value, false, true);
                        formatted = date.tG("");
                    }
                    catch (Exception ex) {
                        throw new QueryValueException(ex);
                    }

                    if (!xG.AI(formatted))
                    {
                        bool smaller = criterion.GetOperator() == EvdeFen.Sql.ComparisonType.SMALLER || criterion.GetOperator() == EvdeFen.Sql.ComparisonType.SMALLER_EQUAL;
                        bool bigger = criterion.GetOperator() == EvdeFen.Sql.ComparisonType.BIGGER || criterion.GetOperator() == EvdeFen.Sql.ComparisonType.BIGGER_EQUAL;
                        // The direction depends on where the literal sits: lastmodified < v and v
                        // > lastmodified both set modifiedBefore, while lastmodified >= v and v <=
                        // lastmodified set modifiedAfter. Strict and inclusive forms are treated
                        // alike, and equality sets neither bound.
                        if (left.k == uA.Mw.Declared ? bigger : smaller)
                        {
                            modifiedBefore = formatted;
                        }
                         else if (left.k == uA.Mw.Declared ? smaller : bigger)
                        {
                            modifiedAfter = formatted;
                        }

                    }

                }

            }

        }
        /// <summary>
        /// Numeric and date search types refuse a value that xG.AI holds for; every other type
        /// accepts any value.
        /// </summary>
        private static bool IsValueAllowed(string searchType, string value) {
            bool allowed = true;
            if (qGJ.Hu(searchType, "SearchLongField") || qGJ.Hu(searchType, "SearchTextNumberField") || qGJ.Hu(searchType, "SearchDoubleField") || qGJ.Hu(searchType, "SearchLongCustomField") || qGJ.Hu(searchType, "SearchDoubleCustomField"))
            {
                if (xG.AI(value))
                {
                    allowed = false;
                }

            }

            if (searchType.Equals("SearchDateField") || searchType.Equals("SearchDateCustomField"))
            {
                if (xG.AI(value))
                {
                    allowed = false;
                }

            }

            return allowed;
        }
        /// <summary>
        /// Loads the predefined date keywords once, using apiVersion as it is at the first call, so
        /// later changes to apiVersion do not reload them. If the model is not a SimpleTypeModel,
        /// the field stays null and loading is tried again on the next call.
        /// </summary>
        private void LoadPredefinedDateValues() {
            if (predefinedDateValues == null) {
                TypeModel values = OperationBase.x("SearchDate", this.apiVersion, false);
                if (values is SimpleTypeModel) {
                    this.predefinedDateValues = (qTd<string>)((SimpleTypeModel)values).M.Clone();
                }

            }

        }
        /// <summary>
        /// Returns "" for a value that xG.AI holds for. A value starting with a letter is compared
        /// case-insensitively with the predefined keywords and, on a match, returned as "predef="
        /// plus the keyword in its listed spelling. Anything else is parsed by EG.C, with the GMT
        /// flag when convertToGmt is set, shifted by U(1) for onOrBefore and notOnOrBefore or by
        /// U(-1) for onOrAfter and notOnOrAfter, and formatted with a literal Z.
        /// </summary>
        private string FormatDateValue(string value, string op, bool convertToGmt) {
            string result = "";
            if (!xG.AI(value))
            {
                char first = value[0];
                if ((first > 'a' && first < 'z') || (first > 'A' && first < 'Z'))
                {
                    string lowerValue = value.ToLower();
                    for (int i = 0; i < predefinedDateValues.M(); i++)
                    {
                        if (lowerValue.Equals(predefinedDateValues.K(i).ToLower()))
                        {
                            result = "predef=" + predefinedDateValues.K(i);
                            break;
                        }

                    }
                }

                if (result.Equals(""))
                {
                    EG date = null;
                    if (convertToGmt)
                    {
                        date = EG.C(value, true, true).m();
                    }
                     else {
                        date = EG.C(value, false, true).m();
                    }

                    if (op.Equals("onOrBefore") || op.Equals("notOnOrBefore"))
                    {
                        date.U(1);
                    }
                     else if (op.Equals("onOrAfter") || op.Equals("notOnOrAfter"))
                    {
                        date.U(-1);
                    }

                    result = date.tG("yyyy-MM-dd'T'HH:mm:ss'Z'");
                }

            }

            return result;
        }
        /// <summary>
        /// Renames an inclusive date operator inside XML that has already been written to its
        /// strict form: onOrBefore to before, notOnOrAfter to notAfter, and so on. Other operators
        /// leave the XML untouched. It pairs with the shift that FormatDateValue applies for the
        /// same operators.
        /// </summary>
        private void AdjustDateOperator(qGG xml, BBu.SearchField field) {
            string replacement = "";
            if (field.Operator.Equals("onOrBefore"))
            {
                replacement = "before";
            }
             else if (field.Operator.Equals("notOnOrBefore"))
            {
                replacement = "notBefore";
            }
             else if (field.Operator.Equals("onOrAfter"))
            {
                replacement = "after";
            }
             else if (field.Operator.Equals("notOnOrAfter"))
            {
                replacement = "notAfter";
            }

            if (!xG.AI(replacement))
            {
                int index = xml.Q(field.Operator);
                xml.n(index, index + field.Operator.Length);
                xml.HB(index, replacement);
            }

        }
        /// <summary>
        /// Falls back to the name set by W(string) when the table has no searchname entry.
        /// </summary>
        private string GetSearchName(TableInfo table) {
            string searchName = table.GetExtraInfo("other:searchname");
            if (xG.AI(searchName)) {
                searchName = this.defaultSearchName;
            }

            return searchName;
        }
        private string GetSearchType(TableInfo table) {
            return xG.Ro(table.GetExtraInfo("other:searchtype"), "");
        }
        /// <summary>
        /// The order of the checks matters because the suffixes nest: names ending in
        /// TransactionSearchAdvanced and ItemSearchAdvanced are tested before the general
        /// SearchAdvanced. Any other name ending in Search maps to TransactionSearch, a SearchBasic
        /// suffix to ItemSearch, and the exact name GetAll to NoSearchRecord. Everything else,
        /// including a name that xG.AI holds for, maps to 0.
        /// </summary>
        private BBu.xg GetSearchKind(string searchName) {
            BBu.xg kind = 0;
            if (!xG.AI(searchName))
            {
                if (searchName.EndsWith("TransactionSearchAdvanced")) {
                    kind = BBu.xg.TransactionSearchAdvanced;
                }
                 else if (searchName.EndsWith("ItemSearchAdvanced")) {
                    kind = BBu.xg.ItemSearchAdvanced;
                }
                 else if (searchName.EndsWith("SearchAdvanced")) {
                    kind = BBu.xg.SearchAdvanced;
                }
                 else if (searchName.EndsWith("Search")) {
                    kind = BBu.xg.TransactionSearch;
                }
                 else if (searchName.EndsWith("SearchBasic")) {
                    kind = BBu.xg.ItemSearch;
                }
                 else if (searchName.Equals("GetAll")) {
                    kind = BBu.xg.NoSearchRecord;
                }

            }

            return kind;
        }
        /// <summary>
        /// Passes each selected column's value to record.YD by lowercased name and index. A name
        /// like "phone#2" addresses a list entry: when xG.kg accepts the text after '#', the index
        /// becomes xG.AS of that text minus one and the name is cut before the '#'. A '#' at the
        /// start or end stays part of the name. Columns for which columnMap.Q returns false are
        /// skipped, non-list columns always use index 0, and a NULL or failing value is passed as
        /// "".
        /// </summary>
        private void SetColumnValues(qKl record, SqlStatement statement) {
            MB columnMap = columnMaps.p(statement.GetTable().GetAlias().ToLower());
            EvdeFen.Sql.SqlCollectionEnum<EvdeFen.Sql.SqlColumn> columnEnum = statement.GetColumns().GetEnumerator();
            try
            {
                while (columnEnum.MoveNext())
                {
                    EvdeFen.Sql.SqlColumn column = columnEnum.Current;
                    string columnName = column.GetColumnName();
                    int index = 0;
                    if (columnName.IndexOf('#') > 0 && columnName.IndexOf('#') < columnName.Length - 1)
                    {
                        string suffix = qGJ.Ha(columnName, columnName.IndexOf('#') + 1);
                        if (xG.kg(suffix))
                        {
                            index = xG.AS(suffix) - 1;
                            columnName = qGJ.x(columnName, 0, columnName.IndexOf('#'));
                        }

                    }

                    if (columnMap.Q(columnName))
                    {
                        ColumnInfo info = uA.A(columnName, columnMap);
                        bool isList = xG.Rt(info.GetExtraInfo("other:islist"), false);
                        if (!isList)
                        {
                            index = 0;
                        }

                        string value = "";
                        try {
                            EvdeFen.Sql.SqlValue sqlValue = column.EvaluateValue();
                            if (sqlValue.GetValueType() != EvdeFen.Sql.SqlValueType.NULL)
                            {
                                value = sqlValue.GetValueAsString("", System.Globalization.CultureInfo.InvariantCulture);
                            }

                        }
                        catch (Exception) {
                        }

                        record.YD(columnName.ToLower(), value, index);
                    }

                }
            }
            finally {
                if (!(columnEnum == null))
                {
                    ((IDisposable)columnEnum).Dispose();
                }
            }
        }
        /// <summary>
        /// Passes column = literal pairs from AND trees to record.HD by lowercased column name,
        /// right subtree first. OR nodes and comparisons with lists or between two columns are
        /// ignored. A NULL literal passes a null value, unlike SetColumnValues, which passes "".
        /// </summary>
        private void SetCriteriaValues(qKl record, SqlExpression expression) {
            if (expression is SqlCondition)
            {
                SqlCondition condition = (SqlCondition)expression;
                if (condition.GetLogicOp() == SqlLogicalOperator.And)
                {
                    this.SetCriteriaValues(record, condition.GetRight());
                    this.SetCriteriaValues(record, condition.GetLeft());
                }

            }
             else if (expression is SqlCriteria)
            {
                SqlCriteria criterion = (SqlCriteria)expression;
                if (criterion.GetRight() is SqlGeneralColumn && criterion.GetLeft() is SqlValueExpression || criterion.GetLeft() is SqlGeneralColumn && criterion.GetRight() is SqlValueExpression)
                {
                    string columnName = null;
                    string value = null;
                    EvdeFen.Sql.SqlValue sqlValue = null;
                    if (criterion.GetRight() is SqlGeneralColumn)
                    {
                        columnName = ((SqlGeneralColumn)criterion.GetRight()).GetColumnName();
                        sqlValue = ((SqlValueExpression)criterion.GetLeft()).Evaluate();
                    }
                     else {
                        columnName = ((SqlGeneralColumn)criterion.GetLeft()).GetColumnName();
                        sqlValue = ((SqlValueExpression)criterion.GetRight()).Evaluate();
                    }

                    if (sqlValue.GetValueType() != EvdeFen.Sql.SqlValueType.NULL)
                    {
                        value = sqlValue.GetValueAsString("", System.Globalization.CultureInfo.InvariantCulture);
                    }

                    record.HD(columnName.ToLower(), value);
                }

            }

        }
        private bool convertDateTimeToGmt = false;
        private bool useMemorizedSearch = false;
        /// <summary>
        /// Raised only while p runs; most validation throws only when it is set.
        /// </summary>
        private bool isSelect = false;
        private bool isJoinQuery = false;
        private bool isWildcard = false;
        private bool supportEnhancedSql = true;
        private string internalIdFilter = "";
        private string countMode = "";
        private string criteria = "";
        private string defaultSearchName = "";
        private string modifiedAfter = "";
        private string modifiedBefore = "";
        private string[] joinColumns = null;
        private string columns = "";
        /// <summary>
        /// Passed to OperationBase.x on the first criteria build, unless d(GA) has replaced it.
        /// </summary>
        private string apiVersion = "2021_2";
        /// <summary>
        /// Null until LoadPredefinedDateValues succeeds.
        /// </summary>
        private qTd<string> predefinedDateValues = null;
        /// <summary>
        /// columnMaps and tableInfos are keyed by lowercased table alias and are filled through W
        /// and A.
        /// </summary>
        private fzv<string, MB> columnMaps = new fzv<string, MB>();
        private fzv<string, TableInfo> tableInfos = new fzv<string, TableInfo>();
        /// <summary>
        /// Read back through T(). Entries accumulate across builds; nothing in this class clears
        /// them.
        /// </summary>
        private fzv<string, fiB<string>> columnAliases = new fzv<string, fiB<string>>();
        /// <summary>
        /// Criteria collected for one join element: field dictionaries keyed by lowercased column
        /// name, the search kind chosen from the aliases' search names, and the element name
        /// written around them.
        /// </summary>
        internal sealed class JoinSearch
        {
            public SortedDictionary<string, BBu.SearchField> Fields = new SortedDictionary<string, BBu.SearchField>();
            public SortedDictionary<string, BBu.SearchField> CustomFields = new SortedDictionary<string, BBu.SearchField>();
            public BBu.xg SearchKind = 0;
            public string ElementName = "";
            public JoinSearch()
            {
            }
        }
        /// <summary>
        /// One side of a comparison. Table is filled only by ResolveColumn and stays "" for
        /// literals and unqualified columns.
        /// </summary>
        internal sealed class ColumnValue : dJ
        {
            public string Table = "";
            public ColumnValue()
            {
            }
        }
        /// <summary>
        /// One search criterion. Scalar and enum types keep their values in Values, with up to two
        /// operators, where a second operator marks a pending range. Reference types keep parallel
        /// InternalIds, ExternalIds, Types and Names lists, matched by index when written.
        /// </summary>
        internal sealed class SearchField
        {
            public string Name = "";
            public string SearchType = "";
            public string Operator = "";
            public string SecondOperator = "";
            public fiB<string> Values = new fiB<string>();
            public fiB<string> InternalIds = new fiB<string>();
            public fiB<string> ExternalIds = new fiB<string>();
            public fiB<string> Types = new fiB<string>();
            public fiB<string> Names = new fiB<string>();
            public SearchField()
            {
            }
            public SearchField(string name, string searchType, string op)
            {
                Name = name;
                SearchType = searchType;
                Operator = op;
            }
            public void AddInternalId(string value)
            {
                AddValues(this.InternalIds, value);
            }
            public void AddExternalId(string value)
            {
                AddValues(ExternalIds, value);
            }
            public void AddName(string value)
            {
                AddValues(this.Names, value);
            }
            public void AddType(string value)
            {
                AddValues(Types, value);
            }
            /// <summary>
            /// For the two multi-select types, a value that xG.AI does not hold for is read by
            /// DelimitedValuesReader with a comma separator, and each item of the first entry of
            /// its result is added, so one literal can carry several references. For those types,
            /// any other value adds nothing. Every other type adds the value as it is.
            /// </summary>
            private void AddValues(fiB<string> list, string value)
            {
                if (xG.RA(SearchType, "SearchMultiSelectCustomField") || xG.RA(SearchType, "SearchMultiSelectField"))
                {
                    if (!xG.AI(value))
                    {
                        qTM rows = new DelimitedValuesReader(value, ",", false).M();
                        if (rows.p() > 0)
                        {
                            qTM row = (qTM)rows.C(0);
                            foreach (object item in row) {
                                list.Add((string)item);
                            }

                        }

                    }

                }
                 else {
                    list.Add(value);
                }

            }

        }
    }
}
