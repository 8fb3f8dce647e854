/*
 * Exception that carries a stack trace given as text; its StackTrace property returns that text
 * instead of the trace captured when it was thrown.
 */
using System;


namespace Syrilix.Data
{
    public class DataServiceException : Exception
    {
        private readonly string _stackTrace;
        public DataServiceException(string Message, string StackTrace, Exception InternalException) : base(Message, InternalException)
        {
            _stackTrace = StackTrace;
        }

        public override string StackTrace
        {
            get { return _stackTrace; }
        }
    }
}
