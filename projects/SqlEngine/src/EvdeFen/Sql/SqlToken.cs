namespace EvdeFen.Sql {
	/// <summary>
	/// One token of a SQL text: its kind, its text (a quoted identifier or string without its quotes), whether it was
	/// quoted and where it starts in the text.
	/// </summary>
	public class SqlToken {
		/// <summary>
		/// The token that stands for the end of the text (no token).
		/// </summary>
		public static readonly SqlToken None = new SqlToken(TokenKind.Identifier, "", false, -1);

		public TokenKind Kind;
		public string Value;
		public bool WasQuoted;
		public int Position;

		public SqlToken(TokenKind kind, string value, bool wasQuoted, int position) {
			Kind = kind;
			Value = value;
			WasQuoted = wasQuoted;
			Position = position;
		}

		/// <summary>
		/// Whether this is the unquoted keyword/identifier or the operator <paramref name="text"/> (ignoring case).
		/// </summary>
		public bool Is(string text) {
			return !WasQuoted && Kind != TokenKind.Str && string.Equals(Value, text, System.StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// The same as Is: the token is that keyword or operator, ignoring case.
		/// </summary>
		public bool Equals(string text) {
			return Is(text);
		}

		public override string ToString() {
			return Value;
		}
	}
}
