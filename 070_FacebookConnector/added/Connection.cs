using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Text.RegularExpressions;
using EvdeFen.Sql;

namespace FacebookConnector {
  /// <summary>
  /// The provider's connection: its properties (from a connection string; names ignore case), its tables and columns
  /// (the scripts' of SchemaRegistry), and the runner of the operations ConnectorSetup registers. hX reads a boolean
  /// property, hm a number.
  /// </summary>
  internal class ApiConnection : IDataConnection {
    private const string Catalog = "Facebook";
    private const string Prefix = "MELMETRO.FACEBOOKADOOPS.";
    private readonly KeyValueMap<string, string> properties = new KeyValueMap<string, string>(StringComparer.OrdinalIgnoreCase);

    public ApiConnection(string connectionString) {
      DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
      builder.ConnectionString = connectionString ?? "";
      foreach (string name in builder.Keys) {
        properties.Put(name, Convert.ToString(builder[name]));
      }
    }

    /// <summary>
    /// Runs an operation a script names ("facebookadoSelectOperation") on the input (with the connection's settings,
    /// FacebookConnectionUtil.N), with the statement and its parameters handed to it, and returns the rows it writes.
    /// </summary>
    internal List<DataRow> Run(string operation, DataRow input, SqlParser query, QueryParameterCollection parameters) {
      string key = operation != null && operation.StartsWith("facebookado", StringComparison.OrdinalIgnoreCase)
        ? Prefix + operation.Substring("facebookado".Length).ToUpperInvariant() : null;
      Type type = key == null ? null : ConnectorSetup.OperationTypes.i(key);
      if (type == null) {
        throw new LookupException("500", "The operation [" + operation + "] is not supported.");
      }
      Dictionary<string, object> objects = new Dictionary<string, object> {
        { "connection", this }, { "query", query }, { "parameters", parameters }
      };
      FacebookConnectionUtil.N(null, this, input);
      List<DataRow> rows = new List<DataRow>();
      ((IQueryRequest)Activator.CreateInstance(type)).Yh(new ConnectionAccess(input, objects, rows.Add));
      return rows;
    }

    public string GetCatalogName() {
      return Catalog;
    }

    public string GetSchemaName() {
      return Catalog;
    }

    public ItemList<string> ListConnectionPropertyNames() {
      return new ItemList<string>(properties.Keys);
    }

    public string GetConnectionProperty(string name) {
      return properties.Get(name);
    }

    public void SetConnectionProperty(string name, string value) {
      properties.Put(name, value);
    }

    public bool hX(string name, bool fallback) {
      return StringHelper.hk(GetConnectionProperty(name), fallback);
    }

    public int hm(string name, int fallback) {
      int value;
      return int.TryParse(GetConnectionProperty(name), out value) ? value : fallback;
    }

    public CatalogInfo[] GetCatalogs() {
      return new CatalogInfo[] { new CatalogInfo(Catalog, null) };
    }

    public SchemaInfo[] GetSchemas(string catalog) {
      return new SchemaInfo[] { new SchemaInfo(Catalog, Catalog, null) };
    }

    public TableInfo[] GetTables(string catalog, string schema, string table) {
      List<TableInfo> tables = new List<TableInfo>();
      foreach (string name in Scripts.Tables()) {
        if (table == null || StringHelper.ch(name, table)) {
          tables.Add(new TableInfo(Catalog, Catalog, name, "TABLE", null, Scripts.Description(name + ".RSD"), false, null));
        }
      }
      return tables.ToArray();
    }

    public TableInfo[] GetViews(string catalog, string schema, string view) {
      return new TableInfo[0];
    }

    public ColumnInfo[] GetColumns(string catalog, string schema, string table) {
      return Scripts.Columns(Catalog, table);
    }

    public SpInfo[] GetProcedures(string catalog, string schema, string procedure) {
      List<SpInfo> procedures = new List<SpInfo>();
      foreach (string name in Scripts.Procedures()) {
        if (procedure == null || StringHelper.ch(name, procedure)) {
          procedures.Add(new SpInfo(Catalog, Catalog, name, "PROCEDURE", Scripts.Description(name + ".MIROREL"), null));
        }
      }
      return procedures.ToArray();
    }

    public SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure) {
      return new SpParameterInfo[0];
    }

