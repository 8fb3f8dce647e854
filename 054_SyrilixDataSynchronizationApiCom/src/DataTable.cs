/*
 * Wire form of a set of rows, where each Record is an ordered list of string key/value pairs.
 */
namespace Syrilix.Data.Synchronization.Api.Common
{
    #region Using directives

    using Newtonsoft.Json;
    using global::System.Collections.Generic;
    using global::System.Runtime.Serialization;

    #endregion

    [DataContract]
    public class DataTable
    {
        /// <summary>
        /// With EmitDefaultValue false, a null Records is left out of the serialized output instead
        /// of being written as null.
        /// </summary>
        [DataMember(Name = "records", EmitDefaultValue = false)]
        public IEnumerable<Record> Records { get; }

        [JsonConstructor]
        public DataTable(IEnumerable<Record> records = null)
        {
            this.Records = records;
        }
    }
}
