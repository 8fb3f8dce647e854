using System.Runtime.Serialization;

using Newtonsoft.Json;

namespace Syrilix.Data.Synchronization.Api.Client
{
  /// <summary>
  /// How many records were skipped for one reason.
  /// </summary>
  [DataContract]
  public class SkippedModel
  {
    [DataMember(Name = "reason")]
    public string Reason { get; }

    [DataMember(Name = "count")]
    public int? Count { get; }

    [JsonConstructor]
    public SkippedModel(string reason = null, int? count = null)
    {
      Reason = reason;
      Count = count;
    }
  }
}
