/*
 * Describes one data entity of a connection: the provider invariant name and connection string to
 * use, the select statement, key columns, direction type and further options such as dynamic
 * columns. The four Is...Encrypted flags pair with ConnectionString, SelectStatement, PrimaryKey
 * and ReplicationKey and tell whether the stored value is encrypted.
 */
namespace Syrilix.Data.Synchronization.Common
{
    public interface IDataEntityDefinition
    {
        string ProviderInvariantName
        {
            get;
            set;
        }

        string Name
        {
            get;
            set;
        }

        string ConnectionString
        {
            get;
            set;
        }

        string SelectStatement
        {
            get;
            set;
        }

        /// <summary>
        /// An array, so a key can span more than one column.
        /// </summary>
        string[] PrimaryKey
        {
            get;
            set;
        }

        string[] DisabledOperations
        {
            get;
            set;
        }

        EntityDirection Type
        {
            get;
            set;
        }

        string ReplicationKey
        {
            get;
            set;
        }

        bool WriteOnly
        {
            get;
            set;
        }

        bool IsConnectionStringEncrypted
        {
            get;
            set;
        }

        bool IsSelectStatementEncrypted
        {
            get;
            set;
        }

        bool IsPrimaryKeyEncrypted
        {
            get;
            set;
        }

        bool IsReplicationKeyEncrypted
        {
            get;
            set;
        }

        string ChangeDetectionField
        {
            get;
            set;
        }

        string ConflictRoleField
        {
            get;
            set;
        }

        /// <summary>
        /// Each entry can be checked with ISynchronizationSystem.ValidateDynamicColumn before it is
        /// saved.
        /// </summary>
        IDynamicColumnDefinition[] DynamicColumns
        {
            get;
            set;
        }

        /// <summary>
        /// IEntityStatistics reports DeletionProtectionThresholdExceeded for a run, and
        /// ISynchronizationSystem has a Synchronize overload that takes ignoreDeletionProtection.
        /// </summary>
        int DeletionProtectionThreshold
        {
            get;
            set;
        }
    }
}
