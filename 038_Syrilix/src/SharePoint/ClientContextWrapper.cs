/*
 * Adapts a SharePoint ClientContext to IClientContext by forwarding query execution, the
 * pending-request check and overload waiting to the wrapped context.
 */
using Microsoft.SharePoint.Client;

namespace Syrilix.SharePoint
{
	internal class ClientContextWrapper: IClientContext
	{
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
			get { return _context.HasPendingRequest; }
		}

		public void WaitUntilOverloadResolved()
		{
			SharePoint.ClientContextExtender.WaitUntilOverloadResolved(_context);
		}
	}
}
