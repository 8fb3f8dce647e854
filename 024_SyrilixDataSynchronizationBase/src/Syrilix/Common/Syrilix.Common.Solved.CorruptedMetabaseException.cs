namespace Syrilix.Common
{
   using System;
   using System.Runtime.Serialization;
   using System.Diagnostics;

   /// <summary>
   /// Thrown when the internal metabase has lost its integrity and
   /// cannot be accessed.
   /// </summary>
   [DebuggerNonUserCode]
   [Serializable]
   public class CorruptedMetabaseException : Exception
   {
      /// <summary>
      /// Creates a new instance of the <see cref="Syrilix.Common.CorruptedMetabaseException"/> class.
      /// </summary>
      public CorruptedMetabaseException()
      { }

      /// <summary>
      /// Creates a new instance of the <see cref="Syrilix.Common.CorruptedMetabaseException"/> class.
      /// </summary>
      /// <param name="message">The message to display.</param>
      public CorruptedMetabaseException(string message) : base(message)
      { }

      /// <summary>
      /// Creates a new instance of the <see cref="Syrilix.Common.CorruptedMetabaseException"/> class.
      /// </summary>
      /// <param name="message">The message to display.</param>
      /// <param name="innerException">The inner exception.</param>
      public CorruptedMetabaseException(string message, Exception innerException) : base(message, innerException)
      { }

      /// <summary>
      /// Creates a new instance of the <see cref="Syrilix.Common.CorruptedMetabaseException"/>
      /// class that contains serialized data.
      /// </summary>
      /// <param name="info">The <see cref="System.Runtime.Serialization.SerializationInfo"/> with serialized data.</param>
      /// <param name="context">The contextual information about the source or destination.</param>
      protected CorruptedMetabaseException(SerializationInfo info, StreamingContext context)
         : base(info, context)
      {
      }
   }
}
