/*
 * Immutable log entry with an optional time stamp, level and message.
 */
using System;
using System.Runtime.Serialization;

using Newtonsoft.Json;

namespace Syrilix.Data.Synchronization.Api.Client
{
  [DataContract]
  public class LogEntryContractModel
  {
    /// <summary>
    /// All three members are nullable and default to null, so an entry may carry any of them unset.
    /// </summary>
    [DataMember(Name = "timeStamp")]
    public DateTime? TimeStamp { get; }

    [DataMember(Name = "logLevel")]
    public LogLevelModel? LogLevel { get; }

    [DataMember(Name = "message")]
    public string Message { get; }

    [JsonConstructor]
    public LogEntryContractModel(DateTime? timeStamp = null, LogLevelModel? logLevel = null, string message = null)
    {
      TimeStamp = timeStamp;
      LogLevel = logLevel;
      Message = message;
    }
  }
}
