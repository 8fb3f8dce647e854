using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace AnalyticsConnector {
  /// <summary>
  /// A record of named values (names in any case, kept in the order they were set; a name may hold several values);
  /// p gives its values at this time.
  /// </summary>
  internal class NamedValueRecord {
    protected Dictionary<string, List<string>> values = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
    protected List<string> names = new List<string>();

    public RecordValues p() {
      RecordValues copy = new RecordValues();
      foreach (KeyValuePair<string, List<string>> pair in values) {
        copy.Put(pair.Key, new List<string>(pair.Value));
      }
      return copy;
    }
  }

  /// <summary>
  /// The record the operations read and write: mP reads a name's (first) value, Em sets it, mw counts its values, EJ
  /// reads one, bm sets one, mG lists the names that match a pattern (* is any text), mR takes them out. A record
  /// read from a response also answers the names of the operation's inputs (its parent) that it does not hold.
  /// </summary>
  internal class JsonRecord : NamedValueRecord {
    private JsonRecord parent;
    private bool appendValues;

    public JsonRecord() {
    }

    public JsonRecord(JsonRecord parent) {
      this.parent = parent;
    }

    public string mP(string name) {
      List<string> list;
      if (name != null && values.TryGetValue(name, out list)) {
        return list.Count > 0 ? list[0] : null;
      }
      return parent == null ? null : parent.mP(name);
    }

    /// <summary>Sets the name to one value (null takes the name out); after mH(true) a value is added instead.</summary>
    public void Em(string name, string value) {
      if (value == null) {
        Remove(name);
      } else if (appendValues && values.ContainsKey(name)) {
        values[name].Add(value);
      } else {
        Put(name, new List<string> { value });
      }
    }

    /// <summary>Whether Em adds a value to a name that has some.</summary>
    public void mH(bool append) {
      appendValues = append;
    }

    public int mw(string name) {
      List<string> list;
      if (name != null && values.TryGetValue(name, out list)) {
        return list.Count;
      }
      return parent == null ? 0 : parent.mw(name);
    }

    public string EJ(string name, int index) {
      List<string> list;
      if (name != null && values.TryGetValue(name, out list)) {
        return index < list.Count ? list[index] : null;
      }
      return parent == null ? null : parent.EJ(name, index);
    }

    /// <summary>Sets the value at index (the values before it stay, missing ones are empty).</summary>
    public void bm(string name, string value, int index) {
      List<string> list;
      if (!values.TryGetValue(name, out list)) {
        list = new List<string>();
        Put(name, list);
      }
      while (list.Count <= index) {
        list.Add("");
      }
      list[index] = value;
    }

    /// <summary>Adds a value to the name.</summary>
    public void Add(string name, string value) {
      List<string> list;
      if (!values.TryGetValue(name, out list)) {
        list = new List<string>();
        Put(name, list);
      }
      list.Add(value);
    }

    public string[] mG(string pattern) {
      List<string> matched = new List<string>();
      foreach (string name in names) {
        if (WildcardMatcher.M(name, pattern)) {
          matched.Add(name);
        }
      }
      return matched.ToArray();
    }

    public void mR(string pattern) {
      foreach (string name in mG(pattern)) {
        Remove(name);
      }
    }

    /// <summary>Takes every value of source (its own names), replacing the ones this record has.</summary>
    public void mT(JsonRecord source) {
      CopyFrom(source, true);
    }

    /// <summary>The record's values become the first of rows' (none: the record is emptied).</summary>
    public void mz(DefaultOptions rows) {
      Clear();
      if (rows.Count() > 0) {
        foreach (KeyValuePair<string, List<string>> pair in rows.K(0)) {
          foreach (string value in pair.Value) {
            Add(pair.Key, value);
          }
        }
      }
    }

    /// <summary>The record's values become the map's (each value's text).</summary>
    public void mA(JsonFieldMap fields) {
      Clear();
      foreach (string name in fields.Names()) {
        Em(name, Convert.ToString(fields.p(name), CultureInfo.InvariantCulture));
      }
    }

    public void CopyFrom(JsonRecord source, bool overwrite) {
      foreach (string name in source.names) {
        if (overwrite || !values.ContainsKey(name)) {
          Put(name, new List<string>(source.values[name]));
        }
      }
    }

    public string[] Names() {
      return names.ToArray();
    }

    /// <summary>The record no longer answers its parent's names (a row pushed holds only its own values).</summary>
    public void Detach() {
      parent = null;
    }

    private void Put(string name, List<string> list) {
      if (!values.ContainsKey(name)) {
        names.Add(name);
      }
      values[name] = list;
    }

    private void Remove(string name) {
      if (values.Remove(name)) {
        names.RemoveAll(n => string.Equals(n, name, StringComparison.OrdinalIgnoreCase));
      }
    }

    private void Clear() {
      values.Clear();
      names.Clear();
    }
  }

  /// <summary>
  /// Reads a JSON response into records. Its record paths (H) name the parts of the document that become records
  /// ("/json/items/": one record per item of the array; an array of values gives one record holding them as "_"; a
  /// value gives one record with it as "_"); nested names are joined with "_" (metricValues_value). Its fields (H, n)
  /// copy the value at a path into every record under a name (empty when the response has none). The text received
  /// (W) is read when the response ends (C); the records come in the order of the document, each becomes the
  /// context's current item and is handed to the listener; with d(true) it also holds "json:repeatelementname", the
  /// last name of its path.
  /// </summary>
  internal class JsonResponseReader {
    private readonly IExecutionContext context;
    private ResponseListener listener;
    private readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
    private readonly List<string> paths = new List<string>();
    private readonly ObjectList<JsonRecord> records = new ObjectList<JsonRecord>();
    private bool elementNames;
    private bool trimValues;
    private bool keepNulls;
    private string contentType;
    private string text;
    private bool read;

    public JsonResponseReader(IExecutionContext context) {
      this.context = context;
    }

    public void K(ResponseListener listener) {
      this.listener = listener;
    }

    /// <summary>Whether values are trimmed of spaces.</summary>
    public void y(bool trim) {
      trimValues = trim;
    }

    /// <summary>Whether records hold the last name of their path ("json:repeatelementname").</summary>
    public void d(bool names) {
      elementNames = names;
    }

    /// <summary>Whether JSON null values are kept (as empty values).</summary>
    public void g(bool keep) {
      keepNulls = keep;
    }

    /// <summary>Sets the fields and the record paths (replace: instead of the ones set before).</summary>
    public void H(JsonFieldMap fieldMap, ObjectList<string> recordPaths, bool replace) {
      if (replace) {
        fields.Clear();
        paths.Clear();
      }
      n(fieldMap);
      paths.AddRange(recordPaths);
    }

    /// <summary>Adds fields.</summary>
    public void n(JsonFieldMap fieldMap) {
      foreach (string path in fieldMap.Names()) {
        fields.Add(new KeyValuePair<string, string>(path, Convert.ToString(fieldMap.p(path))));
      }
    }

    /// <summary>Reads a whole response now with these fields and this one record path.</summary>
    public void n(string response, JsonFieldMap fieldMap, string path, bool replace) {
      H(fieldMap, new ObjectList<string> { path }, replace);
      Read(response);
    }

    /// <summary>The response's content type.</summary>
    public void h(string type) {
      contentType = type;
    }

    /// <summary>Reads a whole response with the record paths set and path.</summary>
    public void h(string response, string path) {
      if (!paths.Contains(path)) {
        paths.Add(path);
      }
      Read(response);
    }

    /// <summary>The response text received so far.</summary>
    public void W(string response) {
      text = response;
    }

    /// <summary>The end of the response: what was received is read now (its records go to the listener).</summary>
    public void C() {
      if (!read && !ConnectionStringParser2.fS(text)) {
        Read(text);
      }
    }

    /// <summary>The records read.</summary>
    public ObjectList<JsonRecord> g() {
      return records;
    }

    internal static JToken Parse(string response) {
      using (JsonTextReader reader = new JsonTextReader(new StringReader(response))) {
        reader.DateParseHandling = DateParseHandling.None;
        reader.FloatParseHandling = FloatParseHandling.Decimal;
        JToken token = JToken.ReadFrom(reader);
        while (reader.Read()) {
          if (reader.TokenType != JsonToken.Comment) {
            throw new JsonReaderException("More than one JSON document.");
          }
        }
        return token;
      }
    }

    private void Read(string response) {
      read = true;
      if (ConnectionStringParser2.fS(response)) {
        return;
      }
      JToken root;
      try {
        root = Parse(response);
      } catch (JsonException ex) {
        throw new ApiException("500", "The response" + (contentType == null ? "" : " (" + contentType + ")") + " is not valid JSON: " + ex.Message);
      }
      // the records come in the order of the document
      ObjectList<JsonRecord> batch = new ObjectList<JsonRecord>();
      List<string[]> recordSteps = new List<string[]>();
      foreach (string path in paths) {
        recordSteps.Add(Steps(path));
      }
      Visit(root, root, new List<string>(), true, recordSteps, batch);
      foreach (JsonRecord record in batch) {
        records.Add(record);
        if (listener != null) {
          context.SetItem(record);
          listener.HandleError(context);
        }
      }
      if (listener != null) {
        listener.OnRowsLoaded(batch);
      }
    }

    /// <summary>Makes the records of node and of the nodes in it whose path is a record path.</summary>
    private void Visit(JToken root, JToken node, List<string> steps, bool match, List<string[]> recordSteps, ObjectList<JsonRecord> batch) {
      if (match && recordSteps.Exists(path => SamePath(path, steps))) {
        string element = steps.Count > 0 ? steps[steps.Count - 1] : "json";
        foreach (JsonRecord record in RecordsOf(node)) {
          if (elementNames) {
            record.Em("json:repeatelementname", element);
          }
          foreach (KeyValuePair<string, string> field in fields) {
            // a field the response lacks is empty (not the operation's input of that name)
            List<JToken> found = Select(root, Steps(field.Key));
            if (found.Count == 0) {
              record.Em(field.Value, "");
            }
            foreach (JToken value in found) {
              AddValues(record, field.Value, value);
            }
          }
          batch.Add(record);
        }
      }
      if (node is JObject) {
        foreach (JProperty property in ((JObject)node).Properties()) {
          List<string> inner = new List<string>(steps);
          inner.Add(property.Name);
          Visit(root, property.Value, inner, true, recordSteps, batch);
        }
      } else if (node is JArray) {
        foreach (JToken item in (JArray)node) {
          Visit(root, item, steps, false, recordSteps, batch);
        }
      }
    }

    private static bool SamePath(string[] path, List<string> steps) {
      if (path.Length != steps.Count) {
        return false;
      }
      for (int i = 0; i < path.Length; i++) {
        if (!string.Equals(path[i], steps[i], StringComparison.OrdinalIgnoreCase)) {
          return false;
        }
      }
      return true;
    }

    /// <summary>A path's names after "json" (empty names left out).</summary>
    private static string[] Steps(string path) {
      List<string> steps = new List<string>();
      foreach (string step in path.Split('/')) {
        if (step.Length > 0) {
          steps.Add(step);
        }
      }
      if (steps.Count > 0 && steps[0] == "json") {
        steps.RemoveAt(0);
      }
      return steps.ToArray();
    }

    /// <summary>The nodes at a path; arrays on the way are walked item by item.</summary>
    private static List<JToken> Select(JToken root, string[] steps) {
      List<JToken> nodes = new List<JToken> { root };
      foreach (string step in steps) {
        List<JToken> next = new List<JToken>();
        foreach (JToken node in nodes) {
          foreach (JToken item in node is JArray ? (IEnumerable<JToken>)node : new[] { node }) {
            JObject obj = item as JObject;
            JToken child = obj == null ? null : obj.GetValue(step, StringComparison.OrdinalIgnoreCase);
            if (child != null && child.Type != JTokenType.Null) {
              next.Add(child);
            }
          }
        }
        nodes = next;
      }
      return nodes;
    }

    private IEnumerable<JsonRecord> RecordsOf(JToken node) {
      List<JsonRecord> result = new List<JsonRecord>();
      JArray array = node as JArray;
      if (array == null) {
        JsonRecord record = NewRecord();
        if (node is JObject) {
          Flatten(record, "", (JObject)node);
        } else {
          AddValues(record, "_", node);
        }
        result.Add(record);
      } else if (array.Count > 0 && array[0] is JValue) {
        JsonRecord record = NewRecord();
        AddValues(record, "_", array);
        result.Add(record);
      } else {
        foreach (JToken item in array) {
          JsonRecord record = NewRecord();
          if (item is JObject) {
            Flatten(record, "", (JObject)item);
          } else {
            AddValues(record, "_", item);
          }
          result.Add(record);
        }
      }
      return result;
    }

    private JsonRecord NewRecord() {
      return new JsonRecord(context.mm());
    }

    private void Flatten(JsonRecord record, string prefix, JObject obj) {
      foreach (JProperty property in obj.Properties()) {
        string name = prefix + property.Name;
        JToken value = property.Value;
        if (value is JObject) {
          Flatten(record, name + "_", (JObject)value);
        } else if (value is JArray && ((JArray)value).Count > 0 && ((JArray)value)[0] is JObject) {
          foreach (JToken item in (JArray)value) {
            if (item is JObject) {
              Flatten(record, name + "_", (JObject)item);
            }
          }
        } else {
          AddValues(record, name, value);
        }
      }
    }

    private void AddValues(JsonRecord record, string name, JToken token) {
      if (token is JArray) {
        foreach (JToken item in (JArray)token) {
          AddValues(record, name, item);
        }
        return;
      }
      if (token is JObject) {
        record.Add(name, token.ToString(Formatting.None));
        return;
      }
      if (token == null || token.Type == JTokenType.Null) {
        if (keepNulls) {
          record.Add(name, "");
        }
        return;
      }
      string value = ValueText((JValue)token);
      record.Add(name, trimValues ? value.Trim() : value);
    }

    internal static string ValueText(JValue value) {
      if (value.Type == JTokenType.Boolean) {
        return (bool)value.Value ? "true" : "false";
      }
      return Convert.ToString(value.Value, CultureInfo.InvariantCulture);
    }
  }

  /// <summary>
  /// Reads a JSON response for an IResultSink: the document at its path becomes one record (nested names joined with
  /// "."), the context's current item, handed to the sink.
  /// </summary>
  internal class ResponseProcessor {
    private readonly IExecutionContext context;
    private IResultSink sink;
    private string root = "/json";

    public ResponseProcessor(IExecutionContext context) {
      this.context = context;
    }

    public void n(string path) {
      root = path;
    }

    public void a(IResultSink sink) {
      this.sink = sink;
    }

    public void F(string response, string path) {
      JToken token = JsonResponseReader.Parse(response);
      foreach (string step in (path ?? root).Split('/')) {
        if (step.Length > 0 && step != "json" && token is JObject) {
          token = ((JObject)token).GetValue(step, StringComparison.OrdinalIgnoreCase);
        }
      }
      JsonRecord record = new JsonRecord(context.mm());
      if (token != null) {
        Flatten(record, "", token);
      }
      context.SetItem(record);
      sink.MapResponseFields(context);
    }

    private static void Flatten(JsonRecord record, string name, JToken token) {
      if (token is JObject) {
        foreach (JProperty property in ((JObject)token).Properties()) {
          Flatten(record, name.Length == 0 ? property.Name : name + "." + property.Name, property.Value);
        }
      } else if (token is JArray) {
        foreach (JToken item in (JArray)token) {
          Flatten(record, name, item);
        }
      } else if (token.Type != JTokenType.Null) {
        record.Add(name, JsonResponseReader.ValueText((JValue)token));
      }
    }
  }

  /// <summary>Collects a response's bytes (M) and gives them as text (d, UTF-8).</summary>
  internal class ResponseBuffer {
    private readonly MemoryStream data = new MemoryStream();

    public void M(byte[] bytes) {
      data.Write(bytes, 0, bytes.Length);
    }

    public string d() {
      return Encoding.UTF8.GetString(data.ToArray());
    }
  }

  /// <summary>The kinds of value a JSON request body takes (DateRangeDefaults).</summary>
  internal enum DefaultRange {
    Text = 0,
    Boolean = 1
  }

  /// <summary>The value kinds of JsonParameterBuilder.H: ahz a text, aib a boolean.</summary>
  internal static class DateRangeDefaults<T> {
    public const int ahz = (int)DefaultRange.Text;
    public const int aib = (int)DefaultRange.Boolean;
  }

  /// <summary>
  /// Builds a JSON request body from values set at paths ("/json/reportRequests[0]/metrics[1]/expression"; a name
  /// with [i] is an array's item i); ToString gives the document.
  /// </summary>
  internal class JsonParameterBuilder {
    private static readonly Regex Step = new Regex("^(?<name>[^\\[]+)(\\[(?<index>[0-9]+)\\])?$");
    private readonly JObject root = new JObject();

    public void H(string path, string value, int valueType) {
      List<string> steps = new List<string>();
      foreach (string step in path.Split('/')) {
        if (step.Length > 0) {
          steps.Add(step);
        }
      }
      if (steps.Count > 0 && steps[0] == "json") {
        steps.RemoveAt(0);
      }
      JToken node = root;
      for (int i = 0; i < steps.Count; i++) {
        Match match = Step.Match(steps[i]);
        if (!match.Success) {
          throw new ApiException("500", "The JSON path '" + path + "' is not valid.");
        }
        string name = match.Groups["name"].Value;
        bool last = i == steps.Count - 1;
        JObject parent = (JObject)node;
        if (match.Groups["index"].Success) {
          int index = int.Parse(match.Groups["index"].Value, CultureInfo.InvariantCulture);
          JArray array = parent[name] as JArray;
          if (array == null) {
            array = new JArray();
            parent[name] = array;
          }
          while (array.Count <= index) {
            array.Add(last ? (JToken)JValue.CreateNull() : new JObject());
          }
          if (last) {
            array[index] = Value(value, valueType);
          }
          node = array[index];
        } else if (last) {
          parent[name] = Value(value, valueType);
        } else {
          if (!(parent[name] is JObject)) {
            parent[name] = new JObject();
          }
          node = parent[name];
        }
      }
    }

    private static JToken Value(string value, int valueType) {
      if (valueType == DateRangeDefaults<DefaultRange>.aib) {
        return new JValue(ConnectionStringParser2.Z(value, false));
      }
      return new JValue(value);
    }

    public override string ToString() {
      return root.ToString(Formatting.None);
    }
  }
}
