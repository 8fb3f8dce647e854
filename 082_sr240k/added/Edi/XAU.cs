using System.Collections.Generic;
using System.Text;

namespace sr240k {
  /// <summary>Takes each segment a segment reader (XAU) has read.</summary>
  internal interface XOA {
    void VVj(XOI segment);
  }

  /// <summary>
  /// Reads one EDI segment's text into a segment (XOI): J(delimiters) sets the delimiters, VVU the
  /// segment's schema, O reads the text (the reader gives where it was read, for errors), VVW ends
  /// the segment, x() gives it; J() forgets the segment read, e() the delimiters and schema too;
  /// x(handler) sets who takes each segment ended (null: no one). Elements are cut at the element
  /// separator, composites at the component separator, and a release character keeps the next
  /// character as it is.
  /// </summary>
  internal sealed class XAU {
    private XAD delimiters = new XAD();
    private XSX schema;
    private XOA handler;
    private List<List<string>> elements;
    private string tag;
    private XOI segment;

    public void e() {
      J();
      delimiters = new XAD();
      schema = null;
    }

    public void J() {
      elements = null;
      tag = null;
      segment = null;
    }

    public void J(XAD value) {
      delimiters = new XAD();
      delimiters.yX(value);
    }

    public void VVU(XSX value) {
      schema = value;
    }

    public void x(XOA value) {
      handler = value;
    }

    /// <summary>Reads a segment's text (with or without its terminator).</summary>
    public void O(XAS reader, string text) {
      string body = text ?? "";
      if (body.Length > 0 && delimiters.qx(body[body.Length - 1])) body = body.Substring(0, body.Length - 1);
      List<List<string>> parts = new List<List<string>>();
      List<string> components = new List<string>();
      StringBuilder value = new StringBuilder();
      for (int i = 0; i < body.Length; i++) {
        char c = body[i];
        if (delimiters.x() != '\0' && delimiters.qJ(c)) {
          if (i + 1 < body.Length) value.Append(body[++i]);
          continue;
        }
        if (c == delimiters.R() || c == delimiters.v()) {
          components.Add(value.ToString());
          parts.Add(components);
          components = new List<string>();
          value.Length = 0;
        } else if (delimiters.e() != '\0' && delimiters.qe(c)) {
          components.Add(value.ToString());
          value.Length = 0;
        } else {
          value.Append(c);
        }
      }
      components.Add(value.ToString());
      parts.Add(components);
      if (parts[0].Count != 1 || parts[0][0].Length == 0) {
        throw new AnX(1102, "Invalid segment" + (reader != null ? " at position " + reader.r : "") + ": it has no tag: " + text);
      }
      tag = parts[0][0];
      parts.RemoveAt(0);
      elements = parts;
      segment = null;
    }

    /// <summary>Ends the segment read: it is built with its schema and handed to the handler.</summary>
    public void VVW() {
      XOI result = new XOI();
      if (schema != null) result.J(schema);
      else result.a(tag);
      for (int i = 0; i < elements.Count; i++) {
        List<string> components = elements[i];
        if (components.Count == 1) {
          result.t(i, components[0]);
        } else {
          for (int j = 0; j < components.Count; j++) result.t(i, j, components[j]);
        }
      }
      segment = result;
      if (handler != null) handler.VVj(result);
    }

    public XOI x() {
      return segment;
    }
  }
}
