using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using EvdeFen.Sql;

namespace MailChimpConnector {
  /// <summary>An operation the provider runs with the inputs of a context.</summary>
  internal interface IRequest {
    void Execute(ExecutionContext context);
  }

  /// <summary>Takes the rows an operation pushes when the caller runs it through ExecutionContext.Ro.</summary>
  internal interface IResponseHandler {
    void HandleRow(RequestParameters row);
  }

  /// <summary>
  /// An item of named attributes (names match in any case; an attribute may hold several values): the inputs of an
  /// operation and the rows it pushes.
  /// </summary>
  internal class RequestParameters {
    private readonly Dictionary<string, List<string>> values = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
    private readonly List<string> names = new List<string>();
    /// <summary>The attributes gM took out of the output: still read by gg, no longer pushed.</summary>
    private readonly Dictionary<string, string> cleared = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

    /// <summary>Sets the attribute to one value.</summary>
    public void og(string name, string value) {
      if (!values.ContainsKey(name)) {
        names.Add(name);
      }
      values[name] = new List<string> { value };
    }

    /// <summary>Adds a value to the attribute.</summary>
    public void Add(string name, string value) {
      if (!values.ContainsKey(name)) {
        og(name, value);
      } else {
        values[name].Add(value);
      }
    }

    /// <summary>The (first) value of the attribute, or null.</summary>
    public string gg(string name) {
      List<string> list;
      string old;
      if (name != null && values.TryGetValue(name, out list)) {
        return list[0];
      }
      return name != null && cleared.TryGetValue(name, out old) ? old : null;
    }

    /// <summary>How many values the attribute holds.</summary>
    public int gJ(string name) {
      List<string> list;
      return values.TryGetValue(name, out list) ? list.Count : 0;
    }

    public string oH(string name, int index) {
      return values[name][index];
    }

    /// <summary>The names of the attributes that match pattern ("*" any text), in the order they were set.</summary>
    public string[] gY(string pattern) {
      Regex match = new Regex("^" + Regex.Escape(pattern).Replace("\\*", ".*") + "$", RegexOptions.IgnoreCase);
      return names.FindAll(n => match.IsMatch(n)).ToArray();
    }

    /// <summary>
    /// Takes the attributes that match pattern out of the item: they are no longer pushed, and a row handler that
    /// clears the output before writing its own values can still read the row it was given.
    /// </summary>
    public void gM(string pattern) {
      foreach (string name in gY(pattern)) {
        cleared[name] = values[name][0];
        values.Remove(name);
        names.Remove(name);
      }
    }

    /// <summary>Copies every attribute of source, keeping the ones this item has.</summary>
    public void gu(RequestParameters source) {
      CopyFrom(source, false);
    }

    public void CopyFrom(RequestParameters source, bool overwrite) {
      foreach (string name in source.names) {
        if (overwrite || !values.ContainsKey(name)) {
          if (values.ContainsKey(name)) {
            values.Remove(name);
          } else {
            names.Add(name);
          }
          values[name] = new List<string>(source.values[name]);
        }
      }
    }
  }

  /// <summary>
  /// Where an operation runs: its inputs (HZ, gg), the objects the caller hands it (gK: "connection", "query", and
  /// values set by nX), and its output: nM sets an attribute of the row being written (gJ), gu pushes it. Rows go to
  /// the context's sink: the caller's rows (ni), a handler (Ro) or a list (nF).
  /// </summary>
  internal class ExecutionContext {
    private readonly RequestParameters input;
    private readonly Dictionary<string, object> objects;
    private readonly Action<RequestParameters> sink;
    private RequestParameters item = new RequestParameters();

    public ExecutionContext(RequestParameters input, Dictionary<string, object> objects, Action<RequestParameters> sink) {
      this.input = input;
      this.objects = objects;
      this.sink = sink;
    }

    public string HZ(string name) {
      return input.gg(name);
    }

    public RequestParameters gg() {
      return input;
    }

    /// <summary>A new, empty item.</summary>
    public RequestParameters gM() {
      return new RequestParameters();
    }

    public object gK(string name) {
      object value;
      return objects.TryGetValue(name, out value) ? value : null;
    }

    public void nX(string name, object value) {
      objects[name] = value;
    }

    public void nM(string name, string value) {
      item.og(name, value);
    }

    public RequestParameters gJ() {
      return item;
    }

    /// <summary>Pushes the row being written and starts a new one.</summary>
    public void gu() {
      RequestParameters row = item;
      item = new RequestParameters();
      sink(row);
    }

    /// <summary>Runs the operation on input; the rows it pushes are pushed by this context.</summary>
    public void ni(IRequest request, RequestParameters parameters) {
      request.Execute(new ExecutionContext(parameters, objects, sink));
    }

    /// <summary>
    /// Runs the operation on input and hands each row it pushes to handler, as the row this context is writing:
    /// the handler may add to it and push it (gu), or keep it; after the handler this context writes a new row.
    /// </summary>
    public void Ro(IRequest request, RequestParameters parameters, IResponseHandler handler) {
      request.Execute(new ExecutionContext(parameters, objects, row => {
        item = row;
        try {
          handler.HandleRow(row);
        } finally {
          item = new RequestParameters();
        }
      }));
    }

    /// <summary>Runs the operation on input and returns the rows it pushes.</summary>
    public RequestParameters[] nF(IRequest request, RequestParameters parameters) {
      List<RequestParameters> rows = new List<RequestParameters>();
      request.Execute(new ExecutionContext(parameters, objects, rows.Add));
      return rows.ToArray();
    }
  }

  /// <summary>Values a connection keeps between its operations.</summary>
  internal class StateStore {
    private readonly Dictionary<string, object> values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

    public static void j(MailChimpConnection connection, string name, object value) {
      connection.State.values[name] = value;
    }

    public static object t(MailChimpConnection connection, string name) {
      object value;
      return connection.State.values.TryGetValue(name, out value) ? value : null;
    }

    /// <summary>The store of the context's connection.</summary>
    public static StateStore YC(ExecutionContext context) {
      return ((MailChimpConnection)context.gK("connection")).State;
    }

    public void KL(string name) {
      values.Remove(name);
    }
  }

  /// <summary>Writes messages to a log file (the LogFile connection property).</summary>
  internal class LogFileWriter {
    private readonly string path;

    private LogFileWriter(string path) {
      this.path = path;
    }

    public static LogFileWriter N(string path) {
      return new LogFileWriter(path);
    }

    public void m(int level, string message) {
      File.AppendAllText(path, DateTime.Now.ToString("s") + " [" + level + "] " + message + Environment.NewLine);
    }
  }
}
