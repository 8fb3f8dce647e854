/*
 * Exception type that adds nothing to Exception except its type, with parameterless, message, and
 * message-plus-inner constructors so callers can single out this failure in a catch.
 */
using System;
using System.Runtime.Serialization;

namespace Syrilix.SharePoint.UI.Administration.Lists.Exceptions
{
	[Serializable]
	public class ConfigItemLockedException : Exception
	{
		//
		// For guidelines regarding the creation of new exception types, see
		//    http://msdn.microsoft.com/en-us/library/5b2yq7aw(v=vs.110).aspx
		// and
		//    http://msdn.microsoft.com/en-us/library/sa57ct94(v=vs.110).aspx
		//
		public ConfigItemLockedException()
		{
		}

		public ConfigItemLockedException(string message) : base(message)
		{
		}

		public ConfigItemLockedException(string message, Exception innerException) : base(message, innerException)
		{
		}

		/// <summary>
		/// Protected deserialization constructor that the Serializable attribute needs in order to
		/// rebuild the exception.
		/// </summary>
		protected ConfigItemLockedException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
