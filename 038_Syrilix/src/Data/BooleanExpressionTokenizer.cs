/*
 * Splits a boolean filter string into a queue of BooleanExpressionToken items. Parse sets up a
 * StringTokenizer for brackets, single quotes and the AND, OR and NOT keywords, then ParseInternal
 * walks its tokens once. Text between keywords and brackets is gathered and flushed by
 * AddExpressionIfApplicable as one trimmed Text token. A bracketed list after text ending in IN
 * stays inside that text, and an End token always closes the queue.
 */
using System;
using System.Collections.Generic;
using Syrilix.Common;

namespace Syrilix.Data
{
	internal partial class BooleanExpressionTokenizer
	{
		private StringTokenizer _tokenizer;

		private const string AND_KEYWORD = "AND";

		private const string OR_KEYWORD = "OR";

		private const string NOT_KEYWORD = "NOT";

		public void Parse(string textToParse)
		{
			var charQuotes = "'".ToCharArray()[0];
			_tokenizer = new StringTokenizer(textToParse)
			{
				// Special Characters:
				SymbolChars = new[] { '(', ')', charQuotes },
				IgnoreWhiteSpace = false,
				Keywords = new[] { AND_KEYWORD, OR_KEYWORD, NOT_KEYWORD },

				// Ignore all text inside of '':
				IgnoreQuotedStrings = false,
				Quotes = new[] { charQuotes }
			};

			ParseInternal();
		}

		private void ParseInternal()
		{
			// Pending condition text. It can stay whitespace-only between keywords, because
			// AddExpressionIfApplicable hands whitespace back unchanged.
			var token = string.Empty;

			var t = _tokenizer.Next();
			while (t.Kind != TokenKind.Eof)
			{
				// Anything other than a keyword or symbol is appended verbatim, so spacing inside
				// a condition survives until the final Trim.
				if (t.Kind != TokenKind.Keyword && t.Kind != TokenKind.Symbol)
				{
					token += t;
					t = _tokenizer.Next();
					continue;
				}

				// 'In' can contain keywords between brackets...
				// '(' up to the list's closing ')' stays part of the current condition.
				if (t.Kind == TokenKind.Symbol && t.Data == "(" && token.Trim().ToUpper().EndsWith("IN"))
				{
					// Example: 'B IN (1, OR)' stays one Text token. Without this loop, OR would be
					// queued as a keyword and the list's brackets as LeftBracket and RightBracket.
					// An unclosed list runs to the end of input.
					token += t;
					t = _tokenizer.Next();
					while (t.Kind != TokenKind.Eof && !(t.Kind == TokenKind.Symbol && t.Data == ")"))
					{
						token += t;
						t = _tokenizer.Next();
					}
					if (t.Kind != TokenKind.Eof)
					{
						token += t;
						t = _tokenizer.Next();
					}
					continue;
				}

				// Any other keyword or symbol ends the current condition, so the condition is
				// queued before it. Example: 'A = 1 AND NOT (B IN (1, 2))' yields Text 'A = 1',
				// And, Not, LeftBracket, Text 'B IN (1, 2)', RightBracket, End.
				token = AddExpressionIfApplicable(token);

				if (t.Kind == TokenKind.Symbol)
				{
					// BracketLeft
					if (t.Data == "(")
					{
						// Only a ')' immediately after '(' is rejected, and the error is built
						// against the '(' token.
						if (_tokenizer.Peek().Data == ")")
						{
							throw _tokenizer.CreateParsingError(t, "Empty brackets are not allowed!");
						}
						Tokens.Enqueue(new BooleanExpressionToken(BooleanExpressionTokenType.LeftBracket));
					}

					// BracketRight
					if (t.Data == ")")
					{
						Tokens.Enqueue(new BooleanExpressionToken(BooleanExpressionTokenType.RightBracket));
					}

					// Other symbols, such as a lone quote, are dropped here after the pending text
					// has been flushed.
					t = _tokenizer.Next();
				}
				else
				{
					// Keyword
					switch (t.Data.ToUpper())
					{
						// Keywords are matched on their upper-cased text.
						case AND_KEYWORD:
							Tokens.Enqueue(new BooleanExpressionToken(BooleanExpressionTokenType.And));
							break;
						case NOT_KEYWORD:
							Tokens.Enqueue(new BooleanExpressionToken(BooleanExpressionTokenType.Not));
							break;
						case OR_KEYWORD:
							Tokens.Enqueue(new BooleanExpressionToken(BooleanExpressionTokenType.Or));
							break;
					}

					t = _tokenizer.Next();
				}
			}

			// Flushes the text after the last keyword or bracket; the returned remainder is not
			// needed any more.
			AddExpressionIfApplicable(token);

			Tokens.Enqueue(new BooleanExpressionToken(BooleanExpressionTokenType.End));
		}

		private string AddExpressionIfApplicable(string expression)
		{
			// Whitespace-only text is not queued and is returned unchanged, so it keeps
			// accumulating with the following tokens.
			if (!String.IsNullOrEmpty(expression.Trim()))
			{
				Tokens.Enqueue(new BooleanExpressionToken(BooleanExpressionTokenType.Text, expression.Trim()));
				expression = string.Empty;
			}

			return expression;
		}

		public BooleanExpressionTokenizer()
		{
			Tokens = new Queue<BooleanExpressionToken>();
		}
	}
}
