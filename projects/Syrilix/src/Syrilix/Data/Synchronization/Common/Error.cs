using System;

namespace Syrilix.Data.Synchronization.Common
{
    /// <summary>
    /// An exception chain kept as plain strings, so it can be stored and sent with the statistics of a run.
    /// </summary>
    public class Error : IError
    {
        public Error(string context, string message, string details, IError innerError)
        {
            Type = context;
            Message = message;
            Stack = details;
            InnerError = innerError;
        }

        public Error(Exception exception)
            : this(exception.GetType().AssemblyQualifiedName, exception.Message, exception.StackTrace,
                   exception.InnerException == null ? null : new Error(exception.InnerException))
        {
        }

        public string Type { get; }

        public string Message { get; }

        public string Stack { get; }

        public IError InnerError { get; }
    }
}
