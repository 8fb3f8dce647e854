/*
 * Immutable log record with value equality, so two entries with the same message, level, timestamp
 * and source compare equal and produce the same hash code.
 */
using System;
using Syrilix.Diagnostics;

namespace Syrilix.Data.Synchronization.Common
{
    public class LogEntry : ILogEntry, IEquatable<ILogEntry>
    {
        public string Message { get; }
        public LoggingLevel LoggingLevel { get; }
        public DateTime Timestamp { get; }
        public string Source { get; }

        public LogEntry( LoggingLevel logLevel, DateTime timestamp, string message, String source )
        {
            LoggingLevel = logLevel;
            Timestamp = timestamp;
            Message = message;
            Source = source;
        }

        /// <summary>
        /// Compares all four fields against any ILogEntry implementation, and string.Equals treats
        /// two null messages or sources as equal.
        /// </summary>
        public bool Equals( ILogEntry other )
        {
            if ( ReferenceEquals( null, other ) ) return false;
            return string.Equals( Message, other.Message )
                   && LoggingLevel == other.LoggingLevel
                   && Timestamp.Equals( other.Timestamp )
                   && string.Equals( Source, other.Source );
        }

        public override bool Equals( object obj ) {
            if ( ReferenceEquals( null, obj ) ) return false;
            if ( ReferenceEquals( this, obj ) ) return true;
            // Requires the exact same runtime type, so a subclass or another ILogEntry
            // implementation is unequal here even where the typed overload would match it.
            if ( obj.GetType() != this.GetType() ) return false;
            return Equals( ( ILogEntry ) ( LogEntry ) obj );
        }

        public override int GetHashCode() {
            unchecked
            {
                var hashCode = Message?.GetHashCode() ?? 0;
                // Overflow wraps inside unchecked, and null strings contribute 0, in line with how
                // equality treats nulls.
                hashCode = ( hashCode * 397 ) ^ ( int ) LoggingLevel;
                hashCode = ( hashCode * 397 ) ^ Timestamp.GetHashCode();
                hashCode = ( hashCode * 397 ) ^ ( Source?.GetHashCode() ?? 0 );
                return hashCode;
            }
        }
    }
}
