using System.Net;
using System.Threading;
using Microsoft.SharePoint.Client;

namespace Syrilix.SharePoint
{
    /// <summary>
    /// Waits out a throttling response: the server's Retry-After seconds when it sent them, then the same
    /// probing as ClientContextExtender until the server answers again.
    /// </summary>
    internal static class ClientContextOverloadExtender
    {
        public static void WaitUntilOverloadResolved(this ClientContext clientContext, WebResponse response)
        {
            int seconds;
            var retryAfter = response?.Headers?["Retry-After"];
            if (retryAfter != null && int.TryParse(retryAfter, out seconds) && seconds > 0)
                Thread.Sleep(seconds * 1000);
            clientContext.WaitUntilOverloadResolved();
        }
    }
}
