/*
 * Produces a 16-column result listing survey questions with their choices, matrix rows and column
 * headings. DU takes surveyId from the context or from the query criteria and sends a
 * "/json/pages/questions" request through a JsonRowReader that is given this object via yE. C
 * walks every page and question of a parsed response, setting questionPath and answerPaths before
 * each ParseQuestion call. TryAddAnswer routes kind-1 entries (matrix rows) into matrixRows under
 * the question id and all other hits into questions. WriteRows then emits one row per question
 * entry, or one row per matrix row for questions that have matrix rows. The questions and
 * matrixRows fields keep their contents between C calls.
 */
namespace fm220u
{
	using EvdeFen.Sql;

	internal class QuestionChoicesReader: NNV, IProviderOperation, IAnswerReader
	{
		public QuestionChoicesReader(): base()
		{
		}
		
		private ItemCollection<QuestionEntry> questions = new ItemCollection<QuestionEntry>();
		private KeyMap<string, ItemCollection<MatrixRow>> matrixRows = new KeyMap<string, ItemCollection<MatrixRow>>();
		private ItemCollection<string> answerPaths = new ItemCollection<string>();
		private string surveyId = null;
		private int familyIndex = -1;
		private int subtypeIndex = -1;
		private int positionIndex = -1;
		private int idIndex = -1;
		private int headingIndex = -1;
		private string questionPath = null;

		public void DU(OperationContext context)
		{
			SqlParser parser = (SqlParser) context.jn("query");
			this.surveyId = context.ja("surveyId");
			// The survey table's own id (its surveyId setting) goes first; the query's equality only without one.
			if (MP.bU(this.surveyId) == true) {
				this.surveyId = QueryHelpers.Qn(parser.GetStatement().GetCriteria(), "surveyId");
			}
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
			request.l(new NameMap(), "/json/pages/questions", false);
			try {
				request.l(JsonGetRequest.nL(options));
			}
			finally {
				options.k();
			}
		}

		/// <summary>
		/// The first eight positions follow the column order in WriteRows. Positions 8 to 11 (row
		/// and column ids and texts) are left to the caller. vR is called with the column count
		/// only when fewer values are present, before J sets positions 12 to 15.
		/// </summary>
		private RowValues CreateRow(int columnCount, string questionId, string family, string subtype, string text, string choiceId, string choiceText, string choiceWeight, string pageId, string pageTitle, string position, string score)
		{
			RowValues result = new RowValues();
			result.Add(this.surveyId);
			result.Add(questionId);
			result.Add(family);
			result.Add(subtype);
			result.Add(text);
			result.Add(choiceId);
			result.Add(choiceText);
			result.Add(choiceWeight);
			if (result.G() < columnCount) {
				result.vR(columnCount);
			}
			result.J(12, pageId);
			result.J(13, pageTitle);
			result.J(14, position);
			result.J(15, score);
			return result;
		}

