/*
 * Immutable schedule made of an enabled flag, an interval and a start time.
 */
using System;
using System.Runtime.Serialization;

using Newtonsoft.Json;

namespace Syrilix.Data.Synchronization.Api.Client
{
  [DataContract]
  public class ScheduleModel
  {
    [DataMember(Name = "enabled")]
    public bool? Enabled { get; }

    /// <summary>
    /// All three members are nullable and default to null, so an unset value stays null. This type
    /// fixes no unit for the interval.
    /// </summary>
    [DataMember(Name = "interval")]
    public int? Interval { get; }

    [DataMember(Name = "start")]
    public DateTime? Start { get; }

    [JsonConstructor]
    public ScheduleModel(bool? enabled = null, int? interval = null, DateTime? start = null)
    {
      Enabled = enabled;
      Interval = interval;
      Start = start;
    }
  }
}
