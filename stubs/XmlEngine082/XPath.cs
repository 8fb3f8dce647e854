// Stand-in for the component base, XPath readers (XML and JSON) and SAX handler of part 082's XML library, over System.Xml and Newtonsoft.Json.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using Newtonsoft.Json;

namespace sr240k {
  /// <summary>
  /// A property of a component being read or set: "Name", "Name[2]", "Name=Value" or
  /// "Name[2]=Value". n(name) tells whether it is that property (ignoring case), f whether it is
  /// read, H its index, n() the value set, e that value as a switch.
  /// </summary>
  public sealed class XIF {
    private readonly string name;
    private readonly int index = -1;
    private readonly string value;

    public XIF(string setting) {
      string text = setting ?? "";
      int equals = text.IndexOf('=');
      string left = equals < 0 ? text : text.Substring(0, equals);
      value = equals < 0 ? null : text.Substring(equals + 1);
      left = left.Trim();
      int open = left.IndexOf('[');
      if (open >= 0 && left.EndsWith("]", StringComparison.Ordinal)) {
        index = int.Parse(left.Substring(open + 1, left.Length - open - 2).Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture);
        left = left.Substring(0, open).Trim();
      }
      name = left;
    }

    public string Name { get { return name; } }

    public bool n(string propertyName) { return string.Equals(name, propertyName, StringComparison.OrdinalIgnoreCase); }

    public bool f() { return value == null; }

    public int H() { return index; }

    public string n() { return value ?? ""; }

    public bool e() {
      string v = (value ?? "").Trim();
      return v.Equals("true", StringComparison.OrdinalIgnoreCase) || v.Equals("yes", StringComparison.OrdinalIgnoreCase) || v.Equals("on", StringComparison.OrdinalIgnoreCase) || v == "1";
    }
  }

  /// <summary>
  /// The base of the library's components: made for an owner and a context, pp reads or sets a
  /// property ("Name" reads it, "Name=Value" sets it; the base keeps any it does not know), yN takes
  /// the component's input (Input hands it text), lg sets it back to its start; n compares two
  /// texts ignoring case.
  /// </summary>
  public abstract class VMW {
    private readonly Dictionary<string, string> settings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

    protected VMW(object owner, object context) {
    }

    /// <summary>Reads ("Name", "Name[i]") or sets ("Name=Value") a property; a set gives "".</summary>
    public string pp(string setting) {
      return pp(new XIF(setting));
    }

    /// <summary>Hands the component its input text.</summary>
    public void Input(string text) {
      ALA value = new ALA();
      value.d(text ?? "");
      yN(value);
    }

    /// <summary>Back to the start: the settings the base kept are dropped.</summary>
    public virtual void lg() {
      settings.Clear();
    }

    /// <summary>The base keeps the properties that no subclass knows: a set stores the value, a read gives it ("" when never set).</summary>
    protected internal virtual string pp(XIF property) {
      string value;
      if (property.f()) return settings.TryGetValue(property.Name, out value) ? value : "";
      settings[property.Name] = property.n();
      return "";
    }

    /// <summary>The component's input; the base takes none.</summary>
    protected internal virtual void yN(ALA value) {
    }

    /// <summary>Compares two texts ignoring case (0 when the same).</summary>
    protected int n(string a, string b) {
      return string.Compare(a, b, StringComparison.OrdinalIgnoreCase);
    }
  }

  /// <summary>A child element as a reader lists it: P its name, OF its text.</summary>
  public sealed class APP {
    private readonly string name;
    private readonly string text;

    public APP(string name, string text) {
      this.name = name;
      this.text = text;
    }

    public string P() { return name; }
    public string OF() { return text; }
  }

  /// <summary>
  /// Finds elements of an XML document by the library's paths: "/a/b" from the root, each step a
  /// name ("b"), a name and its place among the same-named children ("b[2]", from 1), a place among
  /// all child elements ("[2]"), "*" (the first child) or ".." (the parent); a path without the
  /// leading "/" starts at the current element.
  /// </summary>
  internal static class XPathSteps {
    public static XmlElement Find(XmlDocument document, XmlElement current, string path) {
      if (document == null || document.DocumentElement == null || path == null) return null;
      string text = path.Trim();
      XmlNode at;
      string[] steps;
      if (text.StartsWith("/", StringComparison.Ordinal)) {
        steps = text.Substring(1).Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
        if (steps.Length == 0) return document.DocumentElement;
        at = document;
      } else {
        steps = text.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
        at = current ?? document.DocumentElement;
      }
      foreach (string step in steps) {
        at = Step(at, step.Trim());
        if (at == null) return null;
      }
      return at as XmlElement;
    }

