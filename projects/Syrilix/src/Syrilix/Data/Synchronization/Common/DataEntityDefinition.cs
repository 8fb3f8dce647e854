namespace Syrilix.Data.Synchronization.Common
{
    /// <summary>
    /// A data entity held in memory: the provider, connection string and select statement, its keys and
    /// the way it takes part in the synchronization.
    /// </summary>
    public class DataEntityDefinition : IDataEntityDefinition
    {
        public string ProviderInvariantName { get; set; }

        public string Name { get; set; }

        public string ConnectionString { get; set; }

        public string SelectStatement { get; set; }

        public string[] PrimaryKey { get; set; } = new string[0];

        public string[] DisabledOperations { get; set; } = new string[0];

        public EntityDirection Type { get; set; }

        public string ReplicationKey { get; set; }

        public bool WriteOnly { get; set; }

        public bool IsConnectionStringEncrypted { get; set; }

        public bool IsSelectStatementEncrypted { get; set; }

        public bool IsPrimaryKeyEncrypted { get; set; }

        public bool IsReplicationKeyEncrypted { get; set; }

        public string ChangeDetectionField { get; set; }

        public string ConflictRoleField { get; set; }

        public IDynamicColumnDefinition[] DynamicColumns { get; set; } = new IDynamicColumnDefinition[0];

        public int DeletionProtectionThreshold { get; set; }
    }
}
