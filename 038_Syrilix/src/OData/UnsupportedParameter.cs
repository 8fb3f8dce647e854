/*
 * Stands for an OData option that is accepted but ignored. Reading it only logs a warning with its
 * name, and it never adds output because HasValue is always false.
 */
using Syrilix.Diagnostics;

namespace Syrilix.OData
{
    internal class UnsupportedParameter : ODataQueryParameter
    {
        private readonly string _name;

        public UnsupportedParameter(string name)
        {
            _name = name;
        }

        public override void Read(ODataQuery query, string queryValue)
        {
            Logger.Write(LoggingLevel.Warning, "The OData-parameter '{0}' is currently not supported and will be ignored!", Name);
        }
        public override string Name
        {
            get { return _name; }
        }

        protected override string ToStringValue(ODataQuery query)
        {
            return string.Empty;
        }

        protected override bool HasValue(ODataQuery query)
        {
            return false;
        }
    }
}
