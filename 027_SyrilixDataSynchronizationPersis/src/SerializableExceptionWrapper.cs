/*
 * Serializable exception that copies the message, inner exception and stack trace text of another
 * exception whose own type lacks the Serializable flag.
 */
using System;
using System.Runtime.Serialization;

namespace Syrilix.Data.Synchronization.Persistence
{
    [Serializable]
    internal class SerializableExceptionWrapper : global::System.Exception
    {
        readonly string _stackTrace;

        public SerializableExceptionWrapper(global::System.Exception ex) : base(ex.Message, ex.InnerException)
        {
            // The stack trace is saved as a string at construction and returned by the StackTrace
            // override.
            this._stackTrace = ex.StackTrace;
        }

        protected SerializableExceptionWrapper(
          SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Reads the key under which base Exception serialization stores the stack trace, so
            // the restored wrapper reports the copied trace.
            this._stackTrace = info.GetString("StackTraceString");
        }

        public override string StackTrace
        {
            get { return _stackTrace; }
        }
    }
}
