/*
 * Runs a DELETE: it prepares the statement, calls parser.Q and sends the parser's path through
 * AffectedRowsOp.
 */
namespace ft220W {
	internal class DeleteCommand : ActCommand, ENJ {
		public string Mg() {
			return "";
		}
		public void hV(ENQ context) {
			this.PrepareStatement(context);
			this.parser.Q();
			settings.Tf("requestType", "delete");
			settings.Tf("url", apiUrl + ((QueryParserBase)this.parser).E());
			currentContext.TN(new AffectedRowsOp(new ConnectionAction(), true), settings);
		}
	}
}
