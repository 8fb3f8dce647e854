using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace FacebookConnector {
  /// <summary>
  /// Reads a JSON answer into the rows of a request. The document stands at "/json"; each element of the array (or
  /// the object) at a base path is one row: its values are named by their path below the element with '_' between the
  /// steps ("actions_action_type"), and the values of arrays below it become several values of one name; where an
  /// extra path (the base path and a path below the element, "/json/data/values") holds a non-empty array, each of its
  /// elements is a row of its own, with the element's other values and its own below the path's name
  /// ("values_end_time"). Mappings put
  /// the value at an absolute path ("/json/paging/next") under a name in every row; aggregate paths (below the base
  /// path: read in the element) put the text of the JSON there (e sets its format, "json" as it is). Each row goes to the listener (a), or is pushed.
  /// </summary>
  internal class AsyncRequest {
    /// <summary>The mode that reads rows (j(int)).</summary>
    public const int adw = 1;

    private readonly SelectRequest request;
    private IResponseListener listener;
    private int mode = adw;
    private string aggregateFormat = "json";
    private NameValueCollection aggregatePaths = new NameValueCollection();
    private NameValueCollection secondaryMappings = new NameValueCollection();
    private StringList<string> extraPaths = new StringList<string>();
    private bool stopOnEmpty;

    public AsyncRequest(SelectRequest request) {
      this.request = request;
    }

    public void a(IResponseListener listener) {
      this.listener = listener;
    }

    public void j(int mode) {
      this.mode = mode;
    }

    public void e(string format) {
      aggregateFormat = format;
    }

    public void u(NameValueCollection paths) {
      aggregatePaths = paths;
    }

    public void w(NameValueCollection mappings) {
      secondaryMappings = mappings;
    }

    public void F(StringList<string> paths) {
      extraPaths = paths;
    }

    public void v(bool stop) {
      stopOnEmpty = stop;
    }

    public void j(string response, NameValueCollection mappings, string basePath, bool unused) {
      StringList<string> paths = new StringList<string>();
      paths.Add(basePath);
      a(response, mappings, paths, unused);
    }

    public void a(string response, NameValueCollection mappings, StringList<string> basePaths, bool unused) {
      JToken root = Parse(response);
      foreach (string basePath in basePaths) {
        JToken node = Select(root, basePath);
        if (node == null) {
          continue;
        }
        IEnumerable<JToken> items = node is JArray ? (IEnumerable<JToken>)node : new[] { node };
        foreach (JToken item in items) {
          JToken whole = item.DeepClone();
          string extra = null;
          foreach (string path in extraPaths) {
            string below = path.StartsWith(basePath) ? path.Substring(basePath.Length) : path;
            extra = extra ?? ((Select(whole, below) as JArray ?? new JArray()).Count > 0 ? below : null);
          }
          JArray repeat = extra == null ? new JArray(JValue.CreateNull()) : (JArray)Select(whole, extra);
          if (extra != null) {
            repeat.Parent.Remove();
          }
          foreach (JToken element in repeat) {
          DataRow row = request.fR();
          Flatten(whole, "", row);
          if (extra != null) {
            Flatten(element, Name(extra), row);
          }
          Map(root, mappings, row);
          Map(root, secondaryMappings, row);
          foreach (string path in aggregatePaths.Keys) {
            JToken value = path.StartsWith(basePath + "/") ? Select(item, path.Substring(basePath.Length)) : Select(root, path);
            if (value != null) {
              row.Vf((string)aggregatePaths.v(path), value.ToString(Formatting.None));
            }
          }
          if (listener != null) {
            listener.AddResult(request);
          } else {
            request.fg();
          }
          }
        }
        return;
      }
    }

    private static void Map(JToken root, NameValueCollection mappings, DataRow row) {
      foreach (string path in mappings.Keys) {
        JToken value = Select(root, path);
        if (value is JValue) {
          row.Vf((string)mappings.v(path), Text(value));
        }
      }
    }

    private static string Name(string path) {
      string[] steps = path.Trim('/').Split('/');
      return steps[steps.Length - 1];
    }

    /// <summary>Writes the values below token into row, named by their path from prefix.</summary>
    private static void Flatten(JToken token, string prefix, DataRow row) {
      if (token is JObject) {
        foreach (JProperty property in ((JObject)token).Properties()) {
          Flatten(property.Value, prefix.Length == 0 ? property.Name : prefix + "_" + property.Name, row);
        }
      } else if (token is JArray) {
        foreach (JToken item in (JArray)token) {
          Flatten(item, prefix, row);
        }
      } else if (prefix.Length > 0) {
        row.VR(prefix, Text(token));
      }
    }

    /// <summary>The document, standing at "/json" (dates stay the service's text).</summary>
    internal static JToken Parse(string text) {
      try {
        return new JObject(new JProperty("json", JsonConvert.DeserializeObject<JToken>(text, new JsonSerializerSettings { DateParseHandling = DateParseHandling.None })));
      } catch (JsonException ex) {
        throw new LookupException("JSON", "Error parsing response data. " + ex.Message, ex);
      }
    }

    /// <summary>The token at a path of names ("/json/data"), or null.</summary>
    internal static JToken Select(JToken root, string path) {
      JToken current = root;
      foreach (string step in (path ?? "").Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries)) {
        JObject obj = current as JObject;
        if (obj == null) {
          return null;
        }
        current = obj[step];
        if (current == null) {
          return null;
        }
      }
      return current;
    }

    internal static string Text(JToken value) {
      return value.Type == JTokenType.Null ? null : value.Type == JTokenType.String ? (string)value : value.ToString(Formatting.None);
    }
  }
}
