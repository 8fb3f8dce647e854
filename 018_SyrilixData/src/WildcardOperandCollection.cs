/*
 * Combines several wildcard operands into one regex that matches when any of them matches; it has
 * no single value.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Syrilix.Common;

namespace Syrilix.Data
{
    internal class WildcardOperandCollection : IWildcardOperand
    {
        private readonly IEnumerable<IWildcardOperand> _wildcardOperands;

        public WildcardOperandCollection(IEnumerable<IWildcardOperand> wildcardOperands)
        {
            _wildcardOperands = wildcardOperands;
        }

        public bool ContainsWildcards
        {
            get
            {
                // Always reports wildcards, whatever the inner operands hold.
                return true;
            }
        }

        public string GetValue(DataRow row)
        {
            throw ErrorHandling.CreateException("GetValue is not supported for operand-collections!");
        }

        public Regex CreateRegex(DataRow row, bool isCaseSensitive)
        {
            var stringBuilder = new StringBuilder();
            // Only each inner regex's pattern text is kept, so their own options are dropped and
            // replaced by the options set below.
            foreach (var regex in _wildcardOperands.Select(x => x.CreateRegex(row, isCaseSensitive).ToString()))
            {
                stringBuilder.Append(regex);
                stringBuilder.Append("|");
            }

            var options = RegexOptions.IgnoreCase;
            if (isCaseSensitive)
            {
                options = RegexOptions.None;
            }

            // Patterns are joined with '|' and the trailing one trimmed; an empty collection gives
            // an empty pattern, which matches every string.
            var result = new Regex(stringBuilder.ToString().TrimEnd('|'), RegexOptions.Compiled | options);
            return result;
        }
    }
}
