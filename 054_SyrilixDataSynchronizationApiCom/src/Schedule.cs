/*
 * Timing settings for a synchronization: whether it is enabled, an interval and a start time, each
 * nullable so that missing values stay null.
 */
namespace Syrilix.Data.Synchronization.Api.Common
{
    #region Using directives

    using Newtonsoft.Json;
    using global::System;
    using global::System.Runtime.Serialization;

    #endregion

    [DataContract]
    public class Schedule
    {
        [DataMember(Name = "enabled")]
        public Nullable<bool> Enabled { get; }

        [DataMember(Name = "interval")]
        public Nullable<int> Interval { get; }

        [DataMember(Name = "start")]
        public Nullable<DateTime> Start { get; }


        /// <summary>
        /// All parameters default to null, so Json.NET can build a Schedule from an object that
        /// sets only some of them.
        /// </summary>
        [JsonConstructor]
        public Schedule(Nullable<bool> enabled = null, Nullable<int> interval = null, Nullable<DateTime> start = null)
        {
            this.Enabled = enabled;
            this.Interval = interval;
            this.Start = start;
        }
    }
}
