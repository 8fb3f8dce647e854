/*
 * Per-entity outcome of a synchronization run: how many records were inserted, updated and
 * deleted, the errors tied to individual records, and the Error that stopped the run for this
 * entity, if there was one.
 */
namespace Syrilix.Data.Synchronization.Api.Common
{
    #region Using directives

    using Newtonsoft.Json;
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Runtime.Serialization;

    #endregion

    [DataContract]
    public class EntitySummary
    {
        /// <summary>
        /// The counts are nullable, so a count that was not supplied reads as null rather than
        /// zero.
        /// </summary>
        [DataMember(Name = "inserted")]
        public Nullable<int> Inserted { get; }

        [DataMember(Name = "updated")]
        public Nullable<int> Updated { get; }

        [DataMember(Name = "deleted")]
        public Nullable<int> Deleted { get; }

        /// <summary>
        /// Each RecordError pairs a record key with its Error.
        /// </summary>
        [DataMember(Name = "errors")]
        public IEnumerable<RecordError> Errors { get; }

        [DataMember(Name = "abortingError")]
        public Error AbortingError { get; }

        [JsonConstructor]
        public EntitySummary(Nullable<int> inserted = null, Nullable<int> updated = null, Nullable<int> deleted = null, IEnumerable<RecordError> errors = null,
                                Error abortingError = null)
        {
            this.Inserted = inserted;
            this.Updated = updated;
            this.Deleted = deleted;
            this.Errors = errors;
            this.AbortingError = abortingError;
        }
    }
}
