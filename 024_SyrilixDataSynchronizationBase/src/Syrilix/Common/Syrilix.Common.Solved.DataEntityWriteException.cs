namespace Syrilix.Common
{
   using System;
   using System.Diagnostics;
   using System.Runtime.Serialization;
   using System.Security.Permissions;

   /// <summary>
   /// Thrown when a data entity cannot be modified.
   /// </summary>
   [DebuggerNonUserCode]
   [Serializable]
   public class DataEntityWriteException : Exception
   {
      /// <summary>
      /// Creates a new instance of the <see cref="Syrilix.Common.DataEntityWriteException"/> class.
      /// </summary>
      public DataEntityWriteException()
      { }

      /// <summary>
      /// Creates a new instance of the <see cref="Syrilix.Common.DataEntityWriteException"/> class.
      /// </summary>
      /// <param name="message">The message to display.</param>
      public DataEntityWriteException(string message) : base(message)
      { }

      /// <summary>
      /// Creates a new instance of the <see cref="Syrilix.Common.DataEntityWriteException"/> class.
      /// </summary>
      /// <param name="message">The message to display.</param>
      /// <param name="innerException">The inner exception.</param>
      public DataEntityWriteException(string message, Exception innerException) : base(message, innerException)
      { }

      /// <summary>
      /// Creates a new instance of the <see cref="Syrilix.Common.DataEntityWriteException"/>
      /// class that contains serialized data.
      /// </summary>
      /// <param name="info">The <see cref="System.Runtime.Serialization.SerializationInfo"/> with serialized data.</param>
      /// <param name="context">The contextual information about the source or destination.</param>
      protected DataEntityWriteException(SerializationInfo info, StreamingContext context)
         : base(info, context)
      {
      }
   }
}
