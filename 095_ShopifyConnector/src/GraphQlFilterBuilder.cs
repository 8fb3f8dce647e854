/*
 * Translates a SQL WHERE tree into a search-syntax string, which Visit passes to EmitRaw as a
 * String argument named query. BuildFilter recurses over AND, OR and NOT nodes and pushes negation
 * down as a flag. BuildCriteria turns each comparison into a column, an operator code and a
 * formatted value. Any node that yields no text is added to operands.
 */
using EvdeFen.Sql;

namespace ShopifyConnector
{
  internal class GraphQlFilterBuilder : ConditionCompiler
  {

    public GraphQlFilterBuilder(ColumnSetInfo columns) : base(columns) { }

    public override void Visit(SqlExpression expression, bool negate) {
      string query = BuildFilter(expression, negate);

      if (!StringUtil.wy(query)) {
        this.EmitRaw("query", "String", query, null);
      }
    }

    private string BuildFilter(SqlExpression expression, bool negate) {
      
      JsonWriter filter = new JsonWriter();

      if (expression is SqlCondition) {
        SqlCondition condition = (SqlCondition) expression;
        filter.rW("(");

        string left = BuildFilter(condition.GetLeft(), negate);
        string right = BuildFilter(condition.GetRight(), negate);

        // Under negation De Morgan's law applies: NOT (a AND b) becomes -a OR -b, and NOT (a OR b)
        // becomes -a AND -b.
        SqlLogicalOperator logicOp = negate && condition.GetLogicOp() == SqlLogicalOperator.And ? SqlLogicalOperator.Or : negate && condition.GetLogicOp() == SqlLogicalOperator.Or ? SqlLogicalOperator.And : condition.GetLogicOp();
        // For AND, a side for which wy holds is left out and the other side is written alone.
        // Dropping a side can only widen the results, never lose matching rows.
        if (logicOp == SqlLogicalOperator.And) {
          if (StringUtil.wy(left) && StringUtil.wy(right)) {
            return "";
          }
          else if (StringUtil.wy(left)) {
            filter.rW(right);
          }
          else if (StringUtil.wy(right)) {
            filter.rW(left);
          }
          else {
            filter.rW(left).rW(" AND ").rW(right);
          }
        } else if (logicOp == SqlLogicalOperator.Or) {
          // An OR cannot drop one side without losing that side's rows, so the whole OR yields an
          // empty string.
          if (StringUtil.wy(left) || StringUtil.wy(right)) {
            return "";
          }
          else {
            filter.rW(left).rW(" OR ").rW(right);
          }
        } else {
          // Any other logical operator is not translated.
          return "";
        }

        filter.rW(")");
      }
      else if (expression is SqlConditionNot) {
        // Negation is pushed down as a flag (AND and OR swap under it), so each criterion gets a leading minus sign.
        string inner = BuildFilter(((SqlConditionNot) expression).GetCondition(), !negate);
        if (!StringUtil.wy(inner)) {
          filter.rW(inner);
        }
      }
      else if (expression is SqlCriteria) {
        JsonWriter criteriaFilter = BuildCriteria((SqlCriteria) expression, negate);
        if (criteriaFilter.h() > 0) {
          filter.rW(criteriaFilter);
        }
      }
  
      // Nodes that produced no text are recorded in operands. The early returns above leave out
      // this step.
      if (filter.h() == 0) {
        operands.Add(expression);
      }
      
      return filter.ToString();
    }

