/*
 * Extension methods on mapping definitions. Validate rejects an entry that lacks a field name on
 * either side, and CopyTo rebuilds a target's entries from a source.
 */
using System.Linq;

namespace Syrilix.Data.Synchronization.Common
{
    /// <summary>
    /// Checks and copies mapping definitions.
    /// </summary>
    public static class MappingDefinitionExtender
    {
        /// <summary>
        /// Every entry must name a field on both sides.
        /// </summary>
        public static void Validate(this IMappingDefinition mapping)
        {
            if (mapping == null)
            {
                throw new InvalidConnectionDefinitionException("The mapping definition is null!");
            }
            foreach (var entry in mapping.Mappings)
            {
                // For example, an entry mapping Id to an empty name throws, naming both sides in
                // the message.
                if (string.IsNullOrEmpty(entry.LeftFieldName) || string.IsNullOrEmpty(entry.RightFieldName))
                {
                    throw new InvalidConnectionDefinitionException(string.Format("The mapping of '{0}' to '{1}' lacks a field name!", entry.LeftFieldName, entry.RightFieldName));
                }
            }
        }

        /// <summary>
        /// Replaces the target's entries with copies of the source's.
        /// </summary>
        public static void CopyTo(this IMappingDefinition source, IMappingDefinition target)
        {
            // With the same object, Clear would empty the source before its entries are read.
            if (source == target)
            {
                return;
            }

            target.IsAutoMappingEnabled = source.IsAutoMappingEnabled;
            target.Clear();
            // The entries are snapshotted first. Conflict resolutions are cloned so target entries
            // do not share them, and IsExclusion is set afterwards on the returned entry.
            foreach (var entry in source.Mappings.ToList())
            {
                var copy = target.AddMapping(entry.LeftDataEntity, entry.LeftFieldName, entry.RightDataEntity, entry.RightFieldName, entry.ConflictResolution?.Clone());
                copy.IsExclusion = entry.IsExclusion;
            }
        }
    }
}
