using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using EvdeFen.Sql;

namespace FacebookConnector {
  /// <summary>
  /// An item of named attributes (names match in any case; an attribute may hold several values): the inputs of an
  /// operation and the rows it writes. fg reads the first value, Vf sets one value (a name ending in '#' adds one to
  /// the name without it), VR adds one, Jf sets the i-th, fU removes, fW() lists the names in the order they were set.
  /// </summary>
  internal class DataRow {
    private readonly Dictionary<string, List<string>> values = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
    private readonly List<string> names = new List<string>();

    public string fg(string name) {
      List<string> list;
      return name != null && values.TryGetValue(name, out list) && list.Count > 0 ? list[0] : null;
    }

    public void Vf(string name, string value) {
      if (name.EndsWith("#")) {
        VR(name.Substring(0, name.Length - 1), value);
        return;
      }
      if (!values.ContainsKey(name)) {
        names.Add(name);
      }
      values[name] = new List<string> { value };
    }

    public void VR(string name, string value) {
      if (!values.ContainsKey(name)) {
        Vf(name, value);
      } else {
        values[name].Add(value);
      }
    }

    public void Jf(string name, string value, int index) {
      if (!values.ContainsKey(name)) {
        Vf(name, null);
      }
      List<string> list = values[name];
      while (list.Count <= index) {
        list.Add(null);
      }
      list[index] = value;
    }

    public void fU(string name) {
      if (values.Remove(name)) {
        names.RemoveAll(n => string.Equals(n, name, StringComparison.OrdinalIgnoreCase));
      }
    }

    public string[] fW() {
      return names.ToArray();
    }

    /// <summary>How many values the attribute holds.</summary>
    internal int Count(string name) {
      List<string> list;
      return values.TryGetValue(name, out list) ? list.Count : 0;
    }

    /// <summary>The index-th value (0-based) or null.</summary>
    internal string Value(string name, int index) {
      List<string> list;
      return values.TryGetValue(name, out list) && index >= 0 && index < list.Count ? list[index] : null;
    }

    /// <summary>Copies every attribute of source; an attribute this item has is kept unless overwrite.</summary>
    internal void CopyFrom(DataRow source, bool overwrite) {
      foreach (string name in source.names) {
        if (overwrite || !values.ContainsKey(name)) {
          if (!values.ContainsKey(name)) {
            names.Add(name);
          }
          values[name] = new List<string>(source.values[name]);
        }
      }
    }
  }

  /// <summary>
  /// A row read from a response: v reads the first value, C(name, n) the n-th (1-based), T counts the values, VQ sets,
  /// p(pattern) lists the names that match ("*" any text), F() is the row itself, C(record) copies a record in.
  /// </summary>
  internal class ResultRecord : DataRow {
    public string v(string name) {
      return fg(name);
    }

    public string C(string name, int position) {
      return Value(name, position - 1);
    }

    public int T(string name) {
      return Count(name);
    }

    public void VQ(string name, string value) {
      Vf(name, value);
    }

    public ArrayCursor p(string pattern) {
      Regex match = new Regex("^" + Regex.Escape(pattern).Replace("\\*", ".*") + "$", RegexOptions.IgnoreCase);
      ArrayCursor result = new ArrayCursor();
      foreach (string name in fW()) {
        if (match.IsMatch(name)) {
          result.Add(name);
        }
      }
      return result;
    }

    public ResultRecord F() {
      return this;
    }

    public void C(ResultRecord record) {
      CopyFrom(record, true);
    }
  }

  /// <summary>The row an operation writes; fZ() reads it as a record.</summary>
  internal class RowAdapter : ResultRecord {
    public ResultRecord fZ() {
      return this;
    }
  }

  /// <summary>
  /// Where an operation runs: its inputs (fJ, fc, BP, ff), the objects the caller hands it (ft: "connection", "query",
  /// "parameters"), and its output: Bl sets an attribute of the row being written (fR), fg() pushes it. BA runs another
  /// operation whose rows this context pushes, BU returns them; fl() is a new, empty item.
  /// </summary>
  internal class SelectRequest {
    private readonly DataRow input;
    private readonly Dictionary<string, object> objects;
    private readonly Action<DataRow> sink;
    private RowAdapter item = new RowAdapter();

    public SelectRequest(DataRow input, Dictionary<string, object> objects, Action<DataRow> sink) {
      this.input = input;
      this.objects = objects;
      this.sink = sink;
    }

    public string fJ(string name) {
      return input.fg(name);
    }

    public int fc(string name) {
      return input.Count(name);
    }

    public string BP(string name, int index) {
      return input.Value(name, index);
    }

    public DataRow ff() {
      return input;
    }

    public DataRow fl() {
      return new DataRow();
    }

    public object ft(string name) {
      object value;
      return objects.TryGetValue(name, out value) ? value : null;
    }

    public void Bl(string name, string value) {
      item.Vf(name, value);
    }

    public DataRow fR() {
      return item;
    }

    public void fg() {
      RowAdapter row = item;
      item = new RowAdapter();
      sink(row);
    }

    public void BA(IQueryRequest request, DataRow parameters) {
      request.Yh(new ConnectionAccess(parameters, objects, sink));
    }

    public DataRow[] BU(IQueryRequest request, DataRow parameters) {
      List<DataRow> rows = new List<DataRow>();
      request.Yh(new ConnectionAccess(parameters, objects, rows.Add));
      return rows.ToArray();
    }
  }

  /// <summary>
  /// The context as the connector bases use it: hW runs an operation and hands each row it writes to the pager, as
  /// the row this context is writing (the pager may add to it and push it).
  /// </summary>
  internal class ConnectionAccess : SelectRequest {
    public ConnectionAccess(DataRow input, Dictionary<string, object> objects, Action<DataRow> sink) : base(input, objects, sink) {
    }

    public void hW(IQueryRequest request, DataRow parameters, IResultPager pager, DataRow unused) {
      Dictionary<string, object> objects = new Dictionary<string, object>();
      foreach (string name in new[] { "connection", "query", "parameters" }) {
        objects[name] = ft(name);
      }
      request.Yh(new ConnectionAccess(parameters, objects, row => pager.Yp(row)));
    }
  }

  /// <summary>An operation the provider runs in a context.</summary>
  internal interface IQueryRequest {
    void Yh(SelectRequest request);
  }

  /// <summary>Takes the rows an operation writes when the caller runs it through ConnectionAccess.hW.</summary>
  internal interface IResultPager {
    void Yp(DataRow row);
  }

  /// <summary>Takes each row a response reader (AsyncRequest) fills in the request's output.</summary>
  internal interface IResponseListener {
    void AddResult(SelectRequest request);
  }
}
