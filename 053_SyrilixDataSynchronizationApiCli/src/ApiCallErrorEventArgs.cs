/*
 * Event data for a backend call that has finally failed; a handler sets CanRetry to ask for one
 * more attempt.
 */
using System;

namespace Syrilix.Data.Synchronization.Api.Client
{
    public class ApiCallErrorEventArgs : EventArgs
    {
        internal ApiCallErrorEventArgs(string url, Exception error)
        {
            Url = url;
            Error = error;
        }

        public string Url { get; }
        public Exception Error { get; }
        public bool CanRetry { get; set; }
    }
}
