/*
 * Validation results for a connection: one for the mapping and one for each side's entity.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Syrilix.Data.Synchronization.Api.Client
{
    [DataContract]
    public class ConnectionValidationModel
    {
        [JsonConstructor]
        public ConnectionValidationModel(ValidationModel mapping = null, EntityValidationModel leftEntity = null,
            EntityValidationModel rightEntity = null)
        {
            Mapping = mapping;
            LeftEntity = leftEntity;
            RightEntity = rightEntity;
        }

        /// <summary>
        /// EmitDefaultValue false leaves a null part out of the serialized JSON instead of writing
        /// null. The setters allow results to be filled in after construction.
        /// </summary>
        [DataMember(Name = "mapping", EmitDefaultValue = false)]
        public ValidationModel Mapping { get; set; }

        [DataMember(Name = "leftEntity", EmitDefaultValue = false)]
        public EntityValidationModel LeftEntity { get; set; }

        [DataMember(Name = "rightEntity", EmitDefaultValue = false)]
        public EntityValidationModel RightEntity { get; set; }
    }
}
