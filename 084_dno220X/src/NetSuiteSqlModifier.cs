using EvdeFen.Sql;
using System;

namespace dno220X {
  /// <summary>
  /// SqlModifier for NetSuite
  /// </summary>
  internal class NetSuiteSqlModifier : SqlModifier  {
    /// <summary>
    /// Maps source type ids to .NET timestamp format strings where needed
    /// </summary>
    private static qGf dotNetFormats = new qGf();

    /// <summary>
    /// Maps source type ids to SuiteQL timestamp format strings where needed
    /// </summary>
    private static qGf suiteQLFormats = new qGf();

    /// <summary>
    /// Maps source type ids to SuiteQL to_date formulas where needed
    /// </summary>
    private static qGf suiteQLFormulas = new qGf();

    /// <summary>
    /// Table catalog of the connection
    /// </summary>
    private readonly fii catalog;

    /// <summary>
    /// Column catalog of the connection
    /// </summary>
    private readonly MB columns;

    /// <summary>
    /// True if stored table and column names replace the surfaced ones
    /// </summary>
    private readonly bool resolveStoredNames;

    /// <summary>
    /// Configured SuiteQL date and time formats
    /// </summary>
    private readonly fzv<string, string> timeFormats;

    /// <summary>
    /// Column that replaces a wildcard inside COUNT
    /// </summary>
    private EvdeFen.Sql.SqlColumn replacementColumn;

    static NetSuiteSqlModifier() {
      // 5: date, 6: timestamp
      dotNetFormats.O(5, "yyyy-MM-dd");
      dotNetFormats.O(6, "yyyy-MM-dd HH:mm:ss zzz");

      suiteQLFormats.O(5, "YYYY-MM-DD");
      suiteQLFormats.O(6, "YYYY-MM-DD HH24:MI:SS TZH:TZM");

      suiteQLFormulas.O(5, "TO_DATE");
      suiteQLFormulas.O(6, "TO_TIMESTAMP_TZ");
    }

    /// <summary>
    /// Set the query parameters used to resolve parameterized values
    /// </summary>
    /// <param name="parameters">Query parameters</param>
    public void y(EvdeFen.Sql.QueryParameterCollection parameters) {
      this.parameters = parameters;
    }

    /// <summary>
    /// Set the column that replaces a wildcard inside COUNT
    /// </summary>
    /// <param name="column">Replacement column</param>
    public void p(EvdeFen.Sql.SqlColumn column) {
      replacementColumn = column;
    }

    /// <summary>
    /// Set the mode flag
    /// </summary>
    /// <param name="value">Flag value</param>
    public void j(bool value) {
      schemaMode = value;
    }

    // Nesting levels pushed while visiting formula and operation columns
    internal int k = 0;  // formula
    internal int a = 1;  // COUNT formula
    internal int m = 2;  // operation column

    private qGx<int> formulaLevels = new qGx<int>();

    private bool schemaMode = false;

    /// <summary>
    /// Maps stored table names to table names
    /// </summary>
    private qGf storedTableNames = new qGf();

    /// <summary>
    /// Statements visited so far
    /// </summary>
    private fiB<EvdeFen.Sql.SqlStatement> visitedStatements = new fiB<EvdeFen.Sql.SqlStatement>();

    /// <summary>
    /// Query parameters used to resolve parameterized values
    /// </summary>
    private EvdeFen.Sql.QueryParameterCollection parameters = new EvdeFen.Sql.QueryParameterCollection();

    /// <summary>
    /// Initialize a new instance
    /// </summary>
    /// <param name="catalog">Table catalog</param>
    /// <param name="columns">Column catalog</param>
    /// <param name="resolveStoredNames">True to use stored table and column names</param>
    /// <param name="timeFormats">Configured SuiteQL date and time formats</param>
    public NetSuiteSqlModifier(fii catalog, MB columns, bool resolveStoredNames, fzv<string, string> timeFormats)
      : base() {
      this.catalog = catalog;
      this.columns = columns;
      this.resolveStoredNames = resolveStoredNames;
      this.timeFormats = timeFormats;
    }

