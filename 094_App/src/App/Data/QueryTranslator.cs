/*
 * Translates a parsed SQL statement into the parameter string of a remote query service.
 * BuildEncodedQuery writes field and aggregate keys from LoadColumnMappings, group and having keys
 * from CollectGroupBy and AppendHaving, sysparm_query from the WHERE tree plus ORDER BY, then
 * limit and offset; BuildDeletedQuery builds a shorter string through the same AppendExpression.
 * Most metadata lookups use the lowercased table name of the constructor's statement.
 * AppendExpression returns true whenever part of a condition could not be written, so the rows it
 * yields still need filtering.
 */
namespace App.Data
{
  using System;
  using EvdeFen.Sql;
  internal class QueryTranslator
  {
    private SqlStatement statement;

    private int rowLimit;

    /// <summary>
    /// The constructor lowercases the name it registers and lookups by statement name lowercase it
    /// too, so names passed to RegisterTable must be lowercase to be found.
    /// </summary>
    private readonly LookupTable<string, TableInfo2> tables = new LookupTable<string, TableInfo2>();

    /// <summary>
    /// Zero until SetMaxRows is called; EffectiveRowLimit never exceeds it while a row limit is set
    /// and returns it unchanged otherwise.
    /// </summary>
    private int maxRows;

    private int rowOffset;

    /// <summary>
    /// projections, selectedFields and aggregateFields are rebuilt on every LoadColumnMappings call
    /// and are null before the first.
    /// </summary>
    private LookupTable<string, string> projections;

    private SchemaList<string> selectedFields;

    private LookupTable<string, SchemaList<string>> aggregateFields;

    /// <summary>
    /// Cleared by TranslateLike when a pattern cannot be expressed and never set back, so
    /// afterwards every criterion AppendExpression handles on this instance reports true, written
    /// or not.
    /// </summary>
    private bool likeSupported = true;

    /// <summary>
    /// Not reset between calls; CollectGroupBy only adds names it does not already hold.
    /// </summary>
    private readonly SchemaList<string> groupByColumns = new SchemaList<string>();

    /// <summary>
    /// Filled by LoadColumnMappings: keys such as stats_sum_price or stats_count map to what
    /// KeywordValidator.ON gives for the select alias and the function name.
    /// </summary>
    public readonly LookupTable<string, string> StatisticAliases = new LookupTable<string, string>();

    public QueryTranslator(SqlStatement statement)
    {
      this.statement = statement;
    }

    public QueryTranslator(SqlQueryStatement statement, TableInfo2 tableInfo)
    {
      this.statement = statement;
      this.RegisterTable(statement.GetTableName().ToLower(), tableInfo);
    }

    public void RegisterTable(string name, TableInfo2 tableInfo)
    {
      this.tables.sK(name, tableInfo);
    }

    public void SetRowOffset(int offset)
    {
      this.rowOffset = offset;
    }

    public void SetRowLimit(int limit)
    {
      this.rowLimit = limit;
    }

    /// <summary>
    /// The page is capped both by maxRows and by the rows left after the offset: maxRows 1000,
    /// limit 50, offset 20 gives Math.Min(1000, 30) = 30; a limit of 0 or less returns maxRows as
    /// is.
    /// </summary>
    public int EffectiveRowLimit()
    {
      if (this.rowLimit > 0)
      {
        return Math.Min(this.maxRows, this.rowLimit - this.rowOffset);
      }
      else
      {
        return this.maxRows;
      }
    }

    public void SetMaxRows(int rows)
    {
      this.maxRows = rows;
    }

