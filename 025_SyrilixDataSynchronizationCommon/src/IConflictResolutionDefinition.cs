/*
 * Describes how conflicts are resolved, for a whole connection or for a single mapping entry: a
 * mode, a focused entity with its details, and CopyTo to transfer these settings into another
 * definition.
 */
namespace Syrilix.Data.Synchronization.Common
{
    public interface IConflictResolutionDefinition
    {
        ConflictResolutionMode Mode
        {
            get;
            set;
        }

        string FocusedEntity
        {
            get;
            set;
        }

        FocusedEntityDetails FocusedEntityDetails
        {
            get;
        }

        void CopyTo(IConflictResolutionDefinition otherConflictResolution);
    }
}
