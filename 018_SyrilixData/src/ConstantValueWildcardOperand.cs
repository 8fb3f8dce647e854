/*
 * Wildcard operand for a literal pattern that hands wildcard detection, substitution and regex
 * building to a shared WildcardConfiguration; the row argument is not used.
 */
using System.Data;
using System.Text.RegularExpressions;

namespace Syrilix.Data
{
    internal class ConstantValueWildcardOperand : IWildcardOperand
    {
        private readonly string _value;
        private readonly WildcardConfiguration _wildcardConfiguration;

        public ConstantValueWildcardOperand(string value, WildcardConfiguration wildcardConfiguration)
        {
            _value = value;
            _wildcardConfiguration = wildcardConfiguration;
        }

        public bool ContainsWildcards
        {
            get
            {
                return _wildcardConfiguration.ContainsWildcards(_value);
            }
        }

        public string GetValue(DataRow row)
        {
            // Replaces each match-all wildcard with "a" and each match-one wildcard with "_"; with
            // '%' and '_' as wildcards, "ab%" becomes "aba".
            string value = _wildcardConfiguration.ReplaceMatchAllWildcard(_value, "a");
            value = _wildcardConfiguration.ReplaceMatchOneWildcard(value, "_");
            return value;
        }

        public Regex CreateRegex(DataRow row, bool isCaseSensitive)
        {
            return _wildcardConfiguration.CreateRegex(_value, isCaseSensitive);
        }
    }
}
