/*
 * API model that groups validation results for a connection's mapping and its two entities. Unlike
 * the neighbouring models, its properties have public setters, so results can be assigned after
 * construction. With EmitDefaultValue false, data-contract serialization leaves out members that
 * are null.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Syrilix.Data.Synchronization.Api.Common
{
    [DataContract]
    public class ConnectionValidation
    {
        [DataMember(Name = "mapping", EmitDefaultValue = false)]
        public Validation Mapping { get; set; }
        [DataMember(Name = "leftEntity", EmitDefaultValue = false)]
        public EntityValidation LeftEntity { get; set; }
        [DataMember(Name = "rightEntity", EmitDefaultValue = false)]
        public EntityValidation RightEntity { get; set; }

        [JsonConstructor]
        public ConnectionValidation(
            Validation mapping = null,
            EntityValidation leftEntity = null,
            EntityValidation rightEntity = null)
        {
            Mapping = mapping;
            LeftEntity = leftEntity;
            RightEntity = rightEntity;
        }
    }
}
