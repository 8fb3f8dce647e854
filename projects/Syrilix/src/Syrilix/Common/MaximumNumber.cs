using System;

namespace Syrilix.Common
{
    /// <summary>
    /// How many entries to return: a count, or all of them. It travels as text ("10", "All"), e.g. in the
    /// count query parameter of the histories API.
    /// </summary>
    public struct MaximumNumber : IEquatable<MaximumNumber>
    {
        private const string ALL_TEXT = "All";

        private readonly int? _count;

        private MaximumNumber(int? count)
        {
            _count = count;
        }

        public static MaximumNumber All => new MaximumNumber(null);

        public static MaximumNumber One => new MaximumNumber(1);

        public static MaximumNumber Two => new MaximumNumber(2);

        public static MaximumNumber Ten => new MaximumNumber(10);

        public static MaximumNumber Twenty => new MaximumNumber(20);

        /// <summary>
        /// A count of entries.
        /// </summary>
        public static explicit operator MaximumNumber(int count)
        {
            return new MaximumNumber(count);
        }

        /// <summary>
        /// The count; All has none and throws.
        /// </summary>
        public static explicit operator int(MaximumNumber maximumNumber)
        {
            return maximumNumber._count ?? throw new InvalidOperationException("'All' is no count.");
        }

        /// <summary>
        /// Reads the text form: a missing value or "All" (any case) is All, a number is that count; other
        /// text throws a FormatException.
        /// </summary>
        public static explicit operator MaximumNumber(string text)
        {
            if (string.IsNullOrEmpty(text) || text.Equals(ALL_TEXT, StringComparison.OrdinalIgnoreCase))
            {
                return All;
            }
            return new MaximumNumber(int.Parse(text, global::System.Globalization.CultureInfo.InvariantCulture));
        }

        public static bool operator ==(MaximumNumber left, MaximumNumber right) => left.Equals(right);

        public static bool operator !=(MaximumNumber left, MaximumNumber right) => !left.Equals(right);

        public bool Equals(MaximumNumber other) => _count == other._count;

        public override bool Equals(object obj) => obj is MaximumNumber other && Equals(other);

        public override int GetHashCode() => _count.GetHashCode();

        public override string ToString() => _count?.ToString(global::System.Globalization.CultureInfo.InvariantCulture) ?? ALL_TEXT;
    }
}
