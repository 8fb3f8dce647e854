using System;
using System.Runtime.Serialization;





namespace Syrilix.Data.ProviderBase
{
	/// <summary>
	/// The exception is thrown when when too many consecutive errors occurred,
	/// during write opertaions.
	/// </summary>
	public class TooManyConsecutiveErrorsException : Exception
	{
		#region Ctor

		/// <summary>
		/// Initializes an instance.
		/// </summary>
	    public TooManyConsecutiveErrorsException()
	    { 
	    }

		/// <summary>
		/// Initializes an instance.
		/// </summary>
	    public TooManyConsecutiveErrorsException(string message)
		    : base(message)
	    {
	    }

		/// <summary>
		/// Initializes an instance.
		/// </summary>
	    public TooManyConsecutiveErrorsException(string message, Exception innerException)
		    : base(message, innerException)
	    {
	    }

		/// <summary>
		/// Initializes an instance for deserialization.
		/// </summary>
	    protected TooManyConsecutiveErrorsException(
		    SerializationInfo info, 
		    StreamingContext context) : base(info, context)
	    {
	    }

		#endregion // Ctor
	}
}
