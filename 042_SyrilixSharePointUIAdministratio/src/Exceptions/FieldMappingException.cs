/*
 * Exception with no members beyond Exception, offering parameterless, message, and
 * message-plus-inner constructors so field mapping failures can be caught by type.
 */
using System;
using System.Runtime.Serialization;

namespace Syrilix.SharePoint.UI.Administration.Lists.Exceptions
{
	[Serializable]
	public class FieldMappingException : Exception
	{
		//
		// For guidelines regarding the creation of new exception types, see
		//    http://msdn.microsoft.com/en-us/library/5b2yq7aw(v=vs.110).aspx
		// and
		//    http://msdn.microsoft.com/en-us/library/sa57ct94(v=vs.110).aspx
		//

		public FieldMappingException()
		{
		}

		public FieldMappingException(string message) : base(message)
		{
		}

		public FieldMappingException(string message, Exception innerException) : base(message, innerException)
		{
		}

		/// <summary>
		/// Protected deserialization constructor that the Serializable attribute needs to rebuild
		/// the exception.
		/// </summary>
		protected FieldMappingException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
