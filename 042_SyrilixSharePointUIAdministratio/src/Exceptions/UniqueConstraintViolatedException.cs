/*
 * Exception type whose parameterless constructor chains to the message constructor with a fixed
 * violation text. The remaining constructors take a custom message or an inner exception, or
 * deserialize.
 */
using System;
using System.Runtime.Serialization;

namespace Syrilix.SharePoint.UI.Administration.Lists.Exceptions
{
	[Serializable]
	public class UniqueConstraintViolatedException : Exception
	{
		//
		// For guidelines regarding the creation of new exception types, see
		//    http://msdn.microsoft.com/en-us/library/5b2yq7aw(v=vs.110).aspx
		// and
		//    http://msdn.microsoft.com/en-us/library/sa57ct94(v=vs.110).aspx
		//

		public UniqueConstraintViolatedException()
			: this("A unique constraint violation was detected!")
		{
		}

		/// <summary>
		/// Both the parameterless path and direct callers reach the base message here, so Message
		/// is always set through this single call.
		/// </summary>
		public UniqueConstraintViolatedException(string message) : base(message)
		{
		}

		public UniqueConstraintViolatedException(string message, Exception innerException) : base(message, innerException)
		{
		}

		protected UniqueConstraintViolatedException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
