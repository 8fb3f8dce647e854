/*
 * Field mapping settings: an auto flag plus a list of explicit left/right entries.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

using Newtonsoft.Json;

namespace Syrilix.Data.Synchronization.Api.Client
{
  [DataContract]
  public class MappingModel
  {
    [DataMember(Name = "auto")]
    public bool? Auto { get; set; }

    [DataMember(Name = "entries")]
    public IEnumerable<MappingEntryModel> Entries { get; }

    /// <summary>
    /// Yields Auto true and an empty list. The [JsonConstructor] overload instead leaves both null
    /// when they are not supplied, so the constructor that runs decides the defaults.
    /// </summary>
    public MappingModel()
    {
      Auto = true;

      Entries = new List<MappingEntryModel>();
    }

    [JsonConstructor]
    public MappingModel(bool? auto = null, IEnumerable<MappingEntryModel> entries = null)
    {
      Auto = auto;

      Entries = entries;
    }
  }
}
