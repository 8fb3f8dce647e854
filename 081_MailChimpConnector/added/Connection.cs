using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Xml.Linq;
using EvdeFen.Sql;

namespace MailChimpConnector {
  /// <summary>
  /// A connection to MailChimp: its properties (from a connection string: APIKey, DataCenter, OAuthAccessToken,
  /// TransactionalAPIKey, Location, Readonly, ...), the values its operations keep (State), and the data access the
  /// provider builds on it (ConnectorBootstrap.CreateDataAccess), through which it lists its tables, views and columns.
  /// </summary>
  internal class MailChimpConnection : IDataConnection {
    private readonly Dictionary<string, string> properties = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
    private readonly List<string> names = new List<string>();
    private IDataAccess access;
    internal readonly StateStore State = new StateStore();

    public MailChimpConnection(string connectionString) {
      DbConnectionStringBuilder builder = new DbConnectionStringBuilder { ConnectionString = connectionString };
      foreach (string key in builder.Keys) {
        SetConnectionProperty(key, Convert.ToString(builder[key]));
      }
    }

    internal IDataAccess DataAccess() {
      if (access == null) {
        access = ConnectorBootstrap.CreateDataAccess(this, CV("SupportEnhancedSQL", true) ? DataAccessOptions.EnhancedQuery : DataAccessOptions.None);
      }
      return access;
    }

    public string GetCatalogName() {
      return "MailChimp";
    }

    public string GetSchemaName() {
      return "MailChimp";
    }

    public ItemList<string> ListConnectionPropertyNames() {
      return new ItemList<string>(names);
    }

    public string GetConnectionProperty(string name) {
      string value;
      return properties.TryGetValue(name, out value) ? value : null;
    }

    public void SetConnectionProperty(string name, string value) {
      if (!properties.ContainsKey(name)) {
        names.Add(name);
      }
      properties[name] = value;
    }

    /// <summary>The property as a flag.</summary>
    public bool CV(string name, bool fallback) {
      return StringUtil.YY(GetConnectionProperty(name), fallback);
    }

    /// <summary>The key of the connection's requests: its properties.</summary>
    public string Hq() {
      List<string> pairs = new List<string>();
      foreach (string name in names) {
        pairs.Add(name.ToLowerInvariant() + "=" + properties[name]);
      }
      return string.Join(";", pairs);
    }

    /// <summary>Refuses an operation that changes data (constraintType insert, update or delete) on a Readonly connection.</summary>
    public void P(string constraintType, string operationName) {
      if (CV("Readonly", false) && Array.IndexOf(new[] { "insert", "update", "delete" }, (constraintType ?? "").ToLowerInvariant()) >= 0) {
        throw new MailChimpException("ReadOnly", "The connection is read-only: [" + operationName + "] changes data.");
      }
    }

    public CatalogInfo[] GetCatalogs() {
      return new[] { new CatalogInfo(GetCatalogName(), null) };
    }

    public SchemaInfo[] GetSchemas(string catalog) {
      return new[] { new SchemaInfo(GetCatalogName(), GetSchemaName(), null) };
    }

    public TableInfo[] GetTables(string catalog, string schema, string table) {
      return DataAccess().GetTables(catalog, schema, table, new[] { "TABLE" });
    }

    public TableInfo[] GetViews(string catalog, string schema, string view) {
      return DataAccess().GetTables(catalog, schema, view, new[] { "VIEW" });
    }

    /// <summary>The static definition of a table: the columns its schema file (table.rsd in Location) gives.</summary>
    public ColumnInfo[] GetColumns(string catalog, string schema, string table) {
      SchemaFileReader reader = new SchemaFileReader(this, null);
      UniqueList<RequestParameters> rows = reader.b(reader.S(table + ".rsd"));
      List<ColumnInfo> columns = new List<ColumnInfo>();
      for (int i = 1; i < rows.oM(); i++) {
        RequestParameters row = rows.nT(i);
        columns.Add(MailChimpDataAccess.Column(columns.Count, table, row.gg("info:name"), row.gg("info:datatype"), row.gg("info:iskey"), row.gg("info:isreadonly"),
          row.gg("info:isnullable"), row.gg("info:description"), row.gg("info:columnsize"), row));
      }
      return columns.ToArray();
    }

    public SpInfo[] GetProcedures(string catalog, string schema, string procedure) {
      return new SpInfo[0];
    }

    public SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure) {
      return new SpParameterInfo[0];
    }

    public object GetDbOption(DbOptions option) {
      return ConnectorBootstrap.OptionBuilder.GetConfigAsObject(option);
    }

    public void RegisterFunction(IFunction function) {
      throw new NotSupportedException("The MailChimp provider takes no functions.");
    }

    public IFunctionResolver GetFunctionResolver(SqlStatement statement) {
      return null;
    }

