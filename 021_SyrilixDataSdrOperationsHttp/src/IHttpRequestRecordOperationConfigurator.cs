/*
 * Applies one record operation's settings to an outgoing request, or leaves it unchanged.
 */
using System.Net.Http;
using System.Threading.Tasks;

namespace Syrilix.Data.Sdr.Operations.Http
{
    public interface IHttpRequestRecordOperationConfigurator
    {
        Task Configure(HttpRequestMessage request, Schema schema, RecordOperation recordOperation);
    }
}
