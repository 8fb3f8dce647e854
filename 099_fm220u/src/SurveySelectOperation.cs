/*
 * Runs a SELECT on a survey table and emits the rows. DU builds the URL with W, writes the
 * row-reader settings into m and starts a reader, and JsonGetRequest passes each row back through
 * Db. Ordinary tables emit each row as it arrives. For _Responses and _Questions tables with a
 * survey id, rows are buffered instead. Once the request returns, DU fills missing page and
 * question ids forward and fetches each row's question details through PageQuestionCache. It then
 * writes answer texts and weights, emits the row, and passes the stored next-page URL to the page
 * provider.
 */
namespace fm220u {
	internal class SurveySelectOperation: ServiceOperationBase, IProviderOperation, IRowCallback {
		private string lastPageId;
		private string lastQuestionId;
		public void DU(OperationContext d) {
			Rp(d);
			string url = "";
			string repeatElementXPath = "/json/data/";
			bool isResponses = ServiceOperationBase.P(base.M, "_Responses");
			bool isQuestions = ServiceOperationBase.P(base.M, "_Questions");
			if (isResponses || isQuestions) {
				EvdeFen.Sql.TableInfo table = QueryHelpers.u(d, base.M, true);
				surveyId = table.GetExtraInfo("id");
				// Without a survey id in the table's extra info, detail mode stays off and the
				// rows are emitted directly.
				if (!MP.bU(surveyId)) {
					isDetailQuery = true;
					this.W.t(surveyId);
					this.W.Q(GetCurrentPage());
					url = string.Concat(cnb, this.W.nj());
					// A single-record responses URL uses the repeatElementXPathSingle path.
					repeatElementXPath = isResponses && this.W.nR() ? table.GetExtraInfo("repeatElementXPathSingle") : table.GetExtraInfo("repeatElementXPath");
					if (isResponses) {
						// Entries are numbered from 1, so the first entry is stored as
						// subrepeatelements#1.
						string[] subRepeatElements = this.W.nR() ? SubRepeatPaths.W : SubRepeatPaths.crh;
						for (int i = 0; i < subRepeatElements.Length; i++) {
							base.m.OR("subrepeatelements#" + (i + 1), subRepeatElements[i]);
						}
					}
				} else {
					url = string.Concat(cnb, this.W.nj());
				}
			} else {
				this.W.J(MP.BD(base.B.ja("nopagination"), false));
				// A stored next link is followed as it is; one without the include of the first
				// request gets it added again.
				url = MP.bU(base.B.ja("rows@next")) ? string.Concat(cnb, this.W.nj()) : string.Concat(base.B.ja("rows@next"), this.o(base.B.ja("rows@next"), this.W.nj()));
				if (this.W.nR()) {
					repeatElementXPath = "/json";
				}
				// A configured repeatelementxpath overrides both defaults above.
				string configuredXPath = base.m.je("repeatelementxpath");
				if (configuredXPath != null) {
					repeatElementXPath = configuredXPath;
				}
			}
			foreach (EvdeFen.Sql.ColumnInfo column in cmw.k()) {
				QueryHelpers.E(column, internalNames, "other:internalname");
				QueryHelpers.F(column, base.m, "other:aggregate", "aggregatexpaths#", "aggregatenames#", repeatElementXPath);
			}
			base.m.OR("repeatElementXpath", repeatElementXPath);
			base.m.OR("url", url);
			// Only the JsonGetRequest path passes this object as the row callback, so Db runs only
			// for tables other than rollupquestions and _Questions.
			if (MP.Bg(base.M, "rollupquestions")) {
				base.B.FX(new SurveyRollupReader(), base.m);
			} else if (isQuestions) {
				base.m.OR("surveyid", surveyId);
				base.B.FX(new QuestionChoicesReader(), base.m);
			} else {
				base.B.LH(new JsonGetRequest(), base.m, this);
			}
			// This step runs after the request, once Db has buffered the detail rows.
			if (isResponses) {
				string detailsUrl = string.Concat(cnb, "surveys/", surveyId, "/details");
				Record detailsConfig = base.B.jC();
				MP.Lu(base.m, detailsConfig, false);
				detailsConfig.OR("URL", detailsUrl);
				detailsConfig.OR("TableName", base.m.je("Table"));
				ListEnumerator<Record> rows = pendingRows.Q();
				try {
					while (rows.MoveNext()) {
						Record row = rows.get_Current();
						RowValues values = (RowValues)row.vF();
						// Missing ids are filled forward. For example, pages p1, empty, p2 become
						// p1, p1, p2. The last ids are fields, so they carry over between rows.
						string pageId = (string)values.vq(pageIdIndex);
						if (MP.bU(pageId)) {
							values.J(pageIdIndex, lastPageId);
						} else {
							lastPageId = pageId;
						}
						string questionId = (string)values.vq(questionIdIndex);
						if (MP.bU(questionId)) {
							values.J(questionIdIndex, lastQuestionId);
						} else {
							lastQuestionId = questionId;
						}
						detailsConfig.OR("QuestionId", lastQuestionId);
						detailsConfig.OR("PageId", lastPageId);
						// Details are fetched once per buffered row. A row with no entries is
						// skipped and never emitted.
						ItemCollection<QuestionEntry> answers = new PageQuestionCache(base.B, detailsConfig).r();
						if (answers.OX() == 0) {
							continue;
						}
						string questionText = "";
						ListEnumerator<QuestionEntry> answerItems = answers.Q();
						try {
							while (answerItems.MoveNext()) {
								QuestionEntry answer = answerItems.get_Current();
								// Only the first non-empty question text is written.
								if (MP.bU(questionText) && !MP.bU(answer.W)) {
									questionText = answer.W;
									values.J(questionTextIndex, questionText);
								}
								foreach (AnswerColumn column in answerColumns) {
									// For each prefix, the answer id is compared with the row's id
									// column, and a match fills that prefix's text and weight.
									// Prefixes without an id column are skipped.
									if (column.idIndex != -1 && answer.Q != null && answer.Q.Equals(values.vq(column.idIndex))) {
										values.J(column.textIndex, answer.Y);
										values.J(column.weightIndex, answer.M);
									}
								}
							}
						} finally {
							if (answerItems != null) {
								((System.IDisposable)answerItems).Dispose();
							}
						}
						base.B.jS().vU(columnIndex);
						base.B.jS().vL((System.Collections.ArrayList)values);
						base.B.jT();
					}
				} finally {
					if (rows != null) {
						((System.IDisposable)rows).Dispose();
					}
				}
				if (!MP.bU(nextPageUrl)) {
					((PageProvider)base.B.jn("pageprovider")).gq(nextPageUrl);
				}
			}
		}
		/// <summary>
		/// The page number is read from the next link. For example, "...?page=3&amp;per_page=50"
		/// gives "3". Without a next link the result is "1".
		/// </summary>
		private string GetCurrentPage() {
			string next = base.B.ja("rows@next");
			if (MP.bU(next)) {
				return "1";
			}
			next = TextHelpers.E(next, next.IndexOf("?") + 1);
			foreach (string parameter in TextHelpers.k(next, "&")) {
				if (parameter.StartsWith("page=")) {
					next = TextHelpers.k(parameter, "=")[1];
					break;
				}
			}
			return next;
		}
		/// <summary>
		/// The first row sets up the column map for every later row. In detail mode, text and
		/// weight indexes are appended after Q() - 1 for each prefix. If Q() returns 10, choice
		/// gets 10 and 11, row 12 and 13, col 14 and 15, and other 16 and 17.
		/// </summary>
		public void Db(Record d) {
			if (columnIndex == null) {
				columnIndex = (NameMap)d.vI();
				QueryHelpers.Y(columnIndex, cmw, cmu.GetStatement(), mirroredColumns, "other:mirrorToOutput");
				QueryHelpers.Qe(columnIndex, internalNames);
				if (isDetailQuery) {
					int index = columnIndex.Q() - 1;
					foreach (AnswerColumn column in answerColumns) {
						columnIndex.B(column.prefix + "text", ++index);
						column.textIndex = index;
						columnIndex.B(column.prefix + "weight", ++index);
						column.weightIndex = index;
						if (columnIndex.f(column.prefix + "id") != null) {
							column.idIndex = (int)columnIndex.f(column.prefix + "id");
						}
					}
					if (columnIndex.ContainsKey("pageid")) {
						pageIdIndex = (int)columnIndex.f("pageid");
					}
					if (columnIndex.ContainsKey("questionid")) {
						questionIdIndex = (int)columnIndex.f("questionid");
					}
					if (columnIndex.ContainsKey("choiceid")) {
						choiceIdIndex = (int)columnIndex.f("choiceid");
					}
					// questiontext is set on the first record before its index is read from
					// columnIndex.
					d.OR("questiontext", (string)null);
					questionTextIndex = (int)columnIndex.f("questiontext");
				}
			}
			RowValues values = (RowValues)d.vF();
			values.vR(columnIndex.Q());
			QueryHelpers.o(columnIndex, values, mirroredColumns);
			if (isDetailQuery) {
				// Only the first non-empty next link is kept.
				if (MP.bU(nextPageUrl)) {
					nextPageUrl = d.je("rows@next");
				}
				// A row is dropped when its question id, its choice id (each only if that column
				// exists) and its answertext are all empty.
				bool isEmptyRow = (questionIdIndex == -1 || MP.bU((string)values.vq(questionIdIndex))) && (choiceIdIndex == -1 || MP.bU((string)values.vq(choiceIdIndex))) && MP.bU(d.je("answertext"));
				if (!isEmptyRow) {
					pendingRows.Add(d);
				}
			} else {
				base.B.jT();
			}
		}
		public string Dz() {
			return null;
		}
		private NameMap columnIndex = null;
		private readonly KeyMap<string,string> internalNames = new KeyMap<string,string>();
		private readonly NameMap mirroredColumns = new NameMap();
		// Rows held back until the question details for them have been fetched
		private readonly ItemCollection<Record> pendingRows = new ItemCollection<Record>();
		private bool isDetailQuery = false;
		private string surveyId = "";
		private int pageIdIndex = -1;
		private int questionIdIndex = -1;
		private int choiceIdIndex = -1;
		private int questionTextIndex = -1;
		/// <summary>
		/// The indexes start at -1 and are filled by Db. idIndex stays -1 when no prefix+"id"
		/// column exists, which turns off answer matching for that prefix.
		/// </summary>
		private readonly AnswerColumn[] answerColumns = new AnswerColumn[] {new AnswerColumn(-1, -1, -1, "choice"), new AnswerColumn(-1, -1, -1, "row"), new AnswerColumn(-1, -1, -1, "col"), new AnswerColumn(-1, -1, -1, "other")};
		private string nextPageUrl = null;
		public SurveySelectOperation() {
		}
		private sealed class AnswerColumn {
			public int idIndex;

			public int textIndex;

			public int weightIndex;

			public string prefix;

			public AnswerColumn(int idIndex, int textIndex, int weightIndex, string prefix) {
				this.idIndex = idIndex;
				this.textIndex = textIndex;
				this.weightIndex = weightIndex;
				this.prefix = prefix;
			}
		}
	}
}
