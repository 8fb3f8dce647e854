/*
 * Shared request set-up for the Gmail operations: the JSON paths where API errors carry their
 * message and code, and bearer authorization from the OAuthAccessToken connection property.
 */
using EvdeFen.Sql;

namespace dlo220J {
	class GmailRequestSetup {
		public static PJY<string, string[]> ErrorPaths() {
			PJY<string, string[]> paths = new PJY<string, string[]>();
			paths.k("errormessagepath", new string[] { "/json/error/message" });
			paths.k("errorcodepath", new string[] { "/json/error/code" });
			return paths;
		}

		/// <summary>
		/// With no token, a coded 500 is thrown before any request is built further. Otherwise the
		/// auth scheme is set to NONE and the Bearer value is supplied directly.
		/// </summary>
		public static void Authorize(GmailConnection connection, RequestSettings request) {
			string accessToken = connection.GetConnectionProperty("OAuthAccessToken");
			if (!TextHelpers.jB(accessToken)) {
				request.cg("NONE");
				request.cp("Bearer " + accessToken);
			} else {
				throw CodedErrors.k("500",
							"You must provide the OAuth access token. Refer to the help documentation to obtain the access token.");
			}
		}
	}
}
