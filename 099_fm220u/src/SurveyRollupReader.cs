/*
 * Turns one page of a survey summary response into rows of twelve columns. DU takes surveyId from
 * the query criteria and sends a "/json/data/" request through a JsonRowReader that is given this
 * object via yE. C computes how many questions the page holds and dispatches each question by
 * family to a builder method. Each builder appends SummaryRow items to the shared rows list. C
 * then keeps links.next and calls WriteRows, which emits every collected row and puts the next
 * link on the last one. questionPath is set per question in C and read by the builders, so they
 * are valid only inside that loop.
 */
namespace fm220u
{
	using EvdeFen.Sql;

	internal class SurveyRollupReader: IProviderOperation, IAnswerReader
	{
		public SurveyRollupReader(): base()
		{
		}

		private ItemCollection<SummaryRow> rows = new ItemCollection<SummaryRow>();
		private string surveyId;
		/// <summary>
		/// The order here fixes the order of stat values in every row: the column order written in
		/// WriteRows (max, min, mean, median, std).
		/// </summary>
		private static string[] statNames = new string[] {"max", "min", "mean", "median", "std"};
		private string nextLink;
		private string questionPath;

		public void DU(OperationContext context)
		{
			SqlParser parser = (SqlParser) context.jn("query");
			this.surveyId = QueryHelpers.Qn(parser.GetStatement().GetCriteria(), "surveyId");
			RequestSender options = JsonGetRequest.W(context, null);
			JsonRowReader request = new JsonRowReader(context);
			// Common settings
			request.i(true);
			request.yO(-1);
			request.yC('.');
			request.yE(this);
			request.yg(false);
			request.E(true);
			request.x(true);
			request.yF(true);
			
			// Request
			request.l(new NameMap(), "/json/data/", false);
			try {
				request.l(JsonGetRequest.nL(options));
			}
			finally {
				options.k();
			}
		}

		private void AddOtherRows(OperationContext context, string path, string questionId)
		{
			Record data = context.jS();
			string choiceId;
			// Other entries are read until the first missing id. They are flagged "true", with no
			// ordinal and an empty stats list.
			for (int i = 0; ((choiceId = data.je(MP.DV(path + ".id", MP.br(i)))) != null); i += 1) {
				string count = data.je(MP.DV(path + ".count", MP.br(i)));
				this.rows.Add(new SummaryRow(questionId, count, null, choiceId, "true", null, new ItemCollection<string>()));
			}
		}

		private void AddChoiceRows(OperationContext context, string questionId)
		{
			Record data = context.jS();
			string statsPath = this.questionPath + ".summary[0].stats";
			// One stats list is read per question and shared by all of its choice rows.
			ItemCollection<string> stats = this.GetStats(data, statsPath);
			string choiceId;
			string path = this.questionPath + ".summary[0].choices[{0}]";
			for (int i = 0; ((choiceId = data.je(MP.DV(path + ".id", MP.br(i)))) != null); i += 1) {
				// Ordinals are 1-based: the choice at index 0 gets "1".
				this.rows.Add(new SummaryRow(questionId, data.je(MP.DV(path + ".count", MP.br(i))), null, choiceId, "false", MP.br(i + 1), stats));
			}
			path = this.questionPath + ".summary[0].other[{0}]";
			this.AddOtherRows(context, path, questionId);
		}

		private void AddMatrixRows(OperationContext context, string questionId, bool byColumns)
		{
			Record data = context.jS();
			// Menu matrices are read under rows[0].columns[..] and the other matrices under
			// rows[..]. The same {0} index walks whichever level was chosen.
			string rowPath = this.questionPath + "." + ((byColumns == true) ? "summary[0].rows[0].columns[{0}]" : "summary[0].rows[{0}]");
			for (int row = 0; (data.je(MP.DV(rowPath + ".id", MP.br(row))) != null); row += 1) {
				ItemCollection<string> stats = this.GetStats(data, MP.DV(rowPath + ".stats", MP.br(row)));
				string choicePath = this.questionPath + "." + ((byColumns == true) ? "summary[0].rows[0].columns[{0}].choices[{1}]" : "summary[0].rows[{0}].choices[{1}]");
				string choiceId;
				// The ordinal is the 1-based choice position within the current row or column, and
				// it restarts at "1" for each one.
				for (int col = 0; ((choiceId = data.je(MP.DV(choicePath + ".id", MP.br(row), MP.br(col)))) != null); col += 1) {
					this.rows.Add(new SummaryRow(questionId, data.je(MP.DV(choicePath + ".count", MP.br(row), MP.br(col))), null, choiceId, "false", MP.br(col + 1), stats));
				}
			}
			string otherPath = this.questionPath + ".summary[0].other[{0}]";
			this.AddOtherRows(context, otherPath, questionId);
		}

		private void AddOpenEndedRow(OperationContext context, string questionId)
		{
			Record data = context.jS();
			string id = data.je(this.questionPath + ".id");
			// Only a question with an id yields a row. Its summary text goes into the
			// response-text column, and the response count stays null.
			if (id != null) {
				string text;
				text = data.je(this.questionPath + ".summary[0].text");
				this.rows.Add(new SummaryRow(questionId, null, text, null, "false", null, new ItemCollection<string>()));
			}
		}

