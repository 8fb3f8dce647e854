/*
 * Immutable link between one record's key and the ErrorModel raised for that record.
 * EntitySummaryModel collects these in its Errors.
 */
using System.Runtime.Serialization;

using Newtonsoft.Json;

namespace Syrilix.Data.Synchronization.Api.Client
{
  [DataContract]
  public class RecordErrorModel
  {
    [DataMember(Name = "recordKey")]
    public string RecordKey { get; }

    [DataMember(Name = "error")]
    public ErrorModel Error { get; }

    [JsonConstructor]
    public RecordErrorModel(string recordKey = null, ErrorModel error = null)
    {
      RecordKey = recordKey;
      Error = error;
    }
  }
}
