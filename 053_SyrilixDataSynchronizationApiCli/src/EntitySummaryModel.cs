/*
 * Immutable summary of what a synchronization did to one side: counts of inserted, updated and
 * deleted rows, per-record errors, an error that stopped the run, and deletion-protection state.
 * SynchronizationResultModel holds one of these for the left side and one for the right.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

using Newtonsoft.Json;

namespace Syrilix.Data.Synchronization.Api.Client
{
  [DataContract]
  public class EntitySummaryModel
  {
    [DataMember(Name = "inserted")]
    public int? Inserted { get; }

    [DataMember(Name = "updated")]
    public int? Updated { get; }

    [DataMember(Name = "deleted")]
    public int? Deleted { get; }

    /// <summary>
    /// Each entry ties an error to one record key through RecordErrorModel, while AbortingError is
    /// a single ErrorModel for the whole side.
    /// </summary>
    [DataMember(Name = "errors")]
    public IEnumerable<RecordErrorModel> Errors { get; }

    [DataMember(Name = "abortingError")]
    public ErrorModel AbortingError { get; }

    /// <summary>
    /// Defaults to false. The threshold it is checked against is carried as a string, not a number.
    /// </summary>
    [DataMember(Name = "deletionProtectionThresholdExceeded")]
    public bool DeletionProtectionThresholdExceeded { get; }

    [DataMember(Name = "deletionProtectionThreshold")]
    public string DeletionProtectionThreshold { get; }

    [JsonConstructor]
    public EntitySummaryModel(
      int? inserted = null,
      int? updated = null,
      int? deleted = null,
      IEnumerable<RecordErrorModel> errors = null,
      ErrorModel abortingError = null,
      bool deletionProtectionThresholdExceeded = false,
    string deletionProtectionThreshold = null
      )
    {
      Inserted = inserted;
      Updated = updated;
      Deleted = deleted;
      Errors = errors;
      AbortingError = abortingError;
      DeletionProtectionThresholdExceeded = deletionProtectionThresholdExceeded;
      DeletionProtectionThreshold = deletionProtectionThreshold;
    }
  }
}
