/*
 * Extension methods on connection definitions: automapping of columns, direction checks,
 * validation, copying and lookup of entities and tables. The methods rely on every connection
 * having exactly two entities. Index 0 is the left one and index 1 the right one, and that count
 * is what Validate enforces. CreateAutomapping clears the mapping and runs four name-matching
 * passes from source to target. Each pass skips columns that are already mapped, so earlier passes
 * take priority. The direction helpers decide which table is the source and which rules apply to
 * read-only or excluded columns.
 */
using Syrilix.Common;
using Syrilix.Diagnostics;
using Syrilix.CloudConnector.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Syrilix.Data.Synchronization.Common
{
    /// <summary>
    /// Support for validation and cloning of connection definitions.
    /// </summary>
    public static class ConnectionDefinitionExtender
    {
        /// <summary>
        /// Automatically maps columns which have the same name (or the same caption) in both source and target DataTable.
        /// </summary>
        /// <param name="connection">The connection on whose mapping the automapping shall be applied.</param>
        /// <param name="leftTable">The source table.</param>
        /// <param name="rightTable">The target table.</param>
        public static void CreateAutomapping(this IConnectionDefinition connection, DataTable leftTable, DataTable rightTable)
        {
            // Check if automappings are enabled for this connection
            if (!connection.MappingDefinition.IsAutoMappingEnabled)
            {
                // Fails hard instead of silently doing nothing, so callers must check
                // IsAutoMappingEnabled or expect the exception.
                throw ErrorHandling.CreateException("Cannot create automapping for connection '{0}': Automapping is disabled!", connection.Name);
            }

            // It is important that the source data table is always the one that
            // provides data. So we need to check the types here and swap the
            // tables if it is right-to-left.
            DataTable sourceTable = leftTable;
            DataTable targetTable = rightTable;
            // Only a Destination/Source pair swaps the tables. Bidirectional and left-to-right
            // connections keep the left table as the source.
            if (connection.IsRightToLeft())
            {
                sourceTable = rightTable;
                targetTable = leftTable;
            }

            // Both tables must carry a name, because mappings are recorded by table name and the
            // already-mapped checks compare table names.
            CommonDataTableExtender.EnsureTableName(sourceTable, "sourceTable");
            CommonDataTableExtender.EnsureTableName(targetTable, "targetTable");

            // First clear all existing mappings since they may not match the new
            // entities anyway.
            connection.MappingDefinition.Clear();

            // The pass order sets priority: column-to-column names first, then column name to
            // caption, caption to column name, and caption to caption. For example, if source
            // column "Id" matches target column "Id" in the first pass, a later caption match
            // involving either column is ignored as already mapped.
            CreateAutomappings(connection, sourceTable, targetTable, x => x.ColumnName, x => x.ColumnName);
            CreateAutomappings(connection, sourceTable, targetTable, x => x.ColumnName, x => x.Caption);
            CreateAutomappings(connection, sourceTable, targetTable, x => x.Caption, x => x.ColumnName);
            CreateAutomappings(connection, sourceTable, targetTable, x => x.Caption, x => x.Caption);
        }

        /// <summary>
        /// For each source column with a non-empty name from the chosen accessor, this collects the
        /// target columns whose name from their accessor matches, then lets AddAutoMappedEntry
        /// decide whether to map.
        /// </summary>
        private static void CreateAutomappings(IConnectionDefinition connection, DataTable leftTable, DataTable rightTable, Func<DataColumn, string> retrieveNameSource, Func<DataColumn, string> retrieveNameTarget)
        {
            foreach (DataColumn sourceColumn in leftTable.Columns)
            {
                // A null name is treated like an empty one and the column is skipped.
                string sourceName = retrieveNameSource(sourceColumn) ?? string.Empty;
                if (string.IsNullOrEmpty(sourceName))
                {
                    // no automatic mapping possible
                    continue;
                }

                IEnumerable<DataColumn> targetColumns = rightTable.Columns
                    .Cast<DataColumn>()
                    .Where(x => NamesMatch(retrieveNameTarget, x, sourceName));

                AddAutoMappedEntry(connection, leftTable, rightTable, targetColumns, sourceColumn);
            }

            Logger.Write(LoggingLevel.Verbose, "-> Automappings successfully created.");
        }

        /// <summary>
        /// The comparison is case-insensitive and culture-invariant, and an empty target name never
        /// matches. For example, "CustomerID" matches "customerid".
        /// </summary>
        private static bool NamesMatch(Func<DataColumn, string> retrieveNameRight, DataColumn x, string leftName)
        {
            string rightName = retrieveNameRight(x) ?? string.Empty;
            if (string.IsNullOrEmpty(rightName))
            {
                return false;
            }

            return rightName.Equals(leftName, StringComparison.InvariantCultureIgnoreCase);
        }

        private static void AddAutoMappedEntry(IConnectionDefinition connection, DataTable sourceTable, DataTable targetTable, IEnumerable<DataColumn> targetColumns, DataColumn sourceColumn)
        {
            // The lazy query is materialized once so that counting and indexing do not re-run the
            // filter.
            IList<DataColumn> targetColumnList = targetColumns as IList<DataColumn> ?? targetColumns.ToList();
            // An ambiguous name is skipped: if two target columns match in this pass, for example
            // by caption, neither is mapped.
            if (!targetColumnList.Any() || targetColumnList.Count > 1)
            {
                // Only automap if there is exactly one hit
                return;
            }

            DataColumn targetColumn = targetColumnList[0];
            if (targetColumn == null)
                return;

            // Each column may take part in at most one mapping. Both checks compare table and
            // field names case-insensitively against the mappings added so far.
            bool targetAlreadyMapped = connection.MappingDefinition.Mappings.Any(
                x => x.RightDataEntity.Equals(targetTable.TableName, StringComparison.InvariantCultureIgnoreCase) &&
                     x.RightFieldName.Equals(targetColumn.ColumnName, StringComparison.InvariantCultureIgnoreCase));

            bool sourceAlreadyMapped = connection.MappingDefinition.Mappings.Any(
                x => x.LeftDataEntity.Equals(sourceTable.TableName, StringComparison.InvariantCultureIgnoreCase) &&
                     x.LeftFieldName.Equals(sourceColumn.ColumnName, StringComparison.InvariantCultureIgnoreCase));

            if (sourceAlreadyMapped || targetAlreadyMapped)
            {
                return;
            }

            // only populate auto-mapping for writable fields
            if ((connection.IsBiDirectional() && (sourceColumn.ReadOnly || targetColumn.ReadOnly))
                || (!connection.IsBiDirectional() && targetColumn.ReadOnly))
            {
                return;
            }

            // only populate auto-mapping for fields which should not be excluded from auto-mapping
            if ((connection.IsBiDirectional() && (sourceColumn.ExcludeFromAutoMapping() || targetColumn.ExcludeFromAutoMapping()))
                || (!connection.IsBiDirectional() && targetColumn.ExcludeFromAutoMapping()))
            {
                return;
            }

            Logger.Write(LoggingLevel.Debug, "Creating automapping {0}.{1} <-> {2}.{3}.", sourceColumn.Table.TableName, sourceColumn.ColumnName, targetColumn.Table.TableName, targetColumn.ColumnName);
            // The source table is recorded as the left entity even when the connection runs right
            // to left, because the tables were swapped before this point. The connection's
            // conflict resolution is passed along with the mapping.
            connection.MappingDefinition.AddMapping(sourceTable.TableName, sourceColumn.ColumnName, targetTable.TableName, targetColumn.ColumnName, connection.ConflictResolution);
        }

        /// <summary>
        /// Determines whether the specified connection is bi directional.
        /// </summary>
        public static bool IsBiDirectional(this IConnectionDefinition connection)
        {
            // Both entities must be Bidirectional. A mixed pair such as Source/Bidirectional
            // counts as not bidirectional here, and Validate rejects such pairs.
            IDataEntityDefinition leftEntity = connection.DataEntityDefinitions[0];
            IDataEntityDefinition rightEntity = connection.DataEntityDefinitions[1];

            return rightEntity.Type == EntityDirection.Bidirectional &&
                   leftEntity.Type == EntityDirection.Bidirectional;
        }

        /// <summary>
        /// Determines whether the specified connection is left-to-right (source -> target).
        /// </summary>
        public static bool IsLeftToRight(this IConnectionDefinition connection)
        {
            // True only for the exact pair Source on the left and Destination on the right.
            IDataEntityDefinition leftEntity = connection.DataEntityDefinitions[0];
            IDataEntityDefinition rightEntity = connection.DataEntityDefinitions[1];

            return leftEntity.Type == EntityDirection.Source &&
                   rightEntity.Type == EntityDirection.Destination;
        }

        /// <summary>
        /// Determines whether the specified connection is right-to-left (target -> source).
        /// </summary>
        private static bool IsRightToLeft(this IConnectionDefinition connection)
        {
            // True only for the exact pair Destination on the left and Source on the right. This
            // decides the table swap in CreateAutomapping.
            IDataEntityDefinition leftEntity = connection.DataEntityDefinitions[0];
            IDataEntityDefinition rightEntity = connection.DataEntityDefinitions[1];

            return leftEntity.Type == EntityDirection.Destination &&
                   rightEntity.Type == EntityDirection.Source;
        }

        /// <summary>
        /// Determines whether the specified entity is destination entity.
        /// </summary>
        /// <param name="connection">The connection to check for its targets.</param>
        /// <param name="entityDisplayName">Display name of the entity to check.</param>
        public static bool IsTargetEntity(this IConnectionDefinition connection, string entityDisplayName)
        {
            // Single throws when no entity, or more than one entity, has exactly this name
            // (case-sensitive comparison).
            IDataEntityDefinition entity = connection.DataEntityDefinitions.Single(x => x.Name == entityDisplayName);
            return (entity.Type == EntityDirection.Destination);
        }

        /// <summary>
        /// Performs a consistency check for the connection definition object.
        /// </summary>
        public static void Validate(this IConnectionDefinition connectionDefinition)
        {
            // The checks run in order and stop at the first failure: interval, name, entity count,
            // conflict resolution, each entity, mapping, and finally the direction combination.
            // The count check comes before any code that indexes entities 0 and 1.
            ErrorHandling.CheckForNull(nameof(connectionDefinition), connectionDefinition);

            if (connectionDefinition.Interval < 1)
            {
                string message = string.Format("The interval {0} of connection '{1}' is invalid: Interval must be 1 or higher!", connectionDefinition.Interval, connectionDefinition.Name);
                throw new InvalidConnectionDefinitionException(message);
            }

            if (string.IsNullOrEmpty(connectionDefinition.Name))
            {
                string message = string.Format("The name '{0}' is invalid: The name can not be empty!", connectionDefinition.Name);
                throw new InvalidConnectionDefinitionException(message);
            }

            if (connectionDefinition.DataEntityDefinitions.Count() != 2)
            {
                string message = string.Format("There are {0} data entities defined in connection '{1}' while currently every connection must contain exactly two entities!", connectionDefinition.DataEntityDefinitions.Count(), connectionDefinition.Name);
                throw new InvalidConnectionDefinitionException(message);
            }

            connectionDefinition.ConflictResolution.Validate();

            // The counter is incremented only after an entity validates, so it holds the
            // zero-based index of the entity that failed. For example, a failure in the second
            // entity reports index 1.
            int entityCounter = 0;
            foreach (IDataEntityDefinition entityDefinition in connectionDefinition.DataEntityDefinitions)
            {
                try
                {
                    entityDefinition.Validate();
                    entityCounter++;
                }
                catch (InvalidDataEntityException exc)
                {
                    string message = string.Format("The entity with index {0} is invalid: {1}", entityCounter, exc.Message);
                    throw new InvalidConnectionDefinitionException(message, exc);
                }
            }

            connectionDefinition.MappingDefinition.Validate();

            // Mixing Bidirectional with Source or Destination is rejected in either order. Both
            // entities must be bidirectional, or one must be source and one destination.
            if ((connectionDefinition.DataEntityDefinitions[0].Type == EntityDirection.Source && connectionDefinition.DataEntityDefinitions[1].Type == EntityDirection.Bidirectional) ||
               (connectionDefinition.DataEntityDefinitions[0].Type == EntityDirection.Destination && connectionDefinition.DataEntityDefinitions[1].Type == EntityDirection.Bidirectional) ||
               (connectionDefinition.DataEntityDefinitions[0].Type == EntityDirection.Bidirectional && connectionDefinition.DataEntityDefinitions[1].Type == EntityDirection.Source) ||
               (connectionDefinition.DataEntityDefinitions[0].Type == EntityDirection.Bidirectional && connectionDefinition.DataEntityDefinitions[1].Type == EntityDirection.Destination))
            {
                string message = string.Format("The entity types are inconsistent: Entity '{0}' is of type '{1}' while entity '{2}' is of type '{3}'. Make sure that either both are bidirectional or one is source and one is destination!",
                    connectionDefinition.DataEntityDefinitions[0].Name,
                    connectionDefinition.DataEntityDefinitions[0].Type,
                    connectionDefinition.DataEntityDefinitions[1].Name,
                    connectionDefinition.DataEntityDefinitions[1].Type);
                throw new InconsistentDataEntityTypes(message);
            }
        }

        /// <summary>
        /// Copies the specified source connection to the specified target.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">
        /// The entity-list of source or target is null!
        /// or
        /// The entity count of the source {0} does not match the entity count of the target {1}!
        /// </exception>
        public static void CopyTo(this IConnectionDefinition source, IConnectionDefinition target)
        {
            // Copying an object onto itself is a no-op. This also avoids copying sub-definitions
            // onto themselves.
            if (source == target)
            {
                return;
            }

            if (source.DataEntityDefinitions == null)
            {
                var message = string.Format("The entity-list of the source is null!");
                throw new InvalidOperationException(message);
            }

            if (target.DataEntityDefinitions == null)
            {
                var message = string.Format("The entity-list of the target is null!");
                throw new InvalidOperationException(message);
            }

            // Entities are copied by position, so both lists must have the same length. The
            // target's entity objects are updated in place, not replaced.
            int entityCountSource = source.DataEntityDefinitions.Count();
            int entityCountTarget = target.DataEntityDefinitions.Count();
            if (entityCountSource != entityCountTarget)
            {
                var message = string.Format("The entity count of the source {0} does not match the entity count of the target {1}!", entityCountSource, entityCountTarget);
                throw new InvalidOperationException(message);
            }

            // Scalar settings are assigned directly. Conflict resolution, mapping, notification
            // settings and entities are copied into the target's existing objects.
            target.FirstRun = source.FirstRun;
            target.IsEnabled = source.IsEnabled;
            target.Interval = source.Interval;
            target.MaximumConsecutiveErrors = source.MaximumConsecutiveErrors;
            target.Name = source.Name;
            target.FileVersion = source.FileVersion;

            source.ConflictResolution.CopyTo(target.ConflictResolution);
            // The mapping is skipped when both connections share the same mapping instance.
            if (target.MappingDefinition != source.MappingDefinition)
            {
                source.MappingDefinition.CopyTo(target.MappingDefinition);
            }

            // Notification settings are copied only when the source has them. The target's
            // existing settings stay unchanged when the source has none.
            source.NotificationSettingsDefinition?.CopyTo(target.NotificationSettingsDefinition);

            for (var entityIndex = 0; entityIndex < entityCountTarget; entityIndex++)
            {
                IDataEntityDefinition sourceEntity = source.DataEntityDefinitions[entityIndex];
                IDataEntityDefinition targetEntity = target.DataEntityDefinitions[entityIndex];
                sourceEntity.CopyTo(targetEntity);
            }
        }

        /// <summary>
        /// Any side other than Left returns the second entity.
        /// </summary>
        public static IDataEntityDefinition GetDataEntity(this IConnectionDefinition connection, EntitySide entitySide)
        {
            ErrorHandling.CheckForNull(nameof(connection), connection);
            return (entitySide == EntitySide.Left) ? connection.DataEntityDefinitions[0] : connection.DataEntityDefinitions[1];
        }

        /// <summary>
        /// Retrieves the target entity of the specified connection.
        /// </summary>
        public static IDataEntityDefinition GetTargetEntity(this IConnectionDefinition connectionDefinition)
        {
            // If the first entity is not a Destination, the second one is returned whatever its
            // type. For a bidirectional pair that means the right entity.
            return connectionDefinition.DataEntityDefinitions[0].Type == EntityDirection.Destination ?
                connectionDefinition.DataEntityDefinitions[0] :
                connectionDefinition.DataEntityDefinitions[1];
        }

        /// <summary>
        /// Retrieves the target table of the specified connection.
        /// </summary>
        public static DataTable GetTargetTable(this IConnectionDefinition connectionDefinition, DataTable leftTable, DataTable rightTable)
        {
            // Uses the same rule as GetTargetEntity: the left table only when entity 0 is a
            // Destination, otherwise the right table.
            return connectionDefinition.DataEntityDefinitions[0].Type == EntityDirection.Destination ?
                leftTable :
                rightTable;
        }
    }
}
