/*
 * Reads and writes the OData $expand query option. Read either splits a plain comma list into
 * expanded fields with no selected properties, or, when any expansion carries an inner
 * ($select=...), hands the whole value to ExpandedFieldParser. ToStringValue writes the fields
 * back in the same form, and HasValue tells the base class whether there is anything to write.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Syrilix.OData
{
    internal class ExpandParameter : ODataQueryParameter
    {
        public override string Name
        {
            get { return "$expand"; }
        }

        /// <summary>
        /// Matches "($select=" followed lazily by anything up to the first ")":
        /// "Orders($select=Id,Date),Customer" matches, so the whole string goes to the parser,
        /// while "Orders,Customer" takes the plain split.
        /// </summary>
        const string V4_EXPAND_PATTERN = @"\(\$select=[^\)]*?\)"; 
        static Regex V4_EXPAND_REGEX = new Regex(V4_EXPAND_PATTERN, RegexOptions.Compiled); 

        public override void Read(ODataQuery query, string queryValue)
        {
            if (string.IsNullOrEmpty(queryValue))
                return;

            if (V4_EXPAND_REGEX.IsMatch(queryValue))
            {
                ReadWithInnerSelect(query, queryValue);
            }
            else
            {
                // Split keeps empty entries, so "a,,b" adds an expansion with an empty name; Trim
                // only removes the spaces around each name.
                foreach (string expand in queryValue.Split(',').Select(x => x.Trim()).ToList())
                {
                    query.AddExpand(new ODataExpandedField(expand, new List<string>()));
                }
            }
        }

        private static void ReadWithInnerSelect(ODataQuery query, string queryValue)
        {
            var expansions = ExpandedFieldParser.Parse(queryValue);
            foreach (var expansion in expansions)
            {
                query.AddExpand(expansion);

            }
        }

        protected override string ToStringValue(ODataQuery query)
        {
            var value = new StringBuilder();
            foreach (ODataExpandedField expand in query.Expand)
            {
                value.Append(expand.FieldName);
                if (expand.SelectedProperties.Any())
                {
                    value.Append("($select=");
                    value.Append(string.Join(",", expand.SelectedProperties));                    
                    value.Append(")");
                }
                // Each field is followed by a comma and the trailing ones are trimmed at the end:
                // A with [X,Y] and B give "A($select=X,Y),B".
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
