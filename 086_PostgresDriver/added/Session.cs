using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using EvdeFen.Sql;

namespace PostgresDriver {
  /// <summary>
  /// The statement a command runs for, as the result sets see it.
  /// </summary>
  internal interface ISessionContext {
    string GetStatementId();

    bool StartTimeout(IDataAccess acc);

    bool StopTimeout();

    SqlParser GetParser();

    ISessionContext Clone();
  }

  /// <summary>
  /// The short names the result sets call on a statement context.
  /// </summary>
  internal static class SessionNames {
    /// <summary>The statement's text id (its scope name).</summary>
    public static string hM(this ISessionContext a) {
      return a.GetStatementId();
    }

    /// <summary>
    /// A cancel is pending for the statement on the given session: nothing here records one, so
    /// this is false.
    /// </summary>
    public static bool DJ(this ISessionContext a, string sessionId) {
      return false;
    }

    /// <summary>
    /// Another result is pending for the statement: nothing here queues one, so this is false.
    /// </summary>
    public static bool hI(this ISessionContext a) {
      return false;
    }

    /// <summary>The statement's parsed SQL.</summary>
    public static SqlParser hu(this ISessionContext a) {
      return a.GetParser();
    }

    /// <summary>A context for a further command of the same statement.</summary>
    public static ISessionContext hO(this ISessionContext a) {
      return a.Clone();
    }
  }

  /// <summary>
  /// Makes the result set that runs a command's text.
  /// </summary>
  internal interface IQueryExecutor {
    CommandResultSet CreateQuery(string sql, QueryParameterCollection parameters, int options, PostgresConnection connection, ISessionContext context);
  }

  /// <summary>
  /// The server session a connection belongs to: its id and its extensions.
  /// </summary>
  internal interface ServerSession {
    string pN();

    object tp(Type extension);

    ConnectionHandle tI();
  }

  /// <summary>
  /// The connection settings a PostgresConnection is made from: the connection properties by name
  /// (without regard to case), the socket factory and the value converters. It is its own server
  /// session.
  /// </summary>
  internal class ConnectionHandle : IDataConnection, ServerSession {
    private readonly KeyValueMap<string, string> properties = new KeyValueMap<string, string>(StringComparer.OrdinalIgnoreCase);
    private readonly ItemList<string> names = new ItemList<string>();
    private readonly ILogger logger;
    private readonly SocketFactory sockets = new SocketFactory();
    private readonly ConverterFactory converters = new ConverterFactory();
    private readonly string sessionId = Guid.NewGuid().ToString("N");
    private readonly Dictionary<Type, object> extensions = new Dictionary<Type, object>();

    public ConnectionHandle(ILogger logger) {
      this.logger = logger;
    }

    /// <summary>
    /// The properties of a "name=value;name=value" text.
    /// </summary>
    public static ConnectionHandle Parse(string connectionString, ILogger logger) {
      ConnectionHandle h = new ConnectionHandle(logger);
      foreach (string part in connectionString.Split(';')) {
        int i = part.IndexOf('=');
        if (i > 0) {
          h.SetConnectionProperty(part.Substring(0, i).Trim(), part.Substring(i + 1).Trim());
        }
      }
      return h;
    }

    public ItemList<string> ListConnectionPropertyNames() {
      return new ItemList<string>(names);
    }

    public string GetConnectionProperty(string name) {
      string v;
      return properties.TryGetValue(name, out v) ? v : null;
    }

    public void SetConnectionProperty(string name, string value) {
      if (!properties.ContainsKey(name)) {
        names.Add(name);
      }
      properties[name] = value;
    }

    public string GetCatalogName() {
      return GetConnectionProperty("database");
    }

    public string GetSchemaName() {
      return "public";
    }

    public ILogger GetLogger() {
      return logger;
    }

    /// <summary>The socket factory (dd).</summary>
    public SocketFactory dd() {
      return sockets;
    }

    /// <summary>The value converters (tt).</summary>
    public ConverterFactory tt() {
      return converters;
    }

    public string pN() {
      return sessionId;
    }

    public object tp(Type extension) {
      object e;
      return extensions.TryGetValue(extension, out e) ? e : null;
    }

    public ConnectionHandle tI() {
      return this;
    }

