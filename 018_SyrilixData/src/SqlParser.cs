/*
 * Reads SQL text token by token for the statement classes, which call its public Match methods in
 * clause order and store each result. The tokenizer normally skips whitespace. Text kept verbatim
 * is read inside a significant-whitespace scope so its spacing survives: the part before SELECT,
 * the WHERE filter, and what follows the table list. Lists are parsed recursively by MatchList and
 * names by MatchIdentifier and MatchName. Failures surface as an InvalidSqlQueryException built by
 * ThrowParsingError.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Syrilix.Common;


namespace Syrilix.Data
{
	/// <summary>
	/// A basic recursive descent parser for parsing SQL queries
	/// such as those commonly used for updating rows of database tables
	/// </summary>
	internal class SqlParser
	{
		private const string SELECT_KEYWORD = "SELECT";
		private const string SET_KEYWORD = "SET";
		private const string UPDATE_KEYWORD = "UPDATE";
		private const string FROM_KEYWORD = "FROM";
		private const string TOP_KEYWORD = "TOP";
		private const string SKIP_KEYWORD = "SKIP";
		private const string AS_KEYWORD = "AS";
		private const string WHERE_KEYWORD = "WHERE";
		private const string OUTPUT_KEYWORD = "OUTPUT";
		private const string INSERT_KEYWORD = "INSERT";
		private const string INTO_KEYWORD = "INTO";
		private const string VALUES_KEYWORD = "VALUES";
		private const string ALL_KEYWORD = "ALL";
		private const string DISTINCT_KEYWORD = "DISTINCT";
		private const string JOIN_KEYWORD = "JOIN";
		private const string INNER_KEYWORD = "INNER";
		private const string OUTER_KEYWORD = "OUTER";
		private const string LEFT_KEYWORD = "LEFT";
		private const string RIGHT_KEYWORD = "RIGHT";
		private const string CROSS_KEYWORD = "CROSS";
		private const string PIVOT_KEYWORD = "PIVOT";
		private const string UNPIVOT_KEYWORD = "UNPIVOT";
		private const string OPTION_KEYWORD = "OPTION";
		private const string ORDER_KEYWORD = "ORDER";
		private const string GROUP_KEYWORD = "GROUP";
		private const string HAVING_KEYWORD = "HAVING";

		private const string COMMENT_START = "/*";
		private const string COMMENT_END = "*/";
		private const string SINGLE_LINE_COMMENT = "--";

		private readonly StringTokenizer _tokenizer;
		/// <summary>
		/// When true, dots split an identifier into prefixes and a final name; when false, no
		/// prefixes are collected.
		/// </summary>
		private readonly bool _parseFieldPrefixes;
		/// <summary>
		/// Counts open significant-whitespace scopes, so whitespace skipping returns only when the
		/// outermost scope closes.
		/// </summary>
		private int _significantWhitespaceScopeDepth;

		public SqlParser(string query, bool parseFieldPrefixes)
		{
			_parseFieldPrefixes = parseFieldPrefixes;
			// Every keyword constant is registered here. MatchName returns null on a keyword
			// token, so a table or column named like one, such as ORDER, must be bracketed to be
			// read as a name.
			_tokenizer = new StringTokenizer(query)
			{
				CommentStart = COMMENT_START,
				CommentEnd = COMMENT_END,
				SingleLineComment = SINGLE_LINE_COMMENT,
				SymbolChars = new[] { ',', '[', ']', '(', ')', '=', '.', ';' },
				IgnoreWhiteSpace = true,
				Keywords = new[]
						   {
							   SELECT_KEYWORD,
							   SET_KEYWORD,
							   UPDATE_KEYWORD,
							   FROM_KEYWORD,
							   TOP_KEYWORD,
							   SKIP_KEYWORD,
							   AS_KEYWORD,
							   WHERE_KEYWORD,
							   OUTPUT_KEYWORD,
							   INSERT_KEYWORD,
							   INTO_KEYWORD,
							   VALUES_KEYWORD,
							   INNER_KEYWORD,
							   OUTER_KEYWORD,
							   JOIN_KEYWORD,
							   DISTINCT_KEYWORD,
							   ALL_KEYWORD,
							   LEFT_KEYWORD,
							   RIGHT_KEYWORD,
							   CROSS_KEYWORD,
							   PIVOT_KEYWORD,
							   UNPIVOT_KEYWORD,
							   OPTION_KEYWORD,
							   ORDER_KEYWORD,
							   GROUP_KEYWORD,
							   HAVING_KEYWORD
						   }
			};
		}


		/// <summary>
		/// Loops while the next token is TOP or SKIP, so both orders work: "TOP 5 SKIP 10" and
		/// "SKIP 10 TOP 5" both give Top 5 and Skip 10. A repeated keyword overwrites the earlier
		/// count.
		/// </summary>
		public SqlLimits MatchLimits()
		{
			var limits = new SqlLimits();

			while (_tokenizer.IsAtToken(TOP_KEYWORD, SKIP_KEYWORD))
			{
				if (TryConsume(TOP_KEYWORD))
				{
					limits.Top = ParseInteger();
				}

				if (TryConsume(SKIP_KEYWORD))
				{
					limits.Skip = ParseInteger();
				}
			}

			return limits;
		}

		public SqlTableWithFields MatchInsertInto()
		{
			Expect(INSERT_KEYWORD);
			Expect(INTO_KEYWORD);
			// The table name ends at an opening bracket, VALUES or OUTPUT. The column list after
			// it may be bracketed, which MatchList handles.
			var table = ExpectIdentifier("(", VALUES_KEYWORD, OUTPUT_KEYWORD);
			var fields = MatchList(MatchIdentifier, VALUES_KEYWORD, OUTPUT_KEYWORD);
			return new SqlTableWithFields(table, fields);
		}

		public SqlIdentifier MatchUpdate()
		{
			Expect(UPDATE_KEYWORD);
			return ExpectIdentifier(SET_KEYWORD, WHERE_KEYWORD);
		}

		/// <summary>
		/// The table list stops at any keyword or ';'. In "FROM a INNER JOIN b ON a.x = b.x" only a
		/// is a table, and the join text is left for MatchAfterTableList. Without FROM the result
		/// is empty.
		/// </summary>
		public IEnumerable<SqlIdentifier> MatchFrom()
		{
			return TryConsume(FROM_KEYWORD)
						? ExpectList(MatchIdentifier, "table", TokenKind.Keyword, ';')
						: Array.Empty<SqlIdentifier>();
		}

		/// <summary>
		/// Captures all text before the SELECT keyword with its whitespace, so it can be written
		/// back unchanged, then requires SELECT itself.
		/// </summary>
		public string MatchSelect()
		{
			string result;
			using (SignificantWhiteSpaceScope())
			{
				result = _tokenizer.MatchTo(SELECT_KEYWORD);
			}

			Expect(SELECT_KEYWORD);
			return result;
		}

		/// <summary>
		/// ALL is consumed but reported as false, so it is dropped when the statement is rebuilt.
		/// </summary>
		public bool MatchDistinct()
		{
			if (TryConsume(DISTINCT_KEYWORD))
			{
				return true;
			}

			TryConsume(ALL_KEYWORD);
			return false;
		}

		/// <summary>
		/// Requires at least one "field = value" pair; each pair ends at a comma, WHERE or OUTPUT.
		/// </summary>
		public IEnumerable<KeyValuePair<SqlIdentifier, string>> MatchSet()
		{
			Expect(SET_KEYWORD);
			var result = ExpectList(MatchFieldValue, "fields and values", WHERE_KEYWORD, OUTPUT_KEYWORD);
			return result;
		}

		/// <summary>
		/// Each value is the raw text up to the next comma or closing bracket, with typographic
		/// single quotes turned into plain apostrophes. Without VALUES the result is empty.
		/// </summary>
		public IEnumerable<string> MatchValues()
		{
			if (TryConsume(VALUES_KEYWORD))
			{
				Expect("(");
				var result = ExpectList(MatchAnything, "field values", ")").ToArray();
				Expect(")");
				return result.Select(ReplaceAlternativeQuotes);
			}

			return Array.Empty<string>();
		}

		public IEnumerable<SqlIdentifier> MatchFieldList() => ExpectList(MatchIdentifier, "fields", FROM_KEYWORD, WHERE_KEYWORD);

		public IEnumerable<SqlIdentifier> MatchOutputFields()
		{
			if (TryConsume(OUTPUT_KEYWORD))
			{
				var result = ExpectList(MatchOutputField, "fields", VALUES_KEYWORD, WHERE_KEYWORD);
				return result;
			}

			return Array.Empty<SqlIdentifier>();
		}

		/// <summary>
		/// Returns the WHERE text up to the end of input or up to GROUP, HAVING, OPTION or ORDER,
		/// trimmed and with quotes normalised. Returns an empty string when there is no WHERE.
		/// </summary>
		public string MatchFilter()
		{
			if (TryConsume(WHERE_KEYWORD))
			{
				using (SignificantWhiteSpaceScope())
				{
					var filter = _tokenizer.MatchTo(TokenKind.EOF, GROUP_KEYWORD, HAVING_KEYWORD, OPTION_KEYWORD, ORDER_KEYWORD);
					filter = ReplaceAlternativeQuotes(filter);
					return filter.Trim();
				}
			}

			return "";
		}

		public string MatchEnd()
		{
			using (SignificantWhiteSpaceScope())
			{
				return MatchToEnd();
			}
		}

		/// <summary>
		/// Whatever follows the table list up to WHERE or the end, such as join clauses, kept with
		/// its spacing.
		/// </summary>
		public string MatchAfterTableList()
		{
			using (SignificantWhiteSpaceScope())
			{
				return _tokenizer.MatchTo(WHERE_KEYWORD, TokenKind.EOF);
			}
		}

		private static string ReplaceAlternativeQuotes(string value) => value.Replace("‘", "'").Replace("’", "'");

		/// <summary>
		/// Consumes one token; anything other than end of input is an error.
		/// </summary>
		public void ExpectEnd()
		{
			var result = _tokenizer.Next();
			if (result.Kind != TokenKind.EOF)
			{
				throw ThrowParsingError("<end of expression>", result);
			}
		}


		private string MatchToEnd()
		{
			var builder = new System.Text.StringBuilder();
			var token = _tokenizer.Next();
			while (token.Kind != TokenKind.EOF)
			{
				builder.Append(token.Data);
				token = _tokenizer.Next();
			}

			return builder.ToString().Trim();
		}

		private SqlName ExpectName(params object[] terminatingTokens)
		{
			var result = MatchName(terminatingTokens);

			if (result?.Name is null || String.IsNullOrEmpty(result.Name))
			{
				ThrowParsingError("<name>");
			}
			return result;
		}

		private SqlIdentifier ExpectIdentifier(params object[] terminatingTokens)
		{
			var result = MatchIdentifier(terminatingTokens);

			if (result?.Name is null || String.IsNullOrEmpty(result.Name))
			{
				ThrowParsingError("<identifier>");
			}
			return result;
		}

		/// <summary>
		/// Materialises the list so it is read only once, and throws when it holds no item.
		/// </summary>
		private IEnumerable<T> ExpectList<T>(Func<object[], T> matchItem, string elementName, params object[] terminatingTokens)
		{
			var result = MatchList(matchItem, terminatingTokens).ToArray();
			if (!result.Any())
			{
				ThrowParsingError("<list of " + elementName + ">");
			}

			return result;
		}

		/// <summary>
		/// Recursive: one item is read with the given terminators plus a comma, and after each
		/// comma the rest comes from a further call. For "a, b, c" the calls return [c], then [b,
		/// c], then [a, b, c]. A null, empty-string or SqlName.Empty item yields no items, so a
		/// trailing comma adds nothing.
		/// </summary>
		private IEnumerable<T> MatchList<T>(Func<object[], T> matchItem, params object[] terminatingTokens)
		{
			// Many statements in T-SQL can take a list of columns. If something has been provided in brackets,
			// we need to dive into the scope of the brackets, and use terminatingTokens = ')' to successfully
			// determine the end of the list.
			_tokenizer.ConsumeWhitespace();
			if (TryConsume("("))
			{
				using (SignificantWhiteSpaceScope())
				{
					_tokenizer.ConsumeWhitespace();
					var result = MatchList(matchItem, ')');
					_tokenizer.ConsumeWhitespace();
					Expect(")");
					_tokenizer.ConsumeWhitespace();
					return result;
				}
			}

			var item = matchItem(terminatingTokens.With(","));
			if (item is null || item as string == "" || item as SqlName == SqlName.Empty)
			{
				return Array.Empty<T>();
			}

			_tokenizer.ConsumeWhitespace();
			var result1 = new List<T> { item };
			if (TryConsume(","))
			{
				var items = MatchList(matchItem, terminatingTokens);
				result1.AddRange(items);
			}

			return result1.ToArray();
		}

		/// <summary>
		/// The name stops at "=" as well as at the list terminators. The value is raw text up to
		/// the list terminators, which include the comma, so the next pair starts after it.
		/// </summary>
		private KeyValuePair<SqlIdentifier, string> MatchFieldValue(object[] terminatingTokens)
		{
			var name = ExpectIdentifier(terminatingTokens.With("="));
			Expect("=");
			var value = ReplaceAlternativeQuotes(MatchAnything(terminatingTokens));

			return new KeyValuePair<SqlIdentifier, string>(name, value);
		}

		/// <summary>
		/// A null identifier passes through so MatchList can end the list. Any other field needs a
		/// first prefix of "deleted" or "inserted", ignoring case. With prefix parsing off,
		/// Prefixes stays empty, so every OUTPUT field is rejected.
		/// </summary>
		private SqlIdentifier MatchOutputField(object[] terminatingTokens)
		{
			var identifier = MatchIdentifier(terminatingTokens);
			if (identifier != null)
			{
				if (String.IsNullOrWhiteSpace(identifier.Prefixes.FirstOrDefault()) ||
					!((identifier.Prefixes.FirstOrDefault()?.EqualsIgnoreCase("deleted") ?? false) ||
						(identifier.Prefixes.FirstOrDefault()?.EqualsIgnoreCase("inserted") ?? false)))
				{
					throw new InvalidSqlQueryException($"The output field name '{identifier}' is invalid! It must have either a 'deleted.' or 'inserted.' prefix.");
				}
			}

			return identifier;
		}

		/// <summary>
		/// AS becomes a terminator so the alias is left for MatchAlias. With prefix parsing, a dot
		/// also ends each name part, and each consumed dot moves the current name into the
		/// prefixes. For example, "srv.dbo.T AS x" gives prefixes srv and dbo, name T and alias x.
		/// Returns null when no name is found, as at a keyword.
		/// </summary>
		private SqlIdentifier MatchIdentifier(object[] terminatingTokens)
		{
			terminatingTokens = terminatingTokens.With(AS_KEYWORD);
			var internalTerminatingTokens = _parseFieldPrefixes ? terminatingTokens.With('.') : terminatingTokens;
			var name = MatchName(internalTerminatingTokens);
			if (name == SqlName.Empty || name == null)
			{
				return null;
			}

			var prefixes = new List<SqlName>();
			if (_parseFieldPrefixes)
			{
				while (TryConsume("."))
				{
					prefixes.Add(name);
					name = ExpectName(internalTerminatingTokens);
				}
			}

			var alias = MatchAlias(terminatingTokens);
			var result = new SqlIdentifier(prefixes, name, alias);
			return result;
		}

		/// <summary>
		/// Returns SqlName.Empty when there is no AS; after AS a name is mandatory.
		/// </summary>
		private SqlName MatchAlias(object[] terminatingTokens)
		{
			var result = SqlName.Empty;
			if (TryConsume(AS_KEYWORD))
			{
				result = ExpectName(terminatingTokens);
			}

			return result;
		}

		/// <summary>
		/// Tries, in order, a bracketed name, then a literal token with its double quotes trimmed,
		/// then a keyword, which yields null. If the terminators include an opening bracket, the
		/// raw text up to them is the name. Otherwise pieces are joined until a blank one, and any
		/// bracketed part met on the way is appended with its spacing, so a call such as COUNT(*)
		/// stays one name.
		/// </summary>
		private SqlName MatchName(params object[] terminatingTokens)
		{
			if (TryParseNameInBetween("[", "]", out var sqlIdentifier))
			{
				return sqlIdentifier;
			}

			var firstToken = _tokenizer.Peek();
			if (firstToken.Kind == TokenKind.Literal)
			{
				_tokenizer.Next();
				return new SqlName(firstToken.Data.Trim('"'), true);
			}

			if (_tokenizer.Peek().Kind == TokenKind.Keyword)
			{
				return null;
			}

			if (terminatingTokens.Any(x => x.IsIn('(', "(")))
			{
				return MatchAnything(terminatingTokens);
			}

			var name = String.Empty;
			while (true)
			{
				var text = MatchAnything(terminatingTokens.With('(').With(TokenKind.WhiteSpace));
				if (String.IsNullOrWhiteSpace(text))
				{
					break;
				}

				name += text;
				if (_tokenizer.IsAtToken('('))
				{
					using (SignificantWhiteSpaceScope())
					{
						name += _tokenizer.MatchTo(')') + _tokenizer.Match(')');
					}
				}
			}

			return new SqlName(name);
		}

		/// <summary>
		/// Reads everything up to the end token with whitespace kept, so "[Order Details]" yields
		/// Order Details, then requires the end token.
		/// </summary>
		private bool TryParseNameInBetween(string startToken, string endToken, out SqlName sqlName)
		{
			if (TryConsume(startToken))
			{
				using (SignificantWhiteSpaceScope())
				{
					var name = MatchAnything(endToken);
					Expect(endToken);
					sqlName = new SqlName(name, true);
					return true;
				}
			}
			
			sqlName = null;
			return false;
		}

		/// <summary>
		/// End of input is always added, so matching stops at the end of the text.
		/// </summary>
		private string MatchAnything(params object[] terminatingTokens)
		{
			terminatingTokens = terminatingTokens.With(TokenKind.EOF);
			return _tokenizer.MatchTo(terminatingTokens);
		}

		/// <summary>
		/// Compares the peeked token's text ignoring case, so "select" matches SELECT; the token is
		/// consumed only on a match.
		/// </summary>
		private bool TryConsume(string token)
		{
			var firstToken = _tokenizer.Peek();
			if (!token.Equals(firstToken.Data, StringComparison.InvariantCultureIgnoreCase))
			{
				return false;
			}

			_tokenizer.Next();
			return true;
		}

		/// <summary>
		/// The token is consumed even when it is not an integer, and a non-integer throws.
		/// </summary>
		private int ParseInteger()
		{
			var token = _tokenizer.Next();
			if (!Int32.TryParse(token.Data, out var result))
			{
				throw ThrowParsingError("<number>", token);
			}

			return result;
		}

		private void Expect(string token)
		{
			if (!TryConsume(token))
			{
				throw ThrowParsingError(token);
			}
		}

		private Exception ThrowParsingError(string expected) => ThrowParsingError(expected, _tokenizer.Peek());

		/// <summary>
		/// Always throws; the Exception return type only lets callers write "throw
		/// ThrowParsingError(...)". The line is mentioned only past the first line, and a token
		/// without text is reported as &lt;nothing&gt;.
		/// </summary>
		private static Exception ThrowParsingError(string expected, Token found)
		{
			var lineNumberString = found.Line > 1 ? $", line {found.Line}" : "";
			var errorString = $"Parsing error: Expected '{expected}' at character {found.Column}{lineNumberString}, but found '{found.Data ?? "<nothing>"}'";
			throw new InvalidSqlQueryException(errorString);
		}

		/// <summary>
		/// Must be disposed, normally through using. Whitespace skipping is switched off at each
		/// entry and back on only at depth zero. This lets nested scopes, such as a bracketed name
		/// inside a bracketed list, keep whitespace significant until the outer one ends.
		/// </summary>
		private IDisposable SignificantWhiteSpaceScope()
		{
			_significantWhitespaceScopeDepth++;
			_tokenizer.IgnoreWhiteSpace = false;
			return new CallbackDisposable(() =>
			{
				_significantWhitespaceScopeDepth--;
				if (_significantWhitespaceScopeDepth == 0)
				{
					_tokenizer.IgnoreWhiteSpace = true;
				}
			});
		}
	}
}
