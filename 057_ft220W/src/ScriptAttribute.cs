/*
 * Holds one attribute's name, namespace, prefix and value, and compares it either with text or
 * with another attribute. Text comparison includes the prefix when the text contains a colon after
 * its first character. Attribute comparison uses namespace and name only, and the hash code
 * follows the same rule. ToString writes prefix:name followed by the value in quotes.
 */
namespace ft220W
{
    using System;

    internal sealed class ScriptAttribute : TsQ
    {
        internal string Name;

        internal string Namespace;

        internal string Prefix;

        internal string Value;

        public ScriptAttribute(string name, string ns, string prefix, string value)
        {
            this.Name = name;
            this.Namespace = ns;
            this.Prefix = prefix;
            this.Value = value;
        }

        /// <summary>
        /// Empty strings rather than nulls let Matches, Equals and ToString work on a default
        /// instance.
        /// </summary>
        public ScriptAttribute()
        {
            this.Name = "";
            this.Namespace = "";
            this.Prefix = "";
            this.Value = "";
        }

        public string GetName()
        {
            return this.Name;
        }

        public string GetPrefix()
        {
            return this.Prefix;
        }

        public string GetValue()
        {
            return this.Value;
        }

        public bool Matches(string text)
        {
            // A leading colon is not counted, so ":b" is compared with Name alone, while "a:b"
            // matches Prefix "a" and Name "b".
            if (text.IndexOf(':') > 0)
            {
                return text.Equals(this.Prefix + ":" + this.Name);
            }

            return text.Equals(this.Name);
        }

        public override bool Equals(object other)
        {
            if (other is string)
            {
                return this.Matches((string)other);
            }

            if (other is ScriptAttribute)
            {
                ScriptAttribute attribute = (ScriptAttribute)other;
                return this.Namespace.Equals(attribute.Namespace) && this.Name.Equals(attribute.Name);
            }

            return base.Equals(other);
        }

        public override int GetHashCode()
        {
            // The hash uses namespace and name only, matching the attribute Equals override.
            return ((this.Namespace ?? "").GetHashCode() * 31) ^ (this.Name ?? "").GetHashCode();
        }

        public override string ToString()
        {
            dEB builder = new dEB();
            if (this.Prefix.Length > 0)
            {
                builder.lT(this.Prefix + ":");
            }

            // A value containing a double quote is wrapped in single quotes, so a value of say
            // "hi" is written as name='say "hi"'.
            char quote = (this.Value.IndexOf('"') >= 0) ? '\'' : '"';
            builder.lT(string.Concat(new string[] {
                this.Name, 
                "=", 
                quote.ToString(), 
                this.Value, 
                quote.ToString()
            }));
            return builder.ToString();
        }

        public override object Clone()
        {
            return this.MemberwiseClone();
        }
    }
}
