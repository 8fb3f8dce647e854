/*
 * Holds one namespace declaration as a uri and prefix pair, both empty for the parameterless
 * constructor. TreeNode.LookupNamespace casts its namespace entries to this type and matches them
 * by prefix or uri.
 */
using System;


namespace App.BingAdo {
    internal sealed class NamespaceDeclaration3 : NodeBase {
        private string uri;
        private string prefix;
        #region ctors
        public NamespaceDeclaration3() : this("", "") {}
        public NamespaceDeclaration3(string uri, string prefix) {
            this.uri = uri;
            this.prefix = prefix;
        }
        #endregion
        #region p1 access
        public string GetUri() {
            string value = uri;
            return value;
        }
        public string GetPrefix() {
            string value = prefix;
            return value;
        }
        #endregion
        #region P0
        /// <summary>
        /// A string argument is compared with the uri. When it has a colon after its first
        /// character, the prefix and a colon are put before both sides; otherwise the plain text is
        /// compared. Any other argument falls back to base.Equals.
        /// </summary>
        public override bool Equals(object obj) {
            bool result;
            bool notString = !(obj is string);
            if(!notString) {
                string text = (string)obj;
                bool hasColon = text.IndexOf(':') > 0;
                if(hasColon) {
                    result = (prefix + Convert.ToChar(58) + text).Equals(prefix + Convert.ToChar(58) + uri);
                } else {
                    result = text.Equals(uri);
                }
            } else {
                result=base.Equals(obj);
            }
            return result;
        }
        public override int GetHashCode() {
            int hash = base.GetHashCode();
            return hash;
        }
        public override string ToString() {
            TextBuilder builder = new TextBuilder();
            builder.jH("");
            // The colon and prefix are added only when the prefix is not xmlns, and the value then
            // follows as ="uri".
            bool hasPre = !(prefix.Equals("xmlns"));
            if(hasPre) {
                builder.jH(Convert.ToChar(58) + prefix);
            }
            builder.jH("=\"" + uri + "\"");
            string s = builder.ToString();
            return s;
        }
        public override object Clone() {
            object copy = MemberwiseClone();
            return copy;
        }
        #endregion
    }
}
