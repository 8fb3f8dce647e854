/*
 * Holds the field mappings of a connection as a MappingEntry array that XmlSerializer reads and
 * writes directly, together with an optional autoMapping flag. The array is never edited in place:
 * AddMapping, RemoveMapping and Clear each build a new array and assign it. Reads go through
 * Mappings, which turns a null array into an empty sequence. GetMapping identifies an entry by its
 * four names: left entity, left field, right entity and right field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Syrilix.Data.Synchronization.Common;

namespace Syrilix.Data.Synchronization.Persistence
{
    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.schemas.example/schemas/cloudConnections")]
    public class MappingDefinition : IMappingDefinition
    {
        public MappingDefinition()
        {
            MappingsSerialization = new MappingEntry[0];
        }

        [XmlElement("fieldMapping")]
        public MappingEntry[] MappingsSerialization { get; set; }

        [XmlAttribute("autoMapping")]
        public string IsAutoMappingEnabledSerialization { get; set; }

        [XmlIgnore]
	    public bool IsAutoMappingEnabled
	    {
		    get
		    {
			    // An absent attribute reads as false. The setter writes 'true' or 'false' in lower
			    // case, a form bool.Parse accepts back.
			    if (string.IsNullOrEmpty(IsAutoMappingEnabledSerialization))
			    {
				    return false;
			    }
			    return bool.Parse(IsAutoMappingEnabledSerialization);
		    }
		    set { IsAutoMappingEnabledSerialization = value.ToString().ToLower(); }
	    }

	    [XmlIgnore]
	    public IEnumerable<IMappingEntry> Mappings
	    {
		    get
		    {
				if (MappingsSerialization == null)
				{
					return new IMappingEntry[0];
				}

			    return MappingsSerialization;
		    }
	    }

	    public IMappingEntry AddMapping(
		    string leftEntityName,
		    string leftFieldName,
		    string rightEntityName,
		    string rightFieldName,
		    IConflictResolutionDefinition conflictResolution)
	    {
			// No duplicate check is made. If two entries share all four names, GetMapping returns
			// the one added first.
			var entries = MappingsSerialization != null
				? new List<IMappingEntry>(MappingsSerialization)
				: new List<IMappingEntry>();

			var entry = new MappingEntry(leftEntityName, leftFieldName, rightEntityName, rightFieldName, conflictResolution);
		    entries.Add(entry);

		    // The cast succeeds because every item is either from the old MappingEntry array or is
		    // the new MappingEntry.
		    MappingsSerialization = entries.Cast<MappingEntry>().ToArray();
			return entry;
		}

		public void Clear()
		{
			MappingsSerialization = new MappingEntry[0];
		}

		public void AddMapping(IMappingEntry mapping)
		{
			var added = AddMapping(
				mapping.LeftDataEntity,
				mapping.LeftFieldName,
				mapping.RightDataEntity,
				mapping.RightFieldName,
				mapping.ConflictResolution);

			// The conflict resolution is assigned again on the new entry. IsExclusion has no
			// parameter in the builder overload, so it is copied here.
			added.ConflictResolution = mapping.ConflictResolution;
			added.IsExclusion = mapping.IsExclusion;
		}

		public void RemoveMapping(IMappingEntry mapping)
		{
			// The entry to remove is found by its four names, not by reference. When none matches,
			// the removal finds nothing and the array is rebuilt unchanged.
			var existingMapping = GetMapping(mapping.LeftDataEntity,
				mapping.LeftFieldName, mapping.RightDataEntity, mapping.RightFieldName);

			var mutableMappingList = new List<MappingEntry>(MappingsSerialization);
			mutableMappingList.Remove((MappingEntry)existingMapping);
			MappingsSerialization = mutableMappingList.ToArray();
		}

		public IMappingEntry GetMapping(string leftEntityName, string leftFieldName,
			string rightEntityName, string rightFieldName)
		{
			foreach (var mapping in Mappings)
			{
				// Names are compared with string equality, which is case-sensitive.
				if (mapping.LeftDataEntity == leftEntityName &&
					mapping.LeftFieldName == leftFieldName &&
					mapping.RightDataEntity == rightEntityName &&
					mapping.RightFieldName == rightFieldName)
				{
					return mapping;
				}
			}

			return null;
		}

		private bool IsMappingExisting(IMappingEntry entry)
		{
			return GetMapping(entry.LeftDataEntity, entry.LeftFieldName,
				entry.RightDataEntity, entry.RightFieldName) != null;
		}
	}
}
