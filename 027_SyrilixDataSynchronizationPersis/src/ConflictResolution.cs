/*
 * Maps a conflict-resolution setting between its in-memory form and XML. In memory it is a
 * ConflictResolutionMode and a focused entity name. In XML the mode becomes a camel-cased 'mode'
 * attribute and the entity a 'focusedEntity' element. Mode is kept only as the string in
 * ResolutionModeSerialization and parsed back on every read, so the enum and the attribute cannot
 * drift apart. When read, both entity elements write into the same FocusedEntity property, but
 * only the focused one is ever written out.
 */
using System;
using System.Xml.Serialization;
using Syrilix.Data.Synchronization.Common;

namespace Syrilix.Data.Synchronization.Persistence
{
    [Serializable]
    [XmlRoot(Namespace = "http://www.schemas.example/schemas/cloudConnections", IsNullable = false)]
    [XmlType(AnonymousType = true, Namespace = "http://www.schemas.example/schemas/cloudConnections")]
    public class ConflictResolution : IConflictResolutionDefinition
    {
        public ConflictResolution()
        {
            WinningEntitySerialization = new FocusedEntity(string.Empty);
            FocusedEntitySerialization = new FocusedEntity(string.Empty);
            Mode = ConflictResolutionMode.Source;
        }

        public ConflictResolution(ConflictResolutionMode resolutionMode, string focusedEntity)
            : this()
        {
            Mode = resolutionMode;
            FocusedEntity = focusedEntity;
        }

        public ConflictResolution(ConflictResolutionMode resolutionMode)
            : this()
        {
            Mode = resolutionMode;
        }

        /// <summary>
        /// A null definition keeps the defaults from the parameterless constructor, with mode
        /// Source. Otherwise the focused entity is copied through FocusedEntitySerialization, whose
        /// setter stores only the Name.
        /// </summary>
        public ConflictResolution(IConflictResolutionDefinition definition)
            : this()
        {
            if (definition != null)
            {
                FocusedEntitySerialization = new FocusedEntity(definition.FocusedEntity);
                Mode = definition.Mode;
            }
        }

        [XmlElement("winningEntity")]
        public FocusedEntity WinningEntitySerialization
        {
            get
            {
                return null;  // we don't want to duplicate this information
            }
            set
            {
                FocusedEntity = value == null ? null : value.Name;
            }
        }

        [XmlElement("focusedEntity")]
        public FocusedEntity FocusedEntitySerialization
        {
            get
            {
                // Only the NewestWins and OldestWins modes write a focusedEntity element. For any
                // other mode the getter yields null and XmlSerializer leaves the element out.
                if (Mode != ConflictResolutionMode.NewestWins && Mode != ConflictResolutionMode.OldestWins)
                    return null;

                return new FocusedEntity(FocusedEntity);
            }
            set
            {
                FocusedEntity = value == null ? null : value.Name;
            }
        }

        [XmlAttribute("mode")]
        public string ResolutionModeSerialization { get; set; }

        [XmlIgnore]
        public ConflictResolutionMode Mode
        {
            get
            {
                // A missing or empty attribute means Source. This matches the setter, which stores
                // Source as null so that the attribute is omitted.
                if (String.IsNullOrEmpty(ResolutionModeSerialization))
                    return ConflictResolutionMode.Source;

                // Parsing ignores case, so both 'newestWins' (as the setter writes it) and
                // 'NewestWins' are accepted. An unknown name makes Enum.Parse throw.
                return (ConflictResolutionMode)Enum.Parse(typeof(ConflictResolutionMode), ResolutionModeSerialization, true);
            }
            set
            {
                if (value == ConflictResolutionMode.Source)
                {
                    ResolutionModeSerialization = null;
                    return;
                }

                // Other modes are stored with only the first letter lowered, e.g. NewestWins
                // becomes 'newestWins'.
                var one = value.ToString();
                ResolutionModeSerialization = one.Substring(0, 1).ToLower() + one.Substring(1);
            }
        }

        [XmlIgnore]
        public string FocusedEntity { get; set; }

        [XmlIgnore]
        public FocusedEntityDetails FocusedEntityDetails
        {
            get
            {
                return FocusedEntityDetails.GetFor(Mode);
            }
        }

        /// <summary>
        /// Only the two stored values are copied; here FocusedEntityDetails is derived from Mode
        /// and needs no copy.
        /// </summary>
        public void CopyTo(IConflictResolutionDefinition otherConflictResolution)
        {
            otherConflictResolution.Mode = Mode;
            otherConflictResolution.FocusedEntity = FocusedEntity;
        }
    }
}
