/*
 * Collects the answer options of survey questions into a shared answer cache keyed by question id,
 * and requests the page's questions from the service only when the requested id is not cached yet.
 * r validates pageId, rebuilds the context on a cache miss and calls RequestQuestions.
 * RequestQuestions sends a "/json/pages/questions" request through a JsonRowReader that is given
 * this object via yE. C walks a parsed response page by page and question by question. Before each
 * ParseQuestion call it sets the shared questionPath, questionId and answerPaths fields, so those
 * fields always describe the question currently being parsed.
 */
namespace fm220u
{
	internal class PageQuestionCache: NNV, IAnswerReader
	{
		/// <summary>
		/// Cache entry holding every QuestionEntry stored for one question id. DF empties the list.
		/// </summary>
		private sealed class QuestionCache: ICacheEntry
		{
			public ItemCollection<QuestionEntry> Items;

			public QuestionCache()
			{
				this.Items = new ItemCollection<QuestionEntry>();
			}

			public void DF()
			{
				this.Items.Clear();
			}
		}
		
		public PageQuestionCache(OperationContext context, Record parameters): base()
		{
			this.context = context;
			this.cache = QueryHelpers.uA(context);
			this.parameters = parameters;
		}

		private string questionPath;
		private string questionId;
		private readonly AnswerCache cache;
		private readonly Record parameters;
		private OperationContext context;
		/// <summary>
		/// Path templates for the current question: {0} is the choice, row or column index and {1}
		/// is the choice index within a column.
		/// </summary>
		private readonly ItemCollection<string> answerPaths = new ItemCollection<string>();
		/// <summary>
		/// Field positions found in the record for the current question's heading and subtype. A
		/// value of -1 means the field was absent.
		/// </summary>
		private int headingIndex = -1;
		private int subtypeIndex = -1;

		public ItemCollection<QuestionEntry> r()
		{
			string id;
			ItemCollection<QuestionEntry> result;
			// pageId is checked before questionId, so a missing pageId throws YL even when no
			// questionId is given.
			if (this.parameters.je("pageId") == null) {
				throw new YL("SurveyQuestionsDetails", "PageId is required to execute SurveyQuestionsDetails.");
			}
			id = this.parameters.je("questionId");
			// Without a questionId no request is sent and an empty list is returned.
			if (id == null) {
				result = new ItemCollection<QuestionEntry>();
			} else {
				if (this.cache.Ib(id) == null) {
					// A fresh ProviderContext is built from the current one before the request.
					// This needs the stored context to be a ProviderContext, and RequestQuestions
					// then uses the new one.
					this.context = new ProviderContext(((ProviderContext) this.context).jz(), (ContextRecord) this.context.jC(), (ContextRecord) this.context.jC(), (ContextRecord) this.context.jC(), ((ProviderContext) this.context).jz().A());
					this.RequestQuestions();
				}
				// If the response did not contain this question, the cache lookup returns null and
				// the result is an empty list.
				QuestionCache found = (QuestionCache) this.cache.Ib(id);
				// A hit returns the cached list itself, so later AddToCache calls for that id
				// change the list the caller holds.
				result = (found == null) ? new ItemCollection<QuestionEntry>() : found.Items;
			}
			return result;
		}

		public void C(OperationContext context)
		{
			Record data = context.jS();
			// page_count and each question_count go through int.Parse, so a missing or non-numeric
			// value throws.
			int pageCount = int.Parse(data.je("page_count"));
			for (int i = 0; (i < pageCount); i += 1) {
				int questionCount = int.Parse(data.je(($"pages[{i}].question_count")));
				for (int j = 0; (j < questionCount); j += 1) {
					this.questionPath = ($"pages[{i}].questions[{j}]");
					this.questionId = data.je(this.questionPath + ".id");
					// The templates are rebuilt for each question because they embed that
					// question's path.
					this.answerPaths.Clear();
					this.answerPaths.Add(this.questionPath + ".answers.choices[{0}].text");
					this.answerPaths.Add(this.questionPath + ".answers.cols[{0}].choices[{1}].text");
					this.answerPaths.Add(this.questionPath + ".answers.rows[{0}].text");
					this.answerPaths.Add(this.questionPath + ".answers.cols[{0}].text");
					this.ParseQuestion(context);
				}
			}
		}

		public void T(ItemCollection<Record> items)
		{
		}

