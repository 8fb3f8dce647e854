using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using EvdeFen.Sql;

namespace AnalyticsConnector {
  /// <summary>An operation the provider runs on the inputs of a context (GoogleAnalyticsConfig.SchemaTypes).</summary>
  internal interface IAnalyticsCommand {
    void Execute(IExecutionContext context);
  }

  /// <summary>Takes each row an operation run through IExecutionContext.bE pushes (it is the context's current item).</summary>
  internal interface IOperationCallback {
    void HandleResponse(JsonRecord row);
  }

  /// <summary>
  /// Where an operation runs: its inputs (mm; mI a value, mo counts a name's values, Vk reads one), the objects the
  /// caller hands it (mJ: "connection", "query", "statestore", "PAGEPROVIDER"), its current item (ms; Vx sets a
  /// value of it, mU pushes it as a row), a new record (mx), and the operations it runs: bE hands their rows to a
  /// callback, VN pushes them as its own.
  /// </summary>
  internal interface IExecutionContext {
    string mI(string name);

    object mJ(string name);

    JsonRecord mm();

    JsonRecord ms();

    JsonRecord mx();

    void Vx(string name, string value);

    string Vk(string name, int index);

    int mo(string name);

    void mU();

    void bE(IAnalyticsCommand command, JsonRecord input, IOperationCallback callback);

    void VN(IAnalyticsCommand command, JsonRecord input);

    /// <summary>Makes a record read from a response the current item.</summary>
    void SetItem(JsonRecord item);
  }

  /// <summary>
  /// The context of an operation: the operations it runs share its objects and its current item (a row they push is
  /// the item the caller's callback reads and may push on); a row pushed is handed to the sink and a new item begins.
  /// </summary>
  internal class ExecutionContext : IExecutionContext {
    private sealed class ItemSlot {
      public JsonRecord Item = new JsonRecord();
    }

    private readonly JsonRecord input;
    private readonly Dictionary<string, object> objects;
    private readonly ItemSlot slot;
    private readonly Action<JsonRecord> sink;

    public ExecutionContext(JsonRecord input, Dictionary<string, object> objects, Action<JsonRecord> sink) : this(input, objects, new ItemSlot(), sink) {
    }

    private ExecutionContext(JsonRecord input, Dictionary<string, object> objects, ItemSlot slot, Action<JsonRecord> sink) {
      this.input = input;
      this.objects = objects;
      this.slot = slot;
      this.sink = sink;
    }

    public string mI(string name) {
      return input.mP(name);
    }

    public object mJ(string name) {
      object value;
      return objects.TryGetValue(name, out value) ? value : null;
    }

    public JsonRecord mm() {
      return input;
    }

    public JsonRecord ms() {
      return slot.Item;
    }

    public JsonRecord mx() {
      return new JsonRecord();
    }

    public void Vx(string name, string value) {
      slot.Item.Em(name, value);
    }

    public string Vk(string name, int index) {
      return input.EJ(name, index);
    }

    public int mo(string name) {
      return input.mw(name);
    }

    public void mU() {
      JsonRecord row = slot.Item;
      row.Detach();
      sink(row);
      if (slot.Item == row) {
        slot.Item = new JsonRecord();
      }
    }

    public void bE(IAnalyticsCommand command, JsonRecord commandInput, IOperationCallback callback) {
      command.Execute(new ExecutionContext(commandInput, objects, slot, callback.HandleResponse));
    }

    public void VN(IAnalyticsCommand command, JsonRecord commandInput) {
      command.Execute(new ExecutionContext(commandInput, objects, slot, sink));
    }

    public void SetItem(JsonRecord item) {
      slot.Item = item;
    }
  }

  /// <summary>
  /// The base of the operations that read a table: the context (B), the operation's settings (cis: its inputs and
  /// credentials, S), the profile a query reads (e), and the names of a column's extra information: h marks a
  /// dimension, Y an internal column (a request setting such as StartDate), F a dimension that takes a list of values.
  /// </summary>
  internal class AnalyticsTableBase {
    public const string h = "other:dimension";
    public const string Y = "other:internalcolumn";
    public const string F = "other:dimensionfilter";

    protected internal IExecutionContext B;
    protected internal JsonRecord cis;

    protected internal void S(IExecutionContext context) {
      B = context;
      cis = context.mx();
      CredentialsHelper.X(context, cis);
    }

    /// <summary>
    /// The profile id(s) a query reads: the one the WHERE clause gives (Profile), else the table's (Default_Profile),
    /// else the connection's Profile. Ids are used as they are; a website address (or none) is looked up among the
    /// profiles the token can read.
    /// </summary>
    protected internal string e(IExecutionContext context, JsonRecord settings) {
      string profile = settings.mP("Profile");
      if (ConnectionStringParser2.fS(profile)) {
        profile = settings.mP("Default_Profile");
      }
      EvdeFenConnection connection = context.mJ("connection") as EvdeFenConnection;
      if (ConnectionStringParser2.fS(profile) && connection != null) {
        profile = connection.GetConnectionProperty("Profile");
      }
      if (!ConnectionStringParser2.fS(profile) && System.Text.RegularExpressions.Regex.IsMatch(profile, "^(ga:)?[0-9]+(,(ga:)?[0-9]+)*$")) {
        return profile.Replace("ga:", "");
      }
      return new ProfileResolver().FindProfileIds(context, settings, profile);
    }
  }

