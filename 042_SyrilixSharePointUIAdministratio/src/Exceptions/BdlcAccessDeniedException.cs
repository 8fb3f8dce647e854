/*
 * Exception type with no state of its own, offering the usual constructors: parameterless, message
 * only, message with an inner exception, and a protected one for deserialization, so callers can
 * catch this case by type.
 */
using System;
using System.Runtime.Serialization;

namespace Syrilix.SharePoint.UI.Administration.Lists.Exceptions
{
	[Serializable]
	// http://msdn.microsoft.com/en-us/library/87cdya3t%28v=VS.90%29.aspx
	public class BdlcAccessDeniedException : Exception
	{
		//
		// For guidelines regarding the creation of new exception types, see
		//    http://msdn.microsoft.com/en-us/library/5b2yq7aw(v=vs.110).aspx
		// and
		//    http://msdn.microsoft.com/en-us/library/sa57ct94(v=vs.110).aspx
		//

		public BdlcAccessDeniedException()
		{
		}

		public BdlcAccessDeniedException(string message) : base(message)
		{
		}

		public BdlcAccessDeniedException(string message, Exception innerException) : base(message, innerException)
		{
		}

		/// <summary>
		/// Paired with the Serializable attribute, this lets the exception be rebuilt from
		/// SerializationInfo when it is serialized across a boundary.
		/// </summary>
		protected BdlcAccessDeniedException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
