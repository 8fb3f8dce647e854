/*
 * Parses one comparison, such as 'Size >= 5 KB', into a left Operand, a ComparisionOperator and a
 * right Operand. The constructor builds a StringTokenizer over the expression, and Parse then
 * fills the three properties in order. The first MatchOperand reads until it reaches an operator
 * token or end of input, MatchOperator joins up to two operator symbols, and the second
 * MatchOperand reads the rest. Along the way, numbers with a KB, MB or GB unit are multiplied out
 * and double-quoted strings are rewritten in single quotes. Square-bracketed names are kept whole,
 * and a parenthesised list becomes an OperandCollection.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Syrilix.Common;

namespace Syrilix.Data
{
	internal class ConditionParser
	{
		/// <summary>
		/// Unit multipliers are looked up ignoring case, so '5 kb' and '5 KB' both give 5120.
		/// </summary>
		private readonly IDictionary<string, int> _units = new Dictionary<string, int>(
			StringComparer.InvariantCultureIgnoreCase);

		private StringTokenizer _tokenizer;

		public ComparisionOperator Operator { get; private set; }

		public Operand LeftOperand { get; private set; }

		public Operand RightOperand { get; private set; }

		public ConditionParser(string expression)
		{
			_units.Add("KB", 1024);
			_units.Add("MB", 1024 * 1024);
			_units.Add("GB", 1024 * 1024 * 1024);

			_tokenizer = CreateTokenizer(expression);
		}

		public void Parse()
		{
			LeftOperand = MatchOperand();
			Operator = MatchOperator();
			RightOperand = MatchOperand();
		}

		private ComparisionOperator MatchOperator()
		{
			_tokenizer.Consume(TokenKind.WhiteSpace);

			if (!IsAtOperator())
			{
				string message = string.Format(
					"The conditional expression does not contain a valid operator. Valid operators are: {0}",
					ComparisionOperator.VALID_OPERATORS.ToHumanReadable(JoinWord.Or));

				throw _tokenizer.CreateParsingError(message);
			}

			// Keeps the first operator token so that a failure from ComparisionOperator.Parse is
			// reported at its position.
			Token tokenNotCasted = _tokenizer.Next();
			string value = tokenNotCasted.Data;

			// At most two symbols are joined, e.g. '<' then '>' gives '<>'. A third symbol is left
			// to become the start of the right operand.
			if (IsOperatorSymbol(tokenNotCasted) && IsOperatorSymbol(_tokenizer.Peek()))
			{
				// Append the second symbol to operator (e.g. ">=")
				value += _tokenizer.Next().Data;
			}

			_tokenizer.Consume(TokenKind.WhiteSpace);

			try
			{
				return ComparisionOperator.Parse(value);
			}
			catch (Exception e)
			{
				throw _tokenizer.CreateParsingError(tokenNotCasted, e.Message);
			}
		}

		private Operand MatchOperand(params object[] endTokens)
		{
			// End of input always stops an operand; list items also add ',' and ')' as stop
			// tokens.
			endTokens = endTokens.Union(new object[] { TokenKind.Eof }).ToArray();

			_tokenizer.Consume(TokenKind.WhiteSpace);

			// A '(' at the start of an operand means a value list rather than a single value.
			if (_tokenizer.IsAtToken("("))
			{
				return MatchOperandCollection();
			}

			var operand = string.Empty;
			// A leading operator-like token becomes part of the operand; otherwise the loop below
			// would stop before reading anything.
			if (IsAtOperator())
			{
				operand = _tokenizer.Next().Data;
			}

			// Reading stops at the next operator, so 'Size>5' splits at '>' without needing
			// spaces.
			while (!IsAtOperator() && !_tokenizer.IsAtToken(endTokens))
			{
				if (_tokenizer.IsAtToken("["))
				{
					operand += MatchSquareBrackets();
				}
				else
				{
					operand += MatchOperandToken();
				}
			}

			_tokenizer.Consume(TokenKind.WhiteSpace);

			return new Operand(operand);
		}

		private string MatchOperandToken()
		{
			switch (_tokenizer.Peek().Kind)
			{
				case TokenKind.Quoted:
					return MatchQuotedString();

				case TokenKind.Number:
					return MatchNumber();

				default:
					return _tokenizer.Next().Data;
			}
		}

		private static readonly Regex _doubleQuotesString =
			new Regex(
				"^\"(.*)\"$",
				RegexOptions.Compiled);

		/// <summary>
		/// Only a value wrapped in double quotes is rewritten; single-quoted values pass through
		/// unchanged. Example: "it's" becomes 'it''s', with inner single quotes doubled before the
		/// outer double quotes are swapped for single ones.
		/// </summary>
		private string MatchQuotedString()
		{
			var tokenValue = _tokenizer.Next().Data;

			if (!_doubleQuotesString.IsMatch(tokenValue))
			{
				return tokenValue;
			}
			else
			{
				var replaced = tokenValue.Replace("'", "''");
				return string.Format("'{0}'", replaced.Substring(1, replaced.Length - 2));
			}
		}

		private string MatchNumber()
		{
			var numberToken = _tokenizer.Next();
			string value = numberToken.Data;

			// Besonderheit:
			// EXTENDED: Add '5 KB' as option to WHERE-Statement, parse it as 5*1024

			_tokenizer.Consume(TokenKind.WhiteSpace);

			// Whitespace after the number is consumed even when no unit follows, so it never
			// reaches the operand text.
			var maybeUnit = _tokenizer.Peek().Data;
			if (!_units.ContainsKey(maybeUnit))
			{
				return value;
			}

			// Consume Unit
			_tokenizer.Next();

			// Parsing uses the invariant culture, so '1.5' is read with a dot whatever the current
			// culture is. A number without a unit is returned as written and never parsed.
			double result;
			if (!double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out result))
			{
				throw _tokenizer.CreateParsingError(numberToken, "Could not parse the value '{0}' into a number.");
			}

			// Example: '1.5 MB' gives 1.5 * 1048576 and returns '1572864', formatted invariantly.
			int multiplier = _units[maybeUnit];

			return (result * multiplier).ToString(CultureInfo.InvariantCulture);
		}

		private string MatchSquareBrackets()
		{
			// Nested brackets recurse, so '[a[b]c]' is returned whole, including any operators or
			// commas inside it. At end of input the loop stops and Match("]") is still called.
			string currentOperand = _tokenizer.Match("[");

			while (!_tokenizer.IsAtToken("]", TokenKind.Eof))
			{
				if (_tokenizer.IsAtToken("["))
				{
					currentOperand += MatchSquareBrackets();
				}
				else
				{
					currentOperand += _tokenizer.Next().Data;
				}
			}

			currentOperand += _tokenizer.Match("]");

			return currentOperand;
		}

		private OperandCollection MatchOperandCollection()
		{
			_tokenizer.Match("(");
			// Each item is an ordinary operand, so it can carry its own units, quotes or square
			// brackets.
			var collection = MatchCommaSeparatedOperands();
			_tokenizer.Match(")");

			return collection;
		}

		private OperandCollection MatchCommaSeparatedOperands()
		{
			var operands = new List<Operand>();

			do
			{
				// Each item stops at ',' or ')', and the loop repeats while IsMatch(",") succeeds.
				// So '(1, 2 KB)' gives two operands, '1' and '2048'.
				var operand = MatchOperand(",", ")");
				operands.Add(operand);
			}
			while (_tokenizer.IsMatch(","));

			return new OperandCollection(operands);
		}

		private bool IsAtOperator()
		{
			var token = _tokenizer.Peek();

			// In and Like are recognised by their text, ignoring case, in addition to the
			// single-character operator symbols.
			return IsOperatorSymbol(token)
				|| token.Data.EqualsIgnoreCase(ComparisionOperator.In.ToString())
				|| token.Data.EqualsIgnoreCase(ComparisionOperator.Like.ToString());
		}

		private static bool IsOperatorSymbol(Token token)
		{
			// '!' counts as a symbol so that '!=' can be joined in MatchOperator.
			return token.Data == "=" || token.Data == "<" || token.Data == ">" || token.Data == "!";
		}

		private static StringTokenizer CreateTokenizer(string expression)
		{
			var tokenizer = new StringTokenizer(expression);
			// Both quote kinds reach MatchQuotedString. Whitespace is not ignored, so operand text
			// keeps its inner spacing.
			tokenizer.Quotes = new[] { '\'', '"' };
			tokenizer.IgnoreQuotedStrings = false;
			// '[' and ']' must be symbols so that MatchSquareBrackets can find them; ',' and the
			// parentheses delimit value lists.
			tokenizer.SymbolChars = new[] { '<', '>', '=', '!', '(', ')', ',', '[', ']' };
			tokenizer.IgnoreWhiteSpace = false;
			tokenizer.RecognizeKeywordsInText = false;
			tokenizer.Keywords = new[]
			{
				"In",
				"Like",
			};

			return tokenizer;
		}
	}
}
