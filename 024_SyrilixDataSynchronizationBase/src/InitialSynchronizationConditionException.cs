/*
 * Declares an exception type that adds no members to Exception; each of its four constructors only
 * passes an optional message, an inner exception, or serialized state on to the base class.
 */
using System;
using System.Runtime.Serialization;

namespace Syrilix.Data.Synchronization.Base
{
    /// <summary>
    /// Unlike the two other exception types here, this one has no DebuggerNonUserCode attribute, so
    /// the debugger steps into its constructors.
    /// </summary>
    [Serializable]
    public class InitialSynchronizationConditionException : Exception
    {
        #region Construct
        /// <summary>
        /// Constructor
        /// </summary>
        public InitialSynchronizationConditionException()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public InitialSynchronizationConditionException(string message) : base(message)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public InitialSynchronizationConditionException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        protected InitialSynchronizationConditionException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        #endregion
    }
}