    /// <summary>
    /// Parameters follow the leading '?' in a fixed order, each as name, '=' and value then
    /// '&amp;', so the result ends with '&amp;'. A select list that is exactly one wildcard column
    /// skips column mapping, so no field or aggregate keys are written.
    /// </summary>
    public string BuildEncodedQuery(SqlQueryStatement query)
    {
      QueryBuilder sb = new QueryBuilder("?");
      SqlCollection<SqlColumn> columns = query.GetColumns();
      if (!(columns.Get(0) is SqlWildcardColumn) || columns.Size() != 1)
      {
        this.LoadColumnMappings(columns);
        if (this.selectedFields.Bl() > 0 && this.projections.J() > 0)
        {
          string text = KeywordValidator.eH(",", this.selectedFields);
          // A field list of 1600 characters or more is left out rather than sent.
          if (text.Length < 1600)
          {
            sb.uI("sysparm_fields=").uI(text).uI("&");
          }
        }

        // Every aggregate key collected by LoadColumnMappings gets its own parameter carrying its
        // field list.
        KeyEnumerator keys = KeywordValidator.OG<string, SchemaList<string>>(this.aggregateFields);
        while (keys.uZ())
        {
          string current = (string)keys.uI();
          sb.uI(current).uI("=").uI(KeywordValidator.eH(",", this.aggregateFields.h(current))).uI("&");
        }
      }

      // sysparm_having is only built inside the GROUP BY branch, so a HAVING without GROUP BY
      // writes nothing, and it is dropped when AppendHaving reports a part it could not express.
      this.CollectGroupBy(query);
      if (this.groupByColumns.Bl() > 0)
      {
        sb.uI("sysparm_group_by=").uI(KeywordValidator.eH(",", this.groupByColumns)).uI("&");
        QueryBuilder sb2 = new QueryBuilder();
        if (this.AppendHaving(query, sb2) && sb2.r() > 0)
        {
          sb.uI("sysparm_having=").uI(KeywordValidator.Gv(sb2.ToString())).uI("&");
        }
      }
      // WHERE text and ORDER BY terms share one sysparm_query value; AppendOrderBy puts the '^'
      // between them only when both are present, and its return value is ignored here.
      string text2 = KeywordValidator.ON(this.BuildWhereClause(query), "");
      QueryBuilder sb3 = new QueryBuilder();
      sb3.uI(text2);
      this.AppendOrderBy(query, sb3);
      if (sb3.r() > 0)
      {
        sb.uI("sysparm_query=");
        sb.uI(KeywordValidator.Gv(sb3.ToString()));
        sb.uI("&");
      }
      // sysparm_limit is written even when EffectiveRowLimit is 0; sysparm_offset only for a
      // non-zero offset.
      sb.uI("sysparm_limit").uI("=").uI(this.EffectiveRowLimit()).uI("&");
      if (this.rowOffset != 0)
      {
        sb.uI("sysparm_offset").uI("=").uI(this.rowOffset).uI("&");
      }
      return sb.ToString();
    }

