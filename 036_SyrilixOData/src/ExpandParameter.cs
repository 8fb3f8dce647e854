/*
 * Reads and writes the $expand query option, keeping in the ODataQuery each expanded navigation
 * path with an optional inner $select list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Syrilix.Common;
using Syrilix.Diagnostics;

namespace Syrilix.OData
{
    internal class ExpandParameter : ODataQueryParameter
    {
        /// <summary>
        /// Matches an inline "($select=...)" clause up to the first closing parenthesis, which
        /// marks V4-style nested selection.
        /// </summary>
        private const string V4_EXPAND_PATTERN = @"\(\$select=[^\)]*?\)";
        private static Regex V4_EXPAND_REGEX = new Regex(V4_EXPAND_PATTERN, RegexOptions.Compiled);
    
        public override string Name
        {
            get { return "$expand"; }
        }

        public override void Read(ODataQuery query, string queryValue)
        {
            // An empty or null value leaves the existing expansions untouched.
            if (string.IsNullOrEmpty(queryValue))
            {
                return;
            }

            // Values with an inner $select go to ExpandedFieldParser. Plain lists are split on
            // commas and trimmed, so "Orders, Customer" adds "Orders" and "Customer" with empty
            // selections.
            if (V4_EXPAND_REGEX.IsMatch(queryValue))
            {
                ReadWithInnerSelect(query, queryValue);
            }
            else
            {
                foreach (string expandPath in queryValue.Split(',').Select(x => x.Trim()).ToList())
                {
                    query.AddExpand(new ODataExpandedField(expandPath, new List<string>()));
                }
            }
        }

        private static void ReadWithInnerSelect(ODataQuery query, string queryValue)
        {
            foreach (var field in ExpandedFieldParser.Parse(queryValue))
            {
                query.AddExpand(field);
            }
        }

        protected override string ToStringValue(ODataQuery query)
        {
            var value = new StringBuilder();

            // Fields are written back in query order, for example
            // "Orders($select=Id,Date),Customer". Each field gets a trailing comma, and only the
            // final one is trimmed.
            foreach (var field in query.Expand)
            {
                value.Append(field.FieldName);

                if (field.SelectedProperties.Any())
                {
                    value.Append("($select=");
                    value.Append(string.Join(",", field.SelectedProperties));
                    value.Append(")");
                }

                value.Append(',');
            }

            return value.ToString().TrimEnd(',');
        }

        protected override bool HasValue(ODataQuery query)
        {
            return query.Expand.Any();
        }
    }
}
