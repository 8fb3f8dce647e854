/*
 * Immutable conflict-resolution setting with a name and an entity. Both default to null, which is
 * exactly what ConnectionModel's name-only constructor creates.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Syrilix.Data.Synchronization.Api.Client
{
    [DataContract]
    public class ConflictResolutionModel
    {
        [JsonConstructor]
        public ConflictResolutionModel(string name = null, string entity = null)
        {
            Name = name;
            Entity = entity;
        }

        [DataMember(Name = "name")]
        public string Name { get; }

        [DataMember(Name = "entity")]
        public string Entity { get; }
    }
}
