using System.Collections.Generic;

namespace Syrilix.OData
{
    /// <summary>
    /// One $-parameter of a query string: reads its value into a query and writes it back.
    /// </summary>
    internal interface IODataQueryParameter
    {
        string Name { get; }

        void Read(ODataQuery query, string queryValue);

        void Write(ODataQuery query, IDictionary<string, string> queryParameters);
    }
}
