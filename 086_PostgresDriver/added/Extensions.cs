using System;
using EvdeFen.Sql;

namespace PostgresDriver {
  /// <summary>
  /// A statement's execution as the engine hands it over: the connection, the query and its
  /// parameter values.
  /// </summary>
  internal class DataStatement : IDataStatement {
    private readonly IDataConnection connection;
    private SQLQuery query;
    private QueryParameterCollection parameters;
    private int timeout;
    private bool passThrough;
    private readonly string id = Guid.NewGuid().ToString("N");
    private readonly System.Collections.Generic.Dictionary<string, string> variables = new System.Collections.Generic.Dictionary<string, string>();

    public DataStatement(IDataConnection connection, SQLQuery query) {
      this.connection = connection;
      this.query = query;
    }

    public string GetUserStatementId() {
      return id;
    }

    public int GetTimeout() {
      return timeout;
    }

    public void SetTimeout(int a) {
      timeout = a;
    }

    public void SetQueryPassThrough(bool a) {
      passThrough = a;
    }

    public void SetQuery(SQLQuery a) {
      query = a;
    }

    public virtual void Close() {
    }

    public string[] GetContextVariableNames() {
      return new System.Collections.Generic.List<string>(variables.Keys).ToArray();
    }

    public string GetContextVariableValue(string name) {
      string v;
      return variables.TryGetValue(name, out v) ? v : null;
    }

    public void SetContextVariable(string name, string value) {
      variables[name] = value;
    }

    public IDataConnection GetConnection() {
      return connection;
    }

    public SQLQuery GetQuery() {
      return query;
    }

    /// <summary>The query is sent as written (not parsed by the engine).</summary>
    public bool GetQueryPassThrough() {
      SqlParser p = query.GetQuery();
      return passThrough || (p != null && p.GetStatementType() == StatementType.UNPARSED);
    }

    public QueryParameterCollection GetQueryParameters() {
      return parameters;
    }

    public void SetQueryParameters(QueryParameterCollection a) {
      parameters = a;
    }
  }

  /// <summary>
  /// The data type extension of a provider: the platform it reports for (a()), the native type
  /// name of a column and no conversions of its own.
  /// </summary>
  internal abstract class DataTypeExtensionBase : IDataTypeExtension {
    private string platform;

    public void SetPlatform(string value) {
      platform = value;
    }

    /// <summary>The platform (e.g. "odbc").</summary>
    public string a() {
      return platform;
    }

    public virtual DataTypeInfo[] GetSupportedDataTypes() {
      return new DataTypeInfo[0];
    }

    public virtual string GetDataTypeName(ColumnInfo info) {
      return info.GetExtraInfo("native type");
    }

    public virtual bool CanConvertTo(ColumnInfo info, int type) {
      return false;
    }

    public virtual object ConvertTo(object orgValue, ColumnInfo info, int dataType) {
      return orgValue;
    }
  }
}

namespace PostgresDriver {
  /// <summary>
  /// Expression checks of the parameterizer.
  /// </summary>
  internal static class ParameterizerChecks {
    /// <summary>The expression is a named parameter reference.</summary>
    public static bool X(EvdeFen.Sql.SqlExpression a) {
      return a is EvdeFen.Sql.SqlValueExpression && ((EvdeFen.Sql.SqlValueExpression)a).IsParameter();
    }
  }
}
