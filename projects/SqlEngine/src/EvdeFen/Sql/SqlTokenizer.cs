using System;
using System.Collections.Generic;
using System.Text;

namespace EvdeFen.Sql {
	/// <summary>
	/// Splits a SQL text into tokens (SqlToken) and hands them out one by one; the parser and the dialects
	/// (Dialect.ReadTerm) read through it. Comments are skipped; "identifier", [identifier] and `identifier` are quoted
	/// identifiers, 'text' a string ('' inside is one quote); @name, :name, $n and ? are parameters.
	/// </summary>
	public class SqlTokenizer {
		private static readonly HashSet<string> Keywords = new HashSet<string>(StringComparer.OrdinalIgnoreCase) {
			"SELECT", "FROM", "WHERE", "GROUP", "BY", "HAVING", "ORDER", "LIMIT", "OFFSET", "INSERT", "INTO", "VALUES",
			"UPDATE", "SET", "DELETE", "AND", "OR", "NOT", "IN", "IS", "LIKE", "BETWEEN", "AS", "ON", "JOIN", "INNER",
			"LEFT", "RIGHT", "FULL", "OUTER", "CROSS", "UNION", "ALL", "DISTINCT", "EXISTS", "ASC", "DESC", "TOP", "EXEC",
			"EXECUTE", "CALL", "CASE", "WHEN", "THEN", "ELSE", "END", "EXCEPT", "INTERSECT", "FETCH", "COPY", "CAST",
			"RETURNING", "NATURAL", "USING", "ILIKE"
		};

		private readonly string _text;
		private readonly List<SqlToken> _tokens = new List<SqlToken>();
		private int _position;
		private readonly bool _backslashEscapes;

		public SqlTokenizer(string text) : this(text, false) {
		}

		/// <summary>
		/// With <paramref name="backslashEscapes"/>, a backslash in a string escapes the next character (a backslash before n, t, r or 0 stands for newline,
		/// tab, carriage return or NUL), as MySQL writes strings.
		/// </summary>
		public SqlTokenizer(string text, bool backslashEscapes) {
			_text = text ?? "";
			_backslashEscapes = backslashEscapes;
			Tokenize();
		}

		/// <summary>
		/// Whether the word is one of the SQL keywords the parser reads (ignoring case).
		/// </summary>
		public static bool IsKeyword(string word) {
			return word != null && (Keywords.Contains(word) || string.Equals(word, "NULL", StringComparison.OrdinalIgnoreCase)
				|| string.Equals(word, "TRUE", StringComparison.OrdinalIgnoreCase) || string.Equals(word, "FALSE", StringComparison.OrdinalIgnoreCase));
		}

		public string GetText() {
			return _text;
		}

		/// <summary>
		/// The next token without consuming it (null at the end).
		/// </summary>
		public SqlToken LookaheadToken2() {
			return LookaheadToken(0);
		}

		/// <summary>
		/// The token <paramref name="ahead"/> places after the next one, without consuming (null past the end).
		/// </summary>
		public SqlToken LookaheadToken(int ahead) {
			int i = _position + ahead;
			return i < _tokens.Count ? _tokens[i] : null;
		}

		/// <summary>
		/// Consumes and returns the next token (null at the end).
		/// </summary>
		public SqlToken NextToken() {
			return _position < _tokens.Count ? _tokens[_position++] : null;
		}

		/// <summary>Consumes the next token, which must be text (else a SqlParseException).</summary>
		public void EnsureNextToken(string text) {
			SqlToken token = NextToken();
			if(token == null || !token.Is(text)) {
				throw new SqlParseException(string.Format("'{0}' expected.", text));
			}
		}

		/// <summary>
		/// Whether every token has been read.
		/// </summary>
		public bool EOF() {
			return _position >= _tokens.Count;
		}

		public bool HasMoreTokens() {
			return _position < _tokens.Count;
		}

		public int GetPosition() {
			return _position;
		}

		public void SetPosition(int position) {
			_position = position;
		}

