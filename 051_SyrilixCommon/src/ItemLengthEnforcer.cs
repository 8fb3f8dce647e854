/*
 * Caps a string at MaxLength characters: null, empty and short-enough values are returned as they
 * are, while longer ones either throw NamingRestrictionViolationException when ThrowException is
 * set or keep their first MaxLength characters, e.g. MaxLength 3 turns "abcdef" into "abc".
 */
using Syrilix.NamingEnforcing;

namespace Syrilix.Common
{
    public class ItemLengthEnforcer : RestrictionEnforcer
    {
        protected readonly int MaxLength;

        public ItemLengthEnforcer(int maxLength) : this(maxLength, false)
        {
        }

        public ItemLengthEnforcer(int maxLength, bool throwException) : base(throwException)
        {
            MaxLength = maxLength;

            // A maximum below 1 is rejected at construction, so every instance allows at least one
            // character.
            if (MaxLength < 1)
            {
                throw ErrorHandling.CreateException("Maximum length '{0}' is too small.", MaxLength);
            }
        }

        protected override string GetEscapedValue(string value, string originalValue)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            if (value.Length <= MaxLength)
            {
                return value;
            }

            if (ThrowException)
            {
                throw ErrorHandling.CreateException<NamingRestrictionViolationException>(
                    "Value exceeds the maximum length of {0} characters: {1}", MaxLength, value);
            }

            return value.Substring(0, MaxLength);
        }
    }
}
