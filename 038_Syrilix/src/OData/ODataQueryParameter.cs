/*
 * Base for OData parameter handlers: subclasses parse a value into a query and say whether and how
 * the query holds one, and Write syncs that state into a parameter dictionary.
 */
using System.Collections.Generic;

namespace Syrilix.OData
{
    internal abstract class ODataQueryParameter : IODataQueryParameter
    {
        public abstract void Read(ODataQuery query, string queryValue);
        public abstract string Name { get; }
        protected abstract string ToStringValue(ODataQuery query);
        protected abstract bool HasValue(ODataQuery query);

        public void Write(ODataQuery query, IDictionary<string, string> queryParameters)
        {
            // Without a value the key is removed, so a stale entry already in the dictionary does
            // not linger.
            if (!HasValue(query))
            {
                if (queryParameters.ContainsKey(Name))
                {
                    queryParameters.Remove(Name);
                }

                return;
            }

            queryParameters[Name] = ToStringValue(query);
        }
    }
}