		private void Tokenize() {
			int i = 0;
			int n = _text.Length;
			while(i < n) {
				char c = _text[i];
				if(char.IsWhiteSpace(c)) {
					i++;
				} else if(c == '-' && i + 1 < n && _text[i + 1] == '-') {
					while(i < n && _text[i] != '\n') {
						i++;
					}
				} else if(c == '/' && i + 1 < n && _text[i + 1] == '*') {
					int end = _text.IndexOf("*/", i + 2, StringComparison.Ordinal);
					i = end < 0 ? n : end + 2;
				} else if(c == '\'') {
					i = ReadQuoted(i, '\'', TokenKind.Str);
				} else if(c == '"') {
					i = ReadQuoted(i, '"', TokenKind.Identifier);
				} else if(c == '`') {
					i = ReadQuoted(i, '`', TokenKind.Identifier);
				} else if(c == '[') {
					i = ReadQuoted(i, ']', TokenKind.Identifier);
				} else if(c == '0' && i + 2 < n && (_text[i + 1] == 'x' || _text[i + 1] == 'X') && Uri.IsHexDigit(_text[i + 2])) {
					int start = i;
					i += 2;
					while(i < n && Uri.IsHexDigit(_text[i])) {
						i++;
					}
					_tokens.Add(new SqlToken(TokenKind.Number, _text.Substring(start, i - start), false, start));
				} else if(char.IsDigit(c) || (c == '.' && i + 1 < n && char.IsDigit(_text[i + 1]))) {
					int start = i;
					while(i < n && (char.IsDigit(_text[i]) || _text[i] == '.')) {
						i++;
					}
					if(i < n && (_text[i] == 'e' || _text[i] == 'E') && i + 1 < n
						&& (char.IsDigit(_text[i + 1]) || ((_text[i + 1] == '+' || _text[i + 1] == '-') && i + 2 < n && char.IsDigit(_text[i + 2])))) {
						i += 2;
						while(i < n && char.IsDigit(_text[i])) {
							i++;
						}
					}
					_tokens.Add(new SqlToken(TokenKind.Number, _text.Substring(start, i - start), false, start));
				} else if(c == '@' && i + 1 < n && _text[i + 1] == '@') {
					// @@name: a server variable, written back as it stands
					int start = i;
					i += 2;
					while(i < n && (IsIdentifierChar(_text[i]) || _text[i] == '.')) {
						i++;
					}
					_tokens.Add(new SqlToken(TokenKind.Reference, _text.Substring(start, i - start), false, start));
				} else if(c == '@' || c == ':' || c == '$' || c == '?') {
					int start = i;
					i++;
					if(c == ':' && i < n && _text[i] == ':') {
						_tokens.Add(new SqlToken(TokenKind.Operator, "::", false, start));
						i++;
						continue;
					}
					while(c != '?' && i < n && IsIdentifierChar(_text[i])) {
						i++;
					}
					if(c == ':' && i == start + 1) {
						_tokens.Add(new SqlToken(TokenKind.Operator, ":", false, start));
					} else {
						_tokens.Add(new SqlToken(TokenKind.Parameter, _text.Substring(start, i - start), false, start));
					}
				} else if(char.IsLetter(c) || c == '_' || c == '#') {
					int start = i;
					while(i < n && IsIdentifierChar(_text[i])) {
						i++;
					}
					string word = _text.Substring(start, i - start);
					TokenKind kind = TokenKind.Identifier;
					if(string.Equals(word, "NULL", StringComparison.OrdinalIgnoreCase)) {
						kind = TokenKind.Null;
					} else if(string.Equals(word, "TRUE", StringComparison.OrdinalIgnoreCase) || string.Equals(word, "FALSE", StringComparison.OrdinalIgnoreCase)) {
						kind = TokenKind.Bool;
					} else if(Keywords.Contains(word)) {
						kind = TokenKind.Keyword;
					}
					_tokens.Add(new SqlToken(kind, word, false, start));
				} else if(c == '(') {
					_tokens.Add(new SqlToken(TokenKind.Open, "(", false, i++));
				} else if(c == ')') {
					_tokens.Add(new SqlToken(TokenKind.Close, ")", false, i++));
				} else if(c == '.') {
					_tokens.Add(new SqlToken(TokenKind.Dot, ".", false, i++));
				} else if(c == '{') {
					_tokens.Add(new SqlToken(TokenKind.ESCInitiator, "{", false, i++));
				} else if(c == '}') {
					_tokens.Add(new SqlToken(TokenKind.ESCTerminator, "}", false, i++));
				} else {
					string op = c.ToString();
					if(i + 1 < n) {
						string two = _text.Substring(i, 2);
						if(two == "<>" || two == "!=" || two == "<=" || two == ">=" || two == "||" || two == "~*" || two == "!~") {
							op = two;
							if(two == "!~" && i + 2 < n && _text[i + 2] == '*') {
								op = "!~*";
							}
						}
					}
					_tokens.Add(new SqlToken(TokenKind.Operator, op, false, i));
					i += op.Length;
				}
			}
		}

		private static bool IsIdentifierChar(char c) {
			return char.IsLetterOrDigit(c) || c == '_' || c == '$' || c == '#';
		}

		private int ReadQuoted(int start, char close, TokenKind kind) {
			StringBuilder sb = new StringBuilder();
			int i = start + 1;
			while(true) {
				if(i >= _text.Length) {
					throw new SqlParseException("Unterminated quoted text at position " + start + ".");
				}
				char c = _text[i];
				if(_backslashEscapes && kind == TokenKind.Str && c == '\\' && i + 1 < _text.Length) {
					char e = _text[i + 1];
					sb.Append(e == 'n' ? '\n' : e == 't' ? '\t' : e == 'r' ? '\r' : e == '0' ? '\0' : e);
					i += 2;
					continue;
				}
				if(c == close) {
					if(i + 1 < _text.Length && _text[i + 1] == close) {
						sb.Append(close);
						i += 2;
						continue;
					}
					i++;
					break;
				}
				sb.Append(c);
				i++;
			}
			_tokens.Add(new SqlToken(kind, sb.ToString(), true, start));
			return i;
		}

		/// <summary>A value as a SQL literal: NULL, a number or boolean as it is, any other value quoted ('' for ').</summary>
		public static string Quote(SqlValue value) {
			switch(value.GetValueType()) {
				case SqlValueType.NULL:
					return "NULL";
				case SqlValueType.NUMBER:
				case SqlValueType.BOOLEAN:
					return value.GetValueAsString("");
				default:
					return "'" + value.GetValueAsString("").Replace("'", "''") + "'";
			}
		}
	}
}
