using System;
using System.Linq;
using System.Xml.Serialization;
using Syrilix.CloudConnector.Common;
using Syrilix.Data.Synchronization.Common;

namespace Syrilix.Data.Synchronization.Persistence
{
    /// <summary>Represents a synchronization connection from hard disk.</summary>
    [Serializable]
    [XmlRoot(IsNullable = false, Namespace = Const.NamespaceCloudConnections)]
    [XmlType("connection", Namespace = Const.NamespaceCloudConnections)]
    public class ConnectionDefinition : IConnectionDefinition
    {
        /// <summary>
        /// Used when the "maximumConsecutiveErrors" attribute is absent. Setting exactly this value
        /// clears the Specified flag, so the attribute is left out of the file.
        /// </summary>
        private const Int32 DEFAULT_ABORT_COUNT = 10;

        private ConflictResolution _conflictResolution;

        private NotificationSettings _notificationSettings;

        public ConnectionDefinition()
        {
            FileVersion = "1.4";
            MetabaseLocation = String.Empty;
            // The serialization setters are used here rather than ConflictResolution, because that
            // setter wraps its argument in a new ConflictResolution.
            ConflictResolutionSerialization = new ConflictResolution();
            MappingDefinitionSerialization = new MappingDefinition();
            NotificationSettingsSerialization = new NotificationSettings();
            // The sides are reached by position: index 0 is the left data entity and index 1 the
            // right, matching the field order in each MappingEntry.
            DataEntities = new DataEntity[2];
            DataEntities[0] = new DataEntity();
            DataEntities[1] = new DataEntity();
            Interval = 30;
            // Falls back to 60 minutes when no "AutoBackupInterval" setting is configured. For
            // example, a setting of 90 gives a TimeSpan of 1:30:00.
            Int32 backupInterval =
                ConfigurationUtility.GetConfigurationSetting<Int32>("CloudConnector", "AutoBackupInterval", 60);
            BackupInterval = new TimeSpan(0, backupInterval, 0);
        }

        #region legacy

        [XmlElement("conflictResolution")]
        public ConflictResolution ConflictResolutionSerialization
        {
            // Returns null for the default Field mode, so XmlSerializer leaves the element out. A
            // definition read back without it comes out the same through the ConflictResolution
            // getter.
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

        [XmlArray("dataEntities")]
        [XmlArrayItem("dataEntity", IsNullable = false)]
        public DataEntity[] DataEntities { get; set; }

        [XmlElement("fieldMappings")]
        public MappingDefinition MappingDefinitionSerialization { get; set; }

        [XmlAttribute("version")]
        public String FileVersion { get; set; }

        [XmlElement("notificationSettings")]
        public NotificationSettings NotificationSettingsSerialization
        {
            get { return _notificationSettings; }
            set { _notificationSettings = value; }
        }

        [XmlAttribute("firstRun")]
        public String FirstRunSerialization { get; set; }

        [XmlIgnore]
        public String MetabaseLocationSerialization { get; set; }

        [XmlIgnore]
        public TimeSpan BackupInterval { get; private set; }

        /// <summary>Maximum number of errors before abort. (0 = infinite)</summary>
        [XmlAttribute("maximumConsecutiveErrors")]
        public Int32 MaximumConsecutiveErrorsSerialization { get; set; }

        /// <summary>Flag that determines whether property 'MaximumConsecutiveErrorsSerialization' is specified and should be serialized.</summary>
        [XmlIgnore]
        public Boolean MaximumConsecutiveErrorsSerializationSpecified { get; set; }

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
                // Creates the default Field-mode resolution lazily and keeps it, so later reads
                // return the same instance.
                return _conflictResolution ?? (_conflictResolution = new ConflictResolution(ConflictResolutionMode.Field));
            }
            // Stores a copy of the given definition rather than the caller's object.
            set { _conflictResolution = new ConflictResolution(value); }
        }

