/*
 * Exception type adding nothing beyond its type, with the standard parameterless, message,
 * message-plus-inner, and protected deserialization constructors for failed runs.
 */
using System;
using System.Runtime.Serialization;

namespace Syrilix.SharePoint.UI.Administration.Lists.Exceptions
{
	[Serializable]
	public class SynchronizationFailedException : Exception
	{
		//
		// For guidelines regarding the creation of new exception types, see
		//    http://msdn.microsoft.com/en-us/library/5b2yq7aw(v=vs.110).aspx
		// and
		//    http://msdn.microsoft.com/en-us/library/sa57ct94(v=vs.110).aspx
		//
		public SynchronizationFailedException()
		{
		}

		public SynchronizationFailedException(string message) : base(message)
		{
		}

		public SynchronizationFailedException(string message, Exception innerException) : base(message, innerException)
		{
		}

		/// <summary>
		/// Protected constructor for rebuilding the exception from serialized data.
		/// </summary>
		protected SynchronizationFailedException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
