using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using EvdeFen.Sql;

namespace FacebookConnector {
  /// <summary>
  /// The connection's settings on a request's parameters: N sets the access token, the app secret, the Graph API
  /// version and whether the appsecret proof is sent; q tells whether requests are made as a page
  /// (AuthenticateAsPage), e then puts the page's token in (the connection's FacebookRequestPreparer); b is the
  /// SearchTerms the connection gives, y the Target the statement gives (its Target column, else its Target = condition),
  /// else the connection's; L copies the statement's table into the parameters.
  /// </summary>
  internal static class FacebookConnectionUtil {
    private static readonly ConditionalWeakTable<ApiConnection, FacebookRequestPreparer> preparers = new ConditionalWeakTable<ApiConnection, FacebookRequestPreparer>();

    public static string N(IDataConnection connection) {
      return connection.GetConnectionProperty("OAuthAccessToken");
    }

    public static void N(SelectRequest context, ApiConnection connection, DataRow parameters) {
      Set(parameters, "AccessToken", N(connection));
      Set(parameters, "client_secret", connection.GetConnectionProperty("OAuthClientSecret"));
      Set(parameters, "client_id", connection.GetConnectionProperty("OAuthClientId"));
      Set(parameters, "Version", StringHelper.hm(connection.GetConnectionProperty("Version"), "11.0"));
      Set(parameters, "UseAppsecretProof", connection.GetConnectionProperty("UseAppsecretProof"));
      Set(parameters, "timeout", connection.GetConnectionProperty("Timeout"));
      Set(parameters, "proxy_server", connection.GetConnectionProperty("ProxyServer"));
      Set(parameters, "proxy_port", connection.GetConnectionProperty("ProxyPort"));
    }

    private static void Set(DataRow parameters, string name, string value) {
      if (!StringHelper.qP(value) && StringHelper.qP(parameters.fg(name))) {
        parameters.Vf(name, value);
      }
    }

    public static bool q(ApiConnection connection) {
      return !StringHelper.qP(connection.GetConnectionProperty("AuthenticateAsPage"));
    }

    public static void e(SelectRequest context, ApiConnection connection, DataRow parameters) {
      N(context, connection, parameters);
      preparers.GetValue(connection, key => new FacebookRequestPreparer()).ApplyAccessToken(context, parameters);
    }

    public static void L(SelectRequest request, DataRow parameters) {
      SqlParser query = (SqlParser)request.ft("query");
      if (query != null && query.GetStatement() != null && StringHelper.qP(parameters.fg("query:table"))) {
        parameters.Vf("query:table", query.GetStatement().GetTableName());
      }
    }

    public static string b(ApiConnection connection, SqlStatement statement) {
      return connection.GetConnectionProperty("SearchTerms") ?? "";
    }

    public static string y(IDataConnection connection, SqlStatement statement) {
      return (statement == null ? null : CriteriaHelper.FY(statement.GetColumns(), "Target") ?? CriteriaHelper.FF(statement.GetCriteria(), "Target"))
        ?? connection.GetConnectionProperty("Target") ?? "";
    }
  }

  /// <summary>
  /// The columns of the statement's table: F() counts, D(i) is a name, x(i) the table, o(i) the data type, v(i) the
  /// column, cP(i, name) an extra value ("other:internalcolumnname"); T and i find a column by name.
  /// </summary>
  internal class ColumnMap {
    private readonly ColumnInfo[] columns;

    public ColumnMap(ColumnInfo[] columns) {
      this.columns = columns ?? new ColumnInfo[0];
    }

    public int F() {
      return columns.Length;
    }

    public string D(int index) {
      return columns[index].GetColumnName();
    }

    public string x(int index) {
      return columns.Length == 0 ? null : columns[index].GetTableName();
    }

    public int o(int index) {
      return columns[index].GetDataType();
    }

    public ColumnInfo v(int index) {
      return columns[index];
    }

    public string cP(int index, string name) {
      return columns[index].GetExtraInfo(name);
    }

    public bool T(string name) {
      return i(name) != null;
    }

