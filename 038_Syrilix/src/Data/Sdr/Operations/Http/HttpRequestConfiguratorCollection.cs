/*
 * Combines several request configurators into one by running them in enumeration order, awaiting
 * each before the next starts, so a later configurator can overwrite the method or content set by
 * an earlier one. With an empty sequence the request is left unchanged.
 */
using Syrilix.Common;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
namespace Syrilix.Data.Sdr.Operations.Http
{
    /// <summary>
    /// The <see cref="HttpRequestConfiguratorCollection" />
    /// </summary>
    internal class HttpRequestConfiguratorCollection : IHttpRequestRecordOperationConfigurator
    {
        private readonly IEnumerable<IHttpRequestRecordOperationConfigurator> _configurators;

        public HttpRequestConfiguratorCollection(IEnumerable<IHttpRequestRecordOperationConfigurator> configurators)
        {
            _configurators = configurators;
        }

        /// <summary>
        /// Configure
        /// </summary>
        /// <param name="request"></param>
        /// <param name="recordOperation"></param>
        /// <returns></returns>
        public async Task Configure(HttpRequestMessage request, Schema schema, RecordOperation recordOperation)
        {
            foreach (IHttpRequestRecordOperationConfigurator configurator in _configurators)
            {
                await configurator.Configure(request, schema, recordOperation);
            }
        }
    }
}
