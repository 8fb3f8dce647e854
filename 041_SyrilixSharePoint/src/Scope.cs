/*
 * Reports the server error caught by a CSOM exception-handling scope, wrapped as a
 * SharePointException, or null when the scope caught nothing.
 */
using Microsoft.SharePoint.Client;
using System;

namespace Syrilix.SharePoint {
	internal class Scope {
		private readonly ExceptionHandlingScope _internalScope;

		public Scope ( ExceptionHandlingScope internalScope ) {
			_internalScope = internalScope;
		}

		public Exception Error {
			get {
				if (!_internalScope.HasException)
					return null;

				return new SharePointException(_internalScope);
			}
		}
	}
}