    // The catalog is read through PostgresConnection; these engine entry points are not served
    // by the settings object.
    public CatalogInfo[] GetCatalogs() { throw new NotSupportedException(); }
    public SchemaInfo[] GetSchemas(string catalog) { throw new NotSupportedException(); }
    public TableInfo[] GetTables(string catalog, string schema, string table) { throw new NotSupportedException(); }
    public TableInfo[] GetViews(string catalog, string schema, string view) { throw new NotSupportedException(); }
    public ColumnInfo[] GetColumns(string catalog, string schema, string table) { throw new NotSupportedException(); }
    public SpInfo[] GetProcedures(string catalog, string schema, string procedure) { throw new NotSupportedException(); }
    public SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure) { throw new NotSupportedException(); }
    public object GetDbOption(DbOptions option) { return null; }
    public void RegisterFunction(IFunction function) { throw new NotSupportedException(); }
    public IFunctionResolver GetFunctionResolver(SqlStatement statement) { return null; }
  }

  /// <summary>
  /// Makes the value converters of a connection.
  /// </summary>
  internal sealed class ConverterFactory {
    public ConverterSet j() {
      return new ConverterSet();
    }
  }

  /// <summary>
  /// Makes sockets for connections (the default makes SecureSocket through the transport).
  /// </summary>
  internal sealed class SocketFactory {
  }

  /// <summary>
  /// The session's settings as "name=value" lines for the socket.
  /// </summary>
  internal static class HashHelper {
    public static SequenceEnumerable DO(ServerSession a) {
      List<string> lines = new List<string>();
      ConnectionHandle h = a.tI();
      foreach (string name in h.ListConnectionPropertyNames()) {
        if (name.StartsWith("IntConfig", StringComparison.OrdinalIgnoreCase)) {
          lines.Add(name.Substring("IntConfig".Length) + "=" + h.GetConnectionProperty(name));
        }
      }
      return new SequenceEnumerable(lines);
    }

    /// <summary>
    /// The indexes the host knows for a table (a registered driver only; none is here).
    /// </summary>
    public static IndexInfo[] i(ConnectionHandle h, string catalog, string schema, string table) {
      throw new NotSupportedException("The host's index list is not available.");
    }

    /// <summary>The digest of b by the named algorithm.</summary>
    public static byte[] XE(string algorithm, byte[] b) {
      using (HashAlgorithm h = HashAlgorithm.Create(algorithm)) {
        return h.ComputeHash(b);
      }
    }

    /// <summary>The keyed digest of b with key by the named algorithm.</summary>
    public static byte[] L(string algorithm, byte[] key, byte[] b) {
      using (KeyedHashAlgorithm h = KeyedHashAlgorithm.Create(algorithm)) {
        h.Key = key;
        return h.ComputeHash(b);
      }
    }
  }

  /// <summary>
  /// A list of lines to go through once.
  /// </summary>
  internal sealed class SequenceEnumerable {
    private readonly List<string> items;

    public SequenceEnumerable(List<string> items) {
      this.items = items;
    }

    public SequenceEnumerator<string> m() {
      return new SequenceEnumerator<string>(items);
    }
  }

  /// <summary>
  /// The driver's switches and the authenticator of the authscheme property.
  /// </summary>
  internal static class DataAccessFactory {
    /// <summary>Set when the driver runs registered with the host's engine.</summary>
    public static bool isRegistered = false;

    /// <summary>Set when the session's time zone is to follow the local one.</summary>
    public static bool isEnabled = false;

    /// <summary>Type names given by the host instead of being read from pg_type.</summary>
    public static KeyValueMap<string, string> tokenCache = null;

    /// <summary>
    /// The authenticator of the authscheme property; the plain user and password need none.
    /// </summary>
    public static AuthSchemeBase CreateAuthenticator(IDataConnection c) {
      string scheme = c.GetConnectionProperty("authscheme");
      if (StringChecks.JY(scheme) || StringChecks.iR(scheme, "Password")) {
        return null;
      }
      throw new NotSupportedException("Authentication scheme " + scheme + " is not supported.");
    }
  }

  /// <summary>
  /// An authenticator that supplies the user and secret.
  /// </summary>
  internal abstract class AuthSchemeBase {
    public abstract string GetCachedUserName();

    public abstract string GetCachedSecret();
  }

  /// <summary>
  /// Answers the server's password challenges.
  /// </summary>
  internal abstract class AuthenticationEngine {
    public abstract byte[] HashPassword(string user, string password, byte[] salt, string encodingName);
  }

  /// <summary>
  /// The MD5 password answer: "md5" + md5hex(md5hex(password + user) + salt).
  /// </summary>
  internal sealed class DefaultCacheValue : AuthenticationEngine {
    public override byte[] HashPassword(string user, string password, byte[] salt, string encodingName) {
      Encoding enc = Encoding.GetEncoding(encodingName);
      string inner = Hex(Md5(enc.GetBytes((password ?? "") + (user ?? ""))));
      byte[] innerBytes = Encoding.ASCII.GetBytes(inner);
      byte[] outer = Md5(ByteStore.eP(innerBytes, salt));
      return Encoding.ASCII.GetBytes("md5" + Hex(outer));
    }

    private static byte[] Md5(byte[] b) {
      using (MD5 m = MD5.Create()) {
        return m.ComputeHash(b);
      }
    }

    private static string Hex(byte[] b) {
      StringBuilder sb = new StringBuilder();
      foreach (byte x in b) {
        sb.Append(x.ToString("x2"));
      }
      return sb.ToString();
    }
  }

  /// <summary>
  /// The GSS context of a connection's authentication exchange, over the connection's settings.
  /// </summary>
  internal sealed class CopyHelper : GssSession {
    private readonly IDataConnection connection;

    public CopyHelper(IDataConnection connection) {
      this.connection = connection;
    }

    public IDataConnection GetConnection() {
      return connection;
    }

    /// <summary>The outgoing Kerberos token (no GSSAPI library is available here).</summary>
    public byte[] a() {
      throw new NotSupportedException("GSSAPI (Kerberos) authentication is not available.");
    }
  }

  /// <summary>
  /// Bulk inserts staged through a cloud bucket (InsertMode=S3Staging); none is registered here.
  /// </summary>
  internal abstract class BulkStrategy {
    /// <summary>The bulk command for the statement.</summary>
    public abstract StatementBatchBase V(ISessionContext context);
  }

  /// <summary>
  /// A host connection that is told when its server connection was closed by force.
  /// </summary>
  internal interface IForcedCloseListener {
    void tz();
  }

  /// <summary>
  /// The server certificate check: "*" accepts any certificate, a given certificate (Base64 or
  /// PEM text) must equal the server's, else the platform's verdict stands.
  /// </summary>
  internal static class ServerCertificateCheck {
    public static bool D(string connectionId, string serverCert, string serverName, byte[] cert, bool accepted) {
      if (serverCert == "*") {
        return true;
      }
      if (StringChecks.JY(serverCert)) {
        return accepted;
      }
      string text = serverCert.Replace("-----BEGIN CERTIFICATE-----", "").Replace("-----END CERTIFICATE-----", "").Replace("\r", "").Replace("\n", "").Trim();
      try {
        return Convert.ToBase64String(cert) == Convert.ToBase64String(Convert.FromBase64String(text));
      } catch (FormatException) {
        return accepted;
      }
    }
  }

  /// <summary>
  /// An error of the driver; the first argument names where it was raised (or is null).
  /// </summary>
  internal sealed class PgsqlException : Exception {
    public PgsqlException(string source, string message, Exception inner) : base(message, inner) {
    }

    public PgsqlException(string source, string message) : this(source, message, null) {
    }
  }

  /// <summary>
  /// The connection to the server could not be made.
  /// </summary>
  internal sealed class ConnectionFailedException : Exception {
    public ConnectionFailedException(string message) : base(message) {
    }
  }

  /// <summary>
  /// The command behaviour flags a result set is run with.
  /// </summary>
  internal static class FetchOptions {
    /// <summary>Schema only: no row is read.</summary>
    public const int SchemaOnly = 2;
    /// <summary>Key information.</summary>
    public const int KeyInfo = 4;
    /// <summary>At most one row.</summary>
    public const int SingleRow = 8;

    public static bool IsSingleRowZero(int a) {
      return (a & SchemaOnly) != 0;
    }

    public static bool IsSingleRowOne(int a) {
      return (a & SingleRow) != 0;
    }

    /// <summary>Needs the statement described (schema only).</summary>
    public static bool n(int a) {
      return (a & SchemaOnly) != 0;
    }

    /// <summary>Needs the statement described (key information).</summary>
    public static bool j(int a) {
      return (a & KeyInfo) != 0;
    }
  }

  /// <summary>
  /// Type constants of the driver.
  /// </summary>
  internal static class PostgresTypes {
    /// <summary>
    /// The scale a column of the given type reports when the server gives none (numeric without
    /// a declared scale).
    /// </summary>
    public static int T(int dataType) {
      return dataType == 7 ? 0x7fff : 0;
    }

    /// <summary>The default length of a value of the type.</summary>
    public static int a(int dataType) {
      switch (dataType) {
        case 3: return 1;
        case 2:
        case 10: return 5;
        case 11: return 10;
        case 12: return 19;
        case 7:
        case 21: return 28;
        case 15: return 9;
        case 8: return 17;
        case 5: return 10;
        case 6: return 26;
        case 17: return 8;
        case 1: return -4;
        default: return 8190;
      }
    }

    /// <summary>The precision of a value of the type with the given length.</summary>
    public static int j(int dataType, int length) {
      return dataType == 16 || dataType == 1 ? 0 : length;
    }

    /// <summary>The precision, or the length when the type has none.</summary>
    public static int U(int precision, int length) {
      return precision > 0 ? precision : length;
    }

    /// <summary>The PostgreSQL name of the type.</summary>
    public static string j(int dataType) {
      foreach (object entry in ColumnQuery.e) {
        object[] pair = (object[])entry;
        if ((int)pair[1] == dataType) {
          return (string)pair[0];
        }
      }
      return "text";
    }
  }

  /// <summary>
  /// A stream value of a parameter: its remaining size and its reads.
  /// </summary>
  internal interface IReadableStream {
    int Size();

    int Read(byte[] buffer, int offset, int count);
  }

  internal static class StreamNames {
    /// <summary>The remaining size.</summary>
    public static int S(this IReadableStream a) {
      return a.Size();
    }

    /// <summary>Reads up to count bytes.</summary>
    public static int U(this IReadableStream a, byte[] buffer, int offset, int count) {
      return a.Read(buffer, offset, count);
    }
  }

  /// <summary>
  /// Writes argument values into a routine call as SQL literals, separated by commas.
  /// </summary>
  internal static class ParameterWriter {
    public static void c(PostgresConnection engine, SqlBuilder2 builder, ItemList<object> values) {
      AppendValues(engine, builder, values);
    }

    public static void AppendValues(PostgresConnection engine, SqlBuilder2 builder, ItemList<object> values) {
      int k = 0;
      foreach (object v in values) {
        if (k++ > 0) {
          builder.Append(", ");
        }
        builder.Append(engine.FormatLiteral(v, null));
      }
    }
  }

  /// <summary>
  /// The log files of the connections (LogFile property): one writer per file, lines appended
  /// with their time and level.
  /// </summary>
  internal sealed class LogRegistry {
    private static readonly Dictionary<string, LogRegistry> Files = new Dictionary<string, LogRegistry>(StringComparer.OrdinalIgnoreCase);
    private readonly string path;

    private LogRegistry(string path) {
      this.path = path;
    }

    public static LogRegistry Q(string path) {
      lock (Files) {
        LogRegistry r;
        if (!Files.TryGetValue(path, out r)) {
          r = new LogRegistry(path);
          Files[path] = r;
        }
        return r;
      }
    }

    public void a(int level, string line) {
      lock (this) {
        System.IO.File.AppendAllText(path, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture) + " [" + level + "] " + line + Environment.NewLine);
      }
    }
  }

  internal partial class ValueCache {
    /// <summary>
    /// The process-wide entries the driver looks up.
    /// </summary>
    internal enum CacheKey {
      Default,
      SessionFlag,
      NestedSchemas,
      BulkStrategy,
      AuthenticationEngine,
      VersionQuery,
      /// <summary>The host's CachedPlan.</summary>
      pF
    }
  }
}
