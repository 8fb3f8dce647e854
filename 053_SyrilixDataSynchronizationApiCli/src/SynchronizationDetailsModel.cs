/*
 * Detail block of a synchronization result that holds the per-row errors.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

using Newtonsoft.Json;

namespace Syrilix.Data.Synchronization.Api.Client
{
  public class SynchronizationDetailsModel
  {
    [DataMember(Name = "synchronizationRowErrors")]
    public List<SynchronizationRowErrorModel> SynchronizationRowErrors { get; }

    /// <summary>
    /// Starts with an empty list rather than null. The property has no setter, so rows are added to
    /// this same list instance.
    /// </summary>
    [JsonConstructor]
    public SynchronizationDetailsModel()
    {
      SynchronizationRowErrors = new List<SynchronizationRowErrorModel>();
    }
  }
}
