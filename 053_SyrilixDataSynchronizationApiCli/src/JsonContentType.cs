/*
 * JSON implementation of IContentType, which Client uses for request bodies and responses.
 */
using Newtonsoft.Json;

namespace Syrilix.Data.Synchronization.Api.Client
{
    public class JsonContentType : IContentType
    {
        public string ContentType => "application/json";

        /// <summary>
        /// The data is turned into text with ToString before parsing, so a response string is
        /// parsed as JSON text.
        /// </summary>
        public T Deserialize<T>(object data) => JsonConvert.DeserializeObject<T>(data.ToString(), _serializerSettings);

        public object Serialize(object data) => JsonConvert.SerializeObject(data, _serializerSettings);

        /// <summary>
        /// Each instance has its own settings, and the VersionConverter applies when serializing
        /// and when deserializing.
        /// </summary>
        private readonly JsonSerializerSettings _serializerSettings = new JsonSerializerSettings
                                                                      {
                                                                          Converters = { new VersionConverter() }
                                                                      };
    }
}
