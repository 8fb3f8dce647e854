/*
 * Groups the validation results for an entity's connection string, select statement and primary
 * key. Each result is a Validation holding a validity flag and an optional Error.
 */
namespace Syrilix.Data.Synchronization.Api.Common
{
    #region Using directives

    using Newtonsoft.Json;
    using global::System.Runtime.Serialization;

    #endregion

    [DataContract]
    public class EntityValidation
    {
        /// <summary>
        /// With EmitDefaultValue false, a check left null is omitted from the output.
        /// </summary>
        [DataMember(Name = "connectionString", EmitDefaultValue = false)]
        public Validation ConnectionString { get; }

        [DataMember(Name = "selectStatement", EmitDefaultValue = false)]
        public Validation SelectStatement { get; }

        [DataMember(Name = "primaryKey", EmitDefaultValue = false)]
        public Validation PrimaryKey { get; }

        [JsonConstructor]
        public EntityValidation(Validation connectionString = null, Validation selectStatement = null, Validation primaryKey = null)
        {
            this.ConnectionString = connectionString;
            this.SelectStatement = selectStatement;
            this.PrimaryKey = primaryKey;
        }
    }
}
