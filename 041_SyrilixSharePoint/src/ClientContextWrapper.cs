/*
 * Adapts a CSOM ClientContext to the IClientContext interface, passing query execution, the
 * pending-request flag and overload waiting straight to the wrapped context with no logic of its
 * own.
 */
using System.Net;
using Microsoft.SharePoint.Client;

namespace Syrilix.SharePoint
{
    internal class ClientContextWrapper : IClientContext
    {
        /// <summary>
        /// Supplied by the caller; the wrapper neither creates nor disposes it.
        /// </summary>
        private readonly ClientContext _context;

        public ClientContextWrapper(ClientContext context)
        {
            _context = context;
        }

        public void ExecuteQuery()
        {
            _context.ExecuteQuery();
        }

        public bool HasPending
        {
            get
            {
                return _context.HasPendingRequest;
            }
        }

        public void WaitUntilOverloadResolved(WebResponse response)
        {
            _context.WaitUntilOverloadResolved(response);
        }
    }
}
