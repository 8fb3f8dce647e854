using System;

namespace Syrilix.Http
{
    /// <summary>
    /// Reported for a request that was not sent because an earlier request failed with an error
    /// that stops the run.
    /// </summary>
    public class RequestSkippedException : Exception
    {
        public RequestSkippedException(Exception cause)
            : base("The request was skipped because an earlier request failed: " + cause?.Message, cause)
        {
        }
    }
}
