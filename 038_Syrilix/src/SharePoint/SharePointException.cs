/*
 * Turns the error fields captured by a CSOM exception-handling scope into an exception. The
 * Message combines the server's message, code, type name and value on separate lines, and
 * StackTrace returns the server's trace instead of the local one.
 */
using Microsoft.SharePoint.Client;
using System;

namespace Syrilix.SharePoint
{
    internal class SharePointException : Exception
    {
        private readonly ExceptionHandlingScope _scope;
        public SharePointException(ExceptionHandlingScope scope)
        {
            _scope = scope;
        }

        public override string StackTrace
        {
            get
            {
                return _scope.ServerStackTrace;
            }
        }

        public override string Message
        {
            get
            {
                return string.Format("SharePoint returned the error: '{0}'{1}Error Code: {2}{1}Error Type: {3}{1}Error Value: {4}", _scope.ErrorMessage, Environment.NewLine, _scope.ServerErrorCode, _scope.ServerErrorTypeName, _scope.ServerErrorValue);
            }
        }
    }
}
