/*
 * Defines a serializable exception that carries only a message, with the protected constructor
 * that serialization uses to rebuild it from stored data.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace Syrilix.Common
{
    [Serializable]
    [DebuggerNonUserCode]
    public class StreamNullException : Exception
    {
        public StreamNullException(string message) : base(message)
        {
        }

        protected StreamNullException(
            SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        {
        }
    }
}
