/*
 * Ties an Error to the key of the record it concerns, so per-record failures can be listed in
 * EntitySummary.
 */
namespace Syrilix.Data.Synchronization.Api.Common
{
    #region Using directives

    using Newtonsoft.Json;
    using global::System.Runtime.Serialization;

    #endregion

    [DataContract]
    public class RecordError
    {
        /// <summary>
        /// The key is a string, and either member may be null when omitted.
        /// </summary>
        [DataMember(Name = "recordKey")]
        public string RecordKey { get; }

        [DataMember(Name = "error")]
        public Error Error { get; }

        [JsonConstructor]
        public RecordError(string recordKey = null, Error error = null)
        {
            this.RecordKey = recordKey;
            this.Error = error;
        }
    }
}
