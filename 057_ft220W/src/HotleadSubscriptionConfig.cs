/*
 * PUTs a body whose /json/active is the Active parameter to apiUrl +
 * "contacts/{ContactId}/hotlead-subscription". dT runs first so apiUrl is set, and only status 204
 * writes the success Status row.
 */
namespace ft220W {
	internal class HotleadSubscriptionConfig : ActCommand, ENJ {
		public string Mg() {
			return "";
		}
		public void hV(ENQ context) {
			this.dT(context);
			urlBuilder.lT(apiUrl).lT("contacts/").lT(context.aq("ContactId")).lT("/hotlead-subscription");
			ovF body = new ovF();
			body.k("/json/active", context.aq("Active"), ovQ<oBz>.o);
			ConnectionAction action = new ConnectionAction(context);
			action.W(body.ToString(), urlBuilder.ToString());
			action.C("put");
			if (action.cmy.Q() == 204) {
				context.TI("Status", "Stored Procedure Executed Successfully");
				context.dq();
			}
		}
		private dEB urlBuilder = new dEB();
	}
}
