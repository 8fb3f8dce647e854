/*
 * Pairs a value before a change with the value after it as a key whose equality ignores case on
 * both parts. The hash is combined from case-insensitive hashes of the two parts, so equal keys
 * land in the same bucket of a hash-based collection.
 */
namespace Syrilix.Common
{
    public class ChangeKey
    {
        public string ChangedFrom { get; }

        public string ChangedTo { get; }

        public ChangeKey(string changedFrom, string changedTo)
        {
            ChangedFrom = changedFrom;
            ChangedTo = changedTo;
        }

        public override bool Equals(object obj)
        {
            var other = obj as ChangeKey;
            if (other == null)
            {
                return false;
            }

            // Both parts must match, so ("Name", "Title") equals ("name", "TITLE") but not
            // ("name", "Label").
            return ChangedFrom.EqualsIgnoreCase(other.ChangedFrom) && ChangedTo.EqualsIgnoreCase(other.ChangedTo);
        }

        public override int GetHashCode()
        {
            // Hashes with the comparison EqualsIgnoreCase uses, so keys that are equal ignoring case
            // hash the same.
            return System.StringComparer.CurrentCultureIgnoreCase.GetHashCode(ChangedFrom) ^ System.StringComparer.CurrentCultureIgnoreCase.GetHashCode(ChangedTo);
        }

        public override string ToString()
        {
            return $"Change from '{ChangedFrom}' to '{ChangedTo}'";
        }
    }
}