    /// <summary>
    /// Modify the parsed query
    /// </summary>
    /// <param name="parser">Parsed query</param>
    /// <returns>Result of the base modification</returns>
    public override bool Modify(SqlParser parser) {
      try {
        return base.Modify(parser);
      }
      catch (System.Exception ex) {
        // Every failure during modification is rethrown as a 500 error carrying the original
        // message.
        throw new Ew("500", xG.kS(ex));
      }
    }
    /// <summary>
    /// Rewrite a column for SuiteQL
    /// </summary>
    /// <param name="column">Column to visit</param>
    /// <returns>Rewritten column</returns>
    protected override SqlColumn Visit(SqlColumn column) {
      // Schema-mode visits skip every rewrite below, so names, formats and formula checks stay as
      // the parser produced them.
      if (schemaMode) {
        return base.Visit(column);
      }

      // Formula and operation columns push a nesting level before their arguments are visited and
      // pop it after, so wildcard and alias handling below can tell whether a column sits inside a
      // function.
      if (column is SqlFormulaColumn || column is SqlOperationColumn) {
        SqlColumn target = column;
        int nested;
        if (column is SqlFormulaColumn) {
          // Ensure that the formula is supported
          if (column is SqlFormulaColumn && !xG.Xw(ProviderOptionsExtension.d, column.GetColumnName(), true)) {
            throw new Ew("FormulaException", "Unsupported formula [" + column.GetColumnName() + "].");
          }

          // Mark the nesting level
          nested = k;
          // The isnull rename happens before the arguments are visited, so the rewritten nvl still
          // gets its arguments rewritten by the base visit.
          if (xG.RA(column.GetColumnName(), "isnull")) {
            // SuiteQL only has nvl, not isnull.
            target = new SqlFormulaColumn("nvl", column.GetAlias(), ((SqlFormulaColumn)column).GetParameters(), column.HasAlias(), ((SqlFormulaColumn)column).GetOverClause());
          }
          else if (xG.RA(column.GetColumnName(), "count")) {
            // COUNT gets its own level so a wildcard directly inside it can be swapped for the
            // replacement column.
            nested = a;
          }
        }
        else {
          nested = m;
        }

        // The push and pop must stay paired; an exception from the base visit leaves the level on
        // the stack for the rest of this instance's use.
        formulaLevels.F(nested);

        SqlColumn visited = base.Visit(target);

        formulaLevels.C();

        return visited;
      }

      if (column is SqlWildcardColumn) {
        // Only a wildcard whose innermost enclosing formula is COUNT is replaced; a wildcard in
        // any other formula, or at top level, or with no replacement column set, falls through to
        // the base visit.
        if (formulaLevels.g() == a && replacementColumn != null) {
          return new SqlGeneralColumn(replacementColumn.GetColumnName());
        }
      } else if (column is SqlGeneralColumn) {
        // The lookup throws for a column missing from the catalog, so every plain column must
        // resolve before any rewrite.
        var ci_entry = FindColumnInfo((SqlGeneralColumn)column);
        var colName_entry = column.GetColumnName();

        if (resolveStoredNames) {
          // With stored names enabled, the stored name from the column's extra info replaces the
          // surfaced name; the second argument is used when that info is absent.
          colName_entry = xG.Ro(ci_entry.GetExtraInfo(ListCustomFieldsProcedure.J), column.GetColumnName());
        }

        var genCol_entry = column;

        // Date and timestamp columns in the select list are wrapped as TO_CHAR(column, format);
        // for a timestamp with no configured format this gives TO_CHAR(col, 'YYYY-MM-DD HH24:MI:SS
        // TZH:TZM'). A configured format overrides the default only for its own type, 6 or 5.
        if (_clause == CLAUSE_TYPE.COLUMNS && IsDateTimeColumn(ci_entry)) {
          // Strip offset from dates as needed
          SqlCollection<SqlExpression> extraCol_entry = new SqlCollection<SqlExpression>();
          extraCol_entry.Add(new SqlGeneralColumn(colName_entry));

          string format = (string)suiteQLFormats.e(ci_entry.GetDataType());
          if (!xG.AI(timeFormats.p("SuiteQLDatetimeFormat")) && ci_entry.GetDataType() == 6) {
            format = timeFormats.p("SuiteQLDatetimeFormat");
          } else if (!xG.AI(timeFormats.p("SuiteQLDateFormat")) && ci_entry.GetDataType() == 5) {
            format = timeFormats.p("SuiteQLDateFormat");
          }

          extraCol_entry.Add(new SqlValueExpression(SqlValueType.STRING, format));

          genCol_entry = new SqlFormulaColumn("TO_CHAR", colName_entry, extraCol_entry);
        }
        else if (!xG.RA(colName_entry, column.GetColumnName())) {
          // At top level in the select list the surfaced name is kept as the alias, so output
          // columns keep their surfaced names; inside formulas or other clauses no alias is added.
          if (_clause == CLAUSE_TYPE.COLUMNS && formulaLevels.v() == 0) {
            // Retain column name for alias and select output consistency
            genCol_entry = new SqlGeneralColumn(colName_entry, column.GetColumnName());
          }
          else {
            genCol_entry = new SqlGeneralColumn(colName_entry);
          }
        }

        // Any rewrite above returns at once, skipping the table-name qualification below.
        if (genCol_entry != column) {
          return genCol_entry;
        }

        // Replace table aliases with table names
        // Note: There is no way to disambiguate joins of the same table in some cases.
        // SuiteQL will not allow it, and instead fails with "ORA-00918 column is ambiguous"
        String genCol_table_entry = "";
        if (column.GetTable() != null) {
          // Each statement is recorded once so later nested statements can search outer ones for
          // aliases they inherit.
          if (!visitedStatements.Contains(_statement)) {
            visitedStatements.Add(_statement);
          }

          if (_statement.GetResolvedTable(column.GetTable().GetName()) != null) {
            // the normal case:
            genCol_table_entry = _statement.GetResolvedTable(column.GetTable().GetName()).GetName();
          }
          else {
            // if column was adopted from outer query, normal case produces wrong result
            // due to overlapping aliases. We look for the column in all collected statements
            // to resolve the table name
            foreach (EvdeFen.Sql.SqlStatement s in visitedStatements) {
              // Every other recorded statement is checked; when several resolve the alias, the
              // last match in the collection wins, and when none does the table name stays empty.
              if ((object) _statement != s) {
                if (s.GetResolvedTable(column.GetTableName()) != null) {
                  genCol_table_entry = s.GetResolvedTable(column.GetTableName()).GetName();
                }
              }
            }
          }

          return new SqlGeneralColumn(new SqlTable(null, null, genCol_table_entry, genCol_table_entry), column.GetColumnName());
        }

        // An unqualified column is qualified with the statement's main table name.
        return new SqlGeneralColumn(new SqlTable(null, null, _statement.GetTable().GetName(), _statement.GetTable().GetName()), column.GetColumnName());
      }

      return base.Visit(column);
    }
    /// <summary>
    /// Rewrite a table for SuiteQL
    /// </summary>
    /// <param name="table">Table to visit</param>
    /// <returns>Rewritten table</returns>
    protected override SqlTable Visit(SqlTable table) {
      if (schemaMode) {
        return base.Visit(table);
      }

      // Nested query tables are never renamed; a name absent from the table catalog keeps its own
      // name.
      if (resolveStoredNames && !table.IsNestedQueryTable() && this.catalog.Q(table.GetName())) {
        EvdeFen.Sql.TableInfo ti = this.catalog.d(table.GetName());
        var storedName = ti.GetExtraInfo(ListCustomTablesProcedure.l);

        // Only rename the table if an alias was provided
        if (!xG.AI(storedName)) {
          // The stored-to-surfaced mapping lets column lookups fall back when a query refers to
          // the stored table name.
          storedTableNames.O(storedName, ti.GetTableName());
          var newT = new SqlTable(null, null, storedName, storedName, table.GetJoin(), table.GetNestedJoin(), table.GetQuery(), table.GetTableValueFunction(), table.GetCrossApply(), table.GetPivot());
          // Tables with joins, nested joins or table-valued functions still need the base visit so
          // their inner parts are rewritten; a plain table is returned as is.
          if (table.HasJoin() || table.IsNestedJoinTable() || table.IsFunctionValueTable()) {
            return base.Visit(newT);
          }

          return newT;
        }
      }

      // The table is rebuilt without catalog or schema qualifiers, so only the bare name reaches
      // SuiteQL.
      return base.Visit(new SqlTable(null, null, table.GetName(), table.GetName(), table.GetJoin(), table.GetNestedJoin(), table.GetQuery(), table.GetTableValueFunction(), table.GetCrossApply(), table.GetPivot()));
    }
    /// <summary>
    /// Rewrite a condition for SuiteQL
    /// </summary>
    /// <param name="node">Condition to visit</param>
    /// <returns>Rewritten condition</returns>
    protected override SqlConditionNode Visit(SqlConditionNode node) {
      if (schemaMode) {
        return base.Visit(node);
      }

      if (node is SqlCriteria) {
        SqlCriteria criteria = (SqlCriteria)node;

        SqlGeneralColumn colName = null;
        SqlValue value = null;

        if (criteria.GetLeft() is SqlGeneralColumn) {
          colName = (SqlGeneralColumn)criteria.GetLeft();
        }
        else if (criteria.GetRight() is SqlGeneralColumn) {
          colName = (SqlGeneralColumn)criteria.GetRight();
        }

        if (criteria.GetLeft() is SqlValueExpression) {
          value = ResolveValue((SqlValueExpression)criteria.GetLeft());
        }
        else if (criteria.GetRight() is SqlValueExpression) {
          value = ResolveValue((SqlValueExpression)criteria.GetRight());
        }

        // Comparisons with NULL and criteria lacking either a plain column or a value pass through
        // unchanged.
        if (colName != null && value != null && value.GetValueType() != SqlValueType.NULL) {
          // The column is rewritten first, so the lookup below and the output use the rewritten
          // name.
          colName = (SqlGeneralColumn)base.Visit(colName);

          var ci = FindColumnInfo(colName);
          // Type 3 is treated as boolean: the value is sent as the string 'T' or 'F', and text the
          // conversion reads as false gives 'F'.
          if (ci.GetDataType() == 3) {
            // Handle booleans
            var booleanValue = value.GetValueAsString(null);
            if (booleanValue != null) {
              var replaceStr = xG.Rt(booleanValue, false) ? "T" : "F";
              SqlValueExpression newParam = new SqlValueExpression(SqlValueType.STRING, replaceStr);
              return new SqlCriteria(colName, criteria.GetOperator(), newParam);
            }
          }
          else if (ci != null && IsDateTimeColumn(ci)) {
            // Convert the compared value to a timestamp matching the source
            EG val = EG.C(value.GetValueAsString(""), false, true);

            SqlCollection<SqlExpression> paramCol = new SqlCollection<SqlExpression>();

            // Normalize the SQL to always output the surfaced datetime format
            String format = (string)suiteQLFormats.e(ci.GetDataType());
            if (!xG.AI(timeFormats.p("SuiteQLDatetimeFormat")) && ci.GetDataType() == 6) {
              format = timeFormats.p("SuiteQLDatetimeFormat");
            }
            else if (!xG.AI(timeFormats.p("SuiteQLDateFormat")) && ci.GetDataType() == 5) {
              format = timeFormats.p("SuiteQLDateFormat");
            }

            // The value is formatted with the matching .NET pattern, then parsed by SuiteQL with
            // the SuiteQL pattern; with default formats a date becomes TO_DATE('2024-01-31',
            // 'YYYY-MM-DD').
            paramCol.Add(new SqlValueExpression(SqlValueType.DATETIME, val.tG((string)dotNetFormats.e(ci.GetDataType()))));
            paramCol.Add(new SqlValueExpression(SqlValueType.STRING, format));

            // Pick the conversion function
            String func = (string)suiteQLFormulas.e(ci.GetDataType());
            // Only timestamps can take a configured conversion function; dates always use TO_DATE.
            if (!xG.AI(timeFormats.p("SuiteQLDatetimeFormula")) && ci.GetDataType() == 6) {
              func = timeFormats.p("SuiteQLDatetimeFormula");
            }

            SqlFormulaColumn replaceValue = new SqlFormulaColumn(func, paramCol);
            // The column is requalified with the resolved table name of its catalog table instead
            // of the alias in the query.
            return new SqlCriteria(new SqlGeneralColumn(new SqlTable(null, null, _statement.GetResolvedTable(ci.GetTableName()).GetName(), _statement.GetResolvedTable(ci.GetTableName()).GetName()), colName.GetColumnName()), criteria.GetOperator(), replaceValue);
          }
        }
      }

      return base.Visit(node);
    }

