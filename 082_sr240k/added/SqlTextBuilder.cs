using System.Text;
using EvdeFen.Sql;

namespace sr240k {
  /// <summary>Builds SQL text: Xc appends and returns the builder, S cuts it to a length, d its length.</summary>
  internal sealed class SqlTextBuilder {
    private readonly StringBuilder text = new StringBuilder();

    public SqlTextBuilder() {
    }

    public SqlTextBuilder(string start) {
      text.Append(start);
    }

    public SqlTextBuilder Xc(string value) {
      text.Append(value);
      return this;
    }

    public SqlTextBuilder Xc(int value) {
      text.Append(value);
      return this;
    }

    public SqlTextBuilder Xc(long value) {
      text.Append(value);
      return this;
    }

    public void S(int length) {
      text.Length = length;
    }

    /// <summary>The length of the text so far.</summary>
    public int d() {
      return text.Length;
    }

    public override string ToString() {
      return text.ToString();
    }
  }

  /// <summary>
  /// A stored procedure's output parameters: v adds one, J gives them all, Q the position of a
  /// name (any case; -1 when absent).
  /// </summary>
  internal sealed class OutputParameterList {
    private readonly System.Collections.Generic.List<SpParameterInfo> items = new System.Collections.Generic.List<SpParameterInfo>();

    public void v(SpParameterInfo parameter) {
      items.Add(parameter);
    }

    public SpParameterInfo[] J() {
      return items.ToArray();
    }

    public int Q(string name) {
      for (int k = 0; k < items.Count; k++) {
        if (string.Equals(items[k].GetParameterName(), name, System.StringComparison.OrdinalIgnoreCase)) return k;
      }
      return -1;
    }
  }

  /// <summary>A connection that wraps another (t gives the one inside).</summary>
  internal interface IW {
    IDataConnection t();
  }

  /// <summary>
  /// Where a password comes from when the connection names none of its own (a token service):
  /// l is the one in use, if any; Iy gives the credential for a connection.
  /// </summary>
  internal abstract class VUO {
    internal static VUO l;

    public abstract VUX Iy(IDataConnection connection);
  }

  /// <summary>A credential from a token service: so renews it when due, sh gives the secret.</summary>
  internal abstract class VUX {
    public abstract void so();
    public abstract string sh();
  }
}
