using EvdeFen.Sql;
using System;
using EvdeFen.Sql.ExceptionUtil;
namespace dlo220J {
	/// <summary>
	/// Runs OAuth stored procedures; any other operation name leaves the handler null.
	/// </summary>
	class GmailOAuthOperation : PZN, eY {
		protected internal PBr J;

		public void SS(GmailConnection connection, SqlParser parser, PZf query) {
			J = query.l();
			PXG inputs = J.BQ();
			inputs.hd(J.Bp());

			rS operationHandler = null;
			string operation = J.Ba("Operation");
			if (operation.Equals("googleauthGetOAuthAccessToken")) {
				operationHandler = new TSX();
			}
			else if (operation.Equals("googleauthGetOAuthAuthorizationURL")) {
				operationHandler = new TSf();
			}

			TYY.o(J, inputs);
			TOO.l(inputs);

			try {
				J.Oa(operationHandler, inputs, this);
			}
			catch (SY ex) {
				// A 401 from the token endpoint is reported as missing or invalid OAuth
				// credentials.
				if (ex.o().Contains("401 Unauthorized")) {
					throw TYH.k("401", "Authorization process failed. Please check for missing or invalid OAuth credentials.");
				}
				throw ex;
			}
		}

		public void Uh(PXY data, PZf query) {
		}

		public bool My(PZf query) {
			return false;
		}

		public void vc(PXG row) {
			TOO.r(row);
			J.BX();
		}
	}
}