    public ColumnInfo i(string name) {
      return Array.Find(columns, column => StringHelper.ch(column.GetColumnName(), name));
    }
  }

  /// <summary>
  /// The options of the current query: C reads the statement's conditions (joined by AND) as "name[operator]" to the
  /// value (names in lower case), F and PQ the values given for a column (= or IN), K the Fields the service is asked
  /// for (the selectname of each column the statement selects, counts, filters or orders by; "from-id" and "from-name"
  /// as the field from{id,name}), y the statement's parameters that no column takes, as URL parameters; PB keeps whether
  /// the engine filters the rows (SupportEnhancedSQL), M() tells whether the statement's LIMIT goes to the service.
  /// </summary>
  internal class ResultContext {
    private readonly ParameterMap<string, StringList<string>> values = new ParameterMap<string, StringList<string>>();
    private bool enhanced = true;

    public void PB(bool enhancedSql) {
      enhanced = enhancedSql;
    }

    public bool M() {
      return !enhanced;
    }

    public ParameterMap<string, string> C(SqlStatement statement, QueryParameterCollection parameters, ColumnMap columns, bool unused) {
      ParameterMap<string, string> criteria = new ParameterMap<string, string>();
      Collect(statement.GetCriteria(), criteria);
      return criteria;
    }

    public ParameterMap<string, StringList<string>> F(SqlStatement statement, ColumnMap columns) {
      C(statement, null, columns, false);
      return values;
    }

    public StringList<string> PQ(string name) {
      StringList<string> list = values.i((name ?? "").ToLowerInvariant());
      return list ?? new StringList<string>();
    }

    private void Collect(SqlConditionNode node, ParameterMap<string, string> criteria) {
      SqlCondition pair = node as SqlCondition;
      if (pair != null) {
        if (pair.GetLogicOp() != SqlLogicalOperator.Or) {
          Collect(pair.GetLeft(), criteria);
          Collect(pair.GetRight(), criteria);
        }
        return;
      }
      SqlCriteria criterion = node as SqlCriteria;
      SqlGeneralColumn column = criterion == null ? null : criterion.GetLeft() as SqlGeneralColumn;
      if (column == null) {
        return;
      }
      string name = column.GetColumnName().ToLowerInvariant();
      StringList<string> given = new StringList<string>();
      CriteriaHelper.W(criterion, given, column.GetColumnName(), -1);
      if (given.Vl() == 0) {
        return;
      }
      criteria.F(name + "[" + criterion.GetOperatorAsString() + "]", given.BO(0));
      if (criterion.GetOperator() == ComparisonType.EQUAL || criterion.GetOperator() == ComparisonType.IN) {
        values.F(name, given);
      }
    }

    public string K(SqlStatement statement, ColumnMap columns, ParameterMap<string, string> criteria, DataRow input) {
      List<string> fields = new List<string>();
      List<string> used = new List<string>();
      Func<string, object> use = name => { used.Add(name); return null; };
      bool all = false;
      foreach (SqlColumn column in statement.GetColumns()) {
        all = all || column is SqlWildcardColumn;
        foreach (SqlExpression argument in column is SqlFormulaColumn ? (IEnumerable<SqlExpression>)((SqlFormulaColumn)column).GetParameters() ?? new SqlExpression[0] : new SqlExpression[0]) {
          RowFilter.Evaluate(argument, use);
        }
      }
      if (statement.GetCriteria() != null) {
        RowFilter.Matches(statement.GetCriteria(), use);
      }
      foreach (SqlOrderSpec order in statement is SqlQueryStatement ? (IEnumerable<SqlOrderSpec>)((SqlQueryStatement)statement).GetOrderBy() : new SqlOrderSpec[0]) {
        RowFilter.Evaluate(order.GetExpr(), use);
      }
      for (int index = 0; index < columns.F(); index++) {
        string selectName = columns.cP(index, "other:selectname");
        bool selected = all;
        foreach (SqlColumn column in statement.GetColumns()) {
          selected = selected || StringHelper.ch(column.GetColumnName(), columns.D(index));
        }
        selected = selected || used.Exists(name => StringHelper.ch(name, columns.D(index)));
        string parent = StringHelper.qP(selectName) ? null : selectName.Split('-')[0];
        int at = parent == null ? -1 : fields.FindIndex(field => field == parent || field.StartsWith(parent + "{"));
        string merged = parent == null || parent == selectName ? null : (at < 0 || fields[at] == parent ? parent + "{" : fields[at].TrimEnd('}') + ",") + selectName.Substring(parent.Length + 1) + "}";
        if (selected && merged != null && at >= 0) {
          fields[at] = merged;
        } else if (selected && parent != null && at < 0) {
          fields.Add(merged ?? selectName);
        }
      }
      return string.Join(",", fields);
    }

