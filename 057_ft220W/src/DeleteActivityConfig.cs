/*
 * Sends DELETE to apiUrl + "activities/{ActivityId}/clearactivity", which requires dT to run first
 * so apiUrl is set. Only status 204 writes the success Status row to the context.
 */
namespace ft220W {
	internal class DeleteActivityConfig : ActCommand, ENJ {
		public string Mg() {
			return "";
		}
		public void hV(ENQ context) {
			this.dT(context);
			urlBuilder.lT(apiUrl).lT("activities/").lT(context.aq("ActivityId")).lT("/clearactivity");
			ConnectionAction action = new ConnectionAction(context);
			action.W(null, urlBuilder.ToString());
			action.C("delete");
			if (action.cmy.Q() == 204) {
				context.TI("Status", "Stored Procedure Executed Successfully");
				context.dq();
			}
		}
		private dEB urlBuilder = new dEB();
	}
}
