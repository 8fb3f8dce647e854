using System;

namespace Syrilix.Web
{
    /// <summary>
    /// The key of a persisted value: the scope it belongs to (for example one sign-in of one user at
    /// one site) and its name inside that scope. Keys compare ignoring case.
    /// </summary>
    public sealed class ScopedKey : IEquatable<ScopedKey>
    {
        public ScopedKey(string scope, string localName)
        {
            Scope = scope ?? string.Empty;
            LocalName = localName ?? string.Empty;
        }

        public string Scope { get; }

        public string LocalName { get; }

        public bool Equals(ScopedKey other)
        {
            return other != null &&
                   string.Equals(Scope, other.Scope, StringComparison.OrdinalIgnoreCase) &&
                   string.Equals(LocalName, other.LocalName, StringComparison.OrdinalIgnoreCase);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as ScopedKey);
        }

        public override int GetHashCode()
        {
            return StringComparer.OrdinalIgnoreCase.GetHashCode(Scope) * 397 ^
                   StringComparer.OrdinalIgnoreCase.GetHashCode(LocalName);
        }

        public override string ToString()
        {
            return Scope + ":" + LocalName;
        }
    }
}
