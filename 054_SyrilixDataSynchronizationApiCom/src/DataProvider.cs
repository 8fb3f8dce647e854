/*
 * Immutable description of a data provider as the API exposes it: an id, a description, a list of
 * capabillities and optional details held in a DataProviderDocumentation.
 */
namespace Syrilix.Data.Synchronization.Api.Common
{
    #region Using directives

    using Syrilix.Data.Synchronization.Api.Common.Models;
    using Newtonsoft.Json;
    using global::System.Collections.Generic;
    using global::System.Runtime.Serialization;

    #endregion

    [DataContract]
    public class DataProvider
    {
        [DataMember(Name = "id")]
        public string Id { get; }

        [DataMember(Name = "description")]
        public string Description { get; }

        [DataMember(Name = "documentation")]
        public DataProviderDocumentation Documentation { get; }

        [DataMember(Name = "capabillities")]
        public IEnumerable<string> Capabillities { get; }

        /// <summary>
        /// Json.NET builds instances through this constructor, matching JSON members to parameters
        /// by name; any member that is missing leaves its property null.
        /// </summary>
        [JsonConstructor]
        public DataProvider(string id = null, string description = null, IEnumerable<string> capabillities = null
                                , DataProviderDocumentation documentation = null)
        {
            Id = id;
            Description = description;
            Capabillities = capabillities;
            Documentation = documentation;
        }
    }
}
