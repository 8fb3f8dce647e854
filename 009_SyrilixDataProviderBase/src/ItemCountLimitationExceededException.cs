using System;




using System.Diagnostics;
using System.Runtime.Serialization;



namespace Syrilix.Data.ProviderBase
{
	/// <summary>
	/// Serializable with the deserialization constructor, so it can cross application domain
	/// boundaries.
	/// </summary>
	[Serializable]
	[DebuggerNonUserCode]
	public class ItemCountLimitationExceededException : Exception
	{
		#region Ctor

		/// <summary>
		/// Initializes an instance.
		/// </summary>
	    public ItemCountLimitationExceededException()
	    { 
	    }

		/// <summary>
		/// Initializes an instance.
		/// </summary>
	    public ItemCountLimitationExceededException(string message)
		    : base(message)
	    {
	    }

		/// <summary>
		/// Initializes an instance.
		/// </summary>
	    public ItemCountLimitationExceededException(string message, Exception innerException)
		    : base(message, innerException)
	    {
	    }

		/// <summary>
		/// Initializes an instance for deserialization.
		/// </summary>
	    protected ItemCountLimitationExceededException(
		    SerializationInfo info, 
		    StreamingContext context) : base(info, context)
	    {
	    }

		#endregion // Ctor
	}

}
