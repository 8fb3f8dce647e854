namespace EvdeFen.Sql {
	/// <summary>
	/// What differs between SQL products when reading and rebuilding statements: extra terms the parser asks the
	/// dialect for first (ReadTerm), how identifier tokens become names, how names are escaped, the quote character,
	/// the rebuild options and how a column definition is written. The base is the generic SQL form.
	/// </summary>
	public class Dialect {
		/// <summary>
		/// Reads a term the generic parser does not know, from the tokenizer's next tokens; null (consuming nothing)
		/// lets the parser read it.
		/// </summary>
		public virtual SqlExpression ReadTerm(SqlTokenizer tokenizer) {
			return null;
		}

		/// <summary>
		/// Reads a whole statement of a form of the dialect's own; null (the base) leaves the statement to the generic
		/// parser.
		/// </summary>
		public virtual SqlStatement Parse(SqlTokenizer tokenizer) {
			return null;
		}

		/// <summary>
		/// The name an identifier token stands for.
		/// </summary>
		public virtual string ParseIdentifierName(SqlToken t) {
			return t.Value;
		}

		/// <summary>
		/// The name as it goes inside the identifier quotes (context: "table", "column", "alias", ...).
		/// </summary>
		public virtual string EncodeIdentifier(string source, string context, string orig) {
			return source;
		}

		/// <summary>
		/// Whether a backslash escapes the next character inside a string literal.
		/// </summary>
		public virtual bool UsesBackslashEscapes() {
			return false;
		}

		/// <summary>
		/// The text as it goes between single quotes.
		/// </summary>
		public virtual string EscapeString(string text) {
			return text.Replace("'", "''");
		}

		public virtual char GetEscapeChar() {
			return '"';
		}

		public virtual RebuildOptions GetRebuildOptions() {
			return RebuildOptions.SQL.Clone();
		}

		/// <summary>
		/// name TYPE[(size)] [NOT NULL].
		/// </summary>
		public virtual string BuildColumnDefinition(SqlColumnDefinition column) {
			string text = column.GetColumnName();
			if(column.DataType != null) {
				text += " " + column.DataType.Trim();
				if(!string.IsNullOrEmpty(column.ColumnSize)) {
					text += "(" + column.ColumnSize + ")";
				}
			}
			if(!column.Nullable) {
				text += " NOT NULL";
			}
			if(!string.IsNullOrEmpty(column.Constraints)) {
				text += " " + column.Constraints;
			}
			return text;
		}
	}
}
