/*
 * Describes how items are matched between the two sides: a flag for automatic mapping and an
 * explicit list of MappingEntry pairs.
 */
namespace Syrilix.Data.Synchronization.Api.Common
{
    #region Using directives

    using Newtonsoft.Json;
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Runtime.Serialization;

    #endregion

    [DataContract]
    public class Mapping
    {
        /// <summary>
        /// Nullable, so a mapping that omits the flag keeps null instead of false.
        /// </summary>
        [DataMember(Name = "auto")]
        public Nullable<bool> Auto { get; }

        [DataMember(Name = "entries")]
        public IEnumerable<MappingEntry> Entries { get; }

        [JsonConstructor]
        public Mapping(Nullable<bool> auto = null, IEnumerable<MappingEntry> entries = null)
        {
            this.Auto = auto;
            this.Entries = entries;
        }
    }
}
