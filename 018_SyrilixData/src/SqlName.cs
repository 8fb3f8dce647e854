/*
 * Holds a SQL identifier's text plus a flag for whether it was written in brackets. ToString puts
 * the brackets back, but equality and hashing use only the text and the exact runtime type, so
 * "[Id]" and "Id" compare equal.
 */
namespace Syrilix.Data
{
    public class SqlName
    {
        /// <summary>
        /// Affects only ToString output and is ignored by Equals and GetHashCode.
        /// </summary>
        private readonly bool _originallyHadBrackets;

        protected SqlName(SqlName name)
        : this(name.Name, name._originallyHadBrackets)
        {
            
        }

        public SqlName(string name)
            : this(name, false)
        { }

        public SqlName(string name, bool originallyHadBrackets)
        {
            Name = name;
            _originallyHadBrackets = originallyHadBrackets;
        }

        /// <summary>
        /// Builds a new instance on each access.
        /// </summary>
        public static SqlName Empty { get { return new SqlName(""); } }
        public string Name { get; }
        public override string ToString()
        {
            return _originallyHadBrackets
                ? "[" + Name + "]"
                : Name;
        }

        protected bool Equals(SqlName other)
        {
            return Name == other.Name;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // A subclass instance never equals a base SqlName, even when the Name matches.
            if (obj.GetType() != GetType()) return false;
            return Equals((SqlName)obj);
        }

        public override int GetHashCode()
        {
            // Uses only Name, matching Equals, and a null Name hashes to 0.
            return Name != null ? Name.GetHashCode() : 0;
        }

        public static bool operator ==(SqlName left, SqlName right)
        {
            // object.Equals handles null operands first, so two nulls compare equal.
            return Equals(left, right);
        }

        public static bool operator !=(SqlName left, SqlName right)
        {
            return !Equals(left, right);
        }

        public static implicit operator SqlName(string name)
        {
            // The result is a plain SqlName, so it matches a plain SqlName with the same text.
            return new SqlName(name);
        }
    }
}
