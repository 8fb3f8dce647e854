/*
 * Exception type for failures while reading entity data, with the usual three constructors plus
 * the serialization constructor; the debugger treats its code as non-user code.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace Syrilix.Data.Synchronization.UI
{
    [Serializable]
    [DebuggerNonUserCode]
    public class EntityDataReadException : Exception
    {
        public EntityDataReadException()
        { }

        public EntityDataReadException(string message)
            : base(message)
        { }

        public EntityDataReadException(string message, Exception innerException)
            : base(message, innerException)
        { }

        /// <summary>
        /// Lets a serialized instance be rebuilt from SerializationInfo.
        /// </summary>
        protected EntityDataReadException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }
    }
}
