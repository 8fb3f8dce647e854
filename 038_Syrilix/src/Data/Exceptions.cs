/*
 * Defines internal exception types for the Syrilix.Data namespace. Each one derives straight from
 * Exception and adds no fields or behaviour, so callers tell failures apart only by the type they
 * catch. Every constructor just forwards its message and inner exception to the base class, which
 * keeps Message, InnerException and the stack trace. Most types also carry [Serializable] and a
 * protected (SerializationInfo, StreamingContext) constructor so a formatter can rebuild them.
 * They also carry [DebuggerNonUserCode] so a debugger set to Just My Code steps past their
 * constructors, but these attributes differ from type to type.
 */
using Syrilix.Data;

using System;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace Syrilix.Data
{
    [Serializable]
    [DebuggerNonUserCode]
    internal class InvalidProviderSchemaException : Exception
    {
        /// <summary>
        /// With no message given, Message falls back to the default text that Exception itself
        /// supplies.
        /// </summary>
        public InvalidProviderSchemaException()
        {
        }

        public InvalidProviderSchemaException(string message) : base(message)
        {
        }

        /// <summary>
        /// Keeps the original failure as InnerException so handlers can still reach the root cause;
        /// passing null simply leaves InnerException null.
        /// </summary>
        public InvalidProviderSchemaException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// A serialization formatter calls this to rebuild the exception, and the base constructor
        /// restores the message, inner exception and stack trace from info. It is protected so a
        /// derived type's own serialization constructor can chain to it.
        /// </summary>
        protected InvalidProviderSchemaException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }

    /// <summary>
    /// Unlike the types around it, this class has neither [Serializable] nor [DebuggerNonUserCode],
    /// yet it still declares the serialization constructor.
    /// </summary>
    internal class MissingTablePrimaryKeyException : Exception
    {
        public MissingTablePrimaryKeyException()
        {
        }

        public MissingTablePrimaryKeyException(string message) : base(message)
        {
        }

        public MissingTablePrimaryKeyException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected MissingTablePrimaryKeyException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }

    [Serializable]
    [DebuggerNonUserCode]
    internal class ODataRequestException : Exception
    {
        public ODataRequestException()
        {
        }

        public ODataRequestException(string message) : base(message)
        {
        }

        /// <summary>
        /// Same pattern as above: the message describes the failure, and innerException holds
        /// whatever exception was caught underneath.
        /// </summary>
        public ODataRequestException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected ODataRequestException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }

	[Serializable]
	[DebuggerNonUserCode]
	internal class InvalidAuthenticationMethodException : Exception
	{
		public InvalidAuthenticationMethodException()
		{
		}

		public InvalidAuthenticationMethodException(string message) : base(message)
		{
		}

		public InvalidAuthenticationMethodException(string message, Exception innerException) : base(message, innerException)
		{
		}

		protected InvalidAuthenticationMethodException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}

	/// <summary>
	/// Marked [Serializable] but not [DebuggerNonUserCode], so a debugger treats these constructors
	/// as user code and can stop inside them.
	/// </summary>
	[Serializable]
    internal class InvalidConnectionStringException : Exception
    {
        public InvalidConnectionStringException()
        {
        }

        public InvalidConnectionStringException(string message) : base(message)
        {
        }

        public InvalidConnectionStringException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected InvalidConnectionStringException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }

    [Serializable]
	[DebuggerNonUserCode]
	internal class ItemCountLimitationExceededException : Exception
	{
		public ItemCountLimitationExceededException()
		{
		}

		public ItemCountLimitationExceededException(string message) : base(message)
		{
		}

		public ItemCountLimitationExceededException(string message, Exception innerException) : base(message, innerException)
		{
		}

		protected ItemCountLimitationExceededException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}

	/// <summary>
	/// Carries neither attribute, like MissingTablePrimaryKeyException, while keeping all four
	/// constructors.
	/// </summary>
	internal class RefinedConstraintException : Exception
	{
		public RefinedConstraintException()
		{
		}

		public RefinedConstraintException(string message) : base(message)
		{
		}

		public RefinedConstraintException(string message, Exception innerException) : base(message, innerException)
		{
		}

		protected RefinedConstraintException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}

	[Serializable]
    [DebuggerNonUserCode]
    internal class UnknownColumnException : Exception
    {
        public UnknownColumnException()
        {
        }

        public UnknownColumnException(string message) : base(message)
        {
        }

        public UnknownColumnException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected UnknownColumnException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }

    [Serializable]
    [DebuggerNonUserCode]
    internal class UnsupportedListTypeException : Exception
    {
        public UnsupportedListTypeException()
        {
        }

        public UnsupportedListTypeException(string message) : base(message)
        {
        }

        public UnsupportedListTypeException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected UnsupportedListTypeException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }

	/// <summary>
	/// Offers only the two message-taking constructors, so every throw must supply a message. It
	/// has no attributes and no serialization constructor.
	/// </summary>
	internal class InvalidSqlQueryException : Exception
	{
		public InvalidSqlQueryException(string message) : base(message)
		{
		}

		public InvalidSqlQueryException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}

	/// <summary>
	/// Follows the full pattern: both attributes plus the parameterless, message, wrapping and
	/// serialization constructors.
	/// </summary>
	[Serializable]
	[DebuggerNonUserCode]
	internal class MissingTableNameException : Exception
	{
		public MissingTableNameException()
		{
		}

		public MissingTableNameException(string message) : base(message)
		{
		}

		public MissingTableNameException(string message, Exception innerException) : base(message, innerException)
		{
		}

		protected MissingTableNameException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}

	/// <summary>
	/// Built the same way as MissingTableNameException; any extra detail a thrower wants to report
	/// has to go in the message text.
	/// </summary>
	[Serializable]
	[DebuggerNonUserCode]
	internal class NotMappedException : Exception
	{
		public NotMappedException()
		{
		}

		public NotMappedException(string message) : base(message)
		{
		}

		public NotMappedException(string message, Exception innerException) : base(message, innerException)
		{
		}

		/// <summary>
		/// Like the other serialization constructors here, it only chains to Exception, because the
		/// class has no state of its own to restore.
		/// </summary>
		protected NotMappedException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
