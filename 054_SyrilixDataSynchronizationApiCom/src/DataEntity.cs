/*
 * Immutable data contract describing one synchronized entity: where its rows come from (provider
 * invariant name, connection string, select statement), how rows are keyed, which operations and
 * encryptions apply, and which computed columns are added. Every property is get-only and set only
 * by the constructor, so an instance does not change after it is built.
 */
namespace Syrilix.Data.Synchronization.Api.Common
{
    #region Using directives

    using global::System;
    using global::System.Collections.Generic;
    using global::System.Runtime.Serialization;

    #endregion

    [DataContract]
    public class DataEntity
    {
        [DataMember(Name = "name")]
        public string Name { get; }

        [DataMember(Name = "providerInvariantName")]
        public string ProviderInvariantName { get; }

        [DataMember(Name = "connectionString")]
        public string ConnectionString { get; }

        [DataMember(Name = "selectStatement")]
        public string SelectStatement { get; }

        [DataMember(Name = "primaryKey")]
        public string PrimaryKey { get; }

        [DataMember(Name = "replicationKey")]
        public string ReplicationKey { get; }

        /// <summary>
        /// Nullable, so an absent value stays distinct from an explicit false.
        /// </summary>
        [DataMember(Name = "generateId")]
        public Nullable<bool> GenerateId { get; }

        [DataMember(Name = "operations")]
        public IEnumerable<string> Operations { get; }

        [DataMember(Name = "encryptions")]
        public IEnumerable<string> Encryptions { get; }

        [DataMember(Name = "dynamicColumns")]
        public IEnumerable<DynamicColumn> DynamicColumns { get; }

        /// <summary>
        /// Every parameter defaults to null, so callers can name only the values they have. The
        /// sequences are stored as given, so the instance refers to the caller's collections rather
        /// than to copies.
        /// </summary>
        public DataEntity(string name = null, string providerInvariantName = null, string connectionString = null, string selectStatement = null,
                        string primaryKey = null, string replicationKey = null, Nullable<bool> generateId = null, IEnumerable<string> operations = null,
                        IEnumerable<string> encryptions = null, IEnumerable<DynamicColumn> dynamicColumns = null)
        {
            this.Name = name;
            this.ProviderInvariantName = providerInvariantName;
            this.ConnectionString = connectionString;
            this.SelectStatement = selectStatement;
            this.PrimaryKey = primaryKey;
            this.ReplicationKey = replicationKey;
            this.GenerateId = generateId;
            this.Operations = operations;
            this.Encryptions = encryptions;
            this.DynamicColumns = dynamicColumns;
        }
    }
}
