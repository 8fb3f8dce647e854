// Stand-in for the EDI segment, element and component classes and the XML node writer of part 082's XML/EDI library.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Xml;

namespace sr240k {
  /// <summary>
  /// A segment read or to be written: a(tag) names it without a schema, J(schema) gives it its
  /// schema (and tag), t() its tag, H() its name; its elements: S counts them, L reads one, M its
  /// value, Q whether it has one, t/w set one (t(i, j, v) a component of one).
  /// </summary>
  public sealed class XOI {
    private readonly List<XOV> elements = new List<XOV>();
    private string tag = "";
    private XSX schema;

    public void a(string value) {
      tag = value ?? "";
      schema = null;
    }

    public void J(XSX value) {
      schema = value;
      if (value != null) tag = value.Tag;
    }

    public string t() { return tag; }

    /// <summary>The segment's name from its schema; its tag when it has none.</summary>
    public string H() {
      return schema != null && schema.J().Length > 0 ? schema.J() : tag;
    }

    public int S() { return elements.Count; }

    public XOV L(int index) { return Element(index); }

    /// <summary>The value of an element; empty when it has none.</summary>
    public string M(int index) {
      return index < elements.Count ? elements[index].t() : "";
    }

    /// <summary>Whether the element is there with a value.</summary>
    public bool Q(int index) {
      return index < elements.Count && elements[index].t().Length > 0;
    }

    public void t(int index, string value) { Element(index).Set(value); }

    public void w(int index, int value) { Element(index).Set(value.ToString(CultureInfo.InvariantCulture)); }

    public void t(int index, int component, string value) { Element(index).SetComponent(component, value); }

    /// <summary>The element at the index, adding empty ones up to it.</summary>
    private XOV Element(int index) {
      while (elements.Count <= index) {
        int at = elements.Count;
        XDt field = schema != null && at < schema.K() ? schema.d(at) : null;
        elements.Add(new XOV(field));
      }
      return elements[index];
    }
  }

  /// <summary>
  /// An element of a segment: b its field in the schema (null without one), t and v its value (the
  /// first component's of a composite), Ax its components' count, C one component.
  /// </summary>
  public sealed class XOV {
    private readonly XDt field;
    private readonly List<XOD> components = new List<XOD>();
    private string value = "";

    public XOV(XDt field) {
      this.field = field;
    }

    public XDt b() { return field; }

    public string t() { return components.Count > 0 ? components[0].e() : value; }

    public string v() { return t(); }

    public int Ax() { return components.Count; }

    public XOD C(int index) { return components[index]; }

    internal void Set(string text) {
      value = text ?? "";
      components.Clear();
    }

    internal void SetComponent(int index, string text) {
      while (components.Count <= index) components.Add(new XOD());
      components[index].Set(text);
    }
  }

  /// <summary>A component of a composite element: e its value.</summary>
  public sealed class XOD {
    private string value = "";

    public string e() { return value; }

    internal void Set(string text) { value = text ?? ""; }
  }

  /// <summary>An attribute: b its name, J its value.</summary>
  public sealed class ArK {
    private readonly string name;
    private readonly string value;

    public ArK(string name, string value) {
      this.name = name ?? "";
      this.value = value ?? "";
    }

    public string b() { return name; }
    public string J() { return value; }
  }

  /// <summary>An XML node being written: its name, attributes, text and child nodes; ToString gives its XML.</summary>
  public sealed class ArM {
    private readonly string name;
    private readonly ASr attributes;
    private readonly string text;
    private readonly List<ArM> children = new List<ArM>();

    public ArM(string name, ASr attributes, string text) {
      this.name = name;
      this.attributes = attributes ?? new ASr();
      this.text = text ?? "";
    }

    public string Name { get { return name; } }
    public IList<ArM> Children { get { return children.AsReadOnly(); } }

    public void Add(ArM child) { children.Add(child); }

    public override string ToString() {
      StringBuilder xml = new StringBuilder();
      XmlWriterSettings settings = new XmlWriterSettings { OmitXmlDeclaration = true };
      using (XmlWriter writer = XmlWriter.Create(xml, settings)) {
        Write(writer);
      }
      return xml.ToString();
    }

    private void Write(XmlWriter writer) {
      writer.WriteStartElement(name);
      foreach (ArK a in attributes) writer.WriteAttributeString(a.b(), a.J());
      if (text.Length > 0) writer.WriteString(text);
      foreach (ArM child in children) child.Write(writer);
      writer.WriteEndElement();
    }
  }

  /// <summary>Makes nodes and attributes: w a text attribute, v a number attribute, n a node.</summary>
  public static class AZK {
    public static ArK w(string name, string value) { return new ArK(name, value); }
    public static ArK v(string name, int value) { return new ArK(name, value.ToString(CultureInfo.InvariantCulture)); }
    public static ArM n(string name, ASr attributes, string text) { return new ArM(name, attributes, text); }
  }
}
