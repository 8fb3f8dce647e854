using System;
using System.Collections.Generic;
using System.Text;
using EvdeFen.Sql;

namespace sr240k {
  /// <summary>
  /// Parameter binding: C binds a row's values into the parameters of a parsed statement (by
  /// name without its @ : ? prefix, a bare ? by position), so a builder that resolves parameter
  /// values writes them as literals; P finds a parameter of the caller's collection by name.
  /// </summary>
  internal static class ParameterBinder {
    public static void C(SqlParser parser, QueryParameterCollection parameters, bool caseSensitive) {
      new Binder(parameters, caseSensitive).Modify(parser);
    }

    public static QueryParameter P(QueryParameterCollection parameters, string name) {
      return Find(parameters, name, false);
    }

    private static QueryParameter Find(QueryParameterCollection parameters, string name, bool caseSensitive) {
      if (parameters == null || name == null) return null;
      string bare = name.TrimStart('@', ':', '?');
      for (int i = 0; i < parameters.Size(); i++) {
        QueryParameter p = parameters.Get(i);
        if (p == null || p.GetName() == null) continue;
        string own = p.GetName().TrimStart('@', ':', '?');
        if (string.Equals(own, bare, caseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase)) return p;
      }
      return null;
    }

    private sealed class Binder : SqlModifier {
      private readonly QueryParameterCollection parameters;
      private readonly bool caseSensitive;
      private int position;

      public Binder(QueryParameterCollection parameters, bool caseSensitive) {
        this.parameters = parameters;
        this.caseSensitive = caseSensitive;
      }

      protected override SqlExpression Visit(SqlExpression expr) {
        SqlValueExpression value = expr as SqlValueExpression;
        if (value == null || !value.IsParameter()) return base.Visit(expr);
        string name = value.GetParameterName();
        QueryParameter p = name == "?" || name.Length == 0 ? (position < parameters.Size() ? parameters.Get(position) : null) : Find(parameters, name, caseSensitive);
        position++;
        if (p != null) value.SetParameterValue(p.GetOriginalValue());
        return expr;
      }
    }
  }

  /// <summary>
  /// A host connection that keeps the keys rows got from inserts: mo tells whether parameter
  /// names are matched with case, ms gives its store of generated keys.
  /// </summary>
  internal interface KP : IDataConnection {
    bool mo();
    OAI ms();
  }

  /// <summary>
  /// Named text values (Ay sets one, Xm reads one, Names lists them): a row's key values by column
  /// name, or settings and credentials; qEO matches names with the comparer it is given.
  /// </summary>
  internal class qED {
    protected readonly Dictionary<string, string> values;

    public qED(IEqualityComparer<string> comparer) {
      values = new Dictionary<string, string>(comparer);
    }

    public void Ay(string column, string value) {
      values[column] = value;
    }

    /// <summary>The value under a name; null when there is none.</summary>
    public string Xm(string name) {
      string value;
      return name != null && values.TryGetValue(name, out value) ? value : null;
    }

    /// <summary>The names that hold a value.</summary>
    public ICollection<string> Names() {
      return values.Keys;
    }
  }

  internal sealed class qEO : qED {
    /// <summary>generated tells that the values were made by the server (identity), not given.</summary>
    public readonly bool Generated;

    public qEO(qLP comparer, bool generated) : base(comparer) {
      Generated = generated;
    }
  }

  /// <summary>Column names compared without case.</summary>
  internal sealed class qLP : IEqualityComparer<string> {
    public bool Equals(string x, string y) {
      return string.Equals(x, y, StringComparison.OrdinalIgnoreCase);
    }

    public int GetHashCode(string s) {
      return s == null ? 0 : s.ToUpperInvariant().GetHashCode();
    }
  }

  /// <summary>
  /// The generated keys a connection got: P() is the number of inserts recorded so far (the
  /// index the next gets); P(table, index, keys, rows) records one insert's keys and row count.
  /// </summary>
  internal sealed class OAI {
    private readonly List<object[]> inserts = new List<object[]>();

