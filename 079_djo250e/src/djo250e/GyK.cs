/*
 * Per-column options read from column extra info. ColumnOptions keeps, by column name, a
 * FilterOperatorMap parsed from "other:filter" and a ColumnValueFormatter built from
 * "other:format" and the column's data type. FilterOperatorMap answers which query parameter names
 * are tied to a given operator, and ColumnValueFormatter applies the format string to a value.
 * SelectedColumnsHelper separately writes the statement's columns, by API name, into the request
 * as a paramname#/paramvalue# pair.
 */
using System;
using EvdeFen.Sql;

namespace djo250e {
  internal class ColumnOptionBase {
  }

  internal sealed class ColumnValueFormatter : ColumnOptionBase {
    private string format;
    private int dataType;
    private yjy formatter;

    internal ColumnValueFormatter(string format, int dataType) {
      this.format = format;
      this.dataType = dataType;
      this.InitFormatter();
    }

    /// <summary>
    /// Data types 5 and 6 share yxu, and type 3 uses yxP. Any other type throws LO, so a column
    /// with other:format set and another data type fails while ColumnOptions loads it.
    /// </summary>
    private void InitFormatter() {
      switch (this.dataType) {
        case 5:
          this.formatter = new yxu();
          break;
        case 6:
          this.formatter = new yxu();
          break;
        case 3:
          this.formatter = new yxP();
          break;
        default:
          throw new LO("HttpadoUtils", "Unsupported formatter for data type number " + TextUtil.jv(this.dataType));
      }
    }

    public string Format(string value) {
      string[] args = new string[] { this.format };
      // The format string is the only argument passed to the formatter.
      string result = this.formatter.Tn(value, args);
      return result;
    }
  }

  internal sealed class FilterOperatorMap : ColumnOptionBase {
    private QxM<string, string[]> operators = new QxM<string, string[]>();

    internal FilterOperatorMap(string filter) {
      // Entries are separated by ';' and have the form name:op1,op2. An entry without ':' gets the
      // single operator "=". For example, "price:<,<=;id" gives price the operators "<" and "<=",
      // and gives id the operator "=".
      string[] entries = filter.Split(';');

      for (int index = 0; index < entries.Length; ++index) {
        string entry = entries[index];
        string[] parts = entry.Split(':');
        string[] entryOperators;
        // With more than one ':' in an entry, only the text between the first and second ':' is
        // used as the operator list.
        if (parts.Length != 1 && (parts.Length != 2 || !TextUtil.jY(parts[1]))) {
          entryOperators = parts[1].Split(',');
        } else {
          entryOperators = new string[] { "=" };
        }

        // A name may appear only once. Repeating it throws instead of merging the operator lists.
        if (this.operators.ContainsKey(parts[0])) {
          throw new LO("HttpadoUtils", "other:filter must contain a single instance of a query parameter name. If multiple operations map to that name, separate them by commas. e.g other:filter=\"param:<,<=\"");
        }

        this.operators.w(parts[0], entryOperators);
      }
    }

    public QMz<string> GetParameters(string op) {
      QMz<string> parameters = new QMz<string>();

      foreach (string parameter in this.operators.d()) {
        string[] parameterOperators = this.operators.N(parameter);

        for (int index = 0; index < parameterOperators.Length; ++index) {
          string parameterOperator = parameterOperators[index];
          // A name is added once for each of its operators that QzS.w matches against op. An
          // operator list with a repeated operator therefore adds the name more than once.
          if (QzS.w(parameterOperator, op)) {
            parameters.Add(parameter);
          }
        }
      }

      return parameters;
    }
  }

  internal sealed class SelectedColumnsHelper {
    internal static void SetSelectedColumns(NamedValues request, jLK table, SqlStatement statement) {
      // Nothing is written unless the request has a selectedcolumns setting that TextUtil.jY does
      // not accept. That value becomes the paramname# entry.
      if (!TextUtil.jY(request.po("selectedcolumns"))) {
        SqlCollection<SqlColumn> columns = statement.GetColumns();
        string selected = "";
        string paramName = request.po("selectedcolumns");
        if (paramName.Length < 1) {
          throw new LO("HttpAdoUtils", "selectedcolumns the api name of query parameter input for specifying selected columns.");
        } else {
          foreach (SqlColumn column in columns) {
            string columnName = column.GetColumnName();
            ColumnInfo info = table.g(columnName);
            string apiName;
            // When a column has other:apiname in its extra info, that value replaces its column
            // name in the list.
            if (!TextUtil.jY(info.GetExtraInfo("other:apiname"))) {
              apiName = info.GetExtraInfo("other:apiname");
            } else {
              apiName = columnName;
            }

            // Repeats are found with TextUtil.Es on the comma-delimited joined text, matching whole names.
            if (TextUtil.jY(selected)) {
              selected = selected + apiName;
            } else if (!TextUtil.Es("," + selected + ",", "," + apiName + ",", false)) {
              selected = selected + "," + apiName;
            }
          }

          request.sY("paramname#", paramName);
          request.sY("paramvalue#", selected);
        }
      }
    }
  }

  internal sealed class ColumnOptions : ColumnOptionBase {
    private QxM<string, FilterOperatorMap> filters = new QxM<string, FilterOperatorMap>();
    private QxM<string, ColumnValueFormatter> formatters = new QxM<string, ColumnValueFormatter>();

    public ColumnOptions(ColumnInfo column) {
      this.Load(column);
    }

    public void Clear() {
      this.filters.Clear();
      this.formatters.Clear();
    }

    /// <summary>
    /// Adding a column whose name already has a filter or formatter keeps the existing one. Only
    /// Clear lets a new one take its place.
    /// </summary>
    public void Add(ColumnInfo column) {
      this.Load(column);
    }

    public bool HasFilter(ColumnInfo column) {
      string columnName = column.GetColumnName();
      bool hasFilter = this.filters.ContainsKey(columnName);
      return hasFilter;
    }

    public QMz<string> GetFilterParameters(string columnName, string op) {
      if (this.filters.ContainsKey(columnName)) {
        QMz<string> parameters = this.filters.N(columnName).GetParameters(op);
        return parameters;
      } else {
        // Null, not an empty list, signals a column with no filter.
        return null;
      }
    }

    public string FormatValue(string columnName, string value) {
      if (this.formatters.ContainsKey(columnName)) {
        string formatted = this.formatters.N(columnName).Format(value);
        return formatted;
      } else {
        // Values of columns without a formatter pass through unchanged.
        return value;
      }
    }

    private void Load(ColumnInfo column) {
      this.Parse(column);
    }

    private void Parse(ColumnInfo column) {
      string columnName = column.GetColumnName();
      if (!TextUtil.jY(column.GetExtraInfo("other:filter"))) {
        string filter = column.GetExtraInfo("other:filter");
        if (!this.filters.ContainsKey(columnName)) {
          this.filters.w(columnName, new FilterOperatorMap(filter));
        }
      }

      if (!TextUtil.jY(column.GetExtraInfo("other:format"))) {
        string format = column.GetExtraInfo("other:format");
        if (!this.formatters.ContainsKey(columnName)) {
          this.formatters.w(columnName, new ColumnValueFormatter(format, column.GetDataType()));
        }
      }
    }
  }
}
