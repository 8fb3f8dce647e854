/*
 * Parses and writes the OData $orderby query option. Text such as "Name desc, Age" becomes ordered
 * sort entries on an ODataQuery, and those entries are written back as text.
 */
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Syrilix.Common;

namespace Syrilix.OData
{
    internal class OrderByParameter : ODataQueryParameter
    {
        /// <summary>
        /// Each match is one term: a field name without commas or spaces, optionally followed by
        /// one space and asc or desc in any case, ending at a comma or the end of the string.
        /// </summary>
        private static readonly Regex _orderByRegex = new Regex(@"\s*(?<field>[^, ]+)\s*( (?<sort>desc|asc))?(,|$)", RegexOptions.IgnoreCase | RegexOptions.Compiled);

        public override void Read(ODataQuery query, string queryValue)
        {
            if (String.IsNullOrEmpty(queryValue)) return;

            var matches = _orderByRegex.Matches(queryValue);
            // A value is rejected only when no term matches at all.
            if(matches.Count == 0)
                throw ErrorHandling.CreateException("The value '{0}' is not valid for query-parameter '{1}'!", queryValue, Name);

            foreach (Match match in matches)
            {
                var sortOrder = ODataSortOrder.Ascending;
                
                var field = match.Groups["field"].Value;
                var sort = match.Groups["sort"].Value;

                // A missing sort word or "asc" keeps the default ascending order. Trace: "Name
                // desc, Age" gives Name descending, then Age ascending.
                if (match.Groups["sort"].Success && sort.EqualsIgnoreCase("desc"))
                    sortOrder = ODataSortOrder.Descending;
                
                query.AddOrderBy(field, sortOrder);
            }
        }
        public override string Name
        {
            get { return "$orderby"; }
        }

        protected override string ToStringValue(ODataQuery query)
        {
            var result = new StringBuilder();
            foreach (var field in query.OrderBy)
            {
                result.Append(field.FieldName);
                if (field.SortOrder == ODataSortOrder.Descending)
                    result.Append(" desc");
                result.Append(',');
            }
            // Ascending entries get no suffix, and the final comma is trimmed, so the trace above
            // is written as "Name desc,Age".
            return result.ToString().TrimEnd(',');
        }

        protected override bool HasValue(ODataQuery query)
        {
            return query.OrderBy.Any();
        }
    }
}
