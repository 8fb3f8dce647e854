/*
 * Supplies the Accept header value and turns a response body into records.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace Syrilix.Data.Sdr.Operations.Http
{
    public interface IHttpSerializationManager
    {
        string AcceptedMediaTypes { get; }

        Task<IEnumerable<Record>> Deserialize(HttpResponseMessage response);
    }
}
