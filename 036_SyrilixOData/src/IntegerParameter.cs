/*
 * Binds one integer query option to an ODataQuery through caller-supplied getter and setter
 * delegates. Read parses the text and stores it, falling back to the default when the text is null
 * or empty. A value equal to the default counts as unset.
 */
using System;

using Syrilix.Common;

namespace Syrilix.OData
{
    internal class IntegerParameter : ODataQueryParameter
    {
        private readonly Action<ODataQuery, int> _writeValue;
        private readonly Func<ODataQuery, int> _readValue;
        private readonly int _defaultValue;

        public IntegerParameter(string name, Action<ODataQuery, int> writeValue, Func<ODataQuery, int> readValue, int defaultValue)
        {
            Name = name;

            _writeValue = writeValue;
            _readValue = readValue;
            _defaultValue = defaultValue;
        }

        public override void Read(ODataQuery query, string queryValue)
        {
            int value = _defaultValue;

            if (!string.IsNullOrEmpty(queryValue))
                try
                {
                    // Format errors are rethrown with the parameter name and offending text; other
                    // exceptions from int.Parse are not caught here.
                    value = int.Parse(queryValue);
                }
                catch (FormatException ex)
                {
                    throw ErrorHandling.CreateException(ex, "The value '{0}' is not valid for query-parameter '{1}': {2}",
                                                        queryValue, Name, ex.Message);
                }

            _writeValue(query, value);
        }

        public override string Name { get; }

        protected override string ToStringValue(ODataQuery query)
        {
            return _readValue(query)
                .ToString();
        }

        protected override bool HasValue(ODataQuery query)
        {
            // With default 0, a stored 0 reports no value, so the parameter is treated as absent.
            return _readValue(query) != _defaultValue;
        }
    }
}
