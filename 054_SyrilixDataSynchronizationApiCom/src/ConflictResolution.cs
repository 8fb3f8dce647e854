/*
 * Immutable API model of a connection's conflict resolution: a mode name and an optional entity,
 * set once through the JSON constructor and exposed as read-only data members.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Syrilix.Data.Synchronization.Api.Common
{
    [DataContract]
    public class ConflictResolution
    {
        [DataMember(Name = "name")]
        public string Name { get; }
        [DataMember(Name = "entity")]
        public string Entity { get; }

        [JsonConstructor]
        public ConflictResolution(string name = null, string entity = null)
        {
            Name = name;
            Entity = entity;
        }
    }
}
