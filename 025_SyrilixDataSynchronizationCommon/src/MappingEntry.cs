/*
 * Property bag implementing IMappingEntry; MappingDefinition creates instances in its AddMapping
 * overloads and matches them by the four entity and field names. No property is validated, so
 * names and the conflict resolution may be null.
 */
namespace Syrilix.Data.Synchronization.Common
{
    public class MappingEntry : IMappingEntry
    {
        public string LeftFieldName
        {
            get;
            set;
        }

        public string RightFieldName
        {
            get;
            set;
        }

        public string LeftDataEntity
        {
            get;
            set;
        }

        public string RightDataEntity
        {
            get;
            set;
        }

        public IConflictResolutionDefinition ConflictResolution
        {
            get;
            set;
        }

        public bool IsExclusion
        {
            get;
            set;
        }
    }
}
