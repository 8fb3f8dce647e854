using System;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Syrilix.Data.Synchronization.Base
{
    /// <summary>
    /// Is thrown when a value cannot be converted to a certain type.
    /// </summary>    
    [Serializable]
    [DebuggerNonUserCode] // Make debugger unwind exception
    public class ConversionFailedException : Exception
    {
        public ConversionFailedException(string message, object sourceValue, Exception innerException)
            : base(message, innerException)
        {
            SourceValue = sourceValue;
        }

        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("SourceValue", this.SourceValue);
        }

        public object SourceValue { get; private set; }
    }
}
