/*
 * Binds one integer OData query parameter to an ODataQuery through a pair of delegates. Read
 * parses the query-string text and stores the result through the write delegate. The read delegate
 * supplies both the string form and the check for whether the parameter is set.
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
        private readonly string _name;

        public IntegerParameter(string name, Action<ODataQuery, int> writeValue, Func<ODataQuery, int> readValue, int defaultValue)
        {
            _name = name;
            _writeValue = writeValue;
            _readValue = readValue;
            _defaultValue = defaultValue;
        }

        public override void Read(ODataQuery query, string queryValue)
        {
            // A null or empty value stores the default rather than leaving the query unchanged.
            int value = _defaultValue;

            if (!string.IsNullOrEmpty(queryValue))
            {
                try
                {
                    value = int.Parse(queryValue);
                }
                catch (FormatException exception)
                {
                    // Non-numeric text is rethrown as an error that names the value and the
                    // parameter and includes the parser's message.
                    throw ErrorHandling.CreateException(exception, "The value '{0}' is not valid for query-parameter '{1}': {2}", queryValue, Name, exception.Message);
                }
            }

            _writeValue(query, value);
        }

        public override string Name
        {
            get { return _name; }
        }

        protected override string ToStringValue(ODataQuery query)
        {
            return _readValue(query).ToString();
        }

        protected override bool HasValue(ODataQuery query)
        {
            // A value equal to the default counts as unset. With a default of 0, reading "0" makes
            // HasValue false.
            return _readValue(query) != _defaultValue;
        }
    }
}
