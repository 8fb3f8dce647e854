/*
 * One log line as the API exposes it: when it was written, its LogLevel and its text, all of them
 * optional.
 */
namespace Syrilix.Data.Synchronization.Api.Common
{
    #region Using directives

    using Newtonsoft.Json;
    using global::System;
    using global::System.Runtime.Serialization;

    #endregion

    [DataContract]
    public class LogEntry
    {
        [DataMember(Name = "timeStamp")]
        public Nullable<DateTime> TimeStamp { get; }

        /// <summary>
        /// LogLevel has a string converter, so the level appears in JSON as a word such as "warn"
        /// rather than as a number.
        /// </summary>
        [DataMember(Name = "logLevel")]
        public Nullable<LogLevel> LogLevel { get; }

        [DataMember(Name = "message")]
        public string Message { get; }

        [JsonConstructor]
        public LogEntry(Nullable<DateTime> timeStamp = null, Nullable<LogLevel> logLevel = null, string message = null)
        {
            this.TimeStamp = timeStamp;
            this.LogLevel = logLevel;
            this.Message = message;
        }
    }
}
