/*
 * Immutable API snapshot of a connection's execution state: whether it is running, plus a
 * free-text progress description. A missing IsRunning stays null here and becomes false when
 * converted back.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Syrilix.Data.Synchronization.Api.Common
{
    [DataContract]
    public class ConnectionStatus
    {
        [DataMember(Name = "isRunning")]
        public bool? IsRunning { get; }
        [DataMember(Name = "progress")]
        public string Progress { get; }

        [JsonConstructor]
        public ConnectionStatus(bool? isRunning = null, string progress = null)
        {
            IsRunning = isRunning;
            Progress = progress;
        }
    }
}