    public int P() {
      return inserts.Count;
    }

    public void P(string table, int index, OtW<qED> keys, int rows) {
      inserts.Add(new object[] { table, index, keys, rows });
    }
  }

  /// <summary>EO.w: the name keys are kept under for a statement: 1, the table an INSERT writes.</summary>
  internal static class EO {
    public static string w(KP connection, SqlParser parser, int kind) {
      SqlStatement statement = parser.GetStatement();
      SqlTable table = statement == null ? null : statement.GetTable();
      return kind == 1 && table != null ? table.GetFullName('`') : parser.GetOriginal();
    }
  }

  /// <summary>Vbq.R: a date-time value as the literal text the server reads.</summary>
  internal static class Vbq {
    public static string R(YH value, MariaDBProtocolConnection connection) {
      return value.DB("yyyy-MM-dd HH:mm:ss.FFFFFFF").TrimEnd('.');
    }
  }

  /// <summary>A value given as the text the server takes as it stands (ToString).</summary>
  internal abstract class Wq {
  }

  /// <summary>A binary value; its parameter's text is the hexadecimal digits.</summary>
  internal abstract class qMG {
  }

  /// <summary>OKF.S: a text as a quoted string literal, with the characters the server escapes escaped.</summary>
  internal static class OKF {
    public static void S(SqlTextBuilder target, string text) {
      StringBuilder b = new StringBuilder(text.Length + 2).Append('\'');
      foreach (char ch in text) {
        switch (ch) {
          case '\0': b.Append("\\0"); break;
          case '\n': b.Append("\\n"); break;
          case '\r': b.Append("\\r"); break;
          case '\x1a': b.Append("\\Z"); break;
          case '\\': b.Append("\\\\"); break;
          case '\'': b.Append("\\'"); break;
          default: b.Append(ch); break;
        }
      }
      target.Xc(b.Append('\'').ToString());
    }
  }

  /// <summary>OcW.v: reads a name of up to three dotted parts (catalog.schema.name) from the tokens.</summary>
  internal static class OcW {
    public static SqlTable v(SqlTokenizer tokens) {
      List<string> parts = new List<string>();
      parts.Add(tokens.NextToken().Value);
      while (tokens.HasMoreTokens() && tokens.LookaheadToken2().Is(".") && parts.Count < 3) {
        tokens.NextToken();
        parts.Add(tokens.NextToken().Value);
      }
      string name = parts[parts.Count - 1];
      string schema = parts.Count > 1 ? parts[parts.Count - 2] : null;
      string catalog = parts.Count > 2 ? parts[0] : null;
      return SqlTable.CreateBuilder(catalog, schema, name).Build();
    }
  }

  /// <summary>IDataConnection.z: the connection's text settings; R gives the encoding named by its Charset setting (UTF-8 if none).</summary>
  internal static class qFK {
    public static qFQ z(this IDataConnection connection) {
      return new qFQ(connection);
    }
  }

  internal sealed class qFQ {
    private readonly IDataConnection connection;

    public qFQ(IDataConnection connection) {
      this.connection = connection;
    }

    public Encoding R() {
      string name = connection == null ? null : connection.GetConnectionProperty("Charset");
      if (string.IsNullOrEmpty(name) || name.StartsWith("utf8", StringComparison.OrdinalIgnoreCase)) return Encoding.UTF8;
      try {
        return Encoding.GetEncoding(name);
      } catch (ArgumentException) {
        return Encoding.UTF8;
      }
    }
  }

  internal partial class ValueConverter {
    private Encoding bytesEncoding = Encoding.UTF8;

    /// <summary>The encoding text read for a bytes column (type 1) is turned into bytes with.</summary>
    public void qU(Encoding encoding) {
      bytesEncoding = encoding ?? Encoding.UTF8;
    }
  }
}
