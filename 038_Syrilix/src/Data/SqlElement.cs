/*
 * A parsed name with an optional alias, where an empty string means no alias. Equality compares
 * both parts, while ToString returns only the name.
 */
using System;

namespace Syrilix.Data
{
    internal class SqlElement : IEquatable<SqlElement>
    {
        /// <summary>
        /// The empty alias here matches what the parser stores when no AS follows.
        /// </summary>
        public SqlElement(string name)
        {
            Name = name;
            Alias = string.Empty;
        }

        public SqlElement(string name, string alias)
        {
            Name = name;
            Alias = alias;
        }

        public string Name { get; private set; }

        public string Alias { get; private set; }

        public bool Equals(SqlElement other)
        {
            return (other.Name == Name && other.Alias == Alias);
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