    public object GetDbOption(DbOptions option) {
      return ConnectorSetup.OptionBuilder.GetConfigAsObject(option);
    }

    public void RegisterFunction(IFunction function) {
    }

    public IFunctionResolver GetFunctionResolver(SqlStatement statement) {
      return null;
    }

    public ILogger GetLogger() {
      return null;
    }
  }

  /// <summary>
  /// Reads the scripts of SchemaRegistry: the tables (a .RSD that is no system table), the procedures (a .MIROREL),
  /// a table's columns (its attr elements: name, xs:type, key, readonly, required, desc and the other: values as
  /// extra information), and the operation a script runs for a method, with the values it sets: mirorel:set, those of
  /// a mirorel:check whose input is given, of a mirorel:exists whose input or connection value is given, and of a
  /// mirorel:equals whose value matches; a mirorel:throw on the way throws its message.
  /// </summary>
  internal static class Scripts {
    private static readonly Regex Attributes = new Regex("([\\w:#]+)\\s*=\\s*(?:\"([^\"]*)\"|'([^']*)'|([^\\s/>]+))");

    private static SchemaRegistry Registry {
      get { return SchemaRegistry.GetFacebookRegistry(); }
    }

    public static List<string> Tables() {
      return Names(".RSD");
    }

    public static List<string> Procedures() {
      return Names(".MIROREL");
    }

    private static List<string> Names(string extension) {
      List<string> names = new List<string>();
      foreach (string key in Registry.ListFileNames()) {
        if (key.EndsWith(extension) && !key.StartsWith("SYS_")) {
          names.Add(Title(key));
        }
      }
      return names;
    }

    /// <summary>The title of a script (its info element's), or the key's name.</summary>
    public static string Title(string key) {
      Match info = Regex.Match(Registry.GetFileContent(key) ?? "", "<mirorel:info\\s+title=\"([^\"]*)\"");
      return info.Success ? info.Groups[1].Value : key.Substring(0, key.IndexOf('.'));
    }

    public static string Description(string key) {
      Match info = Regex.Match(Registry.GetFileContent(key) ?? "", "<mirorel:info\\s+title=\"[^\"]*\"\\s+description=\"([^\"]*)\"");
      return info.Success ? info.Groups[1].Value : null;
    }

    public static ColumnInfo[] Columns(string catalog, string table) {
      List<ColumnInfo> list = new List<ColumnInfo>();
      string script = Registry.GetFileContent(table + ".RSD");
      if (script == null) {
        return new ColumnInfo[0];
      }
      string info = Regex.Match(script, "<mirorel:info.*?</mirorel:info>", RegexOptions.Singleline).Value;
      foreach (Match attr in Regex.Matches(info, "<attr\\s((?:[^>\"']|\"[^\"]*\"|'[^']*')*?)/>")) {
        Dictionary<string, string> values = Values(attr.Groups[1].Value);
        List<string> extraInfo = new List<string>();
        foreach (KeyValuePair<string, string> value in values) {
          if (value.Key.StartsWith("other:")) {
            extraInfo.Add(value.Key);
            extraInfo.Add(value.Value);
          }
        }
        int dataType = ScriptDataTypes.DataType(Value(values, "xs:type"));
        list.Add(new ColumnInfo(list.Count, catalog, catalog, Title(table + ".RSD"), values["name"], dataType, dataType == 16 ? 2000 : 0, 0, 0,
          false, false, false, !Flag(values, "required"), Flag(values, "readonly"), Flag(values, "key"), false, Value(values, "desc"), null, extraInfo));
      }
      return list.ToArray();
    }

    /// <summary>The names of a table's inputs (its script's input elements).</summary>
    public static List<string> Inputs(string table) {
      List<string> names = new List<string>();
      foreach (Match input in Regex.Matches(Registry.GetFileContent(table + ".RSD") ?? "", "<input\\s+name=\"([^\"]*)\"")) {
        names.Add(input.Groups[1].Value);
      }
      return names;
    }

    /// <summary>The operation a script runs for the method (GET, POST, MERGE, DELETE, after the steps outside its parts for methods; the whole script when it has no part for methods).</summary>
    public static string Operation(string key, string method, DataRow settings, ApiConnection connection) {
      string script = Registry.GetFileContent(key);
      if (script == null) {
        return null;
      }
      Match part = Regex.Match(script, "<mirorel:script method=[\"']" + method + "[\"']>(.*?)</mirorel:script>", RegexOptions.Singleline);
      string rest = Regex.Match(script, "</mirorel:info>(.*)", RegexOptions.Singleline).Groups[1].Value;
      string body = part.Success ? Regex.Replace(rest, "<mirorel:script method=.*?</mirorel:script>", "", RegexOptions.Singleline) + part.Groups[1].Value : rest;
      if (!part.Success && body.Contains("method=")) {
        return null;
      }
      return Run(body, settings, connection);
    }

    /// <summary>Runs the steps of a script's body up to its call, and returns the operation it calls.</summary>
    private static string Run(string body, DataRow settings, ApiConnection connection) {
      Regex steps = new Regex("<mirorel:(check|exists|equals)\\s([^>]*?)>(.*?)</mirorel:\\1>|<mirorel:set\\s([^>]*?)/>|<mirorel:throw\\s([^>]*?)/>|<mirorel:call\\s([^>]*?)/?>",
        RegexOptions.Singleline);
      foreach (Match step in steps.Matches(body)) {
        if (step.Groups[1].Success) {
          Dictionary<string, string> values = Values(step.Groups[2].Value);
          string attr = Value(values, "attr");
          string item = Value(values, "item");
          string given = Read(item == null ? attr : item + "." + attr, settings, connection);
          bool holds = step.Groups[1].Value == "equals" ? StringHelper.ch(given, Value(values, "value")) : !StringHelper.qP(given);
          if (holds) {
            string inner = Run(step.Groups[3].Value, settings, connection);
            if (inner != null) {
              return inner;
            }
          }
        } else if (step.Groups[4].Success) {
          Dictionary<string, string> values = Values(step.Groups[4].Value);
          string attr = Value(values, "attr");
          settings.Vf(attr.StartsWith("_input.") ? attr.Substring(7) : attr, Expand(Value(values, "value"), settings, connection));
        } else if (step.Groups[5].Success) {
          Dictionary<string, string> values = Values(step.Groups[5].Value);
          throw new LookupException(Value(values, "code"), Value(values, "desc"));
        } else {
          return Value(Values(step.Groups[6].Value), "op");
        }
      }
      return null;
    }

    /// <summary>A value a script names: "_input.x" (or "x") from the settings, "_connection.x" from the connection.</summary>
    private static string Read(string name, DataRow settings, ApiConnection connection) {
      if (name.StartsWith("_connection.")) {
        return connection.GetConnectionProperty(name.Substring(12));
      }
      return settings.fg(name.StartsWith("_input.") ? name.Substring(7) : name);
    }

    /// <summary>A value with the names in brackets ("[_input.taggeduser]") replaced by what they read.</summary>
    private static string Expand(string value, DataRow settings, ApiConnection connection) {
      return value == null ? null : Regex.Replace(value, "\\[([\\w.]+)\\]", m => Read(m.Groups[1].Value, settings, connection) ?? "");
    }

    private static Dictionary<string, string> Values(string text) {
      Dictionary<string, string> values = new Dictionary<string, string>();
      foreach (Match value in Attributes.Matches(text)) {
        values[value.Groups[1].Value] = value.Groups[2].Success ? value.Groups[2].Value : value.Groups[3].Success ? value.Groups[3].Value : value.Groups[4].Value;
      }
      return values;
    }

    private static string Value(Dictionary<string, string> values, string name) {
      string value;
      return values.TryGetValue(name, out value) ? value : null;
    }

    private static bool Flag(Dictionary<string, string> values, string name) {
      return StringHelper.hk(Value(values, name), false);
    }
  }

  /// <summary>The engine's data types of the scripts' types (v: the name the service takes for a data type).</summary>
  internal static class ScriptDataTypes {
    internal static int DataType(string type) {
      switch (type) {
        case "datetime": return 6;
        case "date": return 5;
        case "boolean": return 3;
        case "long": return 12;
        case "int": case "integer": return 11;
        case "double": return 8;
        default: return 16;
      }
    }

    public static string v(int dataType) {
      switch (dataType) {
        case 6: return "datetime";
        case 5: return "date";
        case 3: return "boolean";
        case 12: return "long";
        case 11: return "integer";
        case 8: return "double";
        default: return "string";
      }
    }
  }
}
