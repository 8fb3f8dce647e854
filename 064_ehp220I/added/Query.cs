using Newtonsoft.Json.Linq;

namespace ehp220I
{
	/// <summary>The part of the query builder that QueryTranslator's file does not hold: the query body (S).</summary>
	internal partial class QueryTranslator
	{
		/// <summary>
		/// The body of the service's query request: {"query": "SELECT list FROM C [joins] [WHERE ...] [GROUP BY ...]",
		/// "parameters": []}; a select-all without columns (an UPDATE's read of its document) or of a raw JSON table asks
		/// for *. J tells afterwards whether the list is the whole document (*), whose columns only the rows tell (not on a raw
		/// JSON table, whose columns are its own: _rid, id and the document's text).
		/// </summary>
		public string S() {
			string list = query.bN() && (query.P().x() == 0 || query.bR()) ? "*" : BuildSelectList();
			resultFlag = list == "*" && !query.bR();
			AGB text = new AGB("SELECT ").pw(list).pw(" FROM ").pw(collectionAlias);
			if (columnRefs != null) {
				foreach (GenericColumn join in columnRefs) {
					text.pw(" ").pw(join.q());
				}
			}
			text.pw(BuildWhere()).pw(BuildGroupBy());
			return new JObject(new JProperty("query", text.ToString()), new JProperty("parameters", new JArray())).ToString(Newtonsoft.Json.Formatting.None);
		}
	}
}
