// Stand-in for the EDI schema classes of part 082's XML/EDI library (schema sets, loops, segments, composites, fields).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace sr240k {
  /// <summary>
  /// A field of a segment's schema: e its id ("ST01"), Y(name) its name (Y() gives the name, else
  /// the id), R its data element number; P (reference designator), x (description) and J
  /// (required or not) are taken and not kept, since nothing here reads them back (nor the
  /// descriptions in other languages that XAY takes).
  /// </summary>
  public abstract class XDt {
    private string id = "";
    private string name = "";
    private string number = "";

    public void e(string value) { id = value ?? ""; }
    public void Y(string value) { name = value ?? ""; }
    public string Y() { return name.Length > 0 ? name : id; }
    public void P(string value) { }
    public void R(string value) { number = value ?? ""; }
    public void x(string value) { }
    public void J(int value) { }

    /// <summary>The id.</summary>
    public string Id { get { return id; } }
    public string Number { get { return number; } }
  }

  /// <summary>
  /// A simple field: Y() its type (0 any, 1 ID, 2 decimal, 3 AN, 4 numeric, 5 date, 6 time, 7
  /// binary; XAH.R maps the type names), O() and VTX() its shortest and longest value (set with Q
  /// and x); e(codes) (the values it allows) and L (their code list) are taken and not kept.
  /// </summary>
  public sealed class XYU : XDt {
    private int type;
    private int minLength;
    private int maxLength;

    public new int Y() { return type; }
    public void O(int value) { type = value; }
    public int O() { return minLength; }
    public void Q(int value) { minLength = value; }
    public int VTX() { return maxLength; }
    public void x(int value) { maxLength = value; }
    public void e(ASr values) { }
    public void L(string value) { }
  }

  /// <summary>A composite field: its components (u adds a simple one, d adds any), w their count, f one of them.</summary>
  public sealed class XDK : XDt {
    private readonly List<XDt> components = new List<XDt>();

    /// <summary>Adds a simple component: type, shortest and longest value, whether it may be left out, description.</summary>
    public void u(int type, int minLength, int maxLength, bool optional, string description) {
      XYU component = new XYU();
      component.e(Y() + (components.Count + 1).ToString("00", CultureInfo.InvariantCulture));
      component.O(type);
      component.Q(minLength);
      component.x(maxLength);
      component.J(optional ? 0 : 1);
      component.x(description);
      components.Add(component);
    }

    public void d(XDt component) { components.Add(component); }
    public XDt f(int index) { return components[index]; }
    public int w() { return components.Count; }
  }

  /// <summary>
  /// A node of a schema's tree (a loop, group, segment or the whole set): K/J its name, S/e the
  /// least and P/P() the most times it occurs, M adds a child; z and OO read its segments, C and
  /// b its loops and groups; VVF names it, VVB writes it as a node and OU writes its children.
  /// </summary>
  public abstract class XqY {
    private readonly List<XqY> children = new List<XqY>();
    private int kind;
    private string name = "";
    private int minOccurs;
    private int maxOccurs = 1;

    /// <summary>The kind of node (0 set, 1 group, 2 loop, 3 segment).</summary>
    public void O(int value) { kind = value; }
    public void K(string value) { name = value ?? ""; }
    public string J() { return name; }
    public void S(int value) { minOccurs = value; }
    public int e() { return minOccurs; }
    public void P(int value) { maxOccurs = value; }
    public int P() { return maxOccurs; }

    public void M(XqY child) { children.Add(child); }

    /// <summary>The children in order.</summary>
    public IList<XqY> Children { get { return children.AsReadOnly(); } }

    /// <summary>Whether there is a segment at this index among the segment children.</summary>
    public bool OO(int index) { return index >= 0 && index < Segments().Count; }

    /// <summary>The segment child at this index.</summary>
    public XSX z(int index) { return Segments()[index]; }

    /// <summary>The number of loop and group children.</summary>
    public int b() { return Groups().Count; }

    /// <summary>The loop or group child at this index.</summary>
    public XqY C(int index) { return Groups()[index]; }

    public virtual string VVF() { return name; }

    /// <summary>The node written out: its kind, name and bounds, with its children.</summary>
    public virtual ArM VVB() {
      ASr attributes = new ASr();
      attributes.Add(AZK.w("name", VVF()));
      attributes.Add(AZK.v("minOccurs", e()));
      attributes.Add(AZK.v("maxOccurs", P()));
      ArM node = AZK.n(KindName(), attributes, "");
      OU(node);
      return node;
    }

    /// <summary>Adds the children, written out, to the node.</summary>
    public void OU(ArM node) {
      foreach (XqY child in children) node.Add(child.VVB());
    }

    private string KindName() {
      switch (kind) {
        case 1: return "group";
        case 2: return "loop";
        case 3: return "segment";
        default: return "schema";
      }
    }

    private List<XSX> Segments() {
      List<XSX> result = new List<XSX>();
      foreach (XqY child in children) {
        XSX segment = child as XSX;
        if (segment != null) result.Add(segment);
      }
      return result;
    }

    private List<XqY> Groups() {
      List<XqY> result = new List<XqY>();
      foreach (XqY child in children) {
        if (!(child is XSX)) result.Add(child);
      }
      return result;
    }
  }

  /// <summary>A group of a schema (its children in any order, each as often as it may occur).</summary>
  public sealed class XqS : XqY {
    public XqS() {
      O(1);
    }
  }

  /// <summary>
  /// A segment's schema: G(tag) its tag, K(name) its name (J its description and n how often it may
  /// repeat are taken and not kept); its fields: O adds a simple one (id, type, shortest and longest value, whether it may
  /// be left out, description), G(id, ...) a composite, i any; d reads one, Q one as a composite,
  /// K() counts them, O() removes them all.
  /// </summary>
  public sealed class XSX : XqY {
    private readonly List<XDt> fields = new List<XDt>();
    private string tag = "";

    public XSX() {
      O(3);
    }

    public void G(string value) { tag = value ?? ""; }
    public string Tag { get { return tag; } }
    public void J(string value) { }
    public void n(int value) { }

    public void O() { fields.Clear(); }

    public void O(string id, int type, int minLength, int maxLength, bool optional, string text) {
      XYU field = new XYU();
      field.e(id);
      field.O(type);
      field.Q(minLength);
      field.x(maxLength);
      field.J(optional ? 0 : 1);
      field.x(text);
      fields.Add(field);
    }

    public void G(string id, bool optional, string text) {
      XDK composite = new XDK();
      composite.e(id);
      composite.J(optional ? 0 : 1);
      composite.x(text);
      fields.Add(composite);
    }

    public void i(XDt field) { fields.Add(field); }
    public XDt d(int index) { return fields[index]; }
    public XDK Q(int index) { return (XDK)fields[index]; }
    public int K() { return fields.Count; }

    public override string VVF() { return tag; }
  }

  /// <summary>
  /// A whole schema: R its standard, x its version, J the format it was read from (v() and i()
  /// give them back), u finds a segment's schema by tag, w gives the segments in order.
  /// </summary>
  public sealed class XSS : XqY {
    private string standard = "";
    private string version = "";
    private string format = "";

    public XSS() {
      O(0);
    }

    public void J(string value) { format = value ?? ""; }
    public void R(string value) { standard = value ?? ""; }
    public string R() { return standard; }
    public void x(string value) { version = value ?? ""; }
    public string v() { return version; }
    public string i() { return format; }

    /// <summary>The first segment schema with this tag, anywhere in the tree; null when none.</summary>
    public XSX u(string tag) {
      foreach (XSX segment in AllSegments()) {
        if (string.Equals(segment.Tag, tag, StringComparison.Ordinal)) return segment;
      }
      return null;
    }

    /// <summary>The segment schema at this place in the tree's order; null past the end.</summary>
    public XSX w(int index) {
      List<XSX> all = AllSegments();
      return index >= 0 && index < all.Count ? all[index] : null;
    }

    private List<XSX> AllSegments() {
      List<XSX> result = new List<XSX>();
      Collect(this, result);
      return result;
    }

    private static void Collect(XqY node, List<XSX> result) {
      foreach (XqY child in node.Children) {
        XSX segment = child as XSX;
        if (segment != null) result.Add(segment);
        else Collect(child, result);
      }
    }
  }

  /// <summary>
  /// Schema helpers: x(text) true for null or empty text, x(a, b) the same text, e the leading
  /// number of a text (0 when none), R the type code of a type name, J a name from a lookup table,
  /// qA and qe the errors of a missing required value and a missing definition.
  /// </summary>
  public static class XAH {
    public static bool x(string value) {
      return string.IsNullOrEmpty(value);
    }

    public static bool x(string a, string b) {
      return string.Equals(a, b, StringComparison.Ordinal);
    }

    public static int e(string value) {
      if (value == null) return 0;
      string text = value.Trim();
      int end = 0;
      while (end < text.Length && char.IsDigit(text[end])) end++;
      int result;
      return end > 0 && int.TryParse(text.Substring(0, end), NumberStyles.None, CultureInfo.InvariantCulture, out result) ? result : 0;
    }

    /// <summary>ID 1, R 2, AN 3, N/N0-N9 4, DT 5, TM 6, B 7; other names 0.</summary>
    public static int R(string typeName) {
      string t = (typeName ?? "").Trim().ToUpperInvariant();
      if (t == "ID") return 1;
      if (t == "R") return 2;
      if (t == "AN") return 3;
      if (t == "N" || (t.Length == 2 && t[0] == 'N' && char.IsDigit(t[1]))) return 4;
      if (t == "DT") return 5;
      if (t == "TM") return 6;
      if (t == "B") return 7;
      return 0;
    }

    /// <summary>The table's text for the key (looked up ignoring case when asked); the key itself when the table holds none.</summary>
    public static string J(System.Collections.Hashtable table, string key, bool ignoreCase) {
      if (key != null) {
        if (table.ContainsKey(key)) return Convert.ToString(table[key], CultureInfo.InvariantCulture);
        if (ignoreCase) {
          foreach (System.Collections.DictionaryEntry entry in table) {
            if (string.Equals(Convert.ToString(entry.Key, CultureInfo.InvariantCulture), key, StringComparison.OrdinalIgnoreCase)) return Convert.ToString(entry.Value, CultureInfo.InvariantCulture);
          }
        }
      }
      return key;
    }

    /// <summary>The error of a required value that a segment lacks.</summary>
    public static AnX qA(string segment, string what) {
      return new AnX(1105, "Segment " + segment + " is missing its required " + what + ".");
    }

    /// <summary>The error of a definition that is not there.</summary>
    public static AnX qe(string message) {
      return new AnX(1044, message);
    }
  }

  /// <summary>Descriptions of fields in a language (1 English): v takes one; nothing here reads them back, so none is kept.</summary>
  public static class XAY {
    public static void v(int language, XYU field, string description) {
    }
  }
}
