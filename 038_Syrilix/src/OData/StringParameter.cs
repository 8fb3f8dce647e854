/*
 * Adapts a plain string query option to ODataQuery through two delegates supplied by the caller:
 * one stores the raw value on the query, the other reads it back for output.
 */
using System;

namespace Syrilix.OData
{
    internal class StringParameter : ODataQueryParameter
    {
        private readonly string _name;
        private readonly Action<ODataQuery, string> _writeValue;
        private readonly Func<ODataQuery, string> _readValue;

        public StringParameter(string name, Action<ODataQuery, string> writeValue, Func<ODataQuery, string> readValue)
        {
            _name = name;
            _writeValue = writeValue;
            _readValue = readValue;
        }

        public override string Name
        {
            get { return _name; }
        }

        protected override string ToStringValue(ODataQuery query)
        {
            return _readValue(query);
        }

        protected override bool HasValue(ODataQuery query)
        {
            // A null or empty value read back counts as absent, so the option is left out.
            return !String.IsNullOrEmpty(_readValue(query));
        }

        public override void Read(ODataQuery query, string queryValue)
        {
            // Unlike the list parameters, the value is passed on unchanged, even when it is null
            // or empty.
            _writeValue(query, queryValue);
        }
    }
}