        /// <summary>Gets or sets the interval.</summary>
        /// <value>The interval.</value>
        [XmlAttribute("interval")]
        public Int32 Interval { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="ConnectionDefinition" /> is enabled.
        /// </summary>
        /// <value><c>true</c> if enabled; otherwise, <c>false</c>.</value>
        /// <remarks>
        /// 	[Persistence][optional]
        /// </remarks>
        [XmlAttribute("enabled")]
        public Boolean IsEnabled { get; set; }

        [XmlIgnore]
        public String Name { get; set; }

        /// <summary>Gets or sets the datasources.</summary>
        /// <value>The datasources.</value>
        [XmlIgnore]
        public IDataEntityDefinition[] DataEntityDefinitions
        {
            get
            {
                // Array covariance lets DataEntity[] be handed out as the interface array. It is
                // the same array instance, so writes into it reach DataEntities.
                IDataEntityDefinition[] definitions = DataEntities;
                return definitions;
            }
        }

        [XmlIgnore]
        public IMappingDefinition MappingDefinition
        {
            get { return MappingDefinitionSerialization; }
        }

        /// <summary>Gets or sets the notification settings.</summary>
        /// <value>The notification settings.</value>
        [XmlIgnore]
        public INotificationSettingsDefinition NotificationSettingsDefinition
        {
            get { return _notificationSettings; }
            // Stores a copy. Once this has been called, the getter returns that copy rather than
            // the object that was passed in.
            set { _notificationSettings = new NotificationSettings(value); }
        }

        /// <summary>
        /// Gets or sets the time of the first run.
        /// </summary>
        /// <value>
        /// The time of the first run.
        /// </value>
        [XmlIgnore]
        public DateTime FirstRun
        {
            get
            {
                // An absent attribute reads back as DateTime.MinValue, which the setter uses to
                // mean "no first run".
                if (String.IsNullOrEmpty(FirstRunSerialization))
                {
                    return DateTime.MinValue;
                }

                if (! SerializerHelper.TryParseDateTime(FirstRunSerialization, out DateTime result))
                {
                    // A value that cannot be parsed is reported as an invalid definition rather
                    // than being silently replaced by a default.
                    throw new InvalidConnectionDefinitionException("The attribute 'firstRun' contains the value '" +
                                                                   FirstRunSerialization +
                                                                   "' which could not be converted into a date format!");
                }

                return result;
            }
            set
            {

                // do not use the secure serialization approach here, because value is not pure string
                if (value.Equals(DateTime.MinValue))
                {
                    // MinValue clears the attribute, so the getter gives MinValue again on the
                    // next read.
                    FirstRunSerialization = null;
                    return;
                }

                // The round-trip "o" format keeps the ticks and the DateTimeKind, for example
                // 2000-01-02T03:04:05.0000000Z.
                FirstRunSerialization = value.ToString("o");
            }
        }

        /// <summary>Gets or sets the meta database file.</summary>
        /// <value>The meta database file.</value>
        [XmlIgnore]
        public String MetabaseLocation
        {
            // Never returns null. An empty location is stored as null so that the value stays
            // unset.
            get { return MetabaseLocationSerialization ?? String.Empty; }
            set
            {
                if (String.IsNullOrEmpty(value))
                {
                    MetabaseLocationSerialization = null;
                    return;
                }

                MetabaseLocationSerialization = value;
            }
        }

        /// <summary>
        /// Gets or sets the maximum number of consecutive errors.
        /// </summary>
        /// <value>
        /// The maximum number of consecutive errors. 0 = infinite
        /// </value>
        [XmlIgnore]
        public Int32 MaximumConsecutiveErrors
        {
            get
            {
                // The Specified flag is false both when the attribute is missing and when the
                // default was assigned. Either way the result is 10, and 0 means no limit.
                if (!MaximumConsecutiveErrorsSerializationSpecified)
                {
                    return DEFAULT_ABORT_COUNT;
                }

                return MaximumConsecutiveErrorsSerialization;
            }
            set
            {
                MaximumConsecutiveErrorsSerialization = value;
                // The flag follows the value on every assignment. Setting 10 after 5 makes the
                // attribute drop out of the file again.
                MaximumConsecutiveErrorsSerializationSpecified = value != DEFAULT_ABORT_COUNT;
            }
        }
    }
}
