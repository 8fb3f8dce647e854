/*
 * Translates a parsed SQL statement against a directory table into LDAP pieces: a search filter, a
 * sort string and the value operands for inserts. BuildSelectFilter walks the criteria tree
 * through BuildCondition, which recurses over AND, OR and NOT nodes and turns each leaf comparison
 * into an LDAP term using GetOperator, EscapeValue and AppendComparison. With enhanced SQL, a term
 * that cannot be expressed is left out and reported as skipped so rows are checked afterwards;
 * without it, such a term raises a validation exception. The skippedFilter and filterComplete
 * fields build up during the walk and are read back through the getters after BuildSelectFilter
 * has run.
 */
using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace ActiveDirectoryProvider.Settings {
  internal partial class LdapQueryBuilder {
    private SqlStatement statement;
    private StatementType statementType;
    private TableMetadata tableMetadata;
    /// <summary>
    /// Sort string built by BuildOrderBy. It stays empty until BuildSelectFilter runs on a SELECT.
    /// </summary>
    private string orderBy = "";
    /// <summary>
    /// Assigned only by BuildSelectFilter, and only for SELECT statements.
    /// </summary>
    private string filter = "";
    /// <summary>
    /// Used in BuildCondition to split one comparison value into several when the column's data
    /// format is delimitedData.
    /// </summary>
    private string delimiter;
    /// <summary>
    /// Set when any part of the criteria was left out of the filter or widened. GetOperator and
    /// BuildCondition both write it.
    /// </summary>
    private bool skippedFilter = false;
    /// <summary>
    /// Cleared when an Id or Dn term uses an operator other than =. BuildSelectFilter sets it back
    /// to true before each walk.
    /// </summary>
    private bool filterComplete = false;

    /// <summary>
    /// A null argument leaves the matching field unset, and the methods below use these fields
    /// without checking them again.
    /// </summary>
    public LdapQueryBuilder(SqlStatement sqlStatement, TableMetadata metadata, StatementType type, 
                 string valueDelimiter) {
      if (sqlStatement != null) {
        statement = sqlStatement;
      }
      if (metadata != null) {
        tableMetadata = metadata;
      }
      if (type != null) {
        statementType = type;
      }
      Boolean complete = false;
      // filterComplete starts false, so IsFilterComplete reports false until BuildSelectFilter has
      // run on a SELECT.
      filterComplete = complete;
      delimiter = valueDelimiter;
    }

    public string GetOrderBy()
    {
      return orderBy;
    }

    public string GetFilter()
    {
      return filter;
    }
    /// <summary>
    /// Once set, this stays true for the builder's lifetime. NOT handling clears the field only
    /// while it translates its operand, then sets it true again.
    /// </summary>
    public bool HasSkippedFilter()
    {
      return skippedFilter;
    }
    public bool IsFilterComplete()
    {
      return filterComplete;
    }
    /// <summary>
    /// Does nothing unless the statement type is SELECT. For a SELECT it builds the sort string,
    /// translates the criteria into conditions and then adds an objectClass term.
    /// </summary>
    public void BuildSelectFilter(bool enhancedSql) {
      TextBuilder conditions = new TextBuilder();

      if (statementType.Equals(StatementType.SELECT)) {
        // The statement must be a SqlQueryStatement here; any other SELECT statement type fails at
        // this cast.
        orderBy = BuildOrderBy((SqlQueryStatement)statement);
        filterComplete = true;
        if (statement != null && statement.GetCriteria() != null) {
          bool skipped = BuildCondition(statement.GetCriteria(), enhancedSql, conditions);
          // ORed into the field so that skips already recorded by GetOperator or by nested nodes
          // are kept.
          skippedFilter = skippedFilter || skipped;

        }

        // The class name comes from the table's "other:objectClass" info. tableMetadata.P(0) takes
        // its place when StringUtilities.og flags that value.
        String objectClass = tableMetadata.wy(0, "other:objectClass");
        if (StringUtilities.og(objectClass)) {
          objectClass = tableMetadata.P(0);
        }

        // One branch puts the objectClass term in front of the translated conditions inside an (&
        // ... ) group, and the other writes the objectClass term alone. Either way, every SELECT
        // filter carries an objectClass test.
        if (!StringUtilities.og(conditions.ToString())) {
          conditions.vv(0, "(&(objectClass=" + objectClass + ")");
          conditions.nh(")");
        }
        else {
          conditions.nh("(objectClass=");
          conditions.nh(objectClass);
          conditions.nh(")");
        }

        filter = conditions.ToString();
      }
    }
    /// <summary>
    /// Builds one operand per SQL column, in statement order, holding the constant value and the
    /// resolved column. Each value must be a SqlValueExpression. A column whose "other:Encoding"
    /// info passes the og check and does not read UTF8 after ToUpper aborts the whole call with a
    /// validation exception.
    /// </summary>
    public ItemList<FilterOperand> GetInsertColumns() {
      ItemList<FilterOperand> operands = new ItemList<FilterOperand>();

      List<SqlColumn> columns = statement.GetColumns();
      foreach (SqlColumn column in columns) {
        FilterOperand operand = CreateValueOperand((SqlValueExpression)column.GetValueExpr());
        operand.Column = tableMetadata.H(column.GetColumnName());
        if (!StringUtilities.og(operand.Column.GetExtraInfo("other:Encoding")) && !StringUtilities.UH(operand.Column.GetExtraInfo("other:Encoding"), "").ToUpper().Equals("UTF8")) {
          throw LdapErrorMessages.CreateException("ProviderADQueryValidation", "Only UTF8 encoded columns can be inserted or updated.", new object[0]);
        }

        operands.Add(operand);
      }

      return operands;
    }
    /// <summary>
    /// Like GetInsertColumns, but keeps only operands whose text passes the og check and that are
    /// not NULL_VALUE, and records the RDN, BASEDN and DN values along the way. After the loop an
    /// RDN is required, and "dn" is written into attributes as the RDN, a comma and either the base
    /// value or attributes.Ew("DN"). For example, RDN CN=Joe with base OU=Users gives
    /// CN=Joe,OU=Users.
    /// </summary>
    public ItemList<FilterOperand> PrepareInsert(PropertyBag attributes) {
      String dn = "";
      String rdn = "";
      String baseDn = "";

      ItemList<FilterOperand> operands = new ItemList<FilterOperand>();

      List<SqlColumn> columns = statement.GetColumns();
      foreach (SqlColumn column in columns) {
        FilterOperand operand = CreateValueOperand((SqlValueExpression)column.GetValueExpr());
        operand.Column = tableMetadata.H(column.GetColumnName());
        if (!StringUtilities.og(operand.Text) && operand.Kind != OperandKind.NULL_VALUE) {
          if (!StringUtilities.og(operand.Column.GetExtraInfo("other:Encoding")) && !StringUtilities.UH(operand.Column.GetExtraInfo("other:Encoding"), "").ToUpper().Equals("UTF8")) {
            throw LdapErrorMessages.CreateException("ProviderADQueryValidation", "Only UTF8 encoded columns can be inserted or updated.", new object[0]);
          }

          operands.Add(operand);

          if (StringUtilities.UX(operand.Column.GetColumnName(), "RDN")) {
            rdn = operand.Text;
          }
          else if (StringUtilities.UX(operand.Column.GetColumnName(), "BASEDN")) {
            baseDn = operand.Text;
          }
          else if (StringUtilities.UX(operand.Column.GetColumnName(), "DN")) {
            dn = operand.Text;
          }
        }
      }

      if (StringUtilities.og(rdn)) {
        throw LdapErrorMessages.CreateException("Query Validation Error", "When performing an INSERT, a relative distinguished name (RDN) must be specified.", new object[0]);
      }
      if (StringUtilities.og(baseDn)) {
        attributes.ww("dn", rdn + "," + attributes.Ew("DN"));
      }
      else {
        attributes.ww("dn", rdn + "," + baseDn);
      }

      return operands;
    }
    /// <summary>
    /// Only plain column references take part in sorting, and other ORDER BY expressions are left
    /// out. Each kept entry is written as its attribute name, with a leading '-' for descending
    /// order and a space between entries.
    /// </summary>
    private String BuildOrderBy(SqlQueryStatement query) {
      TextBuilder sort = new TextBuilder();

      List<SqlOrderSpec> orderSpecs = query.GetOrderBy();
      foreach (SqlOrderSpec orderSpec in orderSpecs) {
        if (orderSpec.GetExpr() is SqlGeneralColumn) {
          SqlGeneralColumn sortColumn = (SqlGeneralColumn)orderSpec.GetExpr();
          ColumnInfo columnInfo = null;

          // A sort column the metadata cannot resolve throws ConnectorException. The exception is
          // swallowed, so that column is dropped from the sort and the query still runs.
          try {
            columnInfo = tableMetadata.H(sortColumn.GetColumnName());
          }
          catch (ConnectorException) {
          }

          if (columnInfo != null) {
            String attributeName = columnInfo.GetColumnName();
            // Names that SubstringUtil.d matches against "id" or "rdn" sort on the dn attribute
            // instead.
            if (SubstringUtil.d(attributeName, "id")) {
              attributeName = "dn";
            }

            if (SubstringUtil.d(attributeName, "rdn")) {
              attributeName = "dn";
            }

            if (sort.e() > 0) {
              sort.nh(" ");
            }

            if (orderSpec.GetOrder() == SortOrder.Desc) {
              sort.nh("-");
            }

            sort.nh(attributeName);
          }
        }
      }

      return sort.ToString();
    }
    /// <summary>
    /// Recursively writes LDAP filter text for the expression into output and returns true when a
    /// leaf term was left out. AND and OR nodes first build their operands in a local group buffer,
    /// so the group can be closed, trimmed or discarded before it reaches output.
    /// </summary>
    private bool BuildCondition(SqlExpression expression, bool enhancedSql, TextBuilder output) {
      Boolean skipped = false;
      if (expression is SqlCondition) {
        SqlCondition condition = (SqlCondition)expression;
        SqlLogicalOperator logicOp = condition.GetLogicOp();
        TextBuilder group = new TextBuilder();

        if (logicOp == SqlLogicalOperator.Or) {
          group.nh("(|");
        }
        else if (logicOp == SqlLogicalOperator.And) {
          group.nh("(&");
        }

        Boolean leftSkipped = BuildCondition(condition.GetLeft(), enhancedSql, group);
        Boolean rightSkipped = BuildCondition(condition.GetRight(), enhancedSql, group);
        // Operand skips are recorded in skippedFilter here. The local skipped flag is not set on
        // this path, so callers learn of these skips through the field.
        skippedFilter = skippedFilter || leftSkipped || rightSkipped;

        // A group is written when neither side was skipped, and an AND group is written even when
        // one side was. Leaving a term out of an AND only widens the match, and the row checks can
        // narrow it again. An OR with a skipped side is dropped as a whole.
        if (!leftSkipped && !rightSkipped || logicOp == SqlLogicalOperator.And) {
          if (rightSkipped) {
            group.P(0, 2, "");
          }
          else {
            group.nh(")");
          }

          output.nh(group);
        }
      }
      else if (expression is SqlConditionNot) {
        // Negation requires enhanced SQL. If the inner condition, or any part of it, is skipped or
        // widened, the whole NOT is dropped rather than negating a partial filter.
        if (enhancedSql) {
          TextBuilder negation = new TextBuilder();
          negation.nh("(!");
          Boolean outerSkipped = skippedFilter;
          // Cleared so that skips the inner walk records only in the field, such as those from
          // GetOperator, still show up in innerSkipped.
          skippedFilter = false;
          Boolean innerSkipped = BuildCondition((SqlConditionNode)((SqlConditionNot)expression).GetCondition(), enhancedSql, negation) || skippedFilter;
          // A NOT also takes entries without the attribute (SQL leaves those out), so it counts as widened.
          skippedFilter = true;
          negation.nh(")");
          if (!innerSkipped) {
            output.nh(negation);
          }

          return innerSkipped;
        }
        else {
          throw LdapErrorMessages.CreateException("ProviderADQueryValidation", "The NOT operator is not supported when SupportEnhancedSql=false.", new object[0]);
        }
      }
      else if (expression is SqlCriteria) {
        Boolean reversed = false;

        SqlCriteria criteria = (SqlCriteria)expression;
        FilterOperand columnOperand = new FilterOperand();
        FilterOperand valueOperand = new FilterOperand();

        try {
          // The operands are arranged so that columnOperand holds the column. For 5 <= Size,
          // reversed is set and GetOperator turns <= into >=, which gives Size >= 5.
          if (criteria.GetLeft() is SqlGeneralColumn && criteria.GetRight() is SqlValueExpression) {
            valueOperand = CreateOperand(criteria.GetRight());
            columnOperand = CreateOperand(criteria.GetLeft());
          }
          else if (criteria.GetRight() is SqlGeneralColumn && criteria.GetLeft() is SqlValueExpression) {
            reversed = true;
            valueOperand = CreateOperand(criteria.GetLeft());
            columnOperand = CreateOperand(criteria.GetRight());
          }
          else if (enhancedSql) {
            // A column compared with a column, or any other shape, leaves both operands at their
            // UNKNOWN defaults and marks the term skipped.
            skipped = true;
          }
          else {
            throw LdapErrorMessages.CreateException("ProviderADQueryValidation", "You cannot use complex filters when SupportEnhancedSql=false", new object[0]);
          }
        }
        catch (ConnectorException ex) {
          throw ex;
        }

        String op = GetOperator(criteria, reversed, enhancedSql);

        // GetOperator returns "skipcriteria" for operators it has no LDAP form for, such as a
        // strict > without enhanced SQL.
        if (op.Equals("skipcriteria")) {
          if (enhancedSql) {
            skipped = true;
          }
          else {
            throw LdapErrorMessages.CreateException("ProviderADQueryValidation", "You can only use =, !=, >=, <= and LIKE when SupportEnhancedSql=false", new object[0]);
          }
        }

        String ldapType = "";
        // Column metadata exists only when a column operand was resolved; otherwise the column
        // checks below are bypassed.
        if (columnOperand.Column != null) {
          String columnName = columnOperand.Column.GetColumnName();
          // The LDAP type drives the boolean upper-casing below and the type rules in
          // AppendComparison.
          ldapType = StringUtilities.UH(columnOperand.Column.GetExtraInfo("other:ldaptype"), "");

          // A column passes when StringUtilities.Uo, given "other:filterable" and true, yields
          // true, or when "other:encoding" equals "BASE64" exactly (case-sensitive). Any other
          // column is skipped or rejected.
          if (StringUtilities.Uo(columnOperand.Column.GetExtraInfo("other:filterable"), true) || "BASE64".Equals(columnOperand.Column.GetExtraInfo("other:encoding"))) {

          }
          else {
            if (enhancedSql) {
              skipped = true;
            }
            else {
              throw LdapErrorMessages.CreateException("ProviderADQueryValidation", "You cannot filter by constructed or binary attributes when SupportEnhancedSql=false", new object[0]);
            }
          }

          // Id and Dn can only be matched with = on the server. Using != marks the filter as
          // incomplete, and any other operator is skipped. With enhanced SQL every Id and Dn term is
          // checked on the rows (a directory without a distinguishedName attribute, as OpenLDAP, matches none).
          if (SubstringUtil.d(columnName, "id") || SubstringUtil.d(columnName, "dn")) {
            skipped = enhancedSql;
            if (!SubstringUtil.d(op, "=")) {
              filterComplete = false;
              if (!SubstringUtil.d(op, "<>") && !SubstringUtil.d(op, "!=")) {
                if (enhancedSql) {
                  skipped = true;
                }
                else {
                  throw LdapErrorMessages.CreateException("ProviderADQueryValidation", "Only = and != are allowed against Id and Dn when SupportEnhancedSQL=false", new object[0]);
                }
              }
            }
          }
        }

        // A term is translated only for a named column operand compared with a value whose kind is
        // neither UNKNOWN nor EXPRESSION. Everything else goes to the else branch.
        if (!skipped) {
          if (columnOperand.Kind == OperandKind.COLUMN && !columnOperand.Text.Equals("") && valueOperand.Kind != OperandKind.UNKNOWN && valueOperand.Kind != OperandKind.EXPRESSION) {
            String attributeName = columnOperand.Column.GetColumnName();
            // A boolean attribute matches only TRUE or FALSE.
            String value = "boolean".Equals(ldapType) ? EscapeValue(valueOperand).ToUpper() : EscapeValue(valueOperand);
            // An empty value ends translation of this term and marks it as skipped, so the term
            // adds nothing to the filter and is checked on the rows.
            if (StringUtilities.og(value)) {
              return true;
            }

            // The data format decides whether the delimiter-splitting path below applies, and
            // "delimitedData" is passed to UH as the fallback.
            String dataFormat = StringUtilities.UH(tableMetadata.wy(attributeName, "other:dataFormat"), "delimitedData");

            // Only columns that IsKnownColumn finds in the table metadata are translated here.
            if (IsKnownColumn(attributeName)) {
              attributeName = StripIndexSuffix(attributeName);

              if (SubstringUtil.d(attributeName, "dn")) {
                attributeName = "distinguishedName";
              }
              else if (SubstringUtil.d(attributeName, "id")) {
                // An Id value that contains '|' is cut with SubstringUtil.V just past the first
                // '|', and the term then targets distinguishedName.
                if (value.IndexOf('|') != -1) {
                  value = SubstringUtil.V(value, value.IndexOf('|') + 1);
                }

                attributeName = "distinguishedName";
              }
              else if (SubstringUtil.d(attributeName, "rdn")) {
                // RDN and BaseDN values are not attributes on the server, so these terms are left
                // to the row checks or rejected.
                if (enhancedSql) {
                  skipped = true;
                }
                else {
                  throw LdapErrorMessages.CreateException("ProviderADQueryValidation", "You cannot filter against BaseDN or RDN when SupportEnhancedSQL=false", new object[0]);
                }
              }
              else if (SubstringUtil.d(attributeName, "basedn")) {
                if (enhancedSql) {
                  skipped = true;
                }
                else {
                  throw LdapErrorMessages.CreateException("ProviderADQueryValidation", "You cannot filter against BaseDN or RDN when SupportEnhancedSQL=false", new object[0]);
                }
              }

              TextBuilder comparison = new TextBuilder();


              // With enhanced SQL and delimited data, a value containing the delimiter is split,
              // and each part becomes its own comparison. Parts equal to "%" add no comparison.
              if (enhancedSql && StringUtilities.UX(dataFormat, "delimitedData")) {
                if (value.Contains(delimiter)) {
                  String[] parts = StringUtilities.fQ(value, true, delimiter);
                  for (int i = 0; i < parts.Length; i++) {
                    if (parts[i].Equals("%")) {

                    }
                    else {
                      if (AppendComparison(comparison, ldapType, attributeName, op, parts[i], enhancedSql)) {
                        if (i > 0) {
                          output.vv(0, "(&");
                          output.nh(comparison.ToString() + ")");
                        }
                        else {
                          output.nh(comparison.ToString());
                        }
                      }
                    }

                    comparison.V(0);
                  }

                  // Split values report no skip from this node.
                  return false;
                }
                else if (op.Equals("LIKE")) {
                  // A LIKE value with a '*' between its first and last characters, or with a '_'
                  // (which LDAP has no wildcard for), is reported as skipped, so it is filtered client-side.
                  if (value.Length >= 3 && SubstringUtil.P(value, 1, value.Length - 2).Contains("*") || value.Contains("_")) {
                    return true;
                  }
                }
              }

              // AppendComparison returns false when the attribute type or operator has no LDAP
              // form under enhanced SQL, and the term is then marked skipped.
              if (!skipped && AppendComparison(comparison, ldapType, attributeName, op, value, enhancedSql)) {
                output.nh(comparison);
              }
              else {
                skipped = true;
              }
            }
          }
          else {
            // With enhanced SQL, a blank column or a non-constant value is left to the row checks.
            if (enhancedSql) {
              skipped = true;
            }
            else {
              throw LdapErrorMessages.CreateException("ProviderADQueryValidation", "You cannot use blank or non-constant filters when SupportEnhancedSQL=false", new object[0]);
            }
          }
        }
      }

      return skipped;
    }

    /// <summary>
    /// Writes one parenthesised LDAP comparison into builder and returns true. When the type or
    /// operator has no LDAP form, it returns false under enhanced SQL and throws otherwise. Types
    /// are compared after removing spaces and lower-casing, so "Directory String" becomes
    /// directorystring. Binary-like types never get a comparison. The ordering operators accept no
    /// type, or a boolean, enumeration, integer, string or time type. LIKE accepts no type or a
    /// string type.
    /// </summary>
    private static bool AppendComparison(TextBuilder builder, String ldapType, String attribute, String op, String value, bool enhancedSql) {
      String normalizedType = ldapType.Replace(" ", "").ToLower();
      if (normalizedType.Equals("aciitem") || normalizedType.Equals("audio") || normalizedType.Equals("binary") || normalizedType.Equals("certificate") || normalizedType.Equals("certificatelist") || normalizedType.Equals("certificatepair") || normalizedType.Equals("fax") || normalizedType.Equals("jpeg") || normalizedType.Equals("supportedalgorithm")) {
        if (enhancedSql) {
          return false;
        }
        else {
          throw LdapErrorMessages.CreateException("Query Validation", StringUtilities.NQ("The operator {0} is not supported for the attribute {1} (type: [{2}]) when SupportEnhancedSQL is False.", new String[] { op, attribute, ldapType }), new object[0]);
        }
      }

      builder.nh("(");
      if (SubstringUtil.d(op, "=")) {
        builder.nh(attribute);
        builder.nh("=");
        builder.nh(value);
      }
      else if (SubstringUtil.d(op, "<>") || SubstringUtil.d(op, "!=")) {
        builder.nh("!(");
        builder.nh(attribute);
        builder.nh("=");
        builder.nh(value);
        builder.nh(")");
      }
      else if (SubstringUtil.d(op, "<=")) {
        if (normalizedType.Equals("") || normalizedType.Equals("boolean") || normalizedType.Equals("enumeration") || normalizedType.Equals("integer") || normalizedType.Equals("ia5string") || normalizedType.Equals("printablestring") || normalizedType.Equals("directorystring") || normalizedType.Equals("utctime") || normalizedType.Equals("generalizedtime")) {
          builder.nh(attribute);
          builder.nh("<=");
          builder.nh(value);
        }
        else {
          if (enhancedSql) {
            return false;
          }
          else {
            throw LdapErrorMessages.CreateException("Query Validation", StringUtilities.NQ("The operator {0} is not supported for the attribute {1} (type: [{2}]) when SupportEnhancedSQL is False.", new String[] { op, attribute, ldapType }), new object[0]);
          }
        }
      }
      else if (SubstringUtil.d(op, ">=")) {
        if (normalizedType.Equals("") || normalizedType.Equals("boolean") || normalizedType.Equals("enumeration") || normalizedType.Equals("integer") || normalizedType.Equals("ia5string") || normalizedType.Equals("printablestring") || normalizedType.Equals("directorystring") || normalizedType.Equals("utctime") || normalizedType.Equals("generalizedtime")) {
          builder.nh(attribute);
          builder.nh(">=");
          builder.nh(value);
        }
        else {
          if (enhancedSql) {
            return false;
          }
          else {
            throw LdapErrorMessages.CreateException("Query Validation", StringUtilities.NQ("The operator {0} is not supported for the attribute {1} (type: [{2}]) when SupportEnhancedSQL is False.", new String[] { op, attribute, ldapType }), new object[0]);
          }
        }
      }
      else if (SubstringUtil.d(op, "LIKE")) {
        // LIKE is written with a plain =, and the wildcards it needs come from EscapeValue's
        // handling of '%'.
        if (normalizedType.Equals("") || normalizedType.Equals("ia5string") || normalizedType.Equals("printablestring") || normalizedType.Equals("directorystring")) {
          builder.nh(attribute);
          builder.nh("=");
          builder.nh(value);
        }
        else {
          if (enhancedSql) {
            return false;
          }
          else {
            throw LdapErrorMessages.CreateException("Query Validation", StringUtilities.NQ("The operator {0} is not supported for the attribute {1} (type: [{2}]) when SupportEnhancedSQL is False.", new String[] { op, attribute, ldapType }), new object[0]);
          }
        }
      }
      else {
        if (enhancedSql) {
          return false;
        }
        else {
          throw new ConnectorException("ProviderADQueryValidation", "The operator \"" + op + "\" is not supported when SupportEnhancedSQL=false");
        }
      }

      builder.nh(")");
      return true;
    }
    /// <summary>
    /// Passes operand.Text through six nested fH steps, each given one of the pairs shown: '*',
    /// '(', ')', the escaped comma, '%' and '**'. The nesting order matters, because the '*' step
    /// runs before the '%' step and the '**' step runs last.
    /// </summary>
    private static String EscapeValue(FilterOperand operand) {
      return StringUtilities.fH(StringUtilities.fH(StringUtilities.fH(StringUtilities.fH(StringUtilities.fH(StringUtilities.fH(operand.Text, "*", "\\*"), "(", "\\("), ")", "\\)"), "\\,", "\\\\,"), "%", "*"), "**", "*");
    }
    /// <summary>
    /// Returns true at the first index below tableMetadata.j() whose b(i) SubstringUtil.d matches
    /// against the name, and false when none matches, including when j() is 0.
    /// </summary>
    private bool IsKnownColumn(String columnName) {
      for (int i = 0; i < tableMetadata.j(); i++) {
        if (SubstringUtil.d(tableMetadata.b(i), columnName)) {
          return true;
        }
      }

      return false;
    }
    /// <summary>
    /// A name without an underscore comes back unchanged. Otherwise the segment after the last
    /// underscore is tested with fj, and when it passes, the name is shortened with SubstringUtil.P
    /// up to that underscore.
    /// </summary>
    private static String StripIndexSuffix(String columnName) {
      if (columnName.Contains("_")) {
        if (StringUtilities.fj(SubstringUtil.V(columnName, columnName.LastIndexOf("_") + 1))) {
          return SubstringUtil.P(columnName, 0, columnName.LastIndexOf("_"));
        }
      }

      return columnName;
    }
    /// <summary>
    /// Needed only when the value comes first. &gt;= and &lt;= swap, while =, !=, LIKE and
    /// "skipcriteria" pass through unchanged.
    /// </summary>
    private String ReverseOperator(String op) {
      if (op.Equals(">=")) {
        return "<=";
      }
      else if (op.Equals("<=")) {
        return ">=";
      }

      return op;
    }
    /// <summary>
    /// With enhanced SQL, strict &gt; and &lt; are widened to &gt;= and &lt;= and the filter is
    /// marked as skipped. This is a looser match that leaves the exact check to client-side
    /// filtering; so is != (which also takes entries without the attribute). Without enhanced SQL
    /// strict &gt; and &lt; become "skipcriteria".
    /// </summary>
    private String GetOperator(SqlCriteria criteria, bool reversed, bool enhancedSql) {
      String op = "";
      if (criteria.GetOperator() == ComparisonType.EQUAL) {
        op = "=";
      }
      else if (criteria.GetOperator() == ComparisonType.NOT_EQUAL) {
        op = "!=";
      }
      else if (criteria.GetOperator() == ComparisonType.BIGGER_EQUAL || enhancedSql && criteria.GetOperator() == ComparisonType.BIGGER) {
        op = ">=";
      }
      else if (criteria.GetOperator() == ComparisonType.SMALLER_EQUAL || enhancedSql && criteria.GetOperator() == ComparisonType.SMALLER) {
        op = "<=";
      }
      else if (criteria.GetOperator() == ComparisonType.LIKE) {
        op = "LIKE";
      }
      else {
        op = "skipcriteria";
      }
      // Only the field records the widening here, so BuildCondition still writes the term into the
      // filter, and != counts as widened as well.
      skippedFilter = skippedFilter || enhancedSql && (criteria.GetOperator() == ComparisonType.BIGGER || criteria.GetOperator() == ComparisonType.SMALLER || criteria.GetOperator() == ComparisonType.NOT_EQUAL);

      if (reversed) {
        op = ReverseOperator(op);
      }

      return op;
    }
    /// <summary>
    /// An expression that is neither a column nor a value returns a fresh operand with empty text
    /// and kind UNKNOWN, which BuildCondition treats as untranslatable.
    /// </summary>
    private FilterOperand CreateOperand(SqlExpression expression) {
      FilterOperand operand = new FilterOperand();
      if (expression is SqlGeneralColumn) {
        operand = CreateColumnOperand((SqlGeneralColumn)expression);
      }
      else if (expression is SqlValueExpression) {
        operand = CreateValueOperand((SqlValueExpression)expression);
      }

      return operand;
    }
    private FilterOperand CreateColumnOperand(SqlGeneralColumn column) {
      FilterOperand operand = new FilterOperand();
      operand.Kind = OperandKind.COLUMN;

      ColumnInfo columnInfo = FindColumn(column.GetColumnName());
      operand.Column = columnInfo;
      // Text takes the metadata's column name rather than the SQL spelling, so the later name
      // tests see the catalog's form.
      operand.Text = columnInfo.GetColumnName();

      return operand;
    }
    /// <summary>
    /// Kind follows the SQL value type, and any type not listed keeps UNKNOWN. A NULL value ends
    /// with kind NULL_VALUE and null text, which PrepareInsert uses to leave it out.
    /// </summary>
    private FilterOperand CreateValueOperand(SqlValueExpression expression) {
      FilterOperand operand = new FilterOperand();
      SqlValue sqlValue = expression.Evaluate();

      if (sqlValue.GetValueType() == SqlValueType.STRING) {
        operand.Kind = OperandKind.STRING;
      }
      else if (sqlValue.GetValueType() == SqlValueType.NUMBER) {
        operand.Kind = OperandKind.NUMBER;
      }
      else if (sqlValue.GetValueType() == SqlValueType.BOOLEAN) {
        operand.Kind = OperandKind.BOOLEAN;
      }

      operand.Text = sqlValue.GetValueAsString(null);

      if (sqlValue.GetValueType() == SqlValueType.NULL) {
        operand.Kind = OperandKind.NULL_VALUE;
        operand.Text = null;
      }

      return operand;
    }
    /// <summary>
    /// Any exception from the lookup becomes an "Unrecognized column" error naming the column and
    /// tableMetadata.P(0). When the metadata is null or tableMetadata.d() is true, the result is
    /// null.
    /// </summary>
    private ColumnInfo FindColumn(String columnName) {
      ColumnInfo columnInfo = null;

      try {
        if (tableMetadata != null && !tableMetadata.d()) {
          columnInfo = tableMetadata.H(columnName);
        }
      }
      catch (System.Exception) {
        throw LdapErrorMessages.CreateException("", "Unrecognized column [{0}] in query for table [{1}].", columnName, tableMetadata.P(0));
      }

      return columnInfo;
    }
    /// <summary>
    /// Holds one side of a comparison or one insert value. Column is set for column operands and by
    /// the insert methods. Text is the column name or value text. Kind defaults to UNKNOWN with
    /// empty text.
    /// </summary>
    public sealed class FilterOperand {
      public ColumnInfo Column;
      public String Text = "";
      public OperandKind Kind = OperandKind.UNKNOWN;

      public FilterOperand()
      {
      }
    }
  }
}
