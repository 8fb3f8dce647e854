/*
 * Combines several configurators into one, awaiting each in enumeration order, so later ones see,
 * and may overwrite, what earlier ones set on the request.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace Syrilix.Data.Sdr.Operations.Http
{
    public class HttpRequestConfiguratorCollection : IHttpRequestRecordOperationConfigurator
    {
        private readonly IEnumerable<IHttpRequestRecordOperationConfigurator> _configurators;

        public HttpRequestConfiguratorCollection(IEnumerable<IHttpRequestRecordOperationConfigurator> configurators)
        {
            _configurators = configurators;
        }

        public async Task Configure(HttpRequestMessage request, Schema schema, RecordOperation recordOperation)
        {
            // The sequence is enumerated again on each call, and an empty one leaves the request
            // untouched.
            foreach (var x in _configurators)
                await x.Configure(request, schema, recordOperation);
        }
    }
}
