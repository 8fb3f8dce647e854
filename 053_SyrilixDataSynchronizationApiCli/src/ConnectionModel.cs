/*
 * Data contract for one synchronization connection, serialized by its DataMember names. The
 * name-only constructor builds a fresh connection with an empty schedule, entities, mapping and
 * conflict resolution and zero consecutive errors. The JSON constructor takes whatever the server
 * sent and leaves absent parts null.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Syrilix.Data.Synchronization.Api.Client
{
    [DataContract]
    public class ConnectionModel
    {
        /// <summary>
        /// A call with only a name binds here, not to the JSON constructor, because C# prefers the
        /// candidate that needs no default arguments. Direction and Error stay null.
        /// </summary>
        public ConnectionModel(string name)
        {
            Name = name;
            Schedule = new ScheduleModel();
            LeftEntity = new DataEntityModel();
            RightEntity = new DataEntityModel();
            Mapping = new MappingModel();
            ConflictResolution = new ConflictResolutionModel();
            NotificationSettings = new NotificationSettingsModel(false, true);
            ConsecutiveErrors = 0;
        }

        /// <summary>
        /// Newtonsoft.Json creates instances through this constructor, matching JSON property names
        /// to the parameter names.
        /// </summary>
        [JsonConstructor]
        public ConnectionModel(string name = null, int? consecutiveErrors = null, string direction = null,
            ScheduleModel schedule = null, DataEntityModel leftEntity = null, DataEntityModel rightEntity = null,
            MappingModel mapping = null, ConflictResolutionModel conflictResolution = null,
            NotificationSettingsModel notificationSettings = null, ErrorModel error = null)
        {
            Name = name;
            ConsecutiveErrors = consecutiveErrors;
            Direction = direction;
            Schedule = schedule;
            LeftEntity = leftEntity;
            RightEntity = rightEntity;
            Mapping = mapping;
            ConflictResolution = conflictResolution;
            NotificationSettings = notificationSettings;
            Error = error;
        }

        [DataMember(Name = "name")]
        public string Name { get; set; }

        [DataMember(Name = "consecutiveErrors")]
        public int? ConsecutiveErrors { get; set; }

        [DataMember(Name = "direction")]
        public string Direction { get; set; }

        /// <summary>
        /// Get-only members like this one can be set only through a constructor, so deserialized
        /// values reach them through the JSON constructor.
        /// </summary>
        [DataMember(Name = "schedule")]
        public ScheduleModel Schedule { get; }

        [DataMember(Name = "leftEntity")]
        public DataEntityModel LeftEntity { get; set; }

        [DataMember(Name = "rightEntity")]
        public DataEntityModel RightEntity { get; set; }

        [DataMember(Name = "mapping")]
        public MappingModel Mapping { get; }

        [DataMember(Name = "conflictResolution")]
        public ConflictResolutionModel ConflictResolution { get; }

        [DataMember(Name = "notificationSettings")]
        public NotificationSettingsModel NotificationSettings { get; }

        [DataMember(Name = "error")]
        public ErrorModel Error { get; }
    }
}
