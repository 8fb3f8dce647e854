/*
 * Turns a request into an HTTP DELETE for delete operations; requests for other operations pass
 * through unchanged, and no body or URL change is made.
 */
using System.Net.Http;
using System.Threading.Tasks;
using Syrilix.CloudConnector.Common;

namespace Syrilix.Data.Sdr.Operations.Http
{
    public class DeleteRequestConfigurator : IHttpRequestRecordOperationConfigurator
    {
        public Task Configure(HttpRequestMessage request, Schema schema, RecordOperation recordOperation)
        {
            if (recordOperation.Operation != Operation.Delete)
                return TaskExtender.Void;
            
            request.Method = HttpMethod.Delete;

            return TaskExtender.Void;
        }
    }
}
