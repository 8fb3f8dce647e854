namespace EvdeFen.Sql {
	/// <summary>
	/// A text that is sent as it stands (a statement the parser does not read, or one the caller does not want
	/// parsed); it is rebuilt as the original text.
	/// </summary>
	public class SqlPassThroughStatement : SqlStatement {
		private readonly string _text;

		public SqlPassThroughStatement(SqlTokenizer tokenizer, Dialect dialect) : base(dialect) {
			_text = tokenizer == null ? "" : tokenizer.GetText();
		}

		public SqlPassThroughStatement(SqlTokenizer tokenizer) : this(tokenizer, null) {
		}

		internal SqlPassThroughStatement(string text, Dialect dialect) : base(dialect) {
			_text = text ?? "";
		}

		public override StatementType GetStatementType() {
			return StatementType.UNKNOWN;
		}

		public string GetText() {
			return _text;
		}

		public override string ToString() {
			return _text;
		}

		/// <summary>The statement's text (as GetText).</summary>
		public string GetSqlText() {
			return _text;
		}
	}
}