    public ILogger GetLogger() {
      return null;
    }
  }

  /// <summary>
  /// Reads the schema files of static tables from the folder of the Location property (or folder). A file is XML:
  /// its "info" element (the first row) holds "attr" elements (the columns, info:type "data") and "input" elements
  /// (info:type "input"); an attribute x of an element is read as info:x, one in the "other" namespace as other:x,
  /// and a child element as one more value of its name.
  /// </summary>
  internal class SchemaFileReader {
    private readonly string folder;

    public SchemaFileReader(MailChimpConnection connection, string folder) {
      this.folder = folder ?? connection.GetConnectionProperty("Location");
    }

    public string S(string name) {
      string path = StringUtil.oN(folder) ? null : Path.Combine(folder, name);
      if (path == null || !File.Exists(path)) {
        throw new MailChimpException("SchemaNotFound", "The schema file [" + name + "] is not in the Location folder [" + folder + "].");
      }
      return File.ReadAllText(path);
    }

    public UniqueList<RequestParameters> b(string text) {
      UniqueList<RequestParameters> rows = new UniqueList<RequestParameters>();
      foreach (XElement element in XDocument.Parse(text).Descendants()) {
        string kind = element.Name.LocalName;
        if (kind != "info" && kind != "attr" && kind != "input") {
          continue;
        }
        RequestParameters row = new RequestParameters();
        if (kind != "info") {
          row.og("info:type", kind == "attr" ? "data" : "input");
        }
        foreach (XAttribute attribute in element.Attributes()) {
          if (!attribute.IsNamespaceDeclaration) {
            row.og(Name(element, attribute.Name), attribute.Value);
          }
        }
        if (kind != "info") {
          foreach (XElement value in element.Elements()) {
            row.Add(Name(element, value.Name), value.Value);
          }
        }
        rows.Add(row);
      }
      return rows;
    }

    private static string Name(XElement element, XName name) {
      string prefix = name.Namespace == XNamespace.None ? null : element.GetPrefixOfNamespace(name.Namespace);
      return (prefix == "other" ? "other:" : "info:") + name.LocalName;
    }
  }

  /// <summary>Makes the part's queries: CF parses the SQL into a query on the connection.</summary>
  internal class QueryFactory {
    public ResultQuery CF(MailChimpConnection connection, int commandType, string sql) {
      return new ResultQuery(connection, new SQLQuery(SqlParser.Parse(sql), commandType));
    }
  }

  /// <summary>A statement on the connection; Ri runs it with its parameters through the connection's data access.</summary>
  internal class ResultQuery : IDataStatement {
    private readonly MailChimpConnection connection;
    private SQLQuery query;
    private QueryParameterCollection parameters = new QueryParameterCollection();
    private readonly Dictionary<string, string> variables = new Dictionary<string, string>();
    private int timeout;
    private bool passThrough;

    public ResultQuery(MailChimpConnection connection, SQLQuery query) {
      this.connection = connection;
      this.query = query;
    }

    public IResultSet Ri(QueryParameterCollection parameters) {
      this.parameters = parameters;
      return connection.DataAccess().ExecuteQuery(this, parameters, 0);
    }

    public IDataConnection GetConnection() { return connection; }
    public string GetUserStatementId() { return null; }
    public int GetTimeout() { return timeout; }
    public void SetTimeout(int timeout) { this.timeout = timeout; }
    public void SetQueryPassThrough(bool passThrough) { this.passThrough = passThrough; }
    public bool GetQueryPassThrough() { return passThrough; }
    public SQLQuery GetQuery() { return query; }
    public void SetQuery(SQLQuery query) { this.query = query; }
    public QueryParameterCollection GetQueryParameters() { return parameters; }
    public void SetQueryParameters(QueryParameterCollection parameters) { this.parameters = parameters; }
    public void Close() { }
    public string[] GetContextVariableNames() { return new List<string>(variables.Keys).ToArray(); }
    public string GetContextVariableValue(string variableName) { string value; return variables.TryGetValue(variableName, out value) ? value : null; }
    public void SetContextVariable(string variableName, string variableValue) { variables[variableName] = variableValue; }
  }

  /// <summary>The rows an operation pushed, read by column as the column's type (text that does not read as it stays text), or as the service's text when Text; GetRowsAffected is -1 for a query.</summary>
  internal class RowResultSet : IResultSet {
    internal bool Text;
    private readonly ColumnInfo[] columns;
    private readonly List<RequestParameters> rows;
    private readonly int affected;
    private int at = -1;

    public RowResultSet(ColumnInfo[] columns, List<RequestParameters> rows, int affected) {
      this.columns = columns;
      this.rows = rows;
      this.affected = affected;
    }

    public bool Previous() { return Absolute(at - 1); }
    public bool Next() { return Absolute(at + 1); }

    public bool Absolute(int row) {
      at = Math.Max(-1, Math.Min(row, rows.Count));
      return at >= 0 && at < rows.Count;
    }

    public void Close() { }
    public ColumnInfo[] GetMetadata() { return columns; }
    public object GetValue(int colIndex) { string text = rows[at].gg(columns[colIndex].GetColumnName()); return Text ? text : RowFilter.Typed(text, columns[colIndex].GetDataType()); }
    public object GetValue(int colIndex, int dataType) { return GetValue(colIndex); }
    public int GetColumnCount() { return columns.Length; }
    public int GetRowsAffected() { return affected; }

    /// <summary>The rows of every page are read before they are given (MailChimpDataAccess.ExecuteQuery): no next page follows.</summary>
    public void AddNextPageWatcher(INextPageWatcher watcher) {
    }
  }
}