		private void WriteRows(OperationContext context)
		{
			// These indices must match the positions CreateRow fills and the J indices used below.
			NameMap columns = new NameMap();
			columns.B("surveyid", 0);
			columns.B("questionid", 1);
			columns.B("questionfamily", 2);
			columns.B("questionsubtype", 3);
			columns.B("questiontext", 4);
			columns.B("choiceid", 5);
			columns.B("choicetext", 6);
			columns.B("choiceweight", 7);
			columns.B("rowid", 8);
			columns.B("rowtext", 9);
			columns.B("colid", 10);
			columns.B("coltext", 11);
			columns.B("pageid", 12);
			columns.B("pagetitle", 13);
			columns.B("questionposition", 14);
			columns.B("choicescore", 15);
			context.jS().vg(true);
			context.jS().vU(columns);
			{
				QuestionEntry question;
				ListEnumerator<QuestionEntry> questionEnum = this.questions.Q();
				try {
					while (questionEnum.MoveNext()) {
						question = questionEnum.get_Current();
						// Kind-2 column entries are collected but skipped here. Column ids and
						// texts reach the output only through x and G on choices found under a
						// column.
						if (question.r != 0 && question.r != -1) {
							// Only answer choices and questions without answers are written.
							continue;
						}
						RowValues row = this.CreateRow(columns.Q(), question.S, question.crt, question.n, question.W, question.Q, question.Y, question.M, question.v, question.P, question.L, question.T);
						context.jS().vL((System.Collections.ArrayList) row);
						// jT follows the base row only when no matrix row was written; otherwise
						// each matrix row gets its own jT call.
						bool wroteMatrixRows = false;
						if (this.matrixRows.ContainsKey(question.S)) {
							{
								MatrixRow matrixRow;
								ListEnumerator<MatrixRow> matrixEnum = this.matrixRows.k(question.S).Q();
								try {
									while (matrixEnum.MoveNext()) {
										matrixRow = matrixEnum.get_Current();
										RowValues matrixValues = this.CreateRow(columns.Q(), question.S, question.crt, question.n, question.W, question.Q, question.Y, question.M, question.v, question.P, question.L, question.T);
										matrixValues.vR(columns.Q());
										matrixValues.J(8, matrixRow.Id);
										matrixValues.J(9, matrixRow.Text);
										// Column id and text are set only for choices read from
										// answers.cols[..].choices[..], the only path that fills
										// x.
										if (MP.bU(question.x) == false) {
											matrixValues.J(10, question.x);
											matrixValues.J(11, question.G);
										}
										context.jS().vL((System.Collections.ArrayList) matrixValues);
										context.jT();
										wroteMatrixRows = true;
									}
								} finally { if (matrixEnum != null) { ((System.IDisposable) matrixEnum).Dispose(); } }
							}
						}
						if (wroteMatrixRows == false) {
							context.jT();
						}
					}
				} finally { if (questionEnum != null) { ((System.IDisposable) questionEnum).Dispose(); } }
			}
		}

		private QuestionEntry CreateQuestion(Record data, string path, int textIndex, string pageId, string pageTitle)
		{
			QuestionEntry question = new QuestionEntry();
			// The index fields must already belong to the current question, so this is valid only
			// after ParseQuestion has set them.
			question.S = data.je(this.idIndex);
			question.W = data.je(this.headingIndex);
			question.crt = data.je(this.familyIndex);
			question.n = data.je(this.subtypeIndex);
			question.L = data.je(this.positionIndex);
			// An empty path classifies as -1, which marks the placeholder entry for a question
			// without options.
			question.r = QuestionEntry.B(path);
			if (textIndex != -1) {
				// Dropping the final ".text" gives the answer's own path, for example
				// ...choices[2], whose id and quiz_options.score are read here.
				string answerPath = TextHelpers.k(path, 0, path.LastIndexOf("."));
				question.Q = data.je(answerPath + ".id");
				question.T = data.je(answerPath + ".quiz_options.score");
				question.Y = data.je(textIndex);
			}
			question.v = pageId;
			question.P = pageTitle;
			return question;
		}

		private void ParseQuestion(OperationContext context, string pageId, string pageTitle)
		{
			Record data = context.jS();
			// Only questions is counted. A question whose only hits were matrix rows also receives
			// a placeholder entry.
			int countBefore = this.questions.OX();
			this.familyIndex = data.vD($"{this.questionPath}.family");
			this.subtypeIndex = data.vD($"{this.questionPath}.subtype");
			this.positionIndex = data.vD($"{this.questionPath}.position");
			this.idIndex = data.vD($"{this.questionPath}.id");
			this.headingIndex = data.vD($"{this.questionPath}.headings[0].heading");
			// We need to loop through all answer choices/rows/cols until there are no more.
			{
				string path;
				ListEnumerator<string> pathEnum = this.answerPaths.Q();
				try {
					while (pathEnum.MoveNext()) {
						path = pathEnum.get_Current();
						bool found = true;
						// The probing works as in the cache reader: for a template with {1}, a
						// column with at least one choice moves on to the next column; other
						// templates stop at the first missing index.
						for (int col = 0; found; col += 1) {
							bool foundAny = false;
							for (int row = 0; (found && path.Contains("{1}")) == true; row += 1) {
								found = this.TryAddAnswer(data, path, col, row, pageId, pageTitle);
								foundAny = foundAny || found;
							}
							found = (found == false && foundAny != false) || (path.Contains("{1}") == false && this.TryAddAnswerAt(data, path, col, pageId, pageTitle));
						}
					}
				} finally { if (pathEnum != null) { ((System.IDisposable) pathEnum).Dispose(); } }
			}
			if (this.questions.OX() == countBefore) {
				// Didn't add any answer options, so just add an empty row
				QuestionEntry empty = this.CreateQuestion(data, "", -1, pageId, pageTitle);
				this.questions.Add(empty);
			}
		}

