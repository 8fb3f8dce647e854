using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace PostgresDriver {
  /// <summary>
  /// A catalog query: a result set over the SQL its subclass builds, with the filter pieces the
  /// catalog queries share. Values are read as the server's text (hf).
  /// </summary>
  internal abstract class MetaQueryBase : CommandResultSet {
    /// <summary>The table type reported for foreign tables.</summary>
    public const string N = "FOREIGN TABLE";

    protected internal MetaQueryBase(string sql, PostgresConnection connection) : base(sql, null, 0, connection, DataStatementContext.Empty.Clone()) {
    }

    /// <summary>A query with positional parameters: key information asks for the extended protocol, which binds them.</summary>
    protected internal MetaQueryBase(string sql, QueryParameterCollection parameters, PostgresConnection connection) : base(sql, parameters, FetchOptions.KeyInfo, connection, DataStatementContext.Empty.Clone()) {
    }

    /// <summary>" AND column LIKE $n", with the pattern as the next positional parameter.</summary>
    protected internal static SqlBuilder2 AndLike(SqlBuilder2 sql, string column, string pattern, QueryParameterCollection parameters) {
      parameters.Add(new QueryParameter("p" + (parameters.Size() + 1), 16, pattern));
      return sql.CM(" AND ").CM(column).CM(" LIKE $").CM(parameters.Size().ToString());
    }

    /// <summary>The connection the query runs on.</summary>
    protected internal PostgresConnection L() {
      return GetContext();
    }

    /// <summary>The text of column i of the current row.</summary>
    protected internal object hf(int i) {
      return GetRawValue(i);
    }

    /// <summary>The integer in a, or b.</summary>
    public static int T(string a, int b) {
      return StringChecks.ij(a, b);
    }

    /// <summary>The boolean in a ("t", "true", ...), or b.</summary>
    public static bool d(string a, bool b) {
      return a == "t" || StringChecks.ih(a, b);
    }

    /// <summary>
    /// The schemas every catalog query leaves out: the temporary and TOAST ones.
    /// </summary>
    protected internal static SqlBuilder2 j(SqlBuilder2 sql, string column) {
      return sql.CM(column).CM(" NOT LIKE 'pg\\_temp\\_%' AND ").CM(column).CM(" NOT LIKE 'pg\\_toast%'");
    }

    /// <summary>
    /// Only schemas the user may use.
    /// </summary>
    protected internal static SqlBuilder2 i(SqlBuilder2 sql, string oidColumn) {
      return sql.CM(" AND has_schema_privilege(").CM(oidColumn).CM(", 'USAGE')");
    }

    /// <summary>
    /// The schema (prefix + "nspname") is (include) or is not (exclude) one of the names.
    /// </summary>
    protected internal static SqlBuilder2 m(SqlBuilder2 sql, string prefix, string[] names, bool exclude) {
      sql.CM(prefix).CM("nspname").CM(exclude ? " NOT IN (" : " IN (");
      if (names.Length == 0) {
        sql.CM("NULL");
      }
      for (int k = 0; k < names.Length; k++) {
        sql.CM(k > 0 ? "," : "").CM(Literal(names[k]));
      }
      return sql.CM(")");
    }

    /// <summary>
    /// The user holds one of the privileges on the table.
    /// </summary>
    protected internal static SqlBuilder2 m(SqlBuilder2 sql, string oidColumn, string[] privileges) {
      sql.CM(" AND (");
      for (int k = 0; k < privileges.Length; k++) {
        sql.CM(k > 0 ? " OR " : "").CM("has_table_privilege(").CM(oidColumn).CM(", ").CM(Literal(privileges[k])).CM(")");
      }
      return sql.CM(")");
    }

    /// <summary>
    /// The column matches the name pattern (LIKE, with the given escape; "" for the default).
    /// </summary>
    protected internal static SqlBuilder2 c(SqlBuilder2 sql, string column, string pattern, string escape) {
      sql.CM(column).CM(" LIKE ").CM(Literal(pattern));
      if (!StringChecks.JY(escape)) {
        sql.CM(" ESCAPE ").CM(Literal(escape));
      }
      return sql;
    }

    /// <summary>A string literal of a.</summary>
    protected internal static string Literal(string a) {
      return "'" + a.Replace("'", "''") + "'";
    }
  }

  /// <summary>
  /// The PostgreSQL type names the driver maps to engine type codes, and the column catalog
  /// query of a table.
  /// </summary>
  internal sealed class ColumnQuery : MetaQueryBase {
    /// <summary>
    /// [type name, engine type code].
    /// </summary>
    public static readonly object[] e = new object[] {
      new object[] { "bool", 3 },
      new object[] { "int2", 10 },
      new object[] { "int4", 11 },
      new object[] { "int8", 12 },
      new object[] { "oid", 12 },
      new object[] { "numeric", 7 },
      new object[] { "money", 7 },
      new object[] { "float4", 15 },
      new object[] { "float8", 8 },
      new object[] { "text", 16 },
      new object[] { "varchar", 16 },
      new object[] { "bpchar", 16 },
      new object[] { "char", 16 },
      new object[] { "name", 16 },
      new object[] { "uuid", 16 },
      new object[] { "json", 16 },
      new object[] { "jsonb", 16 },
      new object[] { "xml", 16 },
      new object[] { "interval", 16 },
      new object[] { "bytea", 1 },
      new object[] { "date", 5 },
      new object[] { "timestamp", 6 },
      new object[] { "timestamptz", 6 },
      new object[] { "time", 17 },
      new object[] { "timetz", 17 }
    };

    /// <summary>The engine type code of a type name, or b.</summary>
    public static int n(string typeName, int b) {
      if (typeName == null) {
        return b;
      }
      foreach (object entry in e) {
        object[] pair = (object[])entry;
        if (StringChecks.iR((string)pair[0], typeName)) {
          return (int)pair[1];
        }
      }
      return b;
    }

    /// <summary>
    /// The column's description from its catalog row.
    /// </summary>
    public static MetaInfo o(PostgresConnection connection, string catalog, string schema, string table, string column, int ordinal, string defaultValue, string typeName, int size, int modifier, string tableOid, bool isKey, string keyName, bool nullable, bool isGenerated) {
      int dataType = n(typeName, 16);
      int precision = 0;
      int scale = 0;
      int columnSize = size;
      if (dataType == 7 && modifier >= 4) {
        precision = ((modifier - 4) >> 16) & 0xffff;
        scale = (modifier - 4) & 0xffff;
        columnSize = precision;
      } else if (modifier > 4) {
        columnSize = modifier - 4;
      }
      List<string> extra = new List<string> { "native type", typeName, "table oid", tableOid };
      if (keyName != null) {
        extra.Add("key name");
        extra.Add(keyName);
      }
      return new MetaInfo(ordinal, catalog, schema, table, table, column, column, dataType, 0, columnSize, precision, scale, isGenerated, false, false, nullable, false, isKey, defaultValue != null && defaultValue.StartsWith("nextval("), "", defaultValue ?? "", extra);
    }

    private readonly string schema;
    private readonly string table;

    public ColumnQuery(string schema, string table, string tableOid, PostgresConnection connection) : this(new QueryParameterCollection(), schema, table, tableOid, connection) {
    }

    private ColumnQuery(QueryParameterCollection parameters, string schema, string table, string tableOid, PostgresConnection connection) : base(BuildQuery(schema, table, tableOid, parameters), parameters, connection) {
      this.schema = schema;
      this.table = table;
    }

    private static string BuildQuery(string schema, string table, string tableOid, QueryParameterCollection parameters) {
      SqlBuilder2 sql = new SqlBuilder2("SELECT current_database(), n.nspname, c.relname, a.attname, a.attnum, ");
      sql.CM("pg_catalog.pg_get_expr(d.adbin, d.adrelid), t.typname, a.attlen, a.atttypmod, NOT a.attnotnull, c.oid, ");
      sql.CM("EXISTS (SELECT 1 FROM pg_catalog.pg_index i WHERE i.indrelid = c.oid AND i.indisprimary AND a.attnum = ANY (i.indkey)) ");
      sql.CM("FROM pg_catalog.pg_attribute a JOIN pg_catalog.pg_class c ON a.attrelid = c.oid ");
      sql.CM("JOIN pg_catalog.pg_namespace n ON c.relnamespace = n.oid JOIN pg_catalog.pg_type t ON a.atttypid = t.oid ");
      sql.CM("LEFT JOIN pg_catalog.pg_attrdef d ON d.adrelid = c.oid AND d.adnum = a.attnum ");
      sql.CM("WHERE a.attnum > 0 AND NOT a.attisdropped AND ");
      j(sql, "n.nspname");
      if (!StringChecks.JY(tableOid)) {
        sql.CM(" AND c.oid = ").CM(StringChecks.ij(tableOid, 0).ToString());
      }
      if (!StringChecks.JY(schema)) {
        AndLike(sql, "n.nspname", schema, parameters);
      }
      if (!StringChecks.JY(table)) {
        AndLike(sql, "c.relname", table, parameters);
      }
      sql.CM(" ORDER BY n.nspname, c.relname, a.attnum");
      return sql.ToString();
    }

    /// <summary>
    /// The columns.
    /// </summary>
    public ColumnInfo[] hD() {
      Absolute(-1);
      ItemList<ColumnInfo> columns = new ItemList<ColumnInfo>();
      while (Next()) {
        columns.Add(o(L(), (string)hf(0), (string)hf(1), (string)hf(2), (string)hf(3), T((string)hf(4), 0), (string)hf(5), (string)hf(6), T((string)hf(7), -1), T((string)hf(8), -1), (string)hf(10), d((string)hf(11), false), null, d((string)hf(9), true), false));
      }
      Close();
      return columns.B();
    }
  }

  /// <summary>
  /// The primary key columns of tables.
  /// </summary>
  internal sealed class PrimaryKeyQuery : MetaQueryBase {
    public PrimaryKeyQuery(string schema, string table, PostgresConnection connection) : this(new QueryParameterCollection(), schema, table, connection) {
    }

    private PrimaryKeyQuery(QueryParameterCollection parameters, string schema, string table, PostgresConnection connection) : base(BuildQuery(schema, table, parameters), parameters, connection) {
    }

    private static string BuildQuery(string schema, string table, QueryParameterCollection parameters) {
      SqlBuilder2 sql = new SqlBuilder2("SELECT current_database(), n.nspname, c.relname, a.attname, ");
      sql.CM("array_position(i.indkey::int2[], a.attnum), ic.relname ");
      sql.CM("FROM pg_catalog.pg_index i JOIN pg_catalog.pg_class c ON i.indrelid = c.oid ");
      sql.CM("JOIN pg_catalog.pg_class ic ON i.indexrelid = ic.oid ");
      sql.CM("JOIN pg_catalog.pg_namespace n ON c.relnamespace = n.oid ");
      sql.CM("JOIN pg_catalog.pg_attribute a ON a.attrelid = c.oid AND a.attnum = ANY (i.indkey) ");
      sql.CM("WHERE i.indisprimary");
      if (!StringChecks.JY(schema)) {
        AndLike(sql, "n.nspname", schema, parameters);
      }
      if (!StringChecks.JY(table)) {
        AndLike(sql, "c.relname", table, parameters);
      }
      sql.CM(" ORDER BY n.nspname, c.relname, 5");
      return sql.ToString();
    }

    public PrimaryKeyInfo[] d() {
      Absolute(-1);
      ItemList<PrimaryKeyInfo> keys = new ItemList<PrimaryKeyInfo>();
      while (Next()) {
        keys.Add(new PrimaryKeyInfo(T((string)hf(4), 1), (string)hf(5), (string)hf(0), (string)hf(1), (string)hf(2), (string)hf(3), null));
      }
      Close();
      return keys.B();
    }
  }

  /// <summary>
  /// The index columns of tables.
  /// </summary>
  internal sealed class IndexQuery : MetaQueryBase {
    public IndexQuery(string schema, string table, PostgresConnection connection) : this(new QueryParameterCollection(), schema, table, connection) {
    }

    private IndexQuery(QueryParameterCollection parameters, string schema, string table, PostgresConnection connection) : base(BuildQuery(schema, table, parameters), parameters, connection) {
    }

    private static string BuildQuery(string schema, string table, QueryParameterCollection parameters) {
      SqlBuilder2 sql = new SqlBuilder2("SELECT current_database(), n.nspname, c.relname, ic.relname, a.attname, ");
      sql.CM("i.indisunique, i.indisprimary, array_position(i.indkey::int2[], a.attnum) ");
      sql.CM("FROM pg_catalog.pg_index i JOIN pg_catalog.pg_class c ON i.indrelid = c.oid ");
      sql.CM("JOIN pg_catalog.pg_class ic ON i.indexrelid = ic.oid ");
      sql.CM("JOIN pg_catalog.pg_namespace n ON c.relnamespace = n.oid ");
      sql.CM("JOIN pg_catalog.pg_attribute a ON a.attrelid = c.oid AND a.attnum = ANY (i.indkey) WHERE ");
      j(sql, "n.nspname");
      if (!StringChecks.JY(schema)) {
        AndLike(sql, "n.nspname", schema, parameters);
      }
      if (!StringChecks.JY(table)) {
        AndLike(sql, "c.relname", table, parameters);
      }
      sql.CM(" ORDER BY n.nspname, c.relname, ic.relname, 8");
      return sql.ToString();
    }

    public IndexInfo[] U() {
      Absolute(-1);
      ItemList<IndexInfo> indexes = new ItemList<IndexInfo>();
      while (Next()) {
        indexes.Add(new IndexInfo((string)hf(0), (string)hf(1), (string)hf(2), (string)hf(3), (string)hf(4), d((string)hf(5), false), d((string)hf(6), false), 0, "A", T((string)hf(7), 0), null));
      }
      Close();
      return indexes.B();
    }
  }

  /// <summary>
  /// Collects foreign key rows.
  /// </summary>
  internal sealed class ForeignKeyCollector {
    private readonly ItemList<ForeignKeyInfo> keys = new ItemList<ForeignKeyInfo>();

    public void r(ForeignKeyInfo a) {
      keys.Add(a);
    }

    public ForeignKeyInfo[] S() {
      return keys.B();
    }
  }

  /// <summary>
  /// The connection's version checks under the catalog queries' names.
  /// </summary>
  internal static class ConnectionNames {
    /// <summary>The server's major version.</summary>
    public static int Xf(this PostgresConnection a) {
      return a.GetMajorVersion();
    }

    /// <summary>The version flag (1 unless the server is 8.0).</summary>
    public static int XH(this PostgresConnection a) {
      return a.GetVersionFlag();
    }
  }

  /// <summary>
  /// A file a COPY FROM reads its data from.
  /// </summary>
  internal sealed class CopyFromFile {
    private readonly string path;

    public CopyFromFile(string path) {
      this.path = path;
    }

    /// <summary>The path exists.</summary>
    public bool B() {
      return System.IO.File.Exists(path) || System.IO.Directory.Exists(path);
    }

    /// <summary>The path is a file.</summary>
    public bool cs() {
      return System.IO.File.Exists(path);
    }

    public string GetPath() {
      return path;
    }
  }

  /// <summary>
  /// The data of a COPY FROM, read from its file in chunks.
  /// </summary>
  internal sealed class CommandSource {
    private readonly System.IO.Stream stream;

    public CommandSource(CopyFromFile file) {
      stream = System.IO.File.OpenRead(file.GetPath());
    }

    /// <summary>Reads up to buffer.Length bytes; 0 at the end.</summary>
    public int S(byte[] buffer) {
      int total = 0;
      int n;
      while (total < buffer.Length && (n = stream.Read(buffer, total, buffer.Length - total)) > 0) {
        total += n;
      }
      return total;
    }

    /// <summary>Closes the file.</summary>
    public void IC() {
      stream.Dispose();
    }
  }

  /// <summary>
  /// The Kerberos (GSSAPI) context of an authentication exchange; no GSSAPI library is available
  /// here, so taking in or producing a token fails.
  /// </summary>
  internal class GssSession {
    public void Vs(byte[] token) {
      throw new NotSupportedException("GSSAPI (Kerberos) authentication is not available.");
    }
  }
}
