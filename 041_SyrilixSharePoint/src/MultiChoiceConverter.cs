/*
 * Converts multi-choice values between a string sequence and the text form "[a],[b]". Splitting
 * takes each bracketed chunk whole, so commas inside brackets stay, and otherwise splits at
 * commas. Joining wraps each item in brackets and separates them with commas.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Syrilix.SharePoint
{
    internal class MultiChoiceConverter : ISharePointFieldConverter
    {
        /// <summary>
        /// Matches either a bracketed chunk with the whitespace around it or a run of non-comma
        /// characters; empty matches at the commas are filtered out below. "[x, y],[z]" splits into
        /// "x, y" and "z", while "a, b" gives "a" and " b" with its leading space.
        /// </summary>
        private static Regex _splitValuesRegex = new Regex(@"\s*\[([^\]]*)\]\s*|\s*[^,]*", RegexOptions.Compiled);
        private static Regex _bracketedValuesRegex = new Regex(@"^\s*\[([^\]]*)\]\s*$", RegexOptions.Compiled);

        public object ConvertToSharePoint(SharePointFieldDefinition field, object value)
        {
            if (value == null)
            {
                return null;
            }

            if (value is System.Collections.Generic.IEnumerable<string>)
            {
                return value;
            }

            string itemValue = value.ToString();

            if (string.IsNullOrEmpty(itemValue))
            {
                // An empty string means no choices and is returned as an empty array, not null.
                return new string[]{};
            }

            // If item value is enclosed by '[[' and ']]', remove them.
            return ConvertToSharePoint(itemValue);
        }

        public static IEnumerable<string> ConvertToSharePoint(string value)
        {
            var items = new List<string>();

            foreach (var item in _splitValuesRegex.Matches(value).Cast<Match>().Select(x => x.Value).Where(x => !string.IsNullOrEmpty(x)))
            {
                var preparedItem = _bracketedValuesRegex.Replace(item, "$1");
                items.Add(preparedItem);
            }

            return items;
        }

        private const string ITEM_FORMAT = "[{0}],";

        public object ConvertFromSharePoint(SharePointFieldDefinition field, object value)
        {
            var values = value as System.Collections.Generic.IEnumerable<string>;
            if (values != null)
            {
                return ConvertFromSharePoint(values);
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

            var result = new StringBuilder();
            foreach (string item in value)
            {
                result.AppendFormat(ITEM_FORMAT, item);
            }

            // ["x", "z"] gives "[x],[z]"; an empty sequence gives "".
            return result.ToString().TrimEnd(',');
        }
    }
}
