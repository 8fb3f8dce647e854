/*
 * Blocks the calling thread after throttling until the server answers again, probing with a
 * minimal Web load after each wait. Waits start at 1000 ms and double each time (1, 2, 4 … 512
 * seconds) for at most 10 probes, after which an exception is thrown.
 */
using System.Net;
using System.Threading;
using Syrilix.Common;
using Syrilix.Diagnostics;
using Microsoft.SharePoint.Client;

namespace Syrilix.SharePoint
{
    internal static class ClientContextExtender
    {
        private const int INITIAL_THROTTLING_DELAY = 1000;
        private const int MAX_RETRY_COUNT = 10;

        public static void WaitUntilOverloadResolved(this ClientContext clientContext)
        {
            var retries = 0;
            var delay = INITIAL_THROTTLING_DELAY;

            while (retries < MAX_RETRY_COUNT)
            {
                Logger.Write(LoggingLevel.Warning,
                    $"{Thread.CurrentThread.Name}: Waiting {delay / INITIAL_THROTTLING_DELAY} seconds before retrying.");

                Thread.Sleep(delay);

                retries++;

                if (ServerIsAvailable(clientContext))
                {
                    Logger.Write(LoggingLevel.Debug,
                        Thread.CurrentThread.Name + ": Server responded after overload.");
                    return;
                }

                delay *= 2;
            }

            throw ErrorHandling.CreateException(
                $"{Thread.CurrentThread.Name}: The server throttled the requests repeatedly. Upload has been cancelled after {MAX_RETRY_COUNT} retries!");
        }

        private static bool ServerIsAvailable(ClientContext clientContext)
        {
            try
            {
                clientContext.Load(clientContext.Web); // This is the simplest way to call the server
                clientContext.ExecuteQuery();
            }
            catch (WebException webException)
            {
                // Only a throttled response counts as still unavailable; any other WebException is
                // thrown on to the caller.
                if (webException.Response.IsThrottled())
                {
                    return false;
                }

                throw;
            }

            return true;
        }
    }
}
