/*
 * Exception carrying the server-side error of a CSOM ExceptionHandlingScope. The message comes
 * from ErrorMessage, and the stack trace, error type name, code, details and value are copied at
 * construction.
 */
using System;
using Microsoft.SharePoint.Client;

namespace Syrilix.SharePoint.FastFileUpload
{
    public class SharePointScopeException : Exception
    {
        /// <summary>
        /// Build this only after the scope's request has executed, since its error properties come
        /// from the server response.
        /// </summary>
        public SharePointScopeException(ExceptionHandlingScope exceptionHandlingScope)
            : base(exceptionHandlingScope.ErrorMessage)
        {
            ServerStackTrace = exceptionHandlingScope.ServerStackTrace;
            ServerErrorTypeName = exceptionHandlingScope.ServerErrorTypeName;
            ServerErrorCode = exceptionHandlingScope.ServerErrorCode;
            ServerErrorDetails = exceptionHandlingScope.ServerErrorDetails;
            ServerErrorValue = exceptionHandlingScope.ServerErrorValue;
        }

        public string ServerStackTrace { get; }

        public string ServerErrorTypeName { get; }

        public int ServerErrorCode { get; }

        public object ServerErrorDetails { get; }

        public string ServerErrorValue { get; }
    }
}
