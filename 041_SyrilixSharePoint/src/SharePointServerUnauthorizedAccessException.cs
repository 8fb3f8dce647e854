/*
 * Exception carrying a message and an inner error, used to report unauthorized access to the
 * SharePoint server.
 */
using System;

namespace Syrilix.SharePoint
{
    public class SharePointServerUnauthorizedAccessException : Exception
    {
        public SharePointServerUnauthorizedAccessException(string message, Exception innerException)
        :base(message, innerException)
        {
        }
    }
}