    private JsonWriter BuildCriteria(SqlCriteria criteria, bool negator) {
    
      JsonWriter legalQuery = new JsonWriter();

      EvdeFen.Sql.ComparisonType comparison = criteria.GetOperator();
      string operatorCode = GetOperatorCode(comparison);

      FilterParameters leftSideInfo = new FilterParameters();
      FilterParameters rightSideInfo = new FilterParameters();

      // A comparison is translated only if it has an operator code, q returns true, the column has
      // a filter name, and the column is not flagged as other:isPathFilter.
      bool acceptable = operatorCode != null 
        && ColumnInfoHelper.q(criteria, leftSideInfo, rightSideInfo, this.dataSource, comparison, null)
        && !StringUtil.wy(ConditionCompiler.GetFilterName(leftSideInfo.bfn, comparison))
        && !StringUtil.xf(leftSideInfo.Mb().GetExtraInfo("other:isPathFilter"), false);
        
      if (acceptable) {

        // generate the statement part
        EvdeFen.Sql.ColumnInfo column = leftSideInfo.Mb();
        string shopifyColumn = ConditionCompiler.GetFilterName(leftSideInfo.bfn, comparison);
        string criteriaTarget = this.FormatValue(rightSideInfo, column);

        // special case calls to IS NOT and !=
        if (negator != (comparison == EvdeFen.Sql.ComparisonType.NOT_EQUAL || comparison == EvdeFen.Sql.ComparisonType.IS_NOT)) {
          legalQuery.rW("-");
        }
        
        legalQuery.rW(shopifyColumn)
          .rW(operatorCode);

        if (!(comparison == EvdeFen.Sql.ComparisonType.IS || comparison == EvdeFen.Sql.ComparisonType.IS_NOT)) {
          legalQuery.rW(criteriaTarget);
        }
      }

      return legalQuery;
    }

    private string FormatValue(FilterParameters b, EvdeFen.Sql.ColumnInfo column) {

      JsonWriter valueText = new JsonWriter();
      ItemList<string> values = b.Mk();

      bool quoted = NeedsQuotes(column);
      bool isDate = IsDateType(column);

      // With no value list, the single value from Ma is written. A list becomes a comma list in
      // parentheses, such as ('x','y') for a quoted column.
      if (values == null) {
        // Values of type 5 and 6 columns go through FormatDate, and values of type 3 columns are
        // lower-cased. All others are kept as they are.
        string value = isDate ? FormatDate(b.Ma()) : column.GetDataType() == 3 ? b.Ma().ToLowerInvariant() : b.Ma();
        // In a quoted value of the search syntax a backslash and a quote are escaped with a backslash.
        valueText.rW(quoted ? "'" : "").rW(quoted ? value.Replace("\\", "\\\\").Replace("'", "\\'") : value).rW(quoted ? "'" : "");
      } else {
        valueText.rW("(");
        for (int i = 0; i < values.vH(); i++)
        {
          string value = isDate ? FormatDate(values.CW(i)) : column.GetDataType() == 3 ? values.CW(i).ToLowerInvariant() : values.CW(i);
          if (i != 0) {
            valueText.rW(",");
          }
          // List items are escaped the same way as single values, so O'Neil becomes 'O\'Neil'.
          valueText.rW(quoted ? "'" : "").rW(quoted ? value.Replace("\\", "\\\\").Replace("'", "\\'") : value).rW(quoted ? "'" : "");
        }

        valueText.rW(")");
      }

      return valueText.ToString();
    }


    private static bool NeedsQuotes(EvdeFen.Sql.ColumnInfo column) {
      // Both date types, 5 and 6, are in this set, so every formatted date is written inside
      // quotes.
      return column.GetDataType() == 16 || column.GetDataType() == 6 || column.GetDataType() == 5;
    }

    private static string FormatDate(string date) {
        string result = DateUtil.e(date, false, true).gE("yyyy-MM-dd'T'HH:mm:ssZ");
        return result;
    }

    private static bool IsDateType(EvdeFen.Sql.ColumnInfo column) {
      return column.GetDataType() == 5 || column.GetDataType() == 6;
    }

    /// <summary>
    /// Equality and inequality share the colon, and BuildCriteria's minus prefix tells them apart.
    /// Any other comparison returns null, so BuildCriteria writes nothing for it.
    /// </summary>
    private static string GetOperatorCode(EvdeFen.Sql.ComparisonType comparisonType) {
      if (comparisonType == EvdeFen.Sql.ComparisonType.EQUAL || comparisonType == EvdeFen.Sql.ComparisonType.NOT_EQUAL) {
        return ":";
      } else if (comparisonType == EvdeFen.Sql.ComparisonType.SMALLER_EQUAL) {
        return ":<=";
      } else if (comparisonType == EvdeFen.Sql.ComparisonType.SMALLER) {
        return ":<";
      } else if (comparisonType == EvdeFen.Sql.ComparisonType.BIGGER_EQUAL) {
        return ":>=";
      } else if (comparisonType == EvdeFen.Sql.ComparisonType.BIGGER) {
        return ":>";
      } else {
        return null;
      }

    }
  }
}
