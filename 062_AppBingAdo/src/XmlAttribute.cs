namespace App.BingAdo {
    using System;
    /// <remarks>The XML attribute class.</remarks>
    internal sealed class XmlAttribute : XmlNodeBase {
        /// <summary>Attribute name.</summary>
        internal String Name;
        /// <summary>Attribute value.</summary>
        internal String Value;
        /// <summary>Attribute prefix.</summary>
        internal String Prefix;
        /// <summary>Attribute namespace.</summary>
        internal String Namespace;
        /// <summary> Constructor.</summary>
        public XmlAttribute(String name, String value, String prefix, String ns) {
            this.Name = name;
            this.Value = value;
            this.Prefix = prefix;
            this.Namespace = ns;
        }

        /// <summary> Default constructor.</summary>
        public XmlAttribute() {
            this.Name = "";
            this.Value = "";
            this.Prefix = "";
            this.Namespace = "";
        }

        /// <summary> Returns the attribute name.</summary>
        /// <returns> the attribute name.</returns>
        public String GetName() {
            String i = Name;
            return (i);
        }

        /// <summary> returns the value.</summary>
        /// <returns> the value.</returns>
        public String GetValue() {
            String v = Value;
            return (v);
        }

        /// <summary> Sets the value.</summary>
        /// <param name='value'> the value.</param>
        public void SetValue(String value) {
            this.Value = value;
        }

        /// <summary> Returns the prefix.</summary>
        /// <returns> the prefix.</returns>
        public String GetPrefix() {
            String p = this.Prefix;
            return (p);
        }

        /// <summary> Returns the namespace.</summary>
        /// <returns> the namespace.</returns>
        public String GetNamespace() {
            String s = this.Namespace;
            return (s);
        }

        /// <summary> Compares a string to the attribute name.</summary>
        /// <param name='qName'> qualified name.</param>
        /// <returns> the comparison state.</returns>
        public bool MatchesName(String qName) {
            bool ret;
            if (qName.IndexOf(":", System.StringComparison.Ordinal) > 0) {
                ret = qName.Equals(this.Prefix + ":" + Name);
            } else {
                ret = qName.Equals(Name);
            }
            return (ret);
        }

        /// <summary> Compares this attribute to another object.</summary>
        /// <param name='obj'> the object to compare.</param>
        /// <returns> the comparison result.</returns>
        public override bool Equals(Object obj) {
            XmlAttribute ass;
            bool ret;
            if (obj is String) {
                ret = this.MatchesName((String) obj);
            } else if (obj is XmlAttribute) {
                ass = (XmlAttribute) obj;
                ret = (Value.Equals(ass.Value)
                            && Name.Equals(ass.Name));
            } else {
                ret = base.Equals(obj);
            }
            return (ret);
        }

        /// <summary> Returns the object hash code.</summary>
        /// <returns> the hash code.</returns>
        public override int GetHashCode() {
            int res = base.GetHashCode();
            return (res);
        }

        /// <summary> Returns the string representation of this XML
        /// attribute.</summary>
        /// <returns> the string value.</returns>
        public override String ToString() {
            XmlTextBuilder sb = new XmlTextBuilder();
            char quote;
            String ret;
            if (this.Prefix.Length > 0) {
                sb.xR(this.Prefix + ":");
            }
            if (Value.IndexOf("\"", System.StringComparison.Ordinal) >= 0) {
                quote = '\'';
            } else {
                quote = '"';
            }
            sb.xR(Name + "=" + quote + Value + quote);
            ret = sb.F();
            return (ret);
        }

        public override Object Clone() {
            Object ret = MemberwiseClone();
            return (ret);
        }
    }

}
