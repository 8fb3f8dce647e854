/*
 * Immutable per-entity row counters: rows read, inserted, updated, deleted and processed.
 */
using System.Runtime.Serialization;

using Newtonsoft.Json;

namespace Syrilix.Data.Synchronization.Api.Client
{
  [DataContract]
  public class EntityStatusModel
  {
    /// <summary>
    /// Each counter is nullable, so null (not reported) stays distinct from 0. These members do not
    /// set EmitDefaultValue, so null values are still written out.
    /// </summary>
    [DataMember(Name = "read")]
    public int? Read { get; }

    [DataMember(Name = "inserts")]
    public int? Inserts { get; }

    [DataMember(Name = "updates")]
    public int? Updates { get; }

    [DataMember(Name = "deletes")]
    public int? Deletes { get; }

    [DataMember(Name = "processed")]
    public int? Processed { get; }

    [JsonConstructor]
    public EntityStatusModel(
    int? read = null,
    int? inserts = null,
    int? updates = null,
    int? deletes = null,
    int? processed = null)
    {
      Read = read;
      Inserts = inserts;
      Updates = updates;
      Deletes = deletes;
      Processed = processed;
    }
  }
}
