/*
 * Description of one side's data source: provider, connection string, select statement, keys,
 * allowed operations, encryptions and dynamic columns, plus a deletion-protection threshold. All
 * values come through one constructor with optional parameters. The first six are also settable
 * afterwards; the rest are fixed once the object is built.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Syrilix.Data.Synchronization.Api.Client
{
    [DataContract]
    public class DataEntityModel
    {
        /// <summary>
        /// Used when no threshold is given, so new DataEntityModel(), as ConnectionModel calls it,
        /// yields all nulls and a threshold of 30.
        /// </summary>
        private const int DEFAULT_DELETION_THRESHOLD = 30;

        /// <summary>
        /// With no parameterless constructor and only this public one, Newtonsoft.Json deserializes
        /// through it, matching JSON properties to the parameter names.
        /// </summary>
        public DataEntityModel(string name = null, string providerInvariantName = null, string connectionString = null,
            string selectStatement = null, string primaryKey = null,
            string replicationKey = null, bool? generateId = null, IEnumerable<string> operations = null,
            IEnumerable<string> encryptions = null, IEnumerable<DynamicColumnModel> dynamicColumns = null, int deletionProtectionThreshold = DEFAULT_DELETION_THRESHOLD)
        {
            Name = name;
            ProviderInvariantName = providerInvariantName;
            ConnectionString = connectionString;
            SelectStatement = selectStatement;
            PrimaryKey = primaryKey;
            ReplicationKey = replicationKey;
            GenerateId = generateId;
            Operations = operations;
            Encryptions = encryptions;
            DynamicColumns = dynamicColumns;
            DeletionProtectionThreshold = deletionProtectionThreshold;
        }

        [DataMember(Name = "name")]
        public string Name { get; set; }

        [DataMember(Name = "providerInvariantName")]
        public string ProviderInvariantName { get; set; }

        [DataMember(Name = "connectionString")]
        public string ConnectionString { get; set; }

        [DataMember(Name = "selectStatement")]
        public string SelectStatement { get; set; }

        [DataMember(Name = "primaryKey")]
        public string PrimaryKey { get; set; }

        [DataMember(Name = "replicationKey")]
        public string ReplicationKey { get; set; }

        /// <summary>
        /// Null means the value was not given; it is sent as null, not as false.
        /// </summary>
        [DataMember(Name = "generateId")]
        public bool? GenerateId { get; }

        [DataMember(Name = "operations")]
        public IEnumerable<string> Operations { get; }

        [DataMember(Name = "encryptions")]
        public IEnumerable<string> Encryptions { get; }

        [DataMember(Name = "dynamicColumns")]
        public IEnumerable<DynamicColumnModel> DynamicColumns { get; }

        [DataMember(Name = "deletionProtectionThreshold")]
        public int DeletionProtectionThreshold { get; }
    }
}
