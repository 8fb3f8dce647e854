/*
 * Runs one of two OAuth helper operations, chosen by the Operation input: fetching a token or
 * building the authorization URL. SS gathers the inputs and runs the chosen handler through the
 * context, passing itself as the row handler. vc then forwards each row the handler produces.
 */
using EvdeFen.Sql;
using System;
using EvdeFen.Sql.ExceptionUtil;
namespace dlo220J {
	class GmailOAuthOperation : IGmailApiOperation, IOperationRowHandler {
		protected internal OperationContext J;

		public void SS(GmailConnection connection, SqlParser parser, ApiOperationQuery query) {
			J = query.l();
			NamedValueItem inputs = J.BQ();
			inputs.hd(J.Bp());

			IMailOperation operationHandler = null;
			string operation = J.Ba("Operation");
			if (operation.Equals("googleauthGetOAuthAccessToken")) {
				operationHandler = new OAuthTokenOperation();
			}
			else if (operation.Equals("googleauthGetOAuthAuthorizationURL")) {
				operationHandler = new OAuthAuthorizationUrlOperation();
			}

			TYY.o(J, inputs);
			TOO.l(inputs);

			try {
				J.Oa(operationHandler, inputs, this);
			}
			catch (ProviderException ex) {
				// A provider error whose text contains "401 Unauthorized" becomes a coded 401
				// error with a credentials hint. Any other provider error is rethrown unchanged.
				if (ex.o().Contains("401 Unauthorized")) {
					throw CodedErrors.k("401", "Authorization process failed. Please check for missing or invalid OAuth credentials.");
				}
				throw ex;
			}
		}

		public void Uh(PushedData data, ApiOperationQuery query) {
		}

		public bool My(ApiOperationQuery query) {
			return false;
		}

		public void vc(NamedValueItem row) {
			TOO.r(row);
			J.BX();
		}
	}
}