    public static string PathOf(XmlElement element) {
      if (element == null) return "/";
      List<string> steps = new List<string>();
      for (XmlNode node = element; node is XmlElement; node = node.ParentNode) {
        int sameBefore = 1;
        for (XmlNode sibling = node.PreviousSibling; sibling != null; sibling = sibling.PreviousSibling) {
          if (sibling is XmlElement && sibling.Name == node.Name) sameBefore++;
        }
        steps.Insert(0, node.Name + (sameBefore > 1 ? "[" + sameBefore + "]" : ""));
      }
      return "/" + string.Join("/", steps);
    }

    private static XmlNode Step(XmlNode at, string step) {
      if (step == ".") return at;
      if (step == "..") return at.ParentNode is XmlElement ? at.ParentNode : null;
      string name = step;
      int place = 1;
      int open = step.IndexOf('[');
      if (open >= 0 && step.EndsWith("]", StringComparison.Ordinal)) {
        string inner = step.Substring(open + 1, step.Length - open - 2).Trim();
        name = step.Substring(0, open).Trim();
        if (inner == "last()") place = -1;
        else if (!int.TryParse(inner, NumberStyles.Integer, CultureInfo.InvariantCulture, out place)) return null;
      }
      List<XmlElement> matches = new List<XmlElement>();
      foreach (XmlNode child in at.ChildNodes) {
        XmlElement e = child as XmlElement;
        if (e != null && (name.Length == 0 || name == "*" || e.Name == name || e.LocalName == name)) matches.Add(e);
      }
      if (place == -1) place = matches.Count;
      return place >= 1 && place <= matches.Count ? matches[place - 1] : null;
    }
  }

  /// <summary>
  /// The XPath reader and writer component: Y takes XML text and b parses it; Q and Sw go to a
  /// path (Sw only when it is there, SY tells whether it is), t gives the path gone to; at it, S
  /// names the element, e gives its text, Sg an attribute, C its XML, H its parent's path, f and n
  /// its child elements; G writes an element; i sets it back to its start, S(bool) sets whether it
  /// builds a document; its properties are PreserveWhitespace, ResolveXPathOnSet and
  /// StringProcessingOptions.
  /// </summary>
  public class Art : VMW {
    private XmlDocument document;
    private string input = "";
    private string path = "/";
    private bool buildDocument = true;
    private bool preserveWhitespace;
    private bool resolveOnSet = true;
    private int stringOptions;

    public Art(object owner, object context) : base(owner, context) {
    }

    /// <summary>Back to the start: no document, no input, the root path, the default settings.</summary>
    public void i() {
      document = null;
      input = "";
      path = "/";
      buildDocument = true;
      preserveWhitespace = false;
      resolveOnSet = true;
      stringOptions = 0;
    }

    public void S(bool value) { buildDocument = value; }

    public void Y(string text) { input = text ?? ""; }

    /// <summary>Parses the input; the path goes to the root element.</summary>
    public void b() {
      XmlDocument parsed = new XmlDocument();
      parsed.PreserveWhitespace = preserveWhitespace;
      try {
        parsed.LoadXml(input);
      } catch (XmlException ex) {
        throw new AnX(101, "The XML is not well formed: " + ex.Message);
      }
      document = parsed;
      path = XPathSteps.PathOf(parsed.DocumentElement);
    }

    public bool SY(string xpath) { return XPathSteps.Find(document, Current(false), xpath) != null; }

    public bool Sw(string xpath) {
      XmlElement found = XPathSteps.Find(document, Current(false), xpath);
      if (found == null) return false;
      path = XPathSteps.PathOf(found);
      return true;
    }

    /// <summary>Goes to a path; it is checked at once only while ResolveXPathOnSet is on.</summary>
    public void Q(string xpath) {
      if (resolveOnSet) {
        XmlElement found = XPathSteps.Find(document, Current(false), xpath);
        if (found == null) throw NoPath(xpath);
        path = XPathSteps.PathOf(found);
      } else {
        path = xpath;
      }
    }

    public string t() { return path; }

    public string S() { return Current(true).Name; }

    public string e() {
      string text = Current(true).InnerText;
      return preserveWhitespace ? text : text.Trim();
    }

    /// <summary>The attribute's value; "" when the element has none.</summary>
    public string Sg(string attribute) { return Current(true).GetAttribute(attribute); }

    public string C() { return Current(true).OuterXml; }

    public string H() {
      XmlElement parent = Current(true).ParentNode as XmlElement;
      return parent == null ? "/" : XPathSteps.PathOf(parent);
    }

    public ASr f() {
      ASr children = new ASr();
      foreach (XmlNode child in Current(true).ChildNodes) {
        XmlElement e = child as XmlElement;
        if (e != null) children.Add(new APP(e.Name, preserveWhitespace ? e.InnerText : e.InnerText.Trim()));
      }
      return children;
    }

    public int n() { return f().Count; }

