/*
 * Holds a connection's field mappings, each pairing a left entity field with a right one, together
 * with an auto-mapping flag. Entries are added, removed or cleared, and looked up by four names:
 * left entity, left field, right entity and right field.
 */
using System.Collections.Generic;

namespace Syrilix.Data.Synchronization.Common
{
    public interface IMappingDefinition
    {
        bool IsAutoMappingEnabled { get; set; }

        IEnumerable<IMappingEntry> Mappings { get; }

        IMappingEntry AddMapping(string leftEntityName, string leftFieldName, string rightEntityName, string rightFieldName, IConflictResolutionDefinition conflictResolution);

        /// <summary>
        /// Removes all the mappings, either saved or unsaved.
        /// </summary>
        void Clear();

        void AddMapping(IMappingEntry mapping);

        void RemoveMapping(IMappingEntry mapping);

        IMappingEntry GetMapping(string leftEntityName, string leftFieldName, string rightEntityName, string rightFieldName);
    }
}