    /// <summary>
    /// Resolve a value if it's a substitutable parameter
    /// </summary>
    /// <param name="expression">Value to resolve</param>
    /// <returns>Substituted value if appropriate, otherwise the same value passed in</returns>
    private SqlValue ResolveValue(SqlValueExpression expression) {
      if (expression.IsParameter()) {
        foreach (QueryParameter queryParameter in parameters) {
          // Names compare with a leading @ stripped from both sides, so @id and id match; the
          // first match wins.
          if (xG.RA(TrimParameterPrefix(expression.GetParameterName()), TrimParameterPrefix(queryParameter.GetName()))) {
            return new SqlValue(queryParameter.GetDataType(), queryParameter.GetValueAsString(), null);
          }
        }
      }

      // A parameter with no matching entry is evaluated as the expression itself.
      return expression.Evaluate();
    }

    /// <summary>
    /// Remove leading @ from parameter names as needed
    /// </summary>
    /// <param name="name">String to format</param>
    /// <returns>Formatted string</returns>
    private string TrimParameterPrefix(string name) {
      return xG.Xt(name, "@", false) ? name.Substring(1) : name;
    }

    /// <summary>
    /// Find the ColumnInfo for a column regardless of alias
    /// </summary>
    /// <param name="column">Column to look up</param>
    /// <returns>Matching ColumnInfo object</returns>
    private EvdeFen.Sql.ColumnInfo FindColumnInfo(SqlGeneralColumn column) {
      var tbl = _statement.GetResolvedTableName(column.GetTableName());
      var idx = columns.F(tbl, null, column.GetColumnName(), null);

      if (idx < 0) {
        // inner queries may send ambiguous table alias reference
        idx = columns.F((string)storedTableNames.e(tbl), null, column.GetColumnName(), null);
      }

      if (idx > -1) {
        return columns.O(idx);
      }

      // Unknown columns fail the whole modification, which Modify reports as a 500 error.
      throw new Ew("SqlException", dB.g("Invalid column name '{0}' for table '{1}'.", column.GetColumnName(), tbl));
    }

    /// <summary>
    /// Check if the provided column is compatible with datetime normalization.
    /// </summary>
    /// <param name="info">Column to check</param>
    /// <returns>True if the column is compatible</returns>
    private bool IsDateTimeColumn(EvdeFen.Sql.ColumnInfo info) {
      return info != null && (info.GetDataType() == 6 || info.GetDataType() == 5);
    }
  }
}