    /// <summary>
    /// Builds the mappings for one select list against the table of the constructor's statement,
    /// not of the columns' own query: projections from column metadata, selectedFields for plain
    /// columns, and one field list per aggregate key.
    /// </summary>
    protected internal void LoadColumnMappings(SqlCollection<SqlColumn> columns)
    {
      this.projections = new LookupTable<string, string>();
      this.selectedFields = new SchemaList<string>();
      this.aggregateFields = new LookupTable<string, SchemaList<string>>();
      TableInfo2 tableInfo = this.tables.h(this.statement.GetTableName().ToLower());
      ColumnInfo[] array = tableInfo.g();
      for (int i = 0; i < array.Length; i++)
      {
        ColumnInfo columnInfo = array[i];
        if (!KeywordValidator.GC(columnInfo.GetColumnName()))
        {
          // Each named column maps from its lowercased SQL name to what KeywordValidator.ON gives
          // for its other:projection and other:internalname extra info.
          this.projections.sK(columnInfo.GetColumnName().ToLower(), KeywordValidator.ON(columnInfo.GetExtraInfo("other:projection"), columnInfo.GetExtraInfo("other:internalname")));
        }
      }

      foreach (SqlColumn current in columns)
      {
        if (current is SqlGeneralColumn)
        {
          // Plain columns absent from projections are skipped; a listed one contributes its mapped
          // name lowercased, or its own name, and appears in selectedFields once however often it
          // is selected.
          string text = ((SqlGeneralColumn)current).GetColumnName().ToLower();
          if (this.projections.ContainsKey(text.ToLower()))
          {
            string text2 = text;
            string columnValue = this.projections.h(text);

            this.projections.w(text);
            if (!KeywordValidator.GC(columnValue))
            {
              text2 = columnValue.ToLower();
            }
            if (!this.selectedFields.Contains(text2))
            {
              this.selectedFields.Add(text2);
            }
          }
        }
        else
        {
          if (current is SqlFormulaColumn)
          {
            SqlFormulaColumn sqlFormulaColumn = (SqlFormulaColumn)current;
            string text3 = sqlFormulaColumn.GetColumnName().ToLower();
            bool flag = text3.Equals("count");
            // COUNT uses sysparm_count and any other function sysparm_<function>_fields, so
            // SUM(price) lands under sysparm_sum_fields and several SUMs share one list.
            string key = "sysparm_" + text3 + (flag ? "" : "_fields");
            SchemaList<string> fieldList;
            if (!this.aggregateFields.ContainsKey(key))
            {
              fieldList = new SchemaList<string>();
              this.aggregateFields.sK(key, fieldList);
            }
            else
            {
              fieldList = this.aggregateFields.h(key);
            }

            // Zero or several arguments throw a 500 error; an argument that is not a plain column
            // adds nothing to the list or to StatisticAliases.
            if (sqlFormulaColumn.GetParameters().Size() != 1)
            {
              throw ErrorFactory2.CreateException("500", "Aggregate functions require exactly 1 parameter!");
            }

            if (sqlFormulaColumn.GetParameters().Get(0) is SqlGeneralColumn)
            {
              string columnName = ((SqlGeneralColumn)sqlFormulaColumn.GetParameters().Get(0)).GetColumnName();
              // SUM(price) AS total stores stats_sum_price for total; COUNT uses stats_count
              // whatever its argument.
              this.StatisticAliases.sK("stats_" + text3 + (flag ? "" : "_" + columnName), KeywordValidator.ON(current.GetAlias(), text3));
              if (!fieldList.Contains(columnName))
              {
                // The first COUNT stores the literal 'true' instead of a column; other functions
                // need the column in the table metadata, or a 500 error naming it is thrown.
                if (flag && fieldList.Bl() == 0)
                {
                  fieldList.Add("true");
                }
                else
                {
                  if (tableInfo.c(columnName) != null)
                  {
                    fieldList.Add(tableInfo.Y(columnName));
                  }
                  else
                  {
                    throw ErrorFactory2.CreateException("500", "Column '" + columnName + "' is not recognized!");
                  }
                }
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Builds the deleted-rows query: a tablename term, then, after '^', what AppendExpression
    /// writes in deleted mode, where only sys_updated_on conditions survive. Parameters go through
    /// UrlBuilder as sysparm_limit, sysparm_offset when non-zero, then sysparm_query, and the
    /// AppendExpression result is not checked.
    /// </summary>
    public string BuildDeletedQuery(SqlGetDeletedStatement query, string tableName)
    {
      string text = "tablename=" + IMetadataBase.b(tableName.ToLower(), false);
      if (query.GetCriteria() != null)
      {
        QueryBuilder sb = new QueryBuilder();
        this.AppendExpression(query.GetCriteria(), sb, null, true);
        if (sb.r() > 0)
        {
          text = text + "^" + sb;
        }
      }
      UrlBuilder url = new UrlBuilder("");
      url.g("sysparm_limit", KeywordValidator.vh(this.EffectiveRowLimit()));
      if (this.rowOffset != 0)
      {
        url.g("sysparm_offset", KeywordValidator.vh(this.rowOffset));
      }

      url.g("sysparm_query", text);
      return url.ToString();
    }

    private string BuildWhereClause(SqlQueryStatement query)
    {
      QueryBuilder sb = new QueryBuilder();
      if (query.GetCriteria() != null)
      {
        this.AppendExpression(query.GetCriteria(), sb, null, false);
      }
      string result = sb.ToString();
      return result;
    }

    /// <summary>
    /// Writes one condition tree into builder and returns true when some of it was left out, false
    /// when builder holds all of it. prefix is only read as a NOT flag for LIKE, and forDeleted
    /// keeps only sys_updated_on criteria. Criteria are written as column, operator text and value,
    /// with '^' joining AND terms and '^OR' joining OR terms.
    /// </summary>
    public bool AppendExpression(SqlExpression expression, QueryBuilder builder, string prefix, bool forDeleted)
    {
      if (expression is SqlCondition)
      {
        SqlCondition sqlCondition = (SqlCondition)expression;

        SqlLogicalOperator logicOp = sqlCondition.GetLogicOp();
        if (logicOp == SqlLogicalOperator.And || logicOp == SqlLogicalOperator.Or)
        {
          string text = (logicOp == SqlLogicalOperator.And) ? "^" : "^OR";
          QueryBuilder sb = new QueryBuilder();
          bool flag = false;
          bool flag2 = false;
          flag = this.AppendExpression(sqlCondition.GetLeft(), sb, null, forDeleted);
          sb.uI(text);
          flag2 = this.AppendExpression(sqlCondition.GetRight(), sb, null, forDeleted);
          // The service reads ^OR before ^ (a^b^ORc is a AND (b OR c)), so an OR over an AND is not sent.
          flag = flag || (logicOp == SqlLogicalOperator.Or && (IsAnd(sqlCondition.GetLeft()) || IsAnd(sqlCondition.GetRight())));

          // An AND may go out partly, since the sent half still matches a superset and the caller
          // filters the rest; an OR goes out only whole, so a partial OR writes nothing. Example:
          // a = 1 AND b LIKE 'x_y' writes only the a term and returns true.
          if (!(flag || flag2) || logicOp == SqlLogicalOperator.And)
          {
            if (sb.U("^OR") == 0)
            {
              sb.t(0, 3, "");
            }
            else
            {
              if (sb.U("^") == 0)
              {
                sb.t(0, 1, "");
              }
              else
              {
                if (sb.U("^OR") == sb.r() - 1)
                {
                  sb.t(sb.r() - 3, sb.r(), "");
                }
                else
                {
                  if (sb.ToString().EndsWith("^"))
                  {
                    sb.t(sb.r() - 1, sb.r(), "");
                  }
                }
              }
            }
            builder.uI(sb);
          }
          return flag || flag2;
        }
      }
      else
      {
        if (expression is SqlConditionNot)
        {
          // Only NOT LIKE goes out negated; any other NOT is left to the rows.
          SqlCriteria negated = ((SqlConditionNot)expression).GetCondition() as SqlCriteria;
          return negated == null || negated.GetOperator() != ComparisonType.LIKE || this.AppendExpression(negated, builder, "NOT", forDeleted);
        }
        if (expression is SqlCriteria)
        {
          SqlCriteria sqlCriteria = (SqlCriteria)expression;

          ComparisonType @operator = sqlCriteria.GetOperator();

          // Operators outside IsSupportedComparison survive in two cases: IS over a formula named
          // Contains becomes CONTAINS, and IS or IS NOT against the shared null-value instance
          // keeps its own operator. The null test compares references, so only that exact instance
          // counts; anything else returns true unwritten.
          if (!this.IsSupportedComparison(@operator))
          {
            if (ComparisonType.IS == @operator && sqlCriteria.GetLeft() is SqlFormulaColumn && KeywordValidator.Oi(((SqlFormulaColumn)sqlCriteria.GetLeft()).GetColumnName(), "Contains"))
            {
              @operator = ComparisonType.CONTAINS;
            }
            else
            {
              if (!((ComparisonType.IS == @operator || ComparisonType.IS_NOT == @operator) && sqlCriteria.GetRight() is SqlValueExpression && (SqlValueExpression)sqlCriteria.GetRight() == SqlValueExpression.GetNullValueInstance()))
              {
                return true;
              }
            }
          }
          ColumnRef column = new ColumnRef();
          ColumnRef value = new ColumnRef();
          TableInfo2 tableInfo = this.tables.h(this.statement.GetTableName().ToLower());

          // When TypeMapper.j fails only CONTAINS gets a second try, reading column and value from
          // the formula's two arguments; every other operator returns true.
          if (!TypeMapper.j(sqlCriteria, column, value, tableInfo, @operator, "other:internalname"))
          {
            if (ComparisonType.CONTAINS != @operator)
            {
              return true;
            }
            this.ResolveFunctionCriteria(sqlCriteria, column, value, tableInfo);
          }
          // A table named items among the main table and joins leaves the criterion to the rows.
          foreach (SqlTable sqlTable in this.GetTables())
          {
            if (KeywordValidator.Oi(sqlTable.GetName(), "items"))
            {
              return true;
            }
          }
          if (forDeleted && !KeywordValidator.Oi(column.sK(), "sys_updated_on"))
          {
            return true;
          }
          string text2 = this.GetOperatorText(@operator);
          string text3 = value.w;

          string extraInfo = column.L.GetExtraInfo("other:internaldatatype");
          // IN lists are only written for internal data types string, Integer and GUID; other
          // types return true.
          if (ComparisonType.IN == @operator || ComparisonType.NOT_IN == @operator)
          {
            if (KeywordValidator.Oi(extraInfo, "string") || KeywordValidator.Oi(extraInfo, "Integer") || KeywordValidator.Oi(extraInfo, "GUID"))
            {
              text3 = this.JoinValues(value.sT());
            }
            else
            {
              return true;
            }
          }
          else
          {
            if (ComparisonType.LIKE == @operator)
            {
              string[] array = this.TranslateLike(text3, text2, KeywordValidator.Oi(prefix, "NOT"));
              // TranslateLike runs before this check, so an inexpressible pattern clears
              // likeSupported even for the data types 5 and 6 refused here; a translated pattern
              // replaces both value and operator text.
              if (!this.likeSupported || column.L.GetDataType() == 5 || column.L.GetDataType() == 6)
              {
                return true;
              }
              text3 = array[0];
              text2 = array[1];
            }
          }
          // Values are rewritten by column type, first match winning: glide_time and data type 6
          // through DateTimeParameter, glide_duration from a 1970-01-01 00:00:00 base, data type 5
          // as yyyy-MM-dd, a UNARY_NOT value as EMPTY, and data type 3 as true or false via
          // ValueParser.ParseBool.
          if (!KeywordValidator.GC(extraInfo) && extraInfo.Equals("glide_time"))
          {
            text3 = DateTimeParameter.J(text3, true, true).Z().qs("");
          }
          else
          {
            if (!KeywordValidator.GC(extraInfo) && extraInfo.Equals("glide_duration"))
            {
              DateTimeParameter epoch = DateTimeParameter.J("1970-01-01 00:00:00", true);
              epoch.x(KeywordValidator.vt(text3));
              text3 = epoch.Z().qs("yyyy-MM-dd HH:mm:ss");
            }
            else
            {
              if (column.L.GetDataType() == 6)
              {
                text3 = DateTimeParameter.J(text3, true, true).Z().qs("yyyy-MM-dd HH:mm:ss");
              }
              else
              {
                if (column.L.GetDataType() == 5)
                {
                  text3 = DateTimeParameter.J(text3, false, true).qs("yyyy-MM-dd");
                }
                else
                {
                  if (value.sC() == TypeMapper.FieldKind.UNARY_NOT)
                  {
                    text3 = "EMPTY";
                  }
                  else if (column.L.GetDataType() == 3)
                  {
                    text3 = ValueParser.ParseBool(text3) ? "true" : "false";
                  }
                }
              }
            }
          }
          // The encoded query splits on ^ (an IN list also on ,): a value holding one is left to the rows.
          if (text3.Contains("^") || ((ComparisonType.IN == @operator || ComparisonType.NOT_IN == @operator) && text3.Split(',').Length != value.sT().Bl()))
          {
            return true;
          }
          builder.uI(column.w).uI(text2).uI(text3);
          // A fully written criterion reports false unless an earlier LIKE on this instance
          // cleared likeSupported.
          return !this.likeSupported;
        }
      }
      // Any other shape, including a SqlCondition that is neither AND nor OR, writes nothing and
      // returns true.
      return true;
    }

    private static bool IsAnd(SqlExpression expression)
    {
      return expression is SqlCondition && ((SqlCondition)expression).GetLogicOp() == SqlLogicalOperator.And;
    }

    /// <summary>
    /// Builds the comma-separated value text for IN and NOT IN.
    /// </summary>
    private string JoinValues(SchemaList<string> values)
    {
      string text = "";
      foreach (string current in values)
      {
        if (KeywordValidator.GC(text))
        {
          text += current;
        }
        else
        {
          text = text + "," + current;
        }
      }
      return text;
    }

    /// <summary>
    /// Returns {value, operator text}: '%abc' gives ENDSWITH, 'abc%' STARTSWITH, '%abc%' stays LIKE
    /// or becomes NOT LIKE when negated, each value cut at the edge % by StringSlicer.N. A '_', an
    /// inner '%', no edge '%', or a one-sided pattern under NOT clears likeSupported and returns
    /// the input unchanged.
    /// </summary>
    private string[] TranslateLike(string pattern, string operatorText, bool negated)
    {
      string[] array = new string[]
      {
        pattern,
        operatorText
      };
      if (pattern.Contains("_") || StringSlicer.N(pattern, 1, pattern.Length - 1).Contains("%"))
      {
        this.likeSupported = false;
        return array;
      }
      if (pattern.StartsWith("%") && !pattern.EndsWith("%") && !negated)
      {
        array[1] = "ENDSWITH";
        array[0] = StringSlicer.N(pattern, 1, pattern.Length);
      }
      else
      {
        if (!pattern.StartsWith("%") && pattern.EndsWith("%") && !negated)
        {
          array[1] = "STARTSWITH";
          array[0] = StringSlicer.N(pattern, 0, pattern.Length - 1);
        }
        else
        {
          if (pattern.StartsWith("%") && pattern.EndsWith("%"))
          {
            if (negated)
            {
              array[1] = "NOT LIKE";
            }
            array[0] = StringSlicer.N(pattern, 1, pattern.Length - 1);
          }
          else
          {
            this.likeSupported = false;
          }
        }
      }
      return array;
    }

    /// <summary>
    /// Expects the left side to be a formula whose first argument is a plain column and second a
    /// value expression; any other shape makes a cast throw InvalidCastException.
    /// </summary>
    private void ResolveFunctionCriteria(SqlCriteria criteria, ColumnRef column, ColumnRef value, TableInfo2 tableInfo)
    {
      TypeMapper.t((SqlGeneralColumn)((SqlFormulaColumn)criteria.GetLeft()).GetParameters().Get(0), column, tableInfo, null);

      TypeMapper.z((SqlValueExpression)((SqlFormulaColumn)criteria.GetLeft()).GetParameters().Get(1), value);
    }

    private bool IsSupportedComparison(ComparisonType comparison)
    {
      return comparison == ComparisonType.EQUAL || comparison == ComparisonType.NOT_EQUAL || comparison == ComparisonType.CONTAINS || comparison == ComparisonType.LIKE || comparison == ComparisonType.IN || comparison == ComparisonType.SMALLER || comparison == ComparisonType.SMALLER_EQUAL || comparison == ComparisonType.BIGGER || comparison == ComparisonType.BIGGER_EQUAL;
    }

    /// <summary>
    /// CONTAINS and LIKE both map to LIKE; an operator not listed gives null.
    /// </summary>
    private string GetOperatorText(ComparisonType comparison)
    {
      if (ComparisonType.EQUAL == comparison)
      {
        return "=";
      }
      if (ComparisonType.BIGGER_EQUAL == comparison)
      {
        return ">=";
      }
      if (ComparisonType.BIGGER == comparison)
      {
        return ">";
      }
      if (ComparisonType.SMALLER_EQUAL == comparison)
      {
        return "<=";
      }
      if (ComparisonType.SMALLER == comparison)
      {
        return "<";
      }
      if (ComparisonType.NOT_EQUAL == comparison)
      {
        return "!=";
      }
      if (ComparisonType.CONTAINS == comparison || ComparisonType.LIKE == comparison)
      {
        return "LIKE";
      }
      if (ComparisonType.IN == comparison)
      {
        return "IN";
      }
      if (ComparisonType.NOT_IN == comparison)
      {
        return "NOT IN";
      }
      if (ComparisonType.IS == comparison)
      {
        return "IS";
      }
      if (ComparisonType.IS_NOT == comparison)
      {
        return "ISNOT";
      }
      return null;
    }

    /// <summary>
    /// Only ordering by a column resolving to sys_id is sent. Any other column, or one missing from
    /// the metadata, returns false with builder untouched, so no ORDERBY is written, not even the
    /// default; a non-column expression throws a 500 error. Terms read ORDERBY or ORDERBYDESC plus
    /// the name, joined by '^'.
    /// </summary>
    public bool AppendOrderBy(SqlQueryStatement query, QueryBuilder builder)
    {
      QueryBuilder sb = new QueryBuilder();

      foreach (SqlOrderSpec current in query.GetOrderBy())
      {
        ColumnInfo column = null;
        string text = "";

        if (current.GetExpr() is SqlGeneralColumn)
        {
          SqlGeneralColumn sqlGeneralColumn = (SqlGeneralColumn)current.GetExpr();
          try
          {
            column = this.tables.h(query.GetTableName().ToLower()).c(sqlGeneralColumn.GetColumnName());
          }
          catch (MissingColumnException)
          {
            return false;
          }
          if (column == null || !KeywordValidator.Oi(KeywordValidator.ON(column.GetExtraInfo("other:internalname"), column.GetColumnName()), "sys_id"))
          {
            return false;
          }

          if (current.GetOrder() == SortOrder.Desc)
          {
            text = "DESC";
          }
        }
        else
        {
          throw ErrorFactory2.CreateException("500", "Functions are not supported in order by .");
        }
        if (sb.r() > 0)
        {
          sb.uI("^");
        }
        sb.uI("ORDERBY").uI(text).uI(KeywordValidator.ON(column.GetExtraInfo("other:internalname"), column.GetColumnName()));
      }
      if (sb.r() <= 0)
      {
        this.AppendDefaultOrderBy(sb);
      }
      if (builder.r() > 0 && sb.r() > 0)
      {
        builder.uI("^");
      }
      builder.uI(sb);
      return true;
    }

    /// <summary>
    /// Collects GROUP BY names once each for select statements; every group-by expression must be a
    /// SqlGeneralColumn or the cast throws. Always returns true.
    /// </summary>
    public bool CollectGroupBy(SqlQueryStatement query)
    {
      if (query is SqlSelectStatement)
      {
        foreach (SqlExpression current in query.GetGroupBy())
        {
          if (!this.groupByColumns.Contains(((SqlGeneralColumn)current).GetColumnName()))
          {
            this.groupByColumns.Add(((SqlGeneralColumn)current).GetColumnName());
          }
        }
      }
      return true;
    }

    public bool AppendHaving(SqlQueryStatement query, QueryBuilder builder)
    {
      if (query is SqlSelectStatement && ((SqlSelectStatement)query).GetHavingClause() != null)
      {
        return this.AppendFilterExpression((SqlExpression)((SqlSelectStatement)query).GetHavingClause(), builder);
      }
      return false;
    }

    /// <summary>
    /// Writes a HAVING tree: each comparison becomes function, argument, operator and value joined
    /// by '^', AND terms joined by ','. SUM(price) &gt; 10 AND COUNT(id) &gt; 2 gives
    /// SUM^price^&gt;^10,COUNT^id^&gt;^2. Returns false for any OR, a left side that is not a
    /// one-argument function, or such a failure in either AND branch.
    /// </summary>
    public bool AppendFilterExpression(SqlExpression expression, QueryBuilder builder)
    {
      if (expression is SqlCondition)
      {
        SqlCondition sqlCondition = (SqlCondition)expression;
        SqlLogicalOperator logicOp = sqlCondition.GetLogicOp();
        if (logicOp == SqlLogicalOperator.Or)
        {
          return false;
        }
        if (logicOp == SqlLogicalOperator.And)
        {
          bool flag = this.AppendFilterExpression(sqlCondition.GetLeft(), builder);
          builder.uI(",");
          bool flag2 = this.AppendFilterExpression(sqlCondition.GetRight(), builder);
          return flag && flag2;
        }
      }
      else
      {
        if (expression is SqlConditionNot)
        {
          return true;
        }
        if (expression is SqlCriteria)
        {
          SqlCriteria sqlCriteria = (SqlCriteria)expression;

          ComparisonType @operator = sqlCriteria.GetOperator();

          SqlExpression left = sqlCriteria.GetLeft();
          if (!(left is SqlFormulaColumn))
          {
            return false;
          }
          SqlFormulaColumn sqlFormulaColumn = (SqlFormulaColumn)left;
          if (sqlFormulaColumn.GetParameters().Size() != 1)
          {
            return false;
          }

          builder.uI(sqlFormulaColumn.GetColumnName()).uI("^");
          SqlExpression sqlExpression = sqlFormulaColumn.GetParameters().Get(0);
          if (sqlExpression is SqlValueExpression)
          {
            builder.uI(((SqlValueExpression)sqlExpression).GetParameterValueAsString()).uI("^");
          }
          else
          {
            if (sqlExpression is SqlGeneralColumn)
            {
              builder.uI(((SqlGeneralColumn)sqlExpression).GetColumnName()).uI("^");
            }
          }
          builder.uI(this.GetOperatorText(@operator)).uI("^");

          SqlExpression right = sqlCriteria.GetRight();
          if (right is SqlValueExpression)
          {
            builder.uI(((SqlValueExpression)right).GetParameterValueAsString());
          }
          else
          {
            if (right is SqlGeneralColumn)
            {
              builder.uI(((SqlGeneralColumn)right).GetColumnName());
            }
          }
        }
      }
      return true;
    }

    /// <summary>
    /// For each registered table, orders by sys_id when the table passes the w and HO checks for
    /// it; otherwise adds one ORDERBY term, joined by '^', per column whose other:isResourceId flag
    /// passes KeywordValidator.OF.
    /// </summary>
    private void AppendDefaultOrderBy(QueryBuilder builder)
    {
      string[] array = KeywordValidator.vG<TableInfo2>(this.tables);
      string[] array2 = array;
      for (int i = 0; i < array2.Length; i++)
      {
        string key = array2[i];
        TableInfo2 tableInfo = this.tables.h(key);
        if (tableInfo.w("sys_id") && KeywordValidator.OF(tableInfo.HO("sys_id", "other:isResourceId"), false))
        {
          builder.uI("ORDERBY").uI("sys_id");
        }
        else
        {
          ColumnInfo[] array3 = tableInfo.g();
          for (int j = 0; j < array3.Length; j++)
          {
            ColumnInfo columnInfo = array3[j];
            if (KeywordValidator.OF(columnInfo.GetExtraInfo("other:isResourceId"), false))
            {
              if (builder.r() > 0)
              {
                builder.uI("^");
              }
              builder.uI("ORDERBY").uI(KeywordValidator.ON(columnInfo.GetExtraInfo("other:internalname"), columnInfo.GetColumnName()));
            }
          }
        }
      }
    }

    /// <summary>
    /// Lists the statement's main table and every non-null join table, which AppendExpression scans
    /// for a table named items.
    /// </summary>
    private SqlCollection<SqlTable> GetTables()
    {
      SqlCollection<SqlTable> sqlCollection = new SqlCollection<SqlTable>();
      if (this.statement.GetTable() != null)
      {
        sqlCollection.Add(this.statement.GetTable());
      }
      if (this.statement is SqlSelectStatement)
      {
        foreach (SqlJoin current in ((SqlSelectStatement)this.statement).GetJoins())
        {
          SqlTable table = current.GetTable();
          if (table != null)
          {
            sqlCollection.Add(table);
          }
        }
      }
      return sqlCollection;
    }
  }
}
