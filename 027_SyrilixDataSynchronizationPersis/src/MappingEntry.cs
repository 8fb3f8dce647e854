/*
 * Describes one mapping between a field of a left entity and a field of a right entity, stored as
 * XML. Both sides live in the Fields array: index 0 is the left side and index 1 the right, and
 * the Left/Right properties read and write through it, so Fields needs at least two entries.
 * Conflict resolution and the isMapped flag are stored so that their defaults (Field mode, mapped)
 * are left out of the XML, and the typed properties turn a missing value back into that default.
 */
using System;
using System.Xml.Serialization;
using Syrilix.Data.Synchronization.Common;

namespace Syrilix.Data.Synchronization.Persistence
{
    [Serializable]
    [XmlType(AnonymousType = true, Namespace = Const.NamespaceCloudConnections)]
    public class MappingEntry : IMappingEntry
    {
        private ConflictResolution _conflictResolution;
        private String _isMapped;

        public MappingEntry()
        {
            // Both slots are filled here so the Left/Right accessors can be used right after
            // construction without a null check.
            Fields = new FieldDescription[2];
            Fields[0] = new FieldDescription();
            Fields[1] = new FieldDescription();
        }

        public MappingEntry(String leftEntityName, String leftFieldName, String rightEntityName, String rightFieldName,
                            IConflictResolutionDefinition conflictResolution)
        {
            Fields = new FieldDescription[2];
            Fields[0] = new FieldDescription();
            Fields[1] = new FieldDescription();

            LeftDataEntity = leftEntityName;
            LeftFieldName = leftFieldName;
            RightDataEntity = rightEntityName;
            RightFieldName = rightFieldName;
            // The definition is wrapped in a new ConflictResolution rather than kept as given, so
            // the field holds the concrete serializable type.
            _conflictResolution = new ConflictResolution(conflictResolution);
        }

        #region legacy

        [XmlElement("conflictResolution")]
        public ConflictResolution ConflictResolutionSerialization
        {
            get
            {
                // if ConflictResolution exists with mode field only, it is not necessary to serialize it
                if (_conflictResolution != null && _conflictResolution.Mode == ConflictResolutionMode.Field)
                {
                    return null;
                }

                return _conflictResolution;
            }
            set { _conflictResolution = value; }
        }

        [XmlElement("field")]
        public FieldDescription[] Fields { get; set; }

        /// <summary>Gets or sets a value indicating whether this <see cref="MappingEntry" /> is mapped.</summary>
        /// <value><c>true</c> if mapped; otherwise, <c>false</c>.</value>
        /// <remarks>
        /// 	[Persistence][optional]
        /// </remarks>
        [XmlAttribute("isMapped")]
        public String IsMapped
        {
            get { return _isMapped; }
            set
            {
                // TryParse ignores case, so "False" gives false; null, empty or any other text
                // such as "yes" counts as true.
                if (! Boolean.TryParse(value, out bool result))
                {
                    result = true;
                }


                // omit field in serialization when isMapped should be true (Default)
                if (result)
                {
                    // Null means "mapped" and leaves the attribute out of the XML.
                    _isMapped = null;
                    return;
                }

                // Only null or "false" can be stored, whatever casing the input had.
                _isMapped = "false";
            }
        }

        #endregion

        /// <summary>
        /// Gets or sets the conflict resolution.
        /// </summary>
        /// <value>The type of the conflict resolution.</value>
        /// <remarks>
        /// 	[Persistence][optional]
        /// </remarks>
        [XmlIgnore]
        public IConflictResolutionDefinition ConflictResolution
        {
            get
            {
                // When nothing or a Field-mode object is stored, a new Field-mode instance is
                // returned on every call and is not kept.
                if (ConflictResolutionSerialization == null)
                {
                    return new ConflictResolution(ConflictResolutionMode.Field);
                }
                else
                {
                    return ConflictResolutionSerialization;
                }
            }
            // Goes through the serialization setter, so a Field-mode value is later hidden from
            // the XML again.
            set { ConflictResolutionSerialization = new ConflictResolution(value); }
        }

        [XmlIgnore]
        public Boolean IsConflictResolutionDefined
        {
            get { return ConflictResolutionSerialization != null; }
        }

        /// <summary>Gets or sets a value indicating whether this <see cref="MappingEntry" /> is an exclusion of the previous mapping.</summary>
        /// <value><c>true</c> if this instance is an exclusion; otherwise, <c>false</c>.</value>
        [XmlIgnore]
        public Boolean IsExclusion
        {
            get
            {
                if (String.IsNullOrEmpty(IsMapped))
                {
                    return false;
                }

                // IsMapped holds only null or "false" after its setter, so Parse succeeds and this
                // returns true only for a stored "false".
                return ! Boolean.Parse(IsMapped);
            }
            // Inverts through text: true becomes "False", which is stored as "false"; false
            // becomes "True", which is stored as null.
            set { IsMapped = (! value).ToString(); }
        }

        [XmlIgnore]
        public String LeftFieldName
        {
            get { return Fields[0].Name; }
            set { Fields[0].Name = value; }
        }

        [XmlIgnore]
        public String RightFieldName
        {
            get { return Fields[1].Name; }
            set { Fields[1].Name = value; }
        }

        [XmlIgnore]
        public String LeftDataEntity
        {
            get { return Fields[0].Entity; }
            set { Fields[0].Entity = value; }
        }

        [XmlIgnore]
        public String RightDataEntity
        {
            get { return Fields[1].Entity; }
            set { Fields[1].Entity = value; }
        }
    }
}
