/*
 * Gets a session token by POSTing to base_url plus '/authorize'. The request carries a Basic
 * authorization value built from user:password by oCm.qf and an Act-Database-Name header from db.
 * It runs ConnectionAction with IsAuthorization set, then outputs the first result's response as
 * token.
 */
namespace ft220W {
	internal class AuthorizationConfig : ENJ {
		public void hV(ENQ context) {
			OperationSettings request = new OperationSettings();
			string user = context.aq("user");
			string password = context.aq("password");
			string baseUrl = context.aq("base_url");
			string database = context.aq("db");
			string authorizeUrl = baseUrl + "/authorize";
			request.eI(authorizeUrl);
			request.u("POST");
			request.Q("/");
			request.TQ("Basic " + oCm.qf(user + ":" + password));
			request.n("Act-Database-Name", database);
			ENI settings = context.dS();
			oCm.Rl(context.dh(), settings, true);
			settings.Tf("IsAuthorization", "true");
			context.Tr("OpSettings", request);
			ENI[] results = context.Tc((ENJ)new ConnectionAction(), settings);
			context.TI("token", results[0].hr("response"));
			context.dq();
		}
		public string Mg() {
			return "";
		}
	}
}
