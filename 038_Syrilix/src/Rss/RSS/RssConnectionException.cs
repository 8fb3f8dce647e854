/*
 * Declares an internal, serializable exception type whose four constructors each pass their
 * arguments unchanged to Exception and add no state of their own.
 */
using System;
using System.Runtime.Serialization;
using System.Diagnostics;

namespace Syrilix.Rss.RSS
{

    [Serializable()]
    [DebuggerNonUserCode()]
    internal class RssConnectionException: Exception
    {
        public RssConnectionException()
        {
        }

        public RssConnectionException( string message) : base(message)
        {
        }

        public RssConnectionException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Used when the exception is deserialized; the base constructor restores the message and
        /// inner exception from info.
        /// </summary>
        protected RssConnectionException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }

}