		private void RequestQuestions()
		{
			JsonRowReader request = new JsonRowReader(this.context);
			RequestSender options = JsonGetRequest.u(this.parameters, null);
			request.i(true);
			request.yO(-1);
			request.yC('.');
			request.yE(this);
			request.yg(false);
			request.E(true);
			request.x(true);
			request.yF(true);
			request.l(new NameMap(), "/json/pages/questions", false);
			try {
				request.l(JsonGetRequest.nL(options));
			} finally {
				options.k();
			}
		}

		private void ParseQuestion(OperationContext context)
		{
			Record data = context.jS();
			QuestionCache cached = (QuestionCache) this.cache.Ib(this.questionId);
			// The size before parsing lets the check at the end tell whether this question added
			// anything.
			int countBefore = cached == null || cached.Items == null ? 0 : cached.Items.OX();
			this.headingIndex = data.vD(this.questionPath + ".headings[0].heading");
			this.subtypeIndex = data.vD(this.questionPath + ".subtype");
			string path;
			ListEnumerator<string> pathEnum = this.answerPaths.Q();
			try {
				while (pathEnum.MoveNext()) {
					path = pathEnum.get_Current();
					bool found = true;
					int col = 0;
					// Templates with {1} probe row indices for each column and move on to the next
					// column while the column had at least one hit. For example, if column 0 has
					// two choices, column 1 has one and column 2 has none, three entries are
					// added. Templates without {1} probe only the column index and stop at the
					// first miss.
					for (; found; col += 1) {
						bool foundAny = false;
						int row = 0;
						for (; (found && path.Contains("{1}")) == true; row += 1) {
							found = this.TryAddAnswer(data, path, col, row);
							foundAny = foundAny || found;
						}
						found = (found == false && foundAny != false) || (path.Contains("{1}") == false && this.TryAddAnswerAt(data, path, col));
					}
				}
			} finally { if (pathEnum != null) { ((System.IDisposable) pathEnum).Dispose(); } }
			
			// The "other" path has no placeholders, so the -1 index does not change it.
			this.TryAddAnswerAt(data, this.questionPath + ".answers.other.text", -1);
			cached = (QuestionCache) this.cache.Ib(this.questionId);
			// A question with no options found still gets one placeholder entry with r set to -1
			// and the heading, so it is never left out of the cache.
			if (cached == null || cached.Items == null || cached.Items.OX() == countBefore) {
				// Didn't add any answer options, so just add an empty row
				QuestionEntry empty = new QuestionEntry();
				empty.S = this.questionId;
				empty.r = -1;
				empty.W = data.je(this.headingIndex);
				this.AddToCache(empty);
			}
		}

		private bool TryAddAnswerAt(Record data, string pathFormat, int index)
		{
			return this.TryAddAnswer(data, pathFormat, index, 0);
		}

		private bool TryAddAnswer(Record data, string pathFormat, int col, int row)
		{
			QuestionEntry answer = new QuestionEntry();
			string path;
			int textIndex;
			string subtype;
			// The template is filled with col and row, for example
			// pages[0].questions[1].answers.choices[2].text for column 2.
			path = MP.DV(pathFormat, col.ToString(), row.ToString());
			textIndex = data.vD(path);
			if (textIndex != -1) {
				answer.r = QuestionEntry.B(path);
				string idPath;
				// The id is read from the sibling of the text field: ...choices[2].text gives
				// ...choices[2].id.
				idPath = TextHelpers.k(path, 0, path.LastIndexOf(".")) + ".id";
				answer.Q = data.je(idPath);
				answer.Y = data.je(textIndex);
				answer.W = (this.headingIndex < 0) ? null : data.je(this.headingIndex);
				answer.S = this.questionId;
				subtype = (this.subtypeIndex < 0) ? "" : data.je(this.subtypeIndex);
				// Weights are read only for kind-0 entries on rating or ranking questions, using
				// col as the index into answers.choices.
				if ((answer.r == 0 && (MP.Bg(subtype, "rating") == true || MP.Bg(subtype, "ranking") == true))) {
					answer.M = data.je(this.questionPath + "." + MP.DV("answers.choices[{0}].weight", col.ToString()));
				}
				this.AddToCache(answer);
			}
			bool result;
			result = (textIndex != -1);
			return result;
		}

		/// <summary>
		/// The cache entry for the current questionId is created on its first answer, so every
		/// question id maps to one list.
		/// </summary>
		private void AddToCache(QuestionEntry answer)
		{
			QuestionCache cached;
			if ((cached = (QuestionCache) this.cache.Ib(this.questionId)) == null) {
				cached = new QuestionCache();
				this.cache.Lv(this.questionId, cached);
			}
			cached.Items.Add(answer);
		}
	}
}
