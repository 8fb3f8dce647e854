/*
 * Immutable name and expression pair for a computed column. Both default to null and are set only
 * through the constructor.
 */
using System.Runtime.Serialization;

using Newtonsoft.Json;

namespace Syrilix.Data.Synchronization.Api.Client
{
  [DataContract]
  public class DynamicColumnModel
  {
    [DataMember(Name = "name")]
    public string Name { get; }

    [DataMember(Name = "expression")]
    public string Expression { get; }

    [JsonConstructor]
    public DynamicColumnModel(string name = null, string expression = null)
    {
      Name = name;
      Expression = expression;
    }
  }
}
