/*
 * Exception that carries a message, an inner exception and a caller-supplied stack trace string,
 * which StackTrace returns in place of the runtime one.
 */
using System;

namespace Syrilix.Data
{
    internal class DataServiceException : Exception
    {
        private readonly string _stackTrace;
        
        public DataServiceException(string Message, string StackTrace, Exception InternalException)
            : base(Message, InternalException)
        {
            _stackTrace = StackTrace;
        }

        public override string StackTrace => _stackTrace;
    }
}
