using System;
using System.Runtime.Serialization;

namespace Syrilix.Data.Synchronization.Common
{
    /// <summary>
    /// The directions of a connection's two entities do not fit together.
    /// </summary>
    [Serializable]
    public class InconsistentDataEntityTypes : InvalidConnectionDefinitionException
    {
        public InconsistentDataEntityTypes(string message) : base(message) { }

        protected InconsistentDataEntityTypes(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
