/*
 * Extension methods on data entity definitions. Validate throws at the first missing required
 * value, CopyTo transfers one definition's settings onto another, and IsEqualTo decides whether
 * two definitions describe the same entity using a subset of their values.
 */
using System;
using System.Linq;

namespace Syrilix.Data.Synchronization.Common
{
    /// <summary>
    /// Checks, copies and compares data entity definitions.
    /// </summary>
    public static class DataEntityDefinitionExtender
    {
        /// <summary>
        /// An entity needs a name and a provider.
        /// </summary>
        public static void Validate(this IDataEntityDefinition entity)
        {
            if (entity == null)
            {
                throw new InvalidDataEntityException("The data entity is null!");
            }
            // IsNullOrEmpty lets a whitespace-only name pass. The checks run in order, so a null
            // entity never reaches the property reads.
            if (string.IsNullOrEmpty(entity.Name))
            {
                throw new InvalidDataEntityException("The name of the data entity can not be empty!");
            }
            // The entity name goes into the message so the failing definition can be identified.
            if (string.IsNullOrEmpty(entity.ProviderInvariantName))
            {
                throw new InvalidDataEntityException(string.Format("The data entity '{0}' has no provider!", entity.Name));
            }
        }

        public static void CopyTo(this IDataEntityDefinition source, IDataEntityDefinition target)
        {
            // Copying a definition onto itself is skipped, since nothing would change.
            if (source == target)
            {
                return;
            }

            target.Name = source.Name;
            target.ProviderInvariantName = source.ProviderInvariantName;
            target.ConnectionString = source.ConnectionString;
            target.SelectStatement = source.SelectStatement;
            // The arrays are copied so source and target do not share them, and a null array stays
            // null. The dynamic column objects themselves are still shared.
            target.PrimaryKey = source.PrimaryKey?.ToArray();
            target.DisabledOperations = source.DisabledOperations?.ToArray();
            target.Type = source.Type;
            target.ReplicationKey = source.ReplicationKey;
            target.WriteOnly = source.WriteOnly;
            target.IsConnectionStringEncrypted = source.IsConnectionStringEncrypted;
            target.IsSelectStatementEncrypted = source.IsSelectStatementEncrypted;
            target.IsPrimaryKeyEncrypted = source.IsPrimaryKeyEncrypted;
            target.IsReplicationKeyEncrypted = source.IsReplicationKeyEncrypted;
            target.ChangeDetectionField = source.ChangeDetectionField;
            target.ConflictRoleField = source.ConflictRoleField;
            target.DynamicColumns = source.DynamicColumns?.ToArray();
            target.DeletionProtectionThreshold = source.DeletionProtectionThreshold;
        }

        /// <summary>
        /// Two definitions are equal when they describe the same entity: same name, provider,
        /// connection string, select statement and direction.
        /// </summary>
        public static bool IsEqualTo(this IDataEntityDefinition entity, IDataEntityDefinition other)
        {
            // Two null references count as equal here, while exactly one null is unequal.
            if (ReferenceEquals(entity, other))
            {
                return true;
            }
            if (entity == null || other == null)
            {
                return false;
            }
            // Ordinal comparison is case-sensitive, so Orders and orders differ. Keys, flags and
            // the other copied settings play no part in equality.
            return string.Equals(entity.Name, other.Name, StringComparison.Ordinal)
                   && string.Equals(entity.ProviderInvariantName, other.ProviderInvariantName, StringComparison.Ordinal)
                   && string.Equals(entity.ConnectionString, other.ConnectionString, StringComparison.Ordinal)
                   && string.Equals(entity.SelectStatement, other.SelectStatement, StringComparison.Ordinal)
                   && entity.Type == other.Type;
        }
    }
}
