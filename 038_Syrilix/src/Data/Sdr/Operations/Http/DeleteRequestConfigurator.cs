/*
 * Turns a delete RecordOperation into an HTTP DELETE by setting only the method and attaching no
 * body. Any other operation passes through untouched, so it can sit alongside other configurators
 * in a collection.
 */
using Syrilix.Common;
using System.Net.Http;
using System.Threading.Tasks;
namespace Syrilix.Data.Sdr.Operations.Http
{
    /// <summary>
    /// The <see cref="DeleteRequestConfigurator" />
    /// </summary>
    internal class DeleteRequestConfigurator : IHttpRequestRecordOperationConfigurator
    {
        /// <summary>
        /// Configure
        /// </summary>
        /// <param name="request"></param>
        /// <param name="recordOperation"></param>
        /// <returns></returns>
        /// <inheritdoc />
        public Task Configure(HttpRequestMessage request, Schema schema, RecordOperation recordOperation)
        {
            if (recordOperation.Operation != Operation.Delete)
            {
                return TaskExtender.Void;
            }
            request.Method = HttpMethod.Delete;
            return TaskExtender.Void;
        }
    }
}
