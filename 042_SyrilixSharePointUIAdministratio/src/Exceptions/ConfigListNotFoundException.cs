using System;
using System.Runtime.Serialization;

namespace Syrilix.SharePoint.UI.Administration.Lists.Exceptions
{
	/// <summary>
	/// Exception for a missing configuration list; the parameterless form has no message of its
	/// own.
	/// </summary>
	[Serializable]
	public class ConfigListNotFoundException : Exception
	{
		// exception is thrown if the configuration list cannot be found, therefore we need an empty constructor.
		public ConfigListNotFoundException()
		{
		}

		//
		// For guidelines regarding the creation of new exception types, see
		//    http://msdn.microsoft.com/en-us/library/5b2yq7aw(v=vs.110).aspx
		// and
		//    http://msdn.microsoft.com/en-us/library/sa57ct94(v=vs.110).aspx
		//

		public ConfigListNotFoundException(string message) : base(message)
		{
		}

		/// <summary>
		/// Keep the inner exception so the root cause of the failed lookup is not lost.
		/// </summary>
		public ConfigListNotFoundException(string message, Exception innerException) : base(message, innerException)
		{
		}

		/// <summary>
		/// Serialization constructor to go with the Serializable attribute.
		/// </summary>
		protected ConfigListNotFoundException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
