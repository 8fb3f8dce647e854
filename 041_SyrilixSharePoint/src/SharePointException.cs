/*
 * Turns the error recorded by a CSOM exception-handling scope into an exception. Its message lists
 * the server's error text, code, type name and value on separate lines, and its stack trace is the
 * server's.
 */
using Microsoft.SharePoint.Client;
using System;

namespace Syrilix.SharePoint {
	internal class SharePointException : Exception {
		private readonly ExceptionHandlingScope _scope;

		public SharePointException ( ExceptionHandlingScope scope ) {
			_scope = scope;
		}

		public override String StackTrace {
			get { return _scope.ServerStackTrace; }
		}

		public override String Message {
			get {
				return String.Format(
					"SharePoint returned the error: '{0}'{1}Error Code: {2}{3}Error Type: {4}{5}Error Value: {6}",
					_scope.ErrorMessage,
					Environment.NewLine,
					_scope.ServerErrorCode,
					Environment.NewLine,
					_scope.ServerErrorTypeName,
					Environment.NewLine,
					_scope.ServerErrorValue
					);
			}
		}
	}
}
