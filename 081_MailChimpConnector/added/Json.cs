using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MailChimpConnector {
  /// <summary>The kinds a JSON value is written as (JsonFields gives their numbers).</summary>
  internal enum JsonValueKind {
    String = 1,
    Number = 2,
    Boolean = 3,
    /// <summary>The value is JSON text, written as it is.</summary>
    Json = 4,
    /// <summary>JSON text when the value parses as JSON, else a string.</summary>
    Auto = 5
  }

  internal static class JsonFields<T> {
    public const int L = (int)JsonValueKind.String;
    public const int U = (int)JsonValueKind.Number;
    public const int ajl = (int)JsonValueKind.Boolean;
    public const int ajj = (int)JsonValueKind.Json;
    public const int ajk = (int)JsonValueKind.Auto;
  }

  /// <summary>
  /// Paths into a JSON document as the part writes them: "/json/lists/stats/member_count" (the leading "json" is the
  /// document; '/' or '.' between names; "name[2]" an array item; "*" the first item).
  /// </summary>
  internal static class JsonPath {
    private static readonly Regex Step = new Regex(@"^(.*?)\[(\d+)\]$");

    public static JToken Parse(string text) {
      if (StringUtil.oN(text)) {
        return null;
      }
      using (JsonTextReader reader = new JsonTextReader(new StringReader(text)) { DateParseHandling = DateParseHandling.None }) {
        try {
          return JToken.ReadFrom(reader);
        } catch (JsonException) {
          return null;
        }
      }
    }

    public static List<string> Segments(string path) {
      List<string> segments = new List<string>(path.Split(new[] { '/', '.' }, System.StringSplitOptions.RemoveEmptyEntries));
      if (segments.Count > 0 && segments[0] == "json") {
        segments.RemoveAt(0);
      }
      return segments;
    }

    public static JToken Select(JToken node, string path) {
      return Select(node, Segments(path), 0);
    }

    public static JToken Select(JToken node, List<string> segments, int from) {
      for (int i = from; i < segments.Count && node != null; i++) {
        Match indexed = Step.Match(segments[i]);
        string name = indexed.Success ? indexed.Groups[1].Value : segments[i];
        if (name == "*") {
          node = node.First;
        } else {
          JObject obj = node as JObject;
          node = obj == null ? null : obj.GetValue(name, System.StringComparison.OrdinalIgnoreCase);
        }
        if (indexed.Success && node != null) {
          JArray array = node as JArray;
          int index = int.Parse(indexed.Groups[2].Value);
          node = array != null && index < array.Count ? array[index] : null;
        }
      }
      return node;
    }

    /// <summary>A value as text: null for JSON null, "true"/"false", numbers invariant, objects and arrays as JSON.</summary>
    public static string Text(JToken value) {
      if (value == null || value.Type == JTokenType.Null) {
        return null;
      }
      if (value.Type == JTokenType.Boolean) {
        return (bool)value ? "true" : "false";
      }
      JValue scalar = value as JValue;
      return scalar != null ? System.Convert.ToString(scalar.Value, CultureInfo.InvariantCulture) : value.ToString(Formatting.None);
    }
  }

  /// <summary>Builds a JSON document value by value (t), each at its path; ToString() is the document.</summary>
  internal class JsonBuilder {
    private readonly JObject root = new JObject();

    public void t(string path, string value, int kind) {
      List<string> segments = JsonPath.Segments(path);
      JToken node = root;
      for (int i = 0; i < segments.Count; i++) {
        bool last = i == segments.Count - 1;
        Match indexed = Regex.Match(segments[i], @"^(.*?)\[(\d+)\]$");
        string name = indexed.Success ? indexed.Groups[1].Value : segments[i];
        JObject obj = (JObject)node;
        if (!indexed.Success) {
          if (last) {
            obj[name] = Value(value, kind);
          } else {
            node = obj[name] as JObject ?? (JObject)(obj[name] = new JObject());
          }
          continue;
        }
        JArray array = obj[name] as JArray ?? (JArray)(obj[name] = new JArray());
        int index = int.Parse(indexed.Groups[2].Value);
        while (array.Count <= index) {
          array.Add(last ? JValue.CreateNull() : new JObject());
        }
        if (last) {
          array[index] = Value(value, kind);
        }
        node = array[index];
      }
    }

    private static JToken Value(string value, int kind) {
      double number;
      if (value == null) {
        return JValue.CreateNull();
      }
      switch ((JsonValueKind)kind) {
        case JsonValueKind.Number:
          return double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number) ? JToken.Parse(value) : new JValue(value);
        case JsonValueKind.Boolean:
          return new JValue(StringUtil.YY(value, false));
        case JsonValueKind.Json:
        case JsonValueKind.Auto:
          return JsonPath.Parse(value) ?? new JValue(value);
        default:
          return new JValue(value);
      }
    }

    public override string ToString() {
      return root.ToString(Formatting.None);
    }
  }

  /// <summary>
  /// Reads a JSON document (h) and one value of it: e tells whether a path holds a value, G goes to it, d() is its
  /// text (as JSON, strings in quotes, when raw).
  /// </summary>
  internal class p {
    private bool raw;
    private JToken document;
    private JToken current;

    internal bool Raw {
      set { raw = value; }
    }

    public void h(string text) {
      document = JsonPath.Parse(text);
      current = document;
    }

    public bool e(string path) {
      return JsonPath.Select(document, path) != null;
    }

    public void G(string path) {
      current = JsonPath.Select(document, path);
    }

    public string d() {
      return raw ? current.ToString(Formatting.None) : JsonPath.Text(current);
    }
  }

  internal static class pExtensions {
    /// <summary>With raw, d() gives the value as JSON (a method of p that C# cannot declare inside p).</summary>
    public static void p(this p reader, bool raw) {
      reader.Raw = raw;
    }
  }

  /// <summary>
  /// Turns a JSON answer into rows: each item at a repeating path (an array's items, or the object there) is a row,
  /// with a value per column path (S: per aggregate path, the JSON text there). Under a sub-repeating path (m) an
  /// item gives a row per item of that array. The rows are pushed through the context (t(false)) or kept for u().
  /// h fetches the rows from an address, posting the body I.
  /// </summary>
  internal class JsonRowReader {
    private readonly ExecutionContext context;
    private string body;
    private bool keep = true;
    private ColumnValueMap aggregates = new ColumnValueMap();
    private UniqueList<string> subRepeats = new UniqueList<string>();
    private readonly UniqueList<RequestParameters> rows = new UniqueList<RequestParameters>();

    public JsonRowReader(ExecutionContext context) {
      this.context = context;
    }

    public void I(string body) {
      this.body = body;
    }

    public void t(bool keep) {
      this.keep = keep;
    }

    public void S(ColumnValueMap aggregates) {
      this.aggregates = aggregates;
    }

    public void m(UniqueList<string> subRepeats) {
      this.subRepeats = subRepeats;
    }

    public UniqueList<RequestParameters> u() {
      return rows;
    }

    /// <summary>Reads the rows of text; with raw, column values are their JSON text too.</summary>
    public void d(string text, ColumnValueMap columns, UniqueList<string> repeats, bool raw) {
      JToken document = JsonPath.Parse(text);
      if (document == null) {
        throw new MailChimpException("MailChimp Error", "The answer of the service is not JSON.");
      }
      foreach (string repeat in repeats) {
        List<string> prefix = JsonPath.Segments(repeat);
        JToken node = JsonPath.Select(document, prefix, 0);
        IEnumerable<JToken> items = node is JArray ? node.Children() : node == null ? new JToken[0] : new[] { node };
        foreach (JToken item in items) {
          Rows(document, item, prefix, columns, raw);
        }
      }
    }

    private void Rows(JToken document, JToken item, List<string> prefix, ColumnValueMap columns, bool raw) {
      List<string> sub = null;
      foreach (string path in subRepeats) {
        List<string> segments = JsonPath.Segments(path);
        if (StartsWith(segments, prefix)) {
          sub = segments;
        }
      }
      JArray subItems = sub == null ? null : JsonPath.Select(item, sub, prefix.Count) as JArray;
      if (subItems == null || subItems.Count == 0) {
        Push(Row(document, item, null, prefix, sub, columns, raw));
        return;
      }
      foreach (JToken subItem in subItems) {
        Push(Row(document, item, subItem, prefix, sub, columns, raw));
      }
    }

    private RequestParameters Row(JToken document, JToken item, JToken subItem, List<string> prefix, List<string> sub, ColumnValueMap columns, bool raw) {
      RequestParameters row = new RequestParameters();
      foreach (KeyValuePair<string, object> column in columns) {
        row.og((string)column.Value, raw ? Json(Value(document, item, subItem, prefix, sub, column.Key)) : JsonPath.Text(Value(document, item, subItem, prefix, sub, column.Key)));
      }
      foreach (KeyValuePair<string, object> aggregate in aggregates) {
        row.og((string)aggregate.Value, Json(Value(document, item, subItem, prefix, sub, aggregate.Key)));
      }
      return row;
    }

    /// <summary>The value at path: under the sub-repeating path from the sub item, under the repeating path from the item.</summary>
    private static JToken Value(JToken document, JToken item, JToken subItem, List<string> prefix, List<string> sub, string path) {
      List<string> segments = JsonPath.Segments(path);
      if (sub != null && StartsWith(segments, sub)) {
        return subItem == null ? null : JsonPath.Select(subItem, segments, sub.Count);
      }
      return StartsWith(segments, prefix) ? JsonPath.Select(item, segments, prefix.Count) : JsonPath.Select(document, segments, 0);
    }

    private static string Json(JToken value) {
      return value == null ? null : value.ToString(Formatting.None);
    }

    private static bool StartsWith(List<string> segments, List<string> prefix) {
      if (segments.Count < prefix.Count) {
        return false;
      }
      for (int i = 0; i < prefix.Count; i++) {
        if (!string.Equals(segments[i], prefix[i], System.StringComparison.OrdinalIgnoreCase)) {
          return false;
        }
      }
      return true;
    }

    private void Push(RequestParameters row) {
      if (keep) {
        rows.Add(row);
        return;
      }
      foreach (string name in row.gY("*")) {
        context.nM(name, row.gg(name));
      }
      context.gu();
    }

    /// <summary>Posts the body to url and reads every value of each item at the repeating path, the answer of an error status too.</summary>
    public void h(string url, string repeat) {
      HttpRequestSettings settings = new HttpRequestSettings(context.gg());
      settings.Wd(url);
      HttpExchange request = new HttpExchange(settings);
      request.x(body);
      HttpRequestSender client = new HttpRequestSender();
      string text;
      try {
        text = client.a(request, "POST");
      } catch (MailChimpException) {
        text = client.h();
      } finally {
        request.Y();
      }
      ColumnValueMap columns = new ColumnValueMap();
      JObject item = JsonPath.Select(JsonPath.Parse(text), repeat) as JObject;
      if (item != null) {
        foreach (JProperty property in item.Properties()) {
          columns.e(repeat + "/" + property.Name, property.Name);
        }
        UniqueList<string> repeats = new UniqueList<string>();
        repeats.Add(repeat);
        d(text, columns, repeats, false);
      }
    }
  }
}