  /// <summary>Where an operation asks for the next page of a query (LP: the page's marker).</summary>
  internal class PageProvider {
    internal string NextPage;

    public void LP(string marker) {
      NextPage = marker;
    }
  }

  /// <summary>A side of a condition as CriteriaConverter.c reads it: the column (bds), the name or value (H), a list's values (m).</summary>
  internal class CriteriaTarget {
    public ColumnInfo bds;
    public string H;
    public ObjectList<string> m = new ObjectList<string>();
  }

  /// <summary>The parts of a query the provider's evaluation checks (DbOptions.SQLCapabilityCriteria).</summary>
  internal static class CriteriaRules {
    public static readonly OperationRank[] H = { OperationRank.Where, OperationRank.OrderBy, OperationRank.SelectListItem };
  }

  /// <summary>What the operations read from statements, conditions and connections.</summary>
  internal static class CriteriaConverter {
    /// <summary>
    /// Reads a condition "column op value" (or "column IN (values)"): the column (c1.bds, its name c1.H) and the value
    /// (c2.H, a list's in c2.m). False when it is no such condition; a column the table does not have is an error.
    /// </summary>
    public static bool c(SqlCriteria criteria, CriteriaTarget c1, CriteriaTarget c2, ColumnCatalog columns, ComparisonType op, object options) {
      SqlColumn column = criteria.GetLeft() as SqlColumn;
      SqlExpression value = criteria.GetRight();
      if (column == null || column is SqlFormulaColumn || value == null) {
        return false;
      }
      c1.bds = columns.y(column.GetColumnName());
      c1.H = c1.bds.GetColumnName();
      if (value is SqlExpressionList) {
        foreach (SqlExpression item in ((SqlExpressionList)value).GetExprList()) {
          if (!IsValue(item)) {
            return false;
          }
          c2.m.Add(item.Evaluate().GetValueAsString());
        }
        return true;
      }
      if (!IsValue(value)) {
        return false;
      }
      c2.H = value.Evaluate().GetValueAsString();
      return true;
    }

    private static bool IsValue(SqlExpression expression) {
      return expression is SqlValueExpression && ((SqlValueExpression)expression).IsEvaluatable();
    }

    /// <summary>The columns of a table, as the operation's connection lists them.</summary>
    public static ColumnCatalog u(IExecutionContext context, string table) {
      return j((IDataConnection)context.mJ("connection"), table);
    }

    /// <summary>The columns of a table, as the connection lists them; a table the connection does not have is an error.</summary>
    public static ColumnCatalog j(IDataConnection connection, string table) {
      ColumnInfo[] columns = connection.GetColumns(null, null, table);
      if (columns.Length == 0) {
        throw new ApiException("500", "The table " + table + " does not exist.");
      }
      return new ColumnCatalog(columns);
    }

    /// <summary>The same; cached: whether the connection may answer from the columns it read before (it always does).</summary>
    public static ColumnCatalog j(IDataConnection connection, string table, bool cached) {
      return j(connection, table);
    }

    /// <summary>
    /// The values a condition gives column with IN (a list) or = : each on its own, or with perList above 0 as
    /// ready IN lists ('a','b') of at most perList values.
    /// </summary>
    public static void M(SqlExpression criteria, ObjectList<string> values, string column, int perList) {
      ObjectList<string> found = new ObjectList<string>();
      v(criteria, found, column);
      if (perList <= 0) {
        foreach (string value in found) {
          values.Add(value);
        }
        return;
      }
      for (int i = 0; i < found.Count(); i += perList) {
        List<string> list = new List<string>();
        for (int k = i; k < Math.Min(i + perList, found.Count()); k++) {
          list.Add("'" + found[k].Replace("'", "''") + "'");
        }
        values.Add(string.Join(",", list));
      }
    }

    /// <summary>The values the conditions give column with IN (a list) or =, each on its own.</summary>
    public static void v(SqlExpression criteria, ObjectList<string> values, string column) {
      if (criteria is SqlCondition) {
        v(((SqlCondition)criteria).GetLeft(), values, column);
        v(((SqlCondition)criteria).GetRight(), values, column);
        return;
      }
      SqlCriteria test = criteria as SqlCriteria;
      if (test == null || !(test.GetLeft() is SqlColumn) || !ConnectionStringParser2.yi(((SqlColumn)test.GetLeft()).GetColumnName(), column)) {
        return;
      }
      if (test.GetOperator() == ComparisonType.IN && test.GetRight() is SqlExpressionList) {
        foreach (SqlExpression item in ((SqlExpressionList)test.GetRight()).GetExprList()) {
          if (IsValue(item)) {
            values.Add(item.Evaluate().GetValueAsString());
          }
        }
      } else if (test.GetOperator() == ComparisonType.EQUAL && IsValue(test.GetRight())) {
        values.Add(test.GetRight().Evaluate().GetValueAsString());
      }
    }

