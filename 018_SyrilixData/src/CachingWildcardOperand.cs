/*
 * Wraps another wildcard operand and keeps its value and regexes after the first call, so later
 * calls skip the inner work.
 */
using System.Data;
using System.Text.RegularExpressions;

namespace Syrilix.Data
{
    internal class CachingWildcardOperand : IWildcardOperand
    {
        private readonly IWildcardOperand _innerWildcardOperand;
        private string _value;
        private Regex _regex;
        private Regex _caseSensitiveRegex;

        public CachingWildcardOperand(IWildcardOperand innerWildcardOperand)
        {
            _innerWildcardOperand = innerWildcardOperand;
        }

        public bool ContainsWildcards
        {
            get
            {
                return _innerWildcardOperand.ContainsWildcards;
            }
        }

        public string GetValue(DataRow row)
        {
            // Only a non-empty value is cached; once cached, the row argument of later calls is
            // ignored, while a null or empty result makes the next call ask the inner operand
            // again.
            if (string.IsNullOrEmpty(_value))
            {
                _value = _innerWildcardOperand.GetValue(row);
            }
            return _value;
        }

        public Regex CreateRegex(DataRow row, bool isCaseSensitive)
        {
            // Case-sensitive and case-insensitive regexes are cached in separate fields, each
            // built on its first request.
            if (isCaseSensitive)
            {
                return _caseSensitiveRegex
                    ??
                    (_caseSensitiveRegex = _innerWildcardOperand.CreateRegex(row, true));
            }
            
            return _regex
                                    ??
                    (_regex = _innerWildcardOperand.CreateRegex(row, false));
        }
    }
}
