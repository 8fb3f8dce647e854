/*
 * Turns an OData JSON error found at the $.error path into a thrown ODataErrorException that
 * carries the message, code, server-side type and stack trace.
 */
using System.Threading.Tasks;
using Syrilix.Http.ErrorHandlers;
using Syrilix.OData;

namespace Syrilix.OData
{
    internal class ODataJsonErrorHandler<T> : JsonContentErrorHandler<T> where T : ODataJsonErrorBase
    {
        public ODataJsonErrorHandler() : base("$.error")
        {
        }

        protected override Task Check(T error)
        {
            throw new ODataErrorException(error.GetFullMessage(), error.Code, error.GetOriginalType(), error.GetOriginalStackTrace());
        }
    }
}