    /// <summary>URL parameters the columns give: none of these tables' columns carry one.</summary>
    public string x(SqlStatement statement, ColumnMap columns) {
      return "";
    }

    public string y(SqlStatement statement, QueryParameterCollection parameters, ColumnMap columns) {
      List<string> pairs = new List<string>();
      foreach (SqlValueExpression parameter in statement.GetParameterList()) {
        string name = (parameter.GetParameterName() ?? "").TrimStart('@');
        object value = parameter.GetParameterValue();
        if (name.Length > 0 && !columns.T(name) && value != null) {
          pairs.Add(StringHelper.qc(name) + "=" + StringHelper.qc(Convert.ToString(value, StringHelper.aqf)));
        }
      }
      return string.Join("&", pairs);
    }
  }

  /// <summary>Reads values out of a statement's conditions and columns.</summary>
  internal static class CriteriaHelper {
    public static ColumnInfo[] F(ApiConnection connection, string catalog, string schema, string table) {
      return connection.GetColumns(catalog, schema, table);
    }

    /// <summary>The value of the first "name = value" among the conditions joined by AND, or null.</summary>
    public static string FF(SqlConditionNode criteria, string name) {
      StringList<string> found = new StringList<string>();
      a(criteria, found, name);
      return found.Vl() == 0 ? null : found.BO(0);
    }

    /// <summary>The value an INSERT or UPDATE gives the column, or null.</summary>
    public static string FY(SqlCollection<SqlColumn> columns, string name) {
      foreach (SqlColumn column in columns) {
        if (StringHelper.ch(column.GetColumnName(), name) && column.GetValueExpr() != null) {
          return column.GetValueExpr().Evaluate().GetValueAsString(null);
        }
      }
      return null;
    }

    /// <summary>Adds the values the conditions joined by AND give the column (= or IN).</summary>
    public static void a(SqlConditionNode criteria, StringList<string> found, string column) {
      SqlCondition pair = criteria as SqlCondition;
      if (pair != null) {
        if (pair.GetLogicOp() != SqlLogicalOperator.Or) {
          a(pair.GetLeft(), found, column);
          a(pair.GetRight(), found, column);
        }
        return;
      }
      SqlCriteria criterion = criteria as SqlCriteria;
      if (criterion != null && (criterion.GetOperator() == ComparisonType.EQUAL || criterion.GetOperator() == ComparisonType.IN)) {
        W(criterion, found, column, -1);
      }
    }

    /// <summary>Adds the values one condition on the column gives (all of an IN list, or the one at index when it is not -1), each once.</summary>
    public static void W(SqlCriteria criterion, StringList<string> found, string column, int index) {
      SqlGeneralColumn left = criterion.GetLeft() as SqlGeneralColumn;
      if (left == null || !StringHelper.ch(left.GetColumnName(), column) || criterion.GetRight() == null) {
        return;
      }
      SqlExpressionList list = criterion.GetRight() as SqlExpressionList;
      if (list == null) {
        Add(found, criterion.GetRight().Evaluate().GetValueAsString(null));
        return;
      }
      int at = 0;
      foreach (SqlExpression item in list.GetExprList()) {
        if (index == -1 || index == at) {
          Add(found, item.Evaluate().GetValueAsString(null));
        }
        at++;
      }
    }

    private static void Add(StringList<string> found, string value) {
      if (!found.Contains(value)) {
        found.Add(value);
      }
    }
  }
}
