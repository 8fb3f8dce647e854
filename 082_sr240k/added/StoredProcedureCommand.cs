using System.Text;

namespace sr240k {
  /// <summary>
  /// Calls a stored procedure: the statement text is the procedure's name, and O sends
  /// CALL name(...) with the parameters in the order they were added: a value as a literal
  /// (text quoted and escaped, numbers and X'..' binary literals as given, anything else quoted, NULL for none), an output
  /// parameter or user variable as @name.
  /// </summary>
  internal sealed class StoredProcedureCommand : QueryCommand {
    public override void O(MariaDBResultSet reader) {
      string procedure = sql;
      StringBuilder call = new StringBuilder("CALL ").Append(procedure).Append("(");
      bool first = true;
      for (int k = 0; k < dhd.AI(); k++) {
        RoutineParameter parameter = dhd.EF(k);
        if (!first) call.Append(", ");
        first = false;
        if (parameter.e() == System.Data.ParameterDirection.Output) call.Append("@").Append(parameter.J());
        else call.Append(Literal(parameter.G(), parameter.Type));
      }
      for (int k = 0; k < userVariables.AI(); k++) {
        if (!first) call.Append(", ");
        first = false;
        call.Append("@").Append(userVariables.EF(k));
      }
      call.Append(")");
      sql = call.ToString();
      try {
        base.O(reader);
      } finally {
        sql = procedure;
      }
    }

    internal static string Literal(string value, int type) {
      if (value == null) return "NULL";
      switch (type) {
        case 1: case 2: case 3: case 8:
          decimal number;
          if (decimal.TryParse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out number)) return value;
          break;
        case 252:
          if (System.Text.RegularExpressions.Regex.IsMatch(value, "^X'[0-9A-Fa-f]*'$")) return value;
          break;
        case 16:
          return Wr.Og(value, false) ? "1" : "0";
      }
      return "'" + value.Replace("\\", "\\\\").Replace("'", "''") + "'";
    }
  }
}
