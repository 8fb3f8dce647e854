namespace Syrilix.Data.Synchronization.Common
{
    /// <summary>
    /// The error of one row after a run: its key, the side ("Left" or "Right") and the message.
    /// </summary>
    public class SynchronizationRowError
    {
        public string Key { get; set; }

        public string Side { get; set; }

        [Newtonsoft.Json.JsonConverter(typeof(SimpleErrorConverter))]
        public IError Error { get; set; }

        /// <summary>
        /// Reads a stored error back as a <see cref="SimpleError"/>; only the message is kept.
        /// </summary>
        private class SimpleErrorConverter : Newtonsoft.Json.JsonConverter
        {
            public override bool CanWrite => false;

            public override bool CanConvert(global::System.Type objectType) => objectType == typeof(IError);

            public override object ReadJson(Newtonsoft.Json.JsonReader reader, global::System.Type objectType, object existingValue, Newtonsoft.Json.JsonSerializer serializer)
            {
                var token = Newtonsoft.Json.Linq.JToken.Load(reader);
                if (token.Type == Newtonsoft.Json.Linq.JTokenType.Null)
                {
                    return null;
                }
                var message = token["message"] ?? token["Message"];
                return new SimpleError(message?.ToString());
            }

            public override void WriteJson(Newtonsoft.Json.JsonWriter writer, object value, Newtonsoft.Json.JsonSerializer serializer)
            {
                throw new global::System.NotSupportedException();
            }
        }
    }
}
