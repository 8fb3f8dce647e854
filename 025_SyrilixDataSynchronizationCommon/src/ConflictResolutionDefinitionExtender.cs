using Syrilix.Common;
using Syrilix.CloudConnector.Common;

namespace Syrilix.Data.Synchronization.Common
{
    /// <summary>
    /// Support for validation of the conflict resolution definition.
    /// </summary>
    public static class ConflictResolutionDefinitionExtender
    {
        /// <summary>
        /// Performs a consistency check for the data entity definition object.
        /// </summary>
        public static void Validate(this IConflictResolutionDefinition conflictResolution)
        {
            // Only null is rejected; the mode and focused entity are not checked.
            if (conflictResolution == null)
            {
                throw new InvalidConnectionDefinitionException("Conflict resolution is null!");
            }
        }

        /// <summary>
        /// Creates a copy of the conflict resolution defintion.
        /// </summary>
        public static IConflictResolutionDefinition Clone(this IConflictResolutionDefinition source)
        {
            // Copies only the mode and the focused entity.
            IConflictResolutionDefinition target = new ConflictResolutionDescription(source.Mode)
            {
                FocusedEntity = source.FocusedEntity
            };

            return target;
        }
    }
}
