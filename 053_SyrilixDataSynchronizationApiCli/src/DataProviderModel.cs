/*
 * Immutable description of one data provider as exchanged with the API: its id, text,
 * documentation links, capability and tag lists, and an enterprise-only flag. Json.NET fills the
 * get-only properties through the [JsonConstructor] constructor, matching each parameter to a
 * serialized member by name.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

using Newtonsoft.Json;

namespace Syrilix.Data.Synchronization.Api.Client
{
  [DataContract]
  public class DataProviderModel
  {
    [DataMember(Name = "id")]
    public string Id { get; }

    [DataMember(Name = "description")]
    public string Description { get; }

    [DataMember(Name = "documentation")]
    public DataProviderDocumentationModel Documentation { get; }

    /// <summary>
    /// The key keeps the spelling capabillities, and the constructor parameter shares it, so the
    /// value binds during deserialization.
    /// </summary>
    [DataMember(Name = "capabillities")]
    public IEnumerable<string> Capabillities { get; }

    [DataMember(Name = "tags")]
    public string[] Tags { get; }

    /// <summary>
    /// Not nullable: when nothing is passed it is false.
    /// </summary>
    [DataMember(Name = "enterpriseOnly")]
    public bool EnterpriseOnly { get; }

    [JsonConstructor]
    public DataProviderModel(string id = null, string description = null, string[] tags = null, bool enterpriseOnly = false, IEnumerable<string> capabillities = null, DataProviderDocumentationModel documentation = null)
    {
      Id = id;
      Description = description;
      Tags = tags;
      EnterpriseOnly = enterpriseOnly;
      Capabillities = capabillities;
      Documentation = documentation;
    }
  }
}
