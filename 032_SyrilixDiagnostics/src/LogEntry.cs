/*
 * Holds one captured log record as an immutable value with equality over all five fields, so two
 * entries with identical message, level, timestamp, source and context compare equal and hash
 * alike.
 */
using System;

namespace Syrilix.Diagnostics
{
    public class LogEntry : IEquatable<LogEntry>
    {
        public string Message { get; }

        public LoggingLevel LoggingLevel { get; }

        public DateTime Timestamp { get; }

        public string Source { get; }

        public string Context { get; }

        public LogEntry(LoggingLevel logLevel, DateTime timestamp, string message, string source, string context = "")
        {
            LoggingLevel = logLevel;
            Timestamp = timestamp;
            Message = message;
            Source = source;
            Context = context;
        }

        /// <summary>
        /// Compares field by field with ordinal string equality; a null field matches only null,
        /// and a null argument gives false.
        /// </summary>
        public bool Equals(LogEntry other)
        {
            return
                !ReferenceEquals(null, other) &&
                string.Equals(Message, other.Message) &&
                LoggingLevel == other.LoggingLevel &&
                Timestamp.Equals(other.Timestamp) &&
                string.Equals(Source, other.Source) &&
                string.Equals(Context, other.Context);
        }

        /// <summary>
        /// Requires the exact same runtime type, so a subclass instance never equals a base
        /// LogEntry even when all fields match.
        /// </summary>
        public override bool Equals(object obj)
        {
            return
                !ReferenceEquals(null, obj) &&
                (ReferenceEquals(this, obj) ||
                 !(obj.GetType() != GetType()) &&
                 Equals((LogEntry) obj));
        }

        /// <summary>
        /// Combines the same fields Equals checks, multiplying by 397 between steps; unchecked lets
        /// the product wrap instead of throwing on overflow.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                var hashCode = Message != null ? Message.GetHashCode() : 0;
                hashCode = (hashCode * 397) ^ (int) LoggingLevel;
                hashCode = (hashCode * 397) ^ Timestamp.GetHashCode();
                hashCode = (hashCode * 397) ^ (Source != null ? Source.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (Context != null ? Context.GetHashCode() : 0);
                return hashCode;
            }
        }
    }
}
