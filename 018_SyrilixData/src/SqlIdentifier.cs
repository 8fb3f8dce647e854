/*
 * Models a SQL name with optional dot-separated prefixes and an optional alias; the string-based
 * constructors all funnel into the one taking SqlName values. ToString writes the prefixes, then
 * the base name, then " AS alias" when an alias is present. Equality and hashing combine the base
 * name, the alias and the prefix sequence, and a plain string counts as equal when it matches the
 * rendered text.
 */
using System.Collections.Generic;
using System.Linq;

namespace Syrilix.Data
{
    public class SqlIdentifier : SqlName
    {
        private readonly SqlName _alias;

        private readonly IList<SqlName> _prefixes;

        /// <summary>
        /// Builds a new instance on every access, so callers never share one object.
        /// </summary>
        public static SqlIdentifier Empty => new SqlIdentifier("");

        public SqlIdentifier(string name)
            : this(new string[] { }, name, "")
        {
        }

        public SqlIdentifier(string name, string alias)
            : this(new string[] { }, name, alias)
        {
        }

        public SqlIdentifier(IEnumerable<string> prefixes, string name)
            : this(prefixes, name, "")
        {
        }

        /// <summary>
        /// Each string is wrapped in a SqlName, and the shorter constructors pass an empty alias
        /// string to mean no alias.
        /// </summary>
        public SqlIdentifier(IEnumerable<string> prefixes, string name, string alias)
            : this(prefixes.Select(x => new SqlName(x)), new SqlName(name), new SqlName(alias))
        {
        }

        public SqlIdentifier(IEnumerable<SqlName> prefixes, SqlName name, SqlName alias)
            : base(name)
        {
            _alias = alias;
            // Prefixes are copied into a new list, so later changes to the caller's sequence do
            // not affect this identifier.
            _prefixes = new List<SqlName>(prefixes);
        }

        public string[] Prefixes => _prefixes.Select(x => x.Name).ToArray();

        public string Alias => _alias.Name;

        public override string ToString()
        {
            string originalString = base.ToString();
            // A dot follows each prefix, so prefixes dbo and sales with the name Orders give
            // "dbo.sales.Orders".
            string prefixesString = _prefixes.Aggregate("", (aggregate, element) => aggregate + element + ".");
            originalString = prefixesString + originalString;
            // The alias is written only when it is not Empty, not null and has a non-empty Name;
            // alias o on the example above gives "dbo.sales.Orders AS o".
            if (_alias != SqlName.Empty && _alias != null && !string.IsNullOrEmpty(_alias.Name))
            {
                return string.Format("{0} AS {1}", originalString, _alias);
            }

            return originalString;
        }

        protected bool Equals(SqlIdentifier other)
        {
            // Prefixes must match in the same order, not just as the same set.
            return base.Equals(other) && Equals(_alias, other._alias)
                && _prefixes.SequenceEqual(other._prefixes);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // A string is compared with the rendered text, so "dbo.Orders" equals an identifier
            // with prefix dbo and name Orders.
            if (obj is string)
            {
                return ((string)obj).Equals(ToString());
            }

            // The runtime types must match exactly, so an instance of a subclass is never equal to
            // a plain SqlIdentifier.
            if (obj.GetType() != GetType())
            {
                return false;
            }

            return Equals((SqlIdentifier)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                int hashCode = base.GetHashCode();
                // Multiplying by 397 before each XOR makes field order matter, and the prefixes
                // fold into one value the same way.
                hashCode = (hashCode * 397) ^ (_alias != null ? _alias.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (_prefixes != null
                    ? _prefixes.Aggregate(0, (hash, prefix) => (hash * 397) ^ ((object)prefix != null ? prefix.GetHashCode() : 0))
                    : 0);
                return hashCode;
            }
        }

        public static bool operator ==(SqlIdentifier left, SqlIdentifier right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(SqlIdentifier left, SqlIdentifier right)
        {
            return !Equals(left, right);
        }

        /// <summary>
        /// Lets a plain string stand where an identifier is expected, giving one with no prefixes
        /// and no alias.
        /// </summary>
        public static implicit operator SqlIdentifier(string name)
        {
            return new SqlIdentifier(name);
        }
    }
}
