/*
 * Declares a serializable exception type that adds no state of its own, with the usual constructor
 * set forwarding message and inner exception to Exception.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace Syrilix.Data.Synchronization.Persistence
{
    [Serializable]
    [DebuggerNonUserCode]
    public class InvalidConnectionHistoryException : Exception
    {
        public InvalidConnectionHistoryException() { }

        public InvalidConnectionHistoryException(string message) : base(message) { }

        public InvalidConnectionHistoryException(string message, Exception innerException) : base(message, innerException) { }

        /// <summary>
        /// Deserialization constructor paired with [Serializable]; since the class has no fields,
        /// the base call restores all of its state.
        /// </summary>
        protected InvalidConnectionHistoryException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
