/*
 * Exception type for failures while loading field definitions, offering the standard message and
 * inner-exception constructors.
 */
using System;
using System.Runtime.Serialization;

namespace Syrilix.Data.Synchronization.UI
{
    [Serializable]
    public class FieldDefinitionLoadingException : Exception
    {
        public FieldDefinitionLoadingException()
        { }

        public FieldDefinitionLoadingException(string message)
            : base(message)
        { }

        public FieldDefinitionLoadingException(string message, Exception innerException)
            : base(message, innerException)
        { }

        /// <summary>
        /// Restores an instance from serialized data, as the Serializable attribute requires.
        /// </summary>
        protected FieldDefinitionLoadingException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }
    }
}
