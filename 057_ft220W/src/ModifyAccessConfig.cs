/*
 * Sets a contact's access with a PUT to apiUrl contacts/{ContactId}/access. The body holds
 * contactId, type and an accessLevel array built from the AccessorAggregate rows. Status is output
 * only when the response code is 200.
 */
using System;

namespace ft220W {
	internal class ModifyAccessConfig : ActCommand, ENJ {
		public string Mg() {
			return "";
		}
		public void hV(ENQ context) {
			this.dT(context);
			urlBuilder.lT(apiUrl).lT("contacts/").lT(context.aq("ContactId")).lT("/access");
			string accessors = BuildAccessors();
			string accessType = context.aq("Type");
			ovF body = new ovF();
			body.k("/json/contactId", context.aq("ContactId"), ovQ<oBz>.cvu);
			body.k("/json/type", accessType, ovQ<oBz>.cvu);
			body.k("/json/accessLevel", accessors, ovQ<oBz>.p);
			ConnectionAction action = new ConnectionAction(context);
			action.W(body.ToString(), urlBuilder.ToString());
			action.C("put");
			if (action.cmy.Q() == 200) {
				context.TI("Status", "Stored Procedure Executed Successfully");
				context.dq();
			}
		}
		/// <summary>
		/// Each row adds an object with id, type and name, followed by a comma, and the last comma
		/// becomes ']'. With no rows no comma exists, so ']' is added and the result is '[]'.
		/// </summary>
		private string BuildAccessors() {
			try {
				dEB builder = new dEB("[");
				ovF item;
				int lastComma;
				foreach (ENI row in ToN.g(null, currentContext.aq("AccessorAggregate"), "", "", false, true)) {
					item = new ovF();
					item.k("/json/id", row.hr("Id"), ovQ<oBz>.cvu);
					item.k("/json/type", row.hr("AccessorType"), ovQ<oBz>.cvu);
					item.k("/json/name", row.hr("Name"), ovQ<oBz>.cvu);
					builder.lT(item.ToString()).lT(",");
				}
				lastComma = builder.F(",");
				if (lastComma < 0) {
					builder.lT("]");
				} else {
					builder.i(lastComma, lastComma + 1, "]");
				}
				return builder.ToString();
			} catch (Exception ex) {
				throw new oCR(ex);
			}
		}
		private dEB urlBuilder = new dEB();
	}
}
