using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;

using Syrilix.Http.ErrorHandlers;

namespace Syrilix.OData
{
    /// <summary>
    /// Implementation of an error-handler to be applied on responses from OData-service-calls
    /// having their error-data in the body of the response.
    /// </summary>
    /// <typeparam name="T">The type of the error-information that can be extracted from the response-body (must be or inherit from ODataJsonErrorBase).</typeparam>
    [SuppressMessage(Suppression.CATEGORY_NAMING, Suppression.ID_NAMING_RULE_VIOLATION)]
    public class ODataJsonErrorHandler<T> : JsonContentErrorHandler<T> where T : ODataJsonErrorBase
    {
        /// <summary>
        /// Create a new ODataJsonErrorHandler with the default Json-Path to the OData-errors.
        /// </summary>
        public ODataJsonErrorHandler()
            : base("$.error")
        {
        }

        /// <summary>
        /// Check the extracted error-data.
        /// </summary>
        /// <param name="error">The extracted error-data.</param>
        /// <returns></returns>
        protected override Task Check(T error)
        {
            // Check never returns normally: any error object found under "$.error" is turned into
            // an exception, so reaching this method means the call failed.
            throw new ODataErrorException(error.GetFullMessage(), error.Code, error.GetOriginalType(), error.GetOriginalStackTrace());
        }
    }
}
