/*
 * Maps one true/false query-string parameter onto an ODataQuery through caller-supplied write and
 * read delegates. A fixed default is used both when parsing an empty value and when deciding
 * whether the parameter needs to be emitted.
 */
using System;
using Syrilix.Common;

namespace Syrilix.OData
{
    internal class BooleanParameter : ODataQueryParameter
    {
        readonly Action<ODataQuery, bool> _writeValue;
        readonly Func<ODataQuery, bool> _readValue;
        readonly bool _defaultValue;
        
        public BooleanParameter(string name, Action<ODataQuery, bool> writeValue, Func<ODataQuery, bool> readValue, bool defaultValue)
        {
            Name = name;
            _writeValue = writeValue;
            _readValue = readValue;
            _defaultValue = defaultValue;
        }

        public override void Read(ODataQuery query, string queryValue)
        {
            // An empty or null value writes the default. Otherwise Boolean.Parse accepts "true" or
            // "false" in any casing, and a parse failure is rethrown with the raw value and
            // parameter name.
            bool value = _defaultValue;
            if (!string.IsNullOrEmpty(queryValue))
            {
                try
                {
                    value = Boolean.Parse(queryValue);
                }
                catch (FormatException ex)
                {
                    throw ErrorHandling.CreateException(ex, "The value '{0}' is not valid for query-parameter '{1}': {2}", queryValue, Name, ex.Message);
                }
            }

            _writeValue(query, value);
        }

        public override string Name { get; }

        protected override string ToStringValue(ODataQuery query)
        {
            // bool.ToString yields "True" or "False", so it is lowercased to "true" or "false".
            return _readValue(query).ToString().ToLower();
        }

        protected override bool HasValue(ODataQuery query)
        {
            // Reports a value only when it differs from the default.
            return _readValue(query) != _defaultValue;
        }
    }
}
