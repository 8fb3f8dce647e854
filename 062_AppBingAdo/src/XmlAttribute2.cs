/*
 * An attribute with a local name, namespace URI, prefix and value, compared either against a
 * qualified-name string or against another attribute by namespace and local name.
 */
using System;
namespace App.BingAdo {
  sealed class XmlAttribute2 : CloneableBase {
    internal String LocalName;
    internal String NamespaceUri;
    internal String Prefix;
    internal String Value;
    public XmlAttribute2(String localName, String namespaceUri, String prefix, String value) {
      this.LocalName = localName;
      this.NamespaceUri = namespaceUri;
      this.Prefix = prefix;
      this.Value = value;
    }

    public XmlAttribute2() {
      this.LocalName = "";
      this.NamespaceUri = "";
      this.Prefix = "";
      this.Value = "";
    }

    public String GetLocalName() {
      return LocalName;
    }

    public String GetPrefix() {
      return Prefix;
    }
    public String GetDotNetVersion() {
      return Value;
    }
    public bool MatchesQualifiedName(String qName) {
      // A colon after the first character means prefix:local must match; otherwise only the local
      // name is compared, so "id" also matches p:id.
      if (qName.IndexOf(':') > 0) {
        return qName.Equals(Prefix + ":" + LocalName);
      }
      return qName.Equals(LocalName);
    }

    public override bool Equals(Object obj) {
      if (obj is String) {
        return MatchesQualifiedName((String)obj);
      } else if (obj is XmlAttribute2) {
        XmlAttribute2 attrib = (XmlAttribute2)obj;
        // Prefix and value are ignored, and GetHashCode combines the same two fields, treating
        // null as empty.
        return NamespaceUri.Equals(attrib.NamespaceUri) && LocalName.Equals(attrib.LocalName);
      }
      return base.Equals(obj);
    }

    public override int GetHashCode() {
      return ((NamespaceUri ?? "").GetHashCode() * 31) ^ (LocalName ?? "").GetHashCode();
    }
    public override String ToString() {
      TextBuilder sb = new TextBuilder();
      if (Prefix.Length > 0) {
        sb.jH(Prefix + ":");
      }
      // Double quotes are used unless the value contains one, e.g. a"b prints as name='a"b'.
      char quote = Value.IndexOf('\"') >= 0 ? '\'' : '\"';
      sb.jH(LocalName + "=" + quote + Value + quote);
      return sb.ToString();
    }
    /// <summary>
    /// Shallow copy; the string fields are shared.
    /// </summary>
    public override Object Clone() {
      return MemberwiseClone();
    }
  }
}
