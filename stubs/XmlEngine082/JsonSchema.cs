// Stand-in for the JSON schema reader of part 082's XML/EDI library (reads an EDI schema written as JSON, on Newtonsoft.Json).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Newtonsoft.Json.Linq;

namespace sr240k {
  /// <summary>
  /// Reads an EDI schema written as JSON:
  /// <code>
  /// { "standard": "X12", "version": "004010",
  ///   "structure": [ { "segment": "ST", "min": 1, "max": 1, "maxUse": 0 },
  ///                  { "loop": "N1", "min": 0, "max": 200, "children": [ ... ] },
  ///                  { "group": "G1", "min": 0, "max": 1, "children": [ ... ] } ],
  ///   "segments": { "ST": { "name": "Transaction Set Header", "description": "...", "maxUse": 1,
  ///                         "fields": [ { "id": "ST01", "name": "...", "ref": "ST01", "number": "143",
  ///                                       "type": "ID", "min": 3, "max": 3, "required": true,
  ///                                       "description": "...", "repeat": 1,
  ///                                       "codes": { "id": "143", "values": [ "850" ] },
  ///                                       "components": [ ... ] } ] } } }
  /// </code>
  /// </summary>
  public static class XXn {
    /// <summary>Reads the schema from the stream (from the file at path when there is no stream), in the named text encoding (UTF-8 when none).</summary>
    public static XXI e(string path, ASZ stream, string encoding) {
      Encoding textEncoding = string.IsNullOrEmpty(encoding) ? Encoding.UTF8 : Encoding.GetEncoding(encoding);
      string text;
      if (stream != null) {
        MemoryStream bytes = new MemoryStream();
        byte[] buffer = new byte[8192];
        int n;
        while ((n = stream.FA(buffer, 0, buffer.Length)) > 0) bytes.Write(buffer, 0, n);
        text = textEncoding.GetString(bytes.ToArray());
      } else {
        text = File.ReadAllText(path, textEncoding);
      }
      JObject root;
      try {
        root = JObject.Parse(text);
      } catch (Newtonsoft.Json.JsonException ex) {
        throw new AnX(1044, "Cannot read the JSON schema: " + ex.Message);
      }
      return new XXI(root);
    }

    internal static string Text(JObject node, string name) {
      JToken value = node[name];
      return value == null || value.Type == JTokenType.Null ? "" : (string)value;
    }

    internal static int Number(JObject node, string name, int missing) {
      JToken value = node[name];
      return value == null || value.Type == JTokenType.Null ? missing : (int)value;
    }
  }

  /// <summary>A schema read from JSON: S its standard, M its version, H and w its top-level entries, K a segment's definition.</summary>
  public sealed class XXI {
    private readonly JObject root;
    private readonly List<XYq> entries = new List<XYq>();

    internal XXI(JObject root) {
      this.root = root;
      JArray structure = root["structure"] as JArray;
      if (structure != null) {
        foreach (JToken entry in structure) entries.Add(entry is JObject ? new XYq((JObject)entry) : null);
      }
    }

    public string S() { return XXn.Text(root, "standard"); }
    public string M() { return XXn.Text(root, "version"); }
    public int H() { return entries.Count; }
    public XYq w(int index) { return entries[index]; }

    /// <summary>The definition of a segment; null when the schema has none.</summary>
    public XYO K(string tag) {
      JObject segments = root["segments"] as JObject;
      JObject segment = segments == null || tag == null ? null : segments[tag] as JObject;
      return segment == null ? null : new XYO(segment);
    }
  }

  /// <summary>
  /// An entry of a schema's structure: R a loop or group (Y: a group), else a segment; O its name
  /// or tag, e and f the least and most times it occurs, M its children, Q and L how often the
  /// segment may repeat (0: as its definition says).
  /// </summary>
  public sealed class XYq {
    private readonly JObject node;

    internal XYq(JObject node) {
      this.node = node;
    }

    public bool R() { return node["loop"] != null || node["group"] != null; }
    public bool Y() { return node["group"] != null; }

    public string O() {
      if (node["group"] != null) return XXn.Text(node, "group");
      if (node["loop"] != null) return XXn.Text(node, "loop");
      return XXn.Text(node, "segment");
    }

    public int e() { return XXn.Number(node, "min", 0); }
    public int f() { return XXn.Number(node, "max", 1); }
    public int Q() { return XXn.Number(node, "maxUse", 0); }
    public int L() { return Q(); }

    public ASr M() {
      ASr children = new ASr();
      JArray list = node["children"] as JArray;
      if (list != null) {
        foreach (JToken child in list) children.Add(child is JObject ? new XYq((JObject)child) : null);
      }
      return children;
    }
  }

  /// <summary>A segment's definition: d its description, i how often it may repeat, Q and K its fields.</summary>
  public sealed class XYO {
    private readonly JObject node;
    private readonly List<XXF> fields = new List<XXF>();

    internal XYO(JObject node) {
      this.node = node;
      JArray list = node["fields"] as JArray;
      if (list != null) {
        foreach (JToken field in list) fields.Add(new XXF((JObject)field));
      }
    }

    public string d() { return XXn.Text(node, "description"); }
    public int i() { return XXn.Number(node, "maxUse", 1); }
    public int Q() { return fields.Count; }
    public XXF K(int index) { return fields[index]; }
  }

  /// <summary>
  /// A field's definition: b its id, d its name, u its reference, a its element number, J its type
  /// name, S and C its shortest and longest value, K whether it is required, R its description, L
  /// how many times it repeats (1 when not said), Q whether it is a composite (M and Q(i) its
  /// components), n and ki its code lists.
  /// </summary>
  public sealed class XXF {
    private readonly JObject node;
    private readonly List<XXF> components = new List<XXF>();

    internal XXF(JObject node) {
      this.node = node;
      JArray list = node["components"] as JArray;
      if (list != null) {
        foreach (JToken component in list) components.Add(new XXF((JObject)component));
      }
    }

    public string b() { return XXn.Text(node, "id"); }
    public string d() { return XXn.Text(node, "name"); }
    public string u() { return XXn.Text(node, "ref"); }
    public string a() { return XXn.Text(node, "number"); }
    public string J() { return XXn.Text(node, "type"); }
    public int S() { return XXn.Number(node, "min", 0); }
    public int C() { return XXn.Number(node, "max", 0); }
    public bool K() { JToken r = node["required"]; return r != null && r.Type == JTokenType.Boolean && (bool)r; }
    public string R() { return XXn.Text(node, "description"); }
    public int L() { return XXn.Number(node, "repeat", 1); }
    public bool Q() { return node["components"] != null; }
    public int M() { return components.Count; }
    public XXF Q(int index) { return components[index]; }
    public int n() { return node["codes"] is JObject ? 1 : 0; }
    public XXZ ki(int index) { return new XXZ((JObject)node["codes"]); }
  }

  /// <summary>A code list: S its id, P its values.</summary>
  public sealed class XXZ {
    private readonly JObject node;

    internal XXZ(JObject node) {
      this.node = node;
    }

    public string S() { return XXn.Text(node, "id"); }

    public ASr P() {
      ASr values = new ASr();
      JArray list = node["values"] as JArray;
      if (list != null) {
        foreach (JToken value in list) values.Add((string)value);
      }
      return values;
    }
  }
}
