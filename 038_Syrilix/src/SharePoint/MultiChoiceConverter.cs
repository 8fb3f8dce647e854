/*
 * Converts multi-choice values between the text form "[a],[b]" and sequences of strings. Text is
 * split into bracketed items or runs of non-comma characters, empty matches are discarded, and
 * each fully bracketed item is unwrapped. Sequences are written back as bracketed items joined by
 * commas. The static string overloads also serve LookupConverter and UserConverter.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Syrilix.SharePoint
{
    internal class MultiChoiceConverter : ISharePointFieldConverter
    {
        private const string BRACKETED_VALUES_REGEX = @"\s*\[([^\]]*)\]\s*";

        private const string ITEM_FORMAT = "[{0}],";

        /// <summary>
        /// The alternatives are tried left to right: a bracketed item, which may contain commas,
        /// wins first; otherwise the text up to the next comma matches. The second alternative also
        /// matches an empty string at each comma, and the Where filter drops those.
        /// </summary>
        private static Regex _splitValuesRegex = new Regex(BRACKETED_VALUES_REGEX + @"|\s*[^,]*", RegexOptions.Compiled);

        private static Regex _bracketedValuesRegex = new Regex(@"^" + BRACKETED_VALUES_REGEX + "$", RegexOptions.Compiled);

        public object ConvertToSharePoint(SharePointFieldDefinition field, object value)
        {
            if (value == null)
            {
                return null;
            }

            if (value is IEnumerable<string>)
            {
                return value;
            }

            var stringValue = value.ToString();

            if (string.IsNullOrEmpty(stringValue))
            {
                return new string[0];
            }

            return ConvertToSharePoint(stringValue);
        }

        public static IEnumerable<string> ConvertToSharePoint(string value)
        {
            var result = new List<string>();

            foreach (var item in _splitValuesRegex.Matches(value).Cast<Match>().Select(x => x.Value).Where(x => !string.IsNullOrEmpty(x)))
            {
                // "[a], [b]" yields "a" and "b". Unbracketed "x, y" yields "x" and " y" with the
                // space kept. "[a" stays unchanged because it has no closing bracket.
                var convertedValue = _bracketedValuesRegex.Replace(item, "$1");

                result.Add(convertedValue);
            }

            return result;
        }

        public object ConvertFromSharePoint(SharePointFieldDefinition field, object value)
        {
            var enumerableValue = value as IEnumerable<string>;
            if (enumerableValue != null)
            {
                return ConvertFromSharePoint(enumerableValue);
            }

            return value;
        }

        public static string ConvertFromSharePoint(IEnumerable<string> value)
        {
            if (value == null)
            {
                return string.Empty;
            }

            value = value.ToList();
            var sb = new StringBuilder();
            foreach (var item in value)
            {
                sb.AppendFormat(ITEM_FORMAT, item);
            }

            // {"a","b"} becomes "[a],[b]" after the trailing comma is trimmed; an empty sequence
            // gives "".
            return sb.ToString().TrimEnd(',');
        }
    }
}
