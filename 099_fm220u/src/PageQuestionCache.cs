namespace fm220u
{
	/// <summary>
	/// Loads questions for one page into a shared cache keyed by question id, and fetches them only
	/// when the requested id is not already cached.
	/// </summary>
	internal class PageQuestionCache: NNV, UM
	{
		private sealed class QuestionCache: Qh
		{
			public kaf<QuestionEntry> Items;

			public QuestionCache()
			{
				this.Items = new kaf<QuestionEntry>();
			}

			public void DF()
			{
				this.Items.Clear();
			}
		}
		
		public PageQuestionCache(UVi context, UhW parameters): base()
		{
			this.context = context;
			this.cache = Qi.uA(context);
			this.parameters = parameters;
		}

		private string questionPath;
		private string questionId;
		private readonly kRV cache;
		private readonly UhW parameters;
		private UVi context;
		private readonly kaf<string> answerPaths = new kaf<string>();
		private int headingIndex = -1;
		private int subtypeIndex = -1;

		public kaf<QuestionEntry> r()
		{
			string id;
			kaf<QuestionEntry> result;
			// A page id is required even when the result is then served from the cache.
			if (this.parameters.je("pageId") == null) {
				throw new YL("SurveyQuestionsDetails", "PageId is required to execute SurveyQuestionsDetails.");
			}
			id = this.parameters.je("questionId");
			// Without a question id the result is an empty list and no request is made.
			if (id == null) {
				result = new kaf<QuestionEntry>();
			} else {
				if (this.cache.Ib(id) == null) {
					// A fresh context is built for the nested request so its output does not mix
					// with the caller's context.
					this.context = new UVh(((UVh) this.context).jz(), (UhT) this.context.jC(), (UhT) this.context.jC(), (UhT) this.context.jC(), ((UVh) this.context).jz().A());
					this.RequestQuestions();
				}
				// If the response did not contain this question, the cache lookup returns null and
				// the result is an empty list.
				QuestionCache found = (QuestionCache) this.cache.Ib(id);
				result = (found == null) ? new kaf<QuestionEntry>() : found.Items;
			}
			return result;
		}

		public void C(UVi context)
		{
			UhW data = context.jS();
			int pageCount = int.Parse(data.je("page_count"));
			for (int i = 0; (i < pageCount); i += 1) {
				int questionCount = int.Parse(data.je(($"pages[{i}].question_count")));
				for (int j = 0; (j < questionCount); j += 1) {
					this.questionPath = ($"pages[{i}].questions[{j}]");
					this.questionId = data.je(this.questionPath + ".id");
					this.answerPaths.Clear();
					this.answerPaths.Add(this.questionPath + ".answers.choices[{0}].text");
					this.answerPaths.Add(this.questionPath + ".answers.cols[{0}].choices[{1}].text");
					this.answerPaths.Add(this.questionPath + ".answers.rows[{0}].text");
					this.answerPaths.Add(this.questionPath + ".answers.cols[{0}].text");
					this.ParseQuestion(context);
				}
			}
		}

		public void T(kaf<UhW> items)
		{
		}

		private void RequestQuestions()
		{
			UG request = new UG(this.context);
			ka options = JsonGetRequest.u(this.parameters, null);
			request.i(true);
			request.yO(-1);
			request.yC('.');
			request.yE(this);
			request.yg(false);
			request.E(true);
			request.x(true);
			request.yF(true);
			request.l(new ULM(), "/json/pages/questions", false);
			try {
				request.l(JsonGetRequest.nL(options));
			} finally {
				options.k();
			}
		}

		private void ParseQuestion(UVi context)
		{
			UhW data = context.jS();
			QuestionCache cached = (QuestionCache) this.cache.Ib(this.questionId);
			// The count is taken before parsing so that an entry added for this question can be
			// told apart from one already cached.
			int countBefore = cached == null || cached.Items == null ? 0 : cached.Items.OX();
			this.headingIndex = data.vD(this.questionPath + ".headings[0].heading");
			this.subtypeIndex = data.vD(this.questionPath + ".subtype");
			string path;
			ULa<string> pathEnum = this.answerPaths.Q();
			try {
				while (pathEnum.MoveNext()) {
					path = pathEnum.get_Current();
					bool found = true;
					int col = 0;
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
			
			// With index -1 the path has no placeholders, so this adds the "other" answer once if
			// it exists.
			this.TryAddAnswerAt(data, this.questionPath + ".answers.other.text", -1);
			cached = (QuestionCache) this.cache.Ib(this.questionId);
			// Adds a placeholder with kind -1 when the question gave no answers, so a cached
			// question always has at least one entry.
			if (cached == null || cached.Items == null || cached.Items.OX() == countBefore) {
				// Didn't add any answer options, so just add an empty row
				QuestionEntry empty = new QuestionEntry();
				empty.S = this.questionId;
				empty.r = -1;
				empty.W = data.je(this.headingIndex);
				this.AddToCache(empty);
			}
		}

		private bool TryAddAnswerAt(UhW data, string pathFormat, int index)
		{
			bool result = this.TryAddAnswer(data, pathFormat, index, 0);
			return result;
		}

		private bool TryAddAnswer(UhW data, string pathFormat, int col, int row)
		{
			QuestionEntry answer = new QuestionEntry();
			string path;
			int textIndex;
			string subtype;
			path = MP.DV(pathFormat, col.ToString(), row.ToString());
			textIndex = data.vD(path);
			if (textIndex != -1) {
				answer.r = QuestionEntry.B(path);
				string idPath;
				idPath = ULL.k(path, 0, path.LastIndexOf(".")) + ".id";
				answer.Q = data.je(idPath);
				answer.Y = data.je(textIndex);
				// A heading or subtype index below zero means that field is absent for this
				// question.
				answer.W = (this.headingIndex < 0) ? null : data.je(this.headingIndex);
				answer.S = this.questionId;
				subtype = (this.subtypeIndex < 0) ? "" : data.je(this.subtypeIndex);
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
		/// Creates the cache entry for the current question on first use and appends to it
		/// afterwards.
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
