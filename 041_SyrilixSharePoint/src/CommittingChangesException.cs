/*
 * Exception that pairs a message and an inner error with the SharePointListItem it concerns, so
 * handlers can tell which item failed.
 */
using System;
using System.Diagnostics;

namespace Syrilix.SharePoint
{
	[Serializable]
	[DebuggerNonUserCode]
	public class CommittingChangesException : Exception
	{

		public CommittingChangesException(string message, Exception innerException, SharePointListItem item)
			: base(message, innerException)
		{
            Item = item;
		}

        public SharePointListItem Item
        {
            get; private set;
        }
	}
}