		private void WriteRows(OperationContext context)
		{
			{
				NameMap columns = new NameMap();
				columns.B("surveyid", 0);
				columns.B("questionid", 1);
				columns.B("responsecount", 2);
				columns.B("responsetextcount", 3);
				columns.B("choiceid", 4);
				columns.B("other", 5);
				columns.B("ordinal", 6);
				columns.B("max", 7);
				columns.B("min", 8);
				columns.B("mean", 9);
				columns.B("median", 10);
				columns.B("std", 11);
				context.jS().vU(columns);
			}
			// Rows with an empty stats list (other and open-ended rows) carry seven values. Choice
			// rows carry twelve, because GetStats always returns five entries.
			for (int i = 0; (i < this.rows.OX()); i += 1) {
				SummaryRow summary = this.rows.Fv(i);
				RowValues row = new RowValues();
				row.Add(this.surveyId);
				row.Add(summary.QuestionId);
				row.Add(summary.ResponseCount);
				row.Add(summary.ResponseTextCount);
				row.Add(summary.ChoiceId);
				row.Add(summary.Other);
				row.Add(summary.Ordinal);
				{
					string stat;
					ListEnumerator<string> statEnum = summary.Stats.Q();
					try {
						while (statEnum.MoveNext()) {
							stat = statEnum.get_Current();
							row.Add(stat);
						}
					} finally { if (statEnum != null) { ((System.IDisposable) statEnum).Dispose(); } }
				}
				context.jS().vL((System.Collections.ArrayList) row);
				// The next link is attached only to the last row and only when it is non-empty. A
				// page with no rows never writes it.
				if ((i == (this.rows.OX() - 1)) && MP.bU(this.nextLink) == false) {
					context.FM("rows@next", this.nextLink);
				}
				context.jT();
			}
		}

		public void C(OperationContext context)
		{
			Record data = context.jS();
			int count = this.GetPageRowCount(data);
			for (int i = 0; (i < count); i += 1) {
				this.questionPath = "data[" + i + "]";
				string family = data.je(this.questionPath + ".family");
				string questionId = data.je(this.questionPath + ".id");
				// Families other than the ones listed add no rows.
				switch (family) {
					case "single_choice":
					case "multiple_choice":
					case "datetime":
						this.AddChoiceRows(context, questionId);
						break;
					case "matrix":
						string subtype = data.je(this.questionPath + ".subtype");
						// The subtype is compared exactly and case-sensitively, so only "menu"
						// selects the column layout.
						if (subtype == "menu") {
							this.AddMatrixRows(context, questionId, true);
						} else {
							this.AddMatrixRows(context, questionId, false);
						}
						break;
					case "open_ended":
						this.AddOpenEndedRow(context, questionId);
						break;
				}
			}
			// links.next is read after all questions, and WriteRows uses the value stored here.
			this.nextLink = data.je("links.next");
			// Output to the channel
			this.WriteRows(context);
		}

		/// <summary>
		/// Five entries are added in statNames order even when a stat is absent, keeping the stat
		/// columns aligned.
		/// </summary>
		private ItemCollection<string> GetStats(Record data, string path)
		{
			ItemCollection<string> stats = new ItemCollection<string>();
			foreach (string name in statNames) {
				stats.Add(data.je(path + "." + name));
			}
			return stats;
		}

		/// <summary>
		/// Computes the number of questions on this page. For example, with total 120 and per_page
		/// 50, page 2 gives 50 (100 is not above 120) and page 3 gives 120 - 100 = 20. A page past
		/// the end, such as page 4, gives -30, so C's loop runs zero times.
		/// </summary>
		private int GetPageRowCount(Record data)
		{
			int page = int.Parse(data.je("page"));
			int total = int.Parse(data.je("total"));
			int perpage = int.Parse(data.je("per_page"));
			int result;
			if (((perpage * page) > total)) {
				result = (total - ((page - 1) * perpage));
			} else {
				result = perpage;
			}
			return result;
		}

		public void T(ItemCollection<Record> items)
		{
		}

		/// <summary>
		/// One output row before the survey id is added. Its fields map in order to the questionid
		/// through ordinal columns, and Stats fills the last five columns.
		/// </summary>
		private sealed class SummaryRow 
		{
			public SummaryRow(string questionId, string responseCount, string responseTextCount, string choiceId, string other, string ordinal, ItemCollection<string> stats)
			{
				this.QuestionId = questionId;
				this.ResponseCount = responseCount;
				this.ResponseTextCount = responseTextCount;
				this.ChoiceId = choiceId;
				this.Other = other;
				this.Stats = stats;
				this.Ordinal = ordinal;
			}
			
			public string QuestionId;
			public string ResponseCount;
			public string ResponseTextCount;
			public string ChoiceId;
			public string Ordinal;
			public string Other;
			public ItemCollection<string> Stats;
		}

		/// <summary>
		/// Always returns null.
		/// </summary>
		public string Dz()
		{
			string result;
			result = null;
			return result;
		}
	}
}
