/*
 * Exception type with the standard constructor set. MappingXml.Load(string) throws it without a
 * message whenever parsing or reading the mapping XML fails, and the underlying error is not kept
 * as the inner exception.
 */
using System;
using System.Runtime.Serialization;

namespace Syrilix.SharePoint.UI.Administration.Lists.Exceptions
{
	[Serializable]
	public class InvalidMappingXmlException : Exception
	{
		//
		// For guidelines regarding the creation of new exception types, see
		//    http://msdn.microsoft.com/en-us/library/5b2yq7aw(v=vs.110).aspx
		// and
		//    http://msdn.microsoft.com/en-us/library/sa57ct94(v=vs.110).aspx
		//

		public InvalidMappingXmlException()
		{
		}

		public InvalidMappingXmlException(string message) : base(message)
		{
		}

		public InvalidMappingXmlException(string message, Exception innerException) : base(message, innerException)
		{
		}

		/// <summary>
		/// Protected constructor used when deserializing the exception, as required alongside the
		/// Serializable attribute.
		/// </summary>
		protected InvalidMappingXmlException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
