using System.Collections.Generic;
using EvdeFen.Sql;

namespace MailChimpConnector {
  /// <summary>The columns of a table: l() counts them, w(i) reads one, P(name) finds one by name (any case).</summary>
  internal class TableColumnMetadata {
    private readonly ColumnInfo[] columns;

    public TableColumnMetadata(ColumnInfo[] columns) {
      this.columns = columns;
    }

    public int l() {
      return columns.Length;
    }

    public ColumnInfo w(int index) {
      return columns[index];
    }

    public ColumnInfo P(string name) {
      foreach (ColumnInfo column in columns) {
        if (StringUtil.Yb(column.GetColumnName(), name)) {
          return column;
        }
      }
      return null;
    }
  }

  /// <summary>A value a statement gives a column: its name, the value (A), the comparison and the column.</summary>
  internal class FilterCondition {
    private string name;
    private string value;
    private ComparisonType comparison;
    private ColumnInfo column;

    public FilterCondition() {
    }

    public FilterCondition(string name, string value, ComparisonType comparison, ColumnInfo column) {
      this.name = name;
      this.value = value;
      this.comparison = comparison;
      this.column = column;
    }

    public string A() {
      return value;
    }

    public void x(string name) {
      this.name = name;
    }

    public void y(ColumnInfo column) {
      this.column = column;
    }

    public void I(string value) {
      this.value = value;
    }
  }

  /// <summary>Takes the value CriteriaHelper.N reads out of an expression.</summary>
  internal class ValueHolder {
    public string x;
  }

  /// <summary>The base of the part's translators of statements into requests.</summary>
  internal class SqlTranslatorBase {
    /// <summary>The names of the columns the statement sets to no value (NULL), comma-separated: an UPDATE sends them empty.</summary>
    public string CollectUpdateValues(SqlStatement statement) {
      List<string> names = new List<string>();
      foreach (SqlColumn column in statement.GetColumns()) {
        ValueHolder value = new ValueHolder();
        CriteriaHelper.N((SqlValueExpression)column.GetValueExpr(), value);
        if (value.x == null) {
          names.Add(column.GetColumnName());
        }
      }
      return string.Join(",", names);
    }
  }

  /// <summary>
  /// The base of a query slicer (DbOptions.QuerySlicer): the key columns of each table (T, by table name in lower
  /// case), which the subclass registers when it is made.
  /// </summary>
  internal abstract class QuerySlicerBase {
    protected FilterDictionary<string, string[]> T = new FilterDictionary<string, string[]>();

    protected QuerySlicerBase() {
      RegisterKeyColumns();
    }

    public abstract void RegisterKeyColumns();
  }

  internal static class SqlExpressionExtensions {
    /// <summary>Whether the expression has a value without a row: a literal, or a parameter with a bound value.</summary>
    public static bool IsEvaluatable(this SqlExpression expression) {
      SqlValueExpression value = expression as SqlValueExpression;
      return value != null && value.IsEvaluatable();
    }
  }

  /// <summary>What the operations read from a statement, a context and a connection.</summary>
  internal static class CriteriaHelper {
    /// <summary>Copies the connection's request settings (timeout, log file, proxy) into the parameters.</summary>
    public static void b(RequestParameters parameters, MailChimpConnection connection) {
      string[] names = { "Timeout", "timeout", "LogFile", "logfile", "ProxyServer", "proxy_server", "ProxyPort", "proxy_port" };
      for (int i = 0; i < names.Length; i += 2) {
        string value = connection.GetConnectionProperty(names[i]);
        if (!StringUtil.oN(value)) {
          parameters.og(names[i + 1], value);
        }
      }
    }

    /// <summary>The value the criteria give column with "=", or null.</summary>
    public static string z(SqlConditionNode criteria, string column) {
      SqlCondition condition = criteria as SqlCondition;
      if (condition != null) {
        return z(condition.GetLeft(), column) ?? z(condition.GetRight(), column);
      }
      SqlCriteria test = criteria as SqlCriteria;
      if (test == null || test.GetOperator() != ComparisonType.EQUAL || !(test.GetLeft() is SqlColumn)
          || !StringUtil.Yb(((SqlColumn)test.GetLeft()).GetColumnName(), column) || !test.GetRight().IsEvaluatable()) {
        return null;
      }
      return test.GetRight().Evaluate().GetValueAsString(null);
    }

    /// <summary>The value a statement's column list gives column (an INSERT's or UPDATE's), or null.</summary>
    public static string dl(SqlCollection<SqlColumn> columns, string column) {
      foreach (SqlColumn item in columns) {
        if (StringUtil.Yb(item.GetColumnName(), column) && item.GetValueExpr() != null && item.GetValueExpr().IsEvaluatable()) {
          return item.GetValueExpr().Evaluate().GetValueAsString(null);
        }
      }
      return null;
    }

    public static void N(SqlValueExpression expression, ValueHolder holder) {
      holder.x = expression != null && expression.IsEvaluatable() ? expression.Evaluate().GetValueAsString(null) : null;
    }

    /// <summary>The columns of table, as the connection lists them.</summary>
    public static TableColumnMetadata w(ExecutionContext context, string table) {
      MailChimpConnection connection = (MailChimpConnection)context.gK("connection");
      return new TableColumnMetadata(connection.DataAccess().GetColumns(null, null, table, null));
    }

    /// <summary>Whether the listing asks for tables (input "types": none given, or TABLE among them).</summary>
    public static bool vW(ExecutionContext context) {
      return AsksFor(context, "TABLE");
    }

    public static bool vL(ExecutionContext context) {
      return AsksFor(context, "VIEW");
    }

    private static bool AsksFor(ExecutionContext context, string type) {
      string types = context.HZ("types");
      return StringUtil.oN(types) || rxo240o.PY.EU(StringUtil.tI(types.ToUpperInvariant(), true, ','), type);
    }
  }
}
