/*
 * Implements IBrowser by passing the URL, port and cancellation token straight to BrowserForm.
 */
using System;
using System.Threading;

namespace Syrilix.Web
{
    internal class Browser : IBrowser
    {
        public BrowseResult OpenUrl(Uri url, int port, CancellationToken token)
        {
            return BrowserForm.OpenUrl(url, port, token);
        }
    }
}
