/*
 * Exception whose parameterless constructor supplies a fixed message telling the user that
 * primary-key columns cannot be changed. The other constructors take a caller-supplied message or
 * inner exception.
 */
using System;
using System.Runtime.Serialization;

namespace Syrilix.SharePoint.UI.Administration.Lists.Exceptions
{
	[Serializable]
	public class PrimaryKeyChangedException : Exception
	{
		//
		// For guidelines regarding the creation of new exception types, see
		//    http://msdn.microsoft.com/en-us/library/5b2yq7aw(v=vs.110).aspx
		// and
		//    http://msdn.microsoft.com/en-us/library/sa57ct94(v=vs.110).aspx
		//

		public PrimaryKeyChangedException() : base("Columns marked as 'primary key' cannot be changed. Please undo these changes to proceed.")
		{
		}

		/// <summary>
		/// A message passed here replaces the default primary-key text completely; only the
		/// parameterless form supplies that text.
		/// </summary>
		public PrimaryKeyChangedException(string message) : base(message)
		{
		}

		public PrimaryKeyChangedException(string message, Exception innerException) : base(message, innerException)
		{
		}

		protected PrimaryKeyChangedException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
