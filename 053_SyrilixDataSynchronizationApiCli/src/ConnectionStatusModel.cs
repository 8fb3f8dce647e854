/*
 * Running state of a connection as reported by the server, with a status for each side.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Syrilix.Data.Synchronization.Api.Client
{
    [DataContract]
    public class ConnectionStatusModel
    {
        [JsonConstructor]
        public ConnectionStatusModel(SynchronizationStageModel stage, string progress,
            EntityStatusModel leftStatus, EntityStatusModel rightStatus)
        {
            // IsRunning is derived here and never read from JSON: stage None gives false and any
            // other stage gives true, so it is never null when built through this constructor.
            IsRunning = stage != SynchronizationStageModel.None;
            LeftStatus = leftStatus;
            RightStatus = rightStatus;
            Stage = stage;
            Progress = progress;
        }

        [DataMember(Name = "isRunning")]
        public bool? IsRunning { get; }

        [DataMember(Name = "progress")]
        public string Progress { get; }

        [DataMember(Name = "stage")]
        public SynchronizationStageModel Stage { get; }

        [DataMember(Name = "leftStatus")]
        public EntityStatusModel LeftStatus { get; }

        [DataMember(Name = "rightStatus")]
        public EntityStatusModel RightStatus { get; }
    }
}
