/*
 * Keeps a connection's field mappings in one private list and implements IMappingDefinition over
 * it. Entries are matched by their four names (left entity, left field, right entity, right
 * field), compared case-insensitively with the invariant culture. GetMapping returns the first
 * match, and both RemoveMapping and AddMappings rely on it. Only AddMappings skips entries that
 * are already present; the other add methods append without checking. The two-argument AddMapping
 * fills in fixed default entity names.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Syrilix.Data.Synchronization.Common
{
    public class MappingDefinition : IMappingDefinition
    {
        private readonly string _defaultLeftEntityName = "Unassigned(Left)";
        private readonly string _defaultRightEntityName = "Unassigned(Right)";

        public bool IsAutoMappingEnabled
        {
            get;
            set;
        }

        /// <summary>
        /// Returns the backing list itself, so callers see later changes; the ?? branch creates a
        /// list only when the field is null.
        /// </summary>
        public IEnumerable<IMappingEntry> Mappings { get => _mappings ?? (_mappings = new List<IMappingEntry>()); }

        public IMappingEntry AddMapping(string leftEntityName, string leftFieldName, string rightEntityName, string rightFieldName, IConflictResolutionDefinition conflictResolution)
        {
            var mapping = new MappingEntry
            {
                LeftDataEntity = leftEntityName,
                LeftFieldName = leftFieldName,
                RightDataEntity = rightEntityName,
                RightFieldName = rightFieldName,
                ConflictResolution = conflictResolution
            };

            _mappings.Add(mapping);
            return mapping;
        }

        public void AddMapping(IMappingEntry mapping)
        {
            _mappings.Add(mapping);
        }

        public void AddMappings(IEnumerable<IMappingEntry> mappings)
        {
            // Where is lazy, so each candidate is checked against _mappings at the moment it is
            // enumerated. If the input holds two entries with the same four names, the first is
            // added and the second is then found and skipped.
            var mappingsWithUnassignedEntry = mappings.Where(mapping => !IsMappingExisting(mapping));

            foreach (var mapping in mappingsWithUnassignedEntry)
                AddMapping(mapping);
        }

        public void Clear()
        {
            _mappings.Clear();
        }

        public IMappingEntry GetMapping(string leftEntityName, string leftFieldName, string rightEntityName, string rightFieldName)
        {
            // Equals is called on each stored entry's names, so those must be non-null; a null
            // argument simply never matches. Example: a stored entry Customers.Name to
            // Clients.FullName is found by "customers", "NAME", "CLIENTS", "fullname".
            return _mappings
                .Where(currentEntry => currentEntry.LeftDataEntity.Equals(leftEntityName, StringComparison.InvariantCultureIgnoreCase)
                    && currentEntry.LeftFieldName.Equals(leftFieldName, StringComparison.InvariantCultureIgnoreCase)
                    && currentEntry.RightDataEntity.Equals(rightEntityName, StringComparison.InvariantCultureIgnoreCase)
                    && currentEntry.RightFieldName.Equals(rightFieldName, StringComparison.InvariantCultureIgnoreCase))
                .FirstOrDefault();
        }

        public void RemoveMapping(IMappingEntry mapping)
        {
            // The stored entry is found by its names rather than by reference, so a different
            // instance with equal names still removes it. If nothing matches, Remove receives null
            // and removes nothing unless a null entry was added.
            var itemToRemove = GetMapping(mapping.LeftDataEntity, mapping.LeftFieldName, mapping.RightDataEntity, mapping.RightFieldName);
            _mappings.Remove(itemToRemove);
        }

        /// <summary>
        /// ConflictResolution is left null here, unlike in the five-argument overload.
        /// </summary>
        public IMappingEntry AddMapping(string leftFieldName, string rightFieldName)
        {
            var mapping = new MappingEntry
            {
                LeftDataEntity = _defaultLeftEntityName,
                LeftFieldName = leftFieldName,
                RightDataEntity = _defaultRightEntityName,
                RightFieldName = rightFieldName
            };

            _mappings.Add(mapping);
            return mapping;
        }

        private bool IsMappingExisting(IMappingEntry entry)
        {
            return GetMapping(entry.LeftDataEntity, entry.LeftFieldName, entry.RightDataEntity, entry.RightFieldName) != null;
        }

        /// <summary>
        /// Declared last but initialised at construction, before any member runs; every method
        /// relies on it being non-null.
        /// </summary>
        private List<IMappingEntry> _mappings = new List<IMappingEntry>();
    }
}
