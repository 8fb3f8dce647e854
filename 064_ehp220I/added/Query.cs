using Newtonsoft.Json.Linq;

namespace ehp220I
{
	/// <summary>The parts of the query builder that BAF's file does not hold: the query body (S) and the builder an operation makes.</summary>
	internal partial class BAF
	{
		/// <summary>The builder for an operation's query, with no timestamp format of its own.</summary>
		public BAF(Sw schema, Byw query, EvdeFen.Sql.SqlTable table, ByS operation) : this(schema, query, table, (string)null) {
		}

		/// <summary>
		/// The body of the service's query request: {"query": "SELECT list FROM C [joins] [WHERE ...] [GROUP BY ...]",
		/// "parameters": []}; a select-all without columns (an UPDATE's read of its document) asks for *. J tells
		/// afterwards whether the list is the whole document (*), whose columns only the rows tell.
		/// </summary>
		public string S() {
			string list = query.bN() && query.P().x() == 0 ? "*" : BuildSelectList();
			resultFlag = list == "*";
			AGB text = new AGB("SELECT ").pw(list).pw(" FROM ").pw(collectionAlias);
			if (columnRefs != null) {
				foreach (BAV join in columnRefs) {
					text.pw(" ").pw(join.q());
				}
			}
			text.pw(BuildWhere()).pw(BuildGroupBy());
			return new JObject(new JProperty("query", text.ToString()), new JProperty("parameters", new JArray())).ToString(Newtonsoft.Json.Formatting.None);
		}
	}
}
