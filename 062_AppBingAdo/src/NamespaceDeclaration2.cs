/*
 * A namespace URI and prefix pair that can be matched against a bare string and can print itself
 * as a declaration.
 */
using System;
namespace App.BingAdo {
     sealed class NamespaceDeclaration2 : CloneableBase {
    String uri;
      String prefix;
    public NamespaceDeclaration2() : this("", "") {}
    public NamespaceDeclaration2(String uri, String prefix) {
      this.uri = uri;
      this.prefix = prefix;
    }

    public String GetUri() {
      return this.uri;
    }

    public String GetPrefix() {
      return prefix;
    }

    public override bool Equals(Object obj) {
      if (obj is String) {
        String localpart = (String)obj;
        // Strings with and without a colon both end up compared with the URI, since the same
        // prefix is added to each side.
        if (localpart.IndexOf(':') > 0) {
          return (prefix + ":" + localpart).Equals(prefix + ":" + this.uri);
        }
        return localpart.Equals(this.uri);
      }
      return base.Equals(obj);
    }
    public override int GetHashCode() {
      return base.GetHashCode();
    }

    public override String ToString() {
      TextBuilder sb = new TextBuilder();
      sb.jH("");
      // The ":" plus prefix piece is left out when the prefix is xmlns itself.
      if (!prefix.Equals("xmlns")) {
        sb.jH(":" + prefix);
      }
      sb.jH("=\"" + uri + "\"");
      return sb.ToString();
    }

    public override Object Clone() {
      return MemberwiseClone();
    }
  }
}
