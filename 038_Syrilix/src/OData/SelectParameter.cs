/*
 * Reads and writes the OData $select option as a comma-separated list of field names on an
 * ODataQuery.
 */
using System;
using System.Linq;
using System.Text;

namespace Syrilix.OData
{
    internal class SelectParameter : ODataQueryParameter
    {
        public override void Read(ODataQuery query, string queryValue)
        {
            if (String.IsNullOrEmpty(queryValue)) return;

            // Each segment is trimmed, so "Id, Name" adds Id and Name in that order.
            var fields = queryValue.Split(',').Select(x => x.Trim()).ToList();
            foreach (var field in fields)
            {
                query.AddSelect(field);
            }
        }
        public override string Name
        {
            get { return "$select"; }
        }

        protected override string ToStringValue(ODataQuery query)
        {
            var result = new StringBuilder();
            foreach (var field in query.Select)
            {
                result.Append(field.FieldName);
                result.Append(',');
            }
            // Names are joined with commas and the trailing comma is removed. An empty selection
            // is never written, because HasValue is then false.
            return result.ToString().TrimEnd(',');
        }

        protected override bool HasValue(ODataQuery query)
        {
            return query.Select.Any();
        }
    }
}
