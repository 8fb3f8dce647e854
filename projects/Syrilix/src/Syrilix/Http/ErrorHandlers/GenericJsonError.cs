using Newtonsoft.Json;

namespace Syrilix.Http.ErrorHandlers
{
    /// <summary>
    /// A JSON error answer of the form { "error": { "message": "Text" } }.
    /// </summary>
    internal class GenericJsonError
    {
        [JsonProperty("error")]
        public ErrorBody Error { get; set; }

        public string GetMessage()
        {
            return Error?.Message;
        }

        internal class ErrorBody
        {
            [JsonProperty("message")]
            public string Message { get; set; }
        }
    }
}
