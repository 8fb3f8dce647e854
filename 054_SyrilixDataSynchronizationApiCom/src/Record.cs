/*
 * A record is a list of KeyValuePair entries, one per field, with both keys and values held as
 * strings.
 */
namespace Syrilix.Data.Synchronization.Api.Common
{
    #region Using directives

    using Newtonsoft.Json;
    using global::System.Collections.Generic;
    using global::System.Runtime.Serialization;

    #endregion

    /// <summary>
    /// Because it is a List, a record keeps field order and does not stop two entries from having
    /// the same key.
    /// </summary>
    [DataContract]
    public class Record : List<KeyValuePair>
    {
        public Record()
        {
        }
    }

    /// <summary>
    /// This KeyValuePair is the namespace's own immutable class, not the framework struct.
    /// </summary>
    [DataContract]
    public class KeyValuePair
    {
        [DataMember(Name = "key")]
        public string Key { get; }

        [DataMember(Name = "value")]
        public string Value { get; }

        [JsonConstructor]
        public KeyValuePair(string key = null, string value = null)
        {
            this.Key = key;
            this.Value = value;
        }
    }
}