		private bool TryAddAnswerAt(Record data, string pathFormat, int index, string pageId, string pageTitle)
		{
			return this.TryAddAnswer(data, pathFormat, index, 0, pageId, pageTitle);
		}

		private bool TryAddAnswer(Record data, string pathFormat, int col, int row, string pageId, string pageTitle)
		{
			string path = MP.DV(pathFormat, col.ToString(), row.ToString());
			int textIndex = data.vD(path);
			if (textIndex != -1) {
				QuestionEntry question = this.CreateQuestion(data, path, textIndex, pageId, pageTitle);
				// Weights are read only for kind-0 entries on rating or ranking questions,
				// indexing answers.choices by col.
				if (question.r == 0 && (MP.Bg(question.n, "rating") == true || MP.Bg(question.n, "ranking") == true)) {
					question.M = data.je(this.questionPath + "." + MP.DV("answers.choices[{0}].weight", col.ToString()));
				}
				// For ...cols[1].choices[0].text, the first cut gives ...cols[1].choices[0] and
				// the second gives ...cols[1], whose id and text become the column id and text.
				if (path.Contains("answers.cols") == true && path.Contains("choices") == true) {
					string choicePath;
					string columnPath;
					choicePath = TextHelpers.k(path, 0, path.LastIndexOf("."));
					columnPath = TextHelpers.k(choicePath, 0, choicePath.LastIndexOf("."));
					question.x = data.je(columnPath + ".id");
					question.G = data.je(columnPath + ".text");
				}
				if (question.r == 1) {
					// For choice types, we need to expose the matrix rows similar to how we do choice columns
					this.AddMatrixRow(this.matrixRows, question.S, question.Q, question.Y);
				} else {
					// Otherwise just add to the collection of rows
					this.questions.Add(question);
				}
			}
			bool result;
			result = (textIndex != -1);
			return result;
		}

		/// <summary>
		/// Rows are grouped per question id. A row whose Id already appears for that question is
		/// not added again, because Contains uses MatrixRow.Equals.
		/// </summary>
		private void AddMatrixRow(KeyMap<string, ItemCollection<MatrixRow>> rows, string questionId, string rowId, string rowText)
		{
			MatrixRow row = new MatrixRow(rowId, rowText);
			if ((rows.ContainsKey(questionId) == false)) {
				rows.E(questionId, new ItemCollection<MatrixRow>());
			}
			if ((rows.k(questionId).Contains(row) == false)) {
				rows.k(questionId).Add(row);
			}
		}

		public void C(OperationContext context)
		{
			Record data = context.jS();
			// page_count and question_count go through int.Parse, so a missing or non-numeric
			// value throws.
			int pageCount = int.Parse(data.je("page_count"));
			for (int i = 0; (i < pageCount); i += 1) {
				int questionCount = int.Parse(data.je(($"pages[{i}].question_count")));
				string pageId = data.je(($"pages[{i}].id"));
				string pageTitle = data.je(($"pages[{i}].title"));
				for (int j = 0; (j < questionCount); j += 1) {
					this.questionPath = ($"pages[{i}].questions[{j}]");
					this.answerPaths.Clear();
					this.answerPaths.Add(this.questionPath + ".answers.choices[{0}].text");
					this.answerPaths.Add(this.questionPath + ".answers.cols[{0}].choices[{1}].text");
					this.answerPaths.Add(this.questionPath + ".answers.rows[{0}].text");
					this.answerPaths.Add(this.questionPath + ".answers.cols[{0}].text");
					// For each question, get answer
					this.ParseQuestion(context, pageId, pageTitle);
				}
			}
			// Rows are written after every page has been parsed, because matrix rows for a
			// question are known only once all its paths were probed.
			this.WriteRows(context);
		}

		public void T(ItemCollection<Record> items)
		{
		}

		private sealed class MatrixRow 
		{
			public MatrixRow(string id, string text)
			{
				this.Id = id;
				this.Text = text;
			}
			
			public string Id;
			public string Text;

			/// <summary>
			/// Equality compares Id only, so two rows with the same id but different text count as
			/// one.
			/// </summary>
			public override bool Equals(object other)
			{
				if (other is MatrixRow) {
					MatrixRow row = (MatrixRow) other;
					return this.Id.Equals(row.Id);
				} else {
					return false;
				}
			}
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