    /// <summary>Writes an element (in the namespace given, if any) with its text under the element at the path; the first one written is the root.</summary>
    public void G(string name, string namespaceUri, string value) {
      if (document == null) {
        document = new XmlDocument();
        path = "/";
      }
      XmlElement element = string.IsNullOrEmpty(namespaceUri) ? document.CreateElement(name) : document.CreateElement(name, namespaceUri);
      element.InnerText = value ?? "";
      if (document.DocumentElement == null) {
        document.AppendChild(element);
        path = XPathSteps.PathOf(element);
      } else {
        Current(true).AppendChild(element);
      }
    }

    /// <summary>The document written or read, as XML text.</summary>
    public string Xml { get { return document == null ? "" : document.OuterXml; } }

    protected internal override string pp(XIF property) {
      if (property.n("PreserveWhitespace")) {
        if (property.f()) return preserveWhitespace ? "True" : "False";
        preserveWhitespace = property.e();
        return "";
      }
      if (property.n("ResolveXPathOnSet")) {
        if (property.f()) return resolveOnSet ? "True" : "False";
        resolveOnSet = property.e();
        return "";
      }
      if (property.n("StringProcessingOptions")) {
        if (property.f()) return stringOptions.ToString(CultureInfo.InvariantCulture);
        stringOptions = int.Parse(property.n(), NumberStyles.Integer, CultureInfo.InvariantCulture);
        return "";
      }
      if (property.n("BuildDOM")) {
        if (property.f()) return buildDocument ? "True" : "False";
        buildDocument = property.e();
        return "";
      }
      return base.pp(property);
    }

    private XmlElement Current(bool required) {
      XmlElement found = XPathSteps.Find(document, null, path);
      if (found == null && required) {
        if (document == null) throw new AnX(102, "No XML has been parsed.");
        throw NoPath(path);
      }
      return found;
    }

    private static AnX NoPath(string xpath) {
      return new AnX(103, "XPath does not exist: " + xpath);
    }
  }

  /// <summary>
  /// An XML reader: x sets whether it builds a document, xq parses text, xI tells whether a path is
  /// there, xx goes to it, f gives the text there.
  /// </summary>
  public class YXL {
    private readonly Art reader = new Art(null, null);

    public void x(bool buildDocument) { reader.S(buildDocument); }

    public void xq(string text) {
      reader.Y(text);
      reader.b();
    }

    public bool xI(string path) { return reader.SY(path); }

    public void xx(string path) { reader.Q(path); }

    public string f() { return reader.e(); }
  }

  /// <summary>
  /// A JSON reader: the document reads as XML under a root "json" ("/json/Code"). t sets whether it
  /// builds a document, x takes the text, u parses it, I tells whether a path is there, H goes to
  /// it, c gives the value there.
  /// </summary>
  public class Oq {
    private readonly Art reader = new Art(null, null);
    private string input = "";

    public void t(bool buildDocument) { reader.S(buildDocument); }

    public void x(string text) { input = text ?? ""; }

    public void u() {
      XmlDocument document;
      try {
        string text = input.TrimStart();
        document = text.StartsWith("[", StringComparison.Ordinal)
          ? JsonConvert.DeserializeXmlNode("{\"item\":" + input + "}", "json")
          : JsonConvert.DeserializeXmlNode(input, "json");
      } catch (JsonException ex) {
        throw new AnX(101, "The JSON is not well formed: " + ex.Message);
      }
      reader.Y(document.OuterXml);
      reader.b();
    }

    public bool I(string path) { return reader.SY(path); }

    public void H(string path) { reader.Q(path); }

    public string c() { return reader.e(); }
  }

  /// <summary>
  /// A SAX handler: Parse walks XML text and calls ml at each element's start (namespace, local
  /// name, qualified name, whether it is empty), while qe gives that element's attributes.
  /// </summary>
  public class ArX {
    private readonly object model;
    private readonly object data;
    private readonly ASr attributes = new ASr();
    private int depth;

    public ArX(object model, object data) {
      this.model = model;
      this.data = data;
    }

    /// <summary>How deep the element started last stands (1 for the root).</summary>
    public int Depth { get { return depth; } }

    public void Parse(string xml) {
      using (XmlReader reader = XmlReader.Create(new StringReader(xml ?? ""))) {
        while (reader.Read()) {
          if (reader.NodeType != XmlNodeType.Element) continue;
          attributes.Clear();
          bool empty = reader.IsEmptyElement;
          string uri = reader.NamespaceURI, local = reader.LocalName, qualified = reader.Name;
          if (reader.MoveToFirstAttribute()) {
            do {
              attributes.Add(new ArK(reader.Name, reader.Value));
            } while (reader.MoveToNextAttribute());
            reader.MoveToElement();
          }
          depth = reader.Depth + 1;
          ml(uri, local, qualified, empty);
        }
      }
    }

    /// <summary>An element starts (its depth is in Depth); the base takes no action on it.</summary>
    public virtual void ml(string namespaceUri, string localName, string qualifiedName, bool isEmpty) {
    }

    /// <summary>The attributes of the element that starts.</summary>
    public ASr qe() { return attributes; }
  }
}
