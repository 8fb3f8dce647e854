/*
 * Records a server-side try/catch/finally block in a CSOM request. The actions queue client
 * operations, and Create runs each one while the matching section of an ExceptionHandlingScope is
 * open, so the server runs the catch part only if the try part fails.
 */
using Microsoft.SharePoint.Client;
using System;

namespace Syrilix.SharePoint {
	internal class ScopeBuilder {
		private readonly ClientContext _context;
		private Action _try = () => {};
		private Action _catch = () => {};
		private Action _finally = () => {};

		public ScopeBuilder ( ClientContext context ) {
			_context = context;
		}

		public ScopeBuilder Try ( Action action ) {
			_try = action;
			return this;
		}

		public ScopeBuilder Catch ( Action action ) {
			_catch = action;
			return this;
		}

		public ScopeBuilder Finally ( Action action ) {
			_finally = action;
			return this;
		}

		public Scope Create () {
			var clientrunScope = new ExceptionHandlingScope(_context);

			// Sections must open and close in this nesting and order, try then catch then finally,
			// all inside StartScope; an action left unset queues nothing.
			var scopeUsage = clientrunScope.StartScope();

			var tryScope = clientrunScope.StartTry();
			_try();
			tryScope.Dispose();

			var catchScope = clientrunScope.StartCatch();
			_catch();
			catchScope.Dispose();

			var finallyScope = clientrunScope.StartFinally();
			_finally();
			finallyScope.Dispose();

			scopeUsage.Dispose();

			return new Scope(clientrunScope);
		}
	}
}
