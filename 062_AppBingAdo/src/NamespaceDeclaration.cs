/*
 * Holds one namespace declaration as a prefix and value pair, with string matching and text
 * output. Equals with a string compares that string against the value. A string containing a colon
 * after its first character gets the same prefix added on both sides, so the test is still against
 * the value. For example, prefix "a", value "x:y" and argument "x:y" compare "a:x:y" with "a:x:y"
 * and return true. ToString passes ":" plus the prefix to the builder unless the prefix is exactly
 * "xmlns", then the value in double quotes. Prefix "p" with value "u" gives the pieces ":p" and
 * "=\"u\"".
 */
namespace App.BingAdo {
    using System;
    /// <remarks> The NamespaceDeclaration holder is used to hold the prefix
    /// and the namespace value of a declaration.</remarks>


    internal sealed class NamespaceDeclaration : XmlNodeBase {
        private String value;
        private String prefix;

        public NamespaceDeclaration() : 
                this("", "") {
        }

        public NamespaceDeclaration(String value, String prefix) {
            this.value = value;
            this.prefix = prefix;
        }

        public String GetValue() {
            String ret = this.value;
            return (ret);
        }

        public String GetPrefix() {
            String ret = this.prefix;
            return (ret);
        }

        public override bool Equals(Object obj) {
            String name;
            bool ret;
            if (obj is String) {
                name = (String) obj;
                if (name.IndexOf(":", System.StringComparison.Ordinal) > 0) {
                    ret = (this.prefix + ":" 
                        + name).Equals(this.prefix + ":" + this.value);
                } else {
                    ret = name.Equals(this.value);
                }
            } else {
                ret = base.Equals(obj);
            }
            return (ret);
        }

        public override int GetHashCode() {
            int ret = base.GetHashCode();
            return (ret);
        }

        public override String ToString() {
            XmlTextBuilder sb = new XmlTextBuilder();
            sb.xR("");
            String ret;
            if (this.prefix.Equals("xmlns") == false) {
                sb.xR(":" + this.prefix);
            }
            sb.xR("=\"" + this.value + "\"");
            ret = sb.F();
            return (ret);
        }

        public override Object Clone() {
            Object ret = MemberwiseClone();
            return (ret);
        }
    }

}
