/*
 * Immutable pair naming a left-side field and a right-side field. MappingModel keeps a list of
 * these as its explicit mappings.
 */
using System.Runtime.Serialization;

using Newtonsoft.Json;

namespace Syrilix.Data.Synchronization.Api.Client
{
  [DataContract]
  public class MappingEntryModel
  {
    [DataMember(Name = "left")]
    public string Left { get; }

    [DataMember(Name = "right")]
    public string Right { get; }

    [JsonConstructor]
    public MappingEntryModel(string left = null, string right = null)
    {
      Left = left;

      Right = right;
    }
  }
}