    /// <summary>The value the conditions give column with =, or null.</summary>
    public static string YK(SqlConditionNode criteria, string column) {
      ObjectList<string> values = new ObjectList<string>();
      if (criteria != null) {
        v(criteria, values, column);
      }
      return values.Count() > 0 ? values[0] : null;
    }

    /// <summary>A command behavior as the statements take it.</summary>
    public static int y(CommandBehavior behavior) {
      return (int)behavior;
    }

    /// <summary>The DbType of a .NET type.</summary>
    public static DbType g(Type type) {
      if (type == null) return DbType.Object;
      switch (Type.GetTypeCode(type)) {
        case TypeCode.String: case TypeCode.Char: return DbType.String;
        case TypeCode.Boolean: return DbType.Boolean;
        case TypeCode.Byte: return DbType.Byte;
        case TypeCode.SByte: return DbType.SByte;
        case TypeCode.Int16: return DbType.Int16;
        case TypeCode.Int32: return DbType.Int32;
        case TypeCode.Int64: return DbType.Int64;
        case TypeCode.UInt16: return DbType.UInt16;
        case TypeCode.UInt32: return DbType.UInt32;
        case TypeCode.UInt64: return DbType.UInt64;
        case TypeCode.Single: return DbType.Single;
        case TypeCode.Double: return DbType.Double;
        case TypeCode.Decimal: return DbType.Decimal;
        case TypeCode.DateTime: return DbType.DateTime;
      }
      if (type == typeof(byte[])) return DbType.Binary;
      if (type == typeof(Guid)) return DbType.Guid;
      if (type == typeof(TimeSpan)) return DbType.Time;
      return DbType.Object;
    }

    /// <summary>The DbType of a parameter's data type (the statements keep DbType values).</summary>
    public static DbType ss(int dataType) {
      return (DbType)dataType;
    }
  }

  /// <summary>Puts the connection's settings and credentials into an operation's settings.</summary>
  internal static class CredentialsHelper {
    /// <summary>
    /// Copies the context's inputs (the connection's properties among them) that settings lacks; the access token is
    /// the connection's OAuthAccessToken. No token is fetched: the sign-in flows of Google's service are not in this
    /// build.
    /// </summary>
    public static void X(IExecutionContext context, JsonRecord settings) {
      ConnectionStringParser2.RQ(context.mm(), settings, false);
      EvdeFenConnection connection = context.mJ("connection") as EvdeFenConnection;
      if (ConnectionStringParser2.fS(settings.mP("oauthaccesstoken")) && connection != null) {
        settings.Em("oauthaccesstoken", connection.GetConnectionProperty("OAuthAccessToken"));
      }
    }
  }

  /// <summary>What OAuthOperation does around its handler (F before, g with the handler's row).</summary>
  internal static class RequestHelper {
    /// <summary>The handler takes the settings as CredentialsHelper gave them.</summary>
    public static void F(JsonRecord settings) {
    }

    /// <summary>The handler's row is pushed as it is.</summary>
    public static void g(JsonRecord row) {
    }
  }

  /// <summary>The base of the part's sign-in helpers (JwtAuthenticator).</summary>
  internal class AuthenticatorBase {
  }

  /// <summary>
  /// Gets an access token for a service account (a signed JWT sent to Google's token service): that sign-in is not in
  /// this build, so it is refused; a token is given with OAuthAccessToken.
  /// </summary>
  internal class ServiceAccountHandler : IAnalyticsCommand {
    public void Execute(IExecutionContext context) {
      throw new ApiException("OAuthException", "Signing in to Google with a service account (OAuthJWT) is not supported here; set OAuthAccessToken.");
    }
  }

  /// <summary>Gives the address of Google's OAuth sign-in page: that sign-in is not in this build, so it is refused.</summary>
  internal class OAuthAuthorizationUrlOperation : IAnalyticsCommand {
    public void Execute(IExecutionContext context) {
      throw new ApiException("OAuthException", "Signing in to Google through its OAuth pages is not supported here; set OAuthAccessToken.");
    }
  }

  /// <summary>Writes a file an operation makes (g).</summary>
  internal static class OperationFileWriter {
    /// <summary>Writes text to file (mode 2: the file is replaced; append: added to its end); an error is an ApiException.</summary>
    public static void g(IExecutionContext context, string text, string file, int mode, bool append) {
      try {
        string folder = Path.GetDirectoryName(file);
        if (!string.IsNullOrEmpty(folder)) {
          Directory.CreateDirectory(folder);
        }
        if (append) {
          File.AppendAllText(file, text, new UTF8Encoding(false));
        } else {
          File.WriteAllText(file, text, new UTF8Encoding(false));
        }
      } catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is ArgumentException || ex is NotSupportedException) {
        throw new ApiException("500", ex.Message, ex);
      }
    }
  }

  /// <summary>The log module of the provider's metadata messages.</summary>
  internal static class MetadataLog {
    public const string V = "META";
  }
}

namespace AnalyticsConnector {
  /// <summary>The base of the part's query builders (GaQueryBuilder), which read a statement into a request's settings.</summary>
  internal abstract class QueryBase {
  }
}
