/*
 * Immutable string key and value. RecordModel is a list of these, so a record is an ordered list
 * of named values.
 */
using System.Runtime.Serialization;

using Newtonsoft.Json;

namespace Syrilix.Data.Synchronization.Api.Client
{
  [DataContract]
  public class KeyValuePairModel
  {
    [DataMember(Name = "key")]
    public string Key { get; }

    [DataMember(Name = "value")]
    public string Value { get; }

    [JsonConstructor]
    public KeyValuePairModel(string key = null, string value = null)
    {
      Key = key;
      Value = value;
    }
  }
}
