using System.Data;
using EvdeFen.Sql;

namespace sr240k {
  /// <summary>
  /// A routine parameter as SHOW CREATE declares it: J its name, e its direction, P and R its
  /// type name, d/v/t its length, precision and scale as written (null when not written), and
  /// whether it is UNSIGNED; G the value it carries, when one was given.
  /// </summary>
  internal sealed class RoutineParameter {
    private readonly string name;
    private readonly ParameterDirection direction;
    private readonly string typeName;
    private readonly bool unsigned;
    private readonly string length;
    private readonly string precision;
    private readonly string scale;
    private string value;

    public RoutineParameter(string name, ParameterDirection direction, string typeName, bool unsigned, string length, string precision, string scale) {
      this.name = name;
      this.direction = direction;
      this.typeName = typeName;
      this.unsigned = unsigned;
      this.length = length;
      this.precision = precision;
      this.scale = scale;
    }

    /// <summary>
    /// A parameter a statement passes: kind 1 a value of a MySQL type (as text; null for NULL),
    /// kind 2 an output parameter passed by name.
    /// </summary>
    public RoutineParameter(int kind, int type, string name, string value) {
      this.name = name;
      this.direction = kind == 2 ? ParameterDirection.Output : ParameterDirection.Input;
      this.Type = type;
      this.value = value;
    }

    /// <summary>The MySQL type a statement parameter's value is sent as (254 text, 252 binary literal...).</summary>
    internal readonly int Type;

    /// <summary>The direction a declaration word names: OUT, INOUT, else IN.</summary>
    public static ParameterDirection x(string word) {
      if (Wr.Ol(word, "OUT")) return ParameterDirection.Output;
      if (Wr.Ol(word, "INOUT")) return ParameterDirection.InputOutput;
      return ParameterDirection.Input;
    }

    public string J() {
      return name;
    }

    public ParameterDirection e() {
      return direction;
    }

    /// <summary>The type name with UNSIGNED when declared so, as the type lookup reads it.</summary>
    public string P() {
      return unsigned ? typeName + " UNSIGNED" : typeName;
    }

    public string R() {
      return typeName;
    }

    public string d() {
      return length;
    }

    public string v() {
      return precision;
    }

    public string t() {
      return scale;
    }

    public string G() {
      return value;
    }
  }

  /// <summary>The parameters read once for a routine: x(table) tells whether it is this routine.</summary>
  internal sealed class VUG {
    private SqlTable table;
    private qIV<RoutineParameter> parameters;

    public bool x(SqlTable other) {
      return table != null && other != null && string.Equals(table.GetFullName(), other.GetFullName(), System.StringComparison.OrdinalIgnoreCase);
    }

    public qIV<RoutineParameter> x() {
      return parameters;
    }

    public void x(SqlTable routine, qIV<RoutineParameter> routineParameters) {
      table = routine;
      parameters = routineParameters;
    }
  }
}
