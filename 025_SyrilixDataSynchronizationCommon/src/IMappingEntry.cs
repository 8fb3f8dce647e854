/*
 * One mapping between a field of a left data entity and a field of a right data entity, carrying
 * its own conflict resolution and an IsExclusion flag. MappingDefinition matches entries by the
 * four entity and field names only.
 */
namespace Syrilix.Data.Synchronization.Common
{
    public interface IMappingEntry
    {
        string LeftFieldName
        {
            get;
            set;
        }

        string RightFieldName
        {
            get;
            set;
        }

        string LeftDataEntity
        {
            get;
            set;
        }

        string RightDataEntity
        {
            get;
            set;
        }

        IConflictResolutionDefinition ConflictResolution
        {
            get;
            set;
        }

        bool IsExclusion
        {
            get;
            set;
        }
    }
}
