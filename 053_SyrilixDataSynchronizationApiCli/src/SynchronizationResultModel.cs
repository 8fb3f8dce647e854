/*
 * Immutable outcome of one synchronization run: start and end times, an aborting error, overall
 * counts, skipped groups, product version, a summary per side and per-row details. It brings
 * together EntitySummaryModel for the left and right sides, SkippedModel for each skip reason, and
 * SynchronizationDetailsModel for row errors.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

using Newtonsoft.Json;

namespace Syrilix.Data.Synchronization.Api.Client
{
  [DataContract]
  public class SynchronizationResultModel
  {
    [DataMember(Name = "start")]
    public DateTime? Start { get; }

    [DataMember(Name = "end")]
    public DateTime? End { get; }

    /// <summary>
    /// Set when the whole run stopped early. Each side's EntitySummaryModel can also carry its own
    /// AbortingError.
    /// </summary>
    [DataMember(Name = "abortingError")]
    public ErrorModel AbortingError { get; }

    [DataMember(Name = "successfulCount")]
    public int? SuccessfulCount { get; }

    /// <summary>
    /// One entry per skip reason, each with its own count.
    /// </summary>
    [DataMember(Name = "skipped")]
    public IEnumerable<SkippedModel> Skipped { get; }

    [DataMember(Name = "errorCount")]
    public int? ErrorCount { get; }

    [DataMember(Name = "warningCount")]
    public int? WarningCount { get; }

    [DataMember(Name = "productVersion")]
    public Version ProductVersion { get; }

    [DataMember(Name = "unchangedCount")]
    public int? UnchangedCount { get; }

    [DataMember(Name = "leftEntitySummary")]
    public EntitySummaryModel LeftEntitySummary { get; }

    [DataMember(Name = "rightEntitySummary")]
    public EntitySummaryModel RightEntitySummary { get; }

    /// <summary>
    /// Serialized under the key aborted and filled from the constructor parameter aborted rather
    /// than one named after IsAborted, so the JSON key and the parameter name agree.
    /// </summary>
    [DataMember(Name = "aborted")]
    public bool? IsAborted { get; }

    [DataMember(Name = "synchronizationDetails")]
    public SynchronizationDetailsModel SynchronizationDetails { get; }

    /// <summary>
    /// Every parameter is optional. Counts are nullable, so a count that was not sent stays null
    /// instead of becoming 0. The assignments run in a different order from the parameters, which
    /// has no effect because each one sets its own property.
    /// </summary>
    [JsonConstructor]
    public SynchronizationResultModel(
      DateTime? start = null,
      DateTime? end = null,
      ErrorModel abortingError = null,
      int? successfulCount = null,
      IEnumerable<SkippedModel> skipped = null,
      int? errorCount = null,
      int? warningCount = null,
      int? unchangedCount = null,
      EntitySummaryModel leftEntitySummary = null,
      EntitySummaryModel rightEntitySummary = null,
      bool? aborted = null,
      Version productVersion = null,
      SynchronizationDetailsModel synchronizationDetails = null)
    {
      Start = start;
      End = end;
      AbortingError = abortingError;
      SuccessfulCount = successfulCount;
      Skipped = skipped;
      ErrorCount = errorCount;
      IsAborted = aborted;
      WarningCount = warningCount;
      UnchangedCount = unchangedCount;
      LeftEntitySummary = leftEntitySummary;
      RightEntitySummary = rightEntitySummary;
      ProductVersion = productVersion;
      SynchronizationDetails = synchronizationDetails;
    }
  }
}
