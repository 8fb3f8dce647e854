using System;

namespace Syrilix.Http
{
    /// <summary>
    /// The server does not accept the HTTP method (405 or 501).
    /// </summary>
    public class RejectedVerbException : Exception
    {
        public RejectedVerbException(string message, Exception innerException, string verb)
            : base(message, innerException)
        {
            Verb = verb;
        }

        public string Verb { get; }
    }
}
