using System.Text;
using EvdeFen.Sql;

namespace sr240k {
  /// <summary>
  /// A node of the part's statement tree (HP): it points at the engine expression it was read
  /// into (Expression) and holds its child nodes; Name labels it where it has no expression.
  /// HH writes it as text.
  /// </summary>
  internal abstract class Hb {
    public SqlExpression Expression;
    public string Name = "";
    public readonly ItemList<Hb> Children = new ItemList<Hb>();
  }

  /// <summary>
  /// Writes a statement-tree node as text: the node (its expression as SQL through the engine's
  /// builder, else its name) and, below it, its children, each level indented by the given number
  /// of spaces.
  /// </summary>
  internal sealed class HH {
    private readonly Hb node;
    private readonly int indent;

    public HH(Hb node, int indent) {
      this.node = node;
      this.indent = indent;
    }

    public override string ToString() {
      StringBuilder text = new StringBuilder();
      Write(node, 0, text);
      return text.ToString();
    }

    private void Write(Hb at, int level, StringBuilder text) {
      if (text.Length > 0) text.Append('\n');
      text.Append(' ', level * indent);
      text.Append(at.Expression != null ? new SqlBuilder().BuildExpr(at.Expression) : at.Name);
      for (int i = 0; i < at.Children.Size(); i++) Write(at.Children.Get(i), level + 1, text);
    }
  }

  /// <summary>
  /// An element of a parsed statement (ParsedStatement, ElementGroup, CompositeElement): it points
  /// at the engine expression it was read into.
  /// </summary>
  internal abstract class XSb {
    public SqlExpression Expression;
  }

  /// <summary>Where an element of a parsed statement starts: the engine's token found there.</summary>
  internal sealed class XSP : SqlToken {
    public XSP(TokenKind kind, string value, bool wasQuoted, int position) : base(kind, value, wasQuoted, position) {
    }
  }

  /// <summary>
  /// A source of named values (UnionSource joins two): Vjr loads it, VBA tells whether it holds a
  /// name, VjU lists its names, VBg whether a name can be written, lB reads a value, lE writes one,
  /// VBN gives a value as text, VBo copies its values into a set of named values.
  /// </summary>
  internal abstract class YYG {
    public abstract void Vjr();
    public abstract bool VBA(string name);
    public abstract System.Collections.Generic.List<string> VjU();
    public abstract bool VBg(string name);
    public abstract bool lB(string name, out object value);
    public abstract bool lE(string name, object value);
    public abstract string VBN(string name);
    public abstract void VBo(CaseInsensitiveValues target);
  }

  /// <summary>
  /// A source of statements for a connection's state: UB gives the reader that parses its
  /// statements (DefaultStatementSource gives an XDF).
  /// </summary>
  internal abstract class AtX {
    private readonly object state;

    /// <param name="parent">the source this one is part of (null for none; no reader asks for it)</param>
    /// <param name="state">the state the statements are read for: the connection, whose dialect they are read in</param>
    protected AtX(AtX parent, object state) {
      this.state = state;
    }

    /// <summary>The state the statements are read for.</summary>
    public object State {
      get { return state; }
    }

    protected internal abstract AHG UB();
  }

  /// <summary>Reads statements: Parse gives the engine statement of a SQL text.</summary>
  internal abstract class AHG {
    public abstract SqlStatement Parse(string sql);
  }

  /// <summary>
  /// Reads a source's statements with the engine's parser, in the dialect of the source's
  /// connection (its DbOptions.Dialect, a Dialect or a product name; the generic one where it names
  /// none). A text the parser cannot read becomes a pass-through statement, unless the reader is
  /// strict: then the parser's error is thrown.
  /// </summary>
  internal sealed class XDF : AHG {
    private readonly bool strict;
    private readonly AtX source;

    public XDF(bool strict, AtX source) {
      this.strict = strict;
      this.source = source;
    }

    public override SqlStatement Parse(string sql) {
      SqlParser parser = new SqlParser(sql, DialectOf(source.State as IDataConnection));
      if (strict && parser.failedParseException != null) throw parser.failedParseException;
      return parser.GetStatement();
    }

    private static Dialect DialectOf(IDataConnection connection) {
      object option = connection != null ? connection.GetDbOption(DbOptions.Dialect) : null;
      if (option is Dialect) return (Dialect)option;
      string product = (option as string ?? "").ToUpperInvariant();
      if (product == "MYSQL" || product == "MARIADB") return new MySQLDialect();
      if (product == "POSTGRESQL" || product == "POSTGRES") return new PostgreSQLDialect();
      return null;
    }
  }
}
